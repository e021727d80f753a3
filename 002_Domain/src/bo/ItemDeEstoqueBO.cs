/*
 * Represents a stock item with change notification and a data contract that serializes its scalar
 * fields under one-letter member names. The related Tipo, Grupo and Unidade objects are left out
 * of serialization. Caption joins Nome with the unit's abbreviation for display, and both Nome and
 * Unidade raise a change for Caption so bound views refresh it. Valida collects every rule failure
 * and throws a single exception listing them all. Clona and Copia produce a field-by-field copy in
 * which the related objects are shared by reference.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Domain.vo;

namespace Domain.bo {

	/// <summary>
	/// The contract name and the member names "A" to "R" are what appear in serialized data, so
	/// changing any of them changes the serialized form.
	/// </summary>
	[DataContract(Name = "DC003", Namespace = "")]
	public class ItemDeEstoqueBO : BusinessObjectBase {

		private int id;
		private byte[] timeStamp;
		private String nome;
		private bool ativo;
		private int idTipo;
		private int idGrupo;
		private String codigo;
		private int idUnidade;
		private Decimal precoReferenciaDescontoFrete;
		private int? idCultura;
		private bool exigeRequisicao;
		private bool deduzirDescontos;
		private String referenciaAlternativa;
		private String aplicacao;
		private String gtin;
		private bool controlarEstoquePorLote;
		private bool pesagemHabilitada;
		private bool pesagemObrigatoria;
		private TipoDeEstoque tipo;
		private GrupoDeEstoqueBO grupo;
		private UnidadeDeMedidaBO unidade;

		[DataMember(Name = "A")]
		public Int32 Id {
			get { return id; }
			set { if (id == value) return; id = value; OnPropertyChanged("Id"); }
		}

		[DataMember(Name = "B")]
		public Byte[] TimeStamp {
			get { return timeStamp; }
			set { timeStamp = value; OnPropertyChanged("TimeStamp"); }
		}

		[DataMember(Name = "C")]
		public String Nome {
			get { return nome; }
			// Caption is announced as well, because Caption is computed from Nome.
			set { if (String.Equals(nome, value)) return; nome = value; OnPropertyChanged("Caption"); OnPropertyChanged("Nome"); }
		}

		[DataMember(Name = "D")]
		public Boolean Ativo {
			get { return ativo; }
			set { if (ativo == value) return; ativo = value; OnPropertyChanged("Ativo"); }
		}

		[DataMember(Name = "E")]
		public Int32 IdTipo {
			get { return idTipo; }
			set { if (idTipo == value) return; idTipo = value; OnPropertyChanged("IdTipo"); }
		}

		[DataMember(Name = "F")]
		public Int32 IdGrupo {
			get { return idGrupo; }
			set { if (idGrupo == value) return; idGrupo = value; OnPropertyChanged("IdGrupo"); }
		}

		[DataMember(Name = "G")]
		public String Codigo {
			get { return codigo; }
			set { if (String.Equals(codigo, value)) return; codigo = value; OnPropertyChanged("Codigo"); }
		}

		[DataMember(Name = "H")]
		public Int32 IdUnidade {
			get { return idUnidade; }
			set { if (idUnidade == value) return; idUnidade = value; OnPropertyChanged("IdUnidade"); }
		}


		[DataMember(Name = "I")]
		public Decimal PrecoReferenciaDescontoFrete {
			get { return precoReferenciaDescontoFrete; }
			set { if (Decimal.Equals(precoReferenciaDescontoFrete, value)) return; precoReferenciaDescontoFrete = value; OnPropertyChanged("PrecoReferenciaDescontoFrete"); }
		}

		[DataMember(Name = "J")]
		public Int32? IdCultura {
			get { return idCultura; }
			// Nullable comparison treats null and null as equal, so assigning null again raises
			// nothing.
			set { if (idCultura == value) return; idCultura = value; OnPropertyChanged("IdCultura"); }
		}


		[DataMember(Name = "K")]
		public Boolean ExigeRequisicao {
			get { return exigeRequisicao; }
			set { if (exigeRequisicao == value) return; exigeRequisicao = value; OnPropertyChanged("ExigeRequisicao"); }
		}

		[DataMember(Name = "L")]
		public Boolean DeduzirDescontos {
			get { return deduzirDescontos; }
			set { if (deduzirDescontos == value) return; deduzirDescontos = value; OnPropertyChanged("DeduzirDescontos"); }
		}

		[DataMember(Name = "M")]
		public String ReferenciaAlternativa {
			get { return referenciaAlternativa; }
			set { if (String.Equals(referenciaAlternativa, value)) return; referenciaAlternativa = value; OnPropertyChanged("ReferenciaAlternativa"); }
		}

		[DataMember(Name = "N")]
		public String Aplicacao {
			get { return aplicacao; }
			set { if (String.Equals(aplicacao, value)) return; aplicacao = value; OnPropertyChanged("Aplicacao"); }
		}

		[DataMember(Name = "O")]
		public String GTIN {
			get { return gtin; }
			set { if (String.Equals(gtin, value)) return; gtin = value; OnPropertyChanged("GTIN"); }
		}

		[DataMember(Name = "P")]
		public Boolean ControlarEstoquePorLote {
			get { return controlarEstoquePorLote; }
			set { if (controlarEstoquePorLote == value) return; controlarEstoquePorLote = value; OnPropertyChanged("ControlarEstoquePorLote"); }
		}

		[DataMember(Name = "Q")]
		public Boolean PesagemHabilitada {
			get { return pesagemHabilitada; }
			set { if (pesagemHabilitada == value) return; pesagemHabilitada = value; OnPropertyChanged("PesagemHabilitada"); }
		}

		[DataMember(Name = "R")]
		public Boolean PesagemObrigatoria {
			get { return pesagemObrigatoria; }
			set { if (pesagemObrigatoria == value) return; pesagemObrigatoria = value; OnPropertyChanged("PesagemObrigatoria"); }
		}


		/// <summary>
		/// Tipo, Grupo and Unidade are not serialized. After deserialization they are null, and
		/// only IdTipo, IdGrupo and IdUnidade carry the relation.
		/// </summary>
		[IgnoreDataMember]
		public TipoDeEstoque Tipo {
			get { return tipo; }
			set { if (tipo == value) return; tipo = value; OnPropertyChanged("Tipo"); }
		}

		[IgnoreDataMember]
		public GrupoDeEstoqueBO Grupo {
			get { return grupo; }
			// Uses reference comparison, so assigning a different instance with equal content
			// still raises the change.
			set { if (ReferenceEquals(grupo, value)) return; grupo = value; OnPropertyChanged("Grupo"); }
		}

		[IgnoreDataMember]
		public UnidadeDeMedidaBO Unidade {
			get { return unidade; }
			// Caption is also raised, because the unit's abbreviation is part of Caption.
			set { if (ReferenceEquals(unidade, value)) return; unidade = value; OnPropertyChanged("Caption"); OnPropertyChanged("Unidade"); }
		}


		public String Caption {
			get {
				// For example, Nome "Ureia" with abbreviation "kg" gives "Ureia(kg)". A
				// whitespace-only Nome or abbreviation is skipped, but non-blank values are
				// appended untrimmed.
				String retorno = String.Empty;
				if (Nome != null && Nome.Trim().Length > 0)
					retorno += Nome;
				if (Unidade != null && Unidade.Abreviatura.Trim().Length > 0)
					retorno += String.Format("({0})", Unidade.Abreviatura);
				return retorno;
			}
		}

		public void Valida() {
			var msg = new StringBuilder();

			// A zero Id means no group or unit has been chosen.
			if (IdGrupo == 0) msg.AppendLine("Grupo não informado!");
			if (Nome == null || Nome.Trim().Length == 0) msg.AppendLine("Nome não informado!");
			if (IdUnidade == 0) msg.AppendLine("Unidade de medida não informada!");
			if (Tipo == null) msg.AppendLine("Tipo não informado!");
			// Cultura is required only when the selected Tipo demands it; with no Tipo, only the
			// missing-Tipo message is added.
			if (Tipo != null && Tipo.RequerCultura) {
				if (!IdCultura.HasValue) {
					msg.AppendLine("Cultura não informada!");
				}
			}
			// Mandatory weighing requires weighing to be enabled; both flags false, or only
			// PesagemHabilitada true, are accepted.
			if (PesagemObrigatoria && !PesagemHabilitada) {
				msg.AppendLine("Escolhas de 'Pesagem habilitada' e 'Pesagem obrigatória' inconsistentes entre si!");
			}
			if (msg.Length >0) throw new Exception(msg.ToString());

		}


		/// <summary>
		/// The clone is a new instance with no subscribers to its PropertyChanged event.
		/// </summary>
		public ItemDeEstoqueBO Clona() {
			var retorno = new ItemDeEstoqueBO();
			Copia(this, retorno);
			return retorno;
		}

		/// <summary>
		/// Id and TimeStamp are copied too, so the destination refers to the same stored record.
		/// Tipo, Grupo and Unidade are shared rather than duplicated. Each assignment raises
		/// PropertyChanged on destino only when the value differs, except TimeStamp, which always
		/// raises.
		/// </summary>
		public static void Copia(ItemDeEstoqueBO origem, ItemDeEstoqueBO destino) {
			destino.Aplicacao = origem.Aplicacao;
			destino.Ativo = origem.Ativo;
			destino.Codigo = origem.Codigo;
			destino.ControlarEstoquePorLote = origem.ControlarEstoquePorLote;
			destino.DeduzirDescontos = origem.DeduzirDescontos;
			destino.ExigeRequisicao = origem.ExigeRequisicao;
			destino.GTIN = origem.GTIN;
			destino.Id = origem.Id;
			destino.IdCultura = origem.IdCultura;
			destino.IdGrupo = origem.IdGrupo;
			destino.IdTipo = origem.IdTipo;
			destino.IdUnidade = origem.IdUnidade;
			destino.Nome = origem.Nome;
			destino.PesagemHabilitada = origem.PesagemHabilitada;
			destino.PesagemObrigatoria = origem.PesagemObrigatoria;
			destino.PrecoReferenciaDescontoFrete = origem.PrecoReferenciaDescontoFrete;
			destino.ReferenciaAlternativa = origem.ReferenciaAlternativa;
			destino.TimeStamp = origem.TimeStamp;
			destino.Tipo = origem.Tipo;
			destino.Grupo = origem.Grupo;
			destino.Unidade = origem.Unidade;
		}
	}
}
