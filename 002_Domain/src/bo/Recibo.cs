/*
 * Represents a receipt tied to an originating record (Origem plus IdOrigem) with an amount, an
 * issue date and a text, and raises change notifications through BusinessObjectBase. Valida checks
 * all fields together and throws one Exception listing every failure, one message per line.
 */
using System;
using System.Linq;
using System.Text;
using Domain.constants;

namespace Domain.bo
{
    public class Recibo : BusinessObjectBase
    {

        private int _id;

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        private byte[] _timeStamp;

        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                // Unlike the other setters this one has no equality check, so every assignment,
                // even of the same array, raises a notification.
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private DateTime _dataDeEmissao;

        public DateTime DataDeEmissao
        {
            get { return _dataDeEmissao; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value with the same
                // clock time but a different Kind is skipped and the stored Kind is kept.
                if (DateTime.Equals(_dataDeEmissao, value)) return;
                // SpecifyKind only relabels the value as UTC and does not shift the clock time, so
                // a local time is stored unchanged but marked UTC.
                _dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeEmissao");
            }
        }

        private decimal _valor;

        public decimal Valor
        {
            get { return _valor; }
            set
            {
                if (decimal.Equals(_valor, value)) return;
                _valor = value;
                OnPropertyChanged("Valor");
            }
        }

        private string _origem;

        public string Origem
        {
            get { return _origem; }
            set
            {
                if (string.Equals(_origem, value, StringComparison.Ordinal)) return;
                _origem = value;
                OnPropertyChanged("Origem");
            }
        }

        private int _idOrigem;

        public int IdOrigem
        {
            get { return _idOrigem; }
            set
            {
                if (_idOrigem == value) return;
                _idOrigem = value;
                OnPropertyChanged("IdOrigem");
            }
        }

        private string _texto;

        public string Texto
        {
            get { return _texto; }
            set
            {
                if (string.Equals(_texto, value, StringComparison.Ordinal)) return;
                _texto = value;
                OnPropertyChanged("Texto");
            }
        }

        private int? _idFornecedor;

        public int? IdFornecedor
        {
            get { return _idFornecedor; }
            set
            {
                if (Nullable.Equals(_idFornecedor, value)) return;
                _idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        /// <summary>
        /// Collects every failed rule before throwing, so the caller sees all problems in one
        /// message rather than only the first.
        /// </summary>
        public void Valida()
        {
            var stb = new StringBuilder();

            // Accepted range, inclusive at both ends, is five years back to one year ahead of
            // today's date at midnight. A date exactly five years ago passes and one day earlier
            // fails; on the upper-bound day, any time after midnight fails.
            var menorData = DateTime.Today.AddYears(-5);
            var maiorData = DateTime.Today.AddYears(1);
            if(DataDeEmissao.CompareTo(menorData) < 0 || DataDeEmissao.CompareTo(maiorData) > 0)
            {
                stb.AppendLine("Data de emissão inválida!");
            }

            if(Valor <= 0)
            {
                stb.AppendLine("Valor inválido!");
            }

            // The null check comes first, so a missing origin is reported with the same message as
            // an origin not in OrigensDeRecibos.Origens.
            if(Origem == null || !OrigensDeRecibos.Origens.Contains(Origem))
            {
                stb.AppendLine("Origem inválida!");
            }

            if(IdOrigem <= 0)
            {
                stb.AppendLine("Identificador da origem inválido!");
            }

            // Trimming makes a whitespace-only text count as not provided.
            if(Texto == null || Texto.Trim().Length == 0)
            {
                stb.AppendLine("Texto não informado!");
            }

            if(stb.Length > 0)
            {
                throw new Exception(stb.ToString());
            }
        }
    }
}
