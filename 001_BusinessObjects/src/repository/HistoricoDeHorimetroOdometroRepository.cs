/*
 * Builds reading histories for items in Db.ItensDeImobilizado and records reset entries for them.
 * The item rows and the rows from the ViewLeituraDeHorimetroOdometro view are each fetched by a
 * list of item ids into nested types of HistoricoDeHorimetroOdometroBO. Both public read methods
 * rely on the two private queries. The insert goes through the shared Db context and is committed
 * immediately with SubmitChanges.
 */
using Domain.bo;
using Domain.entity;
using Domain.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.view;

namespace BusinessObjects.repository
{
    public class HistoricoDeHorimetroOdometroRepository : RepositoryBase, IHistoricoDeHorimetroOdometroRepository
    {


        /// <summary>
        /// Runs just two queries for the whole id list, then matches readings to items in memory.
        /// Ids with no matching item are dropped, and result order follows the item query rather
        /// than the input list.
        /// </summary>
        public List<HistoricoDeHorimetroOdometroBO> ListaHistoricos(List<int> idsItensDeImobilizado)
        {
            List<HistoricoDeHorimetroOdometroBO.ItemDeImobilizado>
                itens = listaItens(idsItensDeImobilizado);
            // A lookup yields an empty sequence for a missing key, so an item without readings
            // gets an empty list. The date order from listaLeituras is kept within each group.
            var leituras = listaLeituras(idsItensDeImobilizado).ToLookup(l => l.IdItemDeImobilizado);
            var listaHistorico = new List<HistoricoDeHorimetroOdometroBO>();
            HistoricoDeHorimetroOdometroBO entrada;
            foreach (var item in itens)
            {
                entrada = new HistoricoDeHorimetroOdometroBO();
                listaHistorico.Add(entrada);
                entrada.Item = item;
                entrada.Leituras = leituras[item.Id].ToList();
            }
            return listaHistorico;
        }

        /// <summary>
        /// Readings are queried only after the item is confirmed to exist, so an unknown id throws
        /// instead of returning an empty history.
        /// </summary>
        public HistoricoDeHorimetroOdometroBO ConsultaHistorico(int idItemDeImobilizado)
        {
            var ids = new List<int>() { idItemDeImobilizado };
            var bo = new HistoricoDeHorimetroOdometroBO();
            bo.Item = listaItens(ids).FirstOrDefault();
            if (bo.Item == null)
            {
                throw new Exception("Item não encontrado no inventário!");
            }
            bo.Leituras = listaLeituras(ids);
            return bo;
        }

        private List<HistoricoDeHorimetroOdometroBO.ItemDeImobilizado> listaItens(List<int> idsItensDeImobilizado)
        {
            // The Contains filter runs inside the query, so an empty id list returns no items.
            var itens = from item in Db.ItensDeImobilizado
                        where idsItensDeImobilizado.Contains(item.Id)
                        select new HistoricoDeHorimetroOdometroBO.ItemDeImobilizado()
                        {
                            CodigoDeFrota = item.CodigoDeFrota,
                            Descricao = item.Descricao,
                            Id = item.Id
                        };
            return itens.ToList();
        }

        private List<HistoricoDeHorimetroOdometroBO.Leitura> listaLeituras(List<int> idsItensDeImobilizado)
        {
            // Sorting is done in the query, so callers receive readings in ascending
            // DataDeReferencia order for every item together.
            var tabelaLeitura = Db.GetTable<ViewLeituraDeHorimetroOdometro>()
                            .Where(leitura => idsItensDeImobilizado.Contains(leitura.IdItemDeImobilizado))
                            .OrderBy(leitura => leitura.DataDeReferencia);

            var leituras = from leitura in tabelaLeitura
                           select new HistoricoDeHorimetroOdometroBO.Leitura()
                           {
                               DataDeReferencia = leitura.DataDeReferencia,
                               Detalhes = leitura.Detalhes,
                               IdItemDeImobilizado = leitura.IdItemDeImobilizado,
                               IdOrigem = leitura.IdOrigem,
                               Valor = leitura.Valor,
                               Origem = leitura.Origem
                           };
            return leituras.ToList();
        }

        public void SalvaZeramentoDeHorimetroOdometro(int idItemDeImobilizado, DateTime dataDeReferencia)
        {
            try
            {
                var zeramento = new ZeramentoDeHorimetroOdometro();
                zeramento.DataDeReferencia = dataDeReferencia;
                zeramento.IdItemDeImobilizado = idItemDeImobilizado;
                Db.GetTable<ZeramentoDeHorimetroOdometro>().InsertOnSubmit(zeramento);
                // The insert is sent here, and any database error surfaces from this call into the
                // catch below.
                this.Db.SubmitChanges();
            }
            catch (Exception e)
            {
                // A foreign-key violation is recognised by its constraint name, upper-cased so
                // letter case does not matter. Every other error is rethrown unchanged with its
                // original stack.
                if (e.Message.ToUpper().Contains("ZERAMENTODEHORIMETROODOMETRO_FK01"))
                {
                    throw new Exception("Item do imobilizado não encontrado!");
                }
                throw;
            }
        }
    }
}
