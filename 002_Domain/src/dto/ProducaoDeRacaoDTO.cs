using System.Runtime.Serialization;

namespace Domain.dto {

	/// <summary>
	///  Classse que contém a produção de uma ração.
	/// </summary>
	[DataContract(Name = "DC089", Namespace = "")]
	public class ProducaoDeRacaoDTO : DTOBase {

		/// <summary>
		/// Identificador do item de estoque a que se refere a quantidade produzida.
		/// </summary>
		private int idItemDeEstoque;

		[DataMember(Name = "A")]
		public int IdItemDeEstoque {
			get { return idItemDeEstoque; }
			set {
				if (idItemDeEstoque == value) { return; }
				idItemDeEstoque = value;
				OnPropertyChanged("IdItemDeEstoque");
			}
		}

		/// <summary>
		/// Quantidade produzida.
		/// </summary>
		private int quantidadeProduzida;

		/// <summary>
		/// An int, so fractional quantities cannot be held here.
		/// </summary>
		[DataMember(Name = "B")]
		public int QuantidadeProduzida {
			get { return quantidadeProduzida; }
			set {
				if (quantidadeProduzida == value) { return; }
				quantidadeProduzida = value;
				OnPropertyChanged("QuantidadeProduzida");
			}
		}

		/// <summary>
		/// Número de bateladas.
		/// </summary>
		private int numeroDeBateladas;

		/// <summary>
		/// Nothing here ties the batch count to QuantidadeProduzida; zero and negative values are
		/// accepted as given.
		/// </summary>
		[DataMember(Name = "C")]
		public int NumeroDeBateladas {
			get { return numeroDeBateladas; }
			set {
				if (numeroDeBateladas == value) { return; }
				numeroDeBateladas = value;
				OnPropertyChanged("NumeroDeBateladas");
			}
		}
	}
}
