/*
 * Holds the data for closing a service order and serializes it through a data contract: the order
 * id, the realization date, two optional imobilizado item ids, optional initial and final
 * horimetro readings and worked hours. Fleet codes and names for both items stay out of the
 * contract. Each setter returns early when the new value equals the stored one. Otherwise it
 * stores the value and calls OnPropertyChanged from DTOBase with the property name, so assigning
 * the same value again raises nothing.
 */
using System.Runtime.Serialization;

namespace Domain.dto
{
	/// <summary>
	/// The contract name DC154, the empty namespace and the member names A to G make up the
	/// serialized form. Changing any of them breaks reading data written under the old names, while
	/// the C# property names can change freely.
	/// </summary>
	[DataContract(Name = "DC154", Namespace = "")]
	public class EncerramentoDeOrdemDeServicoDTO : DTOBase
	{
		int idOrdem;
		[DataMember(Name = "A")]
		public int IdOrdem
		{
			get { return idOrdem; }
			set
			{
				if (idOrdem == value) return;
				idOrdem = value;
				OnPropertyChanged("IdOrdem");
			}
		}

		System.DateTime dataRealizacao;
		[DataMember(Name = "B")]
		public System.DateTime DataRealizacao
		{
			get { return dataRealizacao; }
			set
			{
				if (System.DateTime.Equals(dataRealizacao, value)) return;
				// SpecifyKind relabels the kind without shifting the clock, so 10:00 Local is
				// stored as 10:00 Utc. The check above compares ticks only, so a value that
				// differs just in kind counts as unchanged.
				dataRealizacao = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc);
				OnPropertyChanged("DataRealizacao");
			}
		}

		System.Nullable<int> idItemDeImobilizado;

		[DataMember(Name = "C")]
		public System.Nullable<int> IdItemDeImobilizado
		{
			get { return idItemDeImobilizado; }
			set
			{
				// Two nulls count as equal, but null against any number does not, so clearing an
				// id raises the notification.
				if (System.Nullable.Equals<int>(idItemDeImobilizado, value)) return;
				idItemDeImobilizado = value;
				OnPropertyChanged("IdItemDeImobilizado");
			}
		}

		System.Nullable<int> idItemDeImobilizado2;

		[DataMember(Name = "D")]
		public System.Nullable<int> IdItemDeImobilizado2
		{
			get { return idItemDeImobilizado2; }
			set
			{
				if (System.Nullable.Equals<int>(idItemDeImobilizado2, value)) return;
				idItemDeImobilizado2 = value;
				OnPropertyChanged("IdItemDeImobilizado2");
			}
		}

		private System.Nullable<decimal> horimetroInicial;

		[DataMember(Name = "E")]
		public System.Nullable<decimal> HorimetroInicial
		{
			get { return horimetroInicial; }
			set
			{
				// Decimal equality ignores scale, so changing 8.0 to 8.00 is skipped.
				if (System.Nullable.Equals<decimal>(horimetroInicial, value)) return;
				horimetroInicial = value;
				OnPropertyChanged("HorimetroInicial");
			}
		}

		private System.Nullable<decimal> horimetroFinal;

		[DataMember(Name = "F")]
		public System.Nullable<decimal> HorimetroFinal
		{
			get { return horimetroFinal; }
			set
			{
				if (System.Nullable.Equals<decimal>(horimetroFinal, value)) return;
				horimetroFinal = value;
				OnPropertyChanged("HorimetroFinal");
			}
		}

		decimal horasTrabalhadas;

		[DataMember(Name = "G")]
		public decimal HorasTrabalhadas
		{
			get { return horasTrabalhadas; }
			set
			{
				if (decimal.Equals(horasTrabalhadas, value)) return;
				horasTrabalhadas = value;
				OnPropertyChanged("HorasTrabalhadas");
			}
		}

		string codigoDeFrotaDoItemDeImobilizado;

		/// <summary>
		/// This member and the other three strings are left out of the contract, so they stay null
		/// after deserialization. The ordinal check makes a change of letter case count as a
		/// change.
		/// </summary>
		[IgnoreDataMember]
		public string CodigoDeFrotaDoItemDeImobilizado
		{
			get { return codigoDeFrotaDoItemDeImobilizado; }
			set
			{
				if (string.Equals(codigoDeFrotaDoItemDeImobilizado, value, System.StringComparison.Ordinal)) return;
				codigoDeFrotaDoItemDeImobilizado = value;
				OnPropertyChanged("CodigoDeFrotaDoItemDeImobilizado");
			}
		}

		string nomeDoItemDeImobilizado;

		[IgnoreDataMember]
		public string NomeDoItemDeImobilizado
		{
			get { return nomeDoItemDeImobilizado; }
			set
			{
				if (string.Equals(nomeDoItemDeImobilizado, value, System.StringComparison.Ordinal)) return;
				nomeDoItemDeImobilizado = value;
				OnPropertyChanged("NomeDoItemDeImobilizado");
			}
		}

		string codigoDeFrotaDoItemDeImobilizado2;

		[IgnoreDataMember]
		public string CodigoDeFrotaDoItemDeImobilizado2
		{
			get { return codigoDeFrotaDoItemDeImobilizado2; }
			set
			{
				if (string.Equals(codigoDeFrotaDoItemDeImobilizado2, value, System.StringComparison.Ordinal)) return;
				codigoDeFrotaDoItemDeImobilizado2 = value;
				OnPropertyChanged("CodigoDeFrotaDoItemDeImobilizado2");
			}
		}

		string nomeDoItemDeImobilizado2;

		[IgnoreDataMember]
		public string NomeDoItemDeImobilizado2
		{
			get { return nomeDoItemDeImobilizado2; }
			set
			{
				if (string.Equals(nomeDoItemDeImobilizado2, value, System.StringComparison.Ordinal)) return;
				nomeDoItemDeImobilizado2 = value;
				OnPropertyChanged("NomeDoItemDeImobilizado2");
			}
		}
	}
}
