/*
 * Builds a monthly income statement. It reads the accounts into a three-level tree (report group,
 * synthetic account, analytic account) and fills twelve monthly columns plus a total on the
 * analytic leaves from accounting entries. It then rolls the leaves up into their parents and
 * derives the result groups from the loaded groups. MontaDemonstrativo runs these steps in a fixed
 * order, and all of them share the demonstrativo field, which collects the months, header and
 * detail rows returned to the caller. Detail rows are flattened from the tree in one of three
 * layouts chosen by the filter, and are ordered alphabetically, by value or left in tree order.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.bo;
using Domain.constants;
using Domain.dto;
using Domain.entity;
using Domain.view;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoMensalBuilder : BuilderBase
    {
        /// <summary>
        /// Node of the report tree: the root holds one node per report group, a group holds
        /// synthetic-account nodes, and those hold analytic-account leaves. Only leaves get values
        /// from entries; parents get theirs from acumula or calculaIndicadores. Valor01 to Valor12
        /// are the columns for the twelve months starting at the initial month, and ValorTotal
        /// covers every month loaded.
        /// </summary>
        class Movimento
        {
            public int IdConta { get; private set; }
            public string Nome { get; private set; }
            public string Natureza { get; private set; }
            public int Grau { get; private set; }
            public string Classificacao { get; private set; }
            public decimal Valor01 { get; set; }
            public decimal Valor02 { get; set; }
            public decimal Valor03 { get; set; }
            public decimal Valor04 { get; set; }
            public decimal Valor05 { get; set; }
            public decimal Valor06 { get; set; }
            public decimal Valor07 { get; set; }
            public decimal Valor08 { get; set; }
            public decimal Valor09 { get; set; }
            public decimal Valor10 { get; set; }
            public decimal Valor11 { get; set; }
            public decimal Valor12 { get; set; }
            public decimal ValorTotal { get; set; }

            /// <summary>
            /// Children of this node. It is empty for leaves, and the detail builders use that to
            /// skip synthetic nodes with nothing under them.
            /// </summary>
            public List<Movimento> Movimentos { get; private set; }

            public Movimento(int id, string nome, string natureza, int grau, string classificacao)
            {
                IdConta = id;
                Nome = nome;
                Natureza = natureza;
                Grau = grau;
                Classificacao = classificacao;
                Movimentos = new List<Movimento>();
            }
        }

        /// <summary>
        /// One accounting entry in the shape carregaValores works on: its query yields these rows,
        /// which are filtered by company, date, IdAnoAgricola, unit and group, then summed per
        /// account and month.
        /// </summary>
        class Partida
        {
            public int IdConta { get; set; }
            public string NomeDaConta { get; set; }
            public string ClassificacaoDaConta { get; set; }
            public int CodigoReduzidoDaConta { get; set; }
            public int IdEmpresa { get; set; }
            public int IdAnoAgricola { get; set; }
            public DateTime DataReferencia { get; set; }
            /// <summary>
            /// Mes and Ano are joined as a yyyyMM number in carregaValores to place the entry in a
            /// column, while DataReferencia is what the period filter compares.
            /// </summary>
            public int Mes { get; set; }
            public int Ano { get; set; }
            public int? IdUnidadeDeNegocio { get; set; }
            public string GrupoDoDRE { get; set; }
            /// <summary>
            /// Natureza is compared with "CREDITO" when summing: credits add and any other value
            /// subtracts.
            /// </summary>
            public string Natureza { get; set; }
            public decimal Valor { get; set; }
        }

        /// <summary>
        /// Result being built. It is recreated at the start of each MontaDemonstrativo call and
        /// filled by montaMeses, montaCabecalho and the detail builders.
        /// </summary>
        private DemonstrativoDeResultadoMensalBO demonstrativo;

        /// <summary>
        /// Read from a system parameter in MontaDemonstrativo before montaHierarquia uses it to
        /// move the advances account into DESPESAS under the cash regime.
        /// </summary>
        private bool isIncluirAdiantamentos;

        /// <summary>
        /// The steps run in a fixed order. The tree must exist before values are loaded, the
        /// projection must add its nodes before calculaTotaisDaHierarquia rolls them up, and
        /// calculaIndicadores needs the group totals that the roll-up produces.
        /// </summary>
        public DemonstrativoDeResultadoMensalBO MontaDemonstrativo(FiltroDoDemonstrativoDeResultadoMensalDTO filtro)
        {
            demonstrativo = new DemonstrativoDeResultadoMensalBO();

            isIncluirAdiantamentos = new ParametroDeSistemaRepository().ValorDeParametroAsBool("INCLUIR_ADIANTAMENTOS_NO_RESULTADO_REGIME_DE_CAIXA");   

            montaMeses(filtro.MesInicial, filtro.MesFinal);

            montaCabecalho(filtro);

            var hierarquia = montaHierarquia(filtro);

            // Any Regime other than "Competência" loads cash-regime values, while montaHierarquia
            // reallocates payroll accounts only for the exact value "Caixa".
            if (filtro.Regime == "Competência")
                carregaValoresRegimeDeCompetencia(hierarquia, filtro);
            else
                carregaValoresRegimeDeCaixa(hierarquia, filtro);

            // Runs after loading so that the negation in carregaValores, which applies to leaves
            // of groups not listed as creditor, never reaches the projected leaves.
            if (filtro.IncluirProjecaoDeResultadosAgricolas)
                projetaValoresDosEstoques(hierarquia, filtro);

            calculaTotaisDaHierarquia(hierarquia);

            calculaIndicadores(hierarquia);

            // A Grau that matches none of these cases leaves Detalhes as the new BO set it.
            switch (filtro.Grau)
            {
                case "Analítico":
                    demonstrativo.Detalhes = montaDetalhesGrauAnalitico(hierarquia, filtro);
                    break;

                case "Sintético":
                    demonstrativo.Detalhes = montaDetalhesGrauSintetico(hierarquia, filtro);
                    break;
                case "Analítico sem hierarquia":
                    demonstrativo.Detalhes = montaDetalhesGrauAnaliticoSemHierarquia(hierarquia, filtro);
                    break;
            }

            return demonstrativo;
        }

        private void montaCabecalho(FiltroDoDemonstrativoDeResultadoMensalDTO filtro)
        {
            demonstrativo.Cabecalho = new DemonstrativoDeResultadoMensalBO.Header();

            var empresas = new EmpresaRepository().ListaEmpresas(filtro.IdsEmpresas);
            // Exactly one company shows its name, while zero or several show "Várias"; the units
            // below follow the same rule.
            demonstrativo.Cabecalho.Empresas = empresas.Count == 1 ? empresas.First().Nome : "Várias";

            var unidades = new UnidadeDeNegocioRepository().ListaUnidades(filtro.IdsUnidadesDeNegocio);
            demonstrativo.Cabecalho.Unidades = unidades.Count == 1 ? unidades.First().Nome : "Várias";

            demonstrativo.Cabecalho.IncluirLancamentosSemUnidadeDefinida = filtro.IncluirLancamentosSemUnidadeDefinida ? "Sim" : "Não";

            // Label-to-value pairs for the header, added in display order; the values repeat the
            // three fields set above.
            demonstrativo.Cabecalho.Descricoes = new Dictionary<string, string>();
            demonstrativo.Cabecalho.Descricoes.Add("Empresas:", demonstrativo.Cabecalho.Empresas);
            demonstrativo.Cabecalho.Descricoes.Add("Unidades de negócio:", demonstrativo.Cabecalho.Unidades);
            demonstrativo.Cabecalho.Descricoes.Add("Lançamentos sem unidade:", demonstrativo.Cabecalho.IncluirLancamentosSemUnidadeDefinida);
        }

        /// <summary>
        /// Lists every month from mesInicial to mesFinal inclusive, in the format MyMonthAndYear
        /// produces. The loop relies on AddMonths advancing inicial in place. When the initial
        /// month is after the final one, the loop does not run and only the initial month is
        /// listed.
        /// </summary>
        private void montaMeses(string mesInicial, string mesFinal)
        {
            var inicial = new MyMonthAndYear(mesInicial);
            var final = new MyMonthAndYear(mesFinal);

            demonstrativo.Meses = new List<string>();

            while (inicial.IsBefore(final))
            {
                demonstrativo.Meses.Add(inicial.ToString());
                inicial.AddMonths(1);
            }

            // The final month is added after the loop because IsBefore fails once inicial reaches
            // it; for January to March, the loop adds January and February and this line adds
            // March.
            demonstrativo.Meses.Add(inicial.ToString());
        }

        /// <summary>
        /// Builds the tree from accounts that have a GrupoDoDRE and sit at the two deepest grades:
        /// the deepest grade gives the leaves and the grade just above gives their parents.
        /// Accounts at other grades, accounts without a group, and leaves whose parent is not at
        /// the synthetic grade do not appear.
        /// </summary>
        private Movimento montaHierarquia(FiltroDoDemonstrativoDeResultadoMensalDTO filtro)
        {
            // Root node; its children are the report groups, in the order of
            // GruposDoDRE.GruposParaRelatorio.
            var hierarquia = new Movimento(0, null, null, 0, null);

            var contas = new ContaContabilRepository().ListaContasSemUsarCache();

            // Se o regime for o de caixa, aloca a conta de folha de pagamento na grupo despesas contrariando o mascara do conta contábil
            if (filtro.Regime == "Caixa")
            {
                var contasFolha = new List<ContaContabilBO>();

                // Distinct ids of the accounts referenced by payroll commitments; the join keeps
                // only ids that exist in ContaContabil.
                var idsContasDeFolha = Db.GetTable<CompromissoDeFolhaDePagamentoEntity>().Join(Db.GetTable<ContaContabil>(), compromisso => compromisso.IdContaContabil, conta => conta.Id, (compromisso, conta) => conta.Id).Distinct().ToList();

                contasFolha = contas.Where(c => idsContasDeFolha.Contains(c.Id)).ToList();

                foreach (var conta in contasFolha)
                {
                    // Changes only the in-memory account objects held in contas, which drive the
                    // grouping below.
                    conta.GrupoDoDRE = "DESPESAS";
                }

                if (isIncluirAdiantamentos)
                {
                    // Se o regime for o de caixa, aloca a conta de adiantamentos a fornecedores na grupo despesas contrariando o mascara do conta contábil
                    var codigoContaDeAdiantamento = new ParametroDeSistemaRepository().ValorDeParametroAsInt("CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES");
                    // A parameter value of 0 means no advances account is moved, and a code with
                    // no matching account leaves the groups unchanged as well.
                    var contaDeAdiantamento = codigoContaDeAdiantamento == 0
                                                  ? null
                                                  : contas.Where(c => c.CodigoReduzido == codigoContaDeAdiantamento).FirstOrDefault();
                    if (contaDeAdiantamento != null)
                    {
                        contaDeAdiantamento.GrupoDoDRE = "DESPESAS";
                    }
                }
            }

            // The largest grade is taken as the analytic level and the one above it as synthetic;
            // for example, a largest grade of 5 makes grade-4 accounts the parents.
            var grauAnalitico = new GrauDeContaContabilDAO().ConsultaMaiorGrau().Grau;
            var grauSintetico = grauAnalitico - 1;

            var contasSinteticas = contas.Where(c => c.GrupoDoDRE != null && c.Grau == grauSintetico).ToList();
            // Leaves indexed by parent id, so each synthetic account finds its children directly;
            // the lookup returns an empty sequence for an id with no children.
            var contasAnaliticas = contas.Where(c => c.GrupoDoDRE != null && c.Grau == grauAnalitico).ToLookup(c => c.IdContaMae);

            foreach (var grupo in GruposDoDRE.GruposParaRelatorio)
            {
                var grupoRelatorio = grupo;
                var movimentoDoGrupo = new Movimento(0, grupo, null, 0, null);

                hierarquia.Movimentos.Add(movimentoDoGrupo);

                // Every synthetic account is tried under every group and gets a fresh node per
                // group, holding only the children whose group matches. An account whose children
                // span two groups therefore appears under both, split between them.
                foreach (var contaSintetica in contasSinteticas)
                {
                    // Leading spaces indent the name in the report: six for synthetic rows and
                    // twelve for analytic rows, which also carry the reduced code in parentheses.
                    var contaGrau04 = "      " + contaSintetica.Nome;

                    var movimentoDaContaSintetica = new Movimento(contaSintetica.Id, contaGrau04, null, contaSintetica.Grau, null);

                    var contasFilhas = contasAnaliticas[contaSintetica.Id].Where(c => c.GrupoDoDRE == grupoRelatorio).ToList();

                    // Synthetic accounts with no child in this group are left out, so empty
                    // branches never reach the report.
                    if (contasFilhas.Any())
                    {
                        movimentoDoGrupo.Movimentos.Add(movimentoDaContaSintetica);
                        
                        foreach (var contaAnalitica in contasFilhas)
                        {
                            var contaGrau05 = "      " + "      " + string.Format("{0} ({1})", contaAnalitica.Nome, contaAnalitica.CodigoReduzido);
                            var movimentoDaContaAnalitica = new Movimento(contaAnalitica.Id, contaGrau05, contaAnalitica.Natureza, contaAnalitica.Grau, contaAnalitica.Classificacao);

                            movimentoDaContaSintetica.Movimentos.Add(movimentoDaContaAnalitica);
                        }
                    }
                }
            }

            return hierarquia;
        }

        /// <summary>
        /// Narrows the entry query to the report's scope, sums it per account and month inside the
        /// query, and adds the sums into the matching leaves. Leaves only accumulate, so any values
        /// already present are kept and added to. The sign of non-creditor groups is flipped at the
        /// end of each leaf.
        /// </summary>
        private void carregaValores(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoMensalDTO filtro, IQueryable<Partida> consulta)
        {
            var mesInicial = new MyMonthAndYear(filtro.MesInicial);
            var mesFinal = new MyMonthAndYear(filtro.MesFinal);

            // The period runs from the first day of the initial month to the last day of the final
            // month, both inclusive in the filters below.
            var dataInicial = new DateTime(mesInicial.Year, mesInicial.Month, 1);
            var dataFinal = MyDate.UltimoDiaDoMes(mesFinal.Month, mesFinal.Year);

            // Obtém meses apartir da data inicial
            var meses = new List<int>();
            // Always twelve yyyyMM keys starting at the initial month, whatever the length of the
            // period; a start in March gives March as key 0 and the following February as key 11.
            for (int i = 0; i < 12; i++)
            {
                var data    = dataInicial.AddMonths(i);
                var mes     = (data.ToString("yyyyMM")).ToInt();
                meses.Add(mes);
            }

            
            consulta = consulta.Where(p => filtro.IdsEmpresas.Contains(p.IdEmpresa));
            consulta = consulta.Where(p => p.DataReferencia >= dataInicial);
            consulta = consulta.Where(p => p.DataReferencia <= dataFinal);
            
            // When IdAnoAgricola is set, only entries of that year count; null means no
            // restriction.
            if (filtro.IdAnoAgricola != null)
                consulta = consulta.Where(p => p.IdAnoAgricola == filtro.IdAnoAgricola.Value);
            
            // The business-unit filter applies only when units are chosen. Entries without a
            // unit are kept alongside the chosen units only when they are wanted.
            if (filtro.IdsUnidadesDeNegocio != null && filtro.IdsUnidadesDeNegocio.Any())
                consulta = consulta.Where(p => (p.IdUnidadeDeNegocio == null && filtro.IncluirLancamentosSemUnidadeDefinida) || (p.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(p.IdUnidadeDeNegocio.Value)));
            
            // Each of the two criteria drops the entries of the other cost group, matched on the
            // entry's own GrupoDoDRE, and any other value keeps both groups.
            if (filtro.CriterioDeApuracao == "Custos de Produção")
                consulta = consulta.Where(p => p.GrupoDoDRE != "CUSTOS DOS PRODUTOS VENDIDOS");
            
            if (filtro.CriterioDeApuracao == "Custos dos Produtos Vendidos")
                consulta = consulta.Where(p => p.GrupoDoDRE != "CUSTOS");

            // Grouping and the sign rule run in the query, giving one row per account and month
            // whose Valor is credits minus debits; for example, credits of 500 and debits of 200
            // give 300.
            var valoresPorConta = consulta.GroupBy(p => new { p.ClassificacaoDaConta, p.NomeDaConta, p.CodigoReduzidoDaConta, p.IdConta, p.Ano, p.Mes })
                                          .Select(grupo => new
                                                                {
                                                                    grupo.Key.IdConta,
                                                                    grupo.Key.ClassificacaoDaConta,
                                                                    grupo.Key.NomeDaConta,
                                                                    grupo.Key.CodigoReduzidoDaConta,
                                                                    grupo.Key.Ano,
                                                                    grupo.Key.Mes,
                                                                    Valor = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : -p.Valor)
                                                                });

            // ToLookup runs the query once and indexes the rows by account, so each leaf reads
            // only its own months.
            var lookup = valoresPorConta.ToLookup(r => r.IdConta, r => new {r.ClassificacaoDaConta, r.NomeDaConta, r.CodigoReduzidoDaConta, r.IdConta, r.Ano, r.Mes, r.Valor});

            foreach (var item in hierarquia.Movimentos)
            {
                // Groups listed in GruposDeNaturezaCredora keep credit-positive values; every
                // other group is negated below so that its debits show as positive.
                var invertSignal = GruposDoDRE.GruposDeNaturezaCredora.Contains(item.Nome) ? "CREDORA" : "DEVEDORA";

                foreach (var itemAninhado in item.Movimentos)
                {
                    foreach (var itemAninhado2 in itemAninhado.Movimentos)
                    {
                        foreach (var r in lookup[itemAninhado2.IdConta])
                        {
                            // Rebuilds the same yyyyMM number used in meses, so the comparisons
                            // below match.
                            var mes = (r.Ano.ToString("0000") + r.Mes.ToString("00")).ToInt();

                            // Column 1 takes months up to the first key and column 12 takes every
                            // month from the twelfth key on. Because the date filter starts at the
                            // first month, this only matters for a period longer than twelve
                            // months, whose later months pile into Valor12; an eighteen-month
                            // period puts months 12 to 18 there.
                            itemAninhado2.Valor01 += mes <= meses[0] ? r.Valor : 0;
                            itemAninhado2.Valor02 += mes == meses[1] ? r.Valor : 0;
                            itemAninhado2.Valor03 += mes == meses[2] ? r.Valor : 0;
                            itemAninhado2.Valor04 += mes == meses[3] ? r.Valor : 0;
                            itemAninhado2.Valor05 += mes == meses[4] ? r.Valor : 0;
                            itemAninhado2.Valor06 += mes == meses[5] ? r.Valor : 0;
                            itemAninhado2.Valor07 += mes == meses[6] ? r.Valor : 0;
                            itemAninhado2.Valor08 += mes == meses[7] ? r.Valor : 0;
                            itemAninhado2.Valor09 += mes == meses[8] ? r.Valor : 0;
                            itemAninhado2.Valor10 += mes == meses[9] ? r.Valor : 0;
                            itemAninhado2.Valor11 += mes == meses[10] ? r.Valor : 0;
                            itemAninhado2.Valor12 += mes >= meses[11] ? r.Valor : 0;
                            // The total counts every row, so it equals the column sum even when
                            // months fold into Valor12.
                            itemAninhado2.ValorTotal += r.Valor;
                        }

                        // Negation runs once per leaf, after all its rows are added; for example,
                        // an expense leaf with a 100 debit sums to -100 and becomes 100.
                        if (invertSignal != "CREDORA")
                        {
                            itemAninhado2.Valor01 = -itemAninhado2.Valor01;
                            itemAninhado2.Valor02 = -itemAninhado2.Valor02;
                            itemAninhado2.Valor03 = -itemAninhado2.Valor03;
                            itemAninhado2.Valor04 = -itemAninhado2.Valor04;
                            itemAninhado2.Valor05 = -itemAninhado2.Valor05;
                            itemAninhado2.Valor06 = -itemAninhado2.Valor06;
                            itemAninhado2.Valor07 = -itemAninhado2.Valor07;
                            itemAninhado2.Valor08 = -itemAninhado2.Valor08;
                            itemAninhado2.Valor09 = -itemAninhado2.Valor09;
                            itemAninhado2.Valor10 = -itemAninhado2.Valor10;
                            itemAninhado2.Valor11 = -itemAninhado2.Valor11;
                            itemAninhado2.Valor12 = -itemAninhado2.Valor12;
                            itemAninhado2.ValorTotal = -itemAninhado2.ValorTotal;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds each column and the total of the lower node into the upper one; the upper node is
        /// not reset first.
        /// </summary>
        private void acumula(Movimento movimentoSuperior, Movimento movimentoInferior)
        {
            movimentoSuperior.Valor01 += movimentoInferior.Valor01;
            movimentoSuperior.Valor02 += movimentoInferior.Valor02;
            movimentoSuperior.Valor03 += movimentoInferior.Valor03;
            movimentoSuperior.Valor04 += movimentoInferior.Valor04;
            movimentoSuperior.Valor05 += movimentoInferior.Valor05;
            movimentoSuperior.Valor06 += movimentoInferior.Valor06;
            movimentoSuperior.Valor07 += movimentoInferior.Valor07;
            movimentoSuperior.Valor08 += movimentoInferior.Valor08;
            movimentoSuperior.Valor09 += movimentoInferior.Valor09;
            movimentoSuperior.Valor10 += movimentoInferior.Valor10;
            movimentoSuperior.Valor11 += movimentoInferior.Valor11;
            movimentoSuperior.Valor12 += movimentoInferior.Valor12;
            movimentoSuperior.ValorTotal += movimentoInferior.ValorTotal;
        }

        /// <summary>
        /// Rolls leaves into their synthetic node and then that node into its group. The inner loop
        /// finishes before the synthetic node is added, so the group gets the full sum. Because
        /// acumula only adds, running this twice would double every parent value.
        /// </summary>
        private void calculaTotaisDaHierarquia(Movimento hierarquia)
        {
            foreach (var movimento in hierarquia.Movimentos)
            {
                foreach (var movimentoSuperior in movimento.Movimentos)
                {
                    foreach (var movimentoInferior in movimentoSuperior.Movimentos)
                    {
                        acumula(movimentoSuperior, movimentoInferior);
                    }

                    acumula(movimento, movimentoSuperior);
                }
            }
        }

        /// <summary>
        /// Overwrites the derived groups from the loaded ones, so anything accumulated into them is
        /// replaced, and First throws if a named group is missing from the tree. Example: gross
        /// revenue 1000 minus deductions 100 gives 900; less costs 300 and sold-product costs 0
        /// gives 600; less expenses 200 gives 400; plus 50 non-operating revenue minus 30
        /// non-operating expenses gives a result of 420.
        /// </summary>
        private void calculaIndicadores(Movimento hierarquia)
        {
            var receitaBruta = hierarquia.Movimentos.Where(m => m.Nome == "RECEITA BRUTA").First();
            var deducoesDaReceitaBruta = hierarquia.Movimentos.Where(m => m.Nome == "DEDUÇÕES DA RECEITA BRUTA").First();
            var receitaLiquida = hierarquia.Movimentos.Where(m => m.Nome == "RECEITA LÍQUIDA").First();

            receitaLiquida.Valor01 = receitaBruta.Valor01 - deducoesDaReceitaBruta.Valor01;
            receitaLiquida.Valor02 = receitaBruta.Valor02 - deducoesDaReceitaBruta.Valor02;
            receitaLiquida.Valor03 = receitaBruta.Valor03 - deducoesDaReceitaBruta.Valor03;
            receitaLiquida.Valor04 = receitaBruta.Valor04 - deducoesDaReceitaBruta.Valor04;
            receitaLiquida.Valor05 = receitaBruta.Valor05 - deducoesDaReceitaBruta.Valor05;
            receitaLiquida.Valor06 = receitaBruta.Valor06 - deducoesDaReceitaBruta.Valor06;
            receitaLiquida.Valor07 = receitaBruta.Valor07 - deducoesDaReceitaBruta.Valor07;
            receitaLiquida.Valor08 = receitaBruta.Valor08 - deducoesDaReceitaBruta.Valor08;
            receitaLiquida.Valor09 = receitaBruta.Valor09 - deducoesDaReceitaBruta.Valor09;
            receitaLiquida.Valor10 = receitaBruta.Valor10 - deducoesDaReceitaBruta.Valor10;
            receitaLiquida.Valor11 = receitaBruta.Valor11 - deducoesDaReceitaBruta.Valor11;
            receitaLiquida.Valor12 = receitaBruta.Valor12 - deducoesDaReceitaBruta.Valor12;
            receitaLiquida.ValorTotal = receitaBruta.ValorTotal - deducoesDaReceitaBruta.ValorTotal;

            var custos = hierarquia.Movimentos.Where(m => m.Nome == "CUSTOS").First();
            var custosDosProdutosVendidos = hierarquia.Movimentos.Where(m => m.Nome == "CUSTOS DOS PRODUTOS VENDIDOS").First();
            var lucroBruto = hierarquia.Movimentos.Where(m => m.Nome == "LUCRO BRUTO").First();

            // Both cost groups are subtracted. The criterion filter in carregaValores drops one
            // group's entries, and under the sold-products criterion the projected stock costs
            // land in CUSTOS.
            lucroBruto.Valor01 = receitaLiquida.Valor01 - custos.Valor01 - custosDosProdutosVendidos.Valor01;
            lucroBruto.Valor02 = receitaLiquida.Valor02 - custos.Valor02 - custosDosProdutosVendidos.Valor02;
            lucroBruto.Valor03 = receitaLiquida.Valor03 - custos.Valor03 - custosDosProdutosVendidos.Valor03;
            lucroBruto.Valor04 = receitaLiquida.Valor04 - custos.Valor04 - custosDosProdutosVendidos.Valor04;
            lucroBruto.Valor05 = receitaLiquida.Valor05 - custos.Valor05 - custosDosProdutosVendidos.Valor05;
            lucroBruto.Valor06 = receitaLiquida.Valor06 - custos.Valor06 - custosDosProdutosVendidos.Valor06;
            lucroBruto.Valor07 = receitaLiquida.Valor07 - custos.Valor07 - custosDosProdutosVendidos.Valor07;
            lucroBruto.Valor08 = receitaLiquida.Valor08 - custos.Valor08 - custosDosProdutosVendidos.Valor08;
            lucroBruto.Valor09 = receitaLiquida.Valor09 - custos.Valor09 - custosDosProdutosVendidos.Valor09;
            lucroBruto.Valor10 = receitaLiquida.Valor10 - custos.Valor10 - custosDosProdutosVendidos.Valor10;
            lucroBruto.Valor11 = receitaLiquida.Valor11 - custos.Valor11 - custosDosProdutosVendidos.Valor11;
            lucroBruto.Valor12 = receitaLiquida.Valor12 - custos.Valor12 - custosDosProdutosVendidos.Valor12;
            lucroBruto.ValorTotal = receitaLiquida.ValorTotal - custos.ValorTotal - custosDosProdutosVendidos.ValorTotal;

            var despesas = hierarquia.Movimentos.Where(m => m.Nome == "DESPESAS").First();
            var resultadoOperacional = hierarquia.Movimentos.Where(m => m.Nome == "RESULTADO OPERACIONAL").First();

            resultadoOperacional.Valor01 = lucroBruto.Valor01 - despesas.Valor01;
            resultadoOperacional.Valor02 = lucroBruto.Valor02 - despesas.Valor02;
            resultadoOperacional.Valor03 = lucroBruto.Valor03 - despesas.Valor03;
            resultadoOperacional.Valor04 = lucroBruto.Valor04 - despesas.Valor04;
            resultadoOperacional.Valor05 = lucroBruto.Valor05 - despesas.Valor05;
            resultadoOperacional.Valor06 = lucroBruto.Valor06 - despesas.Valor06;
            resultadoOperacional.Valor07 = lucroBruto.Valor07 - despesas.Valor07;
            resultadoOperacional.Valor08 = lucroBruto.Valor08 - despesas.Valor08;
            resultadoOperacional.Valor09 = lucroBruto.Valor09 - despesas.Valor09;
            resultadoOperacional.Valor10 = lucroBruto.Valor10 - despesas.Valor10;
            resultadoOperacional.Valor11 = lucroBruto.Valor11 - despesas.Valor11;
            resultadoOperacional.Valor12 = lucroBruto.Valor12 - despesas.Valor12;
            resultadoOperacional.ValorTotal = lucroBruto.ValorTotal - despesas.ValorTotal;

            var receitasNaoOperacionais = hierarquia.Movimentos.Where(m => m.Nome == "RECEITAS NÃO OPERACIONAIS").First();
            var despesasNaoOperacionais = hierarquia.Movimentos.Where(m => m.Nome == "DESPESAS NÃO OPERACIONAIS").First();
            var resultado = hierarquia.Movimentos.Where(m => m.Nome == "RESULTADO").First();

            resultado.Valor01 = resultadoOperacional.Valor01 + receitasNaoOperacionais.Valor01 - despesasNaoOperacionais.Valor01;
            resultado.Valor02 = resultadoOperacional.Valor02 + receitasNaoOperacionais.Valor02 - despesasNaoOperacionais.Valor02;
            resultado.Valor03 = resultadoOperacional.Valor03 + receitasNaoOperacionais.Valor03 - despesasNaoOperacionais.Valor03;
            resultado.Valor04 = resultadoOperacional.Valor04 + receitasNaoOperacionais.Valor04 - despesasNaoOperacionais.Valor04;
            resultado.Valor05 = resultadoOperacional.Valor05 + receitasNaoOperacionais.Valor05 - despesasNaoOperacionais.Valor05;
            resultado.Valor06 = resultadoOperacional.Valor06 + receitasNaoOperacionais.Valor06 - despesasNaoOperacionais.Valor06;
            resultado.Valor07 = resultadoOperacional.Valor07 + receitasNaoOperacionais.Valor07 - despesasNaoOperacionais.Valor07;
            resultado.Valor08 = resultadoOperacional.Valor08 + receitasNaoOperacionais.Valor08 - despesasNaoOperacionais.Valor08;
            resultado.Valor09 = resultadoOperacional.Valor09 + receitasNaoOperacionais.Valor09 - despesasNaoOperacionais.Valor09;
            resultado.Valor10 = resultadoOperacional.Valor10 + receitasNaoOperacionais.Valor10 - despesasNaoOperacionais.Valor10;
            resultado.Valor11 = resultadoOperacional.Valor11 + receitasNaoOperacionais.Valor11 - despesasNaoOperacionais.Valor11;
            resultado.Valor12 = resultadoOperacional.Valor12 + receitasNaoOperacionais.Valor12 - despesasNaoOperacionais.Valor12;
            resultado.ValorTotal = resultadoOperacional.ValorTotal + receitasNaoOperacionais.ValorTotal - despesasNaoOperacionais.ValorTotal;
        }

        /// <summary>
        /// Lists each group row followed by its synthetic rows. Every group is listed except CUSTOS
        /// and CUSTOS DOS PRODUTOS VENDIDOS, which need a nonzero total. A synthetic row is listed
        /// when at least one child has a nonzero total, even if its own total nets to zero.
        /// </summary>
        private List<DemonstrativoDeResultadoMensalBO.Detalhe> montaDetalhesGrauSintetico(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoMensalDTO filtro)
        {
            var detalhes = new List<DemonstrativoDeResultadoMensalBO.Detalhe>();

            foreach (var itemDoDRE in hierarquia.Movimentos)
            {
                // && binds tighter than ||, so the test reads: the total is nonzero, or the name
                // is neither cost group.
                if (itemDoDRE.ValorTotal != 0 || itemDoDRE.Nome != "CUSTOS DOS PRODUTOS VENDIDOS" && itemDoDRE.Nome != "CUSTOS")
                {
                    detalhes.Add(montaDetalhe(itemDoDRE));

                    var itemOrdenado = ordena(itemDoDRE.Movimentos, filtro.Ordem);

                    foreach (var item in itemOrdenado)
                    {
                        if (item.Movimentos.Any())
                        {
                            if (!item.Movimentos.All(m => m.ValorTotal == 0))
                            {
                                detalhes.Add(montaDetalhe(item));
                            }
                        }
                    }
                }
            }

            return detalhes;
        }

        /// <summary>
        /// Applies the same group and synthetic filtering as the synthetic layout, and adds under
        /// each synthetic row its leaves with a nonzero total, ordered among their siblings.
        /// </summary>
        private List<DemonstrativoDeResultadoMensalBO.Detalhe> montaDetalhesGrauAnalitico(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoMensalDTO filtro)
        {
            var detalhes = new List<DemonstrativoDeResultadoMensalBO.Detalhe>();

            foreach (var itemDoDRE in hierarquia.Movimentos)
            {
                if (itemDoDRE.ValorTotal != 0 || itemDoDRE.Nome != "CUSTOS DOS PRODUTOS VENDIDOS" && itemDoDRE.Nome != "CUSTOS")
                {
                    detalhes.Add(montaDetalhe(itemDoDRE));

                    var itemDoDREOrdenado = ordena(itemDoDRE.Movimentos, filtro.Ordem);

                    foreach (var item in itemDoDREOrdenado)
                    {
                        if (item.Movimentos.Any())
                        {
                            if (!item.Movimentos.All(m => m.ValorTotal == 0))
                            {
                                detalhes.Add(montaDetalhe(item));

                                var itemOrdenado = ordena(item.Movimentos, filtro.Ordem);

                                foreach (var itemAninhado in itemOrdenado)
                                {
                                    if (itemAninhado.ValorTotal != 0)
                                    {
                                        detalhes.Add(montaDetalhe(itemAninhado));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return detalhes;
        }

        /// <summary>
        /// Lists each group row followed by all of its nonzero leaves, pooled across synthetic
        /// accounts and ordered together, with no synthetic rows.
        /// </summary>
        private List<DemonstrativoDeResultadoMensalBO.Detalhe> montaDetalhesGrauAnaliticoSemHierarquia(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoMensalDTO filtro)
        {
            var detalhes = new List<DemonstrativoDeResultadoMensalBO.Detalhe>();

            foreach (var itemDoDRE in hierarquia.Movimentos)
            {
                if (itemDoDRE.ValorTotal != 0 || itemDoDRE.Nome != "CUSTOS DOS PRODUTOS VENDIDOS" && itemDoDRE.Nome != "CUSTOS")
                {
                    var detalhesGrupoDoDRE = new List<Movimento>();

                    detalhes.Add(montaDetalhe(itemDoDRE));

                    foreach (var item in itemDoDRE.Movimentos)
                    {
                        if (item.Movimentos.Any())
                        {
                            if (!item.Movimentos.All(m => m.ValorTotal == 0))
                            {
                                foreach (var itemAninhado in item.Movimentos)
                                {
                                    if (itemAninhado.ValorTotal != 0)
                                    {
                                        detalhesGrupoDoDRE.Add(itemAninhado);
                                    }
                                }
                            }
                        }
                    }

                    // Sorting the pooled list orders leaves across the whole group rather than
                    // within each synthetic account.
                    detalhesGrupoDoDRE = ordena(detalhesGrupoDoDRE, filtro.Ordem);

                    foreach (var item in detalhesGrupoDoDRE)
                    {
                        detalhes.Add(montaDetalhe(item));
                    }
                }
            }

            return detalhes;
        }

        /// <summary>
        /// Alphabetical order compares the full names, leading indentation included, which is the
        /// same for siblings; "Valor" puts the largest totals first. Any other value returns the
        /// same list instance, in tree order. OrderBy keeps ties in their input order.
        /// </summary>
        private List<Movimento> ordena(List<Movimento> movimentos, string ordem)
        {
            switch (ordem)
            {
                case "Alfabética":
                    return movimentos.OrderBy(m => m.Nome).ToList();

                case "Valor":
                    return movimentos.OrderByDescending(m => m.ValorTotal).ToList();
            }

            return movimentos;
        }

        /// <summary>
        /// Copies identity, nature, grade and values into a detail row; Classificacao is not
        /// carried over.
        /// </summary>
        private DemonstrativoDeResultadoMensalBO.Detalhe montaDetalhe(Movimento movimento)
        {
            var detalhe = new DemonstrativoDeResultadoMensalBO.Detalhe();

            detalhe.IdConta = movimento.IdConta;
            detalhe.NomeConta = movimento.Nome;
            detalhe.Natureza = movimento.Natureza;
            detalhe.Grau = movimento.Grau;
            detalhe.Valor01 = movimento.Valor01;
            detalhe.Valor02 = movimento.Valor02;
            detalhe.Valor03 = movimento.Valor03;
            detalhe.Valor04 = movimento.Valor04;
            detalhe.Valor05 = movimento.Valor05;
            detalhe.Valor06 = movimento.Valor06;
            detalhe.Valor07 = movimento.Valor07;
            detalhe.Valor08 = movimento.Valor08;
            detalhe.Valor09 = movimento.Valor09;
            detalhe.Valor10 = movimento.Valor10;
            detalhe.Valor11 = movimento.Valor11;
            detalhe.Valor12 = movimento.Valor12;
            detalhe.ValorTotal = movimento.ValorTotal;

            return detalhe;
        }

        /// <summary>
        /// Adds projected stock values under RECEITA BRUTA, DEDUÇÕES DA RECEITA BRUTA and CUSTOS,
        /// each as an extra container node with one leaf per stock row. Values go only into Valor12
        /// and the total, so the projection shows in the last column.
        /// </summary>
        private void projetaValoresDosEstoques(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoMensalDTO filtro)
        {
            // Only stock rows of the chosen scenario with positive gross revenue, a chosen company
            // and a chosen unit are taken. Rows without a unit are always excluded, and an empty
            // unit selection yields none. The join keeps rows whose location exists, and the rows
            // come ordered by item name.
            var estoques = Db.GetTable<ViewProjecaoDeValorDeEstoque>().Join(Db.GetTable<LocalDeArmazenagem>(), estoque => estoque.IdLocal, local => local.Id, (estoque, local) => new {estoque, local})
                                      .Where(h => h.estoque.IdCenario == filtro.IdCenario && h.estoque.ReceitaBruta > 0 && filtro.IdsEmpresas.Contains(h.estoque.IdEmpresa) && h.estoque.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(h.estoque.IdUnidadeDeNegocio.Value))
                                      .OrderBy(h => h.estoque.NomeDoItem)
                                      .Select(h => h.estoque);

            var lancamentos = estoques.ToList();

            // FirstOrDefault together with the check below means a missing group ends the
            // projection before anything is added.
            var receitaBruta = hierarquia.Movimentos.Where(m => m.Nome == "RECEITA BRUTA").FirstOrDefault();
            var deducoesDaReceitaBruta = hierarquia.Movimentos.Where(m => m.Nome == "DEDUÇÕES DA RECEITA BRUTA").FirstOrDefault();
            var custos = hierarquia.Movimentos.Where(m => m.Nome == "CUSTOS").FirstOrDefault();

            if (receitaBruta == null ||  deducoesDaReceitaBruta == null || custos == null)
                return;

            var receitaBrutaPosicionada = new Movimento(0, "      PROJEÇÃO DE RECEITAS A REALIZAR - PRODUTOS EM ESTOQUE", null, 1, null);
            var deducoesDaReceitaBrutaPosicionada = new Movimento(0, "      PROJEÇÃO DE DEDUÇÕES DE RECEITAS A REALIZAR - PRODUTOS EM ESTOQUE", null, 1, null);
            var custosPosicionados = new Movimento(0, "      CUSTOS - PRODUTOS EM ESTOQUE", null, 1, null);

            // The container nodes are added even when there are no stock rows; the detail builders
            // skip them because they have no children.
            receitaBruta.Movimentos.Add(receitaBrutaPosicionada);
            deducoesDaReceitaBruta.Movimentos.Add(deducoesDaReceitaBrutaPosicionada);
            custos.Movimentos.Add(custosPosicionados);

            foreach (var estoque in lancamentos)
            {
                var nomeReceita = "            " + string.Format("Estoque de {0} {1} ({2} Kg a R$ {3}/saca)", estoque.NomeDoItem, estoque.NomeDoLocal, estoque.QuantidadeAtual.ToString("#,##0.##"), estoque.PrecoBruto.ToString("#,##0.00"));
                // Leaf values are set directly and never negated because carregaValores has
                // already run; calculaTotaisDaHierarquia later rolls them into the container and
                // the group.
                var itemReceita = new Movimento(0, nomeReceita, "CREDORA", 2, null) {Valor12 = estoque.ReceitaBruta, ValorTotal = estoque.ReceitaBruta};

                receitaBrutaPosicionada.Movimentos.Add(itemReceita);

                var nomeDeducao = "            " + string.Format("Estoque de {0} {1} ({2}%)", estoque.NomeDoItem, estoque.NomeDoLocal, estoque.PercentagemDeDesconto.ToString("##0.#"));
                var itemDeducao = new Movimento(0, nomeDeducao, "DEVEDORA", 2, null) {Valor12 = estoque.DescontosDaReceitaBruta, ValorTotal = estoque.DescontosDaReceitaBruta};

                deducoesDaReceitaBrutaPosicionada.Movimentos.Add(itemDeducao);

                // Cost leaves are added only under the sold-products criterion; otherwise the
                // CUSTOS container stays empty and is not listed.
                if (filtro.CriterioDeApuracao == "Custos dos Produtos Vendidos")
                {
                    var nomeCusto = "            " + string.Format("Estoque de {0} {1} ({2} Kg)", estoque.NomeDoItem, estoque.NomeDoLocal, estoque.QuantidadeAtual.ToString("#,##0.00"));
                    var itemCusto = new Movimento(0, nomeCusto, "DEVEDORA", 2, null) {Valor12 = estoque.Custo, ValorTotal = estoque.Custo};

                    custosPosicionados.Movimentos.Add(itemCusto);
                }
            }
        }
    }
}
