/*
 * Holds a foreign-currency document's amounts and exchange rates as change-notifying properties,
 * and derives the converted amounts and exchange variation from them. Every property carries
 * [DataMember], so the data contract serializer includes the derived values as well; the private
 * backing fields are not marked. Callers set the principal, the interest and both rates, then call
 * Calcula. Calcula writes the derived properties in a fixed order, and each later step reads
 * values set by earlier ones. Clone copies the stored values as they are without recomputing them,
 * so a copy taken before Calcula keeps whatever derived amounts were there.
 */
using System;
using System.Runtime.Serialization;
using Domain.vo;

namespace Domain.bo
{
    /// <summary>
    /// The foreign-currency side of a payable, receivable or purchase order (TipoDeDocumento and
    /// IdDocumento name it): principal and interest in the foreign currency, the exchange rates at
    /// the start and at the end, and the amounts and exchange variation that Calcula derives.
    /// </summary>
    [DataContract]
    public class DocumentoEmMoedaEstrangeira : BusinessObjectBase
    {
        /// <summary>
        /// Most setters return early when the new value equals the stored one, so OnPropertyChanged
        /// fires only on a real change; assigning the same Id twice raises one notification.
        /// </summary>
        private int _id;
        [DataMember]
        public int Id
        {
            get { return _id; }
            set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
        }

        /// <summary>
        /// An array, so the setter has no equality check and raises OnPropertyChanged on every
        /// assignment, even of the same array. Clone gives the copy this same array instance, not a
        /// new one.
        /// </summary>
        private byte[] _timeStamp;
        [DataMember]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private string _tipoDeDocumento;
        [DataMember]
        public string TipoDeDocumento
        {
            get { return _tipoDeDocumento; }
            set { if (_tipoDeDocumento == value) return; _tipoDeDocumento = value; OnPropertyChanged("TipoDeDocumento"); }
        }

        private int _idDocumento;
        [DataMember]
        public int IdDocumento
        {
            get { return _idDocumento; }
            set { if (_idDocumento == value) return; _idDocumento = value; OnPropertyChanged("IdDocumento"); }
        }

        private int _idMoeda;
        [DataMember]
        public int IdMoeda
        {
            get { return _idMoeda; }
            set { if (_idMoeda == value) return; _idMoeda = value; OnPropertyChanged("IdMoeda"); }
        }

        private SituacaoDeCambio _situacaoDoCambio;
        [DataMember]
        public SituacaoDeCambio SituacaoDoCambio
        {
            get { return _situacaoDoCambio; }
            // Compared with ReferenceEquals rather than ==, so a separate object with equal
            // contents still counts as a change and raises the notification.
            set { if (ReferenceEquals(_situacaoDoCambio, value)) return; _situacaoDoCambio = value; OnPropertyChanged("SituacaoDoCambio"); }
        }

        /// <summary>
        /// Calcula does not read either date; only the two rate values drive the conversion.
        /// </summary>
        private DateTime _dataDoCambioInicial;
        [DataMember]
        public DateTime DataDoCambioInicial
        {
            get { return _dataDoCambioInicial; }
            set { if (_dataDoCambioInicial == value) return; _dataDoCambioInicial = value; OnPropertyChanged("DataDoCambioInicial"); }
        }

        private decimal _taxaDeCambioInicial;
        [DataMember]
        public decimal TaxaDeCambioInicial
        {
            get { return _taxaDeCambioInicial; }
            set { if (_taxaDeCambioInicial == value) return; _taxaDeCambioInicial = value; OnPropertyChanged("TaxaDeCambioInicial"); }
        }

        private DateTime _dataDoCambioFinal;
        [DataMember]
        public DateTime DataDoCambioFinal
        {
            get { return _dataDoCambioFinal; }
            set { if (_dataDoCambioFinal == value) return; _dataDoCambioFinal = value; OnPropertyChanged("DataDoCambioFinal"); }
        }

        private decimal _taxaDeCambioFinal;
        [DataMember]
        public decimal TaxaDeCambioFinal
        {
            get { return _taxaDeCambioFinal; }
            set { if (_taxaDeCambioFinal == value) return; _taxaDeCambioFinal = value; OnPropertyChanged("TaxaDeCambioFinal"); }
        }

        /// <summary>
        /// Inputs to Calcula: principal and interest in the foreign currency. Calcula never rounds
        /// them, only the converted amounts.
        /// </summary>
        private decimal _valorPrincipal;
        [DataMember]
        public decimal ValorPrincipal
        {
            get { return _valorPrincipal; }
            set { if (_valorPrincipal == value) return; _valorPrincipal = value; OnPropertyChanged("ValorPrincipal"); }
        }

