/*
 * Closed set of three exchange situations, found by id or by name through dictionaries built from
 * the list during type initialization. The fields are private and are set only by the private
 * constructor or by DataContract deserialization. Equality requires both Id and Nome to match, and
 * the hash uses Nome.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.vo
{
	[DataContract()]
	public class SituacaoDeCambio
	{
		public static SituacaoDeCambio EmAberto = new SituacaoDeCambio(1, "Em aberto"),
			Fixado = new SituacaoDeCambio(2, "Fixado"),
			NaoSeAplica = new SituacaoDeCambio(3, "Não se aplica");

		private static readonly List<SituacaoDeCambio> situacoes = new List<SituacaoDeCambio>
		{
			EmAberto,
			Fixado,
			NaoSeAplica
		};

		private static readonly Dictionary<int, SituacaoDeCambio> dicionarioPorId = situacoes.ToDictionary(t => t.Id);
		private static readonly Dictionary<string, SituacaoDeCambio> dicionarioPorNome = situacoes.ToDictionary(t => t.Nome);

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
			var outro = obj as SituacaoDeCambio;
			if (ReferenceEquals(null, outro)) return false;
			return Id == outro.Id && Nome == outro.Nome;
		}

		public override int GetHashCode()
		{
			return Nome.GetHashCode();
		}

		public static bool operator ==(SituacaoDeCambio left, SituacaoDeCambio right)
		{
			// Static object.Equals deals with a null on either side before calling the instance
			// Equals.
			return Equals(left, right);
		}

		public static bool operator !=(SituacaoDeCambio left, SituacaoDeCambio right)
		{
			return !Equals(left, right);
		}

		public static SituacaoDeCambio Situacao(int id)
		{
			// Any id other than 1, 2 or 3 returns null.
			return dicionarioPorId.ContainsKey(id) ? dicionarioPorId[id] : null;
		}

		public static SituacaoDeCambio Situacao(string nome)
		{
			// A null name maps to id 3, "Não se aplica". Lookups are case-sensitive, so "Em
			// Aberto" returns null.
			return nome == null ? Situacao(3) : (dicionarioPorNome.ContainsKey(nome) ? dicionarioPorNome[nome] : null);
		}

		private SituacaoDeCambio(int id, string nome)
		{
            this.id = id;
            this.nome = nome;
        }
	}
}
