/*
 * Holds a date range and a Contas selectable list, and Descriptions renders them as label/text
 * pairs. The date setters relabel values as UTC without shifting the clock time.
 */
using System;
using System.Collections.Generic;
using Domain.selectable;

namespace Domain.dto
{
    public class FiltroRelatorioConsolidadoMovimentacaoFinanceiraDTO: FilterDTO
    {
        public DateTime DataInicial
        {
            get
            {
                return dataInicial;
            }
            set
            {
                dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }

        public DateTime DataFinal
        {
            get
            {
                return dataFinal;
            }
            set
            {
                dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }

        /// <summary>
        /// Starts as an empty list, but the setter accepts null, which is why Descriptions still
        /// checks for it.
        /// </summary>
        public SelectableList Contas { get; set; } = new SelectableList();

        private DateTime dataInicial;
        private DateTime dataFinal;

        public override Dictionary<string, string> Descriptions()
        {
            Dictionary<string, string> descr = new Dictionary<string, string>();

            // Both dates are always described; if never assigned they render DateTime.MinValue.
            descr.Add("Data inicial:", DataInicial.ToString("dd/MM/yyyy"));
            descr.Add("Data final:", DataFinal.ToString("dd/MM/yyyy"));

            if (Contas != null)
            {
                var totalSelected = Contas.SelectedIds().Count;

                // An empty list reports TODAS too, because zero selected equals zero items.
                if (totalSelected == Contas.Count)
                {
                    descr.Add("Contas:", "TODAS");
                }
                else
                {
                    descr.Add("Contas:", Contas.SelectedCaptions("\n"));
                }
            }

            return descr;
        }
    }
}
