/*
 * A LINQ to SQL mapped line of a debit note, holding the document date and number, an optional
 * supplier, a description, a value and a source reference, with change notifications for data
 * binding. Origem and IdOrigem together produce the display text TextoOrigem, so both setters also
 * announce it. Sumario and IdFatura are not mapped and live only in memory. Clone copies the
 * mapped fields plus IdFatura into a new instance and leaves Sumario at false.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity {
	[Table]
	public class ItemDeNotaDeDebito: BasicEntity {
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

		[Column(IsVersion=true)]
		public override byte[] TimeStamp {
			get { return m_TimeStamp; }
			set {
				m_TimeStamp = value;
				OnPropertyChanged("TimeStamp");
			}
		}

		[Column]
		public int IdNota {
			get { return m_IdNota; }
			set {
				if (m_IdNota == value) {
					return;
				}
				m_IdNota = value;
				OnPropertyChanged("IdNota");
			}
		}

		[Column]
		public DateTime DataDoDocumento {
			get { return m_DataDoDocumento; }
			set {
				if(m_DataDoDocumento == value) {
					return;
				}
				// Only the Kind flag is changed to UTC; the ticks are kept as given.
				m_DataDoDocumento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
				OnPropertyChanged("DataDoDocumento");
			}
		}

		[Column]
		public string NumeroDoDocumento {
			get { return m_NumeroDoDocumento; }
			set {
				if (m_NumeroDoDocumento == value) {
					return;
				}
				m_NumeroDoDocumento = value;
				OnPropertyChanged("NumeroDoDocumento");
			}
		}

		/// <summary>
		/// Null means no supplier is linked. The lifted == treats two nulls as equal, so setting
		/// null twice raises no event.
		/// </summary>
		[Column]
		public int? IdFornecedor {
			get { return m_IdFornecedor; }
			set {
				if (m_IdFornecedor == value) {
					return;
				}
				m_IdFornecedor = value;
				OnPropertyChanged("IdFornecedor");
			}
		}

		[Column]
		public string NomeDoFornecedor {
			get { return m_NomeDoFornecedor; }
			set {
				if (m_NomeDoFornecedor == value) {
					return;
				}
				m_NomeDoFornecedor = value;
				OnPropertyChanged("NomeDoFornecedor");
			}
		}

		[Column]
		public string Descricao {
			get { return m_Descricao; }
			set {
				if (m_Descricao == value) {
					return;
				}
				m_Descricao = value;
				OnPropertyChanged("Descricao");
			}
		}

		[Column]
		public decimal Valor {
			get { return m_Valor; }
			set {
				if (m_Valor == value) {
					return;
				}
				m_Valor = value;
				OnPropertyChanged("Valor");
			}
		}

		[Column]
		public string Origem {
			get { return m_Origem; }
			set {
				if(m_Origem == value) {
					return;
				}
				m_Origem = value;
				// This is raised before Origem so that bindings on the derived TextoOrigem refresh
				// along with it.
				OnPropertyChanged("TextoOrigem");
				OnPropertyChanged("Origem");
			}
		}

		[Column]
		public int IdOrigem {
			get { return m_IdOrigem; }
			set {
				if (m_IdOrigem == value) {
					return;
				}
				m_IdOrigem = value;
				OnPropertyChanged("TextoOrigem");
				OnPropertyChanged("IdOrigem");
			}
		}

		public bool Sumario {
			get { return m_Sumario; }
			set {
				if(m_Sumario == value) {
					return;
				}
				m_Sumario = value;
				OnPropertyChanged("Sumario");
			}
		}

		public int? IdFatura {
			get { return m_IdFatura; }
			set {
				if (m_IdFatura == value) {
					return;
				}
				m_IdFatura = value;
				OnPropertyChanged("IdFatura");
			}
		}

		#region Metodos

		public string TextoOrigem {
			get {
				// A null source name or a zero id yields an empty string. Otherwise Origem "X" and
				// IdOrigem 15 give "X 15".
				if (Origem == null || IdOrigem == 0)
					return string.Empty;
				return string.Format("{0} {1}", Origem, IdOrigem);
			}
		}
		#endregion

		/// <summary>
		/// Assigning through the setters fires change events on the new object, which has no
		/// listeners yet. TimeStamp is shared by reference rather than copied, and DataDoDocumento
		/// is passed through the UTC relabelling again.
		/// </summary>
		public ItemDeNotaDeDebito Clone() {
			return new ItemDeNotaDeDebito {
				Id = Id,
				TimeStamp = TimeStamp,
				IdNota = IdNota,
				DataDoDocumento = DataDoDocumento,
				NumeroDoDocumento = NumeroDoDocumento,
				IdFornecedor = IdFornecedor,
				Descricao = Descricao,
				NomeDoFornecedor = NomeDoFornecedor,
				Valor = Valor,
				IdFatura = IdFatura,
				IdOrigem = IdOrigem,
				Origem = Origem
			};
		}

		#region Propriedades.

		private int m_Id;
		private byte[] m_TimeStamp;
		private int m_IdNota;
		private DateTime m_DataDoDocumento;
		private string m_NumeroDoDocumento;
		private int? m_IdFornecedor;
		private string m_NomeDoFornecedor;
		private string m_Descricao;
		private decimal m_Valor;
		private string m_Origem;
		private int m_IdOrigem;
		private bool m_Sumario;
		private int? m_IdFatura;
		#endregion

	}
}