        private decimal _valorDosJuros;
        [DataMember]
        public decimal ValorDosJuros
        {
            get { return _valorDosJuros; }
            set { if (_valorDosJuros == value) return; _valorDosJuros = value; OnPropertyChanged("ValorDosJuros"); }
        }

        /// <summary>
        /// Calcula sets this to principal plus interest, unrounded and in the foreign currency. The
        /// converted totals below do not come from converting this value; they are sums of
        /// separately rounded parts.
        /// </summary>
        private decimal _valorTotal;
        [DataMember]
        public decimal ValorTotal
        {
            get { return _valorTotal; }
            set { if (_valorTotal == value) return; _valorTotal = value; OnPropertyChanged("ValorTotal"); }
        }

        /// <summary>
        /// Calcula sets this and the other converted amounts, but their setters are public. A value
        /// assigned directly need not match the current rates until Calcula runs again.
        /// </summary>
        private decimal _valorPrincipalAoCambioInicial;
        [DataMember]
        public decimal ValorPrincipalAoCambioInicial
        {
            get { return _valorPrincipalAoCambioInicial; }
            set { if (_valorPrincipalAoCambioInicial == value) return; _valorPrincipalAoCambioInicial = value; OnPropertyChanged("ValorPrincipalAoCambioInicial"); }
        }

        private decimal _valorDosJurosAoCambioInicial;
        [DataMember]
        public decimal ValorDosJurosAoCambioInicial
        {
            get { return _valorDosJurosAoCambioInicial; }
            set { if (_valorDosJurosAoCambioInicial == value) return; _valorDosJurosAoCambioInicial = value; OnPropertyChanged("ValorDosJurosAoCambioInicial"); }
        }

        private decimal _valorTotalAoCambioInicial;
        [DataMember]
        public decimal ValorTotalAoCambioInicial
        {
            get { return _valorTotalAoCambioInicial; }
            set { if (_valorTotalAoCambioInicial == value) return; _valorTotalAoCambioInicial = value; OnPropertyChanged("ValorTotalAoCambioInicial"); }
        }

        private decimal _valorPrincipalAoCambioFinal;
        [DataMember]
        public decimal ValorPrincipalAoCambioFinal
        {
            get { return _valorPrincipalAoCambioFinal; }
            set { if (_valorPrincipalAoCambioFinal == value) return; _valorPrincipalAoCambioFinal = value; OnPropertyChanged("ValorPrincipalAoCambioFinal"); }
        }

        private decimal _valorDosJurosAoCambioFinal;
        [DataMember]
        public decimal ValorDosJurosAoCambioFinal
        {
            get { return _valorDosJurosAoCambioFinal; }
            set { if (_valorDosJurosAoCambioFinal == value) return; _valorDosJurosAoCambioFinal = value; OnPropertyChanged("ValorDosJurosAoCambioFinal"); }
        }

        private decimal _valorTotalAoCambioFinal;
        [DataMember]
        public decimal ValorTotalAoCambioFinal
        {
            get { return _valorTotalAoCambioFinal; }
            set { if (_valorTotalAoCambioFinal == value) return; _valorTotalAoCambioFinal = value; OnPropertyChanged("ValorTotalAoCambioFinal"); }
        }

        private decimal _valorDaVariacaoCambialDoPrincipal;
        [DataMember]
        public decimal ValorDaVariacaoCambialDoPrincipal
        {
            get { return _valorDaVariacaoCambialDoPrincipal; }
            set { if (_valorDaVariacaoCambialDoPrincipal == value) return; _valorDaVariacaoCambialDoPrincipal = value; OnPropertyChanged("ValorDaVariacaoCambialDoPrincipal"); }
        }

        private decimal _valorDaVariacaoCambialDosJuros;
        [DataMember]
        public decimal ValorDaVariacaoCambialDosJuros
        {
            get { return _valorDaVariacaoCambialDosJuros; }
            set { if (_valorDaVariacaoCambialDosJuros == value) return; _valorDaVariacaoCambialDosJuros = value; OnPropertyChanged("ValorDaVariacaoCambialDosJuros"); }
        }

        private decimal _valorDaVariacaoCambialTotal;
        [DataMember]
        public decimal ValorDaVariacaoCambialTotal
        {
            get { return _valorDaVariacaoCambialTotal; }
            set { if (_valorDaVariacaoCambialTotal == value) return; _valorDaVariacaoCambialTotal = value; OnPropertyChanged("ValorDaVariacaoCambialTotal"); }
        }

