using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class SaldoDeEstoqueRepository
    {
        /// <summary>
        /// The balances, per location, item and lot, of every stock item of the crop, with the
        /// movements up to the reference date included (as ListaSaldos).
        /// </summary>
        public List<SaldoDeEstoqueBO> ListaSaldosDaCultura(int idCultura, DateTime dataReferencia)
        {
            var idsItens = Db.GetTable<ItemDeEstoque>().Where(i => i.IdCultura == idCultura).Select(i => i.Id);

            return (from m in Db.GetTable<MovimentoDeEstoque>()
                    where idsItens.Contains(m.IdItem) &&
                          m.DataReferencia <= dataReferencia
                    group m by new { m.IdLocal, m.IdItem, m.NumeroDoLote } into g
                    select new SaldoDeEstoqueBO
                    {
                        IdLocal = g.Key.IdLocal,
                        IdItem = g.Key.IdItem,
                        NumeroDoLote = g.Key.NumeroDoLote,
                        DataReferencia = g.Max(m => m.DataReferencia.Value),
                        Quantidade = g.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : -m.Quantidade),
                        Valor = g.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                    }).ToList();
        }
    }
}
