/*
 * Describes one saved cash-flow filter through properties backed by private fields. Each setter
 * ignores a value equal to the stored one; otherwise it stores the value and raises
 * PropertyChanged, so a list bound to these objects refreshes only for actual edits.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// Saved cash-flow filter for lists: its name, who saved it and when.
    /// </summary>
    public class FiltroDeFluxoDeCaixaProxy : INotifyPropertyChanged
    {
        private int _id;
        private string _nome;
        private string _nomeDoUsuario;
        /// <summary>
        /// DataAlteracao is just a stored value: changing Nome or any other property does not
        /// update it.
        /// </summary>
        private DateTime _dataAlteracao;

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

        public string NomeDoUsuario
        {
            get { return _nomeDoUsuario; }
            set
            {
                if (_nomeDoUsuario == value) { return; }
                _nomeDoUsuario = value;
                OnPropertyChanged("NomeDoUsuario");
            }
        }

        public DateTime DataAlteracao
        {
            get { return _dataAlteracao; }
            set
            {
                // DateTime equality compares ticks only, so the same instant tagged with another
                // Kind returns here and keeps the stored Kind.
                if (_dataAlteracao == value) { return; }
                _dataAlteracao = value;
                OnPropertyChanged("DataAlteracao");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy guards against the last listener leaving on another thread before the
            // call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