        /// <summary>
        /// Converts principal and interest at both rates, rounded to cents, and takes the exchange
        /// variation as the final amounts less the initial ones. Example: principal 1000 at 5.20
        /// and then 5.35 gives 5200.00, 5350.00 and a variation of 150.00.
        /// </summary>
        public void Calcula()
        {
            // Nothing later in Calcula reads ValorTotal, so its place in the order does not change
            // the other results.
            ValorTotal = ValorPrincipal + ValorDosJuros;

            // Math.Round to two decimals uses midpoint-to-even rounding, so an exact half cent
            // goes to the even cent: 0.125 becomes 0.12 and 0.135 becomes 0.14.
            ValorPrincipalAoCambioInicial = Math.Round(ValorPrincipal * TaxaDeCambioInicial, 2);
            ValorDosJurosAoCambioInicial = Math.Round(ValorDosJuros * TaxaDeCambioInicial, 2);
            // Summing the rounded parts can differ by a cent from rounding the converted total.
            // Principal 1.003 and interest 1.003 at rate 1 give 1.00 + 1.00 = 2.00, whereas
            // rounding 2.006 would give 2.01.
            ValorTotalAoCambioInicial = ValorPrincipalAoCambioInicial + ValorDosJurosAoCambioInicial;

            // Same conversion at the final rate. If the final rate is zero, as when it was never
            // set, every final amount is zero and each variation is the negated initial amount.
            ValorPrincipalAoCambioFinal = Math.Round(ValorPrincipal * TaxaDeCambioFinal, 2);
            ValorDosJurosAoCambioFinal = Math.Round(ValorDosJuros * TaxaDeCambioFinal, 2);
            ValorTotalAoCambioFinal = ValorPrincipalAoCambioFinal + ValorDosJurosAoCambioFinal;

            // Each variation is the difference of two rounded amounts, so it is negative when the
            // final rate is below the initial one. With 1000 at 5.35 and then 5.20, the principal
            // variation is -150.00. The total variation always equals ValorTotalAoCambioFinal
            // minus ValorTotalAoCambioInicial exactly.
            ValorDaVariacaoCambialDoPrincipal = ValorPrincipalAoCambioFinal - ValorPrincipalAoCambioInicial;
            ValorDaVariacaoCambialDosJuros = ValorDosJurosAoCambioFinal - ValorDosJurosAoCambioInicial;
            ValorDaVariacaoCambialTotal = ValorDaVariacaoCambialDoPrincipal + ValorDaVariacaoCambialDosJuros;
        }

        /// <summary>
        /// A copy with every field, Id and TimeStamp included, and no listeners.
        /// </summary>
        public DocumentoEmMoedaEstrangeira Clone()
        {
            // The object initializer sends each value through its setter on the new instance. The
            // derived amounts are copied as stored, not recalculated.
            return new DocumentoEmMoedaEstrangeira
            {
                Id = Id,
                TimeStamp = TimeStamp,
                TipoDeDocumento = TipoDeDocumento,
                IdDocumento = IdDocumento,
                IdMoeda = IdMoeda,
                SituacaoDoCambio = SituacaoDoCambio,
                DataDoCambioInicial = DataDoCambioInicial,
                TaxaDeCambioInicial = TaxaDeCambioInicial,
                DataDoCambioFinal = DataDoCambioFinal,
                TaxaDeCambioFinal = TaxaDeCambioFinal,
                ValorPrincipal = ValorPrincipal,
                ValorDosJuros = ValorDosJuros,
                ValorTotal = ValorTotal,
                ValorPrincipalAoCambioInicial = ValorPrincipalAoCambioInicial,
                ValorDosJurosAoCambioInicial = ValorDosJurosAoCambioInicial,
                ValorTotalAoCambioInicial = ValorTotalAoCambioInicial,
                ValorPrincipalAoCambioFinal = ValorPrincipalAoCambioFinal,
                ValorDosJurosAoCambioFinal = ValorDosJurosAoCambioFinal,
                ValorTotalAoCambioFinal = ValorTotalAoCambioFinal,
                ValorDaVariacaoCambialDoPrincipal = ValorDaVariacaoCambialDoPrincipal,
                ValorDaVariacaoCambialDosJuros = ValorDaVariacaoCambialDosJuros,
                ValorDaVariacaoCambialTotal = ValorDaVariacaoCambialTotal
            };
        }
    }
}
