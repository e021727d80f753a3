/*
 * Holds one sale option as a serializable business object: ids of product, seller, buyer, crop
 * year, business unit and currency, the option, exercise and cancellation dates, quantity, price,
 * discount rate and display names. Most setters return early on an unchanged value; otherwise they
 * store it and call OnPropertyChanged with the property's own name. When the changed value feeds a
 * computed property, the setter also passes that computed property's name. The computed members
 * derive projected gross, discount and net amounts and the option's state from the stored fields.
 * Valida checks every required field and range, then throws a single exception listing all
 * failures.
 */
namespace Domain.bo {
    using System;
    using System.Runtime.Serialization;
    using System.Text;

    /// <summary>
    /// Contract and member names are short codes (A to T), so the serialized form depends on these
    /// Name values and not on the C# property names; changing a Name breaks the match with data
    /// already serialized under it.
    /// </summary>
    [DataContract(Namespace="", Name = "DC158")]
    public class OpcaoDeVendaBO : BusinessObjectBase
    {
        private DateTime _DataDaOpcao;
        private DateTime? _DataDoExercicio;
        private DateTime? _DataDoCancelamento;
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdProduto;
        private int _IdVendedor;
        private int _IdComprador;
        private int _IdAnoAgricola;
        private decimal _Quantidade;
        private decimal _Preco;
        private decimal _TaxaDeDescontos;
        private int _IdUnidadeDeNegocio;
        private int _IdMoeda;
        private string _NomeDoAnoAgricola;
        private string _NomeDoProduto;
        private string _NomeDoVendedor;
        private string _NomeDoComprador;
        private string _NomeDaMoeda;
        /// <summary>
        /// Nullable, and not used by any of the calculations or checks in this class.
        /// </summary>
        private decimal? _ValorContasAReceber;

        [DataMember(Name = "A")]
        public virtual int Id 
        {
            get { return _Id; }
            set 
            {
                // Assigning the current value returns before OnPropertyChanged, so listeners hear
                // only real changes; the other scalar and string setters follow the same pattern.
                if (_Id == value) { return; }
                _Id = value; 
                OnPropertyChanged("Id");
            }
        }

        [DataMember(Name = "B")]
        public virtual byte[] TimeStamp 
        {
            get { return _TimeStamp; }
            set 
            {
                // Unlike the other setters there is no equality check, so every assignment calls
                // OnPropertyChanged, even with the same array.
                _TimeStamp = value; 
                OnPropertyChanged("TimeStamp");
            }
        }

        [DataMember(Name = "C")]
        public virtual int IdProduto 
        {
            get { return _IdProduto; }
            set 
            {
                if (_IdProduto == value) { return; }
                _IdProduto = value; 
                OnPropertyChanged("IdProduto");
            }
        }

        [DataMember(Name = "D")]
        public virtual int IdVendedor 
        {
            get { return _IdVendedor; }
            set 
            {
                if (_IdVendedor == value) { return; }
                _IdVendedor = value; 
                OnPropertyChanged("IdVendedor");
            }
        }

        [DataMember(Name = "E")]
        public virtual int IdComprador 
        {
            get { return _IdComprador; }
            set 
            {
                if (_IdComprador == value) { return; }
                _IdComprador = value; 
                OnPropertyChanged("IdComprador");
            }
        }

