/*
 * Carries the identifying data of one service contract, plus its business unit and client names,
 * through properties backed by private fields. Each setter raises PropertyChanged only when the
 * incoming value differs from the stored one. The notification comes after the field is written,
 * so listeners already see the new value.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// Service contract summary used when splitting costs among active contracts.
    /// </summary>
    public class ContratoDeServicosProxy : INotifyPropertyChanged
    {
        private int _id;
        private int _idUnidadeDeNegocio;
        private string _codigoOuNumeroDoContrato;
        private string _nomeDaUnidadeDeNegocio;
        private string _nomeDoCliente;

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

        /// <summary>
        /// A plain int, not nullable: it starts at 0 and cannot hold null, so 0 is the only value
        /// it has before being set.
        /// </summary>
        public int IdUnidadeDeNegocio
        {
            get { return _idUnidadeDeNegocio; }
            set
            {
                if (_idUnidadeDeNegocio == value) { return; }
                _idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        public string CodigoOuNumeroDoContrato
        {
            get { return _codigoOuNumeroDoContrato; }
            set
            {
                // The comparison is ordinal, so a code that differs only in letter case, such as
                // "ab" after "AB", counts as a change and notifies.
                if (_codigoOuNumeroDoContrato == value) { return; }
                _codigoOuNumeroDoContrato = value;
                OnPropertyChanged("CodigoOuNumeroDoContrato");
            }
        }

        public string NomeDaUnidadeDeNegocio
        {
            get { return _nomeDaUnidadeDeNegocio; }
            set
            {
                if (_nomeDaUnidadeDeNegocio == value) { return; }
                _nomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        public string NomeDoCliente
        {
            get { return _nomeDoCliente; }
            set
            {
                if (_nomeDoCliente == value) { return; }
                _nomeDoCliente = value;
                OnPropertyChanged("NomeDoCliente");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // A local copy of the delegate, so an unsubscribe on another thread between the check
            // and the call leaves nothing null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
