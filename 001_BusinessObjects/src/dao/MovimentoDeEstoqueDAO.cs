/*
 * Reads and writes stock movements (MovimentoDeEstoque) through the database context returned by
 * WorkingUnit.GetDb(). Each read method builds a query filtered by origin, source id, location,
 * item or reference date and hands it to the private join helper. That helper pairs each movement
 * with its ItemDeEstoque row, copies the item name onto the movement and returns a materialized
 * list. Because it is an inner join, a movement whose item has no matching row never reaches a
 * caller. The listing by origin and source id reads from an in-memory cache on the context when
 * one is present, and queries the table otherwise.
 */
using System;
using Domain.entity;
using RENRAVO.Infra;
using System.Collections.Generic;
using BCBClient;
using System.Linq;
using BusinessObjects.dataContext;
using System.Data.Linq;
using Domain;

namespace BusinessObjects.dao
{
    public class MovimentoDeEstoqueDAO: BasicDAO<MovimentoDeEstoque>
    {
        /// <summary>
        /// The context is fetched once and passed to every Save call, so the whole list goes
        /// through the same context instance.
        /// </summary>
        public void Salva(List<MovimentoDeEstoque> movimentos)
        {
            var context = WorkingUnit.GetDb();

            foreach (var movimento in movimentos)
            {
                Save(context, movimento);
            }
        }

        /// <summary>
        /// Each movement goes to the base Delete with one shared context; this overload does not
        /// submit changes itself.
        /// </summary>
        public void Exclui(List<MovimentoDeEstoque> movimentos)
        {
            var context = WorkingUnit.GetDb();

            foreach (var movimento in movimentos)
            {
                Delete(context, movimento);
            }
        }
        /// <summary>
        /// Marks the single movement for deletion and submits at once, so the delete reaches the
        /// database before this method returns.
        /// </summary>
        public void Exclui(MovimentoDeEstoque movimento)
        {
            var context = WorkingUnit.GetDb();
            context.GetTable<MovimentoDeEstoque>().DeleteOnSubmit(movimento);
            context.SubmitChanges();
        }
        public List<MovimentoDeEstoque> Lista(Romaneio romaneio)
        {
            var context = WorkingUnit.GetDb();

            // Movements created by a romaneio are identified by the literal origin "Romaneio" plus
            // the romaneio's Id as IdOrigem.
            var consulta = context.GetTable<MovimentoDeEstoque>().Where(movimento => movimento.Origem == "Romaneio" &&
                                                                                     movimento.IdOrigem == romaneio.Id);
            return join(consulta);
        }
        public List<MovimentoDeEstoque> Lista(FichaDeAplicacaoDeInsumosEntity ficha)
        {
            var context = WorkingUnit.GetDb();

            // Joins on a composite anonymous key. A movement matches an AplicacaoDeInsumo only
            // when its Origem equals "AplicacaoDeInsumos" and its IdOrigem equals that
            // application's Id. Property names and types must line up on both sides for the keys
            // to compare equal.
            var aplicacoesDeInsumos = context.GetTable<MovimentoDeEstoque>()
                .Join(context.GetTable<AplicacaoDeInsumo>(),
                    movimento => new
                    {
                        movimento.Origem,
                        idOrigem = movimento.IdOrigem
                    },
                    aplicacao => new
                    {
                        Origem = "AplicacaoDeInsumos",
                        idOrigem = aplicacao.Id
                    },
                    (movimento, aplicacao) => new
                    {
                        movimento,
                        aplicacao
                    });

            // Keeps only applications that belong to the given ficha and projects back to the
            // movement, so a ficha with no applications yields an empty list.
            var consulta = from movimentoAplicacao in aplicacoesDeInsumos
                           where movimentoAplicacao.aplicacao.IdFicha == ficha.Id
                           select movimentoAplicacao.movimento;

            return join(consulta);
        }
        public List<MovimentoDeEstoque> Lista(string origem, int idOrigem)
        {
            var context = WorkingUnit.GetDb();

            // When the context carries a cache, the filter runs in memory over the cached
            // movements instead of the table. Both branches order by Id, so callers get the same
            // sequence either way.
            if (context.MovimentosDeEstoqueCache != null)
            {
                var atendimento = context.MovimentosDeEstoqueCache.Where(movimento => movimento.Origem == origem &&
                                                                                      movimento.IdOrigem == idOrigem)
                                                                                      .OrderBy(movimento => movimento.Id);
                return join(atendimento.AsQueryable());
            } 
        
            var consulta = context.GetTable<MovimentoDeEstoque>()
                .Where(movimento => movimento.Origem == origem && movimento.IdOrigem == idOrigem).OrderBy(movimento => movimento.Id);

            return join(consulta);
        }
        public List<MovimentoDeEstoque> Lista(int idLocal, List<int> idsItens, DateTime dataInicial, DateTime dataFinal)
        {
            var context = WorkingUnit.GetDb();

            // Both date bounds are inclusive. idsItens.Contains becomes a set membership test, so
            // an empty id list matches no rows.
            var consulta = context.GetTable<MovimentoDeEstoque>()
                .Where(movimento => movimento.IdLocal == idLocal && idsItens.Contains(movimento.IdItem) &&
                                    movimento.DataReferencia >= dataInicial &&
                                    movimento.DataReferencia <= dataFinal);

            return join(consulta);
        }
        public List<MovimentoDeEstoque> Lista(string origem, int idLocal, List<int> idsItens, DateTime dataInicial, DateTime dataFinal)
        {
            var context = WorkingUnit.GetDb();

            var consulta = context.GetTable<MovimentoDeEstoque>()
                .Where(movimento => movimento.Origem == origem &&
                                    movimento.IdLocal == idLocal &&
                                    idsItens.Contains(movimento.IdItem) &&
                                    movimento.DataReferencia >= dataInicial &&
                                    movimento.DataReferencia <= dataFinal);

            return join(consulta);
        }

