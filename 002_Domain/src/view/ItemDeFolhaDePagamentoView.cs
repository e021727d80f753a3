/*
 * A read-side row mapped to the database view view_ItemDeFolhaDePagamento, exposing a payroll
 * item's account id, nature and value together with the account's reduced code and name. Unlike
 * the entities, it implements INotifyPropertyChanged itself rather than deriving from BasicEntity,
 * and no column is marked as key or version. Setters raise PropertyChanged only on an actual
 * change, except TimeStamp, which raises it on every assignment.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="view_ItemDeFolhaDePagamento")]
	public class ItemDeFolhaDePagamentoView: INotifyPropertyChanged {

		[Column]
		public int Id {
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
		/// This is a plain column rather than IsVersion, so it is read but takes no part in update
		/// conflict checks.
		/// </summary>
		[Column]
		public byte[] TimeStamp {
			get { return m_TimeStamp; }
			set {
				m_TimeStamp = value;
				OnPropertyChanged("TimeStamp");
			}
		}

		[Column]
		public int IdFolha {
			get { return m_IdFolha; }
			set {
				if (m_IdFolha == value) {
					return;
				}
				m_IdFolha = value;
				OnPropertyChanged("IdFolha");
			}
		}

		[Column]
		public int IdContaContabil {
			get { return m_IdContaContabil; }
			set {
				if (m_IdContaContabil == value) {
					return;
				}
				m_IdContaContabil = value;
				OnPropertyChanged("IdContaContabil");
			}
		}

		[Column]
		public string Natureza {
			get { return m_Natureza; }
			set {
				if (m_Natureza == value) {
					return;
				}
				m_Natureza = value;
				OnPropertyChanged("Natureza");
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
		public int CodigoReduzido {
			get { return m_CodigoReduzido; }
			set {
				if (m_CodigoReduzido == value) {
					return;
				}
				m_CodigoReduzido = value;
				OnPropertyChanged("CodigoReduzido");
			}
		}
		
		[Column]
		public string NomeDaContaContabil {
			get { return m_NomeDaContaContabil; }
			set {
				if (m_NomeDaContaContabil == value) {
					return;
				}
				m_NomeDaContaContabil = value;
				OnPropertyChanged("NomeDaContaContabil");
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Returns without raising anything when no handler is subscribed. It is virtual so a
		/// subclass can add its own reaction to a change.
		/// </summary>
		public virtual void OnPropertyChanged(String propertyName) {
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion INotifyPropertyChanged Members

		#region Propriedades.

		private int m_Id;
		private byte[] m_TimeStamp;
		private int m_IdFolha;
		private int m_IdContaContabil;
		private string m_Natureza;
		private decimal m_Valor;
		private int m_CodigoReduzido;
		private string m_NomeDaContaContabil;
		#endregion

	}
}
