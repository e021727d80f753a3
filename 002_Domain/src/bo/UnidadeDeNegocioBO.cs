/*
 * A business unit is held as a serializable data object whose setters notify only on a real
 * change, except TimeStamp, which notifies on every assignment. The parent link is stored as an
 * id, and the parent's name is carried as plain text alongside it.
 */
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// A business unit; IdUnidadeMae links it to its parent unit, whose name travels along.
    /// </summary>
    [DataContract]
    public class UnidadeDeNegocioBO : BusinessObjectBase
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
            // This setter always notifies, even when the same bytes are assigned again.
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private string _nome;
        [DataMember]
        public string Nome
        {
            get { return _nome; }
            set { if (_nome == value) return; _nome = value; OnPropertyChanged("Nome"); }
        }

        private string _caption;
        [DataMember]
        public string Caption
        {
            get { return _caption; }
            // Caption is a separate value from Nome; neither is derived from the other.
            set { if (_caption == value) return; _caption = value; OnPropertyChanged("Caption"); }
        }

        private int? _idUnidadeMae;
        [DataMember]
        public int? IdUnidadeMae
        {
            get { return _idUnidadeMae; }
            // The id is nullable, so a unit can have no parent.
            set { if (_idUnidadeMae == value) return; _idUnidadeMae = value; OnPropertyChanged("IdUnidadeMae"); }
        }

        private string _nomeDaUnidadeMae;
        [DataMember]
        public string NomeDaUnidadeMae
        {
            get { return _nomeDaUnidadeMae; }
            // The parent's name is held as a copy, and nothing here updates it when IdUnidadeMae
            // changes.
            set { if (_nomeDaUnidadeMae == value) return; _nomeDaUnidadeMae = value; OnPropertyChanged("NomeDaUnidadeMae"); }
        }
    }
}