        [DataMember(Name = "F")]
        public virtual int IdAnoAgricola 
        {
            get { return _IdAnoAgricola; }
            set 
            {
                if (_IdAnoAgricola == value) { return; }
                _IdAnoAgricola = value; 
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        [DataMember(Name = "G")]
        public virtual DateTime DataDaOpcao 
        {
            get { return _DataDaOpcao; }
            set 
            {
                // DateTime equality compares ticks only and ignores Kind, so a value that differs
                // only in Kind from the stored one is skipped here.
                if (_DataDaOpcao == value) { return; }

                // SpecifyKind relabels the value as UTC without converting it: a local 10:00 is
                // stored as 10:00 UTC.
                _DataDaOpcao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDaOpcao");
            }
        }

        [DataMember(Name = "H")]
        public virtual decimal Quantidade 
        {
            get { return _Quantidade; }
            set 
            {
                if (_Quantidade == value) { return; }
                _Quantidade = value; 
                // All four projected values derive from Quantidade, so their names are passed to
                // OnPropertyChanged as well, before the property's own name.
                OnPropertyChanged("ValorBrutoProjetado");
                OnPropertyChanged("DescontosProjetados");
                OnPropertyChanged("ValorLiquidoProjetado");
                OnPropertyChanged("PrecoLiquidoProjetado");
                OnPropertyChanged("Quantidade");
            }
        }

        [DataMember(Name = "I")]
        public virtual decimal Preco 
        {
            get { return _Preco; }
            set 
            {
                if (_Preco == value) { return; }
                _Preco = value; 
                // Price feeds the same four projections as quantity.
                OnPropertyChanged("ValorBrutoProjetado");
                OnPropertyChanged("DescontosProjetados");
                OnPropertyChanged("ValorLiquidoProjetado");
                OnPropertyChanged("PrecoLiquidoProjetado");
                OnPropertyChanged("Preco");
            }
        }

        [DataMember(Name = "J")]
        public virtual decimal TaxaDeDescontos 
        {
            get { return _TaxaDeDescontos; }
            set 
            {
                if (_TaxaDeDescontos == value) { return; }
                _TaxaDeDescontos = value; 
                // The discount rate does not enter ValorBrutoProjetado, so only the three values
                // downstream of DescontosProjetados are named.
                OnPropertyChanged("DescontosProjetados");
                OnPropertyChanged("ValorLiquidoProjetado");
                OnPropertyChanged("PrecoLiquidoProjetado");
                OnPropertyChanged("TaxaDeDescontos");
            }
        }

        [DataMember(Name = "K", EmitDefaultValue = false)]
        public virtual DateTime? DataDoExercicio 
        {
            get { return _DataDoExercicio; }
            set 
            {
                if (_DataDoExercicio == value) { return; }
                // Null stays null; a set date is relabeled UTC as in DataDaOpcao. AExercer and
                // Exercida read this date, so their names are passed too.
                _DataDoExercicio = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?) null;
                OnPropertyChanged("AExercer");
                OnPropertyChanged("Exercida");
                OnPropertyChanged("DataDoExercicio");
            }
        }

        [DataMember(Name = "L", EmitDefaultValue = false)]
        public virtual DateTime? DataDoCancelamento 
        {
            get { return _DataDoCancelamento; }
            set 
            {
                if (_DataDoCancelamento == value) { return; }
                // Cancelled state depends on this date, and it also decides AExercer and Exercida,
                // so all three names are passed.
                _DataDoCancelamento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?) null;
                OnPropertyChanged("AExercer");
                OnPropertyChanged("Exercida");
                OnPropertyChanged("Cancelada");
                OnPropertyChanged("DataDoCancelamento");
            }
        }