        public List<MovimentoDeEstoque> ListaImplantacoesDeSaldo(int idItem, int idLocal)
        {
            var context = WorkingUnit.GetDb();

            // Balance implantations are the movements whose origin is the literal
            // "ImplantacaoDeSaldo" for one item at one location.
            var consulta = context.GetTable<MovimentoDeEstoque>()
                .Where(movimento => movimento.IdItem == idItem &&
                                    movimento.IdLocal == idLocal &&
                                    movimento.Origem == "ImplantacaoDeSaldo");

            return join(consulta);
        }

        public MovimentoDeEstoque Consulta(string origem, int idOrigem )
        {
            var context = WorkingUnit.GetDb();

            var consulta = context.GetTable<MovimentoDeEstoque>()
                .Where(movimento => movimento.Origem == origem && movimento.IdOrigem == idOrigem);

            // No ordering is applied, so when several movements match, which one is returned is
            // not fixed. The result is null when none match or when the match's item is missing.
            return join(consulta).FirstOrDefault();
        }

        public MovimentoDeEstoque ConsultaPrimeiro(int idLocal, int idItem)
        {
            var context = WorkingUnit.GetDb();

            // Ordered by DataReferencia ascending, so the first element is the earliest movement
            // for this item at this location.
            var consulta = context.GetTable<MovimentoDeEstoque>()
                .Where(movimento => movimento.IdLocal == idLocal &&
                                    movimento.IdItem == idItem).OrderBy(movimento => movimento.DataReferencia);

            return join(consulta).FirstOrDefault();
        }

        public MovimentoDeEstoque ConsultaPrimeiro(string origem, int idLocal, int idItem)
        {
            var context = WorkingUnit.GetDb();

            var consulta = context.GetTable<MovimentoDeEstoque>()
                .Where(movimento => movimento.Origem == origem &&
                                    movimento.IdLocal == idLocal &&
                                    movimento.IdItem == idItem).OrderBy(movimento => movimento.DataReferencia);

            return join(consulta).FirstOrDefault();
        }


        /// <summary>
        /// Inner-joins movements to ItemDeEstoque on IdItem = Id. For example, three matching
        /// movements where one references a nonexistent item return two entries.
        /// </summary>
        private List<MovimentoDeEstoque> join(IQueryable<MovimentoDeEstoque> movimentos)
        {
            var context = WorkingUnit.GetDb();
            var itemVenda = movimentos
                .Join(context.GetTable<ItemDeEstoque>(),
                    movimento => movimento.IdItem,
                        item => item.Id,
                            (movimento, item) => new
                            {
                                movimento,
                                item
                            });
            var movimentosDeVenda = new List<MovimentoDeEstoque>();

            // Enumerating runs the query. NomeDoItem is set on the movement instances themselves,
            // then each one is collected into the result list.
            foreach (var movimentoVenda in itemVenda)
            {
                movimentoVenda.movimento.NomeDoItem = movimentoVenda.item.Nome;
                movimentosDeVenda.Add(movimentoVenda.movimento);
            }

            return movimentosDeVenda;
        }
    }
}
