/*
 * Builds the payables and receivables report for the given companies. The two item lists are
 * loaded, merged into one list ordered by due date and then supplier name, and wrapped in a
 * BindingList. A totals row flagged IsSaldo is then appended. calculaTotais reads relatorio.Itens,
 * so it must run after juntaContasAPagarEReceber.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dao;
using Domain;
using Domain.dto;
using Domain.entity;
namespace BusinessObjects.builder
{
    public partial class RelatorioDeContasAPagarEReceberBuilder : BuilderBase
    {
        public RelatorioDeContasAPagareReceberDTO MontaRelatorio(List<int> idsEmpresas)
        {
            RelatorioDeContasAPagareReceberDTO relatorio = new RelatorioDeContasAPagareReceberDTO();
            List<RelatorioDeContasAPagareReceberDTO.Item> contasAPagar = carregaContasAPagar(idsEmpresas);
            List<RelatorioDeContasAPagareReceberDTO.Item> contasAReceber = carregaContasAReceber(idsEmpresas);
            juntaContasAPagarEReceber(relatorio, contasAPagar, contasAReceber);
            calculaTotais(relatorio);
            return relatorio;

        }

        private void juntaContasAPagarEReceber(RelatorioDeContasAPagareReceberDTO relatorio, List<RelatorioDeContasAPagareReceberDTO.Item> contasAPagar, List<RelatorioDeContasAPagareReceberDTO.Item> contasAReceber)
        {
            // Union drops items that compare equal under the Item type's equality, so an item
            // found in both lists appears once.
            List<RelatorioDeContasAPagareReceberDTO.Item> itens = contasAPagar.Union(contasAReceber).ToList();
            itens = new List<RelatorioDeContasAPagareReceberDTO.Item>(itens.OrderBy(i => i.DataVencimento).ThenBy(i => i.NomeFornecedor));
            relatorio.Itens = new BindingList<RelatorioDeContasAPagareReceberDTO.Item>(itens);
        }

        private void calculaTotais(RelatorioDeContasAPagareReceberDTO relatorio)
        {
            RelatorioDeContasAPagareReceberDTO.Item item = new RelatorioDeContasAPagareReceberDTO.Item();
            item.IsSaldo = true;
            item.ValorPagar = relatorio.Itens.Sum(c => c.ValorPagar);
            item.ValorReceber = relatorio.Itens.Sum(c => c.ValorReceber);
            // This counts distinct currency names across all items, with a null name counted as
            // one value. The foreign-currency totals are summed only when there are at most two
            // names. Example: items in null and one named currency give 2, so the sums are filled;
            // a third currency leaves those totals at the Item's defaults.
            int quantidadeDeMoedasEstrangeiras = relatorio.Itens.Select( i => i.NomeDaMoeda).Distinct().Count();
            if (quantidadeDeMoedasEstrangeiras <= 2)
            {
                item.ValorPagarEmMoedaEstrangeira = relatorio.Itens.Sum(c => c.ValorPagarEmMoedaEstrangeira);
                item.ValorReceberEmMoedaEstrangeira = relatorio.Itens.Sum(c => c.ValorReceberEmMoedaEstrangeira);
            }
            // The totals row is added after sorting, so it is always the last row.
            relatorio.Itens.Add(item);
        }

    }
}
