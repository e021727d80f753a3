/*
 * Fixed set of twelve month instances, looked up by number or by name through dictionaries built
 * from a list during type initialization. The constructor is private, so code outside can only
 * reach these instances, though DataContract deserialization can fill the private fields of new
 * ones. Equality compares Id and Nome, and the hash uses Nome alone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.vo
{
	[DataContract()]
	public class MesVO
	{
		public static MesVO Janeiro = new MesVO(1, "Janeiro", "Jan"),
			Fevereiro = new MesVO(2, "Fevereiro", "Fev"),
			Marco = new MesVO(3, "Marco", "Mar"),
			Abril = new MesVO(4, "Abril", "Abr"),
			Maio = new MesVO(5, "Maio", "Mai"),
			Junho = new MesVO(6, "Junho", "Jun"),
			Julho = new MesVO(7, "Julho", "Jul"),
			Agosto = new MesVO(8, "Agosto", "Ago"),
			Setembro = new MesVO(9, "Setembro", "Set"),
			Outubro = new MesVO(10, "Outubro", "Out"),
			Novembro = new MesVO(11, "Novembro", "Nov"),
			Dezembro = new MesVO(12, "Dezembro", "Dez");

		/// <summary>
		/// Static initializers run in textual order, so this list must stay below the month fields
		/// and above the dictionaries, or it would hold nulls.
		/// </summary>
		private static readonly List<MesVO> meses = new List<MesVO>
		{
			Janeiro,
			Fevereiro,
			Marco,
			Abril,
			Maio,
			Junho,
			Julho,
			Agosto,
			Setembro,
			Outubro,
			Novembro,
			Dezembro
		};

		private static readonly Dictionary<int, MesVO> dicionarioPorId = meses.ToDictionary(t => t.Id);
		private static readonly Dictionary<string, MesVO> dicionarioPorNome = meses.ToDictionary(t => t.Nome);

		[DataMember(Name = "Id")]
		private int id;
		
		[DataMember(Name = "Nome")]
		private string nome;

		[DataMember(Name = "Abreviatura")]
		private string abreviatura;

		public int Id
		{
			get { return id; }
		}

		public string Nome
		{
			get { return nome; }
		}

		public string Abreviatura
		{
			get { return abreviatura; }
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			var outro = obj as MesVO;
			if (ReferenceEquals(null, outro)) return false;
			return Id == outro.Id && Nome == outro.Nome;
		}

		public override int GetHashCode()
		{
			return Nome.GetHashCode();
		}

		public static bool operator ==(MesVO left, MesVO right)
		{
			// Static object.Equals treats two nulls as equal and one null as unequal; otherwise
			// the instance Equals decides.
			return Equals(left, right);
		}

		public static bool operator !=(MesVO left, MesVO right)
		{
			return !Equals(left, right);
		}

		public static MesVO Mes(int id)
		{
			return dicionarioPorId.ContainsKey(id) ? dicionarioPorId[id] : null;
		}

		public static MesVO Mes(string nome)
		{
			// A null name yields January, and an unmatched name yields null; e.g. "Março" misses
			// because the key is spelled "Marco".
			return nome == null ? Mes(1) : (dicionarioPorNome.ContainsKey(nome) ? dicionarioPorNome[nome] : null);
		}

		private MesVO(int id, string nome, string abreviatura)
		{
            this.id = id;
            this.nome = nome;
            this.abreviatura = abreviatura;
        }
	}
}
