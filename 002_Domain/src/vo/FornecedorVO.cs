/*
 * Serializable supplier contract in which Id is always written, even when zero, while null names
 * and the document number are left out. NomeECodigo is computed and not serialized.
 */
using System.Runtime.Serialization;

namespace Domain.vo
{
	[DataContract(Name = "DC136", Namespace = "")]
	public class FornecedorVO
	{
		[DataMember(Name = "A")]
		public int Id { get; set; }

		[DataMember(Name = "B", EmitDefaultValue = false)]
		public string Nome { get; set; }

		[DataMember(Name = "C", EmitDefaultValue = false)]
		public string NomeFantasia { get; set; }

		[DataMember(Name = "D", EmitDefaultValue = false)]
		public string CnpjCpf { get; set; }

		/// <summary>
		/// Puts the name first and the id in parentheses, e.g. Nome "Agro" with Id 12 gives "Agro
		/// (12)".
		/// </summary>
		public string NomeECodigo
		{
			get { return string.Format("{0} ({1})", Nome, Id); }
		}

		public FornecedorVO() { }

		public FornecedorVO(int id, string nome, string nomeFantasia, string cnpjCpf)
		{
			Id = id;
			Nome = nome;
			NomeFantasia = nomeFantasia;
			CnpjCpf = cnpjCpf;
		}
	}
}
