/*
 * Builds a report of purchase-order item views, optionally bounded by elaboration date, from up to
 * two LINQ to SQL queries on one data context. One query finds items still owed (ordered minus
 * received above zero), the other items with nothing left to receive. The comSaldo and semSaldo
 * flags choose which queries run. Their results go into one list that is sorted in memory by
 * DataDeElaboracao, so both groups interleave by date. With both flags false the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;
using System.Linq.Expressions;
using Domain.view;

namespace BusinessObjects.builder
{
    public class RelatorioDeItensDeOrdemDeCompraBuilder
    {
        /// <summary>
        /// A date flag that is false switches its bound off, so both flags false returns items of
        /// any date.
        /// </summary>
        public List<ViewItemDeOrdemDeCompra> MontaRelatorio(Boolean filtraDataInicial, DateTime dataInicial, Boolean filtraDataFinal, DateTime dataFinal, Boolean comSaldo, Boolean semSaldo) 
        {
            AppDataContext db = WorkingUnit.GetDb();

            List<ViewItemDeOrdemDeCompra> listaRetorno = new List<ViewItemDeOrdemDeCompra>();

            if (comSaldo)
            {
                // The join to OrdensDeCompra keeps only items whose IdOrdem matches an order.
                // Example: 10 ordered and 4 received gives 6 > 0, so the item is included here.
                IQueryable<ViewItemDeOrdemDeCompra> lista =
                    from item in db.GetTable<ViewItemDeOrdemDeCompra>()
                    join ordem in db.OrdensDeCompra
                        on item.IdOrdem equals ordem.Id
                    where
                        (
                            !filtraDataInicial
                            ||
                            (
                                ((DateTime)item.DataDeElaboracao) >= dataInicial
                            )
                        )
                        &&
                        (
                            !filtraDataFinal 
                            ||
                            (
                                ((DateTime)item.DataDeElaboracao) <= dataFinal
                            )
                        )
                        &&
                        ((decimal)((decimal)item.QuantidadePedida - (decimal)item.QuantidadeRecebida) > 0)
                    select item;

                listaRetorno.AddRange(lista.AsEnumerable());
            }

            // Returning here skips the second query. The sort still runs because no ordering is
            // applied in SQL.
            if (!semSaldo) 
            {
                return listaRetorno.OrderBy(item => item.DataDeElaboracao).ToList();
            }

            // This is the complement of the first query: 10 ordered and 10 received gives 0, and
            // 12 received gives -2, so both count as having no balance.
            IQueryable<ViewItemDeOrdemDeCompra> lista2 =
                from item in db.GetTable<ViewItemDeOrdemDeCompra>()
                join ordem in db.OrdensDeCompra
                    on item.IdOrdem equals ordem.Id
                where
                    (
                        !filtraDataInicial
                        ||
                        (
                            ((DateTime)item.DataDeElaboracao) >= dataInicial
                        )
                    )
                    &&
                    (
                        !filtraDataFinal 
                        ||
                        (
                            ((DateTime)item.DataDeElaboracao) <= dataFinal
                        )
                    )
                    &&
                    ((decimal)((decimal)item.QuantidadePedida - (decimal)item.QuantidadeRecebida) <= 0)
                select item;

            listaRetorno.AddRange(lista2.AsEnumerable());

            return listaRetorno.OrderBy(item => item.DataDeElaboracao).ToList();
        }
    }
}
