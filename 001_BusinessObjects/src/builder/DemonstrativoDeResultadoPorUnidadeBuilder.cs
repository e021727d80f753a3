/*
 * Builds a per-business-unit income statement (DRE) as a three-level tree of Movimento nodes and
 * flattens it into report rows. MontaDemonstrativo resets the shared fields and runs the steps in
 * a fixed order. First it resolves the units, whose count sizes every value array. Then it builds
 * the tree of DRE groups, synthetic accounts and analytical accounts, and fills the leaves from
 * postings according to the regime. It then rolls totals up, derives the computed result groups,
 * and emits Detalhe rows for the chosen level of detail. Each Valores array has one cell per unit,
 * in the order of demonstrativo.Unidades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.bo;
using Domain.constants;
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoPorUnidadeBuilder : BuilderBase
    {
        /// <summary>
        /// Per-call state: MontaDemonstrativo overwrites both fields at the start of each call, and
        /// the private helpers read them afterwards.
        /// </summary>
        private DemonstrativoDeResultadoPorUnidadeBO demonstrativo;
        private bool incluirAdiantamentos;

        public DemonstrativoDeResultadoPorUnidadeBO MontaDemonstrativo(FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro)
        {
            demonstrativo = new DemonstrativoDeResultadoPorUnidadeBO();
            // Read once per report and used later by montaHierarquia to decide whether the
            // advances account is moved into DESPESAS under the cash regime.
            incluirAdiantamentos = new repository.ParametroDeSistemaRepository().ValorDeParametroAsBool("INCLUIR_ADIANTAMENTOS_NO_RESULTADO_REGIME_DE_CAIXA");

            // Units must be resolved first, because their count fixes the length of every Valores
            // array created by montaHierarquia.
            montaUnidades(filtro);
            var hierarquia = montaHierarquia(filtro, demonstrativo.Unidades.Count);

            // Any Regime value other than "Competência", including null, takes the cash branch.
            if (filtro.Regime == "Competência")
            {
                carregaValoresRegimeDeCompetencia(hierarquia, filtro, demonstrativo.Unidades);
            }
            else
            {
                carregaValoresRegimeDeCaixa(hierarquia, filtro, demonstrativo.Unidades);
            }
            
            // Totals must be rolled up before calculaIndicadores, which subtracts group totals
            // that exist only after this step.
            calculaTotaisDaHierarquia(hierarquia);
            calculaIndicadores(hierarquia, demonstrativo.Unidades.Count);

            // If Grau matches none of the three cases, Detalhes is left unassigned on the new BO.
            switch (filtro.Grau)
            {
                case "Analítico": demonstrativo.Detalhes = montaDetalhesGrauAnalitico(hierarquia, filtro);
                    break;
                case "Sintético": demonstrativo.Detalhes = montaDetalhesGrauSintetico(hierarquia, filtro);
                    break;
                case "Analítico sem hierarquia": demonstrativo.Detalhes = montaDetalhesGrauAnaliticoSemHierarquia(hierarquia, filtro);
                    break;
            }
            
            return demonstrativo;
        }

        /// <summary>
        /// Units appear in the order of filtro.IdsUnidadesDeNegocio, and that order becomes the
        /// column order. Ids for which ConsultaUnidade returns null are dropped, so there can be
        /// fewer columns than requested ids.
        /// </summary>
        private void montaUnidades(FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro)
        {
            demonstrativo.Unidades = new List<DemonstrativoDeResultadoPorUnidadeBO.Unidade>();
            var repository = new repository.UnidadeDeNegocioRepository();

            foreach(var id in filtro.IdsUnidadesDeNegocio)
            {
                var bo = repository.ConsultaUnidade(id);

                if(bo != null)
                {
                    demonstrativo.Unidades.Add(new DemonstrativoDeResultadoPorUnidadeBO.Unidade(bo.Id, bo.Nome));
                }
            }
        }

        /// <summary>
        /// Returns a nameless root (grau 0) whose children are one node per entry of
        /// GruposDoDRE.GruposParaRelatorio, in that order. Each group node holds synthetic accounts
        /// (highest grau minus one), and each of those holds analytical accounts (highest grau).
        /// Every group node is created even when it has no accounts, which calculaIndicadores
        /// depends on.
        /// </summary>
        private Movimento montaHierarquia(FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro, int numeroDeUnidades)
        {
            var raiz = new Movimento(id: 0, nome: null, natureza: null, grau: 0, classificacao: null, numeroDeCelulas: numeroDeUnidades);
            var todasAsContas = new repository.ContaContabilRepository().ListaContasSemUsarCache();

            // caso a despesa de folha esteja no relatório, ela deve ser considerada nas despesas
            if (filtro.Regime == "Caixa")
            {
                // Collects the distinct ids of accounts referenced by any payroll commitment.
                // Those accounts are then placed under DESPESAS in the in-memory account list,
                // whatever group they had before.
                var idsContasDeFolha = Db.GetTable<CompromissoDeFolhaDePagamentoEntity>().Join(Db.GetTable<ContaContabil>(),
                                                                                                compromisso => compromisso.IdContaContabil,
                                                                                                conta => conta.Id,
                                                                                                (compromisso, conta) => conta.Id)
                                                                                                .Distinct().ToList();
                var contasDeFolha = todasAsContas.Where(c => idsContasDeFolha.Contains(c.Id)).ToList();
                foreach (var contaDeFolha in contasDeFolha)
                    contaDeFolha.GrupoDoDRE = "DESPESAS";
            }

            if (filtro.Regime == "Caixa" && incluirAdiantamentos)
            {
                var codigoContaDeAdiantamento = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES");
                // A parameter value of 0 means no advances account. An account code that matches
                // nothing also yields null, and then no account is reassigned.
                var contaDeAdiantamento = codigoContaDeAdiantamento == 0 ? null : todasAsContas.Where(c => c.CodigoReduzido == codigoContaDeAdiantamento).FirstOrDefault();
                
                if(contaDeAdiantamento != null)
                {
                    contaDeAdiantamento.GrupoDoDRE = "DESPESAS";
                }
            }

            // The deepest grau in the chart is treated as the analytical level, and the one above
            // it as the synthetic level. For example, if the maximum grau is 5, leaves are grau 5
            // and their parents grau 4.
            var grauAnalitico = new dao.GrauDeContaContabilDAO().ConsultaMaiorGrau().Grau;
            var grauSintetico = grauAnalitico - 1;

            // Accounts with a null GrupoDoDRE are left out at both levels. An analytical account
            // whose parent synthetic account has no group therefore never appears in the tree.
            var contasNoGrauSintetico = todasAsContas.Where(c => c.GrupoDoDRE != null && c.Grau == grauSintetico).ToList();
            var contasNoGrauAnalitico = todasAsContas.Where(c => c.GrupoDoDRE != null && c.Grau == grauAnalitico);
            // Indexing the lookup with an id that has no children yields an empty sequence, not an
            // error.
            var contasNoGrauAnaliticoAgrupadasPorContaMae = contasNoGrauAnalitico.ToLookup(c => c.IdContaMae);

            foreach (var contaDRE in GruposDoDRE.GruposParaRelatorio)
            {
                var movimentoAnalitico = new Movimento(0, contaDRE, null, 0, null, numeroDeUnidades);
                raiz.Movimentos.Add(movimentoAnalitico);

                // Natureza is set only on leaf nodes. carregaValores flips the sign of every leaf
                // that is not CREDORA.
                var natureza = GruposDoDRE.GruposDeNaturezaCredora.Contains(contaDRE) ? "CREDORA" : "DEVEDORA";

                foreach (var contaGrauSintetico in contasNoGrauSintetico)
                {
                    // Leading spaces indent synthetic names by 6 and analytical names by 12 in the
                    // printed report. Because names on one level share the same prefix,
                    // alphabetical ordering is unaffected.
                    var nomeDaContaDefault = MyString.Spaces(6) + contaGrauSintetico.Nome;

                    var movimentoSintetico = new Movimento(contaGrauSintetico.Id, nomeDaContaDefault,
                            null, contaGrauSintetico.Grau, null, numeroDeUnidades);

                    var contasDoGrauAnalitico =
                        contasNoGrauAnaliticoAgrupadasPorContaMae[contaGrauSintetico.Id]
                            .Where(c => c.GrupoDoDRE == contaDRE)
                            .ToList();
                    
                    // A synthetic account is attached under a group only if it has at least one
                    // analytical child in that group. The same synthetic account can therefore
                    // appear under several groups, as separate nodes.
                    if (contasDoGrauAnalitico.Any())
                    {
                        movimentoAnalitico.Movimentos.Add(movimentoSintetico);
                        foreach (var contaGrauAnalitico in contasDoGrauAnalitico)
                        {
                            nomeDaContaDefault = MyString.Spaces(12) +
                                string.Format("{0} ({1})", contaGrauAnalitico.Nome, contaGrauAnalitico.CodigoReduzido);

                            var movimento = new Movimento(contaGrauAnalitico.Id, nomeDaContaDefault, natureza, 
                                contaGrauAnalitico.Grau, contaGrauAnalitico.Classificacao, numeroDeUnidades);

                            movimentoSintetico.Movimentos.Add(movimento);
                        }
                    }
                }
            }

            return raiz;
        }

        /// <summary>
        /// Fills only the third level of the tree (analytical leaves). Upper levels stay zero until
        /// calculaTotaisDaHierarquia. The partidas query is narrowed by the filter, grouped per
        /// account and unit, and summed with credits positive and debits negative.
        /// </summary>
        private void carregaValores(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro, List<DemonstrativoDeResultadoPorUnidadeBO.Unidade> unidades, IQueryable<Partida> partidas)
        {
            var indicePorUnidade = new Dictionary<int, int>();
            foreach (var unidade in unidades)
            {
                // Dictionary.Add throws if a unit id occurs twice in the list, so the unit ids
                // passed in must be distinct.
                indicePorUnidade.Add(unidade.Id, unidades.IndexOf(unidade));
            }

            partidas = partidas.Where(p => filtro.IdsEmpresas.Contains(p.IdEmpresa));
            partidas = partidas.Where(p => filtro.IdsUnidadesDeNegocio.Contains(p.IdUnidadeDeNegocio));

            if (filtro.Abrangencia == "Período")
            {
                // Both period bounds are inclusive, compared against DataReferencia as full
                // DateTime values.
                partidas = partidas.Where(p => p.DataReferencia >= filtro.DataInicial && p.DataReferencia <= filtro.DataFinal);
            }

            if (filtro.Abrangencia == "Ano agrícola")
            {
                partidas = partidas.Where(p => p.IdAnoAgricola == filtro.IdAnoAgricola);
            }

            // Each costing criterion excludes postings of the other cost group, so only one of
            // CUSTOS and CUSTOS DOS PRODUTOS VENDIDOS carries values.
            if (filtro.CriterioDeApuracao == "Custos de Produção")
            {
                partidas = partidas.Where(p => p.GrupoDoDRE != "CUSTOS DOS PRODUTOS VENDIDOS");
            }

            if (filtro.CriterioDeApuracao == "Custos dos Produtos Vendidos")
            {
                partidas = partidas.Where(p => p.GrupoDoDRE != "CUSTOS");
            }

            // Groups per account and unit, so each lookup entry for an account holds one summed
            // value per unit it was posted to.
            var valoresAgrupados = partidas
                .GroupBy(partida => new
                {
                    partida.ClassificacaoDaConta,
                    partida.NomeDaConta,
                    partida.CodigoReduzidoDaConta,
                    partida.IdConta,
                    partida.IdUnidadeDeNegocio,
                })
                .Select(grupo => new
                {
                    grupo.Key.IdConta,
                    grupo.Key.ClassificacaoDaConta,
                    grupo.Key.NomeDaConta,
                    grupo.Key.CodigoReduzidoDaConta,
                    grupo.Key.IdUnidadeDeNegocio,
                    Valor = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : -p.Valor),
                })
                .ToLookup(r => r.IdConta);

            foreach (var p in hierarquia.Movimentos)
            {
                foreach (var m in p.Movimentos)
                {
                    foreach (var c in m.Movimentos)
                    {
                        foreach (var v in valoresAgrupados[c.IdConta])
                        {
                            // Values for units missing from indicePorUnidade are skipped. Units
                            // whose ConsultaUnidade returned null are among them, because they
                            // have no column.
                            if (indicePorUnidade.ContainsKey(v.IdUnidadeDeNegocio))
                            {
                                var indice = indicePorUnidade[v.IdUnidadeDeNegocio];
                                c.Valores[indice] += v.Valor;
                                c.ValorTotal += v.Valor;
                            }
                        }

                        // Debit-nature accounts are negated so that their normal balances print as
                        // positive. For example, debits of 100 and credits of 30 sum to -70, which
                        // becomes 70. This sign convention lets calculaIndicadores subtract cost
                        // and expense groups directly.
                        if(c.Natureza != "CREDORA")
                        {
                            for (var x = 0; x < c.Valores.Length; x++)
                            {
                                c.Valores[x] = -c.Valores[x];
                            }

                            c.ValorTotal = -c.ValorTotal;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the lower node's values cell by cell, and its total, into the upper node. Both
        /// arrays have the same length because every node is created with numeroDeUnidades cells.
        /// </summary>
        private void acumula(Movimento movimentoSuperior, Movimento movimentoInferior)
        {
            for (var x = 0; x < movimentoSuperior.Valores.Length; x++)
            {
                movimentoSuperior.Valores[x] += movimentoInferior.Valores[x];                
            }

            movimentoSuperior.ValorTotal += movimentoInferior.ValorTotal;            
        }

        /// <summary>
        /// Rolls values up bottom-first: leaves into their synthetic account, and then that account
        /// into its group. The root node is never summed.
        /// </summary>
        private void calculaTotaisDaHierarquia(Movimento hierarquia)
        {
            foreach (var movimentoAnalitico in hierarquia.Movimentos)
            {
                foreach (var movimentoSintetico in movimentoAnalitico.Movimentos)
                {
                    foreach (var movimento in movimentoSintetico.Movimentos)
                    {
                        acumula(movimentoSintetico, movimento);
                    }

                    acumula(movimentoAnalitico, movimentoSintetico);
                }
            }
        }

        /// <summary>
        /// Overwrites the computed groups in dependency order, each from the previous result:
        /// receita líquida, lucro bruto, resultado operacional, then resultado. First throws if any
        /// named group is absent from GruposParaRelatorio. Any values these groups gathered from
        /// their own accounts are replaced.
        /// </summary>
        private void calculaIndicadores(Movimento hierarquia, int numeroDeUnidades)
        {
            var receitaBruta = hierarquia.Movimentos.Where(m => m.Nome == "RECEITA BRUTA").First();
            var deducoes = hierarquia.Movimentos.Where(m => m.Nome == "DEDUÇÕES DA RECEITA BRUTA").First();
            var receitaLiquida = hierarquia.Movimentos.Where(m => m.Nome == "RECEITA LÍQUIDA").First();

            for (var x = 0; x < numeroDeUnidades; x++)
            {
                // For example, receita bruta 1000 minus deduções 100 gives receita líquida 900.
                receitaLiquida.Valores[x] = receitaBruta.Valores[x] - deducoes.Valores[x];
            }

            receitaLiquida.ValorTotal = receitaBruta.ValorTotal - deducoes.ValorTotal;

            var custos = hierarquia.Movimentos.Where(m => m.Nome == "CUSTOS").First();
            var custoDosProdutosVendidos = hierarquia.Movimentos.Where(m => m.Nome == "CUSTOS DOS PRODUTOS VENDIDOS").First();
            var lucroBruto = hierarquia.Movimentos.Where(m => m.Nome == "LUCRO BRUTO").First();

            for (var x = 0; x < numeroDeUnidades; x++)
            {
                // Only one of the two cost groups normally has values, depending on the criterion.
                // For example, 900 minus 300 minus 0 gives lucro bruto 600.
                lucroBruto.Valores[x] = receitaLiquida.Valores[x] - custoDosProdutosVendidos.Valores[x] - custos.Valores[x];
            }

            lucroBruto.ValorTotal = receitaLiquida.ValorTotal - custoDosProdutosVendidos.ValorTotal - custos.ValorTotal;

            var despesas = hierarquia.Movimentos.Where(m => m.Nome == "DESPESAS").First();
            var resultadoOperacional = hierarquia.Movimentos.Where(m => m.Nome == "RESULTADO OPERACIONAL").First();

            for (var x = 0; x < numeroDeUnidades; x++)
            {
                // Continuing the example, lucro bruto 600 minus despesas 150 gives resultado
                // operacional 450.
                resultadoOperacional.Valores[x] = lucroBruto.Valores[x] - despesas.Valores[x];
            }

            resultadoOperacional.ValorTotal = lucroBruto.ValorTotal - despesas.ValorTotal;

            var receitasNaoOperacionais = hierarquia.Movimentos.Where(m => m.Nome == "RECEITAS NÃO OPERACIONAIS").First();
            var despesasNaoOperacionais = hierarquia.Movimentos.Where(m => m.Nome == "DESPESAS NÃO OPERACIONAIS").First();
            var resultado = hierarquia.Movimentos.Where(m => m.Nome == "RESULTADO").First();

            for (var x = 0; x < numeroDeUnidades; x++)
            {
                // Continuing the example, 450 plus 50 of non-operating revenue minus 20 of
                // non-operating expense gives resultado 480.
                resultado.Valores[x] = resultadoOperacional.Valores[x] + receitasNaoOperacionais.Valores[x] - despesasNaoOperacionais.Valores[x];
            }

            resultado.ValorTotal = resultadoOperacional.ValorTotal + receitasNaoOperacionais.ValorTotal - despesasNaoOperacionais.ValorTotal;
        }
        
        /// <summary>
        /// Emits group rows followed by their synthetic account rows, without leaves.
        /// </summary>
        private List<DemonstrativoDeResultadoPorUnidadeBO.Detalhe> montaDetalhesGrauSintetico(Movimento hierarquia, 
            FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro)
        {
            var detalhes = new List<DemonstrativoDeResultadoPorUnidadeBO.Detalhe>();

            foreach (var p in hierarquia.Movimentos)
            {
                // Every group row is printed except a cost group with a zero total. This hides the
                // cost group that the criterion excluded.
                if (p.ValorTotal != 0 || (p.Nome != "CUSTOS DOS PRODUTOS VENDIDOS" && p.Nome != "CUSTOS"))
                {
                    detalhes.Add(montaDetalhe(p));

                    var movimentosOrdenados = ordena(p.Movimentos, filtro.Ordem);
                    foreach (var m in movimentosOrdenados)
                    {
                        // A synthetic row is printed only when at least one of its leaves has a
                        // nonzero total.
                        if (m.Movimentos.Any())
                        {
                            // não imprime os grupos sem contas analíticas com movimento
                            if (!m.Movimentos.All(m1 => m1.ValorTotal == 0))
                            {
                                detalhes.Add(montaDetalhe(m));
                            }
                        }
                    }
                }
            }

            return detalhes;
        }

        /// <summary>
        /// Like montaDetalhesGrauSintetico, but each printed synthetic row is followed by its
        /// sorted leaves.
        /// </summary>
        private List<DemonstrativoDeResultadoPorUnidadeBO.Detalhe> montaDetalhesGrauAnalitico(Movimento hierarquia,
            FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro)
        {
            var detalhes = new List<DemonstrativoDeResultadoPorUnidadeBO.Detalhe>();

            foreach (var p in hierarquia.Movimentos)
            {
                if (p.ValorTotal != 0 || (p.Nome != "CUSTOS DOS PRODUTOS VENDIDOS" && p.Nome != "CUSTOS"))
                {
                    detalhes.Add(montaDetalhe(p));

                    var movimentosOrdenados = ordena(p.Movimentos, filtro.Ordem);
                    foreach (var m in movimentosOrdenados)
                    {
                        if (m.Movimentos.Any())
                        {
                            // não imprime os grupos sem contas analíticas com movimento
                            if (!m.Movimentos.All(m1 => m1.ValorTotal == 0))
                            {
                                detalhes.Add(montaDetalhe(m));

                                var movimentosAnaliticosOrdenados = ordena(m.Movimentos, filtro.Ordem);
                                foreach (var movimentoAnalitico in movimentosAnaliticosOrdenados)
                                {
                                    // não imprime as contas analíticas sem movimento nenhum nos períodos/unidades/etc
                                    if (!movimentoAnalitico.Valores.All(v => v == 0))
                                    {
                                        detalhes.Add(montaDetalhe(movimentoAnalitico));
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
        /// Skips synthetic rows: the qualifying leaves of all synthetic accounts in a group are
        /// pooled and sorted together under the group row.
        /// </summary>
        private List<DemonstrativoDeResultadoPorUnidadeBO.Detalhe> montaDetalhesGrauAnaliticoSemHierarquia(Movimento hierarquia,
            FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro)
        {
            var detalhes = new List<DemonstrativoDeResultadoPorUnidadeBO.Detalhe>();

            foreach (var grupoDRE in hierarquia.Movimentos)
            {
                if (grupoDRE.ValorTotal != 0 || (grupoDRE.Nome != "CUSTOS DOS PRODUTOS VENDIDOS" && grupoDRE.Nome != "CUSTOS"))
                {
                    var contasAnaliticas = new List<Movimento>();

                    detalhes.Add(montaDetalhe(grupoDRE));

                    foreach (var grupoContaContabilSintetica in grupoDRE.Movimentos)
                    {
                        if (grupoContaContabilSintetica.Movimentos.Any())
                        {
                            if (!grupoContaContabilSintetica.Movimentos.All(m1 => m1.ValorTotal == 0))
                            {
                                foreach (var movimentoAnalitico in grupoContaContabilSintetica.Movimentos)
                                {
                                    // não imprime as contas analíticas sem movimento nenhum nos períodos/unidades/etc
                                    if (!movimentoAnalitico.Valores.All(v => v == 0))
                                    {
                                        contasAnaliticas.Add(movimentoAnalitico);
                                    }
                                }
                            }
                        }
                    }

                    var contasAnaliticasOrdenadas = ordena(contasAnaliticas, filtro.Ordem);
                    foreach (var conta in contasAnaliticasOrdenadas)
                    {
                        detalhes.Add(montaDetalhe(conta));
                    }
                }
            }
            return detalhes;
        }

        /// <summary>
        /// "Alfabética" sorts by name and "Valor" sorts by total, highest first. Any other value
        /// returns the same list instance in insertion order.
        /// </summary>
        private List<Movimento> ordena(List<Movimento> movimentos, string ordem)
        {
            switch (ordem)
            {
                case "Alfabética": return movimentos.OrderBy(m => m.Nome).ToList();
                case "Valor": return movimentos.OrderByDescending(m => m.ValorTotal).ToList();
            }
            return movimentos;
        }

        /// <summary>
        /// Copies Valores into a new array, so the Detalhe does not share its array with the tree
        /// node.
        /// </summary>
        private DemonstrativoDeResultadoPorUnidadeBO.Detalhe montaDetalhe(Movimento movimento)
        {
            var detalhe = new DemonstrativoDeResultadoPorUnidadeBO.Detalhe();
            detalhe.IdConta = movimento.IdConta;
            detalhe.NomeConta = movimento.Nome;
            detalhe.Grau = movimento.Grau;
            detalhe.Valores = new decimal[movimento.Valores.Length];
            for (var x = 0; x < movimento.Valores.Length; x++)
            {
                detalhe.Valores[x] = movimento.Valores[x];
            }
            detalhe.ValorTotal = movimento.ValorTotal;
            return detalhe;
        }

        /// <summary>
        /// Node of the report tree. It is the root, a DRE group, a synthetic account or an
        /// analytical account, depending on its depth. Valores holds one cell per unit in column
        /// order, and ValorTotal holds the sum across those units.
        /// </summary>
        private class Movimento
        {
            public int IdConta { get; private set; }
            public string Nome { get; private set; }
            public string Natureza { get; private set; }
            public int Grau { get; private set; }
            public string Classificacao { get; private set; }
            public decimal[] Valores { get; private set; }
            public decimal ValorTotal { get; set; }
            public List<Movimento> Movimentos { get; private set; }

            public Movimento(int id, string nome, string natureza, int grau, string classificacao, int numeroDeCelulas)
            {
                IdConta = id;
                Nome = nome;
                Natureza = natureza;
                Grau = grau;
                Classificacao = classificacao;
                Valores = new decimal[numeroDeCelulas];
                Movimentos = new List<Movimento>();
            }
        }

        /// <summary>
        /// One posting row read by carregaValores. Natureza "CREDITO" adds Valor to the sum, and
        /// any other value subtracts it.
        /// </summary>
        private class Partida
        {
            public int IdConta { get; set; }
            public string NomeDaConta { get; set; }
            public string ClassificacaoDaConta { get; set; }
            public int CodigoReduzidoDaConta { get; set; }
            public int IdEmpresa { get; set; }
            public int IdAnoAgricola { get; set; }
            public DateTime DataReferencia { get; set; }
            public int IdUnidadeDeNegocio { get; set; }
            public string GrupoDoDRE { get; set; }
            public string Natureza { get; set; }
            public decimal Valor { get; set; }
        }
    }
}
