/*
 * Loads service invoice items with the data of the billable record each one came from and the
 * billing method of its contract. The caller's query gets two left joins and an ordering by id.
 * The loop then copies the joined values onto each item, and each value stays null when its record
 * is missing.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public partial class ItemDeNotaFiscalDeServicosDAO
    {
        /// <summary>
        /// Left joins with the billable record the item came from (its department, unit and cost
        /// centre names) and with the service contract (its billing method).
        /// </summary>
        private List<ItemDeNotaFiscalDeServicosEntity> montaItens(IQueryable<ItemDeNotaFiscalDeServicosEntity> itens)
        {
            // The billable record points back at the invoice item through IdItemDeNotaFiscal, so
            // the item's Id is cast to int? to match that key.
            var query = from item in itens
                        join faturavel in db.GetTable<FaturavelEntity>() on (int?)item.Id equals faturavel.IdItemDeNotaFiscal into faturaveis
                        from faturavel in faturaveis.DefaultIfEmpty()
                        join contrato in db.GetTable<ContratoDeServicosEntity>() on item.IdContrato equals (int?)contrato.Id into contratos
                        from contrato in contratos.DefaultIfEmpty()
                        orderby item.Id
                        select new
                        {
                            item,
                            idFaturavel = (int?)faturavel.Id,
                            nomeDoDepartamento = faturavel.NomeDoDepartamento,
                            nomeDaUnidade = faturavel.NomeDaUnidade,
                            nomeDoCentroDeCustos = faturavel.NomeDoCentroDeCustos,
                            formaDeCobranca = contrato.FormaDeCobranca
                        };
            var lista = new List<ItemDeNotaFiscalDeServicosEntity>();
            foreach (var row in query)
            {
                // IdFaturavel stays null for an item that no billable record refers to.
                row.item.IdFaturavel = row.idFaturavel;
                row.item.NomeDoDepartamento = row.nomeDoDepartamento;
                row.item.NomeDaUnidade = row.nomeDaUnidade;
                row.item.NomeDoCentroDeCustos = row.nomeDoCentroDeCustos;
                row.item.FormaDeCobranca = row.formaDeCobranca;
                lista.Add(row.item);
            }
            return lista;
        }
    }
}
