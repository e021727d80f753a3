/*
 * A LINQ to SQL mapped record of one export of service invoices for a company and reference month,
 * with a PropertyChanged notification on each property so bound views refresh. Columns marked
 * [Column] are read and written by the data context, while NomeDaEmpresa, NotasFiscais and the
 * derived MesEAno have no mapping and exist only in memory. Most setters return early when the
 * value is unchanged, so a no-op assignment raises no event.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity {
	[Table]
	public class ExportacaoDeNotasFiscaisDeServicos: BasicEntity {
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
		/// IsVersion lets LINQ to SQL use this value to detect a conflicting update. Unlike the
		/// other setters, it raises the event on every assignment, since an == test on arrays would
		/// compare only references.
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
		public DateTime DataDeRealizacao {
			get { return m_DataDeRealizacao; }
			set {
				if(m_DataDeRealizacao == value) {
					return;
				}
				// The value is relabelled as UTC without converting the clock time, so 14:00 local
				// is stored as 14:00 UTC. The comparison above ignores Kind and compares ticks
				// only.
				m_DataDeRealizacao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
				OnPropertyChanged("DataDeRealizacao");
			}
		}

		[Column]
		public int AnoDeReferencia {
			get { return m_AnoDeReferencia; }
			set {
				if (m_AnoDeReferencia == value) {
					return;
				}
				m_AnoDeReferencia = value;
				// MesEAno is derived from this field, so listeners are told that it changed as
				// well.
				OnPropertyChanged("MesEAno");
				OnPropertyChanged("AnoDeReferencia");
			}
		}

		[Column]
		public int MesDeReferencia {
			get { return m_MesDeReferencia; }
			set {
				if (m_MesDeReferencia == value) {
					return;
				}
				m_MesDeReferencia = value;
				OnPropertyChanged("MesEAno");
				OnPropertyChanged("MesDeReferencia");
			}
		}

		[Column]
		public string SistemaDeContabilidade {
			get { return m_SistemaDeContabilidade; }
			set {
				if (m_SistemaDeContabilidade == value) {
					return;
				}
				m_SistemaDeContabilidade = value;
				OnPropertyChanged("SistemaDeContabilidade");
			}
		}
		[Column]
		public int NumeroDeNotas {
			get { return m_NumeroDeNotas; }
			set {
				if(m_NumeroDeNotas == value) {
					return;
				}
				m_NumeroDeNotas = value;
				OnPropertyChanged("NumeroDeNotas");
			}
		}

		[Column]
		public decimal ValorTotal {
			get { return m_ValorTotal; }
			set {
				if (m_ValorTotal == value) {
					return;
				}
				m_ValorTotal = value;
				OnPropertyChanged("ValorTotal");
			}
		}

		public string NomeDaEmpresa {
			get { return m_NomeDaEmpresa; }
			set {
				if (m_NomeDaEmpresa == value) {
					return;
				}
				m_NomeDaEmpresa = value;
				OnPropertyChanged("NomeDaEmpresa");
			}
		}

		public string MesEAno {
			// The month is padded to two digits and the year to four, so month 3 and year 2024
			// give "03/2024".
			get { return string.Format("{0}/{1}", MesDeReferencia.ToString("00"), AnoDeReferencia.ToString("0000")); }
		}

		public List<string> NotasFiscais {
			get { return m_NotasFiscais; }
			set {
				if(m_NotasFiscais == value) {
					return;
				}
				m_NotasFiscais = value;
				OnPropertyChanged("NotasFiscais");
			}
		}
		#region Propriedades.

		private int m_Id;
		private byte[] m_TimeStamp;
		private int m_IdEmpresa;
		private DateTime m_DataDeRealizacao;
		private int m_AnoDeReferencia;
		private int m_MesDeReferencia;
		private string m_SistemaDeContabilidade;
		private int m_NumeroDeNotas;
		private decimal m_ValorTotal;
		private string m_NomeDaEmpresa;
		private List<string> m_NotasFiscais;
		#endregion

	}
}
