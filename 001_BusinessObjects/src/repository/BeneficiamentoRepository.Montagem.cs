/*
 * Builds the two read models of a processing from a query the caller filters: a list row (proxy)
 * and a header object whose products are loaded elsewhere. Both join the raw material's stock item
 * and its storage location, so a processing missing either row is left out. Both look up the unit
 * abbreviation with a subquery.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class BeneficiamentoRepository
    {
        /// <summary>
        /// One row per processing, with the raw material, its unit and its storage location, newest
        /// first.
        /// </summary>
        private List<BeneficiamentoProxy> montaBeneficiamentosProxy(IQueryable<Beneficiamento> queryBase)
        {
            // Newest first, with the higher Id first among processings of the same date, so the
            // list order does not change between reads.
            var query = from b in queryBase
                        join item in Db.GetTable<ItemDeEstoque>() on b.IdMateriaPrima equals item.Id
                        join local in Db.GetTable<LocalDeArmazenagem>() on b.IdLocalDeArmazenagemDaMateriaPrima equals local.Id
                        orderby b.Data descending, b.Id descending
                        select new BeneficiamentoProxy
                        {
                            // The unit abbreviation is null when the item's unit row is absent;
                            // the item name and the location name come from the inner joins.
                            Id = b.Id,
                            Data = b.Data,
                            IdLocalDeArmazenagem = b.IdLocalDeArmazenagemDaMateriaPrima,
                            IdItemDeEstoque = b.IdMateriaPrima,
                            NomeDoItemDeEstoque = item.Nome,
                            AbreviaturaDaUnidadeDeMedida = Db.GetTable<UnidadeDeMedida>().Where(u => u.Id == item.IdUnidade).Select(u => u.Abreviatura).FirstOrDefault(),
                            NomeDoLocalDeArmazenagem = local.Nome,
                            NumeroDoLote = b.NumeroDoLoteDeMateriaPrima,
                            Quantidade = b.QuantidadeDeMateriaPrima
                        };

            return query.ToList();
        }

        /// <summary>
        /// Processing headers with the raw material and its location; products are loaded apart.
        /// </summary>
        private List<BeneficiamentoBO> montaBeneficiamentos(IQueryable<Beneficiamento> queryBase)
        {
            // No ordering is applied here, unlike the list version.
            var query = from b in queryBase
                        join item in Db.GetTable<ItemDeEstoque>() on b.IdMateriaPrima equals item.Id
                        join local in Db.GetTable<LocalDeArmazenagem>() on b.IdLocalDeArmazenagemDaMateriaPrima equals local.Id
                        select new BeneficiamentoBO
                        {
                            // The header also copies the stock item's unit id and its
                            // ControlarEstoquePorLote flag, so a caller has the raw material's
                            // unit and lot setting without another query.
                            Id = b.Id,
                            TimeStamp = b.TimeStamp,
                            Data = b.Data,
                            IdMateriaPrima = b.IdMateriaPrima,
                            NomeDaMateriaPrima = item.Nome,
                            IdUnidadeDeMedidaDaMateriaPrima = item.IdUnidade,
                            AbreviaturaDaUnidadeDeMedidaDaMateriaPrima = Db.GetTable<UnidadeDeMedida>().Where(u => u.Id == item.IdUnidade).Select(u => u.Abreviatura).FirstOrDefault(),
                            ControlaEstoqueDeMateriaPrimaPorLote = item.ControlarEstoquePorLote,
                            IdLocalDeArmazenagemDaMateriaPrima = b.IdLocalDeArmazenagemDaMateriaPrima,
                            NomeDoLocalDeArmazenagemDaMateriaPrima = local.Nome,
                            NumeroDoLoteDeMateriaPrima = b.NumeroDoLoteDeMateriaPrima,
                            QuantidadeDeMateriaPrima = b.QuantidadeDeMateriaPrima
                        };

            // Materialised here as one SQL statement, with the unit lookup folded in.
            return query.ToList();
        }
    }
}
