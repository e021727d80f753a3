/*
 * Holds one interface element as a serializable data contract; its setters call OnPropertyChanged
 * from BusinessObjectBase, and all of them except TimeStamp skip the call when the new value
 * equals the old one.
 */
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// An element of the user interface; IdElementoPai places it under its parent element.
    /// </summary>
    [DataContract]
    public class ElementoDeInterfaceBO : BusinessObjectBase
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
            // There is no equality check here, so every assignment, even of the same array, calls
            // OnPropertyChanged.
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private string _nome;
        [DataMember]
        public string Nome
        {
            get { return _nome; }
            set { if (_nome == value) return; _nome = value; OnPropertyChanged("Nome"); }
        }

        private int? _idElementoPai;
        [DataMember]
        public int? IdElementoPai
        {
            get { return _idElementoPai; }
            // Null means no parent; the lifted == on int? treats null as equal only to null, so
            // setting or clearing a parent counts as a change.
            set { if (_idElementoPai == value) return; _idElementoPai = value; OnPropertyChanged("IdElementoPai"); }
        }

        private bool _disponivel;
        [DataMember]
        public bool Disponivel
        {
            get { return _disponivel; }
            set { if (_disponivel == value) return; _disponivel = value; OnPropertyChanged("Disponivel"); }
        }
    }
}
