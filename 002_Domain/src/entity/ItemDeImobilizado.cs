/*
 * Maps a wide record to a LINQ to SQL table, with one Column-attributed property per field, a
 * database-generated key and a version column. Each setter except TimeStamp compares the incoming
 * value with the stored one, using the comparison that suits its type, and returns early on a
 * match. Otherwise it stores the value and calls OnPropertyChanged with the property name.
 * Nullable properties map columns that may hold no value, and the two bool flags are stored as int
 * columns rather than the default bit.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
	[Table]
	public class ItemDeImobilizado : BasicEntity {
		private int id;
		private byte[] timeStamp;
		private int? idItemPrincipal;
		private int idEmpresa;
		private int idCategoria;
		private string codigo;
		private string codigoDeFrota;
		private string descricao;
		private string marca;
		private string modelo;
		private string numeroDeSerie;
		private string chassi;
		private int anoDeFabricacao;
		private DateTime dataDeAquisicao;
		private DateTime? dataDaReforma;
		private int idContaContabil;
		private int idUnidadeDeMedida;
		private decimal quantidade;
		private string localizacao;
		private int? idUnidadeDeNegocio;
		private int? idFazenda;
		private decimal valorDeAquisicao;
		private decimal valorAtual;
		private bool ativo;
		private string observacoes;
		private bool consomeCombustivel;
		private string unidadeDeTrabalho;
		private string tipoDeUso;
		private int? potencia;
		private string capacidade;
		private string cor;
		private string placa;
		private string renavam;
		private string adquirido;
		private string cpfCnpj;
		private decimal? valorDeMercado;
		private string frequenciaDeDepreciacao;
		private int? vidaUtil;
		private decimal? taxaDeValorResidual;
		private int? idContaContabilDepreciacao;
		private int? idCentroDeCustoDepreciacao;

		/// <summary>
		/// Stays at zero on a new object until insert; the database then generates the key and LINQ
		/// to SQL writes it back here.
		/// </summary>
		[Column(IsPrimaryKey = true, IsDbGenerated = true)]
		public override int Id {
			get { return id; }
			set {
				if (id == value)
					return;
				id = value;
				OnPropertyChanged("Id");
			}
		}

		/// <summary>
		/// LINQ to SQL uses this version column to detect concurrent updates. The setter skips any
		/// equality check, so it notifies on every assignment.
		/// </summary>
		[Column(IsVersion = true)]
		public override byte[] TimeStamp {
			get { return timeStamp; }
			set {
				timeStamp = value;
				OnPropertyChanged("TimeStamp");
			}
		}

		/// <summary>
		/// Nullable.Equals treats two nulls as equal and null as different from 0, so clearing a
		/// value of 0 to null raises a notification.
		/// </summary>
		[Column]
		public int? IdItemPrincipal {
			get { return idItemPrincipal; }
			set {
				if (Nullable.Equals(idItemPrincipal, value))
					return;
				idItemPrincipal = value;
				OnPropertyChanged("IdItemPrincipal");
			}
		}

		[Column]
		public int IdEmpresa {
			get { return idEmpresa; }
			set {
				if (idEmpresa == value)
					return;
				idEmpresa = value;
				OnPropertyChanged("IdEmpresa");
			}
		}

		[Column]
		public int IdCategoria {
			get { return idCategoria; }
			set {
				if (idCategoria == value)
					return;
				idCategoria = value;
				OnPropertyChanged("IdCategoria");
			}
		}

		/// <summary>
		/// The ordinal comparison is case-sensitive and ignores culture: changing "abc" to "ABC"
		/// stores the new value and notifies, while setting null over null returns early. Every
		/// string property below follows the same rule.
		/// </summary>
		[Column]
		public string Codigo {
			get { return codigo; }
			set {
				if (String.Equals(codigo, value, StringComparison.Ordinal))
					return;
				codigo = value;
				OnPropertyChanged("Codigo");
			}
		}

		[Column]
		public string CodigoDeFrota {
			get { return codigoDeFrota; }
			set {
				if (String.Equals(codigoDeFrota, value, StringComparison.Ordinal))
					return;
				codigoDeFrota = value;
				OnPropertyChanged("CodigoDeFrota");
			}
		}

		[Column]
		public string Descricao {
			get { return descricao; }
			set {
				if (String.Equals(descricao, value, StringComparison.Ordinal))
					return;
				descricao = value;
				OnPropertyChanged("Descricao");
			}
		}

		[Column]
		public string Marca {
			get { return marca; }
			set {
				if (String.Equals(marca, value, StringComparison.Ordinal))
					return;
				marca = value;
				OnPropertyChanged("Marca");
			}
		}

		[Column]
		public string Modelo {
			get { return modelo; }
			set {
				if (String.Equals(modelo, value, StringComparison.Ordinal))
					return;
				modelo = value;
				OnPropertyChanged("Modelo");
			}
		}

		[Column]
		public string NumeroDeSerie {
			get { return numeroDeSerie; }
			set {
				if (String.Equals(numeroDeSerie, value, StringComparison.Ordinal))
					return;
				numeroDeSerie = value;
				OnPropertyChanged("NumeroDeSerie");
			}
		}

		[Column]
		public string Chassi {
			get { return chassi; }
			set {
				if (String.Equals(chassi, value, StringComparison.Ordinal))
					return;
				chassi = value;
				OnPropertyChanged("Chassi");
			}
		}

		/// <summary>
		/// A plain int with no range check; any value, negative included, is stored as given.
		/// </summary>
		[Column]
		public int AnoDeFabricacao {
			get { return anoDeFabricacao; }
			set {
				if (anoDeFabricacao == value)
					return;
				anoDeFabricacao = value;
				OnPropertyChanged("AnoDeFabricacao");
			}
		}

		/// <summary>
		/// DateTime.Equals compares ticks only, so a value with the same ticks but another Kind
		/// returns early and the stored Kind is kept. When the value is stored, its Kind is left as
		/// it came in.
		/// </summary>
		[Column]
		public DateTime DataDeAquisicao {
			get { return dataDeAquisicao; }
			set {
				if (DateTime.Equals(dataDeAquisicao, value))
					return;
				dataDeAquisicao = value;
				OnPropertyChanged("DataDeAquisicao");
			}
		}

		/// <summary>
		/// Null means no date is set; assigning null when the field is already null does nothing.
		/// </summary>
		[Column]
		public DateTime? DataDaReforma {
			get { return dataDaReforma; }
			set {
				if (Nullable.Equals(dataDaReforma, value))
					return;
				dataDaReforma = value;
				OnPropertyChanged("DataDaReforma");
			}
		}

		[Column]
		public int IdContaContabil {
			get { return idContaContabil; }
			set {
				if (idContaContabil == value)
					return;
				idContaContabil = value;
				OnPropertyChanged("IdContaContabil");
			}
		}

		[Column]
		public int IdUnidadeDeMedida {
			get { return idUnidadeDeMedida; }
			set {
				if (idUnidadeDeMedida == value)
					return;
				idUnidadeDeMedida = value;
				OnPropertyChanged("IdUnidadeDeMedida");
			}
		}

		/// <summary>
		/// Decimal.Equals compares numeric value, not scale. With 1.0 stored, assigning 1.00
		/// returns early, so the stored value keeps one decimal place and no notification is
		/// raised. ValorDeAquisicao and ValorAtual behave the same way.
		/// </summary>
		[Column]
		public decimal Quantidade {
			get { return quantidade; }
			set {
				if (Decimal.Equals(quantidade, value))
					return;
				quantidade = value;
				OnPropertyChanged("Quantidade");
			}
		}

		[Column]
		public string Localizacao {
			get { return localizacao; }
			set {
				if (String.Equals(localizacao, value, StringComparison.Ordinal))
					return;
				localizacao = value;
				OnPropertyChanged("Localizacao");
			}
		}

		[Column]
		public int? IdUnidadeDeNegocio {
			get { return idUnidadeDeNegocio; }
			set {
				if (Nullable.Equals(idUnidadeDeNegocio, value))
					return;
				idUnidadeDeNegocio = value;
				OnPropertyChanged("IdUnidadeDeNegocio");
			}
		}

		[Column]
		public int? IdFazenda {
			get { return idFazenda; }
			set {
				if (Nullable.Equals(idFazenda, value))
					return;
				idFazenda = value;
				OnPropertyChanged("IdFazenda");
			}
		}

		[Column]
		public decimal ValorDeAquisicao {
			get { return valorDeAquisicao; }
			set {
				if (Decimal.Equals(valorDeAquisicao, value))
					return;
				valorDeAquisicao = value;
				OnPropertyChanged("ValorDeAquisicao");
			}
		}

		/// <summary>
		/// Stored independently of ValorDeAquisicao; nothing here derives one value from the other.
		/// </summary>
		[Column]
		public decimal ValorAtual {
			get { return valorAtual; }
			set {
				if (Decimal.Equals(valorAtual, value))
					return;
				valorAtual = value;
				OnPropertyChanged("ValorAtual");
			}
		}

		/// <summary>
		/// DbType int makes LINQ to SQL store this flag as an integer column, and
		/// ConsomeCombustivel below uses the same mapping.
		/// </summary>
		[Column(DbType = "int")]
		public bool Ativo {
			get { return ativo; }
			set {
				if (ativo == value)
					return;
				ativo = value;
				OnPropertyChanged("Ativo");
			}
		}

		[Column]
		public string Observacoes {
			get { return observacoes; }
			set {
				if (String.Equals(observacoes, value, StringComparison.Ordinal))
					return;
				observacoes = value;
				OnPropertyChanged("Observacoes");
			}
		}

		[Column(DbType = "int")]
		public bool ConsomeCombustivel {
			get { return consomeCombustivel; }
			set {
				if (consomeCombustivel == value)
					return;
				consomeCombustivel = value;
				OnPropertyChanged("ConsomeCombustivel");
			}
		}

		/// <summary>
		/// A free string; no set of accepted values is enforced here, and the same holds for
		/// TipoDeUso and the other text fields.
		/// </summary>
		[Column]
		public string UnidadeDeTrabalho {
			get { return unidadeDeTrabalho; }
			set {
				if (String.Equals(unidadeDeTrabalho, value, StringComparison.Ordinal))
					return;
				unidadeDeTrabalho = value;
				OnPropertyChanged("UnidadeDeTrabalho");
			}
		}

		[Column]
		public string TipoDeUso {
			get { return tipoDeUso; }
			set {
				if (String.Equals(tipoDeUso, value, StringComparison.Ordinal))
					return;
				tipoDeUso = value;
				OnPropertyChanged("TipoDeUso");
			}
		}

		[Column]
		public int? Potencia {
			get { return potencia; }
			set {
				if (Nullable.Equals(potencia, value))
					return;
				potencia = value;
				OnPropertyChanged("Potencia");
			}
		}

		[Column]
		public string Capacidade {
			get { return capacidade; }
			set {
				if (String.Equals(capacidade, value, StringComparison.Ordinal))
					return;
				capacidade = value;
				OnPropertyChanged("Capacidade");
			}
		}

		[Column]
		public string Cor {
			get { return cor; }
			set {
				if (String.Equals(cor, value, StringComparison.Ordinal))
					return;
				cor = value;
				OnPropertyChanged("Cor");
			}
		}

		[Column]
		public string Placa {
			get { return placa; }
			set {
				if (String.Equals(placa, value, StringComparison.Ordinal))
					return;
				placa = value;
				OnPropertyChanged("Placa");
			}
		}

		[Column]
		public string Renavam {
			get { return renavam; }
			set {
				if (String.Equals(renavam, value, StringComparison.Ordinal))
					return;
				renavam = value;
				OnPropertyChanged("Renavam");
			}
		}

		[Column]
		public string Adquirido {
			get { return adquirido; }
			set {
				if (String.Equals(adquirido, value, StringComparison.Ordinal))
					return;
				adquirido = value;
				OnPropertyChanged("Adquirido");
			}
		}

		[Column]
		public string CpfCnpj {
			get { return cpfCnpj; }
			set {
				if (String.Equals(cpfCnpj, value, StringComparison.Ordinal))
					return;
				cpfCnpj = value;
				OnPropertyChanged("CpfCnpj");
			}
		}

		/// <summary>
		/// Once both sides have values, the comparison ignores scale, and null counts as different
		/// from 0.
		/// </summary>
		[Column]
		public decimal? ValorDeMercado {
			get { return valorDeMercado; }
			set {
				if (Nullable.Equals(valorDeMercado, value))
					return;
				valorDeMercado = value;
				OnPropertyChanged("ValorDeMercado");
			}
		}

		/// <summary>
		/// Any string is accepted; the setter applies no check beyond the ordinal comparison.
		/// </summary>
		[Column]
		public string FrequenciaDeDepreciacao {
			get { return frequenciaDeDepreciacao; }
			set {
				if (String.Equals(frequenciaDeDepreciacao, value, StringComparison.Ordinal))
					return;
				frequenciaDeDepreciacao = value;
				OnPropertyChanged("FrequenciaDeDepreciacao");
			}
		}

		/// <summary>
		/// No range check; zero or negative values are stored as given.
		/// </summary>
		[Column]
		public int? VidaUtil {
			get { return vidaUtil; }
			set {
				if (Nullable.Equals(vidaUtil, value))
					return;
				vidaUtil = value;
				OnPropertyChanged("VidaUtil");
			}
		}

		/// <summary>
		/// Compared the same way as ValorDeMercado: 0.10 replacing 0.1 is no change, while null
		/// replacing 0 is a change.
		/// </summary>
		[Column]
		public decimal? TaxaDeValorResidual {
			get { return taxaDeValorResidual; }
			set {
				if (Nullable.Equals(taxaDeValorResidual, value))
					return;
				taxaDeValorResidual = value;
				OnPropertyChanged("TaxaDeValorResidual");
			}
		}

		/// <summary>
		/// Null means no value is set. Nothing in this setter checks that a non-null value refers
		/// to an existing row.
		/// </summary>
		[Column]
		public int? IdContaContabilDepreciacao {
			get { return idContaContabilDepreciacao; }
			set {
				if (Nullable.Equals(idContaContabilDepreciacao, value))
					return;
				idContaContabilDepreciacao = value;
				OnPropertyChanged("IdContaContabilDepreciacao");
			}
		}

		[Column]
		public int? IdCentroDeCustoDepreciacao {
			get { return idCentroDeCustoDepreciacao; }
			set {
				if (Nullable.Equals(idCentroDeCustoDepreciacao, value))
					return;
				idCentroDeCustoDepreciacao = value;
				OnPropertyChanged("IdCentroDeCustoDepreciacao");
			}
		}
	}
}
