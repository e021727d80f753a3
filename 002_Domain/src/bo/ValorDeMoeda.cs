/*
 * A currency quote is held as a serializable data object whose setters notify only when a value
 * changes. The exception is TimeStamp, which notifies on every assignment.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// A quote of one currency on one date, buying and selling.
    /// </summary>
    [DataContract]
    public class ValorDeMoeda : BusinessObjectBase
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
            // This setter has no equality check, so every assignment raises a notification.
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private int _idMoeda;
        [DataMember]
        public int IdMoeda
        {
            get { return _idMoeda; }
            set { if (_idMoeda == value) return; _idMoeda = value; OnPropertyChanged("IdMoeda"); }
        }

        private DateTime _data;
        [DataMember]
        public DateTime Data
        {
            get { return _data; }
            // DateTime equality includes the time of day, so the same date with a different time
            // counts as a change.
            set { if (_data == value) return; _data = value; OnPropertyChanged("Data"); }
        }

        private decimal _valorCompra;
        [DataMember]
        public decimal ValorCompra
        {
            get { return _valorCompra; }
            // The buying and selling rates are kept apart, and neither is derived from the other.
            set { if (_valorCompra == value) return; _valorCompra = value; OnPropertyChanged("ValorCompra"); }
        }

        private decimal _valorVenda;
        [DataMember]
        public decimal ValorVenda
        {
            get { return _valorVenda; }
            set { if (_valorVenda == value) return; _valorVenda = value; OnPropertyChanged("ValorVenda"); }
        }
    }
}
