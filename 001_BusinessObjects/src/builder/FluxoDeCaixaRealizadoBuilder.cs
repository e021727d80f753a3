/*
 * Builds a realized cash-flow report: it splits the filter's date range into periods, lays out a
 * tree of rows (opening balance, receipts and payments by synthetic and analytic account, cash
 * generation, closing balance), and fills one value cell per period plus a total on every row.
 * MontaFluxo runs the steps in a fixed order on the shared fluxo field, and each step relies on
 * the ones before it. The period count is fixed first and sizes every row's value array. The tree
 * is then summed bottom-up and turned into a flat list of Detalhe rows, shaped by the filter's
 * Grau and sorted by its Ordem.
 */
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using BCBClient;

namespace BusinessObjects.builder
{
    public partial class FluxoDeCaixaRealizadoBuilder : BuilderBase
    {

        #region Constantes

        /// <summary>
        /// These labels are both the text shown on the top-level rows and the keys that
        /// calculaGeracaoDeCaixa and calculaSaldoFinal use to find those rows by Nome.
        /// </summary>
        private const string SaldoInicial = "SALDO INICIAL";

        private const string Recebimentos = "RECEBIMENTOS";

        private const string Pagamentos = "PAGAMENTOS";

        private const string GeracaoDeCaixa = "GERAÇÃO DE CAIXA";

        private const string SaldoFinal = "SALDO FINAL";

        #endregion

        #region Variáveis

        /// <summary>
        /// Replaced on each MontaFluxo call; the private steps read and write it instead of
        /// receiving it as a parameter.
        /// </summary>
        private FluxoDeCaixaRealizadoBO fluxo;

        #endregion

        #region Métodos

        public FluxoDeCaixaRealizadoBO MontaFluxo(FiltroDoFluxoDeCaixaRealizadoDTO filtro)
        {
            fluxo = new FluxoDeCaixaRealizadoBO();

            // Must run first: the number of intervals it produces becomes the cell count of every
            // Movimento. It may also widen filtro.DataInicial and filtro.DataFinal, which the
            // later steps then see.
            montaIntervalos(filtro);

            Movimento hierarquia = montaHierarquia(fluxo.Intervalos.Count);

            carregaSaldoInicial(filtro, hierarquia, fluxo.Intervalos.Count);

            // Totals must be summed after the values are loaded and before the two derived rows
            // are built; calculaSaldoFinal looks up the row calculaGeracaoDeCaixa adds, so their
            // order cannot be swapped.
            carregaValores(hierarquia, filtro);

            calculaTotaisDaHierarquia(hierarquia);

            calculaGeracaoDeCaixa(hierarquia);

            calculaSaldoFinal(hierarquia);

            fluxo.ComponentesDoSaldoFinal = carregaComponentesDoSaldoFinal(filtro);

            // A Grau that matches none of the three cases leaves Detalhes untouched.
            switch (filtro.Grau)
            {
                case "Analítico": fluxo.Detalhes = montaDetalhesGrauAnalitico(hierarquia, filtro); break;
                case "Sintético": fluxo.Detalhes = montaDetalhesGrauSintetico(hierarquia, filtro); break;
                case "Analítico sem hierarquia": fluxo.Detalhes = montaDetalhesGrauAnaliticoSemHierarquia(hierarquia, filtro); break;
            }

            return fluxo;
        }

