/*
 * Builds the accounts-payable-by-supplier report. MontaRelatorio passes an empty row list and the
 * previsao and titulo flags to montaDetalhes. It then rebuilds the list with a collapsed header
 * row before each run of rows with the same supplier name, and appends a TOTAL row that sums those
 * headers. The report object is handed from step to step rather than kept in fields.
 */
using System;
using System.Linq;
using Domain.dto;

namespace BusinessObjects.builder
{
    // Gerado para o relatório de Contas a pagar por fornecedor.
    public partial class RelatorioDeContasAPagarPorFornecedorBuilder
    {

        public ContasAPagarPorFornecedorDTO MontaRelatorio(bool previsao, bool titulo)
        {
            ContasAPagarPorFornecedorDTO relatorio = new ContasAPagarPorFornecedorDTO();
            relatorio.Details = new System.ComponentModel.BindingList<ContasAPagarPorFornecedorDetailDTO>();

            montaDetalhes(relatorio, previsao, titulo);
            montaSumariosDosGrupos(relatorio);
            montaSumarioGeral(relatorio);

            return relatorio;
        }

        private void montaSumariosDosGrupos(ContasAPagarPorFornecedorDTO relatorio)
        {
            var oldDetails = relatorio.Details;
            relatorio.Details = new System.ComponentModel.BindingList<ContasAPagarPorFornecedorDetailDTO>();

            // A blank placeholder acts as the previous header, so the first row is compared with
            // its default name. Runs are split by name only, so adjacent rows of two suppliers
            // with the same name merge under the first row's IdFornecedor.
            var ultimo = new ContasAPagarPorFornecedorDetailDTO();
            foreach (var detail in oldDetails)
            {
                if (!detail.NomeDoFornecedor.Equals(ultimo.NomeDoFornecedor))
                {
                    ultimo = new ContasAPagarPorFornecedorDetailDTO();
                    ultimo.IsGroupSummary = true;
                    ultimo.IsCollapsed = true;
                                        ultimo.Caption = detail.NomeDoFornecedor;
                    ultimo.IdFornecedor = detail.IdFornecedor;
                                        ultimo.NomeDoFornecedor = detail.NomeDoFornecedor;
                    ultimo.Valor = 0;

                    relatorio.Details.Add(ultimo);
                }

                ultimo.Valor += detail.Valor;

                relatorio.Details.Add(detail);
            }
        }

        private void montaSumarioGeral(ContasAPagarPorFornecedorDTO relatorio)
        {
            ContasAPagarPorFornecedorDetailDTO total = new ContasAPagarPorFornecedorDetailDTO { Caption = "TOTAL", IsSummary = true, Valor = 0 };
            relatorio.Details.Add(total);

            // Only IsGroupSummary headers are summed, so detail rows and the TOTAL row itself are
            // not counted twice.
            total.Valor = relatorio.Details
               .Where(detail => detail.IsGroupSummary)
               .Select(detail => detail.Valor)
               .Sum();
        }
    }
}
