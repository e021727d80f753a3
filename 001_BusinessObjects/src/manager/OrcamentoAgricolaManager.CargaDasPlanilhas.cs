/*
 * Loads the data behind the agricultural budget screens: the tax scenario form, the gross revenue,
 * variable cost and fixed cost sheets, the composition of budget and service accounts, and the
 * stock items budgeted per field. Most loaders select fields through getLavouras, so their rows
 * share one field set and order. The sheet loaders read the version and account ids already on the
 * DTO, replace its lists, and end with a total row that carries only its label and IsTotal. In the
 * cost sheets each column keeps its Index, and each row's Coeficientes list holds one entry per
 * column in the same order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.manager
{
    public partial class OrcamentoAgricolaManager
    {
        /// <summary>
        /// The farms and crops of the filter; each farm lists its fields in the filter with their
        /// gross revenue in the version, and the scenario starts with the total gross revenue.
        /// </summary>
        public static EditaCenarioDeImpostoDTO LoadFormEditaCenarioDeImposto(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            var db = WorkingUnit.GetDb();
            // The version is looked up by year and level; when none exists no revenue is read and
            // every amount below sums to 0.
            var versao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAno, filtro.Nivel);
            var lavouras = getLavouras(filtro);
            var idsLavouras = lavouras.Select(l => l.Id).ToList();
            // Revenues are limited to the version and to the fields selected by the filter.
            var receitas = versao == null
                ? new List<ReceitaDeLavoura>()
                : db.GetTable<ReceitaDeLavoura>().Where(r => r.IdVersao == versao.Id && idsLavouras.Contains(r.IdLavoura)).ToList();

            var dto = new EditaCenarioDeImpostoDTO();

            dto.Fazendas = new List<EditaCenarioDeImpostoDTO.FazendaDTO>();
            // Every chosen farm gets a row, even one with no field in the filter, which then shows
            // revenue 0.
            foreach (var fazenda in db.GetTable<Fazenda>().Where(f => filtro.IdsFazendas.Contains(f.Id)).OrderBy(f => f.Nome).ToList())
            {
                var fazendaDto = new EditaCenarioDeImpostoDTO.FazendaDTO
                {
                    IdFazenda = fazenda.Id,
                    Nome = fazenda.Nome,
                    Lavouras = lavouras.Where(l => l.IdFazenda == fazenda.Id).Select(l => new EditaCenarioDeImpostoDTO.LavouraDTO
                    {
                        IdLavoura = l.Id,
                        IdFazenda = l.IdFazenda,
                        IdCultura = l.IdCultura,
                        Receita = receitas.Where(r => r.IdLavoura == l.Id).Sum(r => r.ReceitaBruta)
                    }).ToList()
                };
                // The farm's revenue is the sum of its fields, and the scenario below is the sum
                // of the farms.
                fazendaDto.ReceitaBruta = fazendaDto.Lavouras.Sum(l => l.Receita);
                dto.Fazendas.Add(fazendaDto);
            }

            // Crops come from the filter's ids, not from the fields found, so a chosen crop
            // appears even with no field.
            dto.Culturas = db.GetTable<Cultura>().Where(c => filtro.IdsCulturas.Contains(c.Id)).OrderBy(c => c.Nome)
                .Select(c => new EditaCenarioDeImpostoDTO.CulturaDTO { IdCultura = c.Id, Nome = c.Nome }).ToList();

            dto.Cenario = new EditaCenarioDeImpostoDTO.CenarioDTO { ReceitaBruta = dto.Fazendas.Sum(f => f.ReceitaBruta) };

            return dto;
        }

        /// <summary>
        /// The fields of the filter year whose farm and crop are among the chosen ones and, unless
        /// the filter says "Todas", of its season; with plot, crop and variety names filled in.
        /// </summary>
        private static List<Lavoura> getLavouras(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            var db = WorkingUnit.GetDb();
            // "Todas" skips the season test; any other value must equal the field's season
            // exactly.
            return new LavouraDAO().Lista(db, filtro.IdAno)
                .Where(lavoura => filtro.IdsFazendas.Contains(lavoura.IdFazenda) &&
                                  filtro.IdsCulturas.Contains(lavoura.IdCultura) &&
                                  (filtro.Safra == "Todas" || lavoura.Safra == filtro.Safra))
                .OrderBy(lavoura => lavoura.NomeDaFazenda).ThenBy(lavoura => lavoura.CodigoDoTalhao).ThenBy(lavoura => lavoura.NomeDaCultura)
                .ToList();
        }

        /// <summary>
        /// One row per field of the filter, with the revenue it holds for the sheet's account in
        /// the version, then the total row.
        /// </summary>
        private static void loadPlanilhaDeReceitaBruta(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro, PlanilhaDeReceitaBrutaDTO dto)
        {
            // Revenues of the version for the sheet's account, matched to fields in memory.
            var receitas = ReceitaDeLavouraDAO.GetReceitas(dto.IdVersao, dto.IdContaContabil).ToList();

            dto.Itens = new List<PlanilhaDeReceitaBrutaDTO.ItemDTO>();
            foreach (var lavoura in getLavouras(filtro))
            {
                // If a field has more than one revenue for the account, only the first found is
                // shown.
                var receita = receitas.FirstOrDefault(c => c.IdLavoura == lavoura.Id);
                dto.Itens.Add(new PlanilhaDeReceitaBrutaDTO.ItemDTO
                {
                    IdReceita = receita == null ? 0 : receita.Id,
                    IdLavoura = lavoura.Id,
                    NomeDoTalhao = lavoura.CodigoENomeDoTalhao,
                    IdCultura = lavoura.IdCultura,
                    NomeDaCultura = lavoura.NomeDaCultura,
                    NomeDaVariedade = lavoura.NomeDaVariedade,
                    NomeDaUnidade = lavoura.NomeDaUnidadeDeNegocio,
                    AreaDaLavoura = lavoura.Area,
                    Produtividade = receita == null ? (decimal?)null : receita.Produtividade,
                    Producao = receita == null ? 0 : receita.Producao,
                    Preco = receita == null ? (decimal?)null : receita.PrecoDeVenda,
                    ReceitaBruta = receita == null ? 0 : receita.ReceitaBruta
                });
            }
            // The total row is appended with no amounts set here.
            dto.Itens.Add(new PlanilhaDeReceitaBrutaDTO.ItemDTO { IsTotal = true, NomeDoTalhao = "Total" });
        }

        /// <summary>
        /// Columns are the priced stock items of the groups allocated to the account, then the
        /// priced operations of the account; rows are the fields of the filter with the
        /// coefficients stored in the version, then the total row.
        /// </summary>
        private static void loadPlanilhaDeCustosVariaveis(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro, PlanilhaDeCustosVariaveisDTO dto)
        {
            var db = WorkingUnit.GetDb();

            dto.Colunas = new List<PlanilhaDeCustosVariaveisDTO.ColunaDTO>();

            // Only groups whose budget account is this sheet's account supply item columns.
            var idsGrupos = new GrupoDeEstoqueRepository().ListaGrupos().Where(g => g.IdContaOrcamento == dto.IdContaContabil).Select(g => g.Id).ToList();
            var precosDeInsumos = PrecoDeInsumoDAO.GetPrecos(filtro.IdAno).ToList();
            foreach (var item in new ItemDeEstoqueRepository().ListaItensDosGrupos(idsGrupos).OrderBy(i => i.Nome))
            {
                var preco = precosDeInsumos.FirstOrDefault(p => p.IdItemDeEstoque == item.Id);
                // Items without a price in the year get no column.
                if (preco == null)
                    continue;
                dto.Colunas.Add(new PlanilhaDeCustosVariaveisDTO.ColunaDTO
                {
                    Index = dto.Colunas.Count,
                    IdItemDeEstoque = item.Id,
                    Descricao = item.Nome,
                    Unidade = item.Unidade == null ? null : item.Unidade.Abreviatura,
                    Preco = preco.PrecoUnitario
                });
            }

            var operacoes = db.GetTable<OperacaoAgricola>().ToList();
            var unidades = db.GetTable<UnidadeDeMedida>().ToList();
            // Every priced operation of the account becomes a column after the item columns; with
            // 3 item columns the first operation gets Index 3.
            foreach (var preco in PrecoDeOperacaoDAO.GetPrecos(filtro.IdAno, dto.IdContaContabil).ToList())
            {
                // First requires every price to refer to an existing operation.
                var operacao = operacoes.First(o => o.Id == preco.IdOperacao);
                var unidade = unidades.FirstOrDefault(u => u.Id == operacao.IdUnidadeDeMedida);
                dto.Colunas.Add(new PlanilhaDeCustosVariaveisDTO.ColunaDTO
                {
                    Index = dto.Colunas.Count,
                    IdOperacao = operacao.Id,
                    Descricao = operacao.Nome,
                    Unidade = unidade == null ? null : unidade.Abreviatura,
                    Preco = preco.PrecoUnitario
                });
            }

            // Stored coefficients of the version and account, matched per field and column below.
            var custos = CustoVariavelDeLavouraDAO.GetCustos(dto.IdVersao, dto.IdContaContabil).ToList();

            dto.Itens = new List<PlanilhaDeCustosVariaveisDTO.ItemDTO>();
            foreach (var lavoura in getLavouras(filtro))
            {
                var item = new PlanilhaDeCustosVariaveisDTO.ItemDTO
                {
                    IdLavoura = lavoura.Id,
                    NomeDoTalhao = lavoura.CodigoENomeDoTalhao,
                    NomeDaCultura = lavoura.NomeDaCultura,
                    NomeDaVariedade = lavoura.NomeDaVariedade,
                    AreaDaLavoura = lavoura.Area,
                    Coeficientes = new List<decimal?>()
                };
                foreach (var coluna in dto.Colunas)
                {
                    // An item column matches on the item id; an operation column matches a row
                    // with no item and IdServico equal to the operation.
                    var custo = custos.FirstOrDefault(c => c.IdLavoura == lavoura.Id &&
                        (coluna.IdItemDeEstoque != null ? c.IdItemDeEstoque == coluna.IdItemDeEstoque : c.IdItemDeEstoque == null && c.IdServico == coluna.IdOperacao));
                    // One entry per column in column order; null where no coefficient is stored.
                    item.Coeficientes.Add(custo == null ? (decimal?)null : custo.CoeficienteDeUso);
                }
                dto.Itens.Add(item);
            }
            // The total row gets a null per column so its list is as long as the others.
            dto.Itens.Add(new PlanilhaDeCustosVariaveisDTO.ItemDTO { IsTotal = true, NomeDoTalhao = "Total", Coeficientes = dto.Colunas.Select(c => (decimal?)null).ToList() });
        }

        /// <summary>
        /// One row per chosen farm with fields in the filter: planted area, gross revenue of the
        /// version, and the corporate share and farm fixed cost stored for the account, then the
        /// total row.
        /// </summary>
        private static void loadPlanilhaDeCustosFixos(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro, PlanilhaDeCustosFixosDTO dto)
        {
            var db = WorkingUnit.GetDb();
            var lavouras = getLavouras(filtro);
            var idsLavouras = lavouras.Select(l => l.Id).ToList();
            // Revenues are read directly for the version, regardless of the account.
            var receitas = db.GetTable<ReceitaDeLavoura>().Where(r => r.IdVersao == dto.IdVersao && idsLavouras.Contains(r.IdLavoura)).ToList();
            var custos = CustoFixoDeLavouraDAO.GetCustos(dto.IdVersao, dto.IdContaContabil).ToList();
            var fazendas = db.GetTable<Fazenda>().Where(f => filtro.IdsFazendas.Contains(f.Id)).OrderBy(f => f.Nome).ToList();

            dto.Itens = new List<PlanilhaDeCustosFixosDTO.ItemDTO>();
            foreach (var fazenda in fazendas)
            {
                var idsDaFazenda = lavouras.Where(l => l.IdFazenda == fazenda.Id).Select(l => l.Id).ToList();
                // A chosen farm with no field in the filter gets no row, unlike the tax scenario
                // form.
                if (!idsDaFazenda.Any())
                    continue;
                // Fixed costs are summed over the farm's fields for the corporate share and the
                // farm amount.
                var custosDaFazenda = custos.Where(c => idsDaFazenda.Contains(c.IdLavoura)).ToList();
                dto.Itens.Add(new PlanilhaDeCustosFixosDTO.ItemDTO
                {
                    IdFazenda = fazenda.Id,
                    NomeDaFazenda = fazenda.Nome,
                    AreaPlantada = lavouras.Where(l => l.IdFazenda == fazenda.Id).Sum(l => l.Area),
                    ReceitaBruta = receitas.Where(r => idsDaFazenda.Contains(r.IdLavoura)).Sum(r => r.ReceitaBruta),
                    PercRateioCorporativo = custosDaFazenda.Sum(c => c.PercRateioCorporativo),
                    CustoFixo = custosDaFazenda.Sum(c => c.ValorRateioFazenda)
                });
            }
            dto.Itens.Add(new PlanilhaDeCustosFixosDTO.ItemDTO { IsTotal = true, NomeDaFazenda = "Total" });
        }

        /// <summary>
        /// Available groups are those tied to no budget account; allocated ones are tied to this
        /// account. Each group lists its stock items with their price in the version's year.
        /// </summary>
        private static void loadComposicaoDeContaDeOrcamento(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro, ComposicaoDeContaDeOrcamentoDTO dto)
        {
            // Groups tied to another account are left out entirely.
            var grupos = new GrupoDeEstoqueRepository().ListaGrupos()
                .Where(g => g.IdContaOrcamento == null || g.IdContaOrcamento == dto.IdContaContabil)
                .OrderBy(g => g.Nome).ToList();
            var itens = new ItemDeEstoqueRepository().ListaItensDosGrupos(grupos.Select(g => g.Id).ToList());
            // The version's year selects the item prices.
            var versao = GenericDAO<VersaoDeOrcamentoAgricola>.Get(dto.IdVersaoDeOrcamento);
            var precos = PrecoDeInsumoDAO.GetPrecos(versao.IdAnoAgricola).ToList();

            dto.GruposDisponiveis = new BindingList<ComposicaoDeContaDeOrcamentoDTO.GrupoDTO>();
            dto.GruposAlocados = new BindingList<ComposicaoDeContaDeOrcamentoDTO.GrupoDTO>();
            foreach (var grupo in grupos)
            {
                var grupoDto = new ComposicaoDeContaDeOrcamentoDTO.GrupoDTO
                {
                    IdGrupo = grupo.Id,
                    Nome = grupo.Nome,
                    Itens = new BindingList<ComposicaoDeContaDeOrcamentoDTO.ItemDTO>()
                };
                foreach (var item in itens.Where(i => i.IdGrupo == grupo.Id).OrderBy(i => i.Nome))
                {
                    var preco = precos.FirstOrDefault(p => p.IdItemDeEstoque == item.Id);
                    grupoDto.Itens.Add(new ComposicaoDeContaDeOrcamentoDTO.ItemDTO
                    {
                        IdGrupo = grupo.Id,
                        IdItem = item.Id,
                        Descricao = item.Nome,
                        Unidade = item.Unidade == null ? null : item.Unidade.Abreviatura,
                        Preco = preco == null ? 0 : preco.PrecoUnitario
                    });
                }
                // A null budget account marks a group as available; otherwise it is already
                // allocated to this account.
                if (grupo.IdContaOrcamento == null)
                    dto.GruposDisponiveis.Add(grupoDto);
                else
                    dto.GruposAlocados.Add(grupoDto);
            }
        }

        /// <summary>
        /// Available operations are those tied to no account; allocated ones are tied to this
        /// account, with their price in the version's year.
        /// </summary>
        private static void loadComposicaoDeContaDeServico(FiltroOrcamentoAgricolaDTO.FiltroDTO filtro, ComposicaoDeContaDeServicoDTO dto)
        {
            var db = WorkingUnit.GetDb();
            var versao = GenericDAO<VersaoDeOrcamentoAgricola>.Get(dto.IdVersaoDeOrcamento);
            // Prices are read for the year and for this account only.
            var precos = PrecoDeOperacaoDAO.GetPrecos(versao.IdAnoAgricola, dto.IdContaContabil).ToList();
            var unidades = db.GetTable<UnidadeDeMedida>().ToList();
            // Operations tied to other accounts are excluded, as with groups.
            var operacoes = db.GetTable<OperacaoAgricola>()
                .Where(o => o.IdContaContabil == null || o.IdContaContabil == dto.IdContaContabil)
                .OrderBy(o => o.Nome).ToList();

            dto.OperacoesDisponiveis = new BindingList<ComposicaoDeContaDeServicoDTO.OperacaoDTO>();
            dto.OperacoesAlocadas = new BindingList<ComposicaoDeContaDeServicoDTO.OperacaoDTO>();
            foreach (var operacao in operacoes)
            {
                var unidade = unidades.FirstOrDefault(u => u.Id == operacao.IdUnidadeDeMedida);
                var preco = precos.FirstOrDefault(p => p.IdOperacao == operacao.Id);
                var operacaoDto = new ComposicaoDeContaDeServicoDTO.OperacaoDTO
                {
                    IdOperacao = operacao.Id,
                    Nome = operacao.Nome,
                    Unidade = unidade == null ? null : unidade.Abreviatura,
                    Preco = preco == null ? 0 : preco.PrecoUnitario
                };
                // Split on the same rule as groups: no account means available.
                if (operacao.IdContaContabil == null)
                    dto.OperacoesDisponiveis.Add(operacaoDto);
                else
                    dto.OperacoesAlocadas.Add(operacaoDto);
            }
        }

        /// <summary>
        /// The stock items budgeted for the chosen fields (or, with none chosen, for the fields of
        /// the farm, crop, year and season), from the operational version when the year has one and
        /// the tactical one otherwise. Each field is a column; each item a row holding its
        /// coefficient of use and the field area where it is budgeted.
        /// </summary>
        private InsumosDoOrcamentoDTO getInsumosDoOrcamento(FiltroDeInsumosDoOrcamentoDTO filtro)
        {
            var db = WorkingUnit.GetDb();
            var dto = new InsumosDoOrcamentoDTO
            {
                Colunas = new List<InsumosDoOrcamentoDTO.ColunaDTO>(),
                Itens = new List<InsumosDoOrcamentoDTO.LinhaDTO>()
            };

            // The operational version is used when the year has an operational budget, otherwise
            // the tactical one; with no version the DTO comes back with empty lists.
            var versao = new VersaoDeOrcamentoAgricolaDAO().Consulta(filtro.IdAnoAgricola, ExisteOrcamentoOperacional(filtro.IdAnoAgricola) ? "OPERACIONAL" : "TATICO");
            if (versao == null)
                return dto;

            // A non-empty list of field ids takes precedence; otherwise fields are chosen by farm,
            // crop and season.
            var lavouras = new LavouraDAO().Lista(db, filtro.IdAnoAgricola)
                .Where(l => filtro.idsLavouras != null && filtro.idsLavouras.Any()
                    ? filtro.idsLavouras.Contains(l.Id)
                    : l.IdFazenda == filtro.IdFazenda && l.IdCultura == filtro.IdCultura && l.Safra == filtro.Safra)
                .OrderBy(l => l.CodigoDoTalhao).ToList();

            foreach (var lavoura in lavouras)
            {
                // Each field becomes a column, identified by its plot.
                dto.Colunas.Add(new InsumosDoOrcamentoDTO.ColunaDTO
                {
                    Index = dto.Colunas.Count,
                    IdTalhao = lavoura.IdTalhao,
                    Descricao = lavoura.CodigoENomeDoTalhao
                });
            }

            var idsLavouras = lavouras.Select(l => l.Id).ToList();
            // Only costs of stock items count; operation costs have no item id and are excluded.
            var custos = db.GetTable<CustoVariavelDeLavoura>()
                .Where(c => c.IdVersao == versao.Id && c.IdItemDeEstoque != null && idsLavouras.Contains(c.IdLavoura))
                .ToList();
            // Items of all groups are read, keeping only those with at least one cost, sorted by
            // name.
            var itens = new ItemDeEstoqueRepository().ListaItensDosGrupos(new GrupoDeEstoqueRepository().ListaGrupos().Select(g => g.Id).ToList())
                .Where(i => custos.Any(c => c.IdItemDeEstoque == i.Id))
                .OrderBy(i => i.Nome).ToList();

            foreach (var item in itens)
            {
                var linha = new InsumosDoOrcamentoDTO.LinhaDTO
                {
                    IdItemDeEstoque = item.Id,
                    NomeDoItemDeEstoque = item.Nome,
                    Unidade = item.Unidade == null ? null : item.Unidade.Abreviatura,
                    IdGrupoDeEstoque = item.IdGrupo,
                    Coeficientes = new List<decimal?>(),
                    Areas = new List<decimal?>()
                };
                foreach (var lavoura in lavouras)
                {
                    var custosDoItem = custos.Where(c => c.IdLavoura == lavoura.Id && c.IdItemDeEstoque == item.Id).ToList();
                    // Coefficients of several cost rows for the same field and item are summed,
                    // for example 0.5 and 0.25 give 0.75.
                    linha.Coeficientes.Add(custosDoItem.Any() ? custosDoItem.Sum(c => c.CoeficienteDeUso) : (decimal?)null);
                    // The field area is given only where the item is budgeted, and null elsewhere.
                    linha.Areas.Add(custosDoItem.Any() ? lavoura.Area : (decimal?)null);
                }
                dto.Itens.Add(linha);
            }

            return dto;
        }
    }
}