        /// <summary>
        /// Each case makes consecutive, non-overlapping intervals and adds one only while its end
        /// is within filtro.DataFinal. Every case except the daily one first moves the filter's
        /// dates outward to whole periods, so the caller's filter object is changed.
        /// </summary>
        private void montaIntervalos(FiltroDoFluxoDeCaixaRealizadoDTO filtro)
        {
            fluxo.Intervalos = new List<FluxoDeCaixaRealizadoBO.Intervalo>();
            FluxoDeCaixaRealizadoBO.Intervalo intervalo;

            switch (filtro.Intervalo)
            {
                case "IntervaloDiario":
                    {
                        // Daily: start and end are the same day, so a filter from day 1 to day 3
                        // yields three one-day intervals. The filter dates are not adjusted here.
                        intervalo = new FluxoDeCaixaRealizadoBO.Intervalo();
                        intervalo.DataInicial = filtro.DataInicial;
                        intervalo.DataFinal = filtro.DataInicial;

                        while (intervalo.DataFinal <= filtro.DataFinal)
                        {
                            fluxo.Intervalos.Add(intervalo);
                            // Dates are changed on the object returned by Clone rather than on the
                            // interval just added to the list.
                            intervalo = intervalo.Clone();
                            intervalo.DataInicial = intervalo.DataFinal.AddDays(1);
                            intervalo.DataFinal = intervalo.DataFinal.AddDays(1);
                        }
                        break;
                    }

                case "IntervaloSemanal":
                    {
                        filtro.DataInicial = new MyDate().AjustaParaInicioDaSemana(filtro.DataInicial);
                        filtro.DataFinal = new MyDate().AjustaParaFimDaSemana(filtro.DataFinal);

                        intervalo = new FluxoDeCaixaRealizadoBO.Intervalo();
                        intervalo.DataInicial = filtro.DataInicial;
                        // Each week spans seven days: start plus 6.
                        intervalo.DataFinal = intervalo.DataInicial.AddDays(6);

                        while (intervalo.DataFinal <= filtro.DataFinal)
                        {
                            fluxo.Intervalos.Add(intervalo);
                            intervalo = intervalo.Clone();
                            intervalo.DataInicial = intervalo.DataFinal.AddDays(1);
                            intervalo.DataFinal = intervalo.DataInicial.AddDays(6);
                        }
                        break;
                    }

                case "IntervaloQuinzenal":
                    {
                        filtro.DataInicial = new MyDate().AjustaParaInicioDaQuinzena(filtro.DataInicial);
                        filtro.DataFinal = new MyDate().AjustaParaFimDaQuinzena(filtro.DataFinal);

                        intervalo = new FluxoDeCaixaRealizadoBO.Intervalo();
                        intervalo.DataInicial = filtro.DataInicial;
                        intervalo.DataFinal = new MyDate().AjustaParaFimDaQuinzena(intervalo.DataInicial);

                        while (intervalo.DataFinal <= filtro.DataFinal)
                        {
                            fluxo.Intervalos.Add(intervalo);
                            intervalo = intervalo.Clone();
                            // The next fortnight starts from AjustaParaInicioDaProximaQuinzena
                            // applied to the current start, and its end comes from
                            // AjustaParaFimDaQuinzena.
                            intervalo.DataInicial = new MyDate().AjustaParaInicioDaProximaQuinzena(intervalo.DataInicial);
                            intervalo.DataFinal = new MyDate().AjustaParaFimDaQuinzena(intervalo.DataInicial);
                        }
                        break;
                    }

                case "IntervaloMensal":
                    {
                        // Start is moved to day 1 of its month. Every later start is then also day
                        // 1, so AddMonths(1) never lands on a clipped day. Example: a filter from
                        // the 15th of March to the 10th of May becomes three monthly intervals,
                        // March to May.
                        filtro.DataInicial = new DateTime(filtro.DataInicial.Year, filtro.DataInicial.Month, 1);
                        filtro.DataFinal = MyDate.UltimoDiaDoMes(filtro.DataFinal.Month, filtro.DataFinal.Year);

                        intervalo = new FluxoDeCaixaRealizadoBO.Intervalo();
                        intervalo.DataInicial = filtro.DataInicial;
                        intervalo.DataFinal = MyDate.UltimoDiaDoMes(intervalo.DataInicial.Month, intervalo.DataInicial.Year);

                        while (intervalo.DataFinal <= filtro.DataFinal)
                        {
                            fluxo.Intervalos.Add(intervalo);
                            intervalo = intervalo.Clone();
                            intervalo.DataInicial = intervalo.DataInicial.AddMonths(1);
                            intervalo.DataFinal = MyDate.UltimoDiaDoMes(intervalo.DataInicial.Month, intervalo.DataInicial.Year);
                        }
                        break;
                    }

                case "IntervaloAnual":
                    {
                        // Whole calendar years: a filter from mid-year in one year to early the
                        // next year gives two intervals, each running from January 1 to December
                        // 31.
                        filtro.DataInicial = new DateTime(filtro.DataInicial.Year, 1, 1);
                        filtro.DataFinal = new DateTime(filtro.DataFinal.Year, 12, 31);

                        intervalo = new FluxoDeCaixaRealizadoBO.Intervalo();
                        intervalo.DataInicial = filtro.DataInicial;
                        intervalo.DataFinal = new DateTime(intervalo.DataInicial.Year, 12, 31);

                        while (intervalo.DataFinal <= filtro.DataFinal)
                        {
                            fluxo.Intervalos.Add(intervalo);
                            intervalo = intervalo.Clone();
                            intervalo.DataInicial = intervalo.DataInicial.AddYears(1);
                            intervalo.DataFinal = new DateTime(intervalo.DataInicial.Year, 12, 31);
                        }
                        break;
                    }
            }

        }

