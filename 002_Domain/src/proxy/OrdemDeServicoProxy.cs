/*
 * Combines a work order's displayed data with the values of the list's filters. The display
 * properties sit on private fields and raise PropertyChanged after storing a value that differs
 * from the stored one. The filter ids and Safra are plain auto-properties that store any value
 * without notifying, so a bound view does not refresh when only they change. No property here
 * computes another.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// Work order summary for lists: number, date, state, operation, operator, crop and plots.
    /// </summary>
    public class OrdemDeServicoProxy : INotifyPropertyChanged
    {
        private int _id;
        private string _numero;
        private DateTime _dataDeEmissao;
        private string _situacao;
        private string _numeroContrato;
        /// <summary>
        /// Nullable, so null and 0 are distinct: moving from null to 0 notifies, while null to null
        /// does not.
        /// </summary>
        private int? _idRequisicaoDeMaterial;
        private string _nomeDaOperacao;
        private string _nomeDoOperador;
        private string _nomeDaCultura;
        /// <summary>
        /// The plot codes are held as one string, so an edit anywhere in it counts as a change only
        /// if the resulting text differs ordinally from the stored one.
        /// </summary>
        private string _codigosDosTalhoes;
        /// <summary>
        /// AreaTotal is stored, not summed from the plots; changing CodigosDosTalhoes leaves it and
        /// its notification untouched.
        /// </summary>
        private decimal _areaTotal;

        // Filters of the order list (year, harvest, farm, crop, operation).
        public int IdAnoAgricola { get; set; }
        /// <summary>
        /// The filter ids default to 0 and Safra to null until set, and nothing here validates
        /// them.
        /// </summary>
        public string Safra { get; set; }
        public int IdFazenda { get; set; }
        public int IdCultura { get; set; }
        public int IdOperacao { get; set; }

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

        public string Numero
        {
            get { return _numero; }
            set
            {
                if (_numero == value) { return; }
                _numero = value;
                OnPropertyChanged("Numero");
            }
        }

        public DateTime DataDeEmissao
        {
            get { return _dataDeEmissao; }
            set
            {
                // Equality compares ticks only, so a date with the same ticks but another Kind
                // returns here without an event.
                if (_dataDeEmissao == value) { return; }
                _dataDeEmissao = value;
                OnPropertyChanged("DataDeEmissao");
            }
        }

        public string Situacao
        {
            get { return _situacao; }
            set
            {
                if (_situacao == value) { return; }
                _situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        public string NumeroContrato
        {
            get { return _numeroContrato; }
            set
            {
                if (_numeroContrato == value) { return; }
                _numeroContrato = value;
                OnPropertyChanged("NumeroContrato");
            }
        }

        public int? IdRequisicaoDeMaterial
        {
            get { return _idRequisicaoDeMaterial; }
            set
            {
                if (_idRequisicaoDeMaterial == value) { return; }
                _idRequisicaoDeMaterial = value;
                OnPropertyChanged("IdRequisicaoDeMaterial");
            }
        }

        public string NomeDaOperacao
        {
            get { return _nomeDaOperacao; }
            set
            {
                if (_nomeDaOperacao == value) { return; }
                _nomeDaOperacao = value;
                OnPropertyChanged("NomeDaOperacao");
            }
        }

        public string NomeDoOperador
        {
            get { return _nomeDoOperador; }
            set
            {
                if (_nomeDoOperador == value) { return; }
                _nomeDoOperador = value;
                OnPropertyChanged("NomeDoOperador");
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

        public string CodigosDosTalhoes
        {
            get { return _codigosDosTalhoes; }
            set
            {
                if (_codigosDosTalhoes == value) { return; }
                _codigosDosTalhoes = value;
                OnPropertyChanged("CodigosDosTalhoes");
            }
        }

        public decimal AreaTotal
        {
            get { return _areaTotal; }
            set
            {
                // Decimal equality is numeric: from 12.5, setting 12.50 returns early and the
                // stored scale stays at one digit.
                if (_areaTotal == value) { return; }
                _areaTotal = value;
                OnPropertyChanged("AreaTotal");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first avoids a null call if the last listener unsubscribes on
            // another thread after the check.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // The sender is this order and the argument names the property; handlers read the
                // new value from the property itself.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
