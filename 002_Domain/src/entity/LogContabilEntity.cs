/*
 * Maps one row of LogContabil through LINQ to SQL: ids for partida, lançamento, conta contábil and
 * empresa, two optional ids, a reference date, Natureza and Operacao strings, a decimal Valor, a
 * creation date, a bool stored as smallint and an optional date. The Column attributes name no
 * Storage field, so LINQ to SQL reads and writes rows through these accessors. Each setter except
 * TimeStamp compares before assigning and calls OnPropertyChanged only on a change.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table(Name = "LogContabil")]
	public class LogContabilEntity : BasicEntity
	{
		private int _Id;

		private byte[] _TimeStamp;

		private int _IdPartida;

		private int _IdLancamento;

		private int _IdContaContabil;

		private int _IdEmpresa;

		private int? _IdCentroDeCusto;

		private int? _IdUnidadeDeNegocio;

		private System.DateTime _DataReferencia;

		private string _Natureza;

		private decimal _Valor;

		private string _Operacao;

		private System.DateTime _DataCriacao;


		private bool _AtualizouSaldo;


		private System.Nullable<System.DateTime> _DataAtualizacaoSaldo;

		public LogContabilEntity()
		{
		}

		/// <summary>
		/// The database assigns this key on insert, and LINQ to SQL copies the new value back into
		/// Id after submitting.
		/// </summary>
		[Column(IsPrimaryKey = true, IsDbGenerated = true)]
		public override int Id
		{
			get
			{
				return this._Id;
			}
			set
			{
				if ((this._Id != value))
				{
					this._Id = value;
					this.OnPropertyChanged("Id");
				}
			}
		}

		[Column(IsVersion = true)]
		public override byte[] TimeStamp
		{
			get
			{
				return this._TimeStamp;
			}
			set
			{
				// There is no equality check here, since != on a byte[] would only compare
				// references, so every assignment calls OnPropertyChanged.
				this._TimeStamp = value;
				this.OnPropertyChanged("TimeStamp");
			}
		}

		[Column]
		public int IdPartida
		{
			get
			{
				return this._IdPartida;
			}
			set
			{
				if ((this._IdPartida != value))
				{
					this._IdPartida = value;
					this.OnPropertyChanged("IdPartida");
				}
			}
		}

		[Column]
		public int IdLancamento
		{
			get
			{
				return this._IdLancamento;
			}
			set
			{
				if ((this._IdLancamento != value))
				{
					this._IdLancamento = value;
					this.OnPropertyChanged("IdLancamento");
				}
			}
		}

		[Column]
		public int IdContaContabil
		{
			get
			{
				return this._IdContaContabil;
			}
			set
			{
				if ((this._IdContaContabil != value))
				{
					this._IdContaContabil = value;
					this.OnPropertyChanged("IdContaContabil");
				}
			}
		}

		[Column]
		public int IdEmpresa
		{
			get
			{
				return this._IdEmpresa;
			}
			set
			{
				if ((this._IdEmpresa != value))
				{
					this._IdEmpresa = value;
					this.OnPropertyChanged("IdEmpresa");
				}
			}
		}

		[Column]
		public int? IdCentroDeCusto
		{
			get
			{
				return this._IdCentroDeCusto;
			}
			set
			{
				// Under the lifted != operator, null and a number are unequal, so switching
				// between them raises a notification, while null to null raises none.
				if ((this._IdCentroDeCusto != value))
				{
					this._IdCentroDeCusto = value;
					this.OnPropertyChanged("IdCentroDeCusto");
				}
			}
		}

		[Column]
		public int? IdUnidadeDeNegocio
		{
			get
			{
				return this._IdUnidadeDeNegocio;
			}
			set
			{
				if ((this._IdUnidadeDeNegocio != value))
				{
					this._IdUnidadeDeNegocio = value;
					this.OnPropertyChanged("IdUnidadeDeNegocio");
				}
			}
		}

		[Column]
		public System.DateTime DataReferencia
		{
			get
			{
				return this._DataReferencia;
			}
			set
			{
				// DateTime != compares ticks only and ignores Kind, so assigning the same instant
				// with a different Kind leaves both the stored value and its Kind untouched.
				if ((this._DataReferencia != value))
				{
					this._DataReferencia = value;
					this.OnPropertyChanged("DataReferencia");
				}
			}
		}

		[Column]
		public string Natureza
		{
			get
			{
				return this._Natureza;
			}
			set
			{
				// String != compares contents ordinally, and null and the empty string count as
				// different, so switching between them raises a notification.
				if ((this._Natureza != value))
				{
					this._Natureza = value;
					this.OnPropertyChanged("Natureza");
				}
			}
		}

		[Column]
		public decimal Valor
		{
			get
			{
				return this._Valor;
			}
			set
			{
				if ((this._Valor != value))
				{
					this._Valor = value;
					this.OnPropertyChanged("Valor");
				}
			}
		}

		[Column]
		public string Operacao
		{
			get
			{
				return this._Operacao;
			}
			set
			{
				if ((this._Operacao != value))
				{
					this._Operacao = value;
					this.OnPropertyChanged("Operacao");
				}
			}
		}

		[Column]
		public System.DateTime DataCriacao
		{
			get
			{
				return this._DataCriacao;
			}
			set
			{
				if ((this._DataCriacao != value))
				{
					this._DataCriacao = value;
					this.OnPropertyChanged("DataCriacao");
				}
			}
		}

		/// <summary>
		/// The bool is held in a smallint column, and LINQ to SQL converts it on read and write.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType = "smallint")]
		public bool AtualizouSaldo
		{
			get
			{
				return this._AtualizouSaldo;
			}
			set
			{
				if ((this._AtualizouSaldo != value))
				{
					this._AtualizouSaldo = value;
					this.OnPropertyChanged("AtualizouSaldo");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public global::System.Nullable<System.DateTime> DataAtualizacaoSaldo
		{
			get
			{
				return this._DataAtualizacaoSaldo;
			}
			set
			{
				if ((this._DataAtualizacaoSaldo != value))
				{
					this._DataAtualizacaoSaldo = value;
					this.OnPropertyChanged("DataAtualizacaoSaldo");
				}
			}
		}
	}
}
