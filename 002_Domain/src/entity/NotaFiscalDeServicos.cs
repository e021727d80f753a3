/*
 * A LINQ to SQL mapped entity that holds one service invoice's header data: the issuing company,
 * the client snapshot, totals, dates and tax settings. The [Column] properties are loaded and
 * saved through the table mapping. The unmapped properties carry extra display and lookup values,
 * plus child collections of items, taxes and revenue rows. Most setters compare against the
 * backing field and call OnPropertyChanged only when the value changes. Some setters also announce
 * the derived properties that read them, so bound views refresh those too. Read-only properties
 * compute digit-only document strings, tax totals and a single shared billing mode on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using System.Data.Linq.Mapping;

using RENRAVO.Infra;
using Domain.type;
using Domain.entity;

namespace Domain.entity {
	/// <summary>
	/// With no Name given, LINQ to SQL maps this class to a table named after the class itself.
	/// </summary>
	[Table]
	public class NotaFiscalDeServicos : BasicEntity {

		/// <summary>
		/// A plain data holder with no mapping attributes and no change notification, unlike the
		/// outer class. Each row pairs a Valor with the ids of an account, a business unit and an
		/// optional contract, plus the display names for them.
		/// </summary>
		public class Receita
		{
			public int Id { get; set; }

			public int IdNota { get; set; }

			public int IdContaContabil { get; set; }

			public int IdUnidadeDeNegocio { get; set; }

			/// <summary>
			/// Nullable, so a row can exist with no contract linked.
			/// </summary>
			public int? IdContrato { get; set; }

			public decimal Valor { get; set; }

			public int CodigoReduzidoDaContaContabil { get; set; }

			public string NomeDaContaContabil { get; set; }

			public string NomeDaUnidadeDeNegocio { get; set; }

			public string NumeroDoContrato { get; set; }
		}

		/// <summary>
		/// Only ItensExcluidos is created here. Itens, Impostos and Receitas start null until
		/// something assigns them, which is why the computed totals below check for null before
		/// reading them.
		/// </summary>
		public NotaFiscalDeServicos() {
			ItensExcluidos = new List<ItemDeNotaFiscalDeServicosEntity>();
		}

		#region campos

		/// <summary>
		/// The database generates this key, and LINQ to SQL writes the generated value back through
		/// this setter after an insert. The equality guard means assigning the same id raises no
		/// notification.
		/// </summary>
		[Column(IsPrimaryKey = true, IsDbGenerated = true)]
		override public int Id {
			get { return this.id; }
			set { if (this.id == value) return; this.id = value; OnPropertyChanged("Id"); }
		}
		/// <summary>
		/// A version column, so LINQ to SQL uses it for optimistic concurrency checks on update.
		/// Unlike the other setters, this one has no equality guard and notifies on every
		/// assignment.
		/// </summary>
		[Column(IsVersion = true)]
		override public byte[] TimeStamp {
			get { return this.timeStamp; }
			set { this.timeStamp = value; OnPropertyChanged("TimeStamp"); }
		}
		[Column]
		public int? IdCfop {
			get { return this.idCfop; }
			set { if (this.idCfop == value) return; this.idCfop = value; OnPropertyChanged("IdCfop"); }
		}
		[Column]
		public int IdEmpresa {
			get { return this.idEmpresa; }
			set { if (this.idEmpresa == value) return; this.idEmpresa = value; OnPropertyChanged("IdEmpresa"); }
		}
		[Column]
		public int IdCliente {
			get { return this.idCliente; }
			set { if (this.idCliente == value) return; this.idCliente = value; OnPropertyChanged("IdCliente"); }
		}
		[Column]
		public string Serie {
			get { return this.serie; }
			set { if (this.serie == value) return; this.serie = value; OnPropertyChanged("Serie"); }
		}
		[Column]
		public int NumeroDaNota {
			get { return this.numeroDaNota; }
			set { if (this.numeroDaNota == value) return; this.numeroDaNota = value; OnPropertyChanged("NumeroDaNota"); }
		}
		[Column]
		public string CodigoDeVerificacao {
			get { return this.codigoDeVerificacao; }
			set { if (this.codigoDeVerificacao == value) return; this.codigoDeVerificacao = value; OnPropertyChanged("CodigoDeVerificacao"); }
		}
		[Column]
		public DateTime DataDeEmissao {
			get { return dataDeEmissao; }
			// SpecifyKind only relabels the Kind as Utc and does not shift the clock. For example,
			// a local 10:00 is stored as 10:00 Utc. DateTime equality compares ticks and ignores
			// Kind, so assigning the same instant with a different Kind returns early and keeps
			// the old Kind.
			set { if (dataDeEmissao == value) return; dataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc); OnPropertyChanged("DataDeEmissao"); }
		}
		[Column]
		public string NomeDoCfop {
			get { return this.nomeDoCfop; }
			set { if (this.nomeDoCfop == value) return; this.nomeDoCfop = value; OnPropertyChanged("NomeDoCfop"); }
		}
		[Column]
		public string NomeDoCliente {
			get { return this.nomeDoCliente; }
			set { if (this.nomeDoCliente == value) return; this.nomeDoCliente = value; OnPropertyChanged("NomeDoCliente"); }
		}
		[Column]
		public string NomeFantasiaDoCliente {
			get { return this.nomeFantasiaDoCliente; }
			set { if (this.nomeFantasiaDoCliente == value) return; this.nomeFantasiaDoCliente = value; OnPropertyChanged("NomeFantasiaDoCliente"); }
		}
		[Column]
		public string EnderecoDoCliente {
			get { return this.enderecoDoCliente; }
			set { if (this.enderecoDoCliente == value) return; this.enderecoDoCliente = value; OnPropertyChanged("EnderecoDoCliente"); }
		}
		[Column]
		public string CepDoCliente {
			get { return this.cepDoCliente; }
			set { if (this.cepDoCliente == value) return; this.cepDoCliente = value; OnPropertyChanged("CepDoCliente"); }
		}
		[Column]
		public string MunicipioDoCliente {
			get { return this.municipioDoCliente; }
			set { if (this.municipioDoCliente == value) return; this.municipioDoCliente = value; OnPropertyChanged("MunicipioDoCliente"); }
		}
		[Column]
		public string EstadoDoCliente {
			get { return this.estadoDoCliente; }
			set { if (this.estadoDoCliente == value) return; this.estadoDoCliente = value; OnPropertyChanged("EstadoDoCliente"); }
		}
		[Column]
		public string EmailDoCliente {
			get { return this.emailDoCliente; }
			set { if (this.emailDoCliente == value) return; this.emailDoCliente = value; OnPropertyChanged("EmailDoCliente"); }
		}
		[Column]
		public string CnpjCpfDoCliente {
			get { return this.cnpjCpfDoCliente; }
			// Besides its own name, this setter announces CnpjDoClienteApenasNumeros, because that
			// getter is computed from this field rather than from CnpjDoCliente.
			set { if (this.cnpjCpfDoCliente == value) return; this.cnpjCpfDoCliente = value; OnPropertyChanged("CnpjDoClienteApenasNumeros"); OnPropertyChanged("CnpjCpfDoCliente"); }
		}
		[Column]
		public string InscricaoEstadualDoCliente {
			get { return this.inscricaoEstadualDoCliente; }
			set { if (this.inscricaoEstadualDoCliente == value) return; this.inscricaoEstadualDoCliente = value; OnPropertyChanged("InscricaoEstadualDoCliente"); }
		}
		[Column]
		public string CondicoesDePagamento {
			get { return this.condicoesDePagamento; }
			set { if (this.condicoesDePagamento == value) return; this.condicoesDePagamento = value; OnPropertyChanged("CondicoesDePagamento"); }
		}
		[Column]
		public DateTime? DataDeVencimento {
			get { return dataDeVencimento; }
			// Same UTC relabelling as DataDeEmissao, but null passes through unchanged. The
			// nullable comparison treats null == null as equal, so clearing an already empty date
			// does nothing.
			set { if (dataDeVencimento == value) return; dataDeVencimento = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc); OnPropertyChanged("DataDeVencimento"); }
		}
		[Column]
		public decimal ValorTotalBruto {
			get { return this.valorTotalBruto; }
			set { if (this.valorTotalBruto == value) return; this.valorTotalBruto = value; OnPropertyChanged("ValorTotalBruto"); }
		}
		[Column]
		public decimal ValorImpostosRetidos {
			get { return this.valorImpostosRetidos; }
			set { if (this.valorImpostosRetidos == value) return; this.valorImpostosRetidos = value; OnPropertyChanged("ValorImpostosRetidos"); }
		}
		[Column]
		public decimal ValorTotalLiquido {
			get { return this.valorTotalLiquido; }
			set { if (this.valorTotalLiquido == value) return; this.valorTotalLiquido = value; OnPropertyChanged("ValorTotalLiquido"); }
		}
		[Column]
		public DateTime? DataDoCancelamento {
			get { return dataDoCancelamento; }
			// Follows the same null-preserving UTC relabelling as DataDeVencimento.
			set { if (dataDoCancelamento == value) return; dataDoCancelamento = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc); OnPropertyChanged("DataDoCancelamento"); }
		}
		[Column]
		public string ModoDeDescricaoDosServicos {
			get { return this.modoDeDescricaoDosServicos; }
			set { if (this.modoDeDescricaoDosServicos == value) return; this.modoDeDescricaoDosServicos = value; OnPropertyChanged("ModoDeDescricaoDosServicos"); }
		}
		[Column]
		public int? NumeroDoRPS {
			get { return this.numeroDoRPS; }
			set { if (this.numeroDoRPS == value) return; this.numeroDoRPS = value; OnPropertyChanged("NumeroDoRPS"); }
		}
		[Column]
		public int? IdLoteDeRPS {
			get { return this.idLoteDeRPS; }
			set { if (this.idLoteDeRPS == value) return; this.idLoteDeRPS = value; OnPropertyChanged("IdLoteDeRPS"); }
		}
		[Column]
		public int? IdNaturezaTributacaoMunicipal {
			get { return this.idNaturezaTributacaoMunicipal; }
			set { if (this.idNaturezaTributacaoMunicipal == value) return; this.idNaturezaTributacaoMunicipal = value; OnPropertyChanged("IdNaturezaTributacaoMunicipal"); }
		}
		[Column]
		public string OptanteSimplesNacional {
			get { return this.optanteSimplesNacional; }
			set { if (this.optanteSimplesNacional == value) return; this.optanteSimplesNacional = value; OnPropertyChanged("OptanteSimplesNacional"); }
		}
		[Column]
		public string IncentivadorCultural {
			get { return this.incentivadorCultural; }
			set { if (this.incentivadorCultural == value) return; this.incentivadorCultural = value; OnPropertyChanged("IncentivadorCultural"); }
		}
		[Column]
		public int? IdRegimeTributacaoMunicipal {
			get { return this.idRegimeTributacaoMunicipal; }
			set { if (this.idRegimeTributacaoMunicipal == value) return; this.idRegimeTributacaoMunicipal = value; OnPropertyChanged("IdRegimeTributacaoMunicipal"); }
		}
		[Column]
		public int? IdServicoISS {
			get { return this.idServicoISS; }
			set { if (this.idServicoISS == value) return; this.idServicoISS = value; OnPropertyChanged("IdServicoISS"); }
		}
		[Column]
		public string NumeroDoEnderecoDoCliente {
			get { return this.numeroDoEnderecoDoCliente; }
			set { if (this.numeroDoEnderecoDoCliente == value) return; this.numeroDoEnderecoDoCliente = value; OnPropertyChanged("NumeroDoEnderecoDoCliente"); }
		}
		[Column]
		public string ComplementoDoEnderecoDoCliente {
			get { return this.complementoDoEnderecoDoCliente; }
			set { if (this.complementoDoEnderecoDoCliente == value) return; this.complementoDoEnderecoDoCliente = value; OnPropertyChanged("ComplementoDoEnderecoDoCliente"); }
		}
		[Column]
		public string BairroDoCliente {
			get { return this.bairroDoCliente; }
			set { if (this.bairroDoCliente == value) return; this.bairroDoCliente = value; OnPropertyChanged("BairroDoCliente"); }
		}
		[Column]
		public string CodigoDoIbgeDoMunicipioDoCliente {
			get { return this.codigoDoIbgeDoMunicipioDoCliente; }
			set { if (this.codigoDoIbgeDoMunicipioDoCliente == value) return; this.codigoDoIbgeDoMunicipioDoCliente = value; OnPropertyChanged("CodigoDoIbgeDoMunicipioDoCliente"); }
		}
		[Column]
		public decimal ValorDeducoes {
			get { return this.valorDeducoes; }
			set { if (this.valorDeducoes == value) return; this.valorDeducoes = value; OnPropertyChanged("ValorDeducoes"); }
		}
		[Column]
		public decimal ValorDescontoIncondicionado {
			get { return this.valorDescontoIncondicionado; }
			set { if (this.valorDescontoIncondicionado == value) return; this.valorDescontoIncondicionado = value; OnPropertyChanged("ValorDescontoIncondicionado"); }
		}
		[Column]
		public decimal ValorDescontoCondicionado {
			get { return this.valorDescontoCondicionado; }
			set { if (this.valorDescontoCondicionado == value) return; this.valorDescontoCondicionado = value; OnPropertyChanged("ValorDescontoCondicionado"); }
		}
		/// <summary>
		/// The boolean is stored in a smallint column, and LINQ to SQL converts between the two
		/// when loading and saving.
		/// </summary>
		[Column(DbType = "smallint")]
		public bool BaseDeCalculoPersonalizada {
			get { return this.baseDeCalculoPersonalizada; }
			set { if (this.baseDeCalculoPersonalizada == value) return; this.baseDeCalculoPersonalizada = value; OnPropertyChanged("BaseDeCalculoPersonalizada"); }
		}
		[Column]
		public string InscricaoMunicipalDoCliente {
			get { return this.inscricaoMunicipalDoCliente; }
			// Also announces InscricaoMunicipalDoClienteApenasNumeros, since that computed value
			// depends on this field.
			set { if (this.inscricaoMunicipalDoCliente == value) return; this.inscricaoMunicipalDoCliente = value; OnPropertyChanged("InscricaoMunicipalDoClienteApenasNumeros"); OnPropertyChanged("InscricaoMunicipalDoCliente"); }
		}
		[Column]
		public string NomeDoMunicipioDePrestacao {
			get { return this.nomeDoMunicipioDePrestacao; }
			set { if (this.nomeDoMunicipioDePrestacao == value) return; this.nomeDoMunicipioDePrestacao = value; OnPropertyChanged("NomeDoMunicipioDePrestacao"); }
		}
		[Column]
		public string CodigoDoIbgeDoMunicipioDePrestacao {
			get { return this.codigoDoIbgeDoMunicipioDePrestacao; }
			set { if (this.codigoDoIbgeDoMunicipioDePrestacao == value) return; this.codigoDoIbgeDoMunicipioDePrestacao = value; OnPropertyChanged("CodigoDoIbgeDoMunicipioDePrestacao"); }
		}
		[Column]
		public int IdAnoAgricola {
			get { return idAnoAgricola; }
			set { if (idAnoAgricola == value) return; idAnoAgricola = value; OnPropertyChanged("IdAnoAgricola"); }
		}
		[Column]
		public string DiscriminacaoDosServicos {
			get {
				return discriminacaoDosServicos;
			}
			set {
				if (discriminacaoDosServicos == value) return;
				discriminacaoDosServicos = value;
				OnPropertyChanged("DiscriminacaoDosServicos");
			}
		}
		[Column]
		public DateTime? DataDeReferencia {
			get {
				return dataDeReferencia;
			}
			set {
				if (dataDeReferencia == value) return;
				// Same null-preserving UTC relabelling used by the other nullable dates.
				dataDeReferencia = value == null ? (DateTime?)null : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
				OnPropertyChanged("DataDeReferencia");
			}
		}

		/// <summary>
		/// From here on, the properties have no [Column] attribute, so the table mapping neither
		/// loads nor saves them. Their values exist only on the object in memory.
		/// </summary>
		public string CnpjDaEmpresa {
			get { return this.cnpjDaEmpresa; }
			set { if (this.cnpjDaEmpresa == value) return; this.cnpjDaEmpresa = value; OnPropertyChanged("CnpjDaEmpresaApenasNumeros"); OnPropertyChanged("CnpjDaEmpresa"); }
		}
		public string CnpjDaEmpresaApenasNumeros {
			get {
				// Strips dots, slashes and hyphens but keeps spaces. For example,
				// "12.345.678/0001-90" becomes "12345678000190". Null stays null.
				return this.cnpjDaEmpresa == null ? null : this.cnpjDaEmpresa.Replace(".", "").Replace("/", "").Replace("-", "");
			}
		}
		public string InscricaoMunicipalDaEmpresa {
			get { return this.inscricaoMunicipalDaEmpresa; }
			set { if (this.inscricaoMunicipalDaEmpresa == value) return; this.inscricaoMunicipalDaEmpresa = value; OnPropertyChanged("InscricaoMunicipalDaEmpresaApenasNumeros"); OnPropertyChanged("InscricaoMunicipalDaEmpresa"); }
		}
		public string InscricaoMunicipalDaEmpresaApenasNumeros {
			get {
				// Also removes spaces, unlike the CNPJ variant. For example, "123 456-7" becomes
				// "1234567". Null stays null.
				return this.InscricaoMunicipalDaEmpresa != null ? this.InscricaoMunicipalDaEmpresa.Replace(".", "").Replace("/", "").Replace("-", "").Replace(" ", "") : null;
			}
		}
		public string NomeDaEmpresa {
			get { return this.nomeDaEmpresa; }
			set { if (this.nomeDaEmpresa == value) return; this.nomeDaEmpresa = value; OnPropertyChanged("NomeDaEmpresa"); }
		}
		public string CaptionDoCliente {
			get { return this.captionDoCliente; }
			set { if (this.captionDoCliente == value) return; this.captionDoCliente = value; OnPropertyChanged("CaptionDoCliente"); }
		}
		public string NomeDoAnoAgricola {
			get { return this.nomeDoAnoAgricola; }
			set { if (this.nomeDoAnoAgricola == value) return; this.nomeDoAnoAgricola = value; OnPropertyChanged("NomeDoAnoAgricola"); }
		}
		/// <summary>
		/// Not mapped, so a value set here is lost when the entity is reloaded from the table.
		/// </summary>
		public int? IdFatura {
			get { return idFatura; }
			set { if (idFatura == value) return; idFatura = value; OnPropertyChanged("IdFatura"); }
		}
		public string CnpjDoCliente {
			get { return this.cnpjDoCliente; }
			// This setter announces only its own name. The CnpjDoClienteApenasNumeros property
			// does not read this field, so changing it does not alter that value.
			set { if (this.cnpjDoCliente == value) return; this.cnpjDoCliente = value; OnPropertyChanged("CnpjDoCliente"); }
		}
		public string CpfDoCliente {
			get { return this.cpfDoCliente; }
			set { if (this.cpfDoCliente == value) return; this.cpfDoCliente = value; OnPropertyChanged("CpfDoClienteApenasNumeros"); OnPropertyChanged("CpfDoCliente"); }
		}
		public string CnpjDoClienteApenasNumeros {
			get {
				// Reads CnpjCpfDoCliente, so when that column holds a CPF, this returns the CPF
				// digits. For example, "123.456.789-09" gives "12345678909".
				return this.CnpjCpfDoCliente == null ? null : this.CnpjCpfDoCliente.Replace(".", "").Replace("/", "").Replace("-", "");
			}
		}
		public string CpfDoClienteApenasNumeros {
			get {
				// Uses the same character stripping as the CNPJ variants, applied to the separate
				// CpfDoCliente field.
				return this.CpfDoCliente == null ? null : this.CpfDoCliente.Replace(".", "").Replace("/", "").Replace("-", "");
			}
		}
		public bool ClientePessoaJuridica {
			get { return this.clientePessoaJuridica; }
			set { if (this.clientePessoaJuridica == value) return; this.clientePessoaJuridica = value; OnPropertyChanged("ClientePessoaJuridica"); }
		}
		public string MunicipioNFe {
			get { return this.municipioNFe; }
			set { if (this.municipioNFe == value) return; this.municipioNFe = value; OnPropertyChanged("MunicipioNFe"); }
		}
		public int NumeroDoLoteDeRPS {
			get { return this.numeroDoLoteDeRPS; }
			set { if (this.numeroDoLoteDeRPS == value) return; this.numeroDoLoteDeRPS = value; OnPropertyChanged("NumeroDoLoteDeRPS"); }
		}
		public int SituacaoDoLoteDeRPS {
			get { return this.situacaoDoLoteDeRPS; }
			set { if (this.situacaoDoLoteDeRPS == value) return; this.situacaoDoLoteDeRPS = value; OnPropertyChanged("SituacaoDoLoteDeRPS"); }
		}
		public string CodigoDoServicoISS {
			get { return this.codigoDoServicoISS; }
			set { if (this.codigoDoServicoISS == value) return; this.codigoDoServicoISS = value; OnPropertyChanged("CodigoDoServicoISS"); }
		}
		public string CodigoEDescricaoDoServicoISS {
			get { return this.codigoEDescricaoDoServicoISS; }
			set { if (this.codigoEDescricaoDoServicoISS == value) return; this.codigoEDescricaoDoServicoISS = value; OnPropertyChanged("CodigoEDescricaoDoServicoISS"); }
		}
		public string InscricaoMunicipalDoClienteApenasNumeros {
			get {
				// Returns null for null, empty or whitespace-only input. For example, "   " gives
				// null and "12.3 4-5" gives "12345". Trim is used only for the emptiness test; the
				// returned string has only its separators and spaces removed.
				return (this.InscricaoMunicipalDoCliente == null || this.InscricaoMunicipalDoCliente.Trim().Length == 0) ? null : this.InscricaoMunicipalDoCliente.Replace(".", "").Replace("/", "").Replace("-", "").Replace(" ", "");
			}
		}
		public string EmailParaEnvioDaNota {
			get { return this.emailParaEnvioDaNota; }
			set { if (this.emailParaEnvioDaNota == value) return; this.emailParaEnvioDaNota = value; OnPropertyChanged("EmailParaEnvioDaNota"); }
		}
		public string EnderecoCompletoDoCliente {
			get { return this.enderecoCompletoDoCliente; }
			set { if (this.enderecoCompletoDoCliente == value) return; this.enderecoCompletoDoCliente = value; OnPropertyChanged("EnderecoCompletoDoCliente"); }
		}
		public BindingList<ItemDeNotaFiscalDeServicosEntity> Itens {
			get { return this.itens; }
			// Replacing the list also announces FormaDeCobranca, because that value is computed
			// from the items. Adding, removing or editing items inside the same list does not pass
			// through this setter, so those changes raise nothing from here.
			set { if (this.itens == value) return; this.itens = value; OnPropertyChanged("FormaDeCobranca"); OnPropertyChanged("Itens"); }
		}
		public List<ItemDeNotaFiscalDeServicosEntity> ItensExcluidos {
			get { return this.itensExcluidos; }
			// A separate list from Itens. The constructor guarantees it is non-null, but this
			// class never adds to it.
			set { if (this.itensExcluidos == value) return; this.itensExcluidos = value; OnPropertyChanged("ItensExcluidos"); }
		}
		public BindingList<ImpostoSobreNotaFiscal> Impostos {
			get { return this.impostos; }
			// Replacing the tax list announces the four computed values that read it. Changes made
			// inside the same list raise nothing from this setter.
			set {
				if (this.impostos == value) return;
				this.impostos = value;
				OnPropertyChanged("ValorFormacaoDePreco");
				OnPropertyChanged("TextoCargaTributaria");
				OnPropertyChanged("AliquotaFormacaoDePreco");
				OnPropertyChanged("ValorImpostosDevidos");
				OnPropertyChanged("Impostos");
			}
		}
		public ExtendedBindingList<Receita> Receitas {
			get { return this.receitas; }
			set {
				if (this.receitas == value) return;
				// Only Receitas is announced, since no computed property in this class reads the
				// revenue rows.
				this.receitas = value; OnPropertyChanged("Receitas");
			}
		}

		public decimal ValorFormacaoDePreco {
			get {
				if (Impostos == null)
					return 0;
				// Sums over every tax row that is neither a total row nor marked DELETED, so the
				// total row is not counted twice. For example, rows of 10 and 5 plus a total row
				// of 15 give 15. Null or empty Impostos give 0.
				return Impostos.Where(i => !i.IsTotal && i.State != State.DELETED).Select(i => i.ValorFormacaoDePreco).Sum();
			}
		}

		public decimal AliquotaFormacaoDePreco {
			get {
				if (Impostos == null)
					return 0;
				// Applies the same filter as ValorFormacaoDePreco and sums the rates. For example,
				// 3.65 and 2.00 give 5.65. This is the value TextoCargaTributaria prints as a
				// percentage.
				return Impostos.Where(i => !i.IsTotal && i.State != State.DELETED).Select(i => i.AliquotaFormacaoDePreco).Sum();
			}
		}

		public decimal ValorImpostosDevidos {
			get {
				if (Impostos == null)
					return 0;
				// Applies the same filter as the other tax totals, but sums ValorDevido, so it can
				// differ from ValorFormacaoDePreco over the same rows.
				return Impostos.Where(i => !i.IsTotal && i.State != State.DELETED).Select(i => i.ValorDevido).Sum();
			}
		}

		public string FormaDeCobranca {
			get {
				if (Itens == null)
					return null;
				// Ignores deleted items and items with a null billing mode, then keeps only
				// distinct values. Distinct uses ordinal string equality, so values that differ
				// only in case count as different.
				var formas = Itens.Where(i => i.State != State.DELETED && i.FormaDeCobranca != null).Select(i => i.FormaDeCobranca).Distinct().ToList();
				// A result appears only when exactly one mode remains. For example, "A", "A" and
				// null give "A", while "A" and "B" give null. No usable modes also gives null.
				if (!formas.Any() || formas.Count > 1)
					return null;
				return formas.First();
			}
		}

		public string TextoCargaTributaria {
			get {
				// The text begins with two line breaks and recomputes both tax totals on each
				// read. The "#,##0.00" format uses the current culture's separators, so the same
				// 5.65 may print as "5.65" or "5,65".
				return "\n\nCarga tributária aproximada conforme Lei 12.741: " + AliquotaFormacaoDePreco.ToString("#,##0.00") + "%. " + "Valor dos impostos: " + ValorFormacaoDePreco.ToString("#,##0.00");
			}
		}

		#endregion
		#region campos privados

		/// <summary>
		/// These are the backing fields for the properties above. The setters compare the incoming
		/// value against them to decide whether to notify.
		/// </summary>
		private int id;
		private byte[] timeStamp;
		private int? idCfop;
		private int idEmpresa;
		private int idCliente;
		private string serie;
		private int numeroDaNota;
		private string codigoDeVerificacao;
		private DateTime dataDeEmissao;
		private string nomeDoCfop;
		private string nomeDoCliente;
		private string nomeFantasiaDoCliente;
		private string enderecoDoCliente;
		private string cepDoCliente;
		private string municipioDoCliente;
		private string estadoDoCliente;
		private string emailDoCliente;
		private string cnpjCpfDoCliente;
		private string inscricaoEstadualDoCliente;
		private string condicoesDePagamento;
		private DateTime? dataDeVencimento;
		private decimal valorTotalBruto;
		private decimal valorImpostosRetidos;
		private decimal valorTotalLiquido;
		private DateTime? dataDoCancelamento;
		private string modoDeDescricaoDosServicos;
		private int? numeroDoRPS;
		private int? idLoteDeRPS;
		private int? idNaturezaTributacaoMunicipal;
		private string optanteSimplesNacional;
		private string incentivadorCultural;
		private int? idRegimeTributacaoMunicipal;
		private int? idServicoISS;
		private string numeroDoEnderecoDoCliente;
		private string complementoDoEnderecoDoCliente;
		private string bairroDoCliente;
		private string codigoDoIbgeDoMunicipioDoCliente;
		private decimal valorDeducoes;
		private decimal valorDescontoIncondicionado;
		private decimal valorDescontoCondicionado;
		private bool baseDeCalculoPersonalizada;
		private string inscricaoMunicipalDoCliente;
		private string nomeDoMunicipioDePrestacao;
		private string codigoDoIbgeDoMunicipioDePrestacao;
		private int idAnoAgricola;
		private string discriminacaoDosServicos;
		private DateTime? dataDeReferencia;

		private string cnpjDaEmpresa;
		private string inscricaoMunicipalDaEmpresa;
		private string nomeDaEmpresa;
		private string captionDoCliente;
		private string nomeDoAnoAgricola;
		private string cnpjDoCliente;
		private string cpfDoCliente;
		private bool clientePessoaJuridica;
		private string municipioNFe;
		private int numeroDoLoteDeRPS;
		private int situacaoDoLoteDeRPS;
		private string codigoDoServicoISS;
		private string codigoEDescricaoDoServicoISS;
		private string emailParaEnvioDaNota;
		private string enderecoCompletoDoCliente;
		/// <summary>
		/// Null until assigned through Itens. FormaDeCobranca returns null while it is unset.
		/// </summary>
		private BindingList<ItemDeNotaFiscalDeServicosEntity> itens;
		/// <summary>
		/// Assigned in the constructor, so it is the only collection field that is non-null from
		/// the start.
		/// </summary>
		private List<ItemDeNotaFiscalDeServicosEntity> itensExcluidos;
		/// <summary>
		/// Null until assigned through Impostos. The three tax totals return 0 while it is unset.
		/// </summary>
		private BindingList<ImpostoSobreNotaFiscal> impostos;
		/// <summary>
		/// Null until assigned through Receitas. No computed property in this class reads it.
		/// </summary>
		private ExtendedBindingList<Receita> receitas;
		private int? idFatura;

		#endregion campos privados
		
	}

}
