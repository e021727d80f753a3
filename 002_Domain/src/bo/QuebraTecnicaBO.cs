/*
 * Holds one record of a date, an IdItemDeEstoque, an IdLocalDeArmazenagem, a lot number, a
 * percentage and a quantity, plus a row timestamp. Nothing is validated or derived: each property
 * is stored as given and announced through OnPropertyChanged when it actually changes.
 */
using System;

namespace Domain.bo
{
    public class QuebraTecnicaBO : BusinessObjectBase
    {
        private int _id;
        private byte[] _timeStamp;
        private DateTime _data;
        private int _idItemDeEstoque;
        private int _idLocalDeArmazenagem;
        private string _numeroDoLote;
        private decimal _percentagem;
        private decimal _quantidade;

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                // Unlike the other setters, this one has no equality guard, so any assignment,
                // even of the same array, notifies.
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public DateTime Data
        {
            get { return _data; }
            set
            {
                // The value is stored as given, Kind included. DateTime equality compares ticks
                // only, so assigning the same instant with a different Kind is ignored and the old
                // Kind is kept.
                if (_data == value)
                    return;

                _data = value;
                OnPropertyChanged("Data");
            }
        }

        public int IdItemDeEstoque
        {
            get { return _idItemDeEstoque; }
            set
            {
                if (_idItemDeEstoque == value)
                    return;

                _idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        public int IdLocalDeArmazenagem
        {
            get { return _idLocalDeArmazenagem; }
            set
            {
                if (_idLocalDeArmazenagem == value)
                    return;

                _idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        public string NumeroDoLote
        {
            get { return _numeroDoLote; }
            set
            {
                // The comparison is ordinal: case-only changes notify, and null differs from an
                // empty string.
                if (String.Equals(_numeroDoLote, value, StringComparison.Ordinal))
                    return;

                _numeroDoLote = value;
                OnPropertyChanged("NumeroDoLote");
            }
        }

        /// <summary>
        /// Percentagem and Quantidade are set independently; nothing here keeps one in step with
        /// the other.
        /// </summary>
        public decimal Percentagem
        {
            get { return _percentagem; }
            set
            {
                if (_percentagem == value)
                    return;

                _percentagem = value;
                OnPropertyChanged("Percentagem");
            }
        }

        public decimal Quantidade
        {
            get { return _quantidade; }
            set
            {
                if (_quantidade == value)
                    return;

                _quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }
    }
}
