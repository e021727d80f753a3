/*
 * Builds a profit and loss statement by month for a month range, returning a
 * DemonstrativoDeResultadoDeContratosBO whose Meses and Detalhes the caller displays.
 * MontaDemonstrativo first lists the months, then builds a three-level tree of Movimento nodes:
 * result groups, then synthetic accounts, then analytical accounts. It then fills the tree with
 * carregaValores, rolls child values up into their parents, and derives the computed groups such
 * as net revenue and result. Finally it flattens the tree into detail lines in one of three
 * layouts, chosen by the filter's Grau, sorted by its Ordem. The statement being built is kept in
 * the demonstrativo field, so each step writes into the object created at the start of the same
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using RENRAVO.Infra.TypeExtension;
using BusinessObjects.repository;
using BusinessObjects.dao;
using Domain.constants;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Monta os dados do Demonstativo Do Resultado De Contratos
    /// </summary>
    public partial class DemonstrativoDeResultadoDeContratosBuilder : BuilderBase
    {
        #region Fields

        /// <summary>
        /// Statement under construction, replaced by a new instance at the start of every
        /// MontaDemonstrativo call; montaMeses and the switch on Grau write into it.
        /// </summary>
        private DemonstrativoDeResultadoDeContratosBO demonstrativo;

        #endregion

        #region Public Methods

        /// <summary>
        /// Método responsável por criar a estrutura de dados para a tela de demonstrativo de resultado de contratos
        /// </summary>
        /// <param name="filtro">Informações utilizadas como filtro do demonstrativo de resultado de contratos</param>
        /// <returns>Um demonstrativo de resultado com valores calculados a partir do filtro informado</returns>
        public DemonstrativoDeResultadoDeContratosBO MontaDemonstrativo(FiltroDoDemonstrativoDeResultadoDeContratosDTO filtro)
        {
            //Cria um objeto para receber os dados
            this.demonstrativo = new DemonstrativoDeResultadoDeContratosBO();
            //Monta os meses de referência do Demonstrativo De Resultado De Contratos
            this.montaMeses(filtro.MesInicial, filtro.MesFinal);
            //Monta objeto com a hierarquia de contas
            Movimento hierarquia = this.montaHierarquia();
            //Carrega os dados no Demonstrativo De Resultado De Contratos
            this.carregaValores(hierarquia, filtro);
            // Totals must be rolled up after the values are loaded and before calculaIndicadores
            // runs, because the indicators read the group-level totals produced here.
            this.calculaTotaisDaHierarquia(hierarquia);
            // Overwrites the values of the derived groups (net revenue, gross profit, operating
            // result, result) with differences of other group totals.
            this.calculaIndicadores(hierarquia);
            // Grau is compared as an exact, accent-sensitive string; any other value leaves
            // Detalhes as the new statement object had it.
            switch (filtro.Grau)
            {
                case "Analítico":
                    this.demonstrativo.Detalhes = this.montaDetalhesGrauAnalitico(hierarquia, filtro);
                    break;
                case "Sintético":
                    this.demonstrativo.Detalhes = this.montaDetalhesGrauSintetico(hierarquia, filtro);
                    break;
                case "Analítico sem hierarquia":
                    this.demonstrativo.Detalhes = this.montaDetalhesGrauAnaliticoSemHierarquia(hierarquia, filtro);
                    break;
            }
            return this.demonstrativo;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Lists every month from mesInicial to mesFinal inclusive. For example, January to March
        /// adds January and February inside the loop and March after it. When IsBefore is false at
        /// the start, such as equal months, only the initial month is added. The loop relies on
        /// AddMonths advancing mesYearInicial itself, since its return value is not used.
        /// </summary>
        private void montaMeses(string mesInicial, string mesFinal)
        {
            MyMonthAndYear mesYearInicial = new MyMonthAndYear(mesInicial);
            MyMonthAndYear mesYearFinal = new MyMonthAndYear(mesFinal);
            this.demonstrativo.Meses = new List<string>();
            while (mesYearInicial.IsBefore(mesYearFinal))
            {
                this.demonstrativo.Meses.Add(mesYearInicial.ToString());
                mesYearInicial.AddMonths(1);
            }
            this.demonstrativo.Meses.Add(mesYearInicial.ToString());
        }

        /// <summary>
        /// Builds the tree under a root node with id 0. Level one has one node per name in
        /// GruposDoDRE.GruposParaRelatorio, in that order. Level two holds accounts of the grade
        /// just below the highest. Level three holds accounts of the highest grade. Accounts with
        /// no GrupoDoDRE, or at any other grade, are left out. A synthetic account is added under a
        /// group only if it has at least one analytical child in that group, so the same account
        /// can appear as separate nodes under several groups.
        /// </summary>
        private Movimento montaHierarquia()
        {
            Movimento hierarquia = new Movimento(0, null, null, 0);
            ContaContabilRepository repository = new ContaContabilRepository();
            GrauDeContaContabilDAO grauDAO = new GrauDeContaContabilDAO();
            List<ContaContabilBO> contas = repository.ListaContasSemUsarCache();
            int grauAnalitico = grauDAO.ConsultaMaiorGrau().Grau;
            // For example, if the highest grade is 4, analytical accounts are grade 4 and
            // synthetic accounts are grade 3.
            int grauSintetico = grauAnalitico - 1;
            List<ContaContabilBO> contasGrauSintetico = contas.Where(c => c.GrupoDoDRE != null && c.Grau == grauSintetico).ToList();
            // Grouping analytical accounts by IdContaMae lets each synthetic account fetch its
            // children by its own Id; a key with no children yields an empty sequence instead of
            // throwing.
            var contasGrauAnalitico = contas.Where(c => c.GrupoDoDRE != null && c.Grau == grauAnalitico).ToLookup(c => c.IdContaMae);
            foreach (String contaDRE in GruposDoDRE.GruposParaRelatorio)
            {
                Movimento movimento = new Movimento(0, contaDRE, null, 0);
                hierarquia.Movimentos.Add(movimento);
                foreach (var conta in contasGrauSintetico)
                {
                    // Leading spaces indent the name by level in the report: 6 for synthetic lines
                    // and 12 for analytical lines.
                    String nome = MyString.Spaces(6) + conta.Nome;
                    Movimento movimentoConta = new Movimento(conta.Id, nome, null, conta.Grau);
                    var contasAnaliticas = contasGrauAnalitico[conta.Id].Where(c => c.GrupoDoDRE == contaDRE).ToList();
                    if (contasAnaliticas.Any())
                    {
                        movimento.Movimentos.Add(movimentoConta);
                        foreach (var contaAnalitica in contasAnaliticas)
                        {
                            // For example, an account named Aluguel with CodigoReduzido 15 becomes
                            // 12 spaces followed by "Aluguel (15)".
                            nome = MyString.Spaces(12) + String.Format("{0} ({1})", contaAnalitica.Nome, contaAnalitica.CodigoReduzido);
                            // Only analytical nodes carry a Natureza; group and synthetic nodes
                            // pass null.
                            Movimento movimentoContaAnalitica = new Movimento(contaAnalitica.Id, nome, contaAnalitica.Natureza, contaAnalitica.Grau);
                            movimentoConta.Movimentos.Add(movimentoContaAnalitica);
                        }
                    }
                }
            }
            return hierarquia;
        }

        /// <summary>
        /// Adds all twelve monthly columns and the total of movimentoInferior into
        /// movimentoSuperior; only the parent is changed.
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
        /// Rolls values up from the bottom. Each synthetic node first receives all its analytical
        /// children, and only then is added to its group, so the group gets complete synthetic
        /// totals. The root is never accumulated, and any values already on a group or synthetic
        /// node are added to, not replaced.
        /// </summary>
        private void calculaTotaisDaHierarquia(Movimento hierarquia)
        {
            foreach (Movimento movimento in hierarquia.Movimentos)
            {
                foreach (Movimento movimento2 in movimento.Movimentos)
                {
                    foreach (Movimento movimento3 in movimento2.Movimentos)
                    {
                        this.acumula(movimento2, movimento3);
                    }
                    this.acumula(movimento, movimento2);
                }
            }
        }

        /// <summary>
        /// Finds the groups by exact Nome with First(), which throws InvalidOperationException if a
        /// name is absent from the hierarchy. Worked example for one column: gross revenue 1000
        /// minus deductions 100 gives net revenue 900. Costs of 400 leave gross profit 500,
        /// expenses of 200 leave an operating result of 300, and non-operating revenue 50 minus
        /// non-operating expenses 20 give a result of 330.
        /// </summary>
        private void calculaIndicadores(Movimento hierarquia)
        {
            Movimento receitaBruta = hierarquia.Movimentos.Where(m => m.Nome == "RECEITA BRUTA").First();
            Movimento deducoesDaReceitaBruta = hierarquia.Movimentos.Where(m => m.Nome == "DEDUÇÕES DA RECEITA BRUTA").First();
            Movimento receitaLiquida = hierarquia.Movimentos.Where(m => m.Nome == "RECEITA LÍQUIDA").First();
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
            // Gross profit reads the net revenue values assigned just above, so the blocks must
            // keep this order.
            Movimento custos = hierarquia.Movimentos.Where(m => m.Nome == "CUSTOS").First();
            Movimento lucroBruto = hierarquia.Movimentos.Where(m => m.Nome == "LUCRO BRUTO").First();
            lucroBruto.Valor01 = receitaLiquida.Valor01 - custos.Valor01;
            lucroBruto.Valor02 = receitaLiquida.Valor02 - custos.Valor02;
            lucroBruto.Valor03 = receitaLiquida.Valor03 - custos.Valor03;
            lucroBruto.Valor04 = receitaLiquida.Valor04 - custos.Valor04;
            lucroBruto.Valor05 = receitaLiquida.Valor05 - custos.Valor05;
            lucroBruto.Valor06 = receitaLiquida.Valor06 - custos.Valor06;
            lucroBruto.Valor07 = receitaLiquida.Valor07 - custos.Valor07;
            lucroBruto.Valor08 = receitaLiquida.Valor08 - custos.Valor08;
            lucroBruto.Valor09 = receitaLiquida.Valor09 - custos.Valor09;
            lucroBruto.Valor10 = receitaLiquida.Valor10 - custos.Valor10;
            lucroBruto.Valor11 = receitaLiquida.Valor11 - custos.Valor11;
            lucroBruto.Valor12 = receitaLiquida.Valor12 - custos.Valor12;
            lucroBruto.ValorTotal = receitaLiquida.ValorTotal - custos.ValorTotal;
            Movimento despesas = hierarquia.Movimentos.Where(m => m.Nome == "DESPESAS").First();
            // The operating result depends on the gross profit values from the previous block.
            Movimento resultadoOperacional = hierarquia.Movimentos.Where(m => m.Nome == "RESULTADO OPERACIONAL").First();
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
            Movimento receitasNaoOperacionais = hierarquia.Movimentos.Where(m => m.Nome == "RECEITAS NÃO OPERACIONAIS").First();
            Movimento despesasNaoOperacionais = hierarquia.Movimentos.Where(m => m.Nome == "DESPESAS NÃO OPERACIONAIS").First();
            // The final result adds non-operating revenue to the operating result and subtracts
            // non-operating expenses, column by column.
            Movimento resultado = hierarquia.Movimentos.Where(m => m.Nome == "RESULTADO").First();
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
        /// Summary layout. Every group line is always emitted, even when all its values are zero.
        /// It is followed by its synthetic lines, sorted by ordena; analytical lines are not
        /// listed.
        /// </summary>
        private List<DemonstrativoDeResultadoDeContratosBO.Detalhe> montaDetalhesGrauSintetico(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoDeContratosDTO filtro)
        {
            var detalhes = new List<DemonstrativoDeResultadoDeContratosBO.Detalhe>();
            foreach (var movimentoContaMae in hierarquia.Movimentos)
            {
                detalhes.Add(this.montaDetalhe(movimentoContaMae));
                var movimentoLinhaDetalhe = ordena(movimentoContaMae.Movimentos, filtro.Ordem);
                foreach (var movimentoContaSintetica in movimentoLinhaDetalhe)
                {
                    // A synthetic line is kept when at least one child has a nonzero total. The
                    // test looks at the children, not at the line's own total, so children of +5
                    // and -5 keep a line whose total is 0.
                    if (movimentoContaSintetica.Movimentos.Any() && !movimentoContaSintetica.Movimentos.All(m => m.ValorTotal == 0))
                    {
                        detalhes.Add(this.montaDetalhe(movimentoContaSintetica));
                    }
                }
            }
            return detalhes;
        }

        /// <summary>
        /// Detailed layout: like the summary layout, plus the analytical lines of each kept
        /// synthetic account, sorted among their siblings only.
        /// </summary>
        private List<DemonstrativoDeResultadoDeContratosBO.Detalhe> montaDetalhesGrauAnalitico(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoDeContratosDTO filtro)
        {
            var detalhes = new List<DemonstrativoDeResultadoDeContratosBO.Detalhe>();
            foreach (var movimentoContaMae in hierarquia.Movimentos)
            {
                detalhes.Add(this.montaDetalhe(movimentoContaMae));
                var movimentoLinhaDetalhe = ordena(movimentoContaMae.Movimentos, filtro.Ordem);
                foreach (var movimentoContaSintetica in movimentoLinhaDetalhe)
                {
                    if (movimentoContaSintetica.Movimentos.Any() && !movimentoContaSintetica.Movimentos.All(m => m.ValorTotal == 0))
                    {
                        detalhes.Add(this.montaDetalhe(movimentoContaSintetica));
                        var movimentoLinhaDetalheAnalitica = ordena(movimentoContaSintetica.Movimentos, filtro.Ordem);
                        foreach (var movimentoContaAnalitica in movimentoLinhaDetalheAnalitica)
                        {
                            // Analytical lines with a zero total are dropped, even if some monthly
                            // columns are nonzero.
                            if (movimentoContaAnalitica.ValorTotal != 0)
                            {
                                detalhes.Add(this.montaDetalhe(movimentoContaAnalitica));
                            }
                        }
                    }
                }
            }
            return detalhes;
        }

        /// <summary>
        /// Flat layout. After each group line, the nonzero analytical accounts from all its
        /// synthetic accounts are listed with no synthetic lines. They are sorted together, so
        /// ordering crosses synthetic parents. The lines keep their 12-space indentation from
        /// montaHierarquia.
        /// </summary>
        private List<DemonstrativoDeResultadoDeContratosBO.Detalhe> montaDetalhesGrauAnaliticoSemHierarquia(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoDeContratosDTO filtro)
        {
            var detalhes = new List<DemonstrativoDeResultadoDeContratosBO.Detalhe>();
            foreach (var movimentoContaMae in hierarquia.Movimentos)
            {
                var movimentosSemHierarquia = new List<Movimento>();
                detalhes.Add(this.montaDetalhe(movimentoContaMae));
                foreach (var movimentoContaSintetica in movimentoContaMae.Movimentos)
                {
                    if (movimentoContaSintetica.Movimentos.Any() && !movimentoContaSintetica.Movimentos.All(m => m.ValorTotal == 0))
                    {
                        foreach (var movimentoContaAnalitica in movimentoContaSintetica.Movimentos)
                        {
                            if (movimentoContaAnalitica.ValorTotal != 0)
                            {
                                movimentosSemHierarquia.Add(movimentoContaAnalitica);
                            }
                        }
                    }
                }
                // With an unrecognized Ordem, ordena returns this same list, so lines stay in
                // hierarchy order.
                movimentosSemHierarquia = ordena(movimentosSemHierarquia, filtro.Ordem);
                foreach (var movimentoSemHierarquia in movimentosSemHierarquia)
                {
                    detalhes.Add(this.montaDetalhe(movimentoSemHierarquia));
                }
            }
            return detalhes;
        }

        /// <summary>
        /// "Alfabética" sorts ascending by Nome with the default culture-sensitive string comparer;
        /// siblings share the same leading spaces, so the indentation does not change their
        /// relative order. "Valor" sorts by ValorTotal from largest to smallest. Both create new
        /// lists, and any other value returns the input list as it is.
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
        /// Copies one node's identity fields and all value columns into a new detail line; the
        /// node's children are not carried over.
        /// </summary>
        private DemonstrativoDeResultadoDeContratosBO.Detalhe montaDetalhe(Movimento movimento)
        {
            return new DemonstrativoDeResultadoDeContratosBO.Detalhe()
            {
                IdConta = movimento.IdConta,
                NomeConta = movimento.Nome,
                Natureza = movimento.Natureza,
                Grau = movimento.Grau,
                Valor01 = movimento.Valor01,
                Valor02 = movimento.Valor02,
                Valor03 = movimento.Valor03,
                Valor04 = movimento.Valor04,
                Valor05 = movimento.Valor05,
                Valor06 = movimento.Valor06,
                Valor07 = movimento.Valor07,
                Valor08 = movimento.Valor08,
                Valor09 = movimento.Valor09,
                Valor10 = movimento.Valor10,
                Valor11 = movimento.Valor11,
                Valor12 = movimento.Valor12,
                ValorTotal = movimento.ValorTotal
            };
        }

        #endregion Private Methods

        #region Nested Types

        /// <summary>
        /// One line of the statement tree (root, group, synthetic or analytical account). Its
        /// identity is fixed in the constructor, while the value columns stay settable for loading,
        /// rolling up and the indicator calculations.
        /// </summary>
        private class Movimento
        {
            #region Constructors

            /// <summary>
            /// Starts every node with an empty child list and zero in all value columns.
            /// </summary>
            public Movimento(int id, string nome, string natureza, int grau)
            {
                this.IdConta = id;
                this.Nome = nome;
                this.Natureza = natureza;
                this.Grau = grau;
                this.Movimentos = new List<Movimento>();
            }

            #endregion Constructors

            #region Properties

            public int IdConta { get; private set; }

            public string Nome { get; private set; }

            public string Natureza { get; private set; }

            public int Grau { get; private set; }

            /// <summary>
            /// First of twelve positional monthly columns; acumula, calculaIndicadores and
            /// montaDetalhe always handle all twelve plus ValorTotal together.
            /// </summary>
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

            /// <summary>
            /// ValorTotal drives the zero-line filters and the "Valor" ordering.
            /// </summary>
            public decimal ValorTotal { get; set; }

            /// <summary>
            /// Created in the constructor and never replaced, since the setter is private, so
            /// children can be added without a null check.
            /// </summary>
            public List<Movimento> Movimentos { get; private set; }

            #endregion Properties
        }
        #endregion Nested Types
    }
}
