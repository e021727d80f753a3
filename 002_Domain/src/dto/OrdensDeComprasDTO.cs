using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Domain.vo;

namespace Domain.dto {

	/// <summary>
	/// Classe de transferência de dados para o parâmetro usado pela tela ConsultaDeOrdensDeCompra.xaml
	/// </summary>
	public class OrdensDeComprasDTO : DTOBase {

		/// <summary>
		/// Setters in this class compare lists by reference: assigning a different list instance
		/// raises the change notification, but adding to or removing from the current list raises
		/// nothing, so a bound view only refreshes when a new list is assigned.
		/// </summary>
		private List<Ordem> ordens;
		/// <summary>
		/// Ordens de compra carregadas na cosulta original.
		/// </summary>
		public List<Ordem> Ordens {
			// Returns the stored list itself, so every caller shares and can modify the same
			// instance.
			get { return ordens; }
			set {
				// Assigning the same instance again, or null when already null, returns here
				// without notifying.
				if(ordens == value) {
					return;
				}

				ordens = value;
				// The string must match the property name exactly; a misspelt name notifies a
				// property that does not exist and the binding never refreshes.
				OnPropertyChanged("Ordens");
			}
		}

		/// <summary>
		/// The filter lists below follow the same reference-equality rule as Ordens.
		/// </summary>
		private List<GenericoVO> empresas;
		/// <summary>
		/// Relação das empresas para uso nos filtros.
		/// </summary>
		public List<GenericoVO> Empresas {
			get { return empresas; }
			set {
				if(empresas == value) {
					return;
				}

				empresas = value;
				OnPropertyChanged("Empresas");
			}
		}

		private List<GenericoVO> fornecedores;
		/// <summary>
		/// Relação dos fornecedores para uso nos filtros.
		/// </summary>
		public List<GenericoVO> Fornecedores {
			get { return fornecedores; }
			set {
				if(fornecedores == value) {
					return;
				}

				fornecedores = value;
				OnPropertyChanged("Fornecedores");
			}
		}

		private List<GenericoVO> moedas;
		/// <summary>
		/// Relação das moedas para uso nos filtros.
		/// </summary>
		public List<GenericoVO> Moedas {
			get { return moedas; }
			set {
				if(moedas == value) {
					return;
				}

				moedas = value;
				OnPropertyChanged("Moedas");
			}
		}

		private List<GenericoVO> titulos;
		/// <summary>
		/// Relação dos títulos para uso nos filtros.
		/// </summary>
		public List<GenericoVO> Titulos {
			get { return titulos; }
			set {
				if(titulos == value) {
					return;
				}

				titulos = value;
				OnPropertyChanged("Titulos");
			}
		}

		private List<GenericoVO> destinacoes;
		/// <summary>
		/// Relação das destinacoes para uso nos filtros.
		/// </summary>
		public List<GenericoVO> Destinacoes {
			get { return destinacoes; }
			set {
				if(destinacoes == value) {
					return;
				}

				destinacoes = value;
				OnPropertyChanged("Destinacoes");
			}
		}

		private List<GenericoVO> enderecosDeEntrega;
		/// <summary>
		/// Relação dos endereços de entrega para uso nos filtros.
		/// </summary>
		public List<GenericoVO> EnderecosDeEntrega {
			get { return enderecosDeEntrega; }
			set {
				if(enderecosDeEntrega == value) {
					return;
				}

				enderecosDeEntrega = value;
				OnPropertyChanged("EnderecosDeEntrega");
			}
		}

		private List<GenericoVO> culturas;
		/// <summary>
		/// Relação das culturas para uso nos filtros.
		/// </summary>
		public List<GenericoVO> Culturas {
			get { return culturas; }
			set {
				if(culturas == value) {
					return;
				}

				culturas = value;
				OnPropertyChanged("Culturas");
			}
		}

		/// <summary>
		/// Ordem de compra.
		/// </summary>
		[DataContract(Name = "DC151", Namespace = "")]
		public class Ordem {

			/// <summary>
			/// Identificador da ordem de compra.
			/// </summary>
			[DataMember(Name = "A")]
			public Int32 Id { get; set; }

			/// <summary>
			/// Requisições vinculadas à ordem de compra.
			/// </summary>
			[DataMember(Name = "B", EmitDefaultValue = false)]
			public string NumerosDasRequisicoesVinculadas { get; set; }

			/// <summary>
			/// DataDeElaboracao is serialized through the property, so a deserialized value also
			/// passes through the setter below.
			/// </summary>
			private DateTime dataDeElaboracao;
			/// <summary>
			/// Data em que a ordem de compra foi elaborada.
			/// </summary>
            [DataMember(Name = "C")]
			public DateTime DataDeElaboracao {
				// Until the setter runs, the field holds DateTime.MinValue with an unspecified
				// Kind.
				get {
					return dataDeElaboracao;
				}
				set {
					// SpecifyKind only relabels the Kind and never converts the clock time: a
					// local 10:00 is stored as 10:00 marked Utc. Callers must pass a value that is
					// already in UTC, or the stored instant is shifted by the local offset.
					dataDeElaboracao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
				}
			}

