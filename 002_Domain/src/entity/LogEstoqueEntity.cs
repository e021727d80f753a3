/*
 * Maps one row of LogEstoque through LINQ to SQL: a generated key, a row-version stamp, a local
 * id, an item id, a lot number string, reference and creation dates, and an optional DataRecalculo
 * date. Setters other than TimeStamp skip OnPropertyChanged when the value does not change, so
 * repeated assignments of an equal value stay silent.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table(Name = "LogEstoque")]
	public class LogEstoqueEntity : BasicEntity
	{
		private int _Id;

		private byte[] _TimeStamp;

		private int _IdLocal;

		private int _IdItem;

		private string _NumeroDoLote;

		private System.DateTime _DataReferencia;

		private System.DateTime _DataCriacao;


		private System.Nullable<System.DateTime> _DataRecalculo;

		/// <summary>
		/// LINQ to SQL needs a parameterless constructor to create instances for query results.
		/// </summary>
		public LogEstoqueEntity()
		{
		}
		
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

		/// <summary>
		/// For this row-version column, LINQ to SQL adds the stamp to update and delete conditions
		/// and reloads it after each change, so updating a row modified since it was read fails
		/// with a change conflict.
		/// </summary>
		[Column(IsVersion = true)]
		public override byte[] TimeStamp
		{
			get
			{
				return this._TimeStamp;
			}
			set
			{
				this._TimeStamp = value;
				this.OnPropertyChanged("TimeStamp");
			}
		}

		[Column]
		public int IdLocal
		{
			get
			{
				return this._IdLocal;
			}
			set
			{
				if ((this._IdLocal != value))
				{
					this._IdLocal = value;
					this.OnPropertyChanged("IdLocal");
				}
			}
		}

		[Column]
		public int IdItem
		{
			get
			{
				return this._IdItem;
			}
			set
			{
				if ((this._IdItem != value))
				{
					this._IdItem = value;
					this.OnPropertyChanged("IdItem");
				}
			}
		}

		[Column]
		public string NumeroDoLote
		{
			get
			{
				return this._NumeroDoLote;
			}
			set
			{
				if ((this._NumeroDoLote != value))
				{
					this._NumeroDoLote = value;
					this.OnPropertyChanged("NumeroDoLote");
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
				if ((this._DataReferencia != value))
				{
					this._DataReferencia = value;
					this.OnPropertyChanged("DataReferencia");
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

		[global::System.Data.Linq.Mapping.ColumnAttribute()]
		public global::System.Nullable<System.DateTime> DataRecalculo
		{
			get
			{
				return this._DataRecalculo;
			}
			set
			{
				// A change from null to a date, or from a date to null, counts as different under
				// lifted != and raises a notification, while null to null does not.
				if ((this._DataRecalculo != value))
				{
					this._DataRecalculo = value;
					this.OnPropertyChanged("DataRecalculo");
				}
			}
		}
	}
}
