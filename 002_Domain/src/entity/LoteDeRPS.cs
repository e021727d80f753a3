/*
 * A LINQ to SQL mapped batch of RPS records for a company, tracking the batch number, receipt
 * date, protocol number and a numeric status, with change notifications for binding. The key is
 * marked as not database generated, so Id has to carry a value before insert. Situacao drives the
 * readable DescricaoDaSituacao, and Notas holds the batch's service invoices in memory without a
 * column mapping.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity {
	[Table]
	public class LoteDeRPS: BasicEntity {
		[Column(IsPrimaryKey=true, IsDbGenerated=false)]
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
		public int NumeroDoLote {
			get { return m_NumeroDoLote; }
			set {
				if(m_NumeroDoLote == value) {
					return;
				}
				m_NumeroDoLote = value;
				OnPropertyChanged("NumeroDoLote");
			}
		}

		[Column]
		public DateTime? DataRecebimento {
			get { return m_DataRecebimento; }
			set {
				if (m_DataRecebimento == value) {
					return;
				}
				// A null date stays null, and a value is relabelled as UTC without shifting its
				// clock time.
				m_DataRecebimento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
				OnPropertyChanged("DataRecebimento");
			}
		}

		[Column]
		public string NumeroProtocolo {
			get { return m_NumeroProtocolo; }
			set {
				if (m_NumeroProtocolo == value) {
					return;
				}
				m_NumeroProtocolo = value;
				OnPropertyChanged("NumeroProtocolo");
			}
		}

		[Column]
		public int Situacao {
			get { return m_Situacao; }
			set {
				if(m_Situacao == value) {
					return;
				}
				m_Situacao = value;
				// DescricaoDaSituacao is computed from this field, so its change is announced too.
				OnPropertyChanged("DescricaoDaSituacao");
				OnPropertyChanged("Situacao");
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

		public string DescricaoDaSituacao {
			get {
				// 1 = nao recebido, 2 = Aguardando processamento, 3 = Processado com erro, 4 = Processado com sucesso.
				if(Situacao == 1) {
					return "Não recebido";
				}
				if (Situacao == 2) {
					return "Aguardando processamento";
				}
				if(Situacao == 3) {
					return "Processado com erro";
				}
				if (Situacao == 4) {
					return "Processado com sucesso";
				}
				// Any code outside 1 to 4, including the default 0 of a new instance, gives an
				// empty description.
				return "";
			}
		}

		/// <summary>
		/// A BindingList raises its own list events when items are added or removed. This setter
		/// only reports when the whole list is replaced.
		/// </summary>
		public BindingList<NotaFiscalDeServicos> Notas {
			get { return m_Notas; }
			set {
				if(m_Notas == value) {
					return;
				}
				m_Notas = value;
				OnPropertyChanged("Notas");
			}
		}

		#region Propriedades.

		private int m_Id;
		private byte[] m_TimeStamp;
		private int m_IdEmpresa;
		private int m_NumeroDoLote;
		private DateTime? m_DataRecebimento;
		private string m_NumeroProtocolo;
		private int m_Situacao;
		private string m_NomeDaEmpresa;
		private BindingList<NotaFiscalDeServicos> m_Notas;
		#endregion

	}
}
