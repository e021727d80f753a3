/*
 * Maps one row of the AutorizacaoDePagamento table through LINQ to SQL attributes: a
 * database-generated key, a row-version stamp, a reference date, an account id and a flag. Each
 * setter calls OnPropertyChanged with the property name only when the value changes, except
 * TimeStamp, which calls it on every assignment.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table(Name = "AutorizacaoDePagamento")]
	public class AutorizacaoDePagamentoEntity : BasicEntity
	{
		private int _Id;

		private byte[] _TimeStamp;

		private System.DateTime _DataDeReferencia;

		private int _IdContaCorrente;

		private bool _PagamentoAutorizado;

		public AutorizacaoDePagamentoEntity()
		{
		}

		/// <summary>
		/// LINQ to SQL leaves Id out of the INSERT and reads the generated value back after
		/// submitting, so a value set beforehand is replaced.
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
		public int IdContaCorrente
		{
			get
			{
				return this._IdContaCorrente;
			}
			set
			{
				if ((this._IdContaCorrente != value))
				{
					this._IdContaCorrente = value;
					this.OnPropertyChanged("IdContaCorrente");
				}
			}
		}

		/// <summary>
		/// The bool is held in a smallint column, and LINQ to SQL converts it on read and write.
		/// </summary>
		[Column(DbType = "smallint")]
		public bool PagamentoAutorizado
		{
			get
			{
				return this._PagamentoAutorizado;
			}
			set
			{
				if ((this._PagamentoAutorizado != value))
				{
					this._PagamentoAutorizado = value;
					this.OnPropertyChanged("PagamentoAutorizado");
				}
			}
		}
	}
}
