/*
 * Serializable data contract for an accounting account, written under the short member names A to
 * D, with zero or null values left out of the output because EmitDefaultValue is false.
 */
using System.Runtime.Serialization;

namespace Domain.vo
{
	[DataContract(Name = "DC148", Namespace = "")]
	public class ContaContabilVO
	{
		/// <summary>
		/// An Id of 0 is therefore absent from the serialized form and reads back as 0.
		/// </summary>
		[DataMember(Name = "A", EmitDefaultValue = false)]
		public int Id { get; set; }

		[DataMember(Name = "B", EmitDefaultValue = false)]
		public int CodigoReduzido { get; set; }

		[DataMember(Name = "C", EmitDefaultValue = false)]
		public string Classificacao { get; set; }

		[DataMember(Name = "D", EmitDefaultValue = false)]
		public string Nome { get; set; }

		public ContaContabilVO() {}

		public ContaContabilVO(int id, int codigoReduzido, string classificacao, string nome)
		{
			Id = id;
			CodigoReduzido = codigoReduzido;
			Classificacao = classificacao;
			Nome = nome;
		}
	}
}
