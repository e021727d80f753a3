/*
 * Carries a supplier invoice filter made of two situation flags and an optional entry-date range,
 * with copy, clone and validation helpers. The date setters store values with Kind forced to Utc
 * without shifting the clock time, and null stays null. Valida gathers every failing rule into one
 * message and throws a single Exception, so the caller sees all problems at once. It needs the
 * maximum allowed period in days.
 */
using System;
using System.Text;
using RENRAVO.Infra.TypeExtension;

namespace Domain.dto
{
    public class FiltroDeNotasFiscaisDeFornecedoresDTO
    {
        private DateTime? dataDeEntradaInicial;
        private DateTime? dataDeEntradaFinal;

        public bool LancadasEmContasAPagar { get; set; }

        public bool NaoLancadasEmContasAPagar { get; set; }

        public DateTime? DataDeEntradaInicial
        {
            get { return dataDeEntradaInicial; }
            // SpecifyKind only relabels the Kind, so 10:00 local stays 10:00, now marked Utc.
            set { dataDeEntradaInicial = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; }
        }

        public DateTime? DataDeEntradaFinal
        {
            get { return dataDeEntradaFinal; }
            set { dataDeEntradaFinal = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; }
        }

        private bool HaSituacoesMarcadas
        {
            get { return LancadasEmContasAPagar || NaoLancadasEmContasAPagar; }
        }

        private bool IsDatasDeEntradaInformadas
        {
            get { return DataDeEntradaInicial != null && DataDeEntradaFinal != null; }
        }

        private int PeriodoDeEntrada
        {
            // Returns zero when either date is missing, which keeps the maximum-period rule from
            // firing; the span comes from DiferencaEmDias.
            get { return IsDatasDeEntradaInformadas ? DataDeEntradaInicial.Value.DiferencaEmDias(DataDeEntradaFinal.Value) : 0; }
        }

        /// <summary>
        /// Copies through the public setters, so the Utc relabelling runs again on the destination.
        /// </summary>
        public static void Copia(FiltroDeNotasFiscaisDeFornecedoresDTO origem, FiltroDeNotasFiscaisDeFornecedoresDTO destino)
        {
            destino.DataDeEntradaFinal = origem.DataDeEntradaFinal;
            destino.DataDeEntradaInicial = origem.DataDeEntradaInicial;
            destino.LancadasEmContasAPagar = origem.LancadasEmContasAPagar;
            destino.NaoLancadasEmContasAPagar = origem.NaoLancadasEmContasAPagar;
        }

        public FiltroDeNotasFiscaisDeFornecedoresDTO Clona()
        {
            var clone = new FiltroDeNotasFiscaisDeFornecedoresDTO();
            Copia(this, clone);
            return clone;
        }

        public void Valida(int periodoMaximo)
        {
            var validacao = new StringBuilder();

            if (!HaSituacoesMarcadas)
                validacao.AppendLine("Marque pelo menos uma situação!");

            // Only the 'lançadas' situation requires dates; NaoLancadasEmContasAPagar alone passes
            // without them.
            if (LancadasEmContasAPagar && !IsDatasDeEntradaInformadas)
                validacao.AppendLine("A situação 'Lançadas em contas a pagar' requer informação da data de entrada inicial e final!");

            // For example, with periodoMaximo 31 and a 40-day span, the period message is added.
            if (LancadasEmContasAPagar && IsDatasDeEntradaInformadas && (PeriodoDeEntrada > periodoMaximo))
                validacao.AppendLine(string.Format("O período máximo permitido para a situação 'Lançadas em contas a pagar' é de {0} dias!", periodoMaximo));

            if (validacao.Length > 0)
                throw new Exception(validacao.ToString());
        }
    }
}
