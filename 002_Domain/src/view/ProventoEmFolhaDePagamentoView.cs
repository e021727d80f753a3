/*
 * Maps rows of View_ProventoEmFolhaDePagamento to an object that LINQ to SQL can load and track,
 * and that raises change notifications. Each property is backed by a private field and mapped
 * through a Column attribute. Every setter stores the value and then calls OnPropertyChanged with
 * the property's own name, so bound listeners see each change. Id is the identity key and
 * TimeStamp is the row version used for concurrency checks.
 */
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
	[Table(Name="View_ProventoEmFolhaDePagamento")]
	public class ProventoEmFolhaDePagamentoView : INotifyPropertyChanged {
		private int _Id;
		private byte[] _TimeStamp;
		private int _IdFolha;
		private int _IdEvento;
		private decimal _Valor;
		private string _Codigo;
		private string _Nome;
		private string _Categoria;
		private int _IdContaContabil;
		private int _CodigoReduzidoDaContaContabil;
		private string _NomeDaContaContabil;

		public ProventoEmFolhaDePagamentoView() {
		}

		/// <summary>
		/// LINQ to SQL uses this primary key to keep one object per row within a DataContext.
		/// Because the value is database-generated, it is left out of inserts and read back
		/// afterwards.
		/// </summary>
		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public int Id {
			get {
				return _Id;
			}
			set {
				// The equality guard stops a repeated assignment of the same value from raising
				// PropertyChanged.
				if (_Id != value) {
					_Id = value;
					this.OnPropertyChanged("Id");
				}
			}
		}

		/// <summary>
		/// Marked as the row version, so on update or delete LINQ to SQL compares this value to
		/// detect concurrent changes. Unlike the other setters, this one raises PropertyChanged on
		/// every assignment, even when the same array is assigned again.
		/// </summary>
		[Column(IsVersion=true)]
		public byte[] TimeStamp {
			get {
				return _TimeStamp;
			}
			set {
				_TimeStamp = value;
				this.OnPropertyChanged("TimeStamp");
			}
		}

		[Column]
		public int IdFolha {
			get {
				return _IdFolha;
			}
			set {
				if (_IdFolha != value) {
					_IdFolha = value;
					this.OnPropertyChanged("IdFolha");
				}
			}
		}

		[Column]
		public int IdEvento {
			get {
				return _IdEvento;
			}
			set {
				if (_IdEvento != value) {
					_IdEvento = value;
					this.OnPropertyChanged("IdEvento");
				}
			}
		}

		[Column]
		public decimal Valor {
			get {
				return _Valor;
			}
			set {
				if (_Valor != value) {
					_Valor = value;
					this.OnPropertyChanged("Valor");
				}
			}
		}

		[Column]
		public string Codigo {
			get {
				return _Codigo;
			}
			set {
				if (_Codigo != value) {
					_Codigo = value;
					this.OnPropertyChanged("Codigo");
				}
			}
		}

		[Column]
		public string Nome {
			get {
				return _Nome;
			}
			set {
				if (_Nome != value) {
					_Nome = value;
					this.OnPropertyChanged("Nome");
				}
			}
		}

		[Column]
		public string Categoria {
			get {
				return _Categoria;
			}
			set {
				if (_Categoria != value) {
					_Categoria = value;
					this.OnPropertyChanged("Categoria");
				}
			}
		}

		[Column]
		public int IdContaContabil {
			get {
				return _IdContaContabil;
			}
			set {
				if (_IdContaContabil != value) {
					_IdContaContabil = value;
					this.OnPropertyChanged("IdContaContabil");
				}
			}
		}

		[Column]
		public int CodigoReduzidoDaContaContabil {
			get {
				return _CodigoReduzidoDaContaContabil;
			}
			set {
				if (_CodigoReduzidoDaContaContabil != value) {
					_CodigoReduzidoDaContaContabil = value;
					this.OnPropertyChanged("CodigoReduzidoDaContaContabil");
				}
			}
		}

		[Column]
		public string NomeDaContaContabil {
			get {
				return _NomeDaContaContabil;
			}
			set {
				if (_NomeDaContaContabil != value) {
					_NomeDaContaContabil = value;
					this.OnPropertyChanged("NomeDaContaContabil");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged for the named property only when at least one handler is
		/// attached. It is virtual so a subclass can add to or replace the notification.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
