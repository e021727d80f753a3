/*
 * Builds the default filter and loads, calculates and saves several sheets of the agricultural
 * budget: gross revenue, taxes on revenue and variable costs. Most load methods find the budget
 * version by the filter's year and level, read the area and production unit parameters and the
 * ledger account, and fill items through the class's loaders before computing derived columns.
 * Saving revenue updates, creates or deletes one record per field, then rebuilds the version's
 * taxes and fixed costs. Saving taxes deletes each affected field's taxes for the account and
 * recreates them from the sheet's percentages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.entity;
using Domain.type;
using static Domain.dto.FiltroOrcamentoAgricolaDTO;
using BusinessObjects.repository;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;

namespace BusinessObjects.manager
{
    public partial class OrcamentoAgricolaManager
    {
        #region Filtro
        /// <summary>
        /// Consulta a safra padrão do usuário logado. Se não existir, retorna VERÃO
        /// Consulta o ano padrão do usuário logado. Se não existir, retorna 0
        /// Carrega os IDs de todas as Empresas
        /// Carrega os IDs de todas as Fazendas
        /// Carrega todos os IDs de todas as Culturas que existem pelo menos uma lavoura criada no ano e safra informados
        /// </summary>
        /// <param name="idUsuario"></param>
        /// <returns></returns>
        public static FiltroDTO GetInitFiltro(int idUsuario)
        {
            // One context is shared by the culture and field join and by the farm and culture name
            // lookups below.
            var db = WorkingUnit.GetDb();
            var filtro = new FiltroDTO();

            var anoPadrao = new PreferenciaDeUsuarioRepository().ConsultaPreferencia(idUsuario, "ID_ANO_AGRICOLA");
            var safraPadrao = new PreferenciaDeUsuarioRepository().ConsultaPreferencia(idUsuario, "SAFRA");

            // Without a stored year preference the filter uses year id 0, which has no name.
            filtro.IdAno = anoPadrao == null ? 0 : anoPadrao.ValorDaVariavel.ToInt();
            // Without a stored season preference the season defaults to VERÃO, and the culture
            // list below is filtered by that season.
            filtro.Safra = safraPadrao == null ? "VERÃO" : safraPadrao.ValorDaVariavel;
            // Company and farm ids are ordered by id, so First() in the name lookups below picks
            // the lowest id.
            filtro.IdsEmpresas = new EmpresaRepository().ListaEmpresas().OrderBy(c => c.Id).Select(c => c.Id).ToList();
            filtro.IdsFazendas = new FazendaDAO().Lista().OrderBy(c => c.Id).Select(c => c.Id).ToList();

            // The join yields one culture id per matching field, not per culture, so a culture
            // with two fields in the chosen year and season appears twice in the list.
            filtro.IdsCulturas = (from cultura in CulturaDAO.GetAll(db)
                                  join lavoura in new LavouraDAO().Lista(db)
                                  on cultura.Id equals lavoura.IdCultura
                                  where
                                      lavoura.IdAnoAgricola == filtro.IdAno && lavoura.Safra == filtro.Safra
                                  select new { cultura, lavoura }).Select(a => a.cultura.Id).ToList();

            // The null-conditional leaves NomeAno null when the repository finds no year, as can
            // happen with the default id 0.
            filtro.NomeAno = new AnoAgricolaRepository().ConsultaAno(filtro.IdAno)?.AnoFormatado;
            // The farm name is used as a " - name" suffix only when exactly one farm exists;
            // otherwise the suffix is empty.
            filtro.NomeFazenda = filtro.IdsFazendas.Count == 1 ? " - " + FazendaDAO.Get(db, filtro.IdsFazendas.First()).Nome : string.Empty;
            // The count counts matching fields, so one culture with two fields gives a count of 2
            // and an empty suffix.
            filtro.NomeCultura = filtro.IdsCulturas.Count == 1 ? " - " + CulturaDAO.Get(db, filtro.IdsCulturas.First()).Nome : string.Empty;
            filtro.IsOperacional = false;

            return filtro;
        }
        #endregion
        #region Planilha de Orçamento Agrícola
        /// <summary>
        /// The version check runs before the groups are loaded, and the calculation runs last
        /// because it works on the loaded groups.
        /// </summary>
        public static PlanilhaDeOrcamentoAgricolaDTO LoadFormPlanilhaDeOrcamentoAgricola(FiltroDTO filtro)
        {
            var dto = new PlanilhaDeOrcamentoAgricolaDTO();

            dto.UnidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");
            dto.UnidadeDeProducao = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_PRODUCAO");

            checkVersao(filtro, dto);
            loadGrupos(filtro, dto);

            calculaPlanilhaDeOrcamentoAgricola(filtro, dto);

            return dto;
        }
        #endregion
        #region Planilha de Receita Bruta
        public static PlanilhaDeReceitaBrutaDTO LoadFormPlanilhaDeReceitaBruta(FiltroDTO filtro)
        {
            var dto = new PlanilhaDeReceitaBrutaDTO();
            // The version is chosen by the filter's year and level, and its id keys every revenue
            // record the save method reads and writes.
            dto.IdVersao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel).Id;
            dto.UnidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");
            dto.UnidadeDeProducao = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_PRODUCAO");

            // Only the account's id and name are copied into the sheet; the account id also scopes
            // the revenues that are later saved.
            var conta = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil);

            dto.IdContaContabil = conta.Id;
            dto.NomeDaContaContabil = conta.Nome;

            loadPlanilhaDeReceitaBruta(filtro, dto);
            // The calculation needs the loader's items, including the single total row it writes
            // into.
            CalculaPlanilhaDeReceitaBruta(dto);

            return dto;
        }

        /// <summary>
        /// Item rows get production = area × productivity and revenue = production × price; the
        /// total row gets summed area, production and revenue and an area-weighted productivity. A
        /// total row must be present, because FirstOrDefault returns null without one.
        /// </summary>
        public static void CalculaPlanilhaDeReceitaBruta(PlanilhaDeReceitaBrutaDTO dto)
        {
            foreach (var item in dto.Itens.Where(c => !c.IsTotal))
            {
                // If area or productivity is null the lifted product is null, so ?? 0 stores 0;
                // for example, area 10 and productivity 50 give 500, and price 2 then gives
                // revenue 1000.
                item.Producao = ((item.AreaDaLavoura) * (item.Produtividade) ?? 0);
                item.ReceitaBruta = ((item.Producao) * (item.Preco) ?? 0);
            }

            var itemTotal = dto.Itens.FirstOrDefault(c => c.IsTotal);

            itemTotal.AreaDaLavoura = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.AreaDaLavoura);
            // Weighted average: fields of 10 ha at 50 and 30 ha at 70 give total area 40 and
            // productivity 10×50/40 + 30×70/40 = 12.5 + 52.5 = 65.
            itemTotal.Produtividade = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.AreaDaLavoura * (c.Produtividade ?? 0) / itemTotal.AreaDaLavoura);
            itemTotal.Producao       = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.Producao);
            itemTotal.ReceitaBruta   = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.ReceitaBruta);
        }

        public static bool SaveFormPlanilhaDeReceitaBruta(PlanilhaDeReceitaBrutaDTO dto, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Existing revenues of this version and account are loaded once and matched to sheet
            // rows by the row's revenue id.
            var receitas = BusinessObjects.dao.ReceitaDeLavouraDAO.GetReceitas(dto.IdVersao, dto.IdContaContabil).ToList();

            foreach (var itemDto in dto.Itens.Where(c => !c.IsTotal))
            {
                var receita = receitas.FirstOrDefault(c => c.Id == itemDto.IdReceita);
                // A row with no matching record gets a new record keyed by the sheet's version,
                // the row's field and the sheet's account.
                if (receita == null)
                {
                    receita = new ReceitaDeLavoura();
                    receita.IdVersao = dto.IdVersao;
                    receita.IdLavoura = itemDto.IdLavoura;
                    receita.IdContaContabil = dto.IdContaContabil;
                }
                receita.Produtividade = itemDto.Produtividade ?? 0;
                receita.Producao = itemDto.Producao;
                receita.PrecoDeVenda = itemDto.Preco ?? 0;
                receita.ReceitaBruta = itemDto.ReceitaBruta;

                // A record is saved only when productivity or price is positive; the first failed
                // save stops the loop and returns false.
                if (
                    (receita.Produtividade > 0 || receita.PrecoDeVenda > 0) && GenericDAO<ReceitaDeLavoura>.Save(receita).HasErrors)
                {
                    errorMessage = "Erro ao salvar receita.";
                    return false;
                }
                else if (receita.Id > 0 && receita.Produtividade == 0 && receita.PrecoDeVenda == 0)
                {
                    if (!GenericDAO<ReceitaDeLavoura>.Delete(receita))
                    {
                        errorMessage = "Erro ao salvar receita.";
                        return false;
                    }
                }
            }

            // Taxes are rebuilt after all revenues are written because they derive from gross
            // revenue, and fixed costs are rebuilt after that; the first failure sets its own
            // message.
            if (!rebuildImpostos(dto.IdVersao))
            {
                errorMessage = "Erro ao atualizar impostos.";
                return false;
            }

            if (!rebuildCustosFixosDeLavoura(dto.IdVersao))
            {
                errorMessage = "Erro ao atualizar custos fixos.";
                return false;
            }

            return true;
        }
        #endregion
        #region Planilha de Impostos Sobre Receita

        /// <summary>
        /// Unlike the other load methods, this one reads no unit parameters and runs no calculation
        /// after loading.
        /// </summary>
        public static PlanilhaDeImpostosSobreReceitaDTO LoadFormPlanilhaDeImpostosSobreReceitaDTO(FiltroDTO filtro)
        {
            var dto = new PlanilhaDeImpostosSobreReceitaDTO();
            dto.IdVersao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel).Id;

            var conta = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil);

            dto.IdContaContabil = conta.Id;
            dto.NomeDaContaContabil = conta.Nome;

            loadPlanilhaDeImpostosSobreReceita(filtro, dto);

            return dto;
        }

        /// <summary>
        /// The three percentages are multiplied together, so dividing by 1,000,000 (100³) turns
        /// them into fractions; revenue 1000, rate 10, base 50 and sales share 100 give
        /// 1000×10×50×100/1,000,000 = 50.00.
        /// </summary>
        public static void CalculaPlanilhaDeImpostosSobreReceita(PlanilhaDeImpostosSobreReceitaDTO dto)
        {
            foreach (var itemDto in dto.Itens)
                itemDto.ValorDoImposto = Math.Round((itemDto.ValorDaReceita ?? 0) * (itemDto.Aliquota ?? 0) * (itemDto.PercBaseDeCalculo ?? 0) * (itemDto.PercDasDvendas ?? 0) / 1000000, 2);

            // The loop also computes a value for the total row, which is then replaced here by the
            // sum of the other rows.
            var itemTotal = dto.Itens.FirstOrDefault(c => c.IsTotal);
            itemTotal.ValorDoImposto = dto.Itens.Where(c => !c.IsTotal).Sum(c => c.ValorDoImposto);
        }

        public static bool SaveFormPlanilhaDeImpostosSobreReceita(PlanilhaDeImpostosSobreReceitaDTO dto, out string errorMessage)
        {
            AppDataContext db = WorkingUnit.GetDb();
            errorMessage = string.Empty;

            List<ImpostoDeLavoura> impostos = ImpostoDeLavouraDAO.GetImpostos(dto.IdVersao, dto.IdContaContabil).ToList();
            // Revenues are loaded for the whole version without an account filter, so gross
            // revenue sums across all revenue accounts.
            List<ReceitaDeLavoura> receitas = ReceitaDeLavouraDAO.GetReceitas(dto.IdVersao).ToList();

            VersaoDeOrcamentoAgricola versao = GenericDAO<VersaoDeOrcamentoAgricola>.Get(dto.IdVersao);

            // Fields are filtered by the version's agricultural year only, so every season's
            // fields of a farm and culture receive the same tax row.
            List<Lavoura> lavouras = new LavouraDAO().Lista(db, versao.IdAnoAgricola);

            foreach (var itemDto in dto.Itens.Where(c => !c.IsTotal))
            {
                // Each sheet row stands for a farm and culture pair and is applied to every
                // matching field of that year.
                foreach (var lavoura in lavouras.Where(c => c.IdFazenda == itemDto.IdFazenda && c.IdCultura == itemDto.IdCultura).ToList())
                {
                    // Existing taxes of the field for this account are deleted first, so each save
                    // replaces them rather than adding to them.
                    foreach (var item in impostos.Where(c => c.IdLavoura == lavoura.Id).ToList())
                        if (!GenericDAO<ImpostoDeLavoura>.Delete(item))
                        {
                            errorMessage = "Erro ao excluir imposto.";
                            return false;
                        }

                    // Rows marked Removed stop after the deletion, leaving the field without a tax
                    // for this account.
                    if (itemDto.State != Domain.type.State.Removed)
                    {
                        ReceitaDeLavoura receita = receitas.FirstOrDefault(c => c.IdLavoura == lavoura.Id);
                        decimal receitaBruta = receita == null ? 0 : receitas.Where(c => c.IdLavoura == lavoura.Id).Sum(c => c.ReceitaBruta);
                        ImpostoDeLavoura imposto = new ImpostoDeLavoura();
                        imposto.IdVersao = dto.IdVersao;
                        imposto.IdLavoura = lavoura.Id;
                        imposto.IdContaContabil = dto.IdContaContabil;
                        imposto.Aliquota = itemDto.Aliquota ?? 0;
                        imposto.PercBaseDeCalculo = itemDto.PercBaseDeCalculo ?? 0;
                        imposto.PercDasVendas = itemDto.PercDasDvendas ?? 0;
                        imposto.ReceitaBruta = receitaBruta;
                        // This mirrors the sheet formula but is not rounded, so the stored value
                        // can differ from the displayed one in the cents. The gross revenue is the
                        // sum of all revenues of the field in the version, across ledger accounts,
                        // and is 0 when the field has none.
                        imposto.ValorDoImposto = receitaBruta * (imposto.Aliquota / 100) * (imposto.PercBaseDeCalculo / 100) * (imposto.PercDasVendas / 100);

                        // A tax is stored only when at least one percentage is positive; with all
                        // three at zero the field keeps no record after the deletion above.
                        if (imposto.Aliquota > 0 || imposto.PercBaseDeCalculo > 0 || imposto.PercDasVendas > 0)
                        {
                            if (GenericDAO<ImpostoDeLavoura>.Save(imposto).HasErrors)
                            {
                                errorMessage = "Erro ao salvar imposto.";
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }
        #endregion
        #region Planilha de Custos Variáveis

        /// <summary>
        /// Follows the same pattern as the revenue sheet: version, units and account first, then
        /// the loader, then the calculation over the loaded items.
        /// </summary>
        public static PlanilhaDeCustosVariaveisDTO LoadFormPlanilhaDeCustosVariaveis(FiltroDTO filtro)
        {
            var dto = new PlanilhaDeCustosVariaveisDTO();
            dto.IdVersao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel).Id;
            dto.UnidadeDeArea = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_AREA");
            dto.UnidadeDeProducao = new ParametroDeSistemaRepository().ValorDeParametro("UNIDADE_DE_PRODUCAO");

            var conta = new ContaContabilRepository().ConsultaConta(filtro.IdContaContabil);

            dto.IdContaContabil = conta.Id;
            dto.NomeDaContaContabil = conta.Nome;

            loadPlanilhaDeCustosVariaveis(filtro, dto);

            CalculaPlanilhaDeCustosVariaveis(dto);

            return dto;
        }
        #endregion
    }
}
