/*
 * Holds one payable record as a data contract that serializes under short names and tells bound
 * listeners about every change through INotifyPropertyChanged. Each setter skips equal values,
 * stores the new one and raises PropertyChanged with the property's name as a string literal.
 * Valor, ValorPrincipal and ValorPrincipalPago also raise events for the two computed properties
 * at the end, ValorAcrescimosEDescontos and SaldoPrincipalAPagar, which have no setters of their
 * own. The display names for related records are kept out of serialization, and two of the three
 * date setters set the stored Kind to Utc.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// The contract and its members are written under these Name values, not under the C# names, so
    /// a C# property can be renamed without changing the payload, while changing a Name changes
    /// which payload member it matches.
    /// </summary>
    [DataContract(Name = "DC029")]
    public class ContaAPagarProxy : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields; in this class each one is written only through its property setter, so
        /// every change reaches OnPropertyChanged.
        /// </summary>
        private int id;
        private int idEmpresa;
        private int idFornecedor;
        private int idAnoAgricola;
        private int idMoeda;
        private int idSituacaoDoCambio;
        private DateTime dataVencimento;
        private DateTime? dataEmissao;
        private string tipo;
        private string numeroDocumento;
        private string numeroParcela;
        private decimal? valorTotalEmMoedaEstrangeira;
        private decimal valor;
        private decimal valorPrincipal;
        private decimal valorPago;
        private DateTime? dataDoUltimoPagamento;
        private decimal saldoAPagar;
        private decimal saldoDeAdiantamentos;
        private string contabilizacao;
        private string formaDeCobranca;
        private decimal valorPrincipalPago;
        private string tag1;
        private string tag2;
        private decimal valorAutorizado;
        private int? idUnidadeDeNegocio;
        private string observacoes;
        private string situacaoDoCodigoDeBarras;
        private string idsCategorias;
        /// <summary>
        /// The name fields from here down are read-only text for display, matched by the properties
        /// marked IgnoreDataMember below.
        /// </summary>
        private string nomeECodigoDoFornecedor;
        private string nomeFantasiaDoFornecedor;
        private string nomeDaEmpresa;
        private string nomeDaUnidadeDeNegocio;
        private string nomeDaMoeda;
        private string nomeDaSituacaoDoCambio;
        private string nomesDasCategorias;

        /// <summary>
        /// A DataMember on a property makes the serializer read through the getter and write
        /// through the setter, so deserializing fires the change events.
        /// </summary>
        [DataMember(Name = "A")]
        public int Id
        {
            get { return this.id; }
            set
            {
                // Returning early on an equal value means no event fires, so a listener that
                // writes the same value back does not set off another round of notifications.
                if (this.id == value) { return; }
                this.id = value; 
                this.OnPropertyChanged("Id");
            }
        }

        [DataMember(Name = "B")]
        public int IdEmpresa
        {
            get { return this.idEmpresa; }
            set
            {
                if (this.idEmpresa == value) { return; }
                this.idEmpresa = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }

        [DataMember(Name = "C")]
        public int IdFornecedor
        {
            get { return this.idFornecedor; }
            set
            {
                if (this.idFornecedor == value) { return; }
                this.idFornecedor = value;
                this.OnPropertyChanged("IdFornecedor");
            }
        }

        [DataMember(Name = "D")]
        public int IdAnoAgricola
        {
            get { return this.idAnoAgricola; }
            set
            {
                if (this.idAnoAgricola == value) { return; }
                this.idAnoAgricola = value;
                this.OnPropertyChanged("IdAnoAgricola");
            }
        }

        [DataMember(Name = "E")]
        public int IdMoeda
        {
            get { return this.idMoeda; }
            set
            {
                if (this.idMoeda == value) { return; }
                this.idMoeda = value;
                this.OnPropertyChanged("IdMoeda");
            }
        }

        [DataMember(Name = "F")]
        public int IdSituacaoDoCambio
        {
            get { return this.idSituacaoDoCambio; }
            set
            {
                if (this.idSituacaoDoCambio == value) { return; }
                this.idSituacaoDoCambio = value;
                this.OnPropertyChanged("IdSituacaoDoCambio");
            }
        }

        [DataMember(Name = "G")]
        public DateTime DataVencimento
        {
            get { return this.dataVencimento; }
            set
            {
                if (this.dataVencimento == value) { return; }
                // SpecifyKind only relabels the value and does not convert it: 10:00 Local becomes
                // 10:00 Utc. DateTime equality ignores Kind, so the guard above returns early for
                // the same ticks with a different Kind, and the old Kind is kept.
                this.dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataVencimento");
            }
        }

        [DataMember(Name = "H")]
        public DateTime? DataEmissao
        {
            get { return this.dataEmissao; }
            set {
                if (this.dataEmissao == value) { return; }
                // Null is stored as null; any other value is relabeled to Utc in the same way as
                // DataVencimento.
                this.dataEmissao = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                this.OnPropertyChanged("DataEmissao");
            }
        }

        [DataMember(Name = "I")]
        public string Tipo
        {
            get { return this.tipo; }
            set
            {
                // Object.Equals accepts null on either side and compares strings by value, so
                // setting null over null, or "x" over an equal "x", raises nothing.
                if (Object.Equals(this.tipo, value)) { return; }
                this.tipo = value;
                this.OnPropertyChanged("Tipo");
            }
        }

        /// <summary>
        /// With EmitDefaultValue false, a null is left out of the payload; when it is read back,
        /// the member is missing and the field keeps its default null.
        /// </summary>
        [DataMember(Name = "J", EmitDefaultValue = false)]
        public string NumeroDocumento
        {
            get { return this.numeroDocumento; }
            set
            {
                if (Object.Equals(this.numeroDocumento, value)) { return; }
                this.numeroDocumento = value;
                this.OnPropertyChanged("NumeroDocumento");
            }
        }

        [DataMember(Name = "K", EmitDefaultValue = false)]
        public string NumeroParcela
        {
            get { return this.numeroParcela; }
            set
            {
                if (Object.Equals(this.numeroParcela, value)) { return; }
                this.numeroParcela = value;
                this.OnPropertyChanged("NumeroParcela");
            }
        }

        [DataMember(Name = "L", EmitDefaultValue = false)]
        public decimal? ValorTotalEmMoedaEstrangeira
        {
            get { return this.valorTotalEmMoedaEstrangeira; }
            set
            {
                // Lifted comparison on a nullable decimal: null equals null, but null against 0 is
                // unequal, so changing from null to 0 raises the event.
                if (this.valorTotalEmMoedaEstrangeira == value) { return; }
                this.valorTotalEmMoedaEstrangeira = value;
                this.OnPropertyChanged("ValorTotalEmMoedaEstrangeira");
            }
        }

        [DataMember(Name = "M")]
        public decimal Valor
        {
            get { return this.valor; }
            set
            {
                if (this.valor == value) { return; }
                this.valor = value;
                // The computed ValorAcrescimosEDescontos depends on Valor and has no setter, so
                // this call is the only signal its listeners get.
                this.OnPropertyChanged("ValorAcrescimosEDescontos");
                this.OnPropertyChanged("Valor");
            }
        }

        [DataMember(Name = "N")]
        public decimal ValorPrincipal
        {
            get { return this.valorPrincipal; }
            set
            {
                if (this.valorPrincipal == value) { return; }
                this.valorPrincipal = value;
                // ValorPrincipal feeds both computed properties, so both are announced before the
                // property itself.
                this.OnPropertyChanged("ValorAcrescimosEDescontos");
                this.OnPropertyChanged("SaldoPrincipalAPagar");
                this.OnPropertyChanged("ValorPrincipal");
            }
        }

        [DataMember(Name = "O")]
        public decimal ValorPago
        {
            get { return this.valorPago; }
            set
            {
                // No computed property reads ValorPago, so only its own event is raised.
                if (this.valorPago == value) { return; }
                this.valorPago = value;
                this.OnPropertyChanged("ValorPago");
            }
        }

        [DataMember(Name = "P", EmitDefaultValue = false)]
        public DateTime? DataDoUltimoPagamento
        {
            get { return this.dataDoUltimoPagamento; }
            set
            {
                if (this.dataDoUltimoPagamento == value) { return; }
                // The value is stored with whatever Kind it arrives with, without the Utc relabel
                // applied in DataVencimento and DataEmissao.
                this.dataDoUltimoPagamento = value;
                this.OnPropertyChanged("DataDoUltimoPagamento");
            }
        }

        [DataMember(Name = "Q")]
        public decimal SaldoAPagar
        {
            get { return this.saldoAPagar; }
            set
            {
                if (this.saldoAPagar == value) { return; }
                // The value is stored as given; nothing in this class recomputes it when Valor,
                // ValorPago or SaldoDeAdiantamentos changes.
                this.saldoAPagar = value;
                this.OnPropertyChanged("SaldoAPagar");
            }
        }

        [DataMember(Name = "R")]
        public decimal SaldoDeAdiantamentos
        {
            get { return this.saldoDeAdiantamentos; }
            set
            {
                if (this.saldoDeAdiantamentos == value) { return; }
                this.saldoDeAdiantamentos = value;
                this.OnPropertyChanged("SaldoDeAdiantamentos");
            }
        }

        [DataMember(Name = "S")]
        public string Contabilizacao
        {
            get { return this.contabilizacao; }
            set
            {
                if (Object.Equals(this.contabilizacao, value)) { return; }
                this.contabilizacao = value;
                this.OnPropertyChanged("Contabilizacao");
            }
        }

        [DataMember(Name = "T")]
        public string FormaDeCobranca
        {
            get { return this.formaDeCobranca; }
            set
            {
                if (Object.Equals(this.formaDeCobranca, value)) { return; }
                this.formaDeCobranca = value;
                this.OnPropertyChanged("FormaDeCobranca");
            }
        }

        [DataMember(Name = "U")]
        public decimal ValorPrincipalPago
        {
            get { return this.valorPrincipalPago; }
            set
            {
                if (this.valorPrincipalPago == value) { return; }
                this.valorPrincipalPago = value;
                // Raises the event for SaldoPrincipalAPagar, which subtracts this field, so a
                // bound balance refreshes when a payment of principal is recorded.
                this.OnPropertyChanged("SaldoPrincipalAPagar");
                this.OnPropertyChanged("ValorPrincipalPago");
            }
        }
        
        [DataMember(Name = "V", EmitDefaultValue = false)]
        public string Tag1
        {
            get { return this.tag1; }
            set
            {
                if (Object.Equals(this.tag1, value)) { return; }
                this.tag1 = value;
                this.OnPropertyChanged("Tag1");
            }
        }

        [DataMember(Name = "W", EmitDefaultValue = false)]
        public string Tag2
        {
            get { return this.tag2; }
            set
            {
                if (Object.Equals(this.tag2, value)) { return; }
                this.tag2 = value;
                this.OnPropertyChanged("Tag2");
            }
        }

        [DataMember(Name = "X")]
        public decimal ValorAutorizado
        {
            get { return this.valorAutorizado; }
            set
            {
                if (this.valorAutorizado == value) { return; }
                this.valorAutorizado = value;
                this.OnPropertyChanged("ValorAutorizado");
            }
        }

        [DataMember(Name = "Y", EmitDefaultValue = false)]
        public int? IdUnidadeDeNegocio
        {
            get { return this.idUnidadeDeNegocio; }
            set
            {
                // Lifted int? comparison: null against null returns early, and null against 0
                // counts as a change.
                if (this.idUnidadeDeNegocio == value) { return; }
                this.idUnidadeDeNegocio = value;
                this.OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [DataMember(Name = "Z", EmitDefaultValue = false)]
        public string Observacoes
        {
            get { return this.observacoes; }
            set
            {
                if (Object.Equals(this.observacoes, value)) { return; }
                this.observacoes = value;
                this.OnPropertyChanged("Observacoes");
            }
        }

        [DataMember(Name = "a", EmitDefaultValue = false)]
        public string SituacaoDoCodigoDeBarras
        {
            get { return this.situacaoDoCodigoDeBarras; }
            set
            {
                if (Object.Equals(this.situacaoDoCodigoDeBarras, value)) { return; }
                this.situacaoDoCodigoDeBarras = value;
                this.OnPropertyChanged("SituacaoDoCodigoDeBarras");
            }
        }

        [DataMember(Name = "b", EmitDefaultValue = false)]
        public string IdsCategorias
        {
            get { return this.idsCategorias; }
            set
            {
                // Kept as one opaque string; this class neither parses it nor checks it against
                // NomesDasCategorias.
                if(Object.Equals(this.idsCategorias, value)){ return; }
                this.idsCategorias = value;
                this.OnPropertyChanged("IdsCategorias");
            }
        }

        /// <summary>
        /// Left out of serialization, so after deserialization this is null until some code sets
        /// it, and setting it still raises PropertyChanged for the display.
        /// </summary>
        [IgnoreDataMember]
        public string NomeECodigoDoFornecedor
        {
            get { return this.nomeECodigoDoFornecedor; }
            set
            {
                if (Object.Equals(this.nomeECodigoDoFornecedor, value)) { return; }
                this.nomeECodigoDoFornecedor = value;
                this.OnPropertyChanged("NomeECodigoDoFornecedor");
            }
        }

        [IgnoreDataMember]
        public string NomeFantasiaDoFornecedor
        {
            get { return this.nomeFantasiaDoFornecedor; }
            set
            {
                if (Object.Equals(this.nomeFantasiaDoFornecedor, value)) { return; }
                this.nomeFantasiaDoFornecedor = value;
                this.OnPropertyChanged("NomeFantasiaDoFornecedor");
            }
        }

        [IgnoreDataMember]
        public string NomeDaEmpresa
        {
            get { return this.nomeDaEmpresa; }
            set
            {
                if (Object.Equals(this.nomeDaEmpresa, value)) { return; }
                this.nomeDaEmpresa = value;
                this.OnPropertyChanged("NomeDaEmpresa");
            }
        }

        [IgnoreDataMember]
        public string NomeDaUnidadeDeNegocio
        {
            get { return this.nomeDaUnidadeDeNegocio; }
            set
            {
                if (Object.Equals(this.nomeDaUnidadeDeNegocio, value)) { return; }
                this.nomeDaUnidadeDeNegocio = value;
                this.OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        [IgnoreDataMember]
        public string NomeDaMoeda
        {
            get { return this.nomeDaMoeda; }
            set
            {
                if (Object.Equals(this.nomeDaMoeda, value)) { return; }
                this.nomeDaMoeda = value;
                this.OnPropertyChanged("NomeDaMoeda");
            }
        }

        [IgnoreDataMember]
        public string NomeDaSituacaoDoCambio
        {
            get { return this.nomeDaSituacaoDoCambio; }
            set
            {
                if (Object.Equals(this.nomeDaSituacaoDoCambio, value)) { return; }
                this.nomeDaSituacaoDoCambio = value;
                this.OnPropertyChanged("NomeDaSituacaoDoCambio");
            }
        }

        [IgnoreDataMember]
        public string NomesDasCategorias
        {
            get { return this.nomesDasCategorias; }
            set
            {
                if (Object.Equals(this.nomesDasCategorias, value)) { return; }
                this.nomesDasCategorias = value;
                this.OnPropertyChanged("NomesDasCategorias");
            }
        }

        /// <summary>
        /// Has no DataMember, so under the opt-in DataContract rules it is not serialized and is
        /// recomputed on every read. Valor 1250.50 with ValorPrincipal 1200 gives 50.50; a Valor
        /// below the principal gives a negative result.
        /// </summary>
        public decimal ValorAcrescimosEDescontos
        {
            get
            {
                // Reads through the properties; SaldoPrincipalAPagar below reads the fields
                // directly, and both give the same numbers.
                return Valor - ValorPrincipal;
            }
        }

        public decimal SaldoPrincipalAPagar
        {
            get
            {
                // No clamp is applied: principal 1000 with 400 paid gives 600, and 1100 paid gives
                // -100.
                return this.valorPrincipal - this.valorPrincipalPago;
            }
        }

        /// <summary>
        /// DataContractSerializer does not call constructors, so any setup added here would not run
        /// on objects created by deserialization.
        /// </summary>
        public ContaAPagarProxy(){}

        /// <summary>
        /// Stays null until a listener subscribes; an object just deserialized has no subscribers.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass can intercept every notification. Because the names arrive as
        /// string literals, renaming a property also means updating each string that refers to it,
        /// including those in the setters that announce the computed properties.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means that a subscriber leaving between the
            // null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
