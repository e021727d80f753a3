/*
 * Serializable fixed-asset movement type with one predefined instance, Depreciacao; the public
 * constructor and setters let callers build others. Equality needs Id, Nome and Natureza all
 * equal, while the hash uses Nome alone, which stays consistent because equal objects always share
 * a name.
 */
using System.Runtime.Serialization;

namespace Domain.vo
{
	[DataContract(Name = "DC150", Namespace = "")]
	public class TipoDeMovimentoDeImobilizadoVO
	{
		public static TipoDeMovimentoDeImobilizadoVO Depreciacao = new TipoDeMovimentoDeImobilizadoVO(1, "Depreciação", "Saída");

		[DataMember(Name = "A")]
		public int Id { get; set; }

		[DataMember(Name = "B", EmitDefaultValue = false)]
		public string Nome { get; set; }

		[DataMember(Name = "C", EmitDefaultValue = false)]
		public string Natureza { get; set; }

		public TipoDeMovimentoDeImobilizadoVO() {}

		public TipoDeMovimentoDeImobilizadoVO(int id, string nome, string natureza)
		{
			Id = id;
			Nome = nome;
			Natureza = natureza;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			var outro = obj as TipoDeMovimentoDeImobilizadoVO;
			if (ReferenceEquals(null, outro)) return false;
			// A deserialized copy of Depreciacao whose three values are unchanged compares equal
			// to it.
			return Id == outro.Id && Nome == outro.Nome && outro.Natureza == Natureza;
		}

		public override int GetHashCode()
		{
			return Nome.GetHashCode();
		}

		public static bool operator ==(TipoDeMovimentoDeImobilizadoVO left, TipoDeMovimentoDeImobilizadoVO right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(TipoDeMovimentoDeImobilizadoVO left, TipoDeMovimentoDeImobilizadoVO right)
		{
			return !Equals(left, right);
		}
	}
}
