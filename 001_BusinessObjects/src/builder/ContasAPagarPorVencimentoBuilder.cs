/*
 * Builds the accounts-payable-by-due-date report. MontaFiltroDefault prepares a starting filter
 * with selectable companies and parent business units, and MontaRelatorio turns a filter into a
 * list of rows. The report is built on a fresh instance whose filtro and relatorio fields carry
 * state through montaDetalhes, montaSumariosDosGrupos and montaSumarioGeral, which must run in
 * that order. A header row is inserted before each run of equal due dates, and a TOTAL row is
 * appended last.
 */
using System.ComponentModel;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.selectable;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    // Gerado para o relatório de Contas a pagar por vencimento.
    public partial class ContasAPagarPorVencimentoBuilder
    {
        private FiltroDeContasAPagarPorVencimentoDTO filtro;
        private ContasAPagarPorVencimentoDTO relatorio;

        public FiltroDeContasAPagarPorVencimentoDTO MontaFiltroDefault()
        {
            FiltroDeContasAPagarPorVencimentoDTO filtro = new FiltroDeContasAPagarPorVencimentoDTO();

            // Dates are preset from January 1 of the current year to today, but both Has flags are
            // false, so the range is filled in without being switched on.
            filtro.DataInicial = new System.DateTime(System.DateTime.Today.Year, 1, 1);
            filtro.DataFinal = System.DateTime.Today;
            filtro.HasDataInicial = false;
            filtro.HasDataFinal = false;
            filtro.WithPrevisoes = true;
            filtro.AnyUnidadeDeNegocio = true;

            filtro.Empresas = new SelectableListFactory().Cria(
                new EmpresaRepository()
                    .ListaEmpresas().OrderBy(e => e.Nome));

            filtro.UnidadesDeNegocio = new SelectableListFactory().Cria(
                new UnidadeDeNegocioRepository()
                    .ListaUnidadesMae());

            return filtro;
        }

        public ContasAPagarPorVencimentoDTO MontaRelatorio(FiltroDeContasAPagarPorVencimentoDTO pFiltro)
        {
            // A new builder holds the report state, so the fields of the instance the caller holds
            // are never changed.
            ContasAPagarPorVencimentoBuilder builder = new ContasAPagarPorVencimentoBuilder();

            builder.filtro = pFiltro;
            builder.relatorio = new ContasAPagarPorVencimentoDTO();
            builder.relatorio.Details = new BindingList<ContasAPagarPorVencimentoDetailDTO>();
            builder.montaDetalhes();
            builder.montaSumariosDosGrupos();
            builder.montaSumarioGeral();

            return builder.relatorio;
        }

        private void montaSumariosDosGrupos()
        {
            var oldDetails = relatorio.Details;
            relatorio.Details = new System.ComponentModel.BindingList<ContasAPagarPorVencimentoDetailDTO>();

            ContasAPagarPorVencimentoDetailDTO ultimo = null;
            foreach (var detail in oldDetails)
            {
                // Grouping follows consecutive rows, so rows must arrive sorted by due date. For
                // example, due dates A, A, B with values 10, 5, 7 yield header A (15), two rows,
                // header B (7), one row. Consecutive null due dates share one header with an empty
                // caption.
                if (ultimo == null || !detail.DataVencimento.Equals(ultimo.DataVencimento))
                {
                    ultimo = new ContasAPagarPorVencimentoDetailDTO();
                    ultimo.IsGroupSummary = true;
                    ultimo.IsCollapsed = true;
                    ultimo.Caption = (!detail.DataVencimento.HasValue) ? string.Empty : detail.DataVencimento.Value.ToString("dd/MM/yyyy");
                    ultimo.DataVencimento = detail.DataVencimento;
                    ultimo.Valor = 0;

                    relatorio.Details.Add(ultimo);
                }

                ultimo.Valor += detail.Valor;

                relatorio.Details.Add(detail);
            }
        }

        private void montaSumarioGeral()
        {
            // The total is added before the sum is taken, but it is flagged IsSummary, not
            // IsGroupSummary, so it is left out of its own value. With no rows it stays 0.
            ContasAPagarPorVencimentoDetailDTO total = new ContasAPagarPorVencimentoDetailDTO { Caption = "TOTAL", IsSummary = true, Valor = 0 };
            relatorio.Details.Add(total);

            total.Valor = relatorio.Details
               .Where(detail => detail.IsGroupSummary)
               .Select(detail => detail.Valor)
               .Sum();
        }
    }
}
