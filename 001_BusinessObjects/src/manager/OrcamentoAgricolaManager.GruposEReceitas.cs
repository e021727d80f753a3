/*
 * Builds the item list of an agricultural budget spreadsheet and the estimated crop production for
 * a filter. checkVersao finds the budget version for the filter's year and level, or creates one,
 * and stores its id on the DTO. loadGrupos adds group header rows in a fixed order that runs from
 * gross revenue through taxes, variable and fixed costs to the operating result, and calls each
 * group's loader right after its header. Every method takes its data context from WorkingUnit.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using static Domain.dto.FiltroOrcamentoAgricolaDTO;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

#endregion

namespace BusinessObjects.manager
{
    public partial class OrcamentoAgricolaManager
    {
        #region PlanilhaDeOrcamentoAgricola
        /// <summary>
        /// Adds productivity times area over the revenues of the filter's version, joined to their
        /// crops and limited to the filter's year, farms and crops. For example, 60 × 100 plus 50 ×
        /// 20 gives 7000.
        /// </summary>
        private static decimal getProducaoEstimadaDasLavouras(FiltroDTO filtro)
        {
            var db = WorkingUnit.GetDb();
            var versao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel);

            var lavouras = from receita in db.GetTable<ReceitaDeLavoura>()
                           join lavoura in db.GetTable<Lavoura>() on receita.IdLavoura equals lavoura.Id
                           where receita.IdVersao == versao.Id &&
                                 lavoura.IdAnoAgricola == filtro.IdAno &&
                                 filtro.IdsFazendas.Contains(lavoura.IdFazenda) &&
                                 filtro.IdsCulturas.Contains(lavoura.IdCultura)
                           select new { receita, lavoura };
            // "Todas" keeps every season; any other value keeps only crops of that season.
            if (filtro.Safra != "Todas")
                lavouras = lavouras.Where(c => c.lavoura.Safra == filtro.Safra);

            // Returns 0 when no row matches instead of summing an empty set.
            return !lavouras.Any() ? 0 : lavouras.Sum(c => c.receita.Produtividade * c.lavoura.Area);
        }


        /// <summary>
        /// Picks the level from IsOperacional rather than from filtro.Nivel, and saves a new
        /// version for the year and level when none is found.
        /// </summary>
        private static void checkVersao(FiltroDTO filtro, PlanilhaDeOrcamentoAgricolaDTO dto)
        {
            var nivel = filtro.IsOperacional ? "OPERACIONAL" : "TATICO";
            var versao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, nivel);
            if (versao == null)
            {
                versao = new VersaoDeOrcamentoAgricola();
                versao.IdAnoAgricola = filtro.IdAno;
                versao.Nivel = nivel;
                GenericDAO<VersaoDeOrcamentoAgricola>.Save(versao);
            }

            dto.IdVersao = versao.Id;
        }

        /// <summary>
        /// Row order is the spreadsheet order. Each loader runs right after its header, so its
        /// account rows land beneath that header and before the next one.
        /// </summary>
        private static void loadGrupos(FiltroDTO filtro, PlanilhaDeOrcamentoAgricolaDTO dto)
        {
            dto.Itens = new List<PlanilhaDeOrcamentoAgricolaDTO.ItemDTO>();

            dto.Itens.Add(new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO() { Grupo = "RECEITA BRUTA", Descricao = "(+) Receita bruta" });
            loadReceitas(filtro, dto);
            dto.Itens.Add(new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO() { Grupo = "IMPOSTOS", Descricao = "(-) Impostos incidentes sobre as receitas" });
            loadImpostos(filtro, dto);
            dto.Itens.Add(new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO() { Grupo = "RECEITA LIQUIDA", Descricao = "(=) Receita líquida" });
            dto.Itens.Add(new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO() { Grupo = "CUSTOS VARIAVEIS", Descricao = "(-) Custos variáveis" });
            loadCustosVariaveis(filtro, dto);
            dto.Itens.Add(new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO() { Grupo = "MARGEM DE CONTRIBUICAO", Descricao = "(=) Margem de contribuição" });
            dto.Itens.Add(new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO() { Grupo = "CUSTOS FIXOS", Descricao = "(-) Custos fixos" });
            loadCustosFixos(filtro, dto);
            dto.Itens.Add(new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO() { Grupo = "RESULTADO OPERACIONAL", Descricao = "(=) Resultado operacional" });
        }

        private static void loadReceitas(FiltroDTO filtro, PlanilhaDeOrcamentoAgricolaDTO dto)
        {
            var db = WorkingUnit.GetDb();
            var versao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel);
            // Loads the version's revenues once, so each account's total below is summed in
            // memory.
            var receitas = ReceitaDeLavouraDAO.GetReceitas(versao.Id, filtro).ToList();

            // Like the other groups: "RECEITA BRUTA" accounts active at the deepest Grau, or that
            // hold a revenue in this version; the All() filter skips accounts already listed.
            var contas = db.GetTable<ContaContabil>().Where(conta => conta.GrupoDeOrcamentoAgricola.Equals("RECEITA BRUTA") && ((conta.Ativa && conta.Grau == db.GetTable<ContaContabil>().Max(c => c.Grau)) || db.GetTable<ReceitaDeLavoura>().Where(receita => receita.IdVersao == versao.Id).Select(receita => receita.IdContaContabil).Distinct().Contains(conta.Id)))
                .OrderBy(conta => conta.Classificacao).Distinct().AsEnumerable().Where(conta => dto.Itens.All(item => item.IdConta != conta.Id)).ToList();
            // Adds one row per account, indented by seven spaces under its header. Its Valor is
            // the sum of ReceitaBruta over the revenues booked to that account, so an account with
            // no revenue adds nothing.
            foreach (var conta in contas)
            {
                var item = new PlanilhaDeOrcamentoAgricolaDTO.ItemDTO();
                item.IdConta = conta.Id;
                item.Grupo = "RECEITA BRUTA";
                item.Descricao = MyString.Repeat(7, " ") + conta.Nome;
                item.TipoDeCustoVariavel = conta.TipoDeCustoVariavel;
                foreach (var itemReceita in receitas.Where(receita => receita.IdContaContabil == conta.Id))
                    item.Valor += itemReceita.ReceitaBruta;
                dto.Itens.Add(item);
            }
        }
        #endregion
    }
}
