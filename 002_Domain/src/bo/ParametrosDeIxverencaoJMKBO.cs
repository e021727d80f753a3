/*
 * Holds settings for a periodic reading and notification process, plus a list of source database
 * connections (server, port, database, user, password, and account ids). Each setter compares the
 * new value with its field and returns early when they are equal, so OnPropertyChanged fires only
 * on real changes. Properties are serialized under short data-contract names, and the loaded
 * navigation objects are left out of the contract. The outer Valida checks the settings'
 * cross-field rules and Origem.Valida checks one connection; both gather every failing rule and
 * throw a single Exception at the end. Origem.Copia and Clona duplicate a connection field by
 * field, so it can be edited apart from the original.
 */
using Domain.entity;
using Domain.service;
using System;
using System.Collections.Generic;
using System.Text;


namespace Domain.bo
{
	/// <summary>
	/// The contract name DC038 and the single-letter member names below define the serialized
	/// shape. Renaming a C# property leaves that shape unchanged, but changing a Name no longer
	/// matches data already serialized under the old one.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Name = "DC038")]
	public class ParametrosDeIxverencaoJMKBO : BusinessObjectBase
	{
		/// <summary>
		/// Nullable ids; Valida treats null and 0 the same way, as not informed.
		/// </summary>
		private Int32? idItemDeEstoquePecas;
		private Int32? idItemDeEstoqueServicos;
		private Boolean leituraAtiva;
		/// <summary>
		/// Valida checks this interval only while LeituraAtiva is on; no unit is defined in this
		/// class.
		/// </summary>
		private Int32 intervaloEntreLeituras;
		private Boolean notificacaoAtiva;
		private Int32? idContaDeEmail;
		/// <summary>
		/// The recipients are held as one string and passed whole to ValidadorDeEmail.Valida.
		/// </summary>
		private String emailsANotificar;
		private Boolean retornoFornecedoresAtivo;
		private Int32 intervaloEntreRetornosFornecedores;
		private Boolean retornoClientesAtivo;
		private Int32 intervaloEntreRetornosClientes;
		/// <summary>
		/// Nothing in this class creates the list, so it stays null until something assigns it.
		/// </summary>
		private List<Origem> origens;
		/// <summary>
		/// Loaded objects behind the Id fields. They are marked IgnoreDataMember below, so they are
		/// not serialized, and setting one does not update its Id, nor the other way round.
		/// </summary>
		private ItemDeEstoqueBO itemDeEstoquePecas;
		private ItemDeEstoqueBO itemDeEstoqueServicos;
		private ContaDeEmail contaDeEmail;

		[System.Runtime.Serialization.DataMemberAttribute(Name = "A")]
		public Int32? IdItemDeEstoquePecas
		{
			get
			{
				return this.idItemDeEstoquePecas;
			}
			set
			{
				// Lifted comparison on Int32?: null equals null and never equals a number, so a
				// change from null to 0 still raises the event.
				if (this.idItemDeEstoquePecas == value)
				{
					return;
				}
				this.idItemDeEstoquePecas = value;
				// The string passed is the property's own name; keep the two in step when
				// renaming.
				this.OnPropertyChanged("IdItemDeEstoquePecas");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "B")]
		public Int32? IdItemDeEstoqueServicos
		{
			get
			{
				return this.idItemDeEstoqueServicos;
			}
			set
			{
				if (this.idItemDeEstoqueServicos == value)
				{
					return;
				}
				this.idItemDeEstoqueServicos = value;
				this.OnPropertyChanged("IdItemDeEstoqueServicos");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "C")]
		public Boolean LeituraAtiva
		{
			get
			{
				return this.leituraAtiva;
			}
			set
			{
				if (this.leituraAtiva == value)
				{
					return;
				}
				this.leituraAtiva = value;
				this.OnPropertyChanged("LeituraAtiva");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "D")]
		public Int32 IntervaloEntreLeituras
		{
			get
			{
				return this.intervaloEntreLeituras;
			}
			set
			{
				if (this.intervaloEntreLeituras == value)
				{
					return;
				}
				this.intervaloEntreLeituras = value;
				this.OnPropertyChanged("IntervaloEntreLeituras");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "E")]
		public Boolean NotificacaoAtiva
		{
			get
			{
				return this.notificacaoAtiva;
			}
			set
			{
				if (this.notificacaoAtiva == value)
				{
					return;
				}
				this.notificacaoAtiva = value;
				this.OnPropertyChanged("NotificacaoAtiva");
			}
		}


