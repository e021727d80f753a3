/*
 * Reads and saves debit notes through the inherited db context with LINQ to SQL. Most queries
 * build a filtered IQueryable of notes (by company, month, ids or invoicing status) and hand it to
 * the private join. join runs one query with left outer joins and copies names, invoice data and
 * totals onto each note. ListaResumo returns one row per company and issue month, and
 * ListaIdsDeNotasVinculadasAFaturas maps invoice ids back to note ids through invoice items. The
 * list form of Salva queues deletes, inserts and attaches, then commits them in a single
 * SubmitChanges.
 */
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
    /// <summary>
    /// The join to Empresas is an inner join, so notes whose company row is missing are left out of
    /// the summary. Each row carries only the group key and no totals: three notes of one company,
    /// two issued in one month and one in the next, give two rows.
    /// </summary>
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

            // Ordering by Id after the issue date keeps notes issued on the same date in a fixed
            // order.
            return  join(from nota in db.GetTable<NotaDeDebito>() where nota.IdEmpresa == idEmpresa && nota.DataDeEmissao.Year == ano &&nota.DataDeEmissao.Month==mes orderby nota.DataDeEmissao,nota.Id select nota);
        
    }
    public List<NotaDeDebito> Lista(List<int> idsNotas)
    {
        // Contains becomes a list of ids in the SQL, so an empty list matches no note. Duplicate
        // ids add no rows. There is no orderby, so the result order is not fixed here.
        return join(from nota in db.GetTable<NotaDeDebito>() where idsNotas.Contains(nota.Id) select nota);
    }
    public List<int> ListaIdsDeNotasVinculadasAFaturas(IEnumerable<int> idsFaturas)
    {
        // One id is returned per matching invoice item, so a note that appears on several items of
        // the given invoices is listed more than once.
        return (from itemDeFatura in db.GetTable<ItemDeFaturaEntity>()  where  itemDeFatura.TipoDeOrigem=="NOTA DE DÉBITO" && idsFaturas.Contains(itemDeFatura.IdFatura)
                                                                       select itemDeFatura.IdOrigem).ToList();
    }
    /// <summary>
    /// The company's debit notes not yet on an invoice, by issue date.
    /// </summary>
    public List<NotaDeDebito> ListaNotasAFaturar(int idEmpresa)
    {
        // Kept as an unexecuted query so it becomes a subquery of the next statement, and the
        // filter runs in one database round trip.
        var idsNotasFaturadas = from itemDeFatura in db.GetTable<ItemDeFaturaEntity>()
                                where itemDeFatura.TipoDeOrigem == "NOTA DE DÉBITO"
                                select itemDeFatura.IdOrigem;
        return join(from nota in db.GetTable<NotaDeDebito>()
                    where nota.IdEmpresa == idEmpresa && !idsNotasFaturadas.Contains(nota.Id)
                    orderby nota.DataDeEmissao, nota.Id
                    select nota);
    }
    public NotaDeDebito Consulta(int idNotaDeDebito)
    {
        // join builds the whole list before FirstOrDefault, which picks the first row. It returns
        // null when no note has this Id.
        return join(from nota in db.GetTable<NotaDeDebito>().Cast<NotaDeDebito>() where nota.Id == idNotaDeDebito select nota).FirstOrDefault();
    }

    public NotaDeDebito Salva(NotaDeDebito nota)
    {
        return Save(nota);
    }
    public List<NotaDeDebito> Salva (List<NotaDeDebito> notas)
    {
        // Changes are only queued in this loop. A stored note that is not deleted is attached as
        // modified unless the context already tracks it.
        foreach(var nota in notas)
        {
            // A note marked DELETED with Id 0 was never stored, so there is nothing to insert or
            // delete and it is skipped.
            if (nota.State==State.DELETED && nota.Id==0) continue;
            // A note marked DELETED that has an Id is deleted; Id 0 means a new note to insert.
            if (nota.State == State.DELETED) db.GetTable<NotaDeDebito>().DeleteOnSubmit(nota);
            else if (nota.Id==0) db.GetTable<NotaDeDebito>().InsertOnSubmit(nota);
            else if (!IsAttached(nota)) db.GetTable<NotaDeDebito>().Attach(nota,true); 
            
        }
        // One SubmitChanges commits every queued insert, delete and update together.
        db.SubmitChanges();
        return notas;
    }

    /// <summary>
    /// Fills the names of company, client (with address), credit account and, for invoiced
    /// notes, the invoice, its date, business unit and crop year. The totals are the sum of the
    /// items and that sum less the note's discount.
    /// </summary>
    private List<NotaDeDebito> join(IQueryable<NotaDeDebito> notas)
    {
        // Every join uses DefaultIfEmpty, so a note with no company, client, account or invoice is
        // still returned and those values come back null. The invoice-item join can match several
        // items, and then the same note appears in several rows. The (int?) casts let the nullable
        // invoice keys compare and let a missing invoice give a null Id. Casting Valor to decimal?
        // makes a note with no items sum to null, which ?? turns into 0.
        var query = from nota in notas
                    join empresa in db.GetTable<Empresa>() on nota.IdEmpresa equals empresa.Id into empresas
                    from empresa in empresas.DefaultIfEmpty()
                    join cliente in db.GetTable<ClienteFornecedorEntity>() on nota.IdCliente equals cliente.Id into clientes
                    from cliente in clientes.DefaultIfEmpty()
                    join municipio in db.GetTable<Municipio>() on cliente.IdMunicipio equals municipio.Id into municipios
                    from municipio in municipios.DefaultIfEmpty()
                    join estado in db.GetTable<UnidadeDaFederacao>() on municipio.IdEstado equals estado.Id into estados
                    from estado in estados.DefaultIfEmpty()
                    join conta in db.GetTable<ContaContabil>() on nota.IdContaCredito equals conta.Id into contas
                    from conta in contas.DefaultIfEmpty()
                    join itemDeFatura in db.GetTable<ItemDeFaturaEntity>().Where(i => i.TipoDeOrigem == "NOTA DE DÉBITO") on nota.Id equals itemDeFatura.IdOrigem into itensDeFatura
                    from itemDeFatura in itensDeFatura.DefaultIfEmpty()
                    join fatura in db.GetTable<FaturaEntity>() on itemDeFatura.IdFatura equals fatura.Id into faturas
                    from fatura in faturas.DefaultIfEmpty()
                    join unidade in db.GetTable<UnidadeDeNegocio>() on fatura.IdUnidadeDeNegocio equals (int?)unidade.Id into unidades
                    from unidade in unidades.DefaultIfEmpty()
                    join ano in db.GetTable<AnoAgricola>() on fatura.IdAnoAgricola equals (int?)ano.Id into anos
                    from ano in anos.DefaultIfEmpty()
                    select new
                    {
                        nota,
                        nomeDaEmpresa = empresa.Nome,
                        cliente,
                        nomeDoMunicipio = municipio.Nome,
                        siglaDoEstado = estado.Sigla,
                        nomeDaConta = conta.Nome,
                        idFatura = (int?)fatura.Id,
                        dataDaFatura = (System.DateTime?)fatura.DataDeEmissao,
                        nomeDaUnidade = unidade.Nome,
                        nomeDoAno = ano.AnoFormatado,
                        valorTotal = db.GetTable<ItemDeNotaDeDebito>().Where(i => i.IdNota == nota.Id).Sum(i => (decimal?)i.Valor) ?? 0
                    };
        var lista = new List<NotaDeDebito>();
        // The query runs against the database only when this loop enumerates it.
        foreach (var row in query)
        {
            var nota = row.nota;
            nota.NomeDaEmpresa = row.nomeDaEmpresa;
            // The client is projected as a whole entity, which is null when the left join found
            // none, hence the guard. Municipality and state are plain projected values and may
            // simply be null.
            if (row.cliente != null)
            {
                nota.NomeDoCliente = row.cliente.Nome;
                nota.CaptionDoCliente = row.cliente.Nome;
                nota.CpfDoCliente = row.cliente.Cpf;
                nota.CnpjDoCliente = row.cliente.Cnpj;
                nota.InscricaoEstadualDoCliente = row.cliente.InscricaoEstadual;
                nota.EnderecoDoClienteLogradouro = row.cliente.Logradouro;
                nota.EnderecoDoClienteNumero = row.cliente.Numero;
                nota.EnderecoDoClienteComplemento = row.cliente.Complemento;
                nota.EnderecoDoClienteCep = row.cliente.Cep;
                nota.EnderecoDoClienteBairro = row.cliente.Bairro;
            }
            nota.EnderecoDoClienteNomeDoMunicipio = row.nomeDoMunicipio;
            nota.EnderecoDoClienteSiglaDoEstado = row.siglaDoEstado;
            nota.NomeDaContaDeCredito = row.nomeDaConta;
            nota.IdFatura = row.idFatura;
            nota.DataDaFatura = row.dataDaFatura;
            nota.NomeDaUnidadeDeNegocio = row.nomeDaUnidade;
            nota.NomeDoAnoAgricola = row.nomeDoAno;
            nota.ValorTotal = row.valorTotal;
            // Example: items of 100 and 50 with a discount of 30 give ValorTotal 150 and
            // ValorTotalLiquido 120.
            nota.ValorTotalLiquido = row.valorTotal - nota.ValorDoDesconto;
            lista.Add(nota);
        }
        return lista;
    }
}
}
