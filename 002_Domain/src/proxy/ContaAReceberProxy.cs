/*
 * Stores an account receivable in private backing fields behind bindable properties. When a setter
 * gets a value that differs from the stored one under its type's ==, it writes the field first and
 * only then calls OnPropertyChanged with the property's name, so a listener that reads the
 * property inside its handler already sees the new value. No property derives another: ids, names,
 * amounts and balances sit side by side, and they stay consistent only as far as whoever fills the
 * object keeps them so.
 */
using System;
using System.ComponentModel;
using Domain.vo;

namespace Domain.proxy
{
    /// <summary>
    /// Editable copy of an account receivable for lists and binding. Every setter notifies only on
    /// an actual change.
    /// </summary>
    public class ContaAReceberProxy : INotifyPropertyChanged
    {
        /// <summary>
        /// Fields start at their defaults: ints and decimals at 0, DateTime at DateTime.MinValue,
        /// nullables and strings at null. On a new instance, setting Id to 0 or Tipo to null
        /// therefore raises nothing.
        /// </summary>
        private int _id;
        private int _idEmpresa;
        private int _idCliente;
        /// <summary>
        /// Nullable ids keep null apart from 0: moving IdFatura from null to 0 counts as a change
        /// and raises an event, while setting null over null does not.
        /// </summary>
        private int? _idFatura;
        private int _idMoeda;
        private int _idSituacaoDoCambio;
        private int? _idUnidadeDeNegocio;
        private DateTime _dataVencimento;
        private DateTime? _dataEmissao;
        private DateTime? _dataDoUltimoRecebimento;
        private string _tipo;
        private string _numeroDocumento;
        private string _numeroParcela;
        private string _nossoNumero;
        private string _numerosDosContratos;
        private string _numeroDaLiquidacao;
        private string _numeroDaDotacao;
        private string _nomeDaUnidadeDeNegocio;
        /// <summary>
        /// Cliente and IdCliente are set separately, and assigning one never updates or notifies
        /// the other.
        /// </summary>
        private ClienteFornecedorProxy _cliente;
        private decimal? _valorTotalEmMoedaEstrangeira;
        private decimal _valor;
        private decimal _valorPrincipal;
        private decimal _valorRecebido;
        private decimal _valorPrincipalRecebido;
        /// <summary>
        /// SaldoAReceber is stored, not computed from Valor and ValorRecebido. With Valor at 100,
        /// raising ValorRecebido from 0 to 40 leaves SaldoAReceber as it was and fires only the
        /// ValorRecebido event.
        /// </summary>
        private decimal _saldoAReceber;
        private decimal _saldoDeAdiantamentos;
        /// <summary>
        /// SituacaoDoCambio and IdSituacaoDoCambio, like the business unit id and name, are
        /// independent fields, each with its own notification.
        /// </summary>
        private SituacaoDeCambio _situacaoDoCambio;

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

