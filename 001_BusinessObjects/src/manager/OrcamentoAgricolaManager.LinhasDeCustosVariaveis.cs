/*
 * Adds one variable-cost line per ledger account to the agricultural budget sheet. It looks up the
 * budget version for the filter's year and level, loads that version's costs, picks the qualifying
 * accounts in classification order, and totals each account's costs into its line.
 */
using System;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.manager
{
    public partial class OrcamentoAgricolaManager
    {
        private static void loadCustosVariaveis(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro, PlanilhaDeOrcamentoAgricolaDTO dto)
        {
            var db = WorkingUnit.GetDb();
            var versao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel);
            var custos = CustoVariavelDeLavouraDAO.GetCustos(versao.Id, filtro).ToList();
            // An account qualifies if it is active at the highest grade among all accounts, or if
            // any cost of this version points to it, so accounts with recorded costs appear even
            // when inactive.
            var contas = db.GetTable<ContaContabil>().Where(conta => conta.GrupoDeOrcamentoAgricola.Equals("CUSTOS VARIAVEIS")
                    && ((conta.Ativa && conta.Grau == db.GetTable<ContaContabil>().Max(c => c.Grau))
                        || db.GetTable<CustoVariavelDeLavoura>().Where(custo => custo.IdVersao == versao.Id).Select(custo => custo.IdContaContabil).Distinct().Contains(conta.Id))
                    ).OrderBy(conta => conta.Classificacao).Distinct().ToList();
            foreach (var conta in contas)
            {
                var item = new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO();
                item.IdConta = conta.Id;
                item.Grupo = "CUSTOS VARIAVEIS";
                item.Descricao = 7.Repeat(" ") + conta.Nome;
                item.TipoDeCustoVariavel = conta.TipoDeCustoVariavel;
                foreach (var custo in custos.Where(custo => custo.IdVersao == versao.Id
                    && custo.IdContaContabil == conta.Id))
                {
                    // Costs of 100 and 250 give a Valor of 350; an account without costs keeps the
                    // item's initial Valor.
                    item.Valor += custo.CustoVariavelTotal;
                }
                // Items go after whatever dto.Itens already holds.
                dto.Itens.Add(item);
            }
        }
    }
}
