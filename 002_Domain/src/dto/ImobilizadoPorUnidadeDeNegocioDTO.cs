/*
 * Same three-level layout for fixed assets: integer keys map to Grupo entries per business unit,
 * each holding keyed Subgrupo entries per accounting account, each listing items with just an
 * asset id and a value, under short contract names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto {
	public class ImobilizadoPorUnidadeDeNegocioDTO {

		public Dictionary<Int32, Grupo> Grupos { get; set; }

		[DataContract(Name = "DC093")]
		public class Grupo {

			[DataMember(Name = "A")]
			public Int32 IdUnidadeDeNegocio { get; set; }

			[DataMember(Name = "B")]
			public Dictionary<Int32, Subgrupo> Subgrupos { get; set; }
		}

		[DataContract(Name = "DC094")]
		public class Subgrupo {

			[DataMember(Name = "A")]
			public Int32 IdContaContabil { get; set; }

			[DataMember(Name = "B")]
			public List<Item> Itens { get; set; }
		}

		[DataContract(Name = "DC095")]
		public class Item {
			[DataMember(Name = "A")]
			public Int32 IdItemDeImobilizado { get; set; }

			[DataMember(Name = "B")]
			public Decimal Valor { get; set; }
		}
	}
}