        [DataMember(Name = "M")]
        public virtual int IdUnidadeDeNegocio 
        {
            get { return _IdUnidadeDeNegocio; }
            set 
            {
                if (_IdUnidadeDeNegocio == value) { return; }
                _IdUnidadeDeNegocio = value; 
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [DataMember(Name = "N")]
        public virtual int IdMoeda 
        {
            get { return _IdMoeda; }
            set 
            {
                if (_IdMoeda == value) { return; }
                _IdMoeda = value; 
                OnPropertyChanged("IdMoeda");
            }
        }

        [DataMember(Name = "O")]
        public virtual string NomeDoAnoAgricola 
        {
            get { return _NomeDoAnoAgricola; }
            set 
            {
                if (_NomeDoAnoAgricola == value) { return; }
                _NomeDoAnoAgricola = value; 
                OnPropertyChanged("NomeDoAnoAgricola");
            }
        }

        [DataMember(Name = "P")]
        public virtual string NomeDoProduto 
        {
            get { return _NomeDoProduto; }
            set 
            {
                if (_NomeDoProduto == value) { return; }
                _NomeDoProduto = value; 
                OnPropertyChanged("NomeDoProduto");
            }
        }

        [DataMember(Name = "Q")]
        public virtual string NomeDoVendedor 
        {
            get { return _NomeDoVendedor; }
            set 
            {
                if (_NomeDoVendedor == value) { return; }
                _NomeDoVendedor = value; 
                OnPropertyChanged("NomeDoVendedor");
            }
        }

        [DataMember(Name = "R")]
        public virtual string NomeDoComprador 
        {
            get { return _NomeDoComprador; }
            set 
            {
                if (_NomeDoComprador == value) { return; }
                _NomeDoComprador = value; 
                OnPropertyChanged("NomeDoComprador");
            }
        }

        [DataMember(Name = "S")]
        public virtual string NomeDaMoeda 
        {
            get { return _NomeDaMoeda; }
            set 
            {
                if (_NomeDaMoeda == value) { return; }
                _NomeDaMoeda = value; 
                OnPropertyChanged("NomeDaMoeda");
            }
        }

        [DataMember(Name = "T")]
        public virtual decimal? ValorContasAReceber 
        {
            get { return _ValorContasAReceber; }
            set 
            {
                if (_ValorContasAReceber == value) { return; }
                _ValorContasAReceber = value; 
                OnPropertyChanged("ValorContasAReceber");
            }
        }

        #region Métodos da Opção de Venda
        public virtual decimal ValorBrutoProjetado {
            // Quantity is divided by 60 before multiplying by price. Example: Quantidade 6000 and
            // Preco 100 give 100 × 100 = 10000.
            get { return (Quantidade / 60) * Preco; }
        }
        public virtual decimal DescontosProjetados {
            // TaxaDeDescontos is a percentage: continuing the example, a rate of 5 gives 10000 ×
            // 0.05 = 500.
            get { return ValorBrutoProjetado * (TaxaDeDescontos / 100); }
        }
        public virtual decimal ValorLiquidoProjetado {
            // Continuing the example, 10000 − 500 = 9500.
            get { return ValorBrutoProjetado - DescontosProjetados; }
        }
        public virtual decimal PrecoLiquidoProjetado {
            // Net amount per quantity unit of 60: 9500 / (6000 / 60) = 95. A quantity of zero or
            // below returns 0 instead of dividing by zero, and the result is rounded to six
            // decimal places.
            get { return Quantidade > 0 ? Decimal.Round(ValorLiquidoProjetado / (Quantidade / 60), 6) : 0; }
        }
        #endregion

        #region Métodos de Leitura da Opção de Venda
        /// <summary>
        /// Exactly one of the three state properties is true for any pair of dates: cancellation
        /// wins, so an option with both dates set is Cancelada, not Exercida, and AExercer needs
        /// both dates null.
        /// </summary>
        public bool AExercer {
            get { return DataDoCancelamento == null && DataDoExercicio == null; }
        }
        public bool Exercida {
            get { return DataDoCancelamento == null && DataDoExercicio != null; }
        }
        public bool Cancelada {
            get { return DataDoCancelamento != null; }
        }
        #endregion

        #region Métodos para Gravação da Opção de Venda
        /// <summary>
        /// Runs every check instead of stopping at the first failure, appending one line per
        /// problem, so the caller gets all messages at once; it returns normally when nothing
        /// failed.
        /// </summary>
        public void Valida() {
            StringBuilder builder = new StringBuilder();

            // Zero is the default int, so an id that was never set fails these checks.
            if (this.IdAnoAgricola == 0) {
                builder.AppendLine("Ano agrícola não informado!");
            }

            if (this.IdProduto == 0) {
                builder.AppendLine("Produto não informado!");
            }

            if (this.IdVendedor == 0) {
                builder.AppendLine("Vendedor não informado!");
            }

            if (this.IdUnidadeDeNegocio == 0) {
                builder.AppendLine("Unidade de negócio não informada!");
            }

            if (this.IdComprador == 0) {
                builder.AppendLine("Comprador não informado!");
            }

            // An unset DateTime equals DateTime.MinValue, so a never-assigned option date fails
            // here.
            if (this.DataDaOpcao <= DateTime.MinValue) {
                builder.AppendLine("Data da opção não informada!");
            }

            // Accepts values greater than 0 up to and including 100000000.
            if (this.Quantidade <= 0 || this.Quantidade > 100000000) {
                builder.AppendLine("Quantidade fora da faixa de 1 a 100.000.000 Kg.");
            }

            // Both bounds are inclusive: 0.01 and 99999.99 pass, 0.009 and 100000 fail.
            if (this.Preco < 0.01M || this.Preco > 99999.99M) {
                builder.AppendLine("Preço fora da faixa de 0,01 a 99.999,99.");
            }

            // Both bounds are inclusive, so 0 and 99.99 pass and 100 fails.
            if (this.TaxaDeDescontos < 0 || this.TaxaDeDescontos > 99.99M) {
                builder.AppendLine("Descontos fora da faixa de 0,00 a 99,99%.");
            }

            if (builder.Length > 0) {
                // A plain Exception whose message is all collected lines, each ending with a
                // newline.
                throw new Exception(builder.ToString());
            }
        }
        #endregion
    }
}
