/*
 * Groups, for the supplier in IdFornecedor, a list of unit-of-measure rows pairing an original
 * abbreviation with a unit id and abbreviation. Only the two outer properties raise change
 * notifications; the nested Item is a plain class of auto-properties.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.type;

namespace Domain.dto {
	public class UnidadesDeMedidaDeFornecedorDTO : DTOBase {

		#region Properties

		Int32 idFornecedor;
		List<Item> itens;

		public Int32 IdFornecedor {
			get { return idFornecedor; }
			set {
				if ( idFornecedor == value ) return;
				idFornecedor = value;
				OnPropertyChanged( "IdFornecedor" );
			}
		}
		public List<Item> Itens {
			get { return itens; }
			set {
				if ( itens == value ) return;
				itens = value;
				OnPropertyChanged( "Itens" );
			}
		}

		#endregion

		#region Item

		public class Item {
			#region Properties
			public Int32 IdFornecedor { get; set; }
			public String AbreviaturaOriginal { get; set; }
			public Int32 IdUnidade { get; set; }

			public String Abreviatura { get; set; }
			#endregion
		}
		#endregion
	}
}