        /// <summary>
        /// Builds a three-level tree under a nameless root: each category (receipts, then payments)
        /// holds the synthetic accounts one degree above the highest degree, and each of those
        /// holds its analytic children. Accounts of any other degree are left out.
        /// </summary>
        private Movimento montaHierarquia(int numeroDeCelulas)
        {
            Movimento hierarquia = new Movimento(0, null, 0, numeroDeCelulas);

            List<ContaContabilBO> contas = new ContaContabilRepository().ListaContasSemUsarCache();
            // The highest degree is treated as analytic and the one just below as synthetic.
            int grauAnalitico = new GrauDeContaContabilDAO().ConsultaMaiorGrau().Grau;
            int grauSintetico = grauAnalitico - 1;

            List<ContaContabilBO> sinteticas = contas.Where(c => c.Grau == grauSintetico).ToList();
            // Analytic accounts are grouped by IdContaMae, so each synthetic finds its children by
            // its own Id. A missing key gives an empty group, not an exception.
            ILookup<int?, ContaContabilBO> analiticas = contas.Where(c => c.Grau == grauAnalitico).ToLookup(c => c.IdContaMae);

            List<string> categorias = new List<string>()
            {
                Recebimentos, 
                Pagamentos
            };

            foreach (string categoria in categorias)
            {
                Movimento movCategoria = new Movimento(0, categoria, 0, numeroDeCelulas);
                hierarquia.Movimentos.Add(movCategoria);

                // The same synthetic and analytic accounts are repeated under both categories as
                // separate Movimento objects with their own value arrays.
                foreach (ContaContabilBO sintetica in sinteticas)
                {
                    // The leading spaces (6 for synthetic, 12 for analytic) indent the names in
                    // the output. Because they are part of Nome, they also take part in
                    // alphabetical sorting.
                    string nomeMovSintetica = MyString.Spaces(6) + sintetica.Nome;
                    Movimento movSintetica = new Movimento(sintetica.Id, nomeMovSintetica, sintetica.Grau, numeroDeCelulas);

                    List<ContaContabilBO> listaDeAnaliticas = analiticas[sintetica.Id].ToList();
                    // A synthetic account with no analytic children gets no row at all.
                    if (listaDeAnaliticas.Any())
                    {
                        movCategoria.Movimentos.Add(movSintetica);

                        foreach (ContaContabilBO analitica in listaDeAnaliticas)
                        {
                            string nomeMovAnalitica = MyString.Spaces(12) + string.Format("{0} ({1})", analitica.Nome, analitica.CodigoReduzido);
                            Movimento movAnalitica = new Movimento(analitica.Id, nomeMovAnalitica, analitica.Grau, numeroDeCelulas);
                            movSintetica.Movimentos.Add(movAnalitica);
                        }
                    }
                }
            }

            return hierarquia;
        }

