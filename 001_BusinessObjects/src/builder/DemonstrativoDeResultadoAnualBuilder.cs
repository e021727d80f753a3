/*
 * Builds an annual income statement by loading the deepest-grade accounts into per-group blocks,
 * each headed by a root row, then summing each account's postings into a signed value. When
 * requested, it inserts projected stock lines, then computes group totals and derived results, and
 * finally trims, sorts and indents the rows. All steps share the DTO's Detalhes list, and several
 * of them replace it with a new BindingList. The order in MontaRelatorio matters: projected lines
 * must exist before totals are computed, and rows are removed only after totals are computed, so
 * the totals still include rows that are later hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using Domain.bo;
using BusinessObjects.repository;
using Domain.dto;
using RENRAVO.Infra.TypeExtension;
using Domain.constants;
using Domain.entity;
using Domain.view;
using BusinessObjects.dao;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoAnualBuilder : BuilderBase
    {
        /// <summary>
        /// Highest Grau among all accounts. It queries the repository again on every read, so
        /// reading it inside a filter lambda can repeat that query.
        /// </summary>
        private int MaiorGrau
        {
            get
            {
                return
                    new ContaContabilRepository()
                    .ListaContas()
                    .Select(c => c.Grau)
                    .Max();
            }
        }

        /// <summary>
        /// All accounts ordered by DRE group; carregaContas sorts each group again by
        /// Classificacao.
        /// </summary>
        private IQueryable<ContaContabilBO> QueryContas
        {
            get
            {
                var query = new ContaContabilRepository()
                    .ListaContas()
                    .OrderBy(conta => conta.GrupoDoDRE);

                return query.AsQueryable();
            }
        }

        /// <summary>
        /// The filter's string options are matched exactly; a value that matches no option leaves
        /// that step out. The pipeline runs once per call on a fresh DTO, and calcula's "+=" relies
        /// on that.
        /// </summary>
        public DemonstrativoDeResultadoAnualDTO MontaRelatorio(FiltroDoDemonstrativoDeResultadoAnualDTO filtro)
        {
            DemonstrativoDeResultadoAnualDTO relatorio = new DemonstrativoDeResultadoAnualDTO();

            montaCabecalho(relatorio, filtro);
            carregaContas(relatorio);
            carregaMovimentos(relatorio, filtro);

            // The projections run after carregaMovimentos, so their IdConta 0 rows are never
            // matched against posting sums, and before calcula, so their values count in group
            // totals.
            if (filtro.IncluirProjecaoDeResultadosAgricolas)
            {
                projetaReceitaBrutaAgricola(relatorio, filtro);
                projetaDeducoesDaReceitaBrutaAgricola(relatorio, filtro);
                if (filtro.CriterioDeApuracao == "Custos dos Produtos Vendidos")
                    projetaCustosAgricolas(relatorio, filtro);
            }

            // Removal follows calcula, so root totals keep the values of detail rows that are
            // filtered out.
            calcula(relatorio);
            removeContasForaDeGrau(relatorio, filtro);
            removeContasSemMovimentacao(relatorio);
            if (filtro.Ordem == "Valor")
                ordenaPorValor(relatorio);
            if (filtro.Ordem == "Alfabética")
                ordenaPorNomeDaConta(relatorio);

            // Indentation is applied last, so alphabetical sorting and the exact-name lookups on
            // root rows see unpadded names.
            aplicaRecuo(relatorio);

            return relatorio;
        }

        /// <summary>
        /// Header values are stored both as properties and as a label-to-value dictionary with
        /// fixed, distinct keys. A year id of 0 or less gives an empty year text. Any empty or
        /// multi-item selection of companies or units shows "Várias".
        /// </summary>
        private void montaCabecalho(DemonstrativoDeResultadoAnualDTO demonstrativo, FiltroDoDemonstrativoDeResultadoAnualDTO filtro)
        {
            demonstrativo.Cabecalho = new DemonstrativoDeResultadoAnualDTO.CabecalhoClass();
            demonstrativo.Cabecalho.AnoAgricola = filtro.IdAnoAgricola > 0 ? new AnoAgricolaRepository().ConsultaAno(filtro.IdAnoAgricola).AnoFormatado : string.Empty;
            var empresas = new EmpresaRepository().ListaEmpresas(filtro.IdsEmpresas);
            demonstrativo.Cabecalho.Empresas = (empresas.Count == 1) ? empresas.First().Nome : "Várias";
            var unidades = new UnidadeDeNegocioRepository().ListaUnidades(filtro.IdsUnidadesDeNegocio);
            demonstrativo.Cabecalho.Unidades = (unidades.Count == 1) ? unidades.First().Nome : "Várias";
            demonstrativo.Cabecalho.IncluirLancamentosSemUnidadeDefinida = filtro.IncluirLancamentosSemUnidadeDefinida ? "Sim" : "Não";
            demonstrativo.Cabecalho.Descricoes = new Dictionary<string, string>();
            demonstrativo.Cabecalho.Descricoes.Add("Ano:", demonstrativo.Cabecalho.AnoAgricola);
            demonstrativo.Cabecalho.Descricoes.Add("Empresas:", demonstrativo.Cabecalho.Empresas);
            demonstrativo.Cabecalho.Descricoes.Add("Unidades de negócio:", demonstrativo.Cabecalho.Unidades);
            demonstrativo.Cabecalho.Descricoes.Add("Lançamentos sem unidade:", demonstrativo.Cabecalho.IncluirLancamentosSemUnidadeDefinida);
        }

        /// <summary>
        /// Creates one root row (Grau 0, GrupoDoDRE left unset) for each report group, followed by
        /// that group's accounts ordered by Classificacao. Only accounts at the top grade are
        /// loaded. Accounts whose group is not in the report list are dropped, and a group with no
        /// accounts still gets its root row.
        /// </summary>
        private void carregaContas(DemonstrativoDeResultadoAnualDTO demonstrativo)
        {
            var query =
                from c in QueryContas
                where c.Grau == MaiorGrau
                where c.GrupoDoDRE != "NÃO SE APLICA"
                select c;

            var lookup = query.ToLookup(c => c.GrupoDoDRE);

            demonstrativo.Detalhes = new BindingList<DemonstrativoDeResultadoAnualDTO.Detalhe>();

            foreach (var nomeDoGrupo in GruposDoDRE.GruposParaRelatorio)
            {
                // A root row is recognised elsewhere by Grau 0 and by GrupoDoDRE being null;
                // calcula and carregaMovimentos rely on this.
                var detalheRaiz = new DemonstrativoDeResultadoAnualDTO.Detalhe();
                detalheRaiz.Grau = 0;
                detalheRaiz.NomeDaConta = nomeDoGrupo;
                demonstrativo.Detalhes.Add(detalheRaiz);

                // A lookup returns an empty sequence for a missing key, so a group without
                // accounts yields no rows here.
                var lista =
                    lookup[nomeDoGrupo]
                    .Where(row => row.GrupoDoDRE == detalheRaiz.NomeDaConta)
                    .OrderBy(row => row.Classificacao)
                    .ToList();

                foreach (var conta in lista)
                {
                    var detalhe = new DemonstrativoDeResultadoAnualDTO.Detalhe();
                    detalhe.IdConta = conta.Id;
                    detalhe.Grau = conta.Grau;
                    detalhe.Natureza = conta.Natureza;
                    // The display name carries the short code, e.g. Nome "Vendas" and
                    // CodigoReduzido "3101" give "Vendas (3101)".
                    detalhe.NomeDaConta = string.Format("{0} ({1})", conta.Nome, conta.CodigoReduzido);
                    // The group name links the row to its root; calcula and both sort methods
                    // match on it.
                    detalhe.GrupoDoDRE = detalheRaiz.NomeDaConta;
                    demonstrativo.Detalhes.Add(detalhe);
                }
            }
        }

        /// <summary>
        /// Sums each account's postings for the selected year and companies into debits and
        /// credits, then writes a signed value on the matching detail row. Root rows and accounts
        /// with no postings keep their existing ValorTotal.
        /// </summary>
        private void carregaMovimentos(DemonstrativoDeResultadoAnualDTO demonstrativo, FiltroDoDemonstrativoDeResultadoAnualDTO filtro)
        {
            var query = QueryPartidas;
            query = query.Where(p => p.IdAnoAgricola == filtro.IdAnoAgricola);
            query = query.Where(p => filtro.IdsEmpresas.Contains(p.IdEmpresa));

            // When this flag is true, entries from the selected units and those without a unit
            // are counted.
            if (filtro.IncluirLancamentosSemUnidadeDefinida == false)
                query = query.Where(p => p.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(p.IdUnidadeDeNegocio.Value));
            else
                query = query.Where(p => p.IdUnidadeDeNegocio == null || filtro.IdsUnidadesDeNegocio.Contains(p.IdUnidadeDeNegocio.Value));

            // Each cost criterion excludes postings from the other cost group, so costs are not
            // counted twice; any other criterion keeps both groups.
            if (filtro.CriterioDeApuracao == "Custos de Produção")
                query = query.Where(p => p.GrupoDoDRE != "CUSTOS DOS PRODUTOS VENDIDOS");

            if (filtro.CriterioDeApuracao == "Custos dos Produtos Vendidos")
                query = query.Where(p => p.GrupoDoDRE != "CUSTOS");

            // Grouping by account yields unique keys, so the ToDictionary below cannot meet a
            // duplicate.
            var movimentos = query
                .GroupBy(partida => partida.IdConta)
                .Select(grupo => new Movimento()
                {
                    IdConta = grupo.Key,
                    ValorDosDebitos = grupo.Sum(p => p.Natureza == "DEBITO" ? p.Valor : 0),
                    ValorDosCreditos = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : 0),
                });

            var dict = movimentos.ToDictionary(m => m.IdConta);

            foreach (var detalhe in demonstrativo.Detalhes)
            {
                if (detalhe.GrupoDoDRE == null)
                    continue;

                if (!dict.ContainsKey(detalhe.IdConta))
                    continue;

                var c = dict[detalhe.IdConta];
                var debitos = c.ValorDosDebitos;
                var creditos = c.ValorDosCreditos;

                // The value is credits minus debits, negated for debit-nature accounts, so both
                // show as positive in their normal direction. With debits 500 and credits 200, a
                // DEVEDORA account gets -200 - (-500) = 300, and a credit-nature account gets 200
                // - 500 = -300.
                if (detalhe.Natureza == "DEVEDORA")
                {
                    debitos = -debitos;
                    creditos = -creditos;
                }

                detalhe.ValorTotal = creditos - debitos;
            }
        }

        /// <summary>
        /// Adds one projected RECEITA BRUTA row per stock item with positive gross revenue in the
        /// chosen scenario, companies and units. Stock with no unit is excluded whatever the unit
        /// flag says. The rows go just before the DEDUÇÕES DA RECEITA BRUTA root, in item-name
        /// order. Single throws if that root row is missing or repeated.
        /// </summary>
        private void projetaReceitaBrutaAgricola(DemonstrativoDeResultadoAnualDTO demonstrativo, FiltroDoDemonstrativoDeResultadoAnualDTO filtro)
        {
            var grau = new GrauDeContaContabilDAO().ConsultaMaiorGrau().Grau;

            var linhaDestino = demonstrativo.Detalhes.Where(d => d.NomeDaConta == "DEDUÇÕES DA RECEITA BRUTA" && d.Grau == 0).Single();
            var indice = demonstrativo.Detalhes.IndexOf(linhaDestino);

            // The join is used only to require a matching storage location; the selected row is
            // the view row itself.
            var receitasBrutas =
                from receita in Db.GetTable<ViewProjecaoDeValorDeEstoque>()
                join local in Db.LocaisDeArmazenagem on receita.IdLocal equals local.Id
                where receita.IdCenario == filtro.IdCenario
                where receita.ReceitaBruta > 0
                where filtro.IdsEmpresas.Contains(receita.IdEmpresa)
                where receita.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(receita.IdUnidadeDeNegocio.Value)
                orderby receita.NomeDoItem
                select receita;

            foreach (var rb in receitasBrutas)
            {
                var detalhe = new DemonstrativoDeResultadoAnualDTO.Detalhe();
                detalhe.IdConta = 0;
                detalhe.Grau = grau;
                detalhe.Natureza = "CREDORA";
                detalhe.NomeDaConta = string.Format(
                    "*** Estoque de {0} {1} ({2} Kg a R$ {3}/saca)",
                    rb.NomeDoItem,
                    rb.NomeDoLocal,
                    rb.QuantidadeAtual.Formatted("###,###,##0.####"),
                    rb.PrecoBruto.Formatted());
                detalhe.GrupoDoDRE = "RECEITA BRUTA";
                detalhe.ValorTotal = rb.ReceitaBruta;
                // Advancing the index after each insert keeps the rows in item-name order rather
                // than reversing them.
                demonstrativo.Detalhes.Insert(indice, detalhe);
                indice++;
            }
        }

        /// <summary>
        /// Same approach as the gross revenue projection, for positive revenue deductions. The rows
        /// are inserted just before the RECEITA LÍQUIDA root and use the deduction amount as their
        /// value.
        /// </summary>
        private void projetaDeducoesDaReceitaBrutaAgricola(DemonstrativoDeResultadoAnualDTO demonstrativo, FiltroDoDemonstrativoDeResultadoAnualDTO filtro)
        {
            var grau = new GrauDeContaContabilDAO().ConsultaMaiorGrau().Grau;

            var linhaDestino = demonstrativo.Detalhes.Where(d => d.NomeDaConta == "RECEITA LÍQUIDA" && d.Grau == 0).Single();
            var indice = demonstrativo.Detalhes.IndexOf(linhaDestino);

            var deducoes =
                from receita in Db.GetTable<ViewProjecaoDeValorDeEstoque>()
                join local in Db.LocaisDeArmazenagem on receita.IdLocal equals local.Id
                where receita.IdCenario == filtro.IdCenario
                where receita.DescontosDaReceitaBruta > 0
                where filtro.IdsEmpresas.Contains(receita.IdEmpresa)
                where receita.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(receita.IdUnidadeDeNegocio.Value)
                orderby receita.NomeDoItem
                select receita;

            foreach (var ded in deducoes)
            {
                var detalhe = new DemonstrativoDeResultadoAnualDTO.Detalhe();
                detalhe.IdConta = 0;
                detalhe.Grau = grau;
                detalhe.Natureza = "DEVEDORA";
                detalhe.NomeDaConta = string.Format(
                    "*** Estoque de {0} {1} ({2}%)",
                    ded.NomeDoItem,
                    ded.NomeDoLocal,
                    ded.PercentagemDeDesconto.Formatted());
                detalhe.GrupoDoDRE = "DEDUÇÕES DA RECEITA BRUTA";
                detalhe.ValorTotal = ded.DescontosDaReceitaBruta;
                demonstrativo.Detalhes.Insert(indice, detalhe);
                indice++;
            }
        }

        /// <summary>
        /// Adds projected cost rows to the CUSTOS group just before the LUCRO BRUTO root. Only
        /// items with both positive revenue and positive cost are included. It is called only under
        /// the "Custos dos Produtos Vendidos" criterion, where carregaMovimentos drops the CUSTOS
        /// postings, so this group then holds only these projected costs.
        /// </summary>
        private void projetaCustosAgricolas(DemonstrativoDeResultadoAnualDTO demonstrativo, FiltroDoDemonstrativoDeResultadoAnualDTO filtro)
        {
            var grau = new GrauDeContaContabilDAO().ConsultaMaiorGrau().Grau;

            var linhaDestino = demonstrativo.Detalhes.Where(d => d.NomeDaConta == "LUCRO BRUTO" && d.Grau == 0).Single();
            var indice = demonstrativo.Detalhes.IndexOf(linhaDestino);

            var custos =
                from receita in Db.GetTable<ViewProjecaoDeValorDeEstoque>()
                join local in Db.LocaisDeArmazenagem on receita.IdLocal equals local.Id
                where receita.IdCenario == filtro.IdCenario
                where receita.ReceitaBruta > 0
                where receita.Custo > 0
                where filtro.IdsEmpresas.Contains(receita.IdEmpresa)
                where receita.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(receita.IdUnidadeDeNegocio.Value)
                orderby receita.NomeDoItem
                select receita;

            foreach (var cs in custos)
            {
                var detalhe = new DemonstrativoDeResultadoAnualDTO.Detalhe();
                detalhe.IdConta = 0;
                detalhe.Grau = grau;
                detalhe.Natureza = "CREDORA";
                detalhe.NomeDaConta = string.Format(
                    "*** Estoque de {0} {1} ({2} Kg)",
                    cs.NomeDoItem,
                    cs.NomeDoLocal,
                    cs.QuantidadeAtual.Formatted("###,###,##0.####"));
                detalhe.GrupoDoDRE = "CUSTOS";
                detalhe.ValorTotal = cs.Custo;
                demonstrativo.Detalhes.Insert(indice, detalhe);
                indice++;
            }
        }

        /// <summary>
        /// First, each root row adds up the values of the rows tagged with its name. The derived
        /// roots are then overwritten by formula, discarding that sum. Example: gross 1000,
        /// deductions 100 gives net 900; costs 300 and CPV 0 give gross profit 600; expenses 200
        /// give operating result 400; non-operating income 50 and expenses 30 give a result of 420.
        /// First throws if any named root row is missing.
        /// </summary>
        private void calcula(DemonstrativoDeResultadoAnualDTO demonstrativo)
        {
            var linhasTotal = demonstrativo.Detalhes.Where(detalhe => detalhe.GrupoDoDRE == null);

            foreach (var linhaTotal in linhasTotal)
            {
                var linhasParceladas = demonstrativo.Detalhes.Where(detalheFilho => detalheFilho.GrupoDoDRE == linhaTotal.NomeDaConta);
                foreach (var linhaParcelada in linhasParceladas)
                    linhaTotal.ValorTotal += linhaParcelada.ValorTotal;
            }

            DemonstrativoDeResultadoAnualDTO.Detalhe receitaBruta = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "RECEITA BRUTA" && detalhe.GrupoDoDRE == null).First();
            DemonstrativoDeResultadoAnualDTO.Detalhe deducao = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "DEDUÇÕES DA RECEITA BRUTA" && detalhe.GrupoDoDRE == null).First();
            DemonstrativoDeResultadoAnualDTO.Detalhe receitaLiquida = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "RECEITA LÍQUIDA" && detalhe.GrupoDoDRE == null).First();
            receitaLiquida.ValorTotal = receitaBruta.ValorTotal - deducao.ValorTotal;

            DemonstrativoDeResultadoAnualDTO.Detalhe custo = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "CUSTOS" && detalhe.GrupoDoDRE == null).First();
            DemonstrativoDeResultadoAnualDTO.Detalhe cpv = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "CUSTOS DOS PRODUTOS VENDIDOS" && detalhe.GrupoDoDRE == null).First();
            DemonstrativoDeResultadoAnualDTO.Detalhe lucroBruto = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "LUCRO BRUTO" && detalhe.GrupoDoDRE == null).First();
            lucroBruto.ValorTotal = receitaLiquida.ValorTotal - custo.ValorTotal - cpv.ValorTotal;

            DemonstrativoDeResultadoAnualDTO.Detalhe despesa = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "DESPESAS" && detalhe.GrupoDoDRE == null).First();
            DemonstrativoDeResultadoAnualDTO.Detalhe resultadoOperacional = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "RESULTADO OPERACIONAL" && detalhe.GrupoDoDRE == null).First();
            resultadoOperacional.ValorTotal = lucroBruto.ValorTotal - despesa.ValorTotal;
            DemonstrativoDeResultadoAnualDTO.Detalhe receitaNaoOperacional = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "RECEITAS NÃO OPERACIONAIS" && detalhe.GrupoDoDRE == null).First();
            DemonstrativoDeResultadoAnualDTO.Detalhe despesaNaoOperacional = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "DESPESAS NÃO OPERACIONAIS" && detalhe.GrupoDoDRE == null).First();
            DemonstrativoDeResultadoAnualDTO.Detalhe resultado = demonstrativo.Detalhes.Where(detalhe => detalhe.NomeDaConta == "RESULTADO" && detalhe.GrupoDoDRE == null).First();
            resultado.ValorTotal = resultadoOperacional.ValorTotal + receitaNaoOperacional.ValorTotal - despesaNaoOperacional.ValorTotal;
        }

        /// <summary>
        /// Only non-root rows get the prefix, so root names stay as the group names that the other
        /// steps compare against.
        /// </summary>
        private void aplicaRecuo(DemonstrativoDeResultadoAnualDTO demonstrativo)
        {
            foreach (var detalhe in demonstrativo.Detalhes)
            {
                if (detalhe.Grau != 0)
                    detalhe.NomeDaConta = "".Complete(6, " ") + detalhe.NomeDaConta;
            }
        }

        /// <summary>
        /// "Sintético" keeps only root rows. "Analítico" keeps root rows and rows at the top grade
        /// from GrauDeContaContabilDAO. Any other value keeps every row.
        /// </summary>
        private void removeContasForaDeGrau(DemonstrativoDeResultadoAnualDTO demonstrativo, FiltroDoDemonstrativoDeResultadoAnualDTO filtro)
        {
            var novaLista = new BindingList<DemonstrativoDeResultadoAnualDTO.Detalhe>();
            var grau = new GrauDeContaContabilDAO().ConsultaMaiorGrau().Grau;

            foreach (var detalhe in demonstrativo.Detalhes)
            {
                if (filtro.Grau == "Sintético" && detalhe.Grau != 0)
                    continue;

                if (filtro.Grau == "Analítico" && detalhe.Grau != grau && detalhe.Grau != 0)
                    continue;

                novaLista.Add(detalhe);
            }

            demonstrativo.Detalhes = novaLista;
        }

        /// <summary>
        /// Drops zero-valued detail rows. Among root rows, only the CUSTOS, DESPESAS and CUSTOS DOS
        /// PRODUTOS VENDIDOS groups are dropped when zero, so result lines such as RESULTADO still
        /// show 0.
        /// </summary>
        private void removeContasSemMovimentacao(DemonstrativoDeResultadoAnualDTO demonstrativo)
        {
            var novaLista = new BindingList<DemonstrativoDeResultadoAnualDTO.Detalhe>();

            foreach (var detalhe in demonstrativo.Detalhes)
            {
                if (detalhe.ValorTotal == 0 && (detalhe.Grau != 0 || detalhe.NomeDaConta == "CUSTOS" || detalhe.NomeDaConta == "DESPESAS" || detalhe.NomeDaConta == "CUSTOS DOS PRODUTOS VENDIDOS"))
                    continue;

                novaLista.Add(detalhe);
            }

            demonstrativo.Detalhes = novaLista;
        }

        /// <summary>
        /// Rebuilds the list with each root row, in its current order, followed by its own rows
        /// sorted by value, largest first. A row is carried over only if its GrupoDoDRE names a
        /// root row still in the list.
        /// </summary>
        private void ordenaPorValor(DemonstrativoDeResultadoAnualDTO demonstrativo)
        {
            BindingList<DemonstrativoDeResultadoAnualDTO.Detalhe> novaLista = new BindingList<DemonstrativoDeResultadoAnualDTO.Detalhe>();
            foreach (var detalhe in demonstrativo.Detalhes)
            {
                if (detalhe.Grau == 0)
                {
                    novaLista.Add(detalhe);
                    var lista = demonstrativo.Detalhes.Where(d => d.GrupoDoDRE == detalhe.NomeDaConta).OrderByDescending(d => d.ValorTotal).ToList();
                    foreach (var l in lista)
                        novaLista.Add(l);
                }
            }

            demonstrativo.Detalhes = novaLista;
        }

        /// <summary>
        /// Same rebuild as ordenaPorValor, but child rows are ordered by their display name with
        /// the default string comparer. It runs before aplicaRecuo, so the padding does not affect
        /// the order.
        /// </summary>
        private void ordenaPorNomeDaConta(DemonstrativoDeResultadoAnualDTO demonstrativo)
        {
            BindingList<DemonstrativoDeResultadoAnualDTO.Detalhe> novaLista = new BindingList<DemonstrativoDeResultadoAnualDTO.Detalhe>();
            foreach (var detalhe in demonstrativo.Detalhes)
            {
                if (detalhe.Grau == 0)
                {
                    novaLista.Add(detalhe);
                    var lista = demonstrativo.Detalhes.Where(d => d.GrupoDoDRE == detalhe.NomeDaConta).OrderBy(d => d.NomeDaConta).ToList();
                    foreach (var l in lista)
                        novaLista.Add(l);
                }
            }

            demonstrativo.Detalhes = novaLista;
        }

        /// <summary>
        /// Per-account posting sums that carregaMovimentos builds before signing them into
        /// ValorTotal.
        /// </summary>
        private class Movimento
        {
            public int IdConta { get; set; }
            public decimal ValorDosCreditos { get; set; }
            public decimal ValorDosDebitos { get; set; }
        }

        /// <summary>
        /// A single posting row; IdUnidadeDeNegocio is null for entries that have no business unit.
        /// </summary>
        private class Partida
        {
            public int IdConta { get; set; }
            public int IdEmpresa { get; set; }
            public int IdAnoAgricola { get; set; }
            public int? IdUnidadeDeNegocio { get; set; }
            public string GrupoDoDRE { get; set; }
            public string Natureza { get; set; }
            public decimal Valor { get; set; }
        }
    }
}
