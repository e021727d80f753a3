/*
 * Lets a user set a new due date plus fine and interest percentages for a list of receivables,
 * then recomputes each receivable's fine and interest against that date. Setters raise change
 * notification only when the value really changes, and the text property DataVencimentoFormatada
 * reads and writes the same date as DataVencimento. Valida gathers every broken rule and throws
 * one Exception listing them. CalculaMultaEJuros does not call it, so callers run Valida first
 * when they want the checks.
 */
using System;
using System.Linq;
using System.Text;
using Domain.type;
using Domain.entity;

namespace Domain.bo
{
    public class AlteracaoDeVencimentoDeContasAReceber : BusinessObjectBase
    {
        /// <summary>
        /// Plain row whose auto-properties raise no change notification, which is why the
        /// calculation resets the whole list afterwards.
        /// </summary>
        public class ContaAReceber
        {
            public int Id { get; set; }
            public string NomeDoCliente { get; set; }
            public DateTime DataVencimento { get; set; }
            public DateTime DataDeEmissao { get; set; }
            public decimal ValorPrincipal { get; set; }
            public decimal ValorDosJuros { get; set; }
            public decimal ValorDaMulta { get; set; }
        }

        ExtendedBindingList<ContaAReceber> _contasAReceber;
        DateTime? _dataVencimento;
        /// <summary>
        /// Fine and interest are held as percentages on a 0 to 100 scale, and Valida accepts both
        /// bounds.
        /// </summary>
        decimal _percMulta;
        decimal _percJuros;

        public ExtendedBindingList<ContaAReceber> ContasAReceber
        {
            get { return _contasAReceber; }
            set
            {
                if (_contasAReceber == value) return;
                _contasAReceber = value;
                OnPropertyChanged("ContasAReceber");
            }
        }

        public System.DateTime? DataVencimento
        {
            get { return _dataVencimento; }
            set
            {
                if (DateTime.Equals(_dataVencimento, value)) return;
                _dataVencimento = value;
                // The formatted text is announced too, so controls bound to either property
                // refresh.
                OnPropertyChanged("DataVencimentoFormatada");
                OnPropertyChanged("DataVencimento");
            }
        }

        public string DataVencimentoFormatada
        {
            get
            {
                if (DataVencimento != null)
                    return DataVencimento.Value.ToShortDateString();
                return string.Empty;
            }
            set
            {
                // Empty or null text clears the date, and any other text goes through
                // MyDate.FormatAndParse. The text is announced again below even when the parsed
                // date equals the old one, so a bound control rereads it in short-date form.
                if (string.Equals(DataVencimentoFormatada, value, StringComparison.Ordinal)) return;
                
                DataVencimento = !String.IsNullOrEmpty(value)
                                        ? new DateTime?(
                                              RENRAVO.Infra.TypeExtension.MyDate.FormatAndParse(value))
                                        : null;
                OnPropertyChanged("DataVencimentoFormatada");
            }
        }

        public decimal PercMulta
        {
            get { return _percMulta; }
            set
            {
                if (decimal.Equals(_percMulta, value)) return;
                _percMulta = value;
                OnPropertyChanged("PercMulta");
            }
        }

        public decimal PercJuros
        {
            get { return _percJuros; }
            set
            {
                if (decimal.Equals(_percJuros, value)) return;
                _percJuros = value;
                OnPropertyChanged("PercJuros");
            }
        }

        public void Valida()
        {
            var sb = new StringBuilder();
            if (DataVencimento == null)
                sb.AppendLine("Vencimento não informado!");
            if (DataVencimento != null)
            {
                // A receivable issued after the new due date fails this check. ContasAReceber must
                // be set here.
                var invalidos = ContasAReceber.Where(c => c.DataDeEmissao > DataVencimento);
                if (invalidos.Any())
                    sb.AppendLine("Data de vencimento anterior à data de emissão!");
            }
            if (PercMulta < 0)
                sb.AppendLine("Percentagem de multa abaixo do limite mínimo (0%)!");
            if (PercMulta > 100)
                sb.AppendLine("Percentagem de multa acima do limite máximo (100%)!");
            if (PercJuros < 0)
                sb.AppendLine("Percentagem de juros abaixo do limite mínimo (0%)!");
            if (PercJuros > 100)
                sb.AppendLine("Percentagem de juros acima do limite máximo (100%)!");

            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }

        public void CalculaMultaEJuros()
        {
            decimal percMulta = PercMulta/100;
            // Interest is a monthly percentage spread over 30 days: with PercJuros 3, the daily
            // rate is 0.03/30 = 0.001.
            decimal percJuros = (PercJuros/100)/30;
            foreach (var contaAReceber in this.ContasAReceber)
            {
                if(DataVencimento == null)
                {
                    contaAReceber.ValorDaMulta = 0;
                    contaAReceber.ValorDosJuros = 0;
                    continue;
                }
               
                // Receivables not yet overdue at the new date get zero fine and interest rather
                // than keeping their old values.
                if (contaAReceber.DataVencimento >= DataVencimento.Value)
                {
                    contaAReceber.ValorDaMulta = 0;
                    contaAReceber.ValorDosJuros = 0;
                    continue;
                }

                var dias = RENRAVO.Infra.TypeExtension.MyDate.DiferencaEmDias(contaAReceber.DataVencimento, DataVencimento.Value);
                // Example: principal 1000, PercMulta 2, PercJuros 3 and 10 days give a fine of
                // 1000*0.02 = 20.00 and interest of 1000*0.001*10 = 10.00. decimal.Round uses
                // banker's rounding, so 0.125 becomes 0.12.
                contaAReceber.ValorDaMulta = decimal.Round(contaAReceber.ValorPrincipal*percMulta, 2);
                contaAReceber.ValorDosJuros = decimal.Round(contaAReceber.ValorPrincipal*percJuros*dias, 2);
            }
            ContasAReceber.ResetBindings();
        }
    }
}
