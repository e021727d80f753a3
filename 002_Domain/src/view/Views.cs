/*
 * Maps database views onto classes for LINQ to SQL. Each TableAttribute names a view, and each
 * ColumnAttribute member receives the column whose name matches the member's name, so a
 * DataContext query such as GetTable<T>() builds one object per view row. Most classes are
 * auto-property carriers with no behavior, and the mapping is read from the attributes when
 * queries run. FolhaDePagamentoView differs: it keeps backing fields, calls OnPropertyChanged
 * whenever a setter stores a different value, and marks TimeStamp as the version column. Nullable
 * members can take NULL; the others need a value in every row their view returns.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    /// <summary>
    /// Rows of view_origemDeContaAPagar. No member is marked IsPrimaryKey, so LINQ to SQL has no
    /// identity key for these objects and treats them as read-only query results rather than
    /// tracked entities; the same holds for every class in this file.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_origemDeContaAPagar")]
    public class ViewOrigemDeContaAPagar
    {
        [ColumnAttribute]
        public string Origem { get; set; }
        [ColumnAttribute]
        public int IdContaAPagar { get; set; }
        [ColumnAttribute]
        public DateTime DataVencimento { get; set; }
        [ColumnAttribute]
        public string NumeroParcela { get; set; }
        [ColumnAttribute]
        public decimal ValorPrincipal { get; set; }
        [ColumnAttribute]
        public decimal Valor { get; set; }
        /// <summary>
        /// Nullable because the view may yield NULL here. A non-nullable member such as
        /// IdContaAPagar that receives NULL makes LINQ to SQL throw while building the object, so
        /// changing nullability must follow the view's definition.
        /// </summary>
        [ColumnAttribute]
        public int? NumeroDocumento { get; set; }
        [ColumnAttribute]
        public DateTime? DataEntrada { get; set; }
        [ColumnAttribute]
        public string Descricao { get; set; }
        [ColumnAttribute]
        public int? NumeroDaOS { get; set; }
        [ColumnAttribute]
        public int? IdCliente { get; set; }
        [ColumnAttribute]
        public string NomeDoDepartamento { get; set; }
        [ColumnAttribute]
        public string NomeDaUnidade { get; set; }
        [ColumnAttribute]
        public string NomeDoCentroDeCustos { get; set; }
        [ColumnAttribute]
        public string PlacaOuIdentificacao { get; set; }
        /// <summary>
        /// ValorDaOrigem comes straight from the view alongside Valor and ValorPrincipal; nothing
        /// in this class derives one from another.
        /// </summary>
        [ColumnAttribute]
        public decimal ValorDaOrigem { get; set; }
    }

    /// <summary>
    /// Rows of view_baixaDeContaAReceberPorAdiantamento. IdLancamento and IdPartida arrive as
    /// separate columns, and neither is declared a key here.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_baixaDeContaAReceberPorAdiantamento")]
    public class ViewBaixaDeContaAReceberPorAdiantamento
    {
        [ColumnAttribute]
        public int IdLancamento { get; set; }
        [ColumnAttribute]
        public int IdPartida { get; set; }
        [ColumnAttribute]
        public int IdEmpresa { get; set; }
        [ColumnAttribute]
        public int IdAnoAgricola { get; set; }
        [ColumnAttribute]
        public DateTime DataReferencia { get; set; }
        [ColumnAttribute]
        public int IdContaContabil { get; set; }
        [ColumnAttribute]
        public int? IdUnidadeDeNegocio { get; set; }
        /// <summary>
        /// The lower-case leading letter stays because the member name doubles as the column name;
        /// renaming the property changes the column LINQ to SQL asks for unless a Name is added to
        /// the attribute.
        /// </summary>
        [ColumnAttribute]
        public int? idCentroDeCusto { get; set; }
        [ColumnAttribute]
        public string Classificacao { get; set; }
        [ColumnAttribute]
        public string NomeDaContaContabil { get; set; }
        [ColumnAttribute]
        public int? CodigoReduzido { get; set; }
        [ColumnAttribute]
        public decimal Valor { get; set; }
    }

    /// <summary>
    /// Rows of view_motorista with three string columns. Strings are reference types, so each may
    /// come back null without any nullable marker.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_motorista")]
    public class MotoristaDBView
    {
        [ColumnAttribute]
        public string Nome { get; set; }
        [ColumnAttribute]
        public string Placa1 { get; set; }
        [ColumnAttribute]
        public string Placa2 { get; set; }
    }

    /// <summary>
    /// Every counter here is a non-nullable int, so the view must return a number, not NULL, in
    /// each of these columns for a row to load.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_LeituraDORNEVO")]
    public class ViewLeituraDORNEVO
    {
        [ColumnAttribute]
        public int Id { get; set; }
        [ColumnAttribute]
        public DateTime DataEHora { get; set; }
        [ColumnAttribute]
        public int IdCliente { get; set; }
        [ColumnAttribute]
        public int NumeroDeOrdensDeServico { get; set; }
        [ColumnAttribute]
        public int NumeroDeOrcamentos { get; set; }
        [ColumnAttribute]
        public int NumeroDeTaxasDeManutencao { get; set; }
        [ColumnAttribute]
        public int NumeroDeExcecoes { get; set; }
    }

    /// <summary>
    /// Pairs an invoice id with the amount the view reports as received. Any summing happens in the
    /// view, not in this class.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_RecebidoPorFatura")]
    public class ViewRecebidoPorFatura
    {
        [ColumnAttribute]
        public int IdFatura { get; set; }
        [ColumnAttribute]
        public decimal ValorRecebido { get; set; }
    }

    /// <summary>
    /// QuantidadeARetirar is read from the view next to QuantidadeRequisitada and
    /// QuantidadeRetirada. Setting either of those in code does not recompute it, because these are
    /// plain auto-properties.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_itemDeRequisicaoDeMaterial")]
    public class ItemDeRequisicaoDeMaterialView
    {
        [ColumnAttribute]
        public int IdRequisicao { get; set; }
        [ColumnAttribute]
        public int IdItemDeRequisicao { get; set; }
        [ColumnAttribute]
        public decimal QuantidadeRequisitada { get; set; }
        [ColumnAttribute]
        public decimal QuantidadeRetirada { get; set; }
        [ColumnAttribute]
        public decimal ValorRetiradas { get; set; }
        [ColumnAttribute]
        public decimal QuantidadeARetirar { get; set; }
    }

    /// <summary>
    /// Situacao is whatever text the view produces for each idBoleto; this class applies no set of
    /// allowed values.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_situacaoDeBoleto")]
    public class ViewSituacaoDeBoleto
    {
        [ColumnAttribute]
        public int idBoleto { get; set; }
        [ColumnAttribute]
        public string Situacao { get; set; }
    }

    /// <summary>
    /// One quantity per requisition id as the view computes it. ItemDeRequisicaoDeMaterialView
    /// carries the same column name per item.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_quantidadeARetirarPorRequisicao")]
    public class ViewQuantidadeARetirarPorRequisicao
    {
        [ColumnAttribute]
        public int IdRequisicao { get; set; }
        [ColumnAttribute]
        public decimal QuantidadeARetirar { get; set; }
    }

    /// <summary>
    /// Holds only the two ids the view relates. Whether one receivable maps to many contracts
    /// depends on the view, since no key is declared.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="view_relacaoContaAReceberContratoDeServicos")]
    public class ViewRelacaoContaAReceberContratoDeServicos
    {
        [ColumnAttribute]
        public int IdContaAReceber { get; set; }
        [ColumnAttribute]
        public int IdContrato { get; set; }
    }

    /// <summary>
    /// IdClienteFornecedor, IdUnidadeDeNegocio and IdCentroDeCusto are nullable and so may be
    /// absent on a row. The other ids and Valor need values.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_provisaoContabilDeContaAPagar")]
    public class ViewProvisaoContabilDeContaAPagar
    {
        [ColumnAttribute]
        public int IdContaAPagar { get; set; }
        [ColumnAttribute]
        public int IdLancamento { get; set; }
        [ColumnAttribute]
        public int IdPartida { get; set; }
        [ColumnAttribute]
        public int IdContaContabil { get; set; }
        [ColumnAttribute]
        public int? IdClienteFornecedor { get; set; }
        [ColumnAttribute]
        public int? IdUnidadeDeNegocio { get; set; }
        [ColumnAttribute]
        public int? IdCentroDeCusto { get; set; }
        [ColumnAttribute]
        public decimal Valor { get; set; }
    }

    /// <summary>
    /// The lower-case idBalanca is the column name as written; see the note on idCentroDeCusto.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_balanca")]
    public class ViewBalanca
    {
        [ColumnAttribute]
        public int idBalanca { get; set; }
        [ColumnAttribute]
        public int NumeroDoUltimoTicket { get; set; }
    }

    /// <summary>
    /// IdOrigem is nullable while Origem is a string, so a row can carry an Origem text with no id.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_aplicacaoDeInsumos")]
    public class ViewAplicacaoDeInsumo
    {
        [ColumnAttribute]
        public string Origem { get; set; }
        [ColumnAttribute]
        public int? IdOrigem { get; set; }
        [ColumnAttribute]
        public int IdLavoura { get; set; }
        /// <summary>
        /// Data is a non-nullable DateTime, so a NULL date in the view stops the row from loading.
        /// </summary>
        [ColumnAttribute]
        public DateTime Data { get; set; }
        [ColumnAttribute]
        public int IdItemDeEstoque { get; set; }
        [ColumnAttribute]
        public decimal Area { get; set; }
        [ColumnAttribute]
        public decimal Dose { get; set; }
        [ColumnAttribute]
        public decimal Quantidade { get; set; }
        [ColumnAttribute]
        public decimal Valor { get; set; }
    }

    /// <summary>
    /// One value per contract and billing date as returned by the view. No grouping is done here.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_faturamentoServicosPorContratoEData")]
    public class FaturamentoServicosPorContratoEData
    {
        [ColumnAttribute]
        public int IdContrato { get; set; }
        [ColumnAttribute]
        public DateTime DataDeFaturamento { get; set; }
        [ColumnAttribute]
        public decimal ValorFaturado { get; set; }
    }

    /// <summary>
    /// ValorFaturado and ValorRecebido are separate columns. Any balance between them would have to
    /// be computed by callers.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_balancoContratoDeServicos")]
    public class BalancoDeContratoDeServicosView
    {
        [ColumnAttribute]
        public int IdContrato { get; set; }
        [ColumnAttribute]
        public decimal ValorFaturado { get; set; }
        [ColumnAttribute]
        public decimal ValorRecebido { get; set; }
    }

    /// <summary>
    /// Maps each company id to a state abbreviation string taken from the view.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_estadoSedeDeEmpresa")]
    public class EstadoSedeDeEmpresaView
    {
        [ColumnAttribute]
        public int IdEmpresa { get; set; }
        [ColumnAttribute]
        public string SiglaDoEstado { get; set; }
    }

    /// <summary>
    /// Uses fully qualified attribute and type names, which map exactly like the short forms used
    /// elsewhere in this file.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_moeda")]
    public class ViewMoeda
    {
        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public int Id { get; set; }
        /// <summary>
        /// Mapped as an ordinary column. Unlike FolhaDePagamentoView.TimeStamp, it is not flagged
        /// IsVersion, so LINQ to SQL does not treat it as a row version.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public global::System.Byte[] TimeStamp { get; set; }
        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public string Nome { get; set; }
        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public string Simbolo { get; set; }
        /// <summary>
        /// The quotation dates and values are nullable and stay null when the view returns NULL for
        /// them.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public global::System.Nullable<global::System.DateTime> DataDaPrimeiraCotacao { get; set; }
        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public global::System.Nullable<global::System.DateTime> DataDaUltimaCotacao { get; set; }
        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public global::System.Nullable<global::System.Decimal> ValorDaUltimaCotacaoCompra { get; set; }
        [global::System.Data.Linq.Mapping.ColumnAttribute]
        public global::System.Nullable<global::System.Decimal> ValorDaUltimaCotacaoVenda { get; set; }
    }

    /// <summary>
    /// IdVinculo is read together with the TipoDeVinculo text. This class does not interpret the
    /// pairing.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="view_Pesagem")]
    public class ViewPesagem
    {
        [ColumnAttribute]
        public int IdPesagem { get; set; }
        [ColumnAttribute]
        public string TipoDeVinculo { get; set; }
        [ColumnAttribute]
        public int IdVinculo { get; set; }
        [ColumnAttribute]
        public string NumeroDoDocumento { get; set; }
    }

    /// <summary>
    /// Unlike the other views, this one raises INotifyPropertyChanged events, so UI bindings or
    /// other listeners can react when a property receives a different value.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "view_FolhaDePagamento")]
	public class FolhaDePagamentoView : global::System.ComponentModel.INotifyPropertyChanged
    {

		/// <summary>
		/// Each backing field holds the value of the mapped property of the same name. No
		/// ColumnAttribute here sets Storage, so LINQ to SQL assigns through the public setters and
		/// every setter runs while a row is loaded.
		/// </summary>
		private int _Id;

		private global::System.Byte[] _TimeStamp;

		private int _IdEmpresa;

		private int _IdCentroDeCusto;

		private global::System.Nullable<int> _IdUnidadeDeNegocio;

		private int _IdAnoAgricola;

		private global::System.DateTime _DataDeReferencia;

		private global::System.DateTime _DataDeLancamento;

		private string _Historico;

		private string _NomeDaEmpresa;

		private string _NomeDoAnoAgricola;

		private string _NomeDoCentroDeCusto;

		private bool _ContemProventos;

		private decimal _ValorLiquidoSalarioMensal;

		private decimal _ValorLiquidoDecimoTerceiro;

		private decimal _ValorLiquidoFerias;

		private decimal _ValorLiquidoProLabore;

		private decimal _ValorLiquidoAutonomos;

		private decimal _ValorLiquidoAdiantamentoSalario;

		private decimal _ValorLiquidoAdiantamentoFerias;

		private decimal _ValorLiquidoAdiantamentoDecimoTerceiro;

		private decimal _ValorLiquidoRescisao;

		private decimal _ValorTotalLiquido;

		private string _MatriculaCEI;

		private global::System.Nullable<int> _IdFuncionario;

		private string _NomeDoFuncionario;
		
		/// <summary>
		/// When the row is loaded, a setter raises the event only if the column differs from the
		/// field's default. For example, an Id of 0 read from the view raises nothing, while 7
		/// raises "Id".
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				// The inequality guard keeps PropertyChanged quiet when the same value is assigned
				// again. Setting Id to 5 when it already holds 5 stores nothing and raises
				// nothing.
				if ((this._Id != value))
				{
					this._Id = value;
					// Raised after the field is stored, so handlers that read Id see the new
					// value.
					this.OnPropertyChanged("Id");
				}
			}
		}
		
		/// <summary>
		/// IsVersion marks this as the row-version column, which LINQ to SQL uses for optimistic
		/// concurrency checks.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(IsVersion=true)]
		public global::System.Byte[] TimeStamp
		{
			get
			{
				return this._TimeStamp;
			}
			set
			{
				// There is no equality check here. Arrays compare by reference, so every
				// assignment, even of an array with identical bytes, raises PropertyChanged.
				this._TimeStamp = value;
				this.OnPropertyChanged("TimeStamp");
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public int IdEmpresa
		{
			get
			{
				return this._IdEmpresa;
			}
			set
			{
				if ((this._IdEmpresa != value))
				{
					this._IdEmpresa = value;
					this.OnPropertyChanged("IdEmpresa");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public int IdCentroDeCusto
		{
			get
			{
				return this._IdCentroDeCusto;
			}
			set
			{
				if ((this._IdCentroDeCusto != value))
				{
					this._IdCentroDeCusto = value;
					this.OnPropertyChanged("IdCentroDeCusto");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public global::System.Nullable<int> IdUnidadeDeNegocio
		{
			get
			{
				return this._IdUnidadeDeNegocio;
			}
			set
			{
				// Nullable<int> inequality is lifted: going from null to 3 raises the event, while
				// null to null or 3 to 3 does not.
				if ((this._IdUnidadeDeNegocio != value))
				{
					this._IdUnidadeDeNegocio = value;
					this.OnPropertyChanged("IdUnidadeDeNegocio");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public int IdAnoAgricola
		{
			get
			{
				return this._IdAnoAgricola;
			}
			set
			{
				if ((this._IdAnoAgricola != value))
				{
					this._IdAnoAgricola = value;
					this.OnPropertyChanged("IdAnoAgricola");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public global::System.DateTime DataDeReferencia
		{
			get
			{
				return this._DataDeReferencia;
			}
			set
			{
				// DateTime inequality compares ticks only. Assigning a value that differs from the
				// stored one only in its Kind raises no event and keeps the old Kind.
				if ((this._DataDeReferencia != value))
				{
					this._DataDeReferencia = value;
					this.OnPropertyChanged("DataDeReferencia");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public global::System.DateTime DataDeLancamento
		{
			get
			{
				return this._DataDeLancamento;
			}
			set
			{
				if ((this._DataDeLancamento != value))
				{
					this._DataDeLancamento = value;
					this.OnPropertyChanged("DataDeLancamento");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public string Historico
		{
			get
			{
				return this._Historico;
			}
			set
			{
				// String != compares contents, not references. Assigning an equal string built
				// elsewhere raises nothing, while going from null to an empty string does raise.
				if ((this._Historico != value))
				{
					this._Historico = value;
					this.OnPropertyChanged("Historico");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public string NomeDaEmpresa
		{
			get
			{
				return this._NomeDaEmpresa;
			}
			set
			{
				if ((this._NomeDaEmpresa != value))
				{
					this._NomeDaEmpresa = value;
					this.OnPropertyChanged("NomeDaEmpresa");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public string NomeDoAnoAgricola
		{
			get
			{
				return this._NomeDoAnoAgricola;
			}
			set
			{
				if ((this._NomeDoAnoAgricola != value))
				{
					this._NomeDoAnoAgricola = value;
					this.OnPropertyChanged("NomeDoAnoAgricola");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public string NomeDoCentroDeCusto
		{
			get
			{
				return this._NomeDoCentroDeCusto;
			}
			set
			{
				if ((this._NomeDoCentroDeCusto != value))
				{
					this._NomeDoCentroDeCusto = value;
					this.OnPropertyChanged("NomeDoCentroDeCusto");
				}
			}
		}
		
		/// <summary>
		/// DbType tells LINQ to SQL that the database column is smallint, even though the member is
		/// exposed as bool.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="smallint")]
		public bool ContemProventos
		{
			get
			{
				return this._ContemProventos;
			}
			set
			{
				if ((this._ContemProventos != value))
				{
					this._ContemProventos = value;
					this.OnPropertyChanged("ContemProventos");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorLiquidoSalarioMensal
		{
			get
			{
				return this._ValorLiquidoSalarioMensal;
			}
			set
			{
				// Decimal equality ignores scale. Replacing 10.0m with 10.00m raises nothing, and
				// the field keeps 10.0m.
				if ((this._ValorLiquidoSalarioMensal != value))
				{
					this._ValorLiquidoSalarioMensal = value;
					this.OnPropertyChanged("ValorLiquidoSalarioMensal");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorLiquidoDecimoTerceiro
		{
			get
			{
				return this._ValorLiquidoDecimoTerceiro;
			}
			set
			{
				if ((this._ValorLiquidoDecimoTerceiro != value))
				{
					this._ValorLiquidoDecimoTerceiro = value;
					this.OnPropertyChanged("ValorLiquidoDecimoTerceiro");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorLiquidoFerias
		{
			get
			{
				return this._ValorLiquidoFerias;
			}
			set
			{
				if ((this._ValorLiquidoFerias != value))
				{
					this._ValorLiquidoFerias = value;
					this.OnPropertyChanged("ValorLiquidoFerias");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorLiquidoProLabore
		{
			get
			{
				return this._ValorLiquidoProLabore;
			}
			set
			{
				if ((this._ValorLiquidoProLabore != value))
				{
					this._ValorLiquidoProLabore = value;
					this.OnPropertyChanged("ValorLiquidoProLabore");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorLiquidoAutonomos
		{
			get
			{
				return this._ValorLiquidoAutonomos;
			}
			set
			{
				if ((this._ValorLiquidoAutonomos != value))
				{
					this._ValorLiquidoAutonomos = value;
					this.OnPropertyChanged("ValorLiquidoAutonomos");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorLiquidoAdiantamentoSalario
		{
			get
			{
				return this._ValorLiquidoAdiantamentoSalario;
			}
			set
			{
				if ((this._ValorLiquidoAdiantamentoSalario != value))
				{
					this._ValorLiquidoAdiantamentoSalario = value;
					this.OnPropertyChanged("ValorLiquidoAdiantamentoSalario");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorLiquidoAdiantamentoFerias
		{
			get
			{
				return this._ValorLiquidoAdiantamentoFerias;
			}
			set
			{
				if ((this._ValorLiquidoAdiantamentoFerias != value))
				{
					this._ValorLiquidoAdiantamentoFerias = value;
					this.OnPropertyChanged("ValorLiquidoAdiantamentoFerias");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorLiquidoAdiantamentoDecimoTerceiro
		{
			get
			{
				return this._ValorLiquidoAdiantamentoDecimoTerceiro;
			}
			set
			{
				if ((this._ValorLiquidoAdiantamentoDecimoTerceiro != value))
				{
					this._ValorLiquidoAdiantamentoDecimoTerceiro = value;
					this.OnPropertyChanged("ValorLiquidoAdiantamentoDecimoTerceiro");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorLiquidoRescisao
		{
			get
			{
				return this._ValorLiquidoRescisao;
			}
			set
			{
				if ((this._ValorLiquidoRescisao != value))
				{
					this._ValorLiquidoRescisao = value;
					this.OnPropertyChanged("ValorLiquidoRescisao");
				}
			}
		}
		
		/// <summary>
		/// ValorTotalLiquido is read from the view like the individual net values above it.
		/// Changing those properties in code does not update this total.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public decimal ValorTotalLiquido
		{
			get
			{
				return this._ValorTotalLiquido;
			}
			set
			{
				if ((this._ValorTotalLiquido != value))
				{
					this._ValorTotalLiquido = value;
					this.OnPropertyChanged("ValorTotalLiquido");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public string MatriculaCEI
		{
			get
			{
				return this._MatriculaCEI;
			}
			set
			{
				if ((this._MatriculaCEI != value))
				{
					this._MatriculaCEI = value;
					this.OnPropertyChanged("MatriculaCEI");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public global::System.Nullable<int> IdFuncionario
		{
			get
			{
				return this._IdFuncionario;
			}
			set
			{
				// Nullable, so rows with no employee id load with null here, and NomeDoFuncionario
				// may also be null since it is a string.
				if ((this._IdFuncionario != value))
				{
					this._IdFuncionario = value;
					this.OnPropertyChanged("IdFuncionario");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public string NomeDoFuncionario
		{
			get
			{
				return this._NomeDoFuncionario;
			}
			set
			{
				if ((this._NomeDoFuncionario != value))
				{
					this._NomeDoFuncionario = value;
					this.OnPropertyChanged("NomeDoFuncionario");
				}
			}
		}
		
		/// <summary>
		/// Stays null until a listener subscribes. OnPropertyChanged checks for that before
		/// raising.
		/// </summary>
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Virtual, so a subclass can intercept every change notification that the setters above
		/// send.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied first, so a listener that unsubscribes on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if(handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
		}
}
