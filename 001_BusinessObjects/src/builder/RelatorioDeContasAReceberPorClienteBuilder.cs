/*
 * Builds the accounts-receivable-by-client report in three steps on one report object.
 * montaDetalhes receives the empty row list with the previsao and titulo flags.
 * montaSumariosDosGrupos rebuilds the list with a collapsed header row before each run of equal
 * client names, and montaSumarioGeral appends a TOTAL row.
 */
using System;
using System.Linq;
using Domain.dto;

namespace BusinessObjects.builder
{
    // Gerado para o relatório de Contas a receber por cliente.
    public partial class RelatorioDeContasAReceberPorClienteBuilder
    {

        public ContasAReceberPorClienteDTO MontaRelatorio(bool previsao, bool titulo)
        {
            ContasAReceberPorClienteDTO relatorio = new ContasAReceberPorClienteDTO();
            relatorio.Details = new System.ComponentModel.BindingList<ContasAReceberPorClienteDetailDTO>();

            montaDetalhes(relatorio, previsao, titulo);
            montaSumariosDosGrupos(relatorio);
            montaSumarioGeral(relatorio);

            return relatorio;
        }

        private void montaSumariosDosGrupos(ContasAReceberPorClienteDTO relatorio)
        {
            var oldDetails = relatorio.Details;
            relatorio.Details = new System.ComponentModel.BindingList<ContasAReceberPorClienteDetailDTO>();

            var ultimo = new ContasAReceberPorClienteDetailDTO();
            foreach (var detail in oldDetails)
            {
                // Runs are consecutive, so rows must already be ordered by client name. For
                // example, clients X, X, Y with values 3, 4, 5 give header X (7), two rows, header
                // Y (5), one row. The header takes IdCliente from the first row of its run.
                if (!detail.NomeDoCliente.Equals(ultimo.NomeDoCliente))
                {
                    ultimo = new ContasAReceberPorClienteDetailDTO();
                    ultimo.IsGroupSummary = true;
                    ultimo.IsCollapsed = true;
                                        ultimo.Caption = detail.NomeDoCliente;
                    ultimo.IdCliente = detail.IdCliente;
                                        ultimo.NomeDoCliente = detail.NomeDoCliente;
                    ultimo.Valor = 0;

                    relatorio.Details.Add(ultimo);
                }

                ultimo.Valor += detail.Valor;

                relatorio.Details.Add(detail);
            }
        }

        private void montaSumarioGeral(ContasAReceberPorClienteDTO relatorio)
        {
            ContasAReceberPorClienteDetailDTO total = new ContasAReceberPorClienteDetailDTO { Caption = "TOTAL", IsSummary = true, Valor = 0 };
            relatorio.Details.Add(total);

            // The TOTAL row added just before is IsSummary rather than IsGroupSummary, so it adds
            // nothing to its own value.
            total.Valor = relatorio.Details
               .Where(detail => detail.IsGroupSummary)
               .Select(detail => detail.Valor)
               .Sum();
        }
    }
}
