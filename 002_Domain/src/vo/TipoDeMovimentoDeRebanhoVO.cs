/*
 * Catalogue of eleven herd movement types, each tagged with a nature of "Entrada", "Saída" or
 * "Pesagem". The instances are gathered in a list that Tipos exposes and that feeds an id
 * dictionary used by Tipo. Equality and hashing use Nome only, so Id and Natureza do not affect
 * comparisons.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.vo
{
	public class TipoDeMovimentoDeRebanhoVO
	{
		/// <summary>
		/// Ids follow neither declaration nor list order: transfer entry is 10 and transfer exit is
		/// 11, each placed beside the other entries or exits.
		/// </summary>
		public static TipoDeMovimentoDeRebanhoVO Inventario = new TipoDeMovimentoDeRebanhoVO(1, "Inventário", "Entrada"),
		Compra = new TipoDeMovimentoDeRebanhoVO(2, "Compra", "Entrada"),
		Nascimento = new TipoDeMovimentoDeRebanhoVO(3, "Nascimento", "Entrada"),
		EntradaPorTransferencia = new TipoDeMovimentoDeRebanhoVO(10, "Entrada por transferência", "Entrada"),
		OutrasEntradas = new TipoDeMovimentoDeRebanhoVO(4, "Outras entradas", "Entrada"),
		Venda = new TipoDeMovimentoDeRebanhoVO(5, "Venda", "Saída"),
		Abate = new TipoDeMovimentoDeRebanhoVO(6, "Abate", "Saída"),
		Perda = new TipoDeMovimentoDeRebanhoVO(7, "Perda", "Saída"),
		SaidaPorTransferencia = new TipoDeMovimentoDeRebanhoVO(11, "Saída por transferência", "Saída"),
		OutrasSaidas = new TipoDeMovimentoDeRebanhoVO(8, "Outras saídas", "Saída"),
		Pesagem = new TipoDeMovimentoDeRebanhoVO(9, "Pesagem", "Pesagem");

		private static readonly List<TipoDeMovimentoDeRebanhoVO> tipos = new List<TipoDeMovimentoDeRebanhoVO>
		{
			Inventario,
			Compra,
			Nascimento,
			EntradaPorTransferencia,
			OutrasEntradas,
			Venda,
			Abate,
			Perda,
			SaidaPorTransferencia,
			OutrasSaidas,
			Pesagem
		};

		private static readonly Dictionary<int, TipoDeMovimentoDeRebanhoVO> dicionarioDeTipos = tipos.ToDictionary(t => t.Id);

		public static List<TipoDeMovimentoDeRebanhoVO> Tipos
		{
			// Returns the shared static list itself, ordered as declared rather than by id. A
			// caller that adds or removes items changes what every caller sees, though the
			// dictionary stays as it was.
			get { return tipos; }
		}

		public int Id { get; set; }

		public string Nome { get; set; }

		public string Natureza { get; set; }

		public TipoDeMovimentoDeRebanhoVO() {}

		private TipoDeMovimentoDeRebanhoVO(int id, string nome, string natureza)
		{
			Id = id;
			Nome = nome;
			Natureza = natureza;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			var outro = obj as TipoDeMovimentoDeRebanhoVO;
			if (ReferenceEquals(null, outro)) return false;
			return Nome == outro.Nome;
		}

		public override int GetHashCode()
		{
			return Nome.GetHashCode();
		}

		public static bool operator ==(TipoDeMovimentoDeRebanhoVO left, TipoDeMovimentoDeRebanhoVO right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(TipoDeMovimentoDeRebanhoVO left, TipoDeMovimentoDeRebanhoVO right)
		{
			return !Equals(left, right);
		}

		public static TipoDeMovimentoDeRebanhoVO Tipo(int id)
		{
			// Ids 1 through 11 resolve, and anything else, e.g. 0 or 12, returns null.
			return dicionarioDeTipos.ContainsKey(id) ? dicionarioDeTipos[id] : null;
		}
	}
}
