/*
 * Holds one receiving cost table's id, name, stock item id and active flag as a row that a list
 * view can bind to. Each setter compares the incoming value with its field, and only on a real
 * change stores it and calls OnPropertyChanged with the property's name. Bound controls therefore
 * refresh once per actual change.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// Receiving cost table summary for lists.
    /// </summary>
    public class TabelaDeCustosDeRecepcaoProxy : INotifyPropertyChanged
    {
        private int _id;
        private string _nome;
        private int _idItemDeEstoque;
        private bool _ativa;

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) { return; }
                _id = value;
                // The string passed must match the property name exactly, or bindings listening
                // for "Id" never see the change.
                OnPropertyChanged("Id");
            }
        }

        public string Nome
        {
            get { return _nome; }
            set
            {
                if (_nome == value) { return; }
                _nome = value;
                OnPropertyChanged("Nome");
            }
        }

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

        public bool Ativa
        {
            get { return _ativa; }
            set
            {
                if (_ativa == value) { return; }
                _ativa = value;
                OnPropertyChanged("Ativa");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber that detaches between the
            // null check and the call cannot leave a null delegate being invoked.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
