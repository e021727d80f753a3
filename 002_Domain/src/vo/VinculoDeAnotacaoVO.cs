/*
 * Catalogue with a single annotation link type. Its list feeds an id dictionary used by Vinculo,
 * and Vinculos hands back the list. Equality and hashing use Nome only.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.vo
{
	public class VinculoDeAnotacaoVO
	{
		public static VinculoDeAnotacaoVO NotaFiscalDeFornecedor = new VinculoDeAnotacaoVO(1, "Nota fiscal de fornecedor");

		/// <summary>
		/// Placed after the instance field because static initializers run in textual order.
		/// </summary>
		private static readonly List<VinculoDeAnotacaoVO> vinculos = new List<VinculoDeAnotacaoVO>
		{
			NotaFiscalDeFornecedor
		};

		private static readonly Dictionary<int, VinculoDeAnotacaoVO> dicionario = vinculos.ToDictionary(t => t.Id);

		public int Id { get; set; }

		public string Nome { get; set; }

		public VinculoDeAnotacaoVO() {}

		private VinculoDeAnotacaoVO(int id, string nome)
		{
			Id = id;
			Nome = nome;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			var outro = obj as VinculoDeAnotacaoVO;
			if (ReferenceEquals(null, outro)) return false;
			return Nome == outro.Nome;
		}

		public override int GetHashCode()
		{
			return Nome.GetHashCode();
		}

		public static bool operator ==(VinculoDeAnotacaoVO left, VinculoDeAnotacaoVO right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(VinculoDeAnotacaoVO left, VinculoDeAnotacaoVO right)
		{
			return !Equals(left, right);
		}

		public static VinculoDeAnotacaoVO Vinculo(int id)
		{
			// Only id 1 resolves; any other id returns null.
			return dicionario.ContainsKey(id) ? dicionario[id] : null;
		}

		public static List<VinculoDeAnotacaoVO> Vinculos()
		{
			// Returns the shared static list itself, so changes a caller makes affect later calls.
			return vinculos;
		}
	}
}
