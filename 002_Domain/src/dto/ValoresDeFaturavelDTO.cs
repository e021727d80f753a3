/*
 * Carries the materials, services and total values for the record identified by IdFaturavel. Each
 * setter returns early on an equal value and otherwise stores it and calls OnPropertyChanged with
 * its name. ValorTotal is stored as given and is not computed here from the other two values.
 */
using System;
using Domain.type;
using Domain.bo;

namespace Domain.dto {
	public class ValoresDeFaturavelDTO : DTOBase {

		#region Properties

		Int32 idFaturavel;
		Decimal valorMateriais;
		Decimal valorServicos;
		Decimal valorTotal;

		public Int32 IdFaturavel {
			get { return idFaturavel; }
			set {
				if ( idFaturavel == value ) return;
				idFaturavel = value;
				OnPropertyChanged( "IdFaturavel" );
			}
		}
		public Decimal ValorMateriais {
			get { return valorMateriais; }
			set {
				if ( Decimal.Equals( valorMateriais, value ) ) return;
				valorMateriais = value;
				OnPropertyChanged( "ValorMateriais" );
			}
		}
		public Decimal ValorServicos {
			get { return valorServicos; }
			set {
				if ( Decimal.Equals( valorServicos, value ) ) return;
				valorServicos = value;
				OnPropertyChanged( "ValorServicos" );
			}
		}
		public Decimal ValorTotal {
			get { return valorTotal; }
			set {
				if ( Decimal.Equals( valorTotal, value ) ) return;
				valorTotal = value;
				OnPropertyChanged( "ValorTotal" );
			}
		}
		#endregion
	}
}
