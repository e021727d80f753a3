/*
 * Groups stock values in three levels. Grupos maps integer keys to Grupo entries per business
 * unit, each Grupo maps keys to Subgrupo entries per accounting account, and each Subgrupo lists
 * items with asset id, storage location, lot number and value. Only the nested classes carry
 * data-contract names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto {
	public class EstoquePorUnidadeDeNegocioDTO {

		public Dictionary<Int32, Grupo> Grupos { get; set; }

		[DataContract(Name = "DC096")]
		public class Grupo {

			[DataMember(Name = "A")]
			public Int32 IdUnidadeDeNegocio { get; set; }

			[DataMember(Name = "B")]
			public Dictionary<Int32, Subgrupo> Subgrupos { get; set; }
		}

		[DataContract(Name = "DC097")]
		public class Subgrupo {

			[DataMember(Name = "A")]
			public Int32 IdContaContabil { get; set; }

			[DataMember(Name = "B")]
			public List<Item> Itens { get; set; }
		}

		[DataContract(Name = "DC098")]
		public class Item {
			[DataMember(Name = "A")]
			public Int32 IdItemDeImobilizado { get; set; }

			[DataMember(Name = "B")]
			public Int32 IdLocalDeArmazenagem { get; set; }

			[DataMember(Name = "C")]
			public String NumeroDoLote { get; set; }

			[DataMember(Name = "D")]
			public Decimal Valor { get; set; }
		}
	}
}