        /// <summary>
        /// Computes one opening balance from all movements due before the (already adjusted) filter
        /// start date, for the selected companies and current accounts. Entries with Natureza
        /// ENTRADA add and all others subtract.
        /// </summary>
        private void carregaSaldoInicial(FiltroDoFluxoDeCaixaRealizadoDTO filtro, Movimento hierarquia, int numeroDeCelulas)
        {
            var movimentoPorConta =
                from movimentacao in Db.GetTable<MovimentacaoFinanceira>()
                join contaCorrente in Db.ContasCorrentes on movimentacao.IdContaCorrente equals contaCorrente.Id
                select new { movimentacao, contaCorrente };

            IQueryable<decimal> somatoria =
                from lancamento in movimentoPorConta
                where
                    lancamento.movimentacao.DataVencimento < filtro.DataInicial
                    && filtro.IdsEmpresas.Contains(lancamento.contaCorrente.IdEmpresa)
                    && filtro.IdsContasCorrentes.Contains(lancamento.movimentacao.IdContaCorrente)
                select
                    lancamento.movimentacao.Natureza == "ENTRADA"
                    ? lancamento.movimentacao.Valor
                    : lancamento.movimentacao.Valor * -1;

            // When no entry matches, LINQ to SQL gets NULL from SUM, and Sum() into a non-nullable
            // decimal throws InvalidOperationException (Mono: a plain Exception). That case is read as a zero opening
            // balance.
            decimal saldoInicial;
            try
            {
                saldoInicial = somatoria.Sum();
            }
            catch (Exception e) when (e is InvalidOperationException || e.GetType() == typeof(Exception))
            {
                saldoInicial = 0;
            }
            catch (Exception)
            {
                throw;
            }

            Movimento movSaldoInicial = new Movimento(0, SaldoInicial, 0, numeroDeCelulas);
            // The whole opening balance sits in the first cell only; calculaSaldoFinal carries it
            // forward from there.
            movSaldoInicial.Valores[0] = saldoInicial;
            movSaldoInicial.ValorTotal = saldoInicial;
            // Inserted at index 0 so the opening balance is the first top-level row, ahead of
            // receipts and payments.
            hierarquia.Movimentos.Insert(0, movSaldoInicial);
        }

        /// <summary>
        /// Adds the lower row into the upper one cell by cell and also adds its total. Both arrays
        /// must have the same length, which holds because every row is created with the interval
        /// count.
        /// </summary>
        private void acumula(Movimento movimentoSuperior, Movimento movimentoInferior)
        {
            for (int p = 0; p < movimentoSuperior.Valores.Length; p++)
            {
                movimentoSuperior.Valores[p] += movimentoInferior.Valores[p];
            }
            movimentoSuperior.ValorTotal += movimentoInferior.ValorTotal;
        }

        /// <summary>
        /// Sums bottom-up: analytic rows into their synthetic, then the finished synthetic into its
        /// category. The inner loop must finish before acumula(m1, m2), or the category would miss
        /// part of its totals. The method only adds to existing values, so running it twice would
        /// double them.
        /// </summary>
        private void calculaTotaisDaHierarquia(Movimento hierarquia)
        {
            foreach (Movimento m1 in hierarquia.Movimentos)
            {
                foreach (Movimento m2 in m1.Movimentos)
                {
                    foreach (Movimento m3 in m2.Movimentos)
                    {
                        acumula(m2, m3);
                    }
                    acumula(m1, m2);
                }
            }
        }

