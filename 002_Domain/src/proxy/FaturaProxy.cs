/*
 * Keeps one invoice row's values in private fields behind properties a list can bind to. Setters
 * skip equal values; on a real change they store the new value before raising PropertyChanged with
 * the property's name. IdEmpresa and NomeDaEmpresa are stored independently, and nothing here
 * looks one up from the other.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// Invoice summary for lists: issue date, company, client and gross and net totals.
    /// </summary>
    public class FaturaProxy : INotifyPropertyChanged
    {
        private int _id;
        private int _idEmpresa;
        /// <summary>
        /// Starts at DateTime.MinValue until set. Equality compares ticks only, so a value that
        /// differs just in Kind does not notify.
        /// </summary>
        private DateTime _dataDeEmissao;
        private string _nomeDaEmpresa;
        private string _nomeDoCliente;
        private decimal _valorTotalBruto;
        private decimal _valorTotalLiquido;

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

        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set
            {
                if (_idEmpresa == value) { return; }
                _idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        public DateTime DataDeEmissao
        {
            get { return _dataDeEmissao; }
            set
            {
                if (_dataDeEmissao == value) { return; }
                _dataDeEmissao = value;
                OnPropertyChanged("DataDeEmissao");
            }
        }

        public string NomeDaEmpresa
        {
            get { return _nomeDaEmpresa; }
            set
            {
                if (_nomeDaEmpresa == value) { return; }
                _nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        public string NomeDoCliente
        {
            get { return _nomeDoCliente; }
            set
            {
                // The comparison is ordinal and case-sensitive. Null and an empty name are
                // different values, so switching between them notifies.
                if (_nomeDoCliente == value) { return; }
                _nomeDoCliente = value;
                OnPropertyChanged("NomeDoCliente");
            }
        }

        /// <summary>
        /// The gross and net totals are separate inputs: setting ValorTotalBruto neither recomputes
        /// ValorTotalLiquido nor raises its event.
        /// </summary>
        public decimal ValorTotalBruto
        {
            get { return _valorTotalBruto; }
            set
            {
                // Equality is numeric: from 250.5, setting 250.50 returns early with no event and
                // leaves the stored scale unchanged.
                if (_valorTotalBruto == value) { return; }
                _valorTotalBruto = value;
                OnPropertyChanged("ValorTotalBruto");
            }
        }

        public decimal ValorTotalLiquido
        {
            get { return _valorTotalLiquido; }
            set
            {
                if (_valorTotalLiquido == value) { return; }
                _valorTotalLiquido = value;
                OnPropertyChanged("ValorTotalLiquido");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // Listeners get this invoice as sender and only the property name, and read the
                // new value back from the property.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