        public int IdCliente
        {
            get { return _idCliente; }
            set
            {
                if (_idCliente == value) { return; }
                _idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        public int? IdFatura
        {
            get { return _idFatura; }
            set
            {
                if (_idFatura == value) { return; }
                _idFatura = value;
                OnPropertyChanged("IdFatura");
            }
        }

        public int IdMoeda
        {
            get { return _idMoeda; }
            set
            {
                if (_idMoeda == value) { return; }
                _idMoeda = value;
                OnPropertyChanged("IdMoeda");
            }
        }

        public int IdSituacaoDoCambio
        {
            get { return _idSituacaoDoCambio; }
            set
            {
                if (_idSituacaoDoCambio == value) { return; }
                _idSituacaoDoCambio = value;
                OnPropertyChanged("IdSituacaoDoCambio");
            }
        }

        public int? IdUnidadeDeNegocio
        {
            get { return _idUnidadeDeNegocio; }
            set
            {
                if (_idUnidadeDeNegocio == value) { return; }
                _idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        public DateTime DataVencimento
        {
            get { return _dataVencimento; }
            set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind returns here and the stored Kind is kept.
                if (_dataVencimento == value) { return; }
                _dataVencimento = value;
                OnPropertyChanged("DataVencimento");
            }
        }

        public DateTime? DataEmissao
        {
            get { return _dataEmissao; }
            set
            {
                // The lifted == on DateTime? treats two nulls as equal and counts null against any
                // date as a change.
                if (_dataEmissao == value) { return; }
                _dataEmissao = value;
                OnPropertyChanged("DataEmissao");
            }
        }

        public DateTime? DataDoUltimoRecebimento
        {
            get { return _dataDoUltimoRecebimento; }
            set
            {
                if (_dataDoUltimoRecebimento == value) { return; }
                _dataDoUltimoRecebimento = value;
                OnPropertyChanged("DataDoUltimoRecebimento");
            }
        }

        public string Tipo
        {
            get { return _tipo; }
            set
            {
                // String == compares contents ordinally and case-sensitively. Replacing "NF" with
                // another "NF" instance raises nothing, but "nf" does, and so does null against an
                // empty string.
                if (_tipo == value) { return; }
                _tipo = value;
                OnPropertyChanged("Tipo");
            }
        }

        public string NumeroDocumento
        {
            get { return _numeroDocumento; }
            set
            {
                if (_numeroDocumento == value) { return; }
                _numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        public string NumeroParcela
        {
            get { return _numeroParcela; }
            set
            {
                if (_numeroParcela == value) { return; }
                _numeroParcela = value;
                OnPropertyChanged("NumeroParcela");
            }
        }

        public string NossoNumero
        {
            get { return _nossoNumero; }
            set
            {
                if (_nossoNumero == value) { return; }
                _nossoNumero = value;
                OnPropertyChanged("NossoNumero");
            }
        }

        public string NumerosDosContratos
        {
            get { return _numerosDosContratos; }
            set
            {
                if (_numerosDosContratos == value) { return; }
                _numerosDosContratos = value;
                OnPropertyChanged("NumerosDosContratos");
            }
        }

        public string NumeroDaLiquidacao
        {
            get { return _numeroDaLiquidacao; }
            set
            {
                if (_numeroDaLiquidacao == value) { return; }
                _numeroDaLiquidacao = value;
                OnPropertyChanged("NumeroDaLiquidacao");
            }
        }

        public string NumeroDaDotacao
        {
            get { return _numeroDaDotacao; }
            set
            {
                if (_numeroDaDotacao == value) { return; }
                _numeroDaDotacao = value;
                OnPropertyChanged("NumeroDaDotacao");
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

        public ClienteFornecedorProxy Cliente
        {
            get { return _cliente; }
            set
            {
                // Assigning the instance already held returns here. Edits made later inside that
                // ClienteFornecedorProxy do not pass through this setter and raise nothing on this
                // object.
                if (_cliente == value) { return; }
                _cliente = value;
                OnPropertyChanged("Cliente");
            }
        }

        public decimal? ValorTotalEmMoedaEstrangeira
        {
            get { return _valorTotalEmMoedaEstrangeira; }
            set
            {
                // Moving between null and 0 counts as a change in either direction. With a value
                // on both sides the comparison is numeric, so 5.0 and 5.00 are equal.
                if (_valorTotalEmMoedaEstrangeira == value) { return; }
                _valorTotalEmMoedaEstrangeira = value;
                OnPropertyChanged("ValorTotalEmMoedaEstrangeira");
            }
        }

        public decimal Valor
        {
            get { return _valor; }
            set
            {
                // With Valor at 100, setting 100.00 returns early, no event fires and the stored
                // value keeps its original scale.
                if (_valor == value) { return; }
                _valor = value;
                OnPropertyChanged("Valor");
            }
        }

        public decimal ValorPrincipal
        {
            get { return _valorPrincipal; }
            set
            {
                if (_valorPrincipal == value) { return; }
                _valorPrincipal = value;
                OnPropertyChanged("ValorPrincipal");
            }
        }

        public decimal ValorRecebido
        {
            get { return _valorRecebido; }
            set
            {
                // ValorPrincipalRecebido is kept apart from ValorRecebido, and no setter copies
                // one into the other.
                if (_valorRecebido == value) { return; }
                _valorRecebido = value;
                OnPropertyChanged("ValorRecebido");
            }
        }

        public decimal ValorPrincipalRecebido
        {
            get { return _valorPrincipalRecebido; }
            set
            {
                if (_valorPrincipalRecebido == value) { return; }
                _valorPrincipalRecebido = value;
                OnPropertyChanged("ValorPrincipalRecebido");
            }
        }

        /// <summary>
        /// A negative balance, or one larger than Valor, is accepted unchanged, since no setter
        /// here checks ranges.
        /// </summary>
        public decimal SaldoAReceber
        {
            get { return _saldoAReceber; }
            set
            {
                if (_saldoAReceber == value) { return; }
                _saldoAReceber = value;
                OnPropertyChanged("SaldoAReceber");
            }
        }

        public decimal SaldoDeAdiantamentos
        {
            get { return _saldoDeAdiantamentos; }
            set
            {
                if (_saldoDeAdiantamentos == value) { return; }
                _saldoDeAdiantamentos = value;
                OnPropertyChanged("SaldoDeAdiantamentos");
            }
        }

        public SituacaoDeCambio SituacaoDoCambio
        {
            get { return _situacaoDoCambio; }
            set
            {
                if (_situacaoDoCambio == value) { return; }
                _situacaoDoCambio = value;
                OnPropertyChanged("SituacaoDoCambio");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass can add work around each notification; the setters call it only
        /// after the field is stored.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a listener that unsubscribes on another thread
            // between the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // The sender is this proxy and the argument carries only the property name, so a
                // listener that needs the new value reads it back from the property.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
