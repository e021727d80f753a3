/*
 * Stores its key values in private fields exposed through properties. Each setter returns on an
 * equal value; otherwise it writes the field and then raises PropertyChanged with the property's
 * name.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// Identifies one stock card: item, storage place and lot.
    /// </summary>
    public class FichaDeEstoqueProxy : INotifyPropertyChanged
    {
        /// <summary>
        /// The class has no Id and overrides neither Equals nor GetHashCode, so two instances with
        /// the same item, place and lot are still distinct objects to collections.
        /// </summary>
        private int _idItemDeEstoque;
        private int _idLocalDeArmazenagem;
        private string _numeroDoLote;

        public int IdItemDeEstoque
        {
            get { return _idItemDeEstoque; }
            set
            {
                if (_idItemDeEstoque == value) { return; }
                _idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        public int IdLocalDeArmazenagem
        {
            get { return _idLocalDeArmazenagem; }
            set
            {
                if (_idLocalDeArmazenagem == value) { return; }
                _idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        public string NumeroDoLote
        {
            get { return _numeroDoLote; }
            set
            {
                // The comparison is ordinal: a lot typed as "l1" after "L1" counts as a change,
                // and null against an empty lot also notifies.
                if (_numeroDoLote == value) { return; }
                _numeroDoLote = value;
                OnPropertyChanged("NumeroDoLote");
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
