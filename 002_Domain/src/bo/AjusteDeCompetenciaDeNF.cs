/*
 * Holds a request to move a whole accounting entry, given as LancamentoAjustado and its partidas,
 * to another reference month, with change notification on each property. The reference dates are
 * normalized to the first day of the month in UTC as they are set. Valida checks the header and
 * then each partida, and reports every problem together in one exception.
 */
namespace Domain.bo
{
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Unlike AjusteDeCompetencia, it carries no single account or amount; those come per partida
    /// from LancamentoAjustado.
    /// </summary>
    public class AjusteDeCompetenciaDeNF : BusinessObjectBase
    {
        private DateTime dataDeReferenciaOriginal;
        private DateTime dataDeReferenciaAjustada;
        private int idEmpresa;
        private string nomeDaEmpresa;
        private string numeroDocumento;
        private int? idLancamento;
        private string observacoes;
        /// <summary>
        /// The entry whose partidas hold the accounts, business units and amounts to adjust; Valida
        /// reads it directly.
        /// </summary>
        private LancamentoContabilBO lancamentoAjustado;

        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                if (string.Equals(nomeDaEmpresa, value)) return;
                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        public DateTime DataDeReferenciaOriginal
        {
            get { return dataDeReferenciaOriginal; }
            set
            {
                // Raw incoming value against normalized stored value, and Kind is ignored, so only
                // day 1 at midnight returns early without notifying.
                if (DateTime.Equals(dataDeReferenciaOriginal, value)) return;
                var data = new DateTime(value.Year, value.Month, 1);
                dataDeReferenciaOriginal = DateTime.SpecifyKind(data.Date, DateTimeKind.Utc);
                OnPropertyChanged("DataDeReferenciaOriginal");
            }
        }

        public DateTime DataDeReferenciaAjustada
        {
            get { return dataDeReferenciaAjustada; }
            set
            {
                if (DateTime.Equals(dataDeReferenciaAjustada, value)) return;

                var data = new DateTime(value.Year, value.Month, 1);
                dataDeReferenciaAjustada = DateTime.SpecifyKind(data.Date, DateTimeKind.Utc);
                OnPropertyChanged("DataDeReferenciaAjustada");
            }
        }

        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (string.Equals(numeroDocumento, value)) return;
                numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        public int? IdLancamento
        {
            get { return idLancamento; }
            set
            {
                if (Nullable.Equals(idLancamento, value)) return;
                idLancamento = value;
                OnPropertyChanged("IdLancamento");
            }
        }

        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (string.Equals(observacoes, value)) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        public LancamentoContabilBO LancamentoAjustado
        {
            get { return lancamentoAjustado; }
            set
            {
                // Reference comparison, so replacing the entry with an equal but separate instance
                // still notifies.
                if (ReferenceEquals(lancamentoAjustado, value)) return;
                lancamentoAjustado = value;
                OnPropertyChanged("LancamentoAjustado");
            }
        }

        /// <summary>
        /// LancamentoAjustado must be set before calling, because its Partidas are read without a
        /// null check. All messages are gathered and then thrown together as one exception.
        /// </summary>
        public void Valida()
        {
            var sb = new StringBuilder();

            if (DataDeReferenciaAjustada.Month == DataDeReferenciaOriginal.Month &&
                DataDeReferenciaAjustada.Year == DataDeReferenciaOriginal.Year)
                sb.AppendLine("A competência ajustada é igual à original!");

            if (IdEmpresa == 0)
                sb.AppendLine("Empresa não informada!");

            // With no partidas this message is the only per-entry error, and the loop below does
            // nothing.
            if (!LancamentoAjustado.Partidas.Any())
                sb.AppendLine("Nenhum valor a ajustar informado!");

            // Each partida adds its own messages, so two partidas without an account produce the
            // account message twice.
            foreach (var partida in LancamentoAjustado.Partidas)
            {
                if (partida.IdContaContabil == 0)
                    sb.AppendLine("Conta contábil não informada!");

                // The business unit is always required here, whereas AjusteDeCompetencia only
                // requires it on request.
                if (!(partida.IdUnidadeDeNegocios.HasValue))                
                    sb.AppendLine("Unidade de negócios não informada!");

                // A partida is valid when either side is positive. Credit null with debit 100
                // passes; both null, or both zero or negative, fail.
                if ((partida.ValorCredito == null || partida.ValorCredito <= 0) &&
                    (partida.ValorDebito == null || partida.ValorDebito <= 0))
                    sb.AppendLine("Valor incorreto!");
            }

            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }
    }
}
