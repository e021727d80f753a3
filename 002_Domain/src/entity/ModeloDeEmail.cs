/*
 * A LINQ to SQL mapped e-mail template: a subject and body text tied to a type, a company id and
 * an account id. Each setter returns early when the value is unchanged and otherwise raises
 * PropertyChanged with its own name. TimeStamp is the exception and raises it on every assignment.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity {
	[Table]
	public class ModeloDeEmail: BasicEntity {
		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id {
			get { return m_Id; }
			set {
				if(m_Id == value) {
					return;
				}
				m_Id = value;
				OnPropertyChanged("Id");
			}
		}

		/// <summary>
		/// IsVersion makes the data context refresh this value after each write and use it to
		/// detect a conflicting update.
		/// </summary>
		[Column(IsVersion=true)]
		public override byte[] TimeStamp {
			get { return m_TimeStamp; }
			set {
				m_TimeStamp = value;
				OnPropertyChanged("TimeStamp");
			}
		}

		[Column]
		public string Tipo {
			get { return m_Tipo; }
			set {
				if(m_Tipo == value) {
					return;
				}
				m_Tipo = value;
				OnPropertyChanged("Tipo");
			}
		}

		[Column]
		public int IdEmpresa {
			get { return m_IdEmpresa; }
			set {
				if (m_IdEmpresa == value) {
					return;
				}
				m_IdEmpresa = value;
				OnPropertyChanged("IdEmpresa");
			}
		}

		[Column]
		public int IdConta {
			get { return m_IdConta; }
			set {
				if (m_IdConta == value) {
					return;
				}
				m_IdConta = value;
				OnPropertyChanged("IdConta");
			}
		}

		[Column]
		public string Assunto {
			get { return m_Assunto; }
			set {
				if (m_Assunto == value) {
					return;
				}
				m_Assunto = value;
				OnPropertyChanged("Assunto");
			}
		}

		[Column]
		public string Texto {
			get { return m_Texto; }
			set {
				if (m_Texto == value) {
					return;
				}
				m_Texto = value;
				OnPropertyChanged("Texto");
			}
		}

		#region Propriedades.

		private int m_Id;
		private byte[] m_TimeStamp;
		private string m_Tipo;
		private int m_IdEmpresa;
		private int m_IdConta;
		private string m_Assunto;
		private string m_Texto;
		#endregion
	}
}
