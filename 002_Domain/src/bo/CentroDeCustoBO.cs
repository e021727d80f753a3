/*
 * Holds the editable fields of a CentroDeCusto record for data binding, with no validation or
 * persistence of its own. Each setter returns early when the new value equals the stored one, so
 * PropertyChanged, raised through the base class, fires only on real changes. TimeStamp is the
 * exception and notifies on every assignment. Strings are compared ordinally, and nullable fields
 * are compared with Nullable.Equals.
 */
using System;

namespace Domain.bo
{
    public class CentroDeCustoBO : BusinessObjectBase
    {
        /// <summary>
        /// Id and TimeStamp are declared here rather than inherited, because this class derives
        /// from BusinessObjectBase instead of BasicBO.
        /// </summary>
        int _id;
        byte[] _timeStamp;
        int? _idUnidade;
        string _nome;
        bool _ativo;
        string _tipo;
        int? _idUnidadeDeMedida;
        decimal? _capacidade;
        int? _idItemDeEstoque;
        decimal? _quantidadeProduzida;
        string _periodo;
        string _origem;
        int? _idOrigem;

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

        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public int? IdUnidade
        {
            get { return _idUnidade; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against any value as
                // different, so clearing a set id notifies once and clearing it again does
                // nothing.
                if (Nullable.Equals(_idUnidade, value)) return;
                _idUnidade = value;
                OnPropertyChanged("IdUnidade");
            }
        }

        public string Nome
        {
            get { return _nome; }
            set
            {
                // Ordinal comparison means a change only in letter case, such as "abc" to "ABC",
                // still notifies.
                if (string.Equals(_nome, value, StringComparison.Ordinal)) return;
                _nome = value;
                OnPropertyChanged("Nome");
            }
        }

        public bool Ativo
        {
            get { return _ativo; }
            set
            {
                // Ativo is false until set, as the default of bool.
                if (_ativo == value) return;
                _ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        public string Tipo
        {
            get { return _tipo; }
            set
            {
                if (string.Equals(_tipo, value, StringComparison.Ordinal)) return;
                _tipo = value;
                OnPropertyChanged("Tipo");
            }
        }

        public int? IdUnidadeDeMedida
        {
            get { return _idUnidadeDeMedida; }
            set
            {
                if (Nullable.Equals(_idUnidadeDeMedida, value)) return;
                _idUnidadeDeMedida = value;
                OnPropertyChanged("IdUnidadeDeMedida");
            }
        }

        public decimal? Capacidade
        {
            get { return _capacidade; }
            set
            {
                // Decimal equality compares numeric value, so replacing 1.0 with 1.00 raises
                // nothing and the stored value keeps its scale of 1.0.
                if (Nullable.Equals(_capacidade, value)) return;
                _capacidade = value;
                OnPropertyChanged("Capacidade");
            }
        }

        public int? IdItemDeEstoque
        {
            get { return _idItemDeEstoque; }
            set
            {
                if (Nullable.Equals(_idItemDeEstoque, value)) return;
                _idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        public decimal? QuantidadeProduzida
        {
            get { return _quantidadeProduzida; }
            set
            {
                if (Nullable.Equals(_quantidadeProduzida, value)) return;
                _quantidadeProduzida = value;
                OnPropertyChanged("QuantidadeProduzida");
            }
        }

        public string Periodo
        {
            get { return _periodo; }
            set
            {
                // Null and empty count as different here, so going from null to "" notifies.
                if (string.Equals(_periodo, value, StringComparison.Ordinal)) return;
                _periodo = value;
                OnPropertyChanged("Periodo");
            }
        }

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

        public int? IdOrigem
        {
            get { return _idOrigem; }
            set
            {
                // Origem and IdOrigem are set independently, and nothing in this class ties one to
                // the other.
                if (Nullable.Equals(_idOrigem, value)) return;
                _idOrigem = value;
                OnPropertyChanged("IdOrigem");
            }
        }
    }
}
