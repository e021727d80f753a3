/*
 * A unit of measure is held as a serializable data object whose setters raise change notification
 * only when a value changes. The exception is TimeStamp, whose setter raises a notification on
 * every assignment. The base unit is carried both as an id and as a nested object, and the two are
 * set independently.
 */
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// A unit of measure. A derived unit names its base unit (IdUnidadeBasica, UnidadeBasica) and
    /// how many base units it holds (Multiplo).
    /// </summary>
    [DataContract]
    public class UnidadeDeMedidaBO : BusinessObjectBase
    {
        private int _id;
        [DataMember]
        public int Id
        {
            get { return _id; }
            set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
        }

        private byte[] _timeStamp;
        [DataMember]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            // This setter has no equality check, so assigning even the same bytes raises a
            // notification.
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private string _abreviatura;
        [DataMember]
        public string Abreviatura
        {
            get { return _abreviatura; }
            set { if (_abreviatura == value) return; _abreviatura = value; OnPropertyChanged("Abreviatura"); }
        }

        private decimal? _fatorDeConversaoParaKg;
        [DataMember]
        public decimal? FatorDeConversaoParaKg
        {
            get { return _fatorDeConversaoParaKg; }
            // For a nullable value, null equals null, but going from null to 0 counts as a change
            // and notifies.
            set { if (_fatorDeConversaoParaKg == value) return; _fatorDeConversaoParaKg = value; OnPropertyChanged("FatorDeConversaoParaKg"); }
        }

        private int? _idUnidadeBasica;
        [DataMember]
        public int? IdUnidadeBasica
        {
            get { return _idUnidadeBasica; }
            // Nothing here keeps IdUnidadeBasica and UnidadeBasica in step; each is set on its
            // own.
            set { if (_idUnidadeBasica == value) return; _idUnidadeBasica = value; OnPropertyChanged("IdUnidadeBasica"); }
        }

        private decimal _multiplo;
        [DataMember]
        public decimal Multiplo
        {
            get { return _multiplo; }
            // For example, a derived unit that holds 12 base units has Multiplo 12.
            set { if (_multiplo == value) return; _multiplo = value; OnPropertyChanged("Multiplo"); }
        }

        private UnidadeDeMedidaBO _unidadeBasica;
        [DataMember]
        public UnidadeDeMedidaBO UnidadeBasica
        {
            get { return _unidadeBasica; }
            // The comparison is by reference, so another instance with identical data still counts
            // as a change. Because this is a DataMember, the base unit is serialized with its own
            // fields.
            set { if (ReferenceEquals(_unidadeBasica, value)) return; _unidadeBasica = value; OnPropertyChanged("UnidadeBasica"); }
        }
    }
}
