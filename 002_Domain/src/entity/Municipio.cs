/*
 * A LINQ to SQL mapped municipality with a name, an IBGE code and a state id, plus an unmapped
 * state name and abbreviation that are filled in memory. Nome and SiglaDoEstado feed the display
 * string NomeESiglaDoEstado, so both setters announce that property as well.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity {
		[Table]
	public class Municipio: BasicEntity {
		[Column(IsPrimaryKey = true, IsDbGenerated = true)]
		public override int Id {
			get { return m_Id; }
			set {
				if (m_Id == value) {
					return;
				}
				m_Id = value;
				OnPropertyChanged("Id");
			}
		}

		[Column(IsVersion = true)]
		public override byte[] TimeStamp {
			get { return m_TimeStamp; }
			set {
				m_TimeStamp = value;
				OnPropertyChanged("TimeStamp");
			}
		}

		[Column]
		public string Nome {
			get { return m_Nome; }
			set {
				if (m_Nome == value) {
					return;
				}
				m_Nome = value;
				OnPropertyChanged("NomeESiglaDoEstado");
				OnPropertyChanged("Nome");
			}
		}

		[Column]
		public string CodigoIBGE {
			get { return m_CodigoIBGE; }
			set {
				if (m_CodigoIBGE == value) {
					return;
				}
				m_CodigoIBGE = value;
				OnPropertyChanged("CodigoIBGE");
			}
		}


		/// <summary>
		/// Only the id is mapped. This setter leaves NomeDoEstado and SiglaDoEstado untouched, so
		/// they are set separately.
		/// </summary>
		[Column]
		public int IdEstado {
			get { return m_IdEstado; }
			set {
				if (m_IdEstado == value) {
					return;
				}
				m_IdEstado = value;
				OnPropertyChanged("IdEstado");
			}
		}
		
		public string NomeDoEstado {
			get { return m_NomeDoEstado; }
			set {
				if (m_NomeDoEstado == value) {
					return;
				}
				m_NomeDoEstado = value;
				OnPropertyChanged("NomeDoEstado");
			}
		}

		public string SiglaDoEstado {
			get { return m_SiglaDoEstado; }
			set {
				if(m_SiglaDoEstado == value) {
					return;
				}
				m_SiglaDoEstado = value;
				OnPropertyChanged("NomeESiglaDoEstado");
				OnPropertyChanged("SiglaDoEstado");
			}
		}

		public string NomeESiglaDoEstado {
			get {
				// The name alone decides the outcome. A null or empty name gives an empty string
				// even when the abbreviation is set, while a name with no abbreviation gives "X -
				// ".
				if (!string.IsNullOrEmpty(Nome)) {
					return string.Format("{0} - {1}", Nome, SiglaDoEstado);
				}
				return string.Empty;
			}
		}

		#region Propriedades.

		private int m_Id;
		private byte[] m_TimeStamp;
		private string m_Nome;
		private string m_CodigoIBGE;
		private int m_IdEstado;
		private string m_NomeDoEstado;
		private string m_SiglaDoEstado;
		#endregion

	}
}
