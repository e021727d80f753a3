/*
 * Builds a yearly income-statement report split into twelve monthly columns and a total.
 * MontaDemonstrativo fills the shared demonstrativo field in a fixed order. It writes the month
 * labels and header first, then builds a three-level tree of Movimento nodes: groups, synthetic
 * accounts, then analytic accounts. Next it posts item amounts onto the analytic leaves, rolls
 * them up into synthetic and group totals, and appends a RESULTADO group. Finally it flattens the
 * tree into Detalhe rows, using the layout and ordering chosen in the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using BusinessObjects.repository;
using Domain.bo;
using Domain.constants;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoIRPFBuilder : BuilderBase
    {
        /// <summary>
        /// Report under construction, shared by every step of MontaDemonstrativo. Each call
        /// replaces it, so the helper methods only work after MontaDemonstrativo has assigned it.
        /// </summary>
        private DemonstrativoDeResultadoIRPFBO demonstrativo;

        /// <summary>
        /// One amount posted to an account in a given month. Mes is expected to be 1 to 12.
        /// </summary>
        private class Item
        {
            public int IdConta { get; set; }
            public int Mes { get; set; }
            public Decimal Valor { get; set; }
        }

        /// <summary>
        /// Node of the report tree. The root and the group nodes carry id 0 and grade 0. Synthetic
        /// and analytic nodes carry the account's id and grade, and only analytic nodes carry a
        /// Natureza. Valor01 to Valor12 are the monthly columns, and ValorTotal is their running
        /// total.
        /// </summary>
        private class Movimento
        {
            public Movimento(int id, string nome, string natureza, int grau)
            {
                IdConta = id;
                Nome = nome;
                Natureza = natureza;
                Grau = grau;
                Movimentos = new List<Movimento>();
            }

            public int IdConta { get; private set; }
            public string Nome { get; private set; }
            public string Natureza { get; private set; }
            public int Grau { get; private set; }
            public Decimal Valor01 { get; set; }
            public Decimal Valor02 { get; set; }
            public Decimal Valor03 { get; set; }
            public Decimal Valor04 { get; set; }
            public Decimal Valor05 { get; set; }
            public Decimal Valor06 { get; set; }
            public Decimal Valor07 { get; set; }
            public Decimal Valor08 { get; set; }
            public Decimal Valor09 { get; set; }
            public Decimal Valor10 { get; set; }
            public Decimal Valor11 { get; set; }
            public Decimal Valor12 { get; set; }
            public Decimal ValorTotal { get; set; }
            public List<Movimento> Movimentos { get; private set; }
        }

        /// <summary>
        /// The steps must run in this order. Leaves get values in carregaItens, calculaTotais sums
        /// them upward, and calculaResultado reads the summed RECEITAS and DESPESAS groups.
        /// </summary>
        public DemonstrativoDeResultadoIRPFBO MontaDemonstrativo(FiltroDoDemonstrativoDeResultadoIRPFDTO filtro)
        {
            demonstrativo = new DemonstrativoDeResultadoIRPFBO();
            montaMeses(filtro.Ano);
            montaCabecalho(filtro);
            Movimento hierarquia = montaHierarquia();
            var queryItens = recuperaItens(filtro);
            carregaItens(hierarquia, queryItens);
            calculaTotais(hierarquia);
            calculaResultado(hierarquia);

            // A Grau matching none of the three labels assigns nothing to Detalhes, so the report
            // keeps only its months and header.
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

        private void montaCabecalho(FiltroDoDemonstrativoDeResultadoIRPFDTO filtro)
        {
            demonstrativo.Cabecalho = new DemonstrativoDeResultadoIRPFBO.Header();

            //Recupera as empresas para exibir no título do demonstrativo
            List<EmpresaBO> empresas = new EmpresaRepository().ListaEmpresas(filtro.IdsEmpresas);
            // Exactly one company shows its name. Zero or several companies both show "Várias".
            demonstrativo.Cabecalho.Empresas = empresas.Count == 1 ? empresas.First().Nome : "Várias";
            demonstrativo.Cabecalho.Descricoes = new Dictionary<string, string>();
            demonstrativo.Cabecalho.Descricoes.Add("Empresas:", demonstrativo.Cabecalho.Empresas);
        }

        private void montaMeses(int ano)
        {
            demonstrativo.Meses = new List<string>();
            for (int i = 1; i <= 12; i++)
            {
                // Gives twelve labels, each a two-digit month, a slash and the year zero-padded to
                // four digits, matching the twelve value columns.
                demonstrativo.Meses.Add(string.Format("{0}/{1}", i.ToString("00"), ano.ToString("0000")));
            }
        }

        private Movimento montaHierarquia()
        {
            //Monta grid
            Movimento hierarquia = new Movimento(0, null, null, 0);

            //Recupera hierarquia completa de contas
            List<ContaIRPFBO> contas = new ContaIRPFRepository().ListaContas();

            //Recupera graus sintético e analítico
            int grauAnalitico = new GrauDeContaContabilRepository().ConsultaMaiorGrau();
            // Analytic accounts are those at the highest grade, and synthetic accounts sit one
            // grade above them. Other grades never enter the tree.
            int grauSintetico = grauAnalitico - 1;

            List<string> gruposDRE = GruposDeResultadoDoIRPF.GruposDeResultado;

            List<ContaIRPFBO> contasDreSinteticas = contas.Where(c => c.GrupoDoDRE != null && c.Grau == grauSintetico).ToList();
            // Analytic accounts are indexed by their parent id, so a synthetic account's children
            // are looked up directly. An id with no children yields an empty sequence.
            var contasDreAnalitica = contas.Where(c => c.GrupoDoDRE != null && c.Grau == grauAnalitico).ToLookup(c => c.IdContaMae);

            foreach (var grupo in gruposDRE)
            {
                Movimento grupoIRPF = new Movimento(0, grupo, null, 0);
                hierarquia.Movimentos.Add(grupoIRPF);

                // The synthetic filter checks only that GrupoDoDRE is set, not which group it
                // names. The same synthetic account can therefore appear under several groups,
                // once for each group its analytic children belong to.
                foreach (ContaIRPFBO contaDreSintetica in contasDreSinteticas)
                {
                    string nome = new string(' ', 6) + contaDreSintetica.Nome;
                    Movimento movimentoContaSintetica = new Movimento(contaDreSintetica.Id, nome, null, contaDreSintetica.Grau);

                    List<ContaIRPFBO> contasAnaliticas = contasDreAnalitica[contaDreSintetica.Id].Where(c => c.GrupoDoDRE == grupo).ToList();

                    // A synthetic account with no analytic children in this group is left out of
                    // the tree entirely.
                    if (contasAnaliticas.Any())
                    {
                        grupoIRPF.Movimentos.Add(movimentoContaSintetica);

                        foreach (ContaIRPFBO contaIrpf in contasAnaliticas)
                        {
                            // Leading spaces indent names by level, 6 for synthetic and 12 for
                            // analytic accounts. The reduced code is appended in parentheses, e.g.
                            // a name with code 123 becomes "name (123)".
                            nome = new string(' ', 12) + string.Format("{0} ({1})", contaIrpf.Nome, contaIrpf.CodigoReduzido);
                            Movimento movimentoConta = new Movimento(contaIrpf.Id, nome, contaIrpf.Natureza, contaIrpf.Grau);
                            movimentoContaSintetica.Movimentos.Add(movimentoConta);
                        }
                    }
                }
            }
            return hierarquia;
        }

        private void carregaItens(Movimento hierarquia, IQueryable<Item> queryItens)
        {
            // The query is read once into a lookup keyed by account. Accounts with no items get an
            // empty sequence and stay at zero.
            var detalhes = queryItens.ToLookup(d => d.IdConta);

            //Popula o grid com os valores
            foreach (Movimento grupoIRPF in hierarquia.Movimentos)
            {
                foreach (Movimento contaMae in grupoIRPF.Movimentos)
                {
                    foreach (Movimento conta in contaMae.Movimentos)
                    {
                        // Only analytic leaves receive item values. Example: items for one account
                        // of (Mes 3, 100), (Mes 3, 50) and (Mes 13, 10) give Valor03 = 150 and
                        // ValorTotal = 160. A month outside 1 to 12 counts only in the total.
                        foreach (var item in detalhes[conta.IdConta])
                        {
                            conta.Valor01 += item.Mes == 1 ? item.Valor : 0;
                            conta.Valor02 += item.Mes == 2 ? item.Valor : 0;
                            conta.Valor03 += item.Mes == 3 ? item.Valor : 0;
                            conta.Valor04 += item.Mes == 4 ? item.Valor : 0;
                            conta.Valor05 += item.Mes == 5 ? item.Valor : 0;
                            conta.Valor06 += item.Mes == 6 ? item.Valor : 0;
                            conta.Valor07 += item.Mes == 7 ? item.Valor : 0;
                            conta.Valor08 += item.Mes == 8 ? item.Valor : 0;
                            conta.Valor09 += item.Mes == 9 ? item.Valor : 0;
                            conta.Valor10 += item.Mes == 10 ? item.Valor : 0;
                            conta.Valor11 += item.Mes == 11 ? item.Valor : 0;
                            conta.Valor12 += item.Mes == 12 ? item.Valor : 0;
                            conta.ValorTotal += item.Valor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds all thirteen values of the lower node into the upper one. Calling it twice for the
        /// same pair counts the values twice.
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
        /// Faz acumulações de valores hierarquicamente para cada grupo, 
        /// de cada conta sintética e ao final para a hierarquia.
        /// </summary>
        private void calculaTotais(Movimento hierarquia)
        {
            foreach (Movimento grupoIRPF in hierarquia.Movimentos)
            {
                foreach (Movimento contaSintetica in grupoIRPF.Movimentos)
                {
                    foreach (Movimento contaAnalitica in contaSintetica.Movimentos)
                    {
                        acumula(contaSintetica, contaAnalitica);
                    }
                    // Runs after the inner loop so the synthetic account already holds its
                    // children's sum. Example: analytic totals 100 and 50 make the synthetic 150,
                    // which is then added to the group. The root itself is never summed.
                    acumula(grupoIRPF, contaSintetica);
                }
            }
        }

        private void calculaResultado(Movimento hierarquia)
        {
            // First throws if no group has exactly this name, so the group list must contain
            // RECEITAS and DESPESAS.
            Movimento receitas = hierarquia.Movimentos.Where(m => m.Nome == "RECEITAS").First();
            Movimento despesas = hierarquia.Movimentos.Where(m => m.Nome == "DESPESAS").First();

            Movimento resultado = new Movimento(0, "RESULTADO", null, 0);
            // RESULTADO is appended after calculaTotais and has no children. The detail builders
            // therefore emit it as a single group row at the end.
            hierarquia.Movimentos.Add(resultado);

            resultado.Valor01 = receitas.Valor01 - despesas.Valor01;
            resultado.Valor02 = receitas.Valor02 - despesas.Valor02;
            resultado.Valor03 = receitas.Valor03 - despesas.Valor03;
            resultado.Valor04 = receitas.Valor04 - despesas.Valor04;
            resultado.Valor05 = receitas.Valor05 - despesas.Valor05;
            resultado.Valor06 = receitas.Valor06 - despesas.Valor06;
            resultado.Valor07 = receitas.Valor07 - despesas.Valor07;
            resultado.Valor08 = receitas.Valor08 - despesas.Valor08;
            resultado.Valor09 = receitas.Valor09 - despesas.Valor09;
            resultado.Valor10 = receitas.Valor10 - despesas.Valor10;
            resultado.Valor11 = receitas.Valor11 - despesas.Valor11;
            resultado.Valor12 = receitas.Valor12 - despesas.Valor12;
            // Example: RECEITAS total 1000 and DESPESAS total 400 give a RESULTADO total of 600.
            // Each month column is computed the same way.
            resultado.ValorTotal = receitas.ValorTotal - despesas.ValorTotal;
        }

        private List<DemonstrativoDeResultadoIRPFBO.Detalhe> montaDetalhesGrauSintetico(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoIRPFDTO filtro)
        {
            List<DemonstrativoDeResultadoIRPFBO.Detalhe> detalhes = new List<DemonstrativoDeResultadoIRPFBO.Detalhe>();

            foreach (Movimento grupoIRPF in hierarquia.Movimentos)
            {
                // Every group row is emitted, even when all of its values are zero.
                detalhes.Add(montaDetalhe(grupoIRPF));

                List<Movimento> contasSinteticas = ordena(grupoIRPF.Movimentos, filtro.Ordem);
                foreach (Movimento contaSintetica in contasSinteticas)
                {
                    //Verifica se conta sintética possui conta analítica e se o valor das contas analíticas não é todo zero
                    if (contaSintetica.Movimentos.Any()) 
                    {
                        // A synthetic row is hidden only when every child total is zero. Children
                        // of 100 and -100 still show the row, with a total of 0.
                        if (!contaSintetica.Movimentos.All(m => m.ValorTotal == 0))
                        {
                            detalhes.Add(montaDetalhe(contaSintetica));
                        }
                    }
                }
            }
            return detalhes;
        }

        private List<DemonstrativoDeResultadoIRPFBO.Detalhe> montaDetalhesGrauAnalitico(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoIRPFDTO filtro)
        {
            List<DemonstrativoDeResultadoIRPFBO.Detalhe> detalhes = new List<DemonstrativoDeResultadoIRPFBO.Detalhe>();

            foreach (Movimento grupoIRPF in hierarquia.Movimentos)
            {
                detalhes.Add(montaDetalhe(grupoIRPF));

                List<Movimento> contasSinteticas = ordena(grupoIRPF.Movimentos, filtro.Ordem);
                foreach (Movimento contaSintetica in contasSinteticas)
                {
                    //Verifica se conta sintética possui conta analítica e se o valor das contas analíticas não é todo zero
                    if (contaSintetica.Movimentos.Any()) 
                    {
                        if (!contaSintetica.Movimentos.All(m => m.ValorTotal == 0))
                        {
                            detalhes.Add(montaDetalhe(contaSintetica));

                            // Analytic rows follow their synthetic row and are sorted only among
                            // siblings. Zero-total leaves are skipped.
                            List<Movimento> contasAnaliticas = ordena(contaSintetica.Movimentos, filtro.Ordem);
                            foreach (Movimento contaAnalitica in contasAnaliticas)
                            {
                                if (contaAnalitica.ValorTotal != 0)
                                {
                                    detalhes.Add(montaDetalhe(contaAnalitica));
                                }
                            }
                        }
                    }
                }
            }
            return detalhes;
        }

        private List<DemonstrativoDeResultadoIRPFBO.Detalhe> montaDetalhesGrauAnaliticoSemHierarquia(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoIRPFDTO filtro)
        {
            List<DemonstrativoDeResultadoIRPFBO.Detalhe> detalhes = new List<DemonstrativoDeResultadoIRPFBO.Detalhe>();

            foreach (Movimento grupoIRPF in hierarquia.Movimentos)
            {
                // Leaves from every synthetic account of the group are pooled here, so sorting
                // applies across the whole group rather than within each parent.
                List<Movimento> contasAnaliticas = new List<Movimento>();
                detalhes.Add(montaDetalhe(grupoIRPF));
                foreach (Movimento contaMae in grupoIRPF.Movimentos)
                {
                    if (contaMae.Movimentos.Any())
                    {
                        // All on an empty sequence is true, so this test alone would also skip
                        // childless accounts. Only leaves with a non-zero total are collected.
                        if (!contaMae.Movimentos.All(m => m.ValorTotal == 0))
                        {
                            foreach (Movimento conta in contaMae.Movimentos)
                            {
                                if (conta.ValorTotal != 0)
                                {
                                    contasAnaliticas.Add(conta);
                                }
                            }
                        }
                    }
                }

                // Synthetic rows are never emitted in this layout, only the group row followed by
                // its sorted leaves.
                contasAnaliticas = ordena(contasAnaliticas, filtro.Ordem);
                foreach (Movimento contaAnalitica in contasAnaliticas)
                {
                    detalhes.Add(montaDetalhe(contaAnalitica));
                }
            }
            return detalhes;
        }

        private List<Movimento> ordena(List<Movimento> movimentos, string ordem)
        {
            switch (ordem)
            {
                case "Alfabética":
                    // Names include their indentation spaces. Siblings share the same prefix, so
                    // they still sort by the visible name.
                    return movimentos.OrderBy(m => m.Nome).ToList();
                case "Valor":
                    // Largest total first. OrderByDescending is stable, so equal totals keep their
                    // tree order.
                    return movimentos.OrderByDescending(m => m.ValorTotal).ToList();
            }
            // Any other ordering returns the same list instance, unsorted, in the order the tree
            // was built.
            return movimentos;
        }

        private DemonstrativoDeResultadoIRPFBO.Detalhe montaDetalhe(Movimento movimento)
        {
            // Copies the node into a flat row. The tree's nesting survives in the output only
            // through the row order and the indented names.
            return new DemonstrativoDeResultadoIRPFBO.Detalhe()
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
    }
}