        private void calculaGeracaoDeCaixa(Movimento hierarquia)
        {
            // First throws if the row is missing, which is why this method needs montaHierarquia
            // to have run.
            Movimento recebimentos = hierarquia.Movimentos.Where(m => m.Nome == Recebimentos).First();
            Movimento pagamentos = hierarquia.Movimentos.Where(m => m.Nome == Pagamentos).First();
            Movimento geracaoDeCaixa = new Movimento(0, GeracaoDeCaixa, 0, pagamentos.Valores.Length);

            for (int i = 0; i < geracaoDeCaixa.Valores.Length; i++)
            {
                // Per cell, receipts minus payments: receipts 100 and payments 40 give 60. The
                // array starts at zero, so += acts as assignment here.
                geracaoDeCaixa.Valores[i] += recebimentos.Valores[i] - pagamentos.Valores[i];
            }
            geracaoDeCaixa.ValorTotal = recebimentos.ValorTotal - pagamentos.ValorTotal;

            hierarquia.Movimentos.Add(geracaoDeCaixa);
        }

        /// <summary>
        /// Turns the per-period cash generation into a running balance. Example: an opening balance
        /// of 1000 and generation of 60, -20 and 30 give 1060, 1040 and 1070. The total is 1000 +
        /// 70 = 1070, which equals the last cell.
        /// </summary>
        private void calculaSaldoFinal(Movimento hierarquia)
        {
            Movimento saldoInicial = hierarquia.Movimentos.Where(m => m.Nome == SaldoInicial).First();
            Movimento geracaoDeCaixa = hierarquia.Movimentos.Where(m => m.Nome == GeracaoDeCaixa).First();
            Movimento saldoFinal = new Movimento(0, SaldoFinal, 0, geracaoDeCaixa.Valores.Length);

            saldoFinal.Valores[0] = saldoInicial.Valores[0] + geracaoDeCaixa.Valores[0];
            for (int i = 1; i < saldoFinal.Valores.Length; i++)
            {
                saldoFinal.Valores[i] += saldoFinal.Valores[i - 1] + geracaoDeCaixa.Valores[i];
            }
            saldoFinal.ValorTotal = saldoInicial.ValorTotal + geracaoDeCaixa.ValorTotal;

            hierarquia.Movimentos.Add(saldoFinal);
        }

        /// <summary>
        /// Outputs every top-level row, zero or not, followed by its second-level rows with a
        /// non-zero total, sorted by the filter's order. Analytic rows are not shown.
        /// </summary>
        private List<FluxoDeCaixaRealizadoBO.Detalhe> montaDetalhesGrauSintetico(Movimento hierarquia,
            FiltroDoFluxoDeCaixaRealizadoDTO filtro)
        {
            List<FluxoDeCaixaRealizadoBO.Detalhe> detalhes = new List<FluxoDeCaixaRealizadoBO.Detalhe>();

            foreach (Movimento m1 in hierarquia.Movimentos)
            {
                detalhes.Add(montaDetalhe(m1));
                List<Movimento> movs2 = ordena(m1.Movimentos, filtro.Ordem);
                foreach (Movimento m2 in movs2)
                {
                    if (m2.ValorTotal != 0)
                    {
                        detalhes.Add(montaDetalhe(m2));
                    }
                }
            }

            return detalhes;
        }

        private List<FluxoDeCaixaRealizadoBO.Detalhe> montaDetalhesGrauAnalitico(Movimento hierarquia,
            FiltroDoFluxoDeCaixaRealizadoDTO filtro)
        {
            List<FluxoDeCaixaRealizadoBO.Detalhe> detalhes = new List<FluxoDeCaixaRealizadoBO.Detalhe>();

            foreach (Movimento m1 in hierarquia.Movimentos)
            {
                detalhes.Add(montaDetalhe(m1));
                List<Movimento> movs2 = ordena(m1.Movimentos, filtro.Ordem);
                foreach (Movimento m2 in movs2)
                {
                    // A synthetic row whose total nets to zero hides all its analytic rows, even
                    // ones with non-zero totals that cancel out.
                    if (m2.ValorTotal != 0)
                    {
                        detalhes.Add(montaDetalhe(m2));
                        List<Movimento> movs3 = ordena(m2.Movimentos, filtro.Ordem);
                        foreach (Movimento m3 in movs3)
                        {
                            if (m3.ValorTotal != 0)
                            {
                                detalhes.Add(montaDetalhe(m3));
                            }
                        }
                    }
                }
            }

            return detalhes;
        }

