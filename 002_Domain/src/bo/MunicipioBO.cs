/*
 * Describes one municipality for serialization. A single object carries the municipality's name
 * and code together with its state's id, name and abbreviation. Setters other than TimeStamp's
 * skip a value equal to the current one before calling OnPropertyChanged.
 */
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// A municipality with the name and abbreviation of its state, as kept in the cache.
    /// </summary>
    [DataContract]
    public class MunicipioBO : BusinessObjectBase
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
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private string _nome;
        [DataMember]
        public string Nome
        {
            get { return _nome; }
            set { if (_nome == value) return; _nome = value; OnPropertyChanged("Nome"); }
        }

        /// <summary>
        /// Kept as a string, so leading zeros are preserved and == compares ordinal text, not
        /// numbers.
        /// </summary>
        private string _codigoIBGE;
        [DataMember]
        public string CodigoIBGE
        {
            get { return _codigoIBGE; }
            set { if (_codigoIBGE == value) return; _codigoIBGE = value; OnPropertyChanged("CodigoIBGE"); }
        }

        /// <summary>
        /// IdEstado, NomeDoEstado and SiglaDoEstado are independent fields, and setting one leaves
        /// the others as they were. Whoever fills the object must keep the three consistent.
        /// </summary>
        private int _idEstado;
        [DataMember]
        public int IdEstado
        {
            get { return _idEstado; }
            set { if (_idEstado == value) return; _idEstado = value; OnPropertyChanged("IdEstado"); }
        }

        private string _nomeDoEstado;
        [DataMember]
        public string NomeDoEstado
        {
            get { return _nomeDoEstado; }
            set { if (_nomeDoEstado == value) return; _nomeDoEstado = value; OnPropertyChanged("NomeDoEstado"); }
        }

        private string _siglaDoEstado;
        [DataMember]
        public string SiglaDoEstado
        {
            get { return _siglaDoEstado; }
            set { if (_siglaDoEstado == value) return; _siglaDoEstado = value; OnPropertyChanged("SiglaDoEstado"); }
        }
    }
}
