/*
 * Reads, inserts and deletes QuebraTecnica rows through the shared Db context. Listing filters by
 * optional dates, and montaQuebrasTecnicas projects the rows into QuebraTecnicaBO objects. Saving
 * builds one entity per lançamento item and submits them together, then writes the generated ids
 * back into the item DTOs. Deleting removes every row whose id is in the given set, also in one
 * submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.adapter;
using Domain;

namespace BusinessObjects.repository
{
    public class QuebraTecnicaRepository : RepositoryBase
    {
        public List<QuebraTecnicaBO> ListaQuebrasTecnicas(DateTime? dataInicial, DateTime? dataFinal)
        {
            // A null bound leaves that side open, and both bounds are inclusive; with both null,
            // every row is returned.
            var qtList = from b in Db.GetTable<QuebraTecnica>()
                          where
                            (dataInicial == null || b.Data >= dataInicial)
                            && (dataFinal == null || b.Data <= dataFinal)
                          select b;

            return montaQuebrasTecnicas(qtList);
        }

        public void SalvaLancamento(LancamentoDeQuebrasTecnicasDTO lancamento)
        {
            try
            {
                var adapter = new QuebraTecnicaAdapter();
                foreach (var qtDTO in lancamento.Itens)
                {
                    // The entity is kept on the DTO so the second loop can read its
                    // database-generated Id once the submit has run.
                    qtDTO.Entity = new QuebraTecnica();
                    adapter.Adapta(qtDTO, lancamento.Data, lancamento.IdItemDeEstoque, qtDTO.Entity);
                    Db.GetTable<QuebraTecnica>().InsertOnSubmit(qtDTO.Entity);
                }
                // One submit covers all items, so ids are only known after this call.
                Db.SubmitChanges();
                foreach (var qtDTO in lancamento.Itens)
                    qtDTO.Id = qtDTO.Entity.Id;
            }
            catch (Exception e)
            {
                // Constraint names are matched case-insensitively within the exception message;
                // any other error is rethrown by the bare throw with its stack intact.
                if (e.Message.ToUpper().Contains("QUEBRATECNICA_FK01"))
                    throw new Exception("Item de estoque não encontrado!");
                if (e.Message.ToUpper().Contains("QUEBRATECNICA_FK02"))
                    throw new Exception("Local de armazenagem não encontrado!");
                throw;
            }
        }

        public void ExcluiQuebrasTecnicas(IEnumerable<int> idsQuebrasTecnicas)
        {
            IQueryable<QuebraTecnica> queryBase = from q in Db.GetTable<QuebraTecnica>().Cast<QuebraTecnica>()
                                                 where idsQuebrasTecnicas.Contains(q.Id)
                                                 select q;
            // The method throws only when no id matches, including for an empty id list; if some
            // ids match, those rows are deleted and the unmatched ids are ignored.
            if (!queryBase.Any())
                throw new Exception("Quebra(s) técnica(s) não encontradas!");

            Db.GetTable<QuebraTecnica>().DeleteAllOnSubmit(queryBase);
            this.Db.SubmitChanges();
        }

        private List<QuebraTecnicaBO> montaQuebrasTecnicas(IQueryable<QuebraTecnica> queryBase)
        {
            var queryFinal = from quebraTecnica in queryBase
                             select new QuebraTecnicaBO
                             {
                                 Data = quebraTecnica.Data,
                                 Id = quebraTecnica.Id,
                                 IdItemDeEstoque = quebraTecnica.IdItemDeEstoque,
                                 IdLocalDeArmazenagem = quebraTecnica.IdLocalDeArmazenagem,
                                 NumeroDoLote = quebraTecnica.NumeroDoLote,
                                 Percentagem = quebraTecnica.Percentagem,
                                 Quantidade = quebraTecnica.Quantidade,
                                 TimeStamp = quebraTecnica.TimeStamp
                             };
            // ToList runs the query, so the BOs are built from rows already read.
            return queryFinal.ToList();
        }
    }
}
