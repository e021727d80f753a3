/*
 * Builds a projected cash-flow grid as a flat list of items linked by Key and ParentKey in three
 * levels, each holding one decimal? value per time column. MontaFluxo runs the steps in a fixed
 * order: it reads the supplier-advance setting, sizes and dates the columns from the filter's
 * interval, and loads current account balances. It then adds the Ingressos and Desembolsos trees
 * and an empty Saldo row, and finally calls calcula, which fills level-2 and level-1 totals from
 * the level-3 rows and computes a running balance. Level-3 rows get their amounts either straight
 * into the first column or through aplicaValor, which picks a column by due date. Every Key comes
 * from the currentKey counter shared by all builder methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using BusinessObjects.repository;
using RENRAVO.Infra.TypeExtension;
using Domain.bo;
using Domain.entity;
using BusinessObjects.manager;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class FluxoDeCaixaProjetadoBuilder : BuilderBase
    {
        /// <summary>
        /// Per-account balance row used only while building the opening-balance groups; the account
        /// is included or dropped by carregaSaldosIniciais depending on whether SaldoAtual is
        /// non-zero.
        /// </summary>
        public class Saldo
        {
            public int IdContaCorrente { get; set; }
            public string TipoDeConta { get; set; }
            public string NomeDaContaCorrente { get; set; }
            public decimal SaldoReconciliado { get; set; }
            public decimal ValorDaMovimentacaoNaoConciliada { get; set; }
            /// <summary>
            /// Recomputed on every read, e.g. reconciled 1000 plus unreconciled -150 gives 1150;
            /// both parts default to 0 when an account has no data.
            /// </summary>
            public decimal SaldoAtual
            {
                get
                {
                    return this.SaldoReconciliado + this.ValorDaMovimentacaoNaoConciliada;
                }
            }
        }

        /// <summary>
        /// Last key handed out by recuperaChave; nothing in MontaFluxo resets it, so a second build
        /// on the same instance continues numbering from where the first stopped.
        /// </summary>
        private int currentKey;

        /// <summary>
        /// Set from a system parameter at the start of every MontaFluxo call.
        /// </summary>
        private bool considerarAdiantamentosAFornecedores;

        /// <summary>
        /// Keyed by ChaveEmpresaClienteFornecedor; rebuilt only when the parameter is on, otherwise
        /// it keeps whatever it held before (null on a fresh instance).
        /// </summary>
        private Dictionary<string, SaldoDeAdiantamentoDTO> saldosDeAdiantamentosAFornecedores;

        /// <summary>
        /// The order matters: columns must exist before any rows are built, because
        /// recuperaDataFinal and aplicaValor read fluxo.Colunas, and the Ingressos, Desembolsos and
        /// Saldo rows must exist before calcula, which looks them up with First and would throw
        /// without them.
        /// </summary>
        public FluxoDeCaixaDTO MontaFluxo(FiltroDoFluxoDeCaixaProjetadoDTO filtro)
        {
            FluxoDeCaixaDTO fluxo = new FluxoDeCaixaDTO();
            fluxo.Itens = new System.ComponentModel.BindingList<FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO>();

            this.recuperaAdiantamentosAFornecedores();
            // NumeroDeColunas must be set before inicializaColunas, which creates exactly that
            // many columns, and before any row allocates its Valores array of the same length.
            this.carregaNumeroDeColunas(fluxo, filtro);
            this.inicializaColunas(fluxo, filtro);
            // Balances are loaded once and shared by the positive (ingressos) and negative
            // (desembolsos) groups, each of which keeps only its own sign.
            var saldosIniciais = this.carregaSaldosIniciais(filtro);
            this.montaIngressos(fluxo, filtro, saldosIniciais);
            this.montaDesembolsos(fluxo, filtro, saldosIniciais);
            // Added last so it sits after both trees; its values stay empty until calcula.
            this.montaSaldo(fluxo);
            this.calcula(fluxo);

            return fluxo;
        }

        /// <summary>
        /// Current balance per account = latest reconciled balance + signed sum of unreconciled
        /// movements due today or earlier. Movements due after today are not counted here; they
        /// appear later as credits or debits to compensate.
        /// </summary>
        private List<Saldo> carregaSaldosIniciais(FiltroDoFluxoDeCaixaProjetadoDTO filtro)
        {
            // Only reconciliations of the selected accounts count, and when a business-unit filter
            // is active a reconciliation without a unit is excluded.
            var conciliacoesAtuais = new ConciliacaoDeSaldoRepository().ListaConciliacoesAtuais()
                .Where(conciliacao => filtro.IdsContasCorrentes.Contains(conciliacao.IdContaCorrente) &&
                    (filtro.QualquerUnidadeDeNegocio || (conciliacao.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(conciliacao.IdUnidadeDeNegocio.Value))));
            // ToDictionary throws if two current reconciliations share an account id, so one
            // reconciliation per account is required.
            var conciliacoesPorContaCorrente = conciliacoesAtuais.ToDictionary(c => c.IdContaCorrente);

            // Situacao "R" marks movements left out; everything else due up to today adjusts the
            // opening balance of the selected accounts.
            var movimentacoesNaoConciliadas = Db.GetTable<MovimentacaoFinanceira>()
                .Where(movimentacao => 
                    movimentacao.Situacao != "R" && 
                    movimentacao.DataVencimento <= DateTime.Today && 
                    filtro.IdsContasCorrentes.Contains(movimentacao.IdContaCorrente));
            // ENTRADA adds and any other nature subtracts, e.g. ENTRADA 200 and SAIDA 50 give +150
            // for that account.
            var movimentacoesNaoConciliadasPorContaCorrente = movimentacoesNaoConciliadas.GroupBy(movimentacao => movimentacao.IdContaCorrente)
                .Select(grupo => new
                {
                    IdContaCorrente = grupo.Key,
                    ValorDaMovimentacao = grupo.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : - m.Valor),
                }).ToDictionary(m => m.IdContaCorrente);

            // Accounts are filtered only by business unit here; accounts outside
            // filtro.IdsContasCorrentes get 0 from both dictionaries and are removed by the final
            // SaldoAtual filter.
            var queryable = Db.ContasCorrentes.Where(conta => filtro.QualquerUnidadeDeNegocio || (conta.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(conta.IdUnidadeDeNegocio.Value))).Select(conta => new Saldo
            {
                IdContaCorrente = conta.Id,
                TipoDeConta = conta.TipoDeConta,
                NomeDaContaCorrente = conta.Nome
            });

            var saldos = queryable.ToList();

            foreach (var s in saldos)
            {
                // Accounts without a reconciliation or without pending movements fall back to 0
                // instead of failing the lookup.
                s.SaldoReconciliado = conciliacoesPorContaCorrente.ContainsKey(s.IdContaCorrente) ? conciliacoesPorContaCorrente[s.IdContaCorrente].Saldo : 0;
                s.ValorDaMovimentacaoNaoConciliada = movimentacoesNaoConciliadasPorContaCorrente.ContainsKey(s.IdContaCorrente) ? movimentacoesNaoConciliadasPorContaCorrente[s.IdContaCorrente].ValorDaMovimentacao : 0;
            }

            // Zero balances are dropped so no empty account rows are created; positive and
            // negative ones are split later by montaSaldosPositivos and montaSaldosNegativos.
            return saldos.Where(s => s.SaldoAtual != 0).ToList();
        }

        /// <summary>
        /// Loads supplier advances as of today when the
        /// CONSIDERAR_ADIANTAMENTOS_A_FORNECEDORES_NO_FLUXO parameter is true.
        /// </summary>
        private void recuperaAdiantamentosAFornecedores()
        {
            this.considerarAdiantamentosAFornecedores = new ParametroDeSistemaRepository().ValorDeParametroAsBool("CONSIDERAR_ADIANTAMENTOS_A_FORNECEDORES_NO_FLUXO");
            if (!this.considerarAdiantamentosAFornecedores) return;

            // Keeps only entries with a positive IdClienteFornecedor and a negative Saldo.
            var saldos = new AdiantamentosManager().ListaSaldos(DateTime.Today).Where(s => s.IdClienteFornecedor > 0 && s.Saldo < 0);

            foreach (var s in saldos)
            {
                // Stores the amount as a positive value, e.g. Saldo -300 becomes SaldoFluxoDeCaixa
                // 300.
                s.SaldoFluxoDeCaixa = -s.Saldo;
            }
            // ToDictionary throws if two of the filtered entries share
            // ChaveEmpresaClienteFornecedor.
            this.saldosDeAdiantamentosAFornecedores = saldos.ToDictionary(s => s.ChaveEmpresaClienteFornecedor);
        }

        /// <summary>
        /// Each interval reads its own column count from a system parameter.
        /// </summary>
        private void carregaNumeroDeColunas(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro)
        {
            // An interval other than these four leaves NumeroDeColunas untouched, and the later
            // steps need at least one column because recuperaDataFinal calls Last().
            switch (filtro.Intervalo)
            {
                case "DIARIO":
                    fluxo.NumeroDeColunas = new ParametroDeSistemaRepository().ValorDeParametroAsInt("COLUNAS_FLUXO_DE_CAIXA_DIARIO");
                    break;
                case "SEMANAL":
                    fluxo.NumeroDeColunas = new ParametroDeSistemaRepository().ValorDeParametroAsInt("COLUNAS_FLUXO_DE_CAIXA_SEMANAL");
                    break;
                case "QUINZENAL":
                    fluxo.NumeroDeColunas = new ParametroDeSistemaRepository().ValorDeParametroAsInt("COLUNAS_FLUXO_DE_CAIXA_QUINZENAL");
                    break;
                case "MENSAL":
                    fluxo.NumeroDeColunas = new ParametroDeSistemaRepository().ValorDeParametroAsInt("COLUNAS_FLUXO_DE_CAIXA_MENSAL");
                    break;
            }
        }

        /// <summary>
        /// Creates NumeroDeColunas columns with start, optional end and a header text. Columns are
        /// appended before their dates are computed, so the previous column is always at index
        /// Count - 2 (or i - 1) inside the loop.
        /// </summary>
        private void inicializaColunas(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro)
        {
            fluxo.Colunas = new List<FluxoDeCaixaDTO.ColunaDTO>();

            // Walks back to the Monday of the current week (stays put if today is Monday); only
            // the weekly interval uses this date.
            DateTime dataInicial = DateTime.Now.Date;
            while (dataInicial.DayOfWeek != DayOfWeek.Monday)
            {
                dataInicial = dataInicial.AddDays(-1);
            }

            for (int i = 0; i <= fluxo.NumeroDeColunas - 1; i++)
            {
                FluxoDeCaixaDTO.ColunaDTO coluna = new FluxoDeCaixaDTO.ColunaDTO();
                fluxo.Colunas.Add(coluna);

                if (filtro.Intervalo.Equals("DIARIO"))
                {
                    // Daily columns start today and have no DataFinal; aplicaValor and
                    // recuperaDataFinal treat a null DataFinal as a single-day column.
                    coluna.DataInicial = DateTime.Now.Date.AddDays(i);
                    coluna.DataFinal = null;
                    coluna.Descricao = coluna.DataInicial.ToString("dd/MM");
                }
                else if (filtro.Intervalo.Equals("SEMANAL"))
                {
                    // Weekly columns are back to back: e.g. today Wednesday the 10th gives 8–14,
                    // then 15–21, then 22–28.
                    coluna.DataInicial = i == 0 ? dataInicial : fluxo.Colunas[i - 1].DataFinal.Value.AddDays(1);
                    coluna.DataFinal = coluna.DataInicial.AddDays(6);
                    // The header is the week number from SemanaDoAno on one line and the date
                    // range on the next.
                    coluna.Descricao = coluna.DataInicial.SemanaDoAno(DayOfWeek.Monday) + Environment.NewLine + coluna.DataInicial.ToString("dd/MM") + " - " + coluna.DataFinal.Value.ToString("dd/MM");
                }
                else if (filtro.Intervalo.Equals("QUINZENAL"))
                {
                    // The first half-month column starts today, so it may be partial.
                    if (i == 0)
                    {
                        coluna.DataInicial = DateTime.Now.Date;
                    }
                    else
                    {
                        // The current column is already in the list, so Count - 2 is the previous
                        // one.
                        var anterior = fluxo.Colunas[fluxo.Colunas.Count - 2].DataInicial;
                        // A start before the 16th moves to the 16th of the same month; otherwise
                        // it moves to the 1st of the next month. Example: today the 20th gives
                        // 20–month end, then 1–15 and 16–month end of the next month.
                        coluna.DataInicial = anterior.Day < 16 ? new DateTime(anterior.Year, anterior.Month, 16) : new DateTime(anterior.Year, anterior.Month, 1).AddMonths(1);
                    }
                    // Halves end on the 15th or on the value from MyDate.UltimoDiaDoMes, so a
                    // partial first column still ends on its half's boundary.
                    coluna.DataFinal = coluna.DataInicial.Day < 16 ? new DateTime(coluna.DataInicial.Year, coluna.DataInicial.Month, 15) : MyDate.UltimoDiaDoMes(coluna.DataInicial.Month, coluna.DataInicial.Year);
                    coluna.Descricao = coluna.DataInicial.ToString("dd/MM") + " - " + coluna.DataFinal.Value.ToString("dd/MM");
                }
                else if (filtro.Intervalo.Equals("MENSAL"))
                {
                    // The first month starts today; later ones start on the 1st of the month i
                    // months ahead and end via MyDate.UltimoDiaDoMes.
                    coluna.DataInicial = i == 0 ? DateTime.Now.Date : new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(i);
                    coluna.DataFinal = MyDate.UltimoDiaDoMes(coluna.DataInicial.Month, coluna.DataInicial.Year);
                    // Header is the abbreviated month name in the current culture, passed through
                    // Capitalize.
                    coluna.Descricao = coluna.DataInicial.ToString("MMM").Capitalize();
                }
            }
        }

        /// <summary>
        /// Builds the inflow tree: a level-1 Ingressos root, level-2 groups under it, and their
        /// level-3 detail rows. Group Tipo values must match the names calcula maps and sums.
        /// </summary>
        private void montaIngressos(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro, IEnumerable<Saldo> saldosIniciais)
        {
            FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO itemIngressos = (new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO
            {
                Key = this.recuperaChave(),
                ParentKey = 0,
                IsCollapsed = true,
                Descricao = "Ingressos",
                Tipo = "Ingressos",
                Nivel = 1,
                Valores = new decimal?[fluxo.NumeroDeColunas]
            });
            fluxo.Itens.Add(itemIngressos);

            // Each call adds its group only if some account of that type has a positive balance.
            this.montaSaldosPositivos(fluxo, saldosIniciais, "DINHEIRO", "SaldoPositivoDinheiro", "ContaDinheiroSaldoPositivo", "Saldos em dinheiro", itemIngressos.Key);
            this.montaSaldosPositivos(fluxo, saldosIniciais, "BANCO CONTA MOVIMENTO", "SaldoPositivoBanco", "ContaBancoSaldoPositivo", "Saldos em bancos conta movimento", itemIngressos.Key);
            this.montaSaldosPositivos(fluxo, saldosIniciais, "APLICAÇÃO", "SaldoPositivoAplicacao", "ContaAplicacaoSaldoPositivo", "Saldos em aplicações financeiras", itemIngressos.Key);
            this.montaSaldosPositivos(fluxo, saldosIniciais, "PASSIVO", "SaldoPositivoPassivo", "ContaPassivoSaldoPositivo", "Saldos credores em cartões de crédito", itemIngressos.Key);

            // Adds one CreditoACompensar group per account with future ENTRADA movements, directly
            // under the root.
            this.montaCreditosACompensar(fluxo, filtro, itemIngressos.Key);

            // The Contas a receber group is always added, even when it ends up with no children;
            // montaContasAReceber attaches its rows using this Key.
            FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO itemContasAReceber = (new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO
            {
                Key = this.recuperaChave(),
                ParentKey = itemIngressos.Key,
                IsCollapsed = true,
                Descricao = "Contas a receber",
                Tipo = "TotalContaAReceber",
                Nivel = 2,
                Valores = new decimal?[fluxo.NumeroDeColunas]
            });
            fluxo.Itens.Add(itemContasAReceber);
            this.montaContasAReceber(fluxo, filtro, itemContasAReceber.Key);

            // The services group needs interface element 230 to exist and be Disponivel, and the
            // filter flag to be on; the variable is reused for this second group.
            var elementoServicosAFaturar = new ElementoDeInterfaceRepository().ConsultaElemento(230);
            if (elementoServicosAFaturar != null && elementoServicosAFaturar.Disponivel && filtro.ConsiderarServicosAFaturar)
            {
                itemContasAReceber = (new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO
                {
                    Key = this.recuperaChave(),
                    ParentKey = itemIngressos.Key,
                    IsCollapsed = true,
                    Descricao = "Serviços a faturar",
                    Tipo = "TotalServicoAFaturar",
                    Nivel = 2,
                    Valores = new decimal?[fluxo.NumeroDeColunas]
                });
                fluxo.Itens.Add(itemContasAReceber);
                this.montaServicosAFaturar(fluxo, filtro, itemContasAReceber.Key);
            }
        }

        /// <summary>
        /// Mirror of montaIngressos for outflows: negative balances, future SAIDA movements,
        /// payables and, if requested, purchase orders, all under a level-1 Desembolsos root.
        /// </summary>
        private void montaDesembolsos(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro, IEnumerable<Saldo> saldosIniciais)
        {
            FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO itemDesembolsos = (new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO
            {
                Key = this.recuperaChave(),
                ParentKey = 0,
                IsCollapsed = true,
                Descricao = "Desembolsos",
                Tipo = "Desembolsos",
                Nivel = 1,
                Valores = new decimal?[fluxo.NumeroDeColunas]
            });
            fluxo.Itens.Add(itemDesembolsos);

            this.montaSaldosNegativos(fluxo, saldosIniciais, "DINHEIRO", "SaldoNegativoDinheiro", "ContaDinheiroSaldoNegativo", "Saldos negativos em dinheiro", itemDesembolsos.Key);
            this.montaSaldosNegativos(fluxo, saldosIniciais, "BANCO CONTA MOVIMENTO", "SaldoNegativoBanco", "ContaBancoSaldoNegativo", "Saldos negativos em bancos conta movimento", itemDesembolsos.Key);
            this.montaSaldosNegativos(fluxo, saldosIniciais, "APLICAÇÃO", "SaldoNegativoAplicacao", "ContaAplicacaoSaldoNegativo", "Saldos negativos em aplicações financeiras", itemDesembolsos.Key);
            this.montaSaldosNegativos(fluxo, saldosIniciais, "PASSIVO", "SaldoNegativoPassivo", "ContaPassivoSaldoNegativo", "Saldos a pagar em cartões de crédito", itemDesembolsos.Key);

            // Adds one DebitoACompensar group per account with future SAIDA movements.
            this.montaDebitosACompensar(fluxo, filtro, itemDesembolsos.Key);

            FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO itemContasAPagar = (new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO
            {
                Key = this.recuperaChave(),
                ParentKey = itemDesembolsos.Key,
                IsCollapsed = true,
                Descricao = "Contas a pagar",
                Tipo = "TotalContaAPagar",
                Nivel = 2,
                Valores = new decimal?[fluxo.NumeroDeColunas]
            });
            fluxo.Itens.Add(itemContasAPagar);
            this.montaContasAPagar(fluxo, filtro, itemContasAPagar.Key);

            // Purchase-order rows are added only when the filter asks for them; otherwise
            // TotalOrdemDeCompra is simply absent and contributes nothing to the Desembolsos
            // total.
            if (filtro.ConsiderarOrdensDeCompra)
            {
                itemContasAPagar = (new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO
                {
                    Key = this.recuperaChave(),
                    ParentKey = itemDesembolsos.Key,
                    IsCollapsed = true,
                    Descricao = "Ordens de compra",
                    Tipo = "TotalOrdemDeCompra",
                    Nivel = 2,
                    Valores = new decimal?[fluxo.NumeroDeColunas]
                });
                fluxo.Itens.Add(itemContasAPagar);
                this.montaOrdensDeCompra(fluxo, filtro, itemContasAPagar.Key);
            }
        }

        /// <summary>
        /// ParentKey -1 keeps this summary row outside both trees; calcula finds it by Tipo "Saldo"
        /// and fills its values.
        /// </summary>
        private void montaSaldo(FluxoDeCaixaDTO fluxo)
        {
            fluxo.Itens.Add(new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO
            {
                Key = this.recuperaChave(),
                ParentKey = -1,
                IsSummary = true,
                IsCollapsed = false,
                Descricao = "Saldo",
                Tipo = "Saldo",
                Nivel = 1,
                Valores = new decimal?[fluxo.NumeroDeColunas]
            });
        }

        /// <summary>
        /// Totals bottom-up in three passes: level-2 groups from their level-3 rows, level-1 roots
        /// from their level-2 groups, then the cumulative Saldo row. A total of zero is stored as
        /// null, so empty cells stay blank.
        /// </summary>
        private void calcula(FluxoDeCaixaDTO fluxo)
        {
            string tipoNoFluxo = string.Empty;

            // Only level-2 items are totalled here; level-3 values were already placed by the
            // builder methods.
            List<FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO> itensMaeEmDetalhe = fluxo.Itens.Where(i => i.Nivel == 2).ToList();
            // A lookup returns an empty sequence for a Tipo with no rows, so a group without
            // children totals to zero, i.e. null.
            ILookup<string, FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO> itensFilhoPorTipo = fluxo.Itens.Where(i => i.Nivel == 3)
                .ToLookup(i => i.Tipo);

            foreach (var item in itensMaeEmDetalhe)
            {
                // Maps each group Tipo to the Tipo of its detail rows.
                switch (item.Tipo)
                {
                    case "SaldoPositivoDinheiro":
                        tipoNoFluxo = "ContaDinheiroSaldoPositivo";
                        break;
                    case "SaldoPositivoBanco":
                        tipoNoFluxo = "ContaBancoSaldoPositivo";
                        break;
                    case "SaldoPositivoAplicacao":
                        tipoNoFluxo = "ContaAplicacaoSaldoPositivo";
                        break;
                    case "SaldoPositivoPassivo":
                        tipoNoFluxo = "ContaPassivoSaldoPositivo";
                        break;
                    case "CreditoACompensar":
                        tipoNoFluxo = "LancamentoCreditoACompensar";
                        break;
                    case "TotalContaAReceber":
                        tipoNoFluxo = "ContaAReceber";
                        break;
                    case "TotalServicoAFaturar":
                        tipoNoFluxo = "ServicoAFaturar";
                        break;
                    case "SaldoNegativoDinheiro":
                        tipoNoFluxo = "ContaDinheiroSaldoNegativo";
                        break;
                    case "SaldoNegativoBanco":
                        tipoNoFluxo = "ContaBancoSaldoNegativo";
                        break;
                    case "SaldoNegativoAplicacao":
                        tipoNoFluxo = "ContaAplicacaoSaldoNegativo";
                        break;
                    case "SaldoNegativoPassivo":
                        tipoNoFluxo = "ContaPassivoSaldoNegativo";
                        break;
                    case "DebitoACompensar":
                        tipoNoFluxo = "LancamentoDebitoACompensar";
                        break;
                    case "TotalContaAPagar":
                        tipoNoFluxo = "ContaAPagar";
                        break;
                    case "TotalOrdemDeCompra":
                        tipoNoFluxo = "OrdemDeCompra";
                        break;
                }

                // Credit and debit groups exist once per account and share one child Tipo, so
                // their children are matched by Id, the account id set on both parent and
                // children; other group types have a single group and take all rows of the child
                // Tipo.
                bool porFornecedor = item.Tipo.Equals("CreditoACompensar") || item.Tipo.Equals("DebitoACompensar");
                List<FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO> itensFilho = porFornecedor
                                                                           ? itensFilhoPorTipo[tipoNoFluxo].Where(i => i.Id == item.Id).ToList()
                                                                           : itensFilhoPorTipo[tipoNoFluxo].ToList();
                for (int i = 0; i < fluxo.NumeroDeColunas; i++)
                {
                    List<FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO> itensFilhoEmDetalhe = itensFilho;
                    // Sum over decimal? skips nulls, e.g. children 100, null, -100 give 0, which
                    // the next line turns into null.
                    decimal? nullable = itensFilhoEmDetalhe.Sum<FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO>(c => c.Valores[i]);
                    item.Valores[i] = ((nullable.GetValueOrDefault() != 0) || !nullable.HasValue)
                                      ? (itensFilho.Sum<FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO>((FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO c) => c.Valores[i]))
                                      : null;
                }
            }

            // Itens Master
            string[] tiposFilho = null;

            // The Saldo row is left out here and handled in the last pass.
            List<FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO> itensMaster = fluxo.Itens.Where(i => i.Nivel == 1 && i.Tipo != "Saldo").ToList();
            foreach (var item in itensMaster)
            {
                for (int i = 0; i < fluxo.NumeroDeColunas; i++)
                {
                    if (item.Tipo.Equals("Ingressos"))
                    {
                        // Root totals add the level-2 group rows by Tipo; every CreditoACompensar
                        // or DebitoACompensar group, one per account, is included.
                        tiposFilho = new[] { "SaldoPositivoDinheiro", "SaldoPositivoBanco", "SaldoPositivoAplicacao", "SaldoPositivoPassivo", "CreditoACompensar", "TotalContaAReceber", "TotalServicoAFaturar" };
                    }
                    else if (item.Tipo.Equals("Desembolsos"))
                    {
                        tiposFilho = new[] { "SaldoNegativoDinheiro", "SaldoNegativoBanco", "SaldoNegativoAplicacao", "SaldoNegativoPassivo", "DebitoACompensar", "TotalContaAPagar", "TotalOrdemDeCompra" };
                    }

                    // Null cells are skipped, and a zero total becomes null as in the group pass.
                    decimal? nullable = fluxo.Itens.Where(c => tiposFilho.Contains(c.Tipo) && c.Valores[i].HasValue).Sum(c => c.Valores[i]);
                    item.Valores[i] = ((nullable.GetValueOrDefault() != 0) || !nullable.HasValue)
                                      ? nullable
                                      : null;
                }
            }

            // Saldo
            FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO totalizador = fluxo.Itens.First(c => c.Tipo.Equals("Saldo"));
            // Saldo is cumulative: each column is its own ingressos minus desembolsos plus the
            // previous Saldo. Example: 500 - 200 = 300 in column 0; then null - 100 + 300 = 200 in
            // column 1.
            for (int i = 0; i < fluxo.NumeroDeColunas; i++)
            {
                var ingressos = fluxo.Itens.First(c => c.Tipo.Equals("Ingressos")).Valores[i];
                var desembolsos = fluxo.Itens.First(c => c.Tipo.Equals("Desembolsos")).Valores[i];

                totalizador.Valores[i] = (ingressos ?? 0) - (desembolsos ?? 0);
                if (i > 0)
                {
                    // A previous null counts as 0, so turning a zero balance into null below does
                    // not break the carry.
                    totalizador.Valores[i] += totalizador.Valores[i - 1] ?? 0;
                }

                if (totalizador.Valores[i] == 0)
                {
                    totalizador.Valores[i] = null;
                }
            }
        }

        /// <summary>
        /// Adds one level-2 group of the given Tipo and one level-3 row per account of tipoDeConta
        /// with a positive current balance. The whole balance goes into column 0, since it is
        /// available now.
        /// </summary>
        private void montaSaldosPositivos(FluxoDeCaixaDTO fluxo, IEnumerable<Saldo> saldosIniciais, string tipoDeConta, string tipoDeParentItem, string tipoDeItem, string descricao, int parentKey)
        {
            List<Saldo> saldos = saldosIniciais.Where(c => c.TipoDeConta == tipoDeConta && c.SaldoAtual > 0).ToList();
            // No group row is created when no account qualifies, so calcula and the Ingressos
            // total see nothing for this type.
            if (!saldos.Any()) return;

            var parentItem = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO
            {
                Key = this.recuperaChave(),
                ParentKey = parentKey,
                IsCollapsed = true,
                Descricao = descricao,
                Tipo = tipoDeParentItem,
                Nivel = 2,
                Valores = new decimal?[fluxo.NumeroDeColunas],
            };
            fluxo.Itens.Add(parentItem);

            foreach (Saldo s in saldos)
            {
                FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO item = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();

                item.Key = this.recuperaChave();
                // Id holds the account id so the row can be traced back to its account.
                item.Id = s.IdContaCorrente;
                item.Nivel = 3;
                item.Valores = new decimal?[fluxo.NumeroDeColunas];
                item.Valores[0] = s.SaldoAtual;
                item.Descricao = s.NomeDaContaCorrente;
                item.Tipo = tipoDeItem;
                item.ParentKey = parentItem.Key;
                item.Tipo = tipoDeItem;
                fluxo.Itens.Add(item);
            }
        }

        /// <summary>
        /// Lists unreconciled ENTRADA movements due after today and up to the end of the last
        /// column (movements due earlier are already in the opening balances) for the selected
        /// accounts and business units. It groups them under one level-2 CreditoACompensar item per
        /// account.
        /// </summary>
        private void montaCreditosACompensar(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro, int parentKey)
        {
            var queryable = Db.GetTable<MovimentacaoFinanceira>().Join(
                    Db.ContasCorrentes,
                    movimentacao => movimentacao.IdContaCorrente,
                    contaCorrente => contaCorrente.Id,
                    (movimentacao, contaCorrente) => new { movimentacao, contaCorrente }
                ).Where(movimentacaoEConta => 
                    movimentacaoEConta.movimentacao.Natureza.Equals("ENTRADA") &&
                    movimentacaoEConta.movimentacao.Situacao != "R" &&
                    movimentacaoEConta.movimentacao.DataVencimento > DateTime.Today && 
                    movimentacaoEConta.movimentacao.DataVencimento <= this.recuperaDataFinal(fluxo) &&
                    filtro.IdsContasCorrentes.Contains(movimentacaoEConta.contaCorrente.Id) &&
                    (filtro.QualquerUnidadeDeNegocio || filtro.IdsUnidadesDeNegocio.Contains(movimentacaoEConta.contaCorrente.IdUnidadeDeNegocio.Value))
                )
                .OrderBy(movimentacaoEConta => movimentacaoEConta.contaCorrente.Id)
                .Select(movimentacaoEConta => new
                {
                    idContaCorrente = movimentacaoEConta.contaCorrente.Id,
                    tipoDeConta = movimentacaoEConta.contaCorrente.TipoDeConta,
                    numeroDaContaCorrente = movimentacaoEConta.contaCorrente.Numero,
                    nomeDaContaCorrente = movimentacaoEConta.contaCorrente.Nome,

                    idMovimentacao = movimentacaoEConta.movimentacao.Id,
                    descricao = movimentacaoEConta.movimentacao.Descricao,
                    dataVencimento = movimentacaoEConta.movimentacao.DataVencimento,
                    valor = movimentacaoEConta.movimentacao.Valor
                });

            // Rows come sorted by account id, which the grouping loop below relies on.
            var query = queryable.ToList();

            Domain.dto.FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO itemMaeCredito = null;

            int idContaAnterior = 0;

            foreach (var c in query)
            {
                // A new parent starts whenever the account id changes from the previous row; the
                // sort guarantees each account gets exactly one parent.
                if (idContaAnterior != c.idContaCorrente)
                {
                    itemMaeCredito = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();
                    itemMaeCredito.Key = this.recuperaChave();
                    itemMaeCredito.ParentKey = parentKey;
                    // calcula matches children to this parent through this account id.
                    itemMaeCredito.Id = c.idContaCorrente;
                    itemMaeCredito.Nivel = 2;
                    itemMaeCredito.Valores = new decimal?[fluxo.NumeroDeColunas];
                    itemMaeCredito.Tipo = "CreditoACompensar";
                    itemMaeCredito.Descricao = "Créditos a compensar ";
                    itemMaeCredito.Descricao += c.nomeDaContaCorrente;
                    itemMaeCredito.IsCollapsed = true;

                    itemMaeCredito.ParentKey = parentKey;

                    fluxo.Itens.Add(itemMaeCredito);
                }

                Domain.dto.FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO itemCredito = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();
                itemCredito.Key = this.recuperaChave();
                itemCredito.ParentKey = itemMaeCredito.Key;
                itemCredito.Id = c.idContaCorrente;
                itemCredito.Nivel = 3;
                itemCredito.IdOrigem = c.idMovimentacao;
                itemCredito.Valores = new decimal?[fluxo.NumeroDeColunas];
                itemCredito.Tipo = "LancamentoCreditoACompensar";
                itemCredito.Descricao = c.descricao;
                // Places the value in the column whose dates contain the due date.
                this.aplicaValor(fluxo, itemCredito, c.dataVencimento, c.valor);
                itemCredito.IsCollapsed = false;
                fluxo.Itens.Add(itemCredito);

                idContaAnterior = c.idContaCorrente;
            }
        }

        /// <summary>
        /// Lists billable items in the three listed situations, due up to the end of the last
        /// column, for the selected companies and business units. Each becomes a level-3
        /// ServicoAFaturar row directly under the given group.
        /// </summary>
        private void montaServicosAFaturar(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro, int parentKey)
        {
            // There is no lower date bound, so items already due are included and aplicaValor puts
            // them in column 0.
            var queryable = Db.GetTable<FaturavelView>()
                .Where(faturavel => 
                    (faturavel.Situacao == "Faturamento autorizado" || faturavel.Situacao == "Aguardando autorização" || faturavel.Situacao == "Aguardando encaminhamento") && 
                    faturavel.DataDeVencimento <= this.recuperaDataFinal(fluxo) &&
                    filtro.IdsEmpresas.Contains(faturavel.IdEmpresa) &&
                    (filtro.QualquerUnidadeDeNegocio || filtro.IdsUnidadesDeNegocio.Contains(faturavel.IdUnidadeDeNegocio))
                )
                .Select(faturavel => new
                {
                    id = faturavel.Id, 
                    descricao = faturavel.Descricao,
                    numeroDoDocumento = faturavel.NumeroDoContrato == null ? string.Empty : " CONTRATO " + faturavel.NumeroDoContrato,
                    nomeDoSacado = faturavel.NomeDoSacado,
                    dataDeVencimento = faturavel.DataDeVencimento, 
                    valorTotal = faturavel.ValorTotal
                });

            var query = queryable.ToList();

            foreach (var c in query)
            {
                FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO item = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();
                item.Key = this.recuperaChave();
                item.Nivel = 3;
                item.Tipo = "ServicoAFaturar";
                item.IdOrigem = c.id;
                item.Valores = new decimal?[fluxo.NumeroDeColunas];
                // Text is the upper-cased description, the contract suffix (empty when there is no
                // contract number), the upper-cased payer name and the due date as dd/MM/yy.
                item.Descricao = string.Format("{0}{1} {2} {3}", c.descricao.ToUpper(), c.numeroDoDocumento, c.nomeDoSacado.ToUpper(), c.dataDeVencimento.ToString("dd/MM/yy"));
                this.aplicaValor(fluxo, item, c.dataDeVencimento, c.valorTotal);
                item.IsCollapsed = false;
                item.ParentKey = parentKey;
                fluxo.Itens.Add(item);
            }
        }

        /// <summary>
        /// Like montaSaldosPositivos but for negative balances, which are shown under Desembolsos.
        /// </summary>
        private void montaSaldosNegativos(FluxoDeCaixaDTO fluxo, IEnumerable<Saldo> saldosIniciais, string tipoDeConta, string tipoDeParentItem, string tipoDeItem, string descricao, int parentKey)
        {
            List<Saldo> saldos = saldosIniciais.Where(c => c.TipoDeConta == tipoDeConta && c.SaldoAtual < 0).ToList();
            if (!saldos.Any()) return;

            var parentItem = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO
            {
                Key = this.recuperaChave(),
                ParentKey = parentKey,
                IsCollapsed = true,
                Descricao = descricao,
                Tipo = tipoDeParentItem,
                Nivel = 2,
                Valores = new decimal?[fluxo.NumeroDeColunas],
            };
            fluxo.Itens.Add(parentItem);

            foreach (Saldo s in saldos)
            {
                FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO item = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();

                item.Key = this.recuperaChave();
                item.Id = s.IdContaCorrente;
                item.Nivel = 3;
                item.Valores = new decimal?[fluxo.NumeroDeColunas];
                // Stored as a positive outflow, e.g. a balance of -250 becomes 250, which the
                // Saldo pass then subtracts.
                item.Valores[0] = -s.SaldoAtual;
                item.Descricao = s.NomeDaContaCorrente;
                item.Tipo = tipoDeItem;
                item.ParentKey = parentItem.Key;
                item.Tipo = tipoDeItem;
                fluxo.Itens.Add(item);
            }
        }

        /// <summary>
        /// Same as montaCreditosACompensar but for SAIDA movements, producing one level-2
        /// DebitoACompensar group per account under Desembolsos.
        /// </summary>
        private void montaDebitosACompensar(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro, int parentKey)
        {
            var queryable = Db.GetTable<MovimentacaoFinanceira>().Join(
                    Db.ContasCorrentes,
                    movimentacao => movimentacao.IdContaCorrente,
                    contaCorrente => contaCorrente.Id,
                    (movimentacao, contaCorrente) => new { movimentacao, contaCorrente }
                ).Where(movimentacaoEConta =>
                    movimentacaoEConta.movimentacao.Natureza.Equals("SAIDA") &&
                    movimentacaoEConta.movimentacao.Situacao != "R" &&
                    movimentacaoEConta.movimentacao.DataVencimento > DateTime.Today && 
                    movimentacaoEConta.movimentacao.DataVencimento <= this.recuperaDataFinal(fluxo) &&
                    filtro.IdsContasCorrentes.Contains(movimentacaoEConta.contaCorrente.Id) &&
                    (filtro.QualquerUnidadeDeNegocio || filtro.IdsUnidadesDeNegocio.Contains(movimentacaoEConta.contaCorrente.IdUnidadeDeNegocio.Value))
                )
                .OrderBy(movimentacaoEConta => movimentacaoEConta.contaCorrente.Id)
                .Select(movimentacaoEConta => new
                {
                    idContaCorrente = movimentacaoEConta.contaCorrente.Id,
                    tipoDeConta = movimentacaoEConta.contaCorrente.TipoDeConta,
                    numeroDaContaCorrente = movimentacaoEConta.contaCorrente.Numero,
                    nomeDaContaCorrente = movimentacaoEConta.contaCorrente.Nome,

                    idMovimentacao = movimentacaoEConta.movimentacao.Id,
                    descricao = movimentacaoEConta.movimentacao.Descricao,
                    dataVencimento = movimentacaoEConta.movimentacao.DataVencimento,
                    valor = movimentacaoEConta.movimentacao.Valor
                });

            var query = queryable.ToList();

            Domain.dto.FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO itemMaeDebito = null;

            int idContaAnterior = 0;

            foreach (var c in query)
            {
                // Same grouping rule as for credits: rows are sorted by account id and a new
                // parent starts when the id changes.
                if (idContaAnterior != c.idContaCorrente)
                {
                    itemMaeDebito = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();
                    itemMaeDebito.Key = this.recuperaChave();
                    itemMaeDebito.ParentKey = parentKey;
                    itemMaeDebito.Id = c.idContaCorrente;
                    itemMaeDebito.Nivel = 2;
                    itemMaeDebito.Valores = new decimal?[fluxo.NumeroDeColunas];
                    itemMaeDebito.Tipo = "DebitoACompensar";
                    itemMaeDebito.Descricao = "Débitos a compensar ";
                    itemMaeDebito.Descricao += c.nomeDaContaCorrente;
                    itemMaeDebito.IsCollapsed = true;

                    fluxo.Itens.Add(itemMaeDebito);
                }

                Domain.dto.FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO itemCredito = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();
                itemCredito.Key = this.recuperaChave();
                itemCredito.ParentKey = itemMaeDebito.Key;
                itemCredito.Id = c.idContaCorrente;
                itemCredito.Nivel = 3;
                itemCredito.IdOrigem = c.idMovimentacao;
                itemCredito.Valores = new decimal?[fluxo.NumeroDeColunas];
                itemCredito.Tipo = "LancamentoDebitoACompensar";
                itemCredito.Descricao = c.descricao;
                // Stored as a positive amount in the column of its due date; the Desembolsos total
                // later subtracts it in Saldo.
                this.aplicaValor(fluxo, itemCredito, c.dataVencimento, c.valor);
                itemCredito.IsCollapsed = false;
                fluxo.Itens.Add(itemCredito);

                idContaAnterior = c.idContaCorrente;
            }
        }

        /// <summary>
        /// Last date covered by the grid: the last column's DataFinal, or its DataInicial for daily
        /// columns, which have no end date.
        /// </summary>
        private DateTime recuperaDataFinal(FluxoDeCaixaDTO fluxo)
        {
            FluxoDeCaixaDTO.ColunaDTO coluna = fluxo.Colunas.Last();
            if (coluna.DataFinal == null)
            {
                return coluna.DataInicial;
            }
            return coluna.DataFinal.Value;
        }

        /// <summary>
        /// Adds valor to one cell of item and turns a resulting zero into null. Dates today or
        /// earlier go to column 0; otherwise the column is found by date range (or exact date for
        /// daily columns).
        /// </summary>
        private void aplicaValor(FluxoDeCaixaDTO fluxo, FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO item, DateTime data, decimal valor)
        {
            // Overdue and same-day amounts accumulate in the first column.
            if (data <= DateTime.Now.Date)
            {
                if (!item.Valores[0].HasValue)
                {
                    item.Valores[0] = valor;
                }
                else
                {
                    item.Valores[0] += valor;
                }

                if (item.Valores[0] == 0)
                {
                    item.Valores[0] = null;
                }
                return;
            }

            int coluna;

            // The last column is never tested: when no earlier column matches, the loop ends with
            // coluna = Count - 1, so anything later lands there. Example: weekly 8–14, 15–21,
            // 22–28; the 18th goes to column 1 and the 30th to column 2.
            for (coluna = 0; coluna < fluxo.Colunas.Count - 1; coluna++)
            {
                FluxoDeCaixaDTO.ColunaDTO itemColuna = fluxo.Colunas[coluna];
                if (itemColuna.DataFinal.HasValue)
                {
                    if (data >= itemColuna.DataInicial && data <= itemColuna.DataFinal.Value)
                    {
                        break;
                    }
                }
                else
                {
                    if (data == itemColuna.DataInicial)
                    {
                        break;
                    }
                }
            }

            // A null cell is first set rather than added to, because null + valor would stay null.
            if (!item.Valores[coluna].HasValue)
            {
                item.Valores[coluna] = valor;
            }
            else
            {
                item.Valores[coluna] += valor;
            }

            // Opposite amounts in one cell that cancel out, e.g. 100 and -100, leave it blank.
            if (item.Valores[coluna] == 0)
            {
                item.Valores[coluna] = null;
            }
        }

        /// <summary>
        /// Pre-increments, so the first key is 1, and 0 and -1 stay free for ParentKey on the root
        /// and the Saldo row.
        /// </summary>
        private int recuperaChave()
        {
            this.currentKey++;
            return this.currentKey;
        }
    }
}
