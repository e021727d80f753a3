/*
 * Checks a batch of accounts-receivable forecasts against the count and total it declares, then
 * checks each forecast on its own. A null, empty or null-containing list fails at once with a
 * single-reason exception. Every other problem, at batch or item level, is gathered into one
 * message, so the caller gets a single exception listing all of them.
 */
using System;
using System.Data.Linq;
using System.Text;
using System.ComponentModel;
using System.Linq;

namespace Domain.bo
{
    public class LoteDePrevisoesDeContasAReceber
    {
        /// <summary>
        /// Must be non-null, non-empty and free of null elements, or Valida throws before any other
        /// check runs.
        /// </summary>
        public BindingList<Previsao> Previsoes { get; set; }

        /// <summary>
        /// Declared count, which Valida compares with the real number of entries in Previsoes.
        /// </summary>
        public int QuantidadeDePrevisoes { get; set; }
        
        /// <summary>
        /// Declared total, which Valida compares exactly with the sum of every Previsao.Valor.
        /// </summary>
        public decimal ValorTotal { get; set; }

        /// <summary>
        /// Throws on the first two structural problems; for everything else it appends one line per
        /// failed rule and throws once at the end with the whole text.
        /// </summary>
        public void Valida()
        {
            var stringBuilder = new StringBuilder();

            // Stops here so the later steps, which read every element, never run on a missing or
            // empty list.
            if (Previsoes == null || !Previsoes.Any())
            {
                throw new Exception("Lote sem previsões!");
            }

            // Must come before the Valor sum below, which reads each element and would fail on a
            // null one.
            if (Previsoes.Any(l => l == null))
            {
                throw new Exception("Lote possui uma ou mais previsões nulas!");
            }

            if (Previsoes.Count != QuantidadeDePrevisoes)
            {
                stringBuilder.AppendLine("Quantidade de previsões difere da declarada!");
            }

            // Example: values 100, 50.25 and 49.75 sum to 200, so a declared ValorTotal of 200
            // passes and 199.99 adds the mismatch line.
            var valorTotal = Previsoes.Select(l => l.Valor).Sum();

            if (valorTotal != ValorTotal)
            {
                stringBuilder.AppendLine("Valor total difere do declarado!");
            }

            // Each forecast is checked even after an earlier one fails, so the message covers the
            // whole batch.
            for (var i = 0; i < Previsoes.Count; i++)
            {
                var lancamento = Previsoes[i];

                try
                {
                    if (lancamento == null) continue;

                    lancamento.Valida();
                }
                catch (Exception e)
                {
                    // Positions are one-based: the element at index 0 is reported as "Previsão 1".
                    var campoSeq = string.Format("Previsão {0} inválida:", (i + 1));

                    stringBuilder.AppendLine(campoSeq);

                    // Append rather than AppendLine, because the nested message is built from
                    // AppendLine calls and already ends with a line break.
                    stringBuilder.Append(e.Message);
                }
            }

            if (stringBuilder.Length > 0)
            {
                throw new Exception(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// One forecast of an amount receivable from a client, with its issue date, due date and
        /// optional document number.
        /// </summary>
        public class Previsao
        {
            public int IdEmpresa { get; set; }

            public int IdCliente { get; set; }

            public DateTime DataDeEmissao { get; set; }

            public DateTime DataDeVencimento { get; set; }

            public string NumeroDoDocumento { get; set; }

            public decimal Valor { get; set; }

            /// <summary>
            /// Collects every failed rule as a "- " line and throws once if any failed.
            /// </summary>
            public void Valida()
            {
                var stringBuilder = new StringBuilder();

                if (IdEmpresa == 0)
                {
                    stringBuilder.AppendLine("- Identificador da empresa não informado!");
                }

                if (IdCliente == 0)
                {
                    stringBuilder.AppendLine("- Identificador do cliente não informado!");
                }

                // Dates are compared by day only. Issue dates must fall between one year before
                // today and today, inclusive.
                DateTime dataMinimaDeEmissao = DateTime.Today.AddYears(-1);

                if (DataDeEmissao.Date < dataMinimaDeEmissao)
                {
                    stringBuilder.AppendLine(String.Format("- Data de emissão inferior à mínima permitida ({0})!", dataMinimaDeEmissao.ToString("dd/MM/yyyy")));
                }

                DateTime dataMaximaDeEmissao = DateTime.Today;

                if (DataDeEmissao.Date > dataMaximaDeEmissao)
                {
                    stringBuilder.AppendLine(String.Format("- Data de emissão superior à máxima permitida ({0})!", dataMaximaDeEmissao.ToString("dd/MM/yyyy")));
                }

                DateTime dataMinimaDeVencimento = DateTime.Today.AddYears(-1);

                if (DataDeVencimento.Date < dataMinimaDeVencimento)
                {
                    stringBuilder.AppendLine(String.Format("- Data de vencimento inferior à mínima permitida ({0})!", dataMinimaDeVencimento.ToString("dd/MM/yyyy")));
                }

                // Due dates may run from one year back to ten years ahead of today, a wider window
                // than the issue date.
                DateTime dataMaximaDeVencimento = DateTime.Today.AddYears(10);

                if (DataDeVencimento.Date > dataMaximaDeVencimento)
                {
                    stringBuilder.AppendLine(String.Format("- Data de vencimento superior à máxima permitida ({0})!", dataMaximaDeVencimento.ToString("dd/MM/yyyy")));
                }
              
                // Zero and negative amounts are checked separately, so at most one of the two
                // lines appears for a given value.
                if (Valor == 0)
                {
                    stringBuilder.AppendLine("- Valor zero!");
                }

                // The document number is optional: null passes, and only the trimmed length is
                // limited to 30.
                if (NumeroDoDocumento != null && NumeroDoDocumento.Trim().Length > 30)
                {
                    stringBuilder.AppendLine("- Número do documento contém mais que 30 caracteres!");
                }

                if (Valor < 0)
                {
                    stringBuilder.AppendLine("- Valor negativo!");
                }

                if (stringBuilder.Length > 0)
                {
                    throw new Exception(stringBuilder.ToString());
                }
            }
        }
    }
}
