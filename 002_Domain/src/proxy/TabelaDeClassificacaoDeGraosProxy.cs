/*
 * Describes one grain grading table through properties backed by private fields. Each setter
 * returns when the new value equals the stored one; otherwise it writes the value and raises
 * PropertyChanged with the property's name.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// Grain grading table summary for lists; Situacao reads "Ativa" or "Inativa".
    /// </summary>
    public class TabelaDeClassificacaoDeGraosProxy : INotifyPropertyChanged
    {
        private int _idTabela;
        private string _nomeDaTabela;
        private string _nomeDaCultura;
        /// <summary>
        /// Situacao is free text: the setter accepts any string, so nothing here limits it to the
        /// two expected words.
        /// </summary>
        private string _situacao;

        public int IdTabela
        {
            get { return _idTabela; }
            set
            {
                if (_idTabela == value) { return; }
                _idTabela = value;
                OnPropertyChanged("IdTabela");
            }
        }

        public string NomeDaTabela
        {
            get { return _nomeDaTabela; }
            set
            {
                if (_nomeDaTabela == value) { return; }
                _nomeDaTabela = value;
                OnPropertyChanged("NomeDaTabela");
            }
        }

        public string NomeDaCultura
        {
            get { return _nomeDaCultura; }
            set
            {
                if (_nomeDaCultura == value) { return; }
                _nomeDaCultura = value;
                OnPropertyChanged("NomeDaCultura");
            }
        }

        public string Situacao
        {
            get { return _situacao; }
            set
            {
                // The comparison is ordinal and case-sensitive, so going from "Ativa" to "ativa"
                // counts as a change and notifies.
                if (_situacao == value) { return; }
                _situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // Listeners receive this table as sender and read the new value back from the
                // property.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
