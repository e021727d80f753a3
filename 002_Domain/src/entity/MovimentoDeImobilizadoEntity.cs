/*
 * Maps one row of MovimentoDeImobilizado through LINQ to SQL: a generated key, a row-version
 * stamp, item, type and user ids, two dates and a decimal Valor. Each setter except TimeStamp
 * assigns and calls OnPropertyChanged only when the value differs, so loading a row through these
 * accessors notifies only for values other than the field defaults.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table(Name = "MovimentoDeImobilizado")]
	public class MovimentoDeImobilizadoEntity : BasicEntity
	{
		private int _Id;

		private byte[] _TimeStamp;

		private int _IdItem;

		private int _IdTipo;

		private int _IdUsuario;

		private System.DateTime _DataDeReferencia;

		private System.DateTime _DataDoMovimento;

		private decimal _Valor;

		public MovimentoDeImobilizadoEntity()
		{
		}

		/// <summary>
		/// Id and TimeStamp override members declared on BasicEntity, so code holding the base type
		/// reads the key and stamp mapped here.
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
				this._TimeStamp = value;
				this.OnPropertyChanged("TimeStamp");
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
		public int IdTipo
		{
			get
			{
				return this._IdTipo;
			}
			set
			{
				if ((this._IdTipo != value))
				{
					this._IdTipo = value;
					this.OnPropertyChanged("IdTipo");
				}
			}
		}

		[Column]
		public int IdUsuario
		{
			get
			{
				return this._IdUsuario;
			}
			set
			{
				if ((this._IdUsuario != value))
				{
					this._IdUsuario = value;
					this.OnPropertyChanged("IdUsuario");
				}
			}
		}

		[Column]
		public System.DateTime DataDeReferencia
		{
			get
			{
				return this._DataDeReferencia;
			}
			set
			{
				if ((this._DataDeReferencia != value))
				{
					this._DataDeReferencia = value;
					this.OnPropertyChanged("DataDeReferencia");
				}
			}
		}

		[Column]
		public System.DateTime DataDoMovimento
		{
			get
			{
				return this._DataDoMovimento;
			}
			set
			{
				// DateTime != compares ticks only, so a new value with the same ticks but a
				// different Kind counts as unchanged.
				if ((this._DataDoMovimento != value))
				{
					this._DataDoMovimento = value;
					this.OnPropertyChanged("DataDoMovimento");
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
				// decimal comparison ignores scale: 10.0 and 10.00 are equal, so the earlier scale
				// is kept.
				if ((this._Valor != value))
				{
					this._Valor = value;
					this.OnPropertyChanged("Valor");
				}
			}
		}
	}
}