			/// <summary>
			/// Número do pedido vinculado à ordem de compra.
			/// </summary>
			[DataMember(Name = "D", EmitDefaultValue = false)]
			public string NumeroDoPedido { get; set; }

			/// <summary>
			/// Situação da ordem de compra.
			/// </summary>
			[DataMember(Name = "E")]
			public int Situacao { get; set; }

			/// <summary>
			/// Número de itens da ordem de compra.
			/// </summary>
			[DataMember(Name = "F")]
			public Int32 QuantidadeDeItens { get; set; }

			/// <summary>
			/// Moeda usada na ordem de compra.
			/// </summary>
			[DataMember(Name = "G")]
			public Int32 IdMoeda { get; set; }

			/// <summary>
			/// Situação do câmbio da moeda.
			/// </summary>
			[DataMember(Name = "H")]
			public int IdSituacaoDoCambio { get; set; }

			/// <summary>
			/// Valor total da ordem de compra, na moeda em que foi digitada.
			/// </summary>
			[DataMember(Name = "I")]
			public decimal Total { get; set; }

			/// <summary>
			/// Valor bruto da ordem de compra.
			/// </summary>
			[DataMember(Name = "J")]
			public decimal ValorBruto { get; set; }

			/// <summary>
			/// Valor atual, na moeda de origem, do pedido de compra.
			/// </summary>
			[DataMember(Name = "K")]
			public decimal ValorAtualEmMoedaCorrente { get; set; }

			/// <summary>
			/// Valor pago da ordem de compra
			/// </summary>
			[DataMember(Name = "L")]
			public Decimal ValorPago { get; set; }

			/// <summary>
			/// Indicação em texto se a ordem de compra foi paga.
			/// </summary>
			[DataMember(Name = "M")]
			public string PagaAsString { get; set; }

			/// <summary>
			/// Nome da empresa vinculada à ordem de compra.
			/// </summary>
			[IgnoreDataMember]
			public string NomeDaEmpresa { get; set; }

			/// <summary>
			/// Nome do fornecedor da ordem de compra.
			/// </summary>
			[IgnoreDataMember]
			public String NomeDoFornecedor { get; set; }

			/// <summary>
			/// Nome da moeda da ordem de compra
			/// </summary>
			[IgnoreDataMember]
			public String NomeDaMoeda { get; set; }

			/// <summary>
			/// Destinação da ordem de compra.
			/// </summary>
			[IgnoreDataMember]
			public String Destinacao { get; set; }

			/// <summary>
			/// Título da ordem de compra.
			/// </summary>
			[IgnoreDataMember]
			public String Titulo { get; set; }

			/// <summary>
			/// Endereço de entrega da ordem de compra.
			/// </summary>
			[IgnoreDataMember]
			public String EnderecoDeEntrega { get; set; }

			/// <summary>
			/// Cultura vinculada à ordem de compra, quando for o caso.
			/// </summary>
			[IgnoreDataMember]
			public String NomeDaCultura { get; set; }

            /// <summary>
            /// Chave de acesso para o VO.
            /// </summary>
            [DataMember(Name = "1", EmitDefaultValue = false)]
			public int? NomeDaEmpresaKey { get; set; }

			/// <summary>
			/// Chave de acesso para o VO.
			/// </summary>
			[DataMember(Name = "2", EmitDefaultValue = false)]
			public int? NomeDoFornecedorKey { get; set; }

			/// <summary>
			/// Chave de acesso para o VO.
			/// </summary>
			[DataMember(Name = "3", EmitDefaultValue = false)]
			public int? NomeDaMoedaKey { get; set; }

			/// <summary>
			/// Chave de acesso para o VO.
			/// </summary>
			[DataMember(Name = "4", EmitDefaultValue = false)]
			public int? DestinacaoKey { get; set; }

			/// <summary>
			/// Chave de acesso para o VO.
			/// </summary>
			[DataMember(Name = "5", EmitDefaultValue = false)]
			public int? TituloKey { get; set; }

			/// <summary>
			/// Chave de acesso para o VO.
			/// </summary>
			[DataMember(Name = "6", EmitDefaultValue = false)]
			public int? EnderecoDeEntregaKey { get; set; }

			/// <summary>
			/// Chave de acesso para o VO.
			/// </summary>
			[DataMember(Name = "7", EmitDefaultValue = false)]
			public int? NomeDaCulturaKey { get; set; }

		}
	}
}
