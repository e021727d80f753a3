/*
 * Holds the data for a cash-basis ledger report: header texts that describe the selection, a
 * bindable list of movement rows, and a nested filter object with the screen's criteria. Each
 * settable property compares the incoming value with the stored one and returns early when they
 * are equal, so change notifications fire only on real changes. Read-only values such as
 * SaldoInicial, Natureza and Valor are recomputed on every read, and their notifications are
 * raised by the setters of the values they depend on. The outer class uses the OnPropertyChanged
 * it inherits, while Detalhe and Filtro raise their own PropertyChanged events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.type;


namespace Domain.bo
{
    /// <summary>
    /// O relatório agrupa as movimentações financeiras de forma cronológica de acordo com 
    /// os filtros da tela. Cada movimentação será demonstrada :
    /// 
    /// data | valor | natureza
    /// 
    /// o Saldo inicial é incluso como item da lista de movimentação
    /// 
    /// </summary>
    public class RazaoRegimeDeCaixa : BusinessObjectBase
    {
        public string DescricaoDaContaContabil
        {
            get => _DescricaoDaContaContabil;
            // The comparison is ordinal, so it is case-sensitive: changing "abc" to "ABC" raises a
            // notification, while setting null over null does not.
            set { if (string.Equals(_DescricaoDaContaContabil, value, StringComparison.Ordinal)) { return; }
                _DescricaoDaContaContabil = value; OnPropertyChanged("DescricaoDaContaContabil"); } 
        } private string _DescricaoDaContaContabil;

        public string NomesDasEmpresas
        {
            get => _NomesDasEmpresas;
            set { if (string.Equals(_NomesDasEmpresas, value, StringComparison.Ordinal)) { return; }
                _NomesDasEmpresas = value; OnPropertyChanged("NomesDasEmpresas"); } 
        } private string _NomesDasEmpresas;

        public string NomesDasUnidadesDeNegocios
        {
            get => _NomesDasUnidadesDeNegocios;
            set { if (string.Equals(_NomesDasUnidadesDeNegocios, value, StringComparison.Ordinal)) { return; }
                _NomesDasUnidadesDeNegocios = value; OnPropertyChanged("NomesDasUnidadesDeNegocios"); } 
        } private string _NomesDasUnidadesDeNegocios;

        public string NomesDosCentrosDeCustos
        {
            get => _NomesDosCentrosDeCustos;
            set { if (string.Equals(_NomesDosCentrosDeCustos, value, StringComparison.Ordinal)) { return; }
                _NomesDosCentrosDeCustos = value; OnPropertyChanged("NomesDosCentrosDeCustos"); } 
        } private string _NomesDosCentrosDeCustos;

        public string Periodo
        {
            get => _Periodo;
            set { if (string.Equals(_Periodo, value, StringComparison.Ordinal)) { return; }
                _Periodo = value; OnPropertyChanged("Periodo"); } 
        } private string _Periodo;

        public ExtendedBindingList<Detalhe> Detalhes
        {
            get { return _Detalhes; }
            set { if (_Detalhes == value) { return; }
                // SaldoInicial is raised before Detalhes because it is derived from the list. The
                // check compares references, so assigning a different list with the same rows
                // still notifies. Adding or removing rows in the current list goes through
                // ExtendedBindingList and raises nothing from here.
                _Detalhes = value; OnPropertyChanged("SaldoInicial"); OnPropertyChanged("Detalhes"); } 
        } private ExtendedBindingList<Detalhe> _Detalhes;

        /// <summary>
        /// Returns the first row flagged IsSaldoInicial, or null when there is none. If Detalhes
        /// has been set to null, FirstOrDefault throws ArgumentNullException.
        /// </summary>
        public Detalhe SaldoInicial => Detalhes.FirstOrDefault(c => c.IsSaldoInicial);

        public RazaoRegimeDeCaixa()
        {
            // Starting with an empty list lets SaldoInicial return null on a new instance instead
            // of throwing.
            Detalhes = new ExtendedBindingList<Detalhe>();
        }



        /// <summary>
        /// One movement row of the report. It does not derive from BusinessObjectBase, so it
        /// implements INotifyPropertyChanged itself.
        /// </summary>
        public class Detalhe : INotifyPropertyChanged
        {
            public DateTime? Data
            {
                get => _Data;
                // Nullable.Equals treats two nulls as equal and treats null against any value as a
                // change, so clearing a date raises a notification.
                set { if (Nullable.Equals(_Data, value)) { return; }
                    _Data = value; OnPropertyChanged("Data"); } 
            } private DateTime? _Data;

            public int IdLancamento
            {
                get => _IdLancamento;
                set { if (_IdLancamento == value) { return; }
                    _IdLancamento = value; OnPropertyChanged("IdLancamento"); } 
            }  private int _IdLancamento;

            public string Historico
            {
                get => _Historico;
                set { if (string.Equals(_Historico, value, StringComparison.Ordinal)) { return; }
                    _Historico = value; OnPropertyChanged("Historico"); } 
            } private string _Historico;

            public decimal? ValorDebito
            {
                get => _ValorDebito;
                set { if (Nullable.Equals(_ValorDebito, value)) { return; }
                    // A debit change also refreshes Valor, which falls back to the debit. It does
                    // not refresh Natureza, because Natureza reads only the credit.
                    _ValorDebito = value; OnPropertyChanged("Valor"); OnPropertyChanged("ValorDebito"); } 
            } private decimal? _ValorDebito;

            public decimal? ValorCredito
            {
                get => _ValorCredito;
                set { if (Nullable.Equals(_ValorCredito, value)) { return; }
                    // Natureza and Valor both depend on the credit, so a credit change raises all
                    // three names.
                    _ValorCredito = value; OnPropertyChanged("Natureza"); OnPropertyChanged("Valor"); OnPropertyChanged("ValorCredito"); } 
            } private decimal? _ValorCredito;

            public decimal? ValorSaldo
            {
                get => _ValorSaldo;
                set { if (Nullable.Equals(_ValorSaldo, value)) { return; }
                    _ValorSaldo = value; OnPropertyChanged("ValorSaldo"); } 
            } private decimal? _ValorSaldo;

            public bool IsSaldoInicial
            {
                get => _IsSaldoInicial;
                set { if (_IsSaldoInicial == value) { return; }
                    // SaldoInicial in the outer class looks up the row by this flag. Changing the
                    // flag raises only this name on the row, not SaldoInicial on the report.
                    _IsSaldoInicial = value; OnPropertyChanged("IsSaldoInicial"); } 
            } private bool _IsSaldoInicial;

            public bool IsSaldoFinal
            {
                get => _IsSaldoFinal;
                set { if (_IsSaldoFinal == value) { return; }
                    _IsSaldoFinal = value; OnPropertyChanged("IsSaldoFinal"); } 
            } private bool _IsSaldoFinal;

            /// <summary>
            /// Only the credit decides the result. For example, credit 0 with debit 50 gives
            /// "DEBITO", while credit 30 gives "CREDITO" whatever the debit is. A negative credit
            /// also counts as "CREDITO".
            /// </summary>
            public string Natureza => ValorCredito == null || ValorCredito == 0  ? "DEBITO" : "CREDITO";

            /// <summary>
            /// Credit is used whenever it is non-null and non-zero; otherwise the debit shows, as in
            /// Natureza. Example: credit null and debit 120 gives 120; both null gives
            /// 0.
            /// </summary>
            public decimal Valor => ValorCredito == null || ValorCredito == 0 ? (ValorDebito ?? 0) : ValorCredito.Value;


            public event PropertyChangedEventHandler PropertyChanged;
            public virtual void OnPropertyChanged(string propertyName)
            {
                // The handler is copied to a local before the null check so that a subscriber
                // detaching between the check and the call cannot cause a null invocation.
                var hndl = PropertyChanged;
                hndl?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Criteria for building the report, bindable so a screen can observe edits.
        /// </summary>
        public class Filtro : INotifyPropertyChanged
        {
            public DateTime DataInicial
            {
                get => dataInicial;
                // DateTime.Equals compares ticks and ignores Kind. Assigning the same clock time
                // with a different Kind therefore returns early and keeps the stored value.
                set { if (DateTime.Equals(dataInicial, value)) { return; }
                    // SpecifyKind relabels the value as Utc without converting it, so a local
                    // 08:00 stays 08:00 and is only marked Utc.
                    dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc); OnPropertyChanged("DataInicial"); } 
            } private DateTime dataInicial;

            public DateTime DataFinal
            {
                get => dataFinal;
                set { if (DateTime.Equals(dataFinal, value)) { return; }
                    // Same rule as DataInicial: the time is stored unchanged and marked Utc, and a
                    // value with equal ticks is ignored.
                    dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc); OnPropertyChanged("DataFinal"); } 
            } private DateTime dataFinal;


            public bool ConsiderarDataInicial
            {
                get => _ConsiderarDataInicial;
                set { if (_ConsiderarDataInicial == value) { return; }
                    _ConsiderarDataInicial = value; OnPropertyChanged("ConsiderarDataInicial"); } 
            } private bool _ConsiderarDataInicial;

            public bool ConsiderarDataFinal
            {
                get => _ConsiderarDataFinal;
                set { if (_ConsiderarDataFinal == value) { return; }
                    _ConsiderarDataFinal = value; OnPropertyChanged("ConsiderarDataFinal"); } 
            } private bool _ConsiderarDataFinal;


            public int IdContaContabil
            {
                get => _IdContaContabil;
                set { if (_IdContaContabil == value) { return; }
                    _IdContaContabil = value; OnPropertyChanged("IdContaContabil"); } 
            } private int _IdContaContabil;

            public string ContaDoDRE
            {
                get => _ContaDoDRE;
                set { if (string.Equals(_ContaDoDRE, value, StringComparison.Ordinal)) { return; }
                    _ContaDoDRE = value; OnPropertyChanged("ContaDoDRE"); } 
            } private string _ContaDoDRE;


            public List<int> IdsEmpresas
            {
                get => _IdsEmpresas;
                set { if (_IdsEmpresas == value) { return; }
                    // The check compares references, so adding or removing ids in the current list
                    // raises nothing. Only assigning a different list instance notifies.
                    _IdsEmpresas = value; OnPropertyChanged("IdsEmpresas"); } 
            } private List<int> _IdsEmpresas;

            public List<int> IdsUnidadesDeNegocios
            {
                get => _IdsUnidadesDeNegocios;
                set { if (_IdsUnidadesDeNegocios == value) { return; }
                    _IdsUnidadesDeNegocios = value; OnPropertyChanged("IdsUnidadesDeNegocios"); } 
            } private List<int> _IdsUnidadesDeNegocios;

            public List<int> IdsCentrosDeCustos
            {
                get => _IdsCentrosDeCustos;
                set { if (_IdsCentrosDeCustos == value) { return; }
                    _IdsCentrosDeCustos = value; OnPropertyChanged("IdsCentrosDeCustos"); } 
            } private List<int> _IdsCentrosDeCustos;

            public List<int> IdsAnosAgricolas
            {
                get => _IdsAnosAgricolas;
                set { if (_IdsAnosAgricolas == value) { return; }
                    _IdsAnosAgricolas = value; OnPropertyChanged("IdsAnosAgricolas"); } 
            } private List<int> _IdsAnosAgricolas;


            public bool IncluirLancamentosSemUnidadeDefinida
            {
                get => _IncluirLancamentosSemUnidadeDefinida;
                set { if (_IncluirLancamentosSemUnidadeDefinida == value) { return; }
                    _IncluirLancamentosSemUnidadeDefinida = value; OnPropertyChanged("IncluirLancamentosSemUnidadeDefinida"); } 
            } private bool _IncluirLancamentosSemUnidadeDefinida;


            public Filtro()
            {
                // All four id lists start empty rather than null, so callers can add ids right
                // after construction.
                IdsEmpresas = new List<int>();
                IdsUnidadesDeNegocios = new List<int>();
                IdsCentrosDeCustos = new List<int>();
                IdsAnosAgricolas = new List<int>();
            }


            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The method is virtual, so a subclass can override how or whether notifications are
            /// raised. The handler is copied to a local here too before it is invoked.
            /// </summary>
            public virtual void OnPropertyChanged(string propertyName)
            {
                var hndl = PropertyChanged;
                hndl?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
