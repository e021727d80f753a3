using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.dao
{
public class NotaDeDebitoDAO:DAO<NotaDeDebito>
{
    public List<ResumoDeNotasDeDebitosDTO> ListaResumo()
    {
        return
    
            (from nota in db.GetTable<NotaDeDebito>()  
             join empresa in db.Empresas on nota.IdEmpresa equals empresa.Id
             group nota by new {IdEmpresa=nota.IdEmpresa,Nome=empresa.Nome,Year=nota.DataDeEmissao.Year,Month=nota.DataDeEmissao.Month}
                 into grupo orderby grupo.Key.IdEmpresa,grupo.Key.Nome,grupo.Key.Year,grupo.Key.Month select new ResumoDeNotasDeDebitosDTO
                 {
                     IdEmpresa=grupo.Key.IdEmpresa,
                     NomeDaEmpresa=grupo.Key.Nome,
                     Ano=grupo.Key.Year,
                     Mes=grupo.Key.Month
                 }).ToList();
    }
    public List<NotaDeDebito> Lista(int idEmpresa, int ano, System.Int32 mes)
    {

            // Ordering by Id after issue date keeps notes issued on the same date in a stable
            // order.
            return  join(from nota in db.GetTable<NotaDeDebito>() where nota.IdEmpresa == idEmpresa && nota.DataDeEmissao.Year == ano &&nota.DataDeEmissao.Month==mes orderby nota.DataDeEmissao,nota.Id select nota);
        
    }
    public List<NotaDeDebito> Lista(List<int> idsNotas)
    {
        return join(from nota in db.GetTable<NotaDeDebito>() where idsNotas.Contains(nota.Id) select nota);
    }
    public List<int> ListaIdsDeNotasVinculadasAFaturas(IEnumerable<int> idsFaturas)
    {
        // Only invoice items whose origin type is the debit-note text count; IdOrigem then holds
        // the note id.
        return (from itemDeFatura in db.GetTable<ItemDeFaturaEntity>()  where  itemDeFatura.TipoDeOrigem=="NOTA DE DÉBITO" && idsFaturas.Contains(itemDeFatura.IdFatura)
                                                                       select itemDeFatura.IdOrigem).ToList();
    }
    public NotaDeDebito Consulta(int idNotaDeDebito)
    {
        return join(from nota in db.GetTable<NotaDeDebito>().Cast<NotaDeDebito>() where nota.Id == idNotaDeDebito select nota).FirstOrDefault();
    }

    public NotaDeDebito Salva(NotaDeDebito nota)
    {
        return Save(nota);
    }
    public List<NotaDeDebito> Salva (List<NotaDeDebito> notas)
    {
        foreach(var nota in notas)
        {
            // A transient note with Id 0 was never stored, so there is nothing to insert or delete
            // and it is skipped.
            if (nota.State==State.Transient && nota.Id==0) continue;
            // A transient note that has an Id is treated as removed and deleted; Id 0 means a new
            // note to insert.
            if (nota.State == State.Transient) db.GetTable<NotaDeDebito>().DeleteOnSubmit(nota);
            else if (nota.Id==0) db.GetTable<NotaDeDebito>().InsertOnSubmit(nota);
            else if (!IsAttached(nota)) db.GetTable<NotaDeDebito>().Attach(nota,true); 
            
        }
        // All queued inserts, updates and deletions go to the database in one SubmitChanges call.
        db.SubmitChanges();
        return notas;
    }
}
}