		[System.Runtime.Serialization.DataMemberAttribute(Name = "F")]
		public Int32? IdContaDeEmail
		{
			get
			{
				return this.idContaDeEmail;
			}
			set
			{
				if (this.idContaDeEmail == value)
				{
					return;
				}
				this.idContaDeEmail = value;
				this.OnPropertyChanged("IdContaDeEmail");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "G")]
		public String EmailsANotificar
		{
			get
			{
				return this.emailsANotificar;
			}
			set
			{
				// String == compares contents, so assigning an equal but distinct string raises
				// nothing.
				if (this.emailsANotificar == value)
				{
					return;
				}
				this.emailsANotificar = value;
				this.OnPropertyChanged("EmailsANotificar");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "H")]
		public Boolean RetornoFornecedoresAtivo
		{
			get
			{
				return this.retornoFornecedoresAtivo;
			}
			set
			{
				if (this.retornoFornecedoresAtivo == value)
				{
					return;
				}
				this.retornoFornecedoresAtivo = value;
				this.OnPropertyChanged("RetornoFornecedoresAtivo");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "I")]
		public Int32 IntervaloEntreRetornosFornecedores
		{
			get
			{
				return this.intervaloEntreRetornosFornecedores;
			}
			set
			{
				if (this.intervaloEntreRetornosFornecedores == value)
				{
					return;
				}
				this.intervaloEntreRetornosFornecedores = value;
				this.OnPropertyChanged("IntervaloEntreRetornosFornecedores");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "J")]
		public Boolean RetornoClientesAtivo
		{
			get
			{
				return this.retornoClientesAtivo;
			}
			set
			{
				if (this.retornoClientesAtivo == value)
				{
					return;
				}
				this.retornoClientesAtivo = value;
				this.OnPropertyChanged("RetornoClientesAtivo");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "K")]
		public Int32 IntervaloEntreRetornosClientes
		{
			get
			{
				return this.intervaloEntreRetornosClientes;
			}
			set
			{
				if (this.intervaloEntreRetornosClientes == value)
				{
					return;
				}
				this.intervaloEntreRetornosClientes = value;
				this.OnPropertyChanged("IntervaloEntreRetornosClientes");
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute(Name = "L")]
		public List<Origem> Origens
		{
			get
			{
				return this.origens;
			}
			set
			{
				// List<T> has no == overload, so this is a reference check. A new list with the
				// same items still raises Origens, while adding to the current list raises
				// nothing.
				if (this.origens == value)
				{
					return;
				}
				this.origens = value;
				this.OnPropertyChanged("Origens");
			}
		}

		/// <summary>
		/// Excluded from the contract: after deserialization this is null, and only
		/// IdItemDeEstoquePecas is carried over.
		/// </summary>
		[System.Runtime.Serialization.IgnoreDataMember()]
		public ItemDeEstoqueBO ItemDeEstoquePecas
		{
			get
			{
				return this.itemDeEstoquePecas;
			}
			set
			{
				// The object casts force a reference comparison even if ItemDeEstoqueBO defines
				// its own ==.
				if ((object)this.itemDeEstoquePecas == (object)value)
				{
					return;
				}
				this.itemDeEstoquePecas = value;
				this.OnPropertyChanged("ItemDeEstoquePecas");
			}
		}

		[System.Runtime.Serialization.IgnoreDataMember()]
		public ItemDeEstoqueBO ItemDeEstoqueServicos
		{
			get
			{
				return this.itemDeEstoqueServicos;
			}
			set
			{
				if ((object)this.itemDeEstoqueServicos == (object)value)
				{
					return;
				}
				this.itemDeEstoqueServicos = value;
				this.OnPropertyChanged("ItemDeEstoqueServicos");
			}
		}

		/// <summary>
		/// Uses the same reference comparison as the stock items. Valida checks IdContaDeEmail, not
		/// this object.
		/// </summary>
		[System.Runtime.Serialization.IgnoreDataMember()]
		public ContaDeEmail ContaDeEmail
		{
			get
			{
				return this.contaDeEmail;
			}
			set
			{
				if ((object)this.contaDeEmail == (object)value)
				{
					return;
				}
				this.contaDeEmail = value;
				this.OnPropertyChanged("ContaDeEmail");
			}
		}

		/// <summary>
		/// Runs every rule, adds one line per failure, and throws a plain Exception whose message
		/// is all those lines; it returns normally when none fail. Example: peças id 0, serviços id
		/// 5, and LeituraAtiva true with interval 0 give a two-line message.
		/// </summary>
		public void Valida()
		{
			StringBuilder sb = new StringBuilder();
			if (this.IdItemDeEstoquePecas == null || this.IdItemDeEstoquePecas == 0)
			{
				sb.AppendLine("Item de estoque para compras de peças não informado!");
			}

			if (this.IdItemDeEstoqueServicos == null || this.IdItemDeEstoqueServicos == 0)
			{
				sb.AppendLine("Item de estoque para compras de serviços não informado!");
			}

			// Interval rules apply only while their flag is on; with LeituraAtiva false, any
			// interval passes, even a negative one.
			if (this.LeituraAtiva == true && this.IntervaloEntreLeituras <= 0)
			{
				sb.AppendLine("Intervalo entre leituras inválido!");
			}

			if (this.RetornoFornecedoresAtivo == true && this.IntervaloEntreRetornosFornecedores <= 0)
			{
				sb.AppendLine("Intervalo entre retornos de faturamentos/pagamentos de fornecedores inválido!");
			}

			// The || short-circuit reads IdContaDeEmail.Value only after the null test has failed,
			// so it cannot throw here.
			if (this.NotificacaoAtiva == true && (this.IdContaDeEmail == null || this.IdContaDeEmail.Value == 0))
			{
				sb.AppendLine("Conta de e-mail não informada!");
			}

			// This check and the next exclude each other. An empty or null string gets the
			// no-recipients line and skips the format call; a non-empty one goes to
			// ValidadorDeEmail.Valida.
			if (this.NotificacaoAtiva == true && String.IsNullOrEmpty(this.EmailsANotificar) == true)
			{
				sb.AppendLine("Nenhum e-mail a notificar foi informado!");
			}

			if (this.NotificacaoAtiva == true && String.IsNullOrEmpty(this.EmailsANotificar) == false && ValidadorDeEmail.Valida(EmailsANotificar) == false)
			{
				sb.AppendLine("Há um ou mais e-mails a notificar fora do formato padrão!");
			}

			// Each appended line adds characters, so any failure makes the length positive.
			if (sb.Length > 0)
			{
				throw new Exception(sb.ToString());
			}
		}

		/// <summary>
		/// One source connection, plus the account, cost-centre and business-unit ids used with it.
		/// Contract DC039 has its own member names, so reusing the letters A onward does not clash
		/// with the outer class.
		/// </summary>
		[System.Runtime.Serialization.DataContractAttribute(Name = "DC039")]
		public class Origem : BusinessObjectBase
		{
			private Int32 id;
			private Int32 idCliente;
			private String nomeDoServidor;
			private Int32 porta;
			private String nomeDoBancoDeDados;
			private String nomeDoUsuario;
			/// <summary>
			/// Serialized as member G with the other fields; Valida only requires it to be
			/// non-empty.
			/// </summary>
			private String senha;
			private Int32 diasVencimentoFaturas;
			private String metodoDeCalculoVencimentoFaturas;
			private Int32? idContaDebito;
			private Int32? idContaCreditoFornecedores;
			private Int32? idContaCreditoRebates;
			private Int32? idCentroDeCustos;
			private Int32? idUnidadeDeNegocio;
			private Int32? idContaDebitoValorNaoReembolsavel;
			private Int32? idCentroDeCustoValorNaoReembolsavel;
			/// <summary>
			/// These counts are excluded from the contract. Copia still carries them, so a clone
			/// keeps them, while a deserialized instance starts at 0.
			/// </summary>
			private Int32 numeroDeOrdensDeServico;
			private Int32 numeroDeOrcamentos;
			private Int32 numeroDeTaxasAdm;
			private ClienteFornecedorBO cliente;

			[System.Runtime.Serialization.DataMemberAttribute(Name = "A")]
			public Int32 Id
			{
				get
				{
					return this.id;
				}
				set
				{
					if (this.id == value)
					{
						return;
					}
					this.id = value;
					this.OnPropertyChanged("Id");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "B")]
			public Int32 IdCliente
			{
				get
				{
					return this.idCliente;
				}
				set
				{
					if (this.idCliente == value)
					{
						return;
					}
					this.idCliente = value;
					this.OnPropertyChanged("IdCliente");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "C")]
			public String NomeDoServidor
			{
				get
				{
					return this.nomeDoServidor;
				}
				set
				{
					if (this.nomeDoServidor == value)
					{
						return;
					}
					this.nomeDoServidor = value;
					this.OnPropertyChanged("NomeDoServidor");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "D")]
			public Int32 Porta
			{
				get
				{
					return this.porta;
				}
				set
				{
					if (this.porta == value)
					{
						return;
					}
					this.porta = value;
					this.OnPropertyChanged("Porta");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "E")]
			public String NomeDoBancoDeDados
			{
				get
				{
					return this.nomeDoBancoDeDados;
				}
				set
				{
					if (this.nomeDoBancoDeDados == value)
					{
						return;
					}
					this.nomeDoBancoDeDados = value;
					this.OnPropertyChanged("NomeDoBancoDeDados");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "F")]
			public String NomeDoUsuario
			{
				get
				{
					return this.nomeDoUsuario;
				}
				set
				{
					if (this.nomeDoUsuario == value)
					{
						return;
					}
					this.nomeDoUsuario = value;
					this.OnPropertyChanged("NomeDoUsuario");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "G")]
			public String Senha
			{
				get
				{
					return this.senha;
				}
				set
				{
					if (this.senha == value)
					{
						return;
					}
					this.senha = value;
					this.OnPropertyChanged("Senha");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "H")]
			public Int32 DiasVencimentoFaturas
			{
				get
				{
					return this.diasVencimentoFaturas;
				}
				set
				{
					if (this.diasVencimentoFaturas == value)
					{
						return;
					}
					this.diasVencimentoFaturas = value;
					this.OnPropertyChanged("DiasVencimentoFaturas");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "I")]
			public String MetodoDeCalculoVencimentoFaturas
			{
				get
				{
					return this.metodoDeCalculoVencimentoFaturas;
				}
				set
				{
					if (this.metodoDeCalculoVencimentoFaturas == value)
					{
						return;
					}
					this.metodoDeCalculoVencimentoFaturas = value;
					this.OnPropertyChanged("MetodoDeCalculoVencimentoFaturas");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "J")]
			public Int32? IdContaDebito
			{
				get
				{
					return this.idContaDebito;
				}
				set
				{
					if (this.idContaDebito == value)
					{
						return;
					}
					this.idContaDebito = value;
					this.OnPropertyChanged("IdContaDebito");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "K")]
			public Int32? IdContaCreditoFornecedores
			{
				get
				{
					return this.idContaCreditoFornecedores;
				}
				set
				{
					if (this.idContaCreditoFornecedores == value)
					{
						return;
					}
					this.idContaCreditoFornecedores = value;
					this.OnPropertyChanged("IdContaCreditoFornecedores");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "L")]
			public Int32? IdContaCreditoRebates
			{
				get
				{
					return this.idContaCreditoRebates;
				}
				set
				{
					if (this.idContaCreditoRebates == value)
					{
						return;
					}
					this.idContaCreditoRebates = value;
					this.OnPropertyChanged("IdContaCreditoRebates");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "M")]
			public Int32? IdCentroDeCustos
			{
				get
				{
					return this.idCentroDeCustos;
				}
				set
				{
					if (this.idCentroDeCustos == value)
					{
						return;
					}
					this.idCentroDeCustos = value;
					this.OnPropertyChanged("IdCentroDeCustos");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "N")]
			public Int32? IdUnidadeDeNegocio
			{
				get
				{
					return this.idUnidadeDeNegocio;
				}
				set
				{
					if (this.idUnidadeDeNegocio == value)
					{
						return;
					}
					this.idUnidadeDeNegocio = value;
					this.OnPropertyChanged("IdUnidadeDeNegocio");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "O")]
			public Int32? IdContaDebitoValorNaoReembolsavel
			{
				get
				{
					return this.idContaDebitoValorNaoReembolsavel;
				}
				set
				{
					if (this.idContaDebitoValorNaoReembolsavel == value)
					{
						return;
					}
					this.idContaDebitoValorNaoReembolsavel = value;
					this.OnPropertyChanged("IdContaDebitoValorNaoReembolsavel");
				}
			}

			[System.Runtime.Serialization.DataMemberAttribute(Name = "P")]
			public Int32? IdCentroDeCustoValorNaoReembolsavel
			{
				get
				{
					return this.idCentroDeCustoValorNaoReembolsavel;
				}
				set
				{
					if (this.idCentroDeCustoValorNaoReembolsavel == value)
					{
						return;
					}
					this.idCentroDeCustoValorNaoReembolsavel = value;
					this.OnPropertyChanged("IdCentroDeCustoValorNaoReembolsavel");
				}
			}

			[System.Runtime.Serialization.IgnoreDataMember()]
			public Int32 NumeroDeOrdensDeServico
			{
				get
				{
					return this.numeroDeOrdensDeServico;
				}
				set
				{
					if (this.numeroDeOrdensDeServico == value)
					{
						return;
					}
					this.numeroDeOrdensDeServico = value;
					this.OnPropertyChanged("NumeroDeOrdensDeServico");
				}
			}

			[System.Runtime.Serialization.IgnoreDataMember()]
			public Int32 NumeroDeOrcamentos
			{
				get
				{
					return this.numeroDeOrcamentos;
				}
				set
				{
					if (this.numeroDeOrcamentos == value)
					{
						return;
					}
					this.numeroDeOrcamentos = value;
					this.OnPropertyChanged("NumeroDeOrcamentos");
				}
			}

			[System.Runtime.Serialization.IgnoreDataMember()]
			public Int32 NumeroDeTaxasAdm
			{
				get
				{
					return this.numeroDeTaxasAdm;
				}
				set
				{
					if (this.numeroDeTaxasAdm == value)
					{
						return;
					}
					this.numeroDeTaxasAdm = value;
					this.OnPropertyChanged("NumeroDeTaxasAdm");
				}
			}

			/// <summary>
			/// Not serialized. Valida checks IdCliente, not this object, so a connection can pass
			/// with Cliente null.
			/// </summary>
			[System.Runtime.Serialization.IgnoreDataMember()]
			public ClienteFornecedorBO Cliente
			{
				get
				{
					return this.cliente;
				}
				set
				{
					if ((object)this.cliente == (object)value)
					{
						return;
					}
					this.cliente = value;
					this.OnPropertyChanged("Cliente");
				}
			}


			/// <summary>
			/// Assigns every property of origem to destino through the setters, so destino raises
			/// OnPropertyChanged for each value that differs, in the order below. Both arguments
			/// must be non-null, or the first access throws NullReferenceException. Cliente is
			/// assigned by reference, so both objects then share one ClienteFornecedorBO, while the
			/// ints and strings are independent afterwards.
			/// </summary>
			public static void Copia(Origem origem, Origem destino)
			{
				destino.Cliente = origem.Cliente;
				destino.Id = origem.Id;
				destino.IdCliente = origem.IdCliente;
				destino.NomeDoBancoDeDados = origem.NomeDoBancoDeDados;
				destino.NomeDoServidor = origem.NomeDoServidor;
				destino.NomeDoUsuario = origem.NomeDoUsuario;
				destino.Porta = origem.Porta;
				destino.Senha = origem.Senha;
				destino.NumeroDeOrcamentos = origem.NumeroDeOrcamentos;
				destino.NumeroDeOrdensDeServico = origem.NumeroDeOrdensDeServico;
				destino.NumeroDeTaxasAdm = origem.NumeroDeTaxasAdm;
				destino.DiasVencimentoFaturas = origem.DiasVencimentoFaturas;
				destino.MetodoDeCalculoVencimentoFaturas = origem.MetodoDeCalculoVencimentoFaturas;
				destino.IdCentroDeCustos = origem.IdCentroDeCustos;
				destino.IdContaCreditoFornecedores = origem.IdContaCreditoFornecedores;
				destino.IdContaCreditoRebates = origem.IdContaCreditoRebates;
				destino.IdContaDebito = origem.IdContaDebito;
				destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
				destino.IdContaDebitoValorNaoReembolsavel = origem.IdContaDebitoValorNaoReembolsavel;
				destino.IdCentroDeCustoValorNaoReembolsavel = origem.IdCentroDeCustoValorNaoReembolsavel;
			}

			/// <summary>
			/// Builds a new Origem and fills it through Copia. Edits to the clone's own fields
			/// leave this instance unchanged, and Copia(clone, this) writes them back. Both still
			/// share the same Cliente object.
			/// </summary>
			public Origem Clona()
			{
				Origem clone = new Origem();
				Copia(this, clone);
				return clone;
			}

			/// <summary>
			/// The two flags let the caller decide whether cost centre and business unit are
			/// required; the debit, supplier-credit and rebate accounts are always required. Like
			/// the outer Valida, it gathers every failure and throws once.
			/// </summary>
			public void Valida(Boolean exigeCentroDeCustos, Boolean exigeUnidadeDeNegocio)
			{
				StringBuilder sb = new StringBuilder();
				// Only 0 counts as missing here; IdCliente is not nullable.
				if (this.IdCliente == 0)
				{
					sb.AppendLine("Cliente não informado!");
				}

				if (String.IsNullOrEmpty(this.NomeDoServidor) == true)
				{
					sb.AppendLine("Endereço do servidor não informado!");
				}

				// Accepts 1 through 65536 inclusive: 0 and 65537 fail, while 1 and 65536 pass.
				if (this.Porta <= 0 || this.Porta > 65536)
				{
					sb.AppendLine("Porta fora da faixa permitida (1 a 65536");
				}

				if (String.IsNullOrEmpty(this.NomeDoBancoDeDados) == true)
				{
					sb.AppendLine("Nome do banco de dados não informado!");
				}

				if (String.IsNullOrEmpty(this.NomeDoUsuario) == true)
				{
					sb.AppendLine("Nome do usuário não informado!");
				}
				if (String.IsNullOrEmpty(this.Senha) == true)
				{
					sb.AppendLine("Senha não informada!");
				}

				// Zero reports as not informed and values above 90 as over the limit. A negative
				// count triggers neither line, and 90 itself passes.
				if (this.DiasVencimentoFaturas == 0)
				{
					sb.AppendLine("Dias após emissão para vencimento das faturas não informado!");
				}

                if (this.DiasVencimentoFaturas > 90)
                {
                    sb.AppendLine("Dias após emissão para vencimento das faturas acima do limite máximo de 90!");
                }

                if (String.IsNullOrEmpty(this.MetodoDeCalculoVencimentoFaturas) == true)
				{
					sb.AppendLine("Método a considerar para o cálculo do vencimento das faturas não informado!");
				}
				// Nullable ids count as missing when null or 0, as in the outer Valida.
				if (this.IdContaDebito == null || this.IdContaDebito == 0)
				{
					sb.AppendLine("Conta débito não informada!");
				}

				if (exigeCentroDeCustos == true && (this.IdCentroDeCustos == null || this.IdCentroDeCustos == 0))
				{
					sb.AppendLine("Centro de custos não informado!");
				}

				if (this.IdContaCreditoFornecedores == null || this.IdContaCreditoFornecedores == 0)
				{
					sb.AppendLine("Conta crédito fornecedores não informada!");
				}

				if (this.IdContaCreditoRebates == null || this.IdContaCreditoRebates == 0)
				{
					sb.AppendLine("Conta crédito rebates não informada!");
				}

				if (exigeUnidadeDeNegocio == true && (this.IdUnidadeDeNegocio == null || this.IdUnidadeDeNegocio == 0))
				{
					sb.AppendLine("Unidade de negócio não informada!");
				}

				if (sb.Length > 0)
				{
					throw new Exception(sb.ToString());
				}

			}
		}
	}
}