        /// <summary>
        /// Like the analytic view, but the synthetic rows are dropped. The non-zero analytic rows
        /// of each category are collected across all its non-zero synthetics and then sorted
        /// together, so the ordering mixes accounts from different parents.
        /// </summary>
        private List<FluxoDeCaixaRealizadoBO.Detalhe> montaDetalhesGrauAnaliticoSemHierarquia(Movimento hierarquia,
            FiltroDoFluxoDeCaixaRealizadoDTO filtro)
        {
            List<FluxoDeCaixaRealizadoBO.Detalhe> detalhes = new List<FluxoDeCaixaRealizadoBO.Detalhe>();

            foreach (Movimento m1 in hierarquia.Movimentos)
            {
                List<Movimento> analiticas = new List<Movimento>();
                detalhes.Add(montaDetalhe(m1));
                foreach (Movimento m2 in m1.Movimentos)
                {
                    if (m2.ValorTotal != 0)
                    {
                        foreach (Movimento m3 in m2.Movimentos)
                        {
                            if (m3.ValorTotal != 0)
                            {
                                analiticas.Add(m3);
                            }
                        }
                    }
                }

                analiticas = ordena(analiticas, filtro.Ordem);
                foreach (Movimento m in analiticas)
                {
                    detalhes.Add(montaDetalhe(m));
                }
            }

            return detalhes;
        }

        /// <summary>
        /// Alfabética sorts by Nome ascending, and Valor sorts by total descending, so the largest
        /// positive values come first. Any other value returns the same list unsorted, in tree
        /// order. The top-level rows are never sorted.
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
        /// Copies the row into a Detalhe. The values go into a new array, so later changes to the
        /// Movimento do not reach the report.
        /// </summary>
        private FluxoDeCaixaRealizadoBO.Detalhe montaDetalhe(Movimento movimento)
        {
 	        FluxoDeCaixaRealizadoBO.Detalhe detalhe = new FluxoDeCaixaRealizadoBO.Detalhe();
            detalhe.IdConta = movimento.IdConta;
            detalhe.NomeConta = movimento.Nome;
            detalhe.Grau = movimento.Grau;
            detalhe.Valores = new decimal[movimento.Valores.Length];
            for (int i = 0; i < movimento.Valores.Length; i++)
            {
                detalhe.Valores[i] = movimento.Valores[i];
            }
            detalhe.ValorTotal = movimento.ValorTotal;

	        return detalhe;
        }

        /// <summary>
        /// One node of the report tree. IdConta is 0 for rows that are not accounts, such as the
        /// root, categories and balance rows. Valores holds one cell per interval, and ValorTotal
        /// is kept separately: acumula adds to it, and the balance rows set it directly.
        /// </summary>
        private class Movimento
        {
            public int IdConta { get; private set; }
            public string Nome { get; private set; }
            public int Grau { get; private set; }
            public decimal[] Valores { get; private set; }
            public decimal ValorTotal { get; set; }
            public List<Movimento> Movimentos { get; private set; }

            public Movimento(int id, string nome, int grau, int numeroDeCelulas)
            {
                IdConta = id;
                Nome = nome;
                Grau = grau;
                Valores = new decimal[numeroDeCelulas];
                Movimentos = new List<Movimento>();
            }
        }

        #endregion
    }
}
