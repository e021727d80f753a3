/*
 * Id-and-name pair that also acts as its own equality comparer, treating two instances as equal
 * when their Ids match, whatever their names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization; 

namespace Domain.vo
{
	[DataContract(Name = "DC132", Namespace = "")]
	public class GenericoVO : IEqualityComparer<GenericoVO>
	{
		[DataMember(Name = "A")]
		public int Id { get; set; }

		[DataMember(Name = "B", EmitDefaultValue = false)]
		public string Nome { get; set; }

		public GenericoVO() {}

		public GenericoVO(int id, string nome)
		{
			Id = id;
			Nome = nome;
		}

		public GenericoVO Clona()
		{
			return new GenericoVO(Id, Nome);
		}

		public bool Equals(GenericoVO vo1, GenericoVO vo2)
		{
			return vo1.Id == vo2.Id;
		}

		/// <summary>
		/// The Id is the hash, which agrees with Equals because equal Ids always give equal hashes.
		/// </summary>
		public int GetHashCode(GenericoVO vo)
		{
			return vo.Id;
		}
	}
}
