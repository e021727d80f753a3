/*
 * Carries a sales-report row set for DataContract serialization: a list of Item rows plus seven
 * GenericoVO lists, each published with change notification through DTOBase. Item rows hold dates,
 * document numbers and paired outbound and confirmed quantities, volumes, weights and amounts.
 * Their descriptive texts are marked IgnoreDataMember, so only their numeric key fields travel in
 * the serialized form, under the names "1" to "7".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Domain.vo;

namespace Domain.dto
{
    [DataContract(Name = "DC133", Namespace = "")]
    public class RelatorioDeVendasDTO : DTOBase
    {
        /// <summary>
        /// Item uses its own contract, so its member names A to T do not clash with the letters of
        /// the enclosing class.
        /// </summary>
        [DataContract(Name = "DC134", Namespace = "")]
        public class Item
        {
            /// <summary>
            /// Backing fields let the date setters relabel the kind of the value before storing it.
            /// </summary>
            DateTime dataDeEmissao;
            DateTime dataDeVencimento;
            
			/// <summary>
			/// SpecifyKind changes only the Kind label and never shifts the clock time, e.g. a
			/// Local 10:00 is stored as 10:00 Utc. A default DateTime is left out of the serialized
			/// form because EmitDefaultValue is false.
			/// </summary>
			[DataMember(Name = "A", EmitDefaultValue = false)]
			public DateTime DataDeEmissao { get { return dataDeEmissao; } set { dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc); } }

			[DataMember(Name = "B", EmitDefaultValue = false)]
			public string NumeroDaNotaFiscalDeSaida { get; set; }

			[DataMember(Name = "C", EmitDefaultValue = false)]
			public string NumeroDaNotaFiscalDeEntrada { get; set; }

			[DataMember(Name = "D", EmitDefaultValue = false)]
			public string NumeroDoRomaneioDeSaida { get; set; }

			[DataMember(Name = "E", EmitDefaultValue = false)]
			public string NumeroDoRomaneioDeEntrada { get; set; }

			[DataMember(Name = "F", EmitDefaultValue = false)]
			public int? IdFatura { get; set; }

			/// <summary>
			/// Handled the same way as DataDeEmissao: the value is stored with its clock time
			/// untouched and its Kind set to Utc.
			/// </summary>
			[DataMember(Name = "G", EmitDefaultValue = false)]
			public DateTime DataDeVencimento { get { return dataDeVencimento; } set { dataDeVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc); } }

            /// <summary>
            /// Quantities, volumes, weights and totals come in outbound and confirmed pairs; each
            /// is nullable, so a null one is simply absent from the serialized form rather than
            /// sent as zero.
            /// </summary>
            [DataMember(Name = "H", EmitDefaultValue = false)]
            public decimal? QuantidadeSaida { get; set; }

            [DataMember(Name = "I", EmitDefaultValue = false)]
            public decimal? QuantidadeConfirmada { get; set; }

			[DataMember(Name = "J", EmitDefaultValue = false)]
			public int? NumeroDeVolumesSaida { get; set; }

			[DataMember(Name = "K", EmitDefaultValue = false)]
            public int? NumeroDeVolumesConfirmados { get; set; }
            
			[DataMember(Name = "L", EmitDefaultValue = false)]
			public decimal? PesoLiquidoSaida { get; set; }

            [DataMember(Name = "M", EmitDefaultValue = false)]
            public decimal? PesoLiquidoConfirmado { get; set; }

			[DataMember(Name = "N", EmitDefaultValue = false)]
			public decimal? ValorTotalSaida { get; set; }

            [DataMember(Name = "O", EmitDefaultValue = false)]
            public decimal? ValorTotalConfirmado { get; set; }

			/// <summary>
			/// Discounts, surcharges, withholdings and freight are kept apart as separate nullable
			/// amounts; this class does not combine them into any total.
			/// </summary>
			[DataMember(Name = "P", EmitDefaultValue = false)]
			public decimal? ValorDescontoNota { get; set; }

			[DataMember(Name = "Q", EmitDefaultValue = false)]
			public decimal? ValorAcrescimosSaida { get; set; }

			[DataMember(Name = "R", EmitDefaultValue = false)]
			public decimal? ValorDescontoFatura { get; set; }

			[DataMember(Name = "S", EmitDefaultValue = false)]
			public decimal? ValorRetencoes { get; set; }

			[DataMember(Name = "T", EmitDefaultValue = false)]
			public decimal? ValorDoFrete { get; set; }

            /// <summary>
            /// The seven descriptive texts from here on are skipped by the serializer, so after a
            /// round trip they come back null and only their keys below are present.
            /// </summary>
            [IgnoreDataMember]
            public string NaturezaDaOperacao { get; set; }

            [IgnoreDataMember]
            public string NomeDaEmpresa { get; set; }

            [IgnoreDataMember]
            public string NomeDoCliente { get; set; }

            [IgnoreDataMember]
            public string NumeroDoContrato { get; set; }

            [IgnoreDataMember]
            public string NomeDaUnidadeDeNegocio { get; set; }

            [IgnoreDataMember]
            public string AbreviaturaDaUnidadeDeMedida { get; set; }

            [IgnoreDataMember]
            public string Discriminacao { get; set; }

            /// <summary>
            /// Nullable keys serialized under numeric names, one per ignored text field above, in
            /// the same order.
            /// </summary>
            [DataMember(Name = "1", EmitDefaultValue = false)]
            public int? NaturezaDaOperacaoKey { get; set; }

            [DataMember(Name = "2", EmitDefaultValue = false)]
            public int? NomeDaEmpresaKey { get; set; }

            [DataMember(Name = "3", EmitDefaultValue = false)]
            public int? NomeDoClienteKey { get; set; }

            [DataMember(Name = "4", EmitDefaultValue = false)]
            public int? NumeroDoContratoKey { get; set; }

            [DataMember(Name = "5", EmitDefaultValue = false)]
            public int? NomeDaUnidadeDeNegocioKey { get; set; }

            [DataMember(Name = "6", EmitDefaultValue = false)]
            public int? AbreviaturaDaUnidadeDeMedidaKey { get; set; }

            [DataMember(Name = "7", EmitDefaultValue = false)]
            public int? DiscriminacaoKey { get; set; }
        }

        /// <summary>
        /// Backing fields for the notifying properties below; each holds whatever list instance was
        /// last assigned.
        /// </summary>
        List<Item> itens;
        List<GenericoVO> empresas;
        List<GenericoVO> clientes;
        List<GenericoVO> contratos;
        List<GenericoVO> unidadesDeNegocios;
        List<GenericoVO> unidadesDeMedida;
        List<GenericoVO> discriminacoes;
        List<GenericoVO> naturezasDasOperacoes;
        
        /// <summary>
        /// Every list property repeats this setter: assigning the same instance raises nothing, and
        /// changing elements in place also raises nothing, so a new list must be assigned for
        /// listeners to hear of a change.
        /// </summary>
        [DataMember(Name = "A", EmitDefaultValue = false)]
        public List<Item> Itens { get { return itens; } set { if (itens != value) { itens = value; OnPropertyChanged("Itens"); } } }
        [DataMember(Name = "B", EmitDefaultValue = false)]
        public List<GenericoVO> Empresas { get { return empresas; } set { if (empresas != value) { empresas = value; OnPropertyChanged("Empresas"); } } }
        [DataMember(Name = "C", EmitDefaultValue = false)]
        public List<GenericoVO> Clientes { get { return clientes; } set { if (clientes != value) { clientes = value; OnPropertyChanged("Clientes"); } } }
        [DataMember(Name = "D", EmitDefaultValue = false)]
        public List<GenericoVO> Contratos { get { return contratos; } set { if (contratos != value) { contratos = value; OnPropertyChanged("Contratos"); } } }
        [DataMember(Name = "E", EmitDefaultValue = false)]
        public List<GenericoVO> UnidadesDeNegocios { get { return unidadesDeNegocios; } set { if (unidadesDeNegocios != value) { unidadesDeNegocios = value; OnPropertyChanged("UnidadesDeNegocios"); } } }
        [DataMember(Name = "F", EmitDefaultValue = false)]
        public List<GenericoVO> UnidadesDeMedida { get { return unidadesDeMedida; } set { if (unidadesDeMedida != value) { unidadesDeMedida = value; OnPropertyChanged("UnidadesDeMedida"); } } }
        [DataMember(Name = "G", EmitDefaultValue = false)]
        public List<GenericoVO> Discriminacoes { get { return discriminacoes; } set { if (discriminacoes != value) { discriminacoes = value; OnPropertyChanged("Discriminacoes"); } } }
        [DataMember(Name = "H", EmitDefaultValue = false)]
        public List<GenericoVO> NaturezasDasOperacoes { get { return naturezasDasOperacoes; } set { if (naturezasDasOperacoes != value) { naturezasDasOperacoes = value; OnPropertyChanged("NaturezasDasOperacoes"); } } }
    }
}
