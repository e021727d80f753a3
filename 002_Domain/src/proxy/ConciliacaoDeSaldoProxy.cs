/*
 * Holds one reconciled balance in three private fields behind bindable properties. Each setter
 * compares the incoming value with the stored one, writes the field and then raises
 * PropertyChanged with the property's name, so bound views refresh only when something actually
 * changes.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// A current account's reconciled balance on a date.
    /// </summary>
    public class ConciliacaoDeSaldoProxy : INotifyPropertyChanged
    {
        private int _id;
        private DateTime _data;
        private decimal _saldo;

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) { return; }
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public DateTime Data
        {
            get { return _data; }
            set
            {
                if (_data == value) { return; }
                _data = value;
                OnPropertyChanged("Data");
            }
        }

        public decimal Saldo
        {
            get { return _saldo; }
            set
            {
                // Decimal equality is numeric: with Saldo at 10.5, setting 10.50 returns here, no
                // event fires and the stored value keeps a scale of one digit.
                if (_saldo == value) { return; }
                _saldo = value;
                OnPropertyChanged("Saldo");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
