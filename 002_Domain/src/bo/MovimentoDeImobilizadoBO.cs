/*
 * Carries one fixed-asset movement as a serializable data contract: the item, the movement type
 * and the user ids, a reference date, a movement date and a value. Each setter except TimeStamp's
 * ignores a value equal to the current one. Otherwise it stores the value and calls
 * OnPropertyChanged with the property's name.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// A movement of a fixed-asset item, of one type, for one reference date.
    /// </summary>
    [DataContract]
    public class MovimentoDeImobilizadoBO : BusinessObjectBase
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

        /// <summary>
        /// IdItem, IdTipo and IdUsuario are plain ints that default to 0 until assigned. Nothing in
        /// this class checks that they refer to existing records.
        /// </summary>
        private int _idItem;
        [DataMember]
        public int IdItem
        {
            get { return _idItem; }
            set { if (_idItem == value) return; _idItem = value; OnPropertyChanged("IdItem"); }
        }

        private int _idTipo;
        [DataMember]
        public int IdTipo
        {
            get { return _idTipo; }
            set { if (_idTipo == value) return; _idTipo = value; OnPropertyChanged("IdTipo"); }
        }

        private int _idUsuario;
        [DataMember]
        public int IdUsuario
        {
            get { return _idUsuario; }
            set { if (_idUsuario == value) return; _idUsuario = value; OnPropertyChanged("IdUsuario"); }
        }

        /// <summary>
        /// Both dates are non-nullable, so an object whose dates were never set carries
        /// DateTime.MinValue. Unlike the supplier invoice's dates, these values are stored without
        /// forcing a DateTimeKind.
        /// </summary>
        private DateTime _dataDeReferencia;
        [DataMember]
        public DateTime DataDeReferencia
        {
            get { return _dataDeReferencia; }
            set { if (_dataDeReferencia == value) return; _dataDeReferencia = value; OnPropertyChanged("DataDeReferencia"); }
        }

        private DateTime _dataDoMovimento;
        [DataMember]
        public DateTime DataDoMovimento
        {
            get { return _dataDoMovimento; }
            set { if (_dataDoMovimento == value) return; _dataDoMovimento = value; OnPropertyChanged("DataDoMovimento"); }
        }

        private decimal _valor;
        [DataMember]
        public decimal Valor
        {
            get { return _valor; }
            set { if (_valor == value) return; _valor = value; OnPropertyChanged("Valor"); }
        }
    }
}
