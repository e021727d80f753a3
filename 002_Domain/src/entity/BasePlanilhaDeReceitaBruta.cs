/*
 * Maps a LINQ to SQL table onto ten plain properties, each backed by a private field. Because
 * [Table] gives no Name, the table is named after the class. Unlike the entity types beside it, it
 * has no base class, no primary-key column and no change notification, so every setter only stores
 * the value it is given.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	[Table]
	public class BasePlanilhaDeReceitaBruta
	{
		private int idLavoura;
		[Column]
		public int IdLavoura
		{
			get { return idLavoura; }
			set
			{
				idLavoura = value;
			}
		}

		private string nomeDaCultura;
		[Column]
		public string NomeDaCultura
		{
			get { return this.nomeDaCultura; }
			set
			{
				this.nomeDaCultura = value;
			}
		}

		/// <summary>
		/// IdCultura is the only nullable column here, so it can carry a missing value; the int and
		/// decimal columns in this class cannot represent NULL.
		/// </summary>
		private Nullable<int> idCultura;
		[Column]
		public Nullable<int> IdCultura
		{
			get { return this.idCultura; }
			set
			{
				this.idCultura = value;
			}
		}

		private string nomeDaUnidade;
		[Column]
		public string NomeDaUnidade
		{
			get { return this.nomeDaUnidade; }
			set
			{
				this.nomeDaUnidade = value;
			}
		}

		private string nomeDaVariedade;
		[Column]
		public string NomeDaVariedade
		{
			get { return this.nomeDaVariedade; }
			set
			{
				this.nomeDaVariedade = value;
			}
		}
		
		private string codigoDoTalhao;
		[Column]
		public string CodigoDoTalhao
		{
			get { return this.codigoDoTalhao; }
			set
			{
				this.codigoDoTalhao = value;
			}
		}
		
		private decimal areaDaLavoura;
		[Column]
		public decimal AreaDaLavoura
		{
			get { return this.areaDaLavoura; }
			set
			{
				this.areaDaLavoura = value;
			}
		}
		private int idAnoAgricola;
		[Column]
		public int IdAnoAgricola
		{
			get { return this.idAnoAgricola; }
			set
			{
				this.idAnoAgricola = value;
			}
		}
		private int idFazenda;
		[Column]
		public int IdFazenda
		{
			get { return this.idFazenda; }
			set
			{
				this.idFazenda = value;
			}
		}
		private string safra;
		[Column]
		public string Safra
		{
			get { return this.safra; }
			set
			{
				this.safra = value;
			}
		}
	}
}
