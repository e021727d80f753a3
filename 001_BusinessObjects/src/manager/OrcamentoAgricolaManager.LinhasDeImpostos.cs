/*
 * Builds the tax rows of an agricultural budget sheet for the budget version matching the filter's
 * year and level. It adds one item per qualifying account in the "IMPOSTOS" group, with that
 * account's tax values summed.
 */
using System;
using System.Data.Linq;
using System.Linq;
using Domain.dto;
using Domain.entity;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using RENRAVO.Infra;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.manager
{
	public partial class OrcamentoAgricolaManager
	{
		private static void loadImpostos(Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro, PlanilhaDeOrcamentoAgricolaDTO dto)
		{
			var db = WorkingUnit.GetDb();

			var versao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel);

			var arregloImpostos = ImpostoDeLavouraDAO.GetImpostos(versao.Id, filtro).ToList();

			// An account qualifies if it is active and at the highest Grau of all accounts, or if
			// any tax in this version uses it, so inactive accounts that have taxes still get a
			// row.
			var contas = db.GetTable<ContaContabil>()
						.Where(conta => conta.GrupoDeOrcamentoAgricola.Equals("IMPOSTOS") && ( ( conta.Ativa && conta.Grau == db.GetTable<ContaContabil>().Max(c => c.Grau) ) || db.GetTable<ImpostoDeLavoura>().Where(imposto => imposto.IdVersao == versao.Id).Select(imposto => imposto.IdContaContabil).Distinct().Contains(conta.Id) ))
						.OrderBy(conta => conta.Classificacao)
						.Distinct()
						.ToList();

			foreach (var conta in contas)
			{
				var itemSombra = new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO
				                 	{
				                 		IdConta = conta.Id,
				                 		Grupo = "IMPOSTOS",
				                 		Descricao = MyString.Repeat(7, " ") + conta.Nome,
				                 		TipoDeCustoVariavel = conta.TipoDeCustoVariavel
				                 	};

				// Accounts with no matching tax are still added, with Valor left unchanged.
				foreach (var imposto in arregloImpostos.Where(imposto => imposto.IdVersao == versao.Id && imposto.IdContaContabil == conta.Id))
				{
					itemSombra.Valor += imposto.ValorDoImposto;
				}

				// Rows are appended in Classificacao order after whatever dto.Itens already holds.
				dto.Itens.Add(itemSombra);
			}
		}
	}
}
