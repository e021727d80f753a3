/*
 * Holds one transfer of animals between an origin and a destination location: header fields plus a
 * list of nested Item rows, one per moved animal. Each setter returns early when the new value
 * equals the stored one, and otherwise stores it and calls OnPropertyChanged with the property's
 * name. The static Copia overwrites one instance's header from another and rebuilds the
 * destination's item list from clones, so the two never share Item objects.
 * IdsDosAnimaisMovimentados is recomputed from Itens on every read, which is why the Itens setter
 * announces it as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Domain.bo;
using Domain.entity;
using Domain.type;

namespace Domain.dto {
	public class TransferenciaDeAnimaisDTO : DTOBase {

		#region Properties

		private DateTime data;
		private Int32 id;
		/// <summary>
		/// Holds the array reference as given; the setter never compares it, so every assignment
		/// notifies.
		/// </summary>
		private Byte[] timeStamp;
		private Int32 idMovimentoDeOrigem;
		private Int32 idMovimentoDeDestino;
		private Int32 idLocalDeOrigem;
		private String nomeDoLocalDeOrigem;
		private Int32 idLocalDeDestino;
		private String nomeDoLocaDeDestino;
		private String numeroDocumento; 
		private Decimal precoUnitario;
		private String unidadeDoPreco;
		private String numeroDaGTA;
		/// <summary>
		/// Nullable so the transfer can have no GTA company; Nullable.Equals in the setter treats
		/// two nulls as equal and skips the notification.
		/// </summary>
		private Int32? idEmpresaGTA;
		private String nomeDaEmpresaGTA;
		private List<Item> itens;

		public Int32 Id {
			get { return id; }
			set {
				if ( id == value ) return;
				id = value;
				OnPropertyChanged( "Id" );
			}
		}

		public Byte[] TimeStamp {
			get { return timeStamp; }
			set {
				// There is no equality check here, unlike the other setters, so assigning the same
				// array still raises "TimeStamp".
				timeStamp = value;
				OnPropertyChanged( "TimeStamp" );
			}
		}

		public DateTime Data {
			get { return data; }
			set {
				// DateTime.Equals compares ticks only and ignores Kind, so assigning the same
				// instant with a Local or Unspecified kind returns here and keeps the stored Utc
				// value.
				if ( DateTime.Equals( data, value ) ) return;
				// SpecifyKind relabels without converting: assigning 10:00 Local stores 10:00
				// marked Utc, not a shifted hour.
				data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
				OnPropertyChanged( "Data" );
			}
		}

		public Int32 IdMovimentoDeOrigem {
			get { return idMovimentoDeOrigem; }
			set {
				if ( idMovimentoDeOrigem == value ) return;
				idMovimentoDeOrigem = value;
				OnPropertyChanged( "IdMovimentoDeOrigem" );
			}
		}

		public Int32 IdMovimentoDeDestino {
			get { return idMovimentoDeDestino; }
			set {
				if ( idMovimentoDeDestino == value ) return;
				idMovimentoDeDestino = value;
				OnPropertyChanged( "IdMovimentoDeDestino" );
			}
		}

		public Int32 IdLocalDeOrigem {
			get { return idLocalDeOrigem; }
			set {
				if ( idLocalDeOrigem == value ) return;
				idLocalDeOrigem = value;
				OnPropertyChanged( "IdLocalDeOrigem" );
			}
		}

		public String NomeDoLocalDeOrigem {
			get { return nomeDoLocalDeOrigem; }
			set {
				if ( String.Equals( nomeDoLocalDeOrigem, value ) ) return;
				nomeDoLocalDeOrigem = value;
				OnPropertyChanged( "NomeDoLocalDeOrigem" );
			}
		}

		public Int32 IdLocalDeDestino {
			get { return idLocalDeDestino; }
			set {
				if ( idLocalDeDestino == value ) return;
				idLocalDeDestino = value;
				OnPropertyChanged( "IdLocalDeDestino" );
			}
		}

		public String NomeDoLocaDeDestino {
			get { return nomeDoLocaDeDestino; }
			set {
				if ( String.Equals( nomeDoLocaDeDestino, value ) ) return;
				nomeDoLocaDeDestino = value;
				OnPropertyChanged( "NomeDoLocaDeDestino" );
			}
		}

		public String NumeroDocumento {
			get { return numeroDocumento; }
			set {
				if ( String.Equals( numeroDocumento, value ) ) return;
				numeroDocumento = value;
				OnPropertyChanged( "NumeroDocumento" );
			}
		}

		public Decimal PrecoUnitario {
			get { return precoUnitario; }
			set {
				if ( Decimal.Equals( precoUnitario, value ) ) return;
				precoUnitario = value;
				OnPropertyChanged( "PrecoUnitario" );
			}
		}

		public String UnidadeDoPreco {
			get { return unidadeDoPreco; }
			set {
				if ( String.Equals( unidadeDoPreco, value ) ) return;
				unidadeDoPreco = value;
				OnPropertyChanged( "UnidadeDoPreco" );
			}
		}

		public String NumeroDaGTA {
			get { return numeroDaGTA; }
			set {
				if ( String.Equals( numeroDaGTA, value ) ) return;
				numeroDaGTA = value;
				OnPropertyChanged( "NumeroDaGTA" );
			}
		}

		public Int32? IdEmpresaGTA {
			get { return idEmpresaGTA; }
			set {
				if ( Nullable.Equals( idEmpresaGTA, value ) ) return;
				idEmpresaGTA = value;
				OnPropertyChanged( "IdEmpresaGTA" );
			}
		}

		public String NomeDaEmpresaGTA {
			get { return nomeDaEmpresaGTA; }
			set {
				if ( String.Equals( nomeDaEmpresaGTA, value ) ) return;
				nomeDaEmpresaGTA = value;
				OnPropertyChanged( "NomeDaEmpresaGTA" );
			}
		}

		public List<Item> Itens {
			get { return itens; }
			set {
				// Reference comparison: adding or removing items in the current list changes
				// nothing here and raises no notification; only assigning a different list does.
				if ( itens == value ) return;
				itens = value;
				// The derived id list depends on Itens, so its listeners are told first, then
				// "Itens" itself.
				OnPropertyChanged( "IdsDosAnimaisMovimentados" );
				OnPropertyChanged( "Itens" );
			}
		}

		public List<Int32> IdsDosAnimaisMovimentados {
			get {
				// Null and empty lists both fall through to a new empty list, so callers never
				// receive null.
				if ( Itens != null && Itens.Any() ) {
					// Items with IdAnimal 5, 7 and 5 yield a list holding 5 and 7; each read
					// builds a new list, so changing it does not touch Itens.
					return Itens.Select( m => m.IdAnimal ).Distinct().ToList();
				}
				return new List<Int32>();
			} 
		}

		#endregion

		#region Operators

		/// <summary>
		/// origem.Itens must not be null, or the foreach throws NullReferenceException after the
		/// header fields are already copied. TimeStamp is not among the copied fields, so destino
		/// keeps its own.
		/// </summary>
		public static void Copia( TransferenciaDeAnimaisDTO origem, TransferenciaDeAnimaisDTO destino ) {
			destino.Data = origem.Data;
			destino.Id = origem.Id;
			destino.IdEmpresaGTA = origem.IdEmpresaGTA;
			destino.IdLocalDeDestino = origem.IdLocalDeDestino;
			destino.IdLocalDeOrigem = origem.IdLocalDeOrigem;
			destino.IdMovimentoDeDestino = origem.IdMovimentoDeDestino;
			destino.IdMovimentoDeOrigem = origem.IdMovimentoDeOrigem;
			destino.NomeDaEmpresaGTA = origem.NomeDaEmpresaGTA;
			destino.NomeDoLocalDeOrigem = origem.NomeDoLocalDeOrigem;
			destino.NomeDoLocaDeDestino = origem.NomeDoLocaDeDestino;
			destino.NumeroDocumento = origem.NumeroDocumento;
			destino.NumeroDaGTA = origem.NumeroDaGTA;
			destino.PrecoUnitario = origem.PrecoUnitario;
			destino.UnidadeDoPreco = origem.UnidadeDoPreco;
			// A fresh list is assigned, so the Itens setter always fires, and the later Adds go
			// into that new list, not into origem's.
			destino.Itens = new List<Item>();
			foreach ( var item in origem.Itens ) {
				// Clona gives each destination row its own Item, so later edits to one side's rows
				// do not show on the other.
				destino.Itens.Add( item.Clona() );
			}
		}

		#endregion

		/// <summary>
		/// Item de transferencia de animais
		/// </summary>
		public class Item : BusinessObjectBase {

			private Int32 id;
			private Int32 idMovimento;
			private Int32 idAnimal;
			private String codigo;
			private String categoria;
			private Int32 idRaca;
			private String nomeDaRaca;
			private String procedencia;
			private Int32 idade;
			private Decimal peso;
			private Decimal valor;

			public int Id {
				get {
					return id;
				}
				set {
					if ( id == value ) return;
					id = value;
					OnPropertyChanged( "Id" );
				}
			}

			public int IdMovimento {
				get {
					return idMovimento;
				}
				set {
					if ( idMovimento == value ) return;
					idMovimento = value;
					OnPropertyChanged( "IdMovimento" );
				}
			}

			public int IdAnimal {
				get {
					return idAnimal;
				}
				set {
					if ( idAnimal == value ) return;
					idAnimal = value;
					OnPropertyChanged( "IdAnimal" );
				}
			}

			public string Codigo {
				get {
					return codigo;
				}
				set {
					if ( String.Equals( codigo, value ) ) return;
					codigo = value;
					OnPropertyChanged( "Codigo" );
				}
			}

			public string Categoria {
				get {
					return categoria;
				}
				set {
					if ( String.Equals( categoria, value ) ) return;
					categoria = value;
					OnPropertyChanged( "Categoria" );
				}
			}

			public int IdRaca {
				get {
					return idRaca;
				}
				set {
					if ( idRaca == value ) return;
					idRaca = value;
					OnPropertyChanged( "IdRaca" );
				}
			}

			public string NomeDaRaca {
				get {
					return nomeDaRaca;
				}
				set {
					if ( String.Equals( nomeDaRaca, value ) ) return;
					nomeDaRaca = value;
					OnPropertyChanged( "NomeDaRaca" );
				}
			}

			public string Procedencia {
				get {
					return procedencia;
				}
				set {
					if ( String.Equals( procedencia, value ) ) return;
					procedencia = value;
					OnPropertyChanged( "Procedencia" );
				}
			}

			public int Idade {
				get {
					return idade;
				}
				set {
					if ( idade == value ) return;
					idade = value;
					OnPropertyChanged( "Idade" );
				}
			}

			public decimal Peso {
				get {
					return peso;
				}
				set {
					if ( Decimal.Equals( peso, value ) ) return;
					peso = value;
					OnPropertyChanged( "Peso" );
				}
			}

			public decimal Valor {
				get {
					return valor;
				}
				set {
					if ( Decimal.Equals( valor, value ) ) return;
					valor = value;
					OnPropertyChanged( "Valor" );
				}
			}

			#region Operators

			public static void Copia( Item origem, Item destino ) {
				destino.Categoria = origem.Categoria;
				destino.Codigo = origem.Codigo;
				destino.Id = origem.Id;
				destino.Idade = origem.Idade;
				destino.IdAnimal = origem.IdAnimal;
				destino.IdMovimento = origem.IdMovimento;
				destino.IdRaca = origem.IdRaca;
				destino.NomeDaRaca = origem.NomeDaRaca;
				destino.Peso = origem.Peso;
				destino.Valor = origem.Valor;
				destino.Procedencia = origem.Procedencia;
			}

			/// <summary>
			/// Builds a new Item and fills it through Copia; every copied field is a value type or
			/// a string, so nothing mutable is shared between the clone and this row.
			/// </summary>
			public Item Clona() {
				var clone = new Item();
				Item.Copia( this, clone );
				return clone;
			}

			#endregion

			#region Métodos

			/// <summary>
			/// Collects every failed check before throwing, so the message lists all problems at
			/// once: a null or empty Codigo and a Peso of 0 give two lines in one Exception.
			/// </summary>
			public void Valida() {
				var builder = new StringBuilder();
				if ( String.IsNullOrEmpty( this.Codigo ) ) {
					builder.AppendLine( "Código do animal não informado!" );
				}
				// Negative weights fail this check as well as zero.
				if ( this.Peso <= 0 ) {
					builder.AppendLine( "Peso não informado!" );
				}
				if ( builder.Length > 0 ) {
					throw new Exception( builder.ToString() );
				}
			}
			#endregion
		}
	}
}
