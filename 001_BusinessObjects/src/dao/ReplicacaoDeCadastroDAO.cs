/*
 * Lists record-replication history entries ordered by DataEHora, with the oldest first, and saves
 * entries through the inherited Save.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ReplicacaoDeCadastroDAO : DAO<ReplicacaoDeCadastro>
    {

        public List<ReplicacaoDeCadastro> Lista()
        {
            var historico = from venda in db.GetTable<ReplicacaoDeCadastro>() orderby venda.DataEHora select venda;
            return historico.ToList();
        }

        public ReplicacaoDeCadastro Salva(ReplicacaoDeCadastro replicacaoDeCadastro)
        {
            // Salva adds no checks of its own, so insert versus update and error handling are
            // entirely up to Save.
            return Save(replicacaoDeCadastro);
        }
    }
}
