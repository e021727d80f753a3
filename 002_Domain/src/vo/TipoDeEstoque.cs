/*
 * Catalogue of seven stock types, each with flags for which vertical offers it, whether it needs a
 * crop and whether it allows lots. A list built from the static instances feeds an id dictionary
 * used by Tipo and a filter used by Tipos. Equality and hashing use Nome only.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.vo
{
	public class TipoDeEstoque
	{
		/// <summary>
		/// The booleans are, in order: agricultural vertical, services vertical, requires crop,
		/// permits lots. For example, ProdutoAgricola is agricultural only and needs a crop, and
		/// Produto alone permits lots.
		/// </summary>
		public static TipoDeEstoque Combustivel = new TipoDeEstoque(1, "Combustível", true, true, false, false),
			ProdutoAgricola = new TipoDeEstoque(2, "Produto agrícola", true, false, true, false),
		    Produto = new TipoDeEstoque(3, "Produto", true, true, false, true),
		    Insumo = new TipoDeEstoque(4, "Insumo", true, true, false, false),
		    Peca = new TipoDeEstoque(5, "Peça", true, true, false, false),
		    Servico = new TipoDeEstoque(6, "Serviço", true, true, false, false),
		    Outros = new TipoDeEstoque(7, "Outros", true, true, false, false);

		/// <summary>
		/// Must stay below the instance fields, since static initializers run in textual order.
		/// </summary>
		private static readonly List<TipoDeEstoque> tipos = new List<TipoDeEstoque>
		{
			Combustivel,
			ProdutoAgricola,
			Produto,
			Insumo,
			Peca,
			Servico,
			Outros
		};

		private static readonly Dictionary<int, TipoDeEstoque> dicionarioDeTipos = tipos.ToDictionary(t => t.Id);

		public int Id { get; set; }

		public string Nome { get; set; }

		public bool ExisteNoVerticalAgricola { get; set; }

		public bool ExisteNoVerticalDeServicos { get; set; }

		public bool RequerCultura { get; set; }

		public bool PermiteLotes { get; set; }

		public TipoDeEstoque() {}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			var outro = obj as TipoDeEstoque;
			if (ReferenceEquals(null, outro)) return false;
			return Nome == outro.Nome;
		}

		public override int GetHashCode()
		{
			return Nome.GetHashCode();
		}

		public static bool operator ==(TipoDeEstoque left, TipoDeEstoque right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(TipoDeEstoque left, TipoDeEstoque right)
		{
			return !Equals(left, right);
		}

		public static TipoDeEstoque Tipo(int id)
		{
			// Ids outside 1 to 7 return null.
			return dicionarioDeTipos.ContainsKey(id) ? dicionarioDeTipos[id] : null;
		}

		public static List<TipoDeEstoque> Tipos(string vertical)
		{
			// Only the exact string "Agrícola" selects the agricultural flag, which gives all
			// seven types. Any other value, null included, uses the services flag and gives six,
			// leaving out ProdutoAgricola.
			return vertical == "Agrícola" ? tipos.Where(t => t.ExisteNoVerticalAgricola).ToList() : tipos.Where(t => t.ExisteNoVerticalDeServicos).ToList();
		}

		private TipoDeEstoque(int id, string nome, bool existeNoVerticalAgricola, bool existeNoVerticalDeServicos, bool requerCultura, bool permiteLotes)
		{
			Id = id;
			Nome = nome;
			ExisteNoVerticalAgricola = existeNoVerticalAgricola;
			ExisteNoVerticalDeServicos = existeNoVerticalDeServicos;
			RequerCultura = requerCultura;
			PermiteLotes = permiteLotes;
		}
	}
}
