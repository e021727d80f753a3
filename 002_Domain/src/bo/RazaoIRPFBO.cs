/*
 * Describes a ledger report: a header with text fields and a list of entries (Partidas), each a
 * debit or credit line with a running balance. Every setter returns early when the new value
 * equals the stored one and otherwise raises PropertyChanged. The outer object inherits its
 * notification from BusinessObjectBase. Partida implements INotifyPropertyChanged itself, so each
 * row can notify on its own. Computed properties (SaldoInicial on the report, Natureza and Valor
 * on each entry) have no backing field, so the setters they depend on also raise notifications
 * under their names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.bo
{
    public class RazaoIRPFBO : BusinessObjectBase
    {
        private string _descricaoDaContaContabil;

        public string DescricaoDaContaContabil
        {
            get { return _descricaoDaContaContabil; }
            set
            {
                // Ordinal comparison: values that differ only in case or culture-specific form
                // count as different and are stored.
                if (string.Equals(_descricaoDaContaContabil, value, StringComparison.Ordinal)) return;
                _descricaoDaContaContabil = value;
                OnPropertyChanged(@"DescricaoDaContaContabil");
            }
        }

        private string _nomesDasEmpresas;

        public string NomesDasEmpresas
        {
            get { return _nomesDasEmpresas; }
            set
            {
                if (string.Equals(_nomesDasEmpresas, value, StringComparison.Ordinal)) return;
                _nomesDasEmpresas = value;
                OnPropertyChanged(@"NomesDasEmpresas");
            }
        }

        private string _nomesDasUnidadesDeNegocios;

        public string NomesDasUnidadesDeNegocios
        {
            get { return _nomesDasUnidadesDeNegocios; }
            set
            {
                if (string.Equals(_nomesDasUnidadesDeNegocios, value, StringComparison.Ordinal)) return;
                _nomesDasUnidadesDeNegocios = value;
                OnPropertyChanged(@"NomesDasUnidadesDeNegocios");
            }
        }

        private string _nomesDosCentrosDeCustos;

        public string NomesDosCentrosDeCustos
        {
            get { return _nomesDosCentrosDeCustos; }
            set
            {
                if (string.Equals(_nomesDosCentrosDeCustos, value, StringComparison.Ordinal)) return;
                _nomesDosCentrosDeCustos = value;
                OnPropertyChanged(@"NomesDosCentrosDeCustos");
            }
        }

        private string _periodo;

        public string Periodo
        {
            get { return _periodo; }
            set
            {
                if (string.Equals(_periodo, value, StringComparison.Ordinal)) return;
                _periodo = value;
                OnPropertyChanged("Periodo");
            }
        }

        private List<Partida> _partidas;

        public List<Partida> Partidas
        {
            get { return _partidas; }
            set
            {
                // Compares by reference, so adding or removing entries in the same list raises
                // nothing; only assigning a new list does.
                if (_partidas == value) return;
                _partidas = value;
                // SaldoInicial is derived from Partidas, so bound views are told to re-read it
                // whenever the list is replaced.
                OnPropertyChanged(@"SaldoInicial");
                OnPropertyChanged(@"Partidas");
            }
        }

        /// <summary>
        /// The first entry flagged IsSaldoInicial, or null when none is flagged. If Partidas is
        /// null, FirstOrDefault throws ArgumentNullException.
        /// </summary>
        public Partida SaldoInicial
        {
            get
            {
                return Partidas.FirstOrDefault(c => c.IsSaldoInicial);
            }
        }

        /// <summary>
        /// One ledger line. The amount is kept in either ValorDebito or ValorCredito, and
        /// ValorSaldo carries the balance as supplied, since nothing here computes it.
        /// </summary>
        public class Partida : INotifyPropertyChanged
        {
            private DateTime? _data;

            public DateTime? Data
            {
                get { return _data; }
                set
                {
                    // Nullable.Equals treats two nulls as equal, so clearing an already empty date
                    // raises no event.
                    if (Nullable.Equals(_data, value)) return;
                    _data = value;
                    OnPropertyChanged("Data");
                }
            }

            private int _idLancamento;

            public int IdLancamento
            {
                get { return _idLancamento; }
                set
                {
                    if (_idLancamento == value) return;
                    _idLancamento = value;
                    OnPropertyChanged("IdLancamento");
                }
            }

            private int _idLancamentoBaixa;

            public int IdLancamentoBaixa
            {
                get { return _idLancamentoBaixa; }
                set
                {
                    if (_idLancamentoBaixa == value) return;
                    _idLancamentoBaixa = value;
                    OnPropertyChanged("IdLancamentoBaixa");
                }
            }

            private int _idPartida;

            public int IdPartida
            {
                get { return _idPartida; }
                set
                {
                    if (_idPartida == value) return;
                    _idPartida = value;
                    OnPropertyChanged("IdPartida");
                }
            }

            private string _numeroDocumento;

            public string NumeroDocumento
            {
                get { return _numeroDocumento; }
                set
                {
                    if (string.Equals(_numeroDocumento, value, StringComparison.Ordinal)) return;
                    _numeroDocumento = value;
                    OnPropertyChanged("NumeroDocumento");
                }
            }

            private string _historico;

            public string Historico
            {
                get { return _historico; }
                set
                {
                    if (string.Equals(_historico, value, StringComparison.Ordinal)) return;
                    _historico = value;
                    OnPropertyChanged("Historico");
                }
            }

            private decimal? _valorDebito;

            public decimal? ValorDebito
            {
                get { return _valorDebito; }
                set
                {
                    if (Nullable.Equals(_valorDebito, value)) return;
                    _valorDebito = value;
                    // Valor reads ValorDebito, so its listeners must refresh as well.
                    OnPropertyChanged("Valor");
                    OnPropertyChanged("ValorDebito");
                }
            }

            private decimal? _valorCredito;

            public decimal? ValorCredito
            {
                get { return _valorCredito; }
                set
                {
                    if (Nullable.Equals(_valorCredito, value)) return;
                    _valorCredito = value;
                    // Natureza and Valor both read ValorCredito, so both are announced along with
                    // the property itself.
                    OnPropertyChanged("Natureza");
                    OnPropertyChanged("Valor");
                    OnPropertyChanged("ValorCredito");
                }
            }

            private decimal? _valorSaldo;

            public decimal? ValorSaldo
            {
                get { return _valorSaldo; }
                set
                {
                    if (Nullable.Equals(_valorSaldo, value)) return;
                    _valorSaldo = value;
                    OnPropertyChanged("ValorSaldo");
                }
            }

            private bool _isSaldoInicial;

            public bool IsSaldoInicial
            {
                get { return _isSaldoInicial; }
                set
                {
                    if (_isSaldoInicial == value) return;
                    _isSaldoInicial = value;
                    OnPropertyChanged("IsSaldoInicial");
                }
            }

            private bool _isSaldoFinal;

            public bool IsSaldoFinal
            {
                get { return _isSaldoFinal; }
                set
                {
                    if (_isSaldoFinal == value) return;
                    _isSaldoFinal = value;
                    OnPropertyChanged("IsSaldoFinal");
                }
            }

            public string Natureza
            {
                // A credit only counts when it is present and non-zero. Credit 30 gives "CREDITO",
                // while a null credit or a credit of 0 gives "DEBITO".
                get { return ValorCredito != null && ValorCredito != 0 ? "CREDITO" : "DEBITO";}
            }

            public decimal Valor
            {
                // Unsigned amount, with the side given by Natureza. The credit wins whenever it is
                // non-null: credit null and debit 50 give 50, while credit 0 and debit 50 give 0
                // even though Natureza says "DEBITO". If both are null, the result is 0.
                get { return ValorCredito ?? ValorDebito ?? 0; }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public virtual void OnPropertyChanged(string propertyName)
            {
                // The handler is copied to a local first, so a subscriber leaving between the null
                // check and the call cannot cause a NullReferenceException.
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
