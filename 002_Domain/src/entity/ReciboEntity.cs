/*
 * Maps a row of the Recibo table to LINQ to SQL, naming the table explicitly because it differs
 * from the class name. It follows the same pattern as the other entities: a database-generated Id,
 * a row-version TimeStamp for optimistic concurrency, and setters that call OnPropertyChanged only
 * when the value changes.
 */
using System;
using System.CodeDom.Compiler;
using System.Data.Linq;
using System.Data.Linq.Mapping;


namespace Domain.entity
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="Recibo")]
	public class ReciboEntity : BasicEntity
	{
		private int _Id;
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

		private byte[] _TimeStamp;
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

		private System.DateTime _DataDeEmissao;

		[Column]
		public System.DateTime DataDeEmissao
		{
			get
			{
				return this._DataDeEmissao;
			}
			set
			{
				// DateTime comparison looks only at Ticks and ignores Kind. Assigning the same
				// instant with a different Kind therefore keeps the old value, Kind included, and
				// raises no notification.
				if ((this._DataDeEmissao != value))
				{
					this._DataDeEmissao = value;
					this.OnPropertyChanged("DataDeEmissao");
				}
			}
		}

		private decimal _Valor;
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

		private string _Origem;
		[Column]
		public string Origem
		{
			get
			{
				return this._Origem;
			}
			set
			{
				if ((this._Origem != value))
				{
					this._Origem = value;
					this.OnPropertyChanged("Origem");
				}
			}
		}

		/// <summary>
		/// Origem and IdOrigem are independent columns, and nothing here ties one to the other.
		/// </summary>
		private int _IdOrigem;
		[Column]
		public int IdOrigem
		{
			get
			{
				return this._IdOrigem;
			}
			set
			{
				if ((this._IdOrigem != value))
				{
					this._IdOrigem = value;
					this.OnPropertyChanged("IdOrigem");
				}
			}
		}

		private string _Texto;
		[Column]
		public string Texto
		{
			get
			{
				return this._Texto;
			}
			set
			{
				if ((this._Texto != value))
				{
					this._Texto = value;
					this.OnPropertyChanged("Texto");
				}
			}
		}
	}

}
