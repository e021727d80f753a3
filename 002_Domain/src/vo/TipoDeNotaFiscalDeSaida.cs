/*
 * Closed set of two outgoing invoice types held in private fields that only the private
 * constructor and DataContract deserialization fill. A list of the static instances builds an id
 * dictionary for Tipo. Equality requires matching Id and Nome, and the hash uses Nome, so a
 * deserialized copy with unchanged values equals the static instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.vo
{
	[DataContract()]
	public class TipoDeNotaFiscalDeSaida
	{
		public static TipoDeNotaFiscalDeSaida NotaFiscalFatura = new TipoDeNotaFiscalDeSaida(1, "Nota fiscal-fatura"),
		   NotaFiscal = new TipoDeNotaFiscalDeSaida(2, "Nota fiscal");
		   
		private static readonly List<TipoDeNotaFiscalDeSaida> tipos = new List<TipoDeNotaFiscalDeSaida>
		{
			NotaFiscalFatura,
			NotaFiscal
		};

		private static readonly Dictionary<int, TipoDeNotaFiscalDeSaida> dicionarioDeTipos = tipos.ToDictionary(t => t.Id);

		[DataMember(Name = "Id")]
		private int id;
		
		[DataMember(Name = "Nome")]
		private string nome;

		public int Id
		{
			get { return id; }
		}

		public string Nome
		{
			get { return nome; }
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			var outro = obj as TipoDeNotaFiscalDeSaida;
			if (ReferenceEquals(null, outro)) return false;
			return Id == outro.id && Nome == outro.Nome;
		}

		public override int GetHashCode()
		{
			return Nome.GetHashCode();
		}

		public static bool operator ==(TipoDeNotaFiscalDeSaida left, TipoDeNotaFiscalDeSaida right)
		{
			// Static object.Equals treats two nulls as equal and one null as unequal.
			return Equals(left, right);
		}

		public static bool operator !=(TipoDeNotaFiscalDeSaida left, TipoDeNotaFiscalDeSaida right)
		{
			return !Equals(left, right);
		}

		public static TipoDeNotaFiscalDeSaida Tipo(int id)
		{
			// Only ids 1 and 2 resolve; others return null.
			return dicionarioDeTipos.ContainsKey(id) ? dicionarioDeTipos[id] : null;
		}

		private TipoDeNotaFiscalDeSaida(int id, string nome)
		{
            this.id = id;
            this.nome = nome;
        }
	}
}
