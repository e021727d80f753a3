/*
 * Builds a cash-flow projection split into date columns, with an INGRESSOS tree for money coming
 * in, a DESEMBOLSOS tree for money going out and a running SALDO row. MontaFluxo sets the order of
 * work. It reads the supplier-advance setting, sizes and dates the columns, and computes
 * current-account balances. It then loads each source into a tree of mother account and accounting
 * account, whose cells adicionaValor fills, and finally rolls the leaves up into their parents.
 * The column count and column dates are used by every later step, and the supplier-advance state
 * kept on the instance is used up while payables are loaded.
 */
using Domain.interfaces;
using Domain.selectable;
using Domain.view;
using Domain.dto;
using Domain.bo;
using BusinessObjects.repository;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System.Data.Linq.SqlClient;
using RENRAVO.Infra.TypeExtension;
using System;
using BusinessObjects.manager;

namespace BusinessObjects.builder
{
    public partial class FluxoDeCaixaLayout2Builder : BuilderBase
    {
        /// <summary>
        /// One current account's balance as of today, tied to the accounting account under which it
        /// shows in the flow; positive balances feed the ingressos side and negative ones the
        /// desembolsos side.
        /// </summary>
        private class SaldoEmContaCorrente
        {
            public int IdContaCorrente { get; set; }

            public int IdContaContabil { get; set; }

            public decimal Valor { get; set; }  // Pode ser negativo: pagamento de titulo com conta em negativo
        }

        /// <summary>
        /// Set from a system parameter at the start of each MontaFluxo; when false the advance
        /// lookup is not rebuilt and carregaContasAPagar skips all offsetting.
        /// </summary>
        private bool considerarAdiantamentosAFornecedores;

        /// <summary>
        /// Supplier advances keyed by supplier id, possibly with several entries per supplier told
        /// apart by company; each entry's SaldoFluxoDeCaixa is drawn down as that supplier's
        /// payables in that company are loaded.
        /// </summary>
        private ILookup<int, SaldoDeAdiantamentoDTO> adiantamentosAFornecedores;

        /// <summary>
        /// Builds the default filter: daily interval, companies sorted by name, mother business
        /// units, and every current account marked selected.
        /// </summary>
        public FiltroFluxoDeCaixaDTO MontaFiltroDefault()
        {
            var filtro = new FiltroFluxoDeCaixaDTO();

            filtro.Intervalo = "DIARIO";

            filtro.Empresas = new SelectableListFactory().Cria(new EmpresaRepository().ListaEmpresas().OrderBy(e => e.Nome));

            filtro.UnidadesDeNegocio = new SelectableListFactory().Cria(new UnidadeDeNegocioRepository().ListaUnidadesMae());
            filtro.UnidadesDeNegocio.SelectUnselectAll();
            // With this flag set, every query in the builder skips the unit condition, so the unit
            // selection above has no effect until it is cleared.
            filtro.QualquerUnidadeDeNegocio = true;

            var contasCorrente = new ContaCorrenteRepository().ListaContas();
            filtro.Contas = new SelectableList();
            foreach (var contaCorrente in contasCorrente)
            {
                // Each account starts selected and carries its company id as text in the item's
                // last argument.
                filtro.Contas.Add(new SelectableItem(true, contaCorrente.Id, contaCorrente.Nome, contaCorrente.IdEmpresa.ToString()));
            }

            return filtro;
        }

        public FluxoDeCaixaLayout2DTO MontaFluxo(FiltroFluxoDeCaixaDTO filtro)
        {
            var fluxo = new FluxoDeCaixaLayout2DTO();
            fluxo.Itens = new System.ComponentModel.BindingList<FluxoDeCaixaLayout2DTO.Item>();
            fluxo.Colunas = new List<FluxoDeCaixaLayout2DTO.Coluna>();

            // Must run before carregaDesembolsos, because carregaContasAPagar reads the flag and
            // lookup it sets.
            recuperaAdiantamentosAFornecedores();

            // The column count sizes every value array created later, so it has to be known before
            // columns, items or rows exist.
            calculaNumeroDeColunas(fluxo, filtro);
            inicializaColunas(fluxo, filtro);
            // Needs the columns in place; every loader filters its query on the DataFinal set
            // here.
            calculaDataFinal(fluxo);

            var saldosEmContaCorrente = carregaSaldosEmContaCorrente(filtro);

            // Ingressos are loaded and flattened into fluxo.Itens before desembolsos, and calcula
            // appends SALDO last, which fixes the row order of the result.
            carregaIngressos(fluxo, filtro, saldosEmContaCorrente);
            carregaDesembolsos(fluxo, filtro, saldosEmContaCorrente);

            // Adds children into parents and appends the cumulative SALDO row; since it adds onto
            // existing arrays it must run once per fluxo.
            calcula(fluxo);

            return fluxo;
        }

        private void recuperaAdiantamentosAFornecedores()
        {
            this.considerarAdiantamentosAFornecedores = new ParametroDeSistemaRepository().ValorDeParametroAsBool("CONSIDERAR_ADIANTAMENTOS_A_FORNECEDORES_NO_FLUXO");
            // When the setting is off the lookup field keeps whatever it held, but nothing reads
            // it while the flag is false.
            if (!this.considerarAdiantamentosAFornecedores)
            {
                return;
            }
            // Only supplier entries (id above zero) with a negative balance count as advances; the
            // sign is flipped into SaldoFluxoDeCaixa so later code treats it as a positive amount
            // still available, e.g. a balance of -500 gives 500.
            var saldos = new AdiantamentosManager().ListaSaldos(DateTime.Today).Where(s => s.IdClienteFornecedor > 0 && s.Saldo < 0);
            foreach (var saldo in saldos)
            {
                saldo.SaldoFluxoDeCaixa = -saldo.Saldo;
            }
            this.adiantamentosAFornecedores = saldos.ToLookup(s => s.IdClienteFornecedor);
        }

        private void calculaNumeroDeColunas(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro)
        {
            // Each interval reads its own system parameter for the column count; any other
            // interval value leaves NumeroDeColunas as it was.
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

        private void calculaDataFinal(FluxoDeCaixaLayout2DTO fluxo)
        {
            // Uses the last column's end, or its single day in the daily layout; Last throws if no
            // column was created.
            var coluna = fluxo.Colunas.Last();
            fluxo.DataFinal = coluna.DataFinal.HasValue ? coluna.DataFinal.Value : coluna.DataInicial;
        }

        private void inicializaColunas(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro)
        {
            // Runs NumeroDeColunas times; each column is added to the list before its dates are
            // set, so inside the loop the previous column sits at Count - 2.
            for (var i = 0; i <= fluxo.NumeroDeColunas - 1; i++)
            {
                var coluna = new FluxoDeCaixaLayout2DTO.Coluna();
                fluxo.Colunas.Add(coluna);

                if (filtro.Intervalo.Equals("DIARIO"))
                {
                    // Daily: one column per day starting today with no end date, which
                    // adicionaValor matches by exact date.
                    coluna.DataInicial = DateTime.Now.Date.AddDays(i);
                    coluna.DataFinal = null;
                    coluna.Descricao = coluna.DataInicial.ToString("dd/MM");
                }
                else if (filtro.Intervalo.Equals("SEMANAL"))
                {
                    // Weekly: the first column starts on the Monday of the current week, which can
                    // be before today; a Thursday steps back three days.
                    var dataInicial = DateTime.Today;
                    while (dataInicial.DayOfWeek != DayOfWeek.Monday)
                    {
                        dataInicial = dataInicial.AddDays(-1);
                    }

                    // Later weeks start the day after the previous one ends, giving back-to-back
                    // seven-day spans.
                    coluna.DataInicial = i == 0 ? dataInicial : fluxo.Colunas[i - 1].DataFinal.Value.AddDays(1);
                    coluna.DataFinal = coluna.DataInicial.AddDays(6);

                    coluna.Descricao = coluna.DataInicial.SemanaDoAno(DayOfWeek.Monday) + Environment.NewLine +
                                                            coluna.DataInicial.ToString("dd/MM") + " - " +
                                                            coluna.DataFinal.Value.ToString("dd/MM");
                }
                else if (filtro.Intervalo.Equals("QUINZENAL"))
                {
                    // Half-months: the first column starts today; each later one starts on the
                    // 16th if the previous started before the 16th, else on the 1st of the next
                    // month. Starting on the 20th gives the 20th to month end, then the 1st to
                    // 15th and the 16th to month end of the next month.
                    if (i == 0)
                    {
                        coluna.DataInicial = DateTime.Now.Date;
                    }
                    else
                    {
                        var colAnterior = fluxo.Colunas[fluxo.Colunas.Count - 2];
                        if (colAnterior.DataInicial.Day < 16)
                        {
                            coluna.DataInicial = new DateTime(colAnterior.DataInicial.Year, colAnterior.DataInicial.Month, 16);
                        }
                        else
                        {
                            coluna.DataInicial = new DateTime(colAnterior.DataInicial.Year, colAnterior.DataInicial.Month, 1).AddMonths(1);
                        }
                    }

                    // A column starting before the 16th ends on the 15th; one starting on or after
                    // the 16th ends on the last day of its month.
                    coluna.DataFinal = (coluna.DataInicial.Day >= 16) ? coluna.DataFinal = MyDate.UltimoDiaDoMes(coluna.DataInicial.Month, coluna.DataInicial.Year) : new DateTime(coluna.DataInicial.Year, coluna.DataInicial.Month, 15);

                    coluna.Descricao = coluna.DataInicial.ToString("dd/MM") + " - " + coluna.DataFinal.Value.ToString("dd/MM");
                }
                else if (filtro.Intervalo.Equals("MENSAL"))
                {
                    // Monthly: the first column runs from today to month end; column i starts on
                    // the 1st of the month i months after the current one.
                    coluna.DataInicial = i == 0 ? DateTime.Today : new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(i);
                    coluna.DataFinal = MyDate.UltimoDiaDoMes(coluna.DataInicial.Month, coluna.DataInicial.Year);

                    // Label is the abbreviated month name in the current culture, capitalized.
                    coluna.Descricao = coluna.DataInicial.ToString("MMM").Capitalize();
                }
            }
        }

        /// <summary>
        /// Builds the INGRESSOS root, fills its two-level tree from each inflow source, then
        /// flattens it into fluxo.Itens with the root first and each level-2 item followed by its
        /// level-3 children.
        /// </summary>
        private void carregaIngressos(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro, List<SaldoEmContaCorrente> saldosEmContaCorrente)
        {
            fluxo.Ingressos = new FluxoDeCaixaLayout2DTO.Item()
            {
                Descricao = "INGRESSOS",
                Nivel = 1,
                Valores = new decimal[fluxo.NumeroDeColunas],
                Itens = new Dictionary<int, FluxoDeCaixaLayout2DTO.Item>()
            };

            fluxo.Itens.Add(fluxo.Ingressos);

            carregaSaldosPositivos(fluxo, saldosEmContaCorrente);

            carregaCreditosACompensar(fluxo, filtro);

            carregaContasAReceber(fluxo, filtro);

            // The services-to-bill source is loaded only when interface element 230 exists and is
            // marked available.
            ElementoDeInterfaceBO elementoServicosAFaturar = new ElementoDeInterfaceRepository().ConsultaElemento(230);
            if (elementoServicosAFaturar != null && elementoServicosAFaturar.Disponivel)
            {
                carregaServicosAFaturar(fluxo, filtro);
            }

            // Flattening waits until all sources are loaded because recuperaItem only adds new
            // items to the dictionaries, never to fluxo.Itens.
            foreach (var item1 in fluxo.Ingressos.Itens.Values)
            {
                item1.Nivel = 2;
                fluxo.Itens.Add(item1);

                foreach (var item2 in item1.Itens.Values)
                {
                    item2.Nivel = 3;
                    fluxo.Itens.Add(item2);
                }
            }
        }

        /// <summary>
        /// Positive balances enter dated today, so adicionaValor puts them in the first column,
        /// under the mother account of their accounting account; IdContaMae must have a value.
        /// </summary>
        private void carregaSaldosPositivos(FluxoDeCaixaLayout2DTO fluxo, List<SaldoEmContaCorrente> saldosEmContaCorrente)
        {
            var saldosPositivos = saldosEmContaCorrente.Where(s => s.Valor > 0).ToList();
            foreach (var saldoPositivo in saldosPositivos)
            {
                var contaContabil = new ContaContabilRepository().ConsultaConta(saldoPositivo.IdContaContabil);
                // A balance whose accounting account cannot be found is dropped rather than shown.
                if ((contaContabil == null))
                {
                    continue;
                }

                var item1 = recuperaItem(fluxo, fluxo.Ingressos.Itens, contaContabil.IdContaMae.Value);
                var item2 = recuperaItem(fluxo, item1.Itens, saldoPositivo.IdContaContabil);
                adicionaValor(fluxo, item2, DateTime.Today, saldoPositivo.Valor);
            }
        }

        private void carregaContasAReceber(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro)
        {
            // Projected receivables up to the last column date for selected companies; unless any
            // unit is allowed, rows without a unit are left out. An empty company selection yields
            // no rows here.
            var consulta =
                from contaAReceber in Db.GetTable<ViewIngressoProjetado>()
                where contaAReceber.DataFluxoDeCaixa <= fluxo.DataFinal && 
                      filtro.Empresas.SelectedIds().Contains(contaAReceber.IdEmpresa) && 
                      (filtro.QualquerUnidadeDeNegocio || (contaAReceber.IdUnidadeDeNegocio != null && filtro.UnidadesDeNegocio.SelectedIds().Contains(contaAReceber.IdUnidadeDeNegocio.Value)))
                select new
                {
                    contaAReceber.DataFluxoDeCaixa,
                    contaAReceber.IdContaContabil,
                    contaAReceber.IdContaMae,
                    contaAReceber.SaldoAReceber,
                    contaAReceber.ValorDaPartida,
                    contaAReceber.ValorDoLancamento,
                };

            var listaContasAReceber = consulta.ToList();

            foreach (var contaAReceber in listaContasAReceber)
            {
                var itemContaMae = recuperaItem(fluxo, fluxo.Ingressos.Itens, contaAReceber.IdContaMae);
                var itemContaContabil = recuperaItem(fluxo, itemContaMae.Itens, contaAReceber.IdContaContabil);
                // Prorates the open balance by the posting's share of the whole entry, rounded to
                // two places: an entry of 1000 posted as 400 and 600 with 500 still open gives 200
                // and 300. A zero ValorDoLancamento makes the decimal division throw.
                var valor = Math.Round((contaAReceber.SaldoAReceber * (contaAReceber.ValorDaPartida / contaAReceber.ValorDoLancamento)), 2);
                adicionaValor(fluxo, itemContaContabil, contaAReceber.DataFluxoDeCaixa, valor);
            }
        }

        private void carregaServicosAFaturar(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro)
        {
            // Services in one of the three listed situations, due up to the last column, for
            // selected companies and units, joined to their revenue account so they can be grouped
            // under its mother account.
            var consulta = from faturavel in Db.GetTable<FaturavelView>()
                           join conta in Db.GetTable<ContaContabil>() on faturavel.IdContaDeReceita equals conta.Id
                           where ((faturavel.Situacao == "Faturamento autorizado" 
                                || faturavel.Situacao == "Aguardando autorização" 
                                || faturavel.Situacao == "Aguardando encaminhamento") 
                                && faturavel.DataDeVencimento <= fluxo.DataFinal
                                && (filtro.Empresas.SelectedIds().Contains(faturavel.IdEmpresa)
                                && (filtro.QualquerUnidadeDeNegocio || filtro.UnidadesDeNegocio.SelectedIds().Contains(faturavel.IdUnidadeDeNegocio))))
                           select new
                           {
                               conta.IdContaMae,
                               IdConta = conta.Id,
                               faturavel.ValorTotal,
                               faturavel.DataDeVencimento
                           };

            var listaContasAReceber = consulta.ToList();

            foreach (var servico in listaContasAReceber)
            {
                var itemContaMae = recuperaItem(fluxo, fluxo.Ingressos.Itens, servico.IdContaMae.Value);
                var itemContaContabil = recuperaItem(fluxo, itemContaMae.Itens, servico.IdConta);
                var valor = servico.ValorTotal;
                // The full ValorTotal is placed on the due date, with no proration.
                adicionaValor(fluxo, itemContaContabil, servico.DataDeVencimento, valor);
            }
        }

        /// <summary>
        /// Builds the DESEMBOLSOS root the same way as INGRESSOS: the outflow sources fill its
        /// tree, which is then flattened into fluxo.Itens after all ingressos rows.
        /// </summary>
        private void carregaDesembolsos(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro, List<SaldoEmContaCorrente> saldosEmContaCorrente)
        {
            fluxo.Desembolsos = new FluxoDeCaixaLayout2DTO.Item()
            {
                Descricao = "DESEMBOLSOS",
                Nivel = 1,
                Valores = new decimal[fluxo.NumeroDeColunas],
                Itens =  new Dictionary<int, FluxoDeCaixaLayout2DTO.Item>()
            };

            fluxo.Itens.Add(fluxo.Desembolsos);

            carregaSaldosNegativos(fluxo, saldosEmContaCorrente);

            carregaDebitosACompensar(fluxo, filtro);

            carregaContasAPagar(fluxo, filtro);

            carregaOrdensDeCompra(fluxo, filtro);

            foreach (var item1 in fluxo.Desembolsos.Itens.Values)
            {
                item1.Nivel = 2;
                fluxo.Itens.Add(item1);

                foreach (var item2 in item1.Itens.Values)
                {
                    item2.Nivel = 3;
                    fluxo.Itens.Add(item2);
                }
            }
        }

        private void carregaSaldosNegativos(FluxoDeCaixaLayout2DTO fluxo, List<SaldoEmContaCorrente> saldosEmContaCorrente)
        {
            var saldosNegativos = saldosEmContaCorrente.Where(s => s.Valor < 0).ToList();
            foreach (var saldoNegativo in saldosNegativos)
            {
                var contaContabil = new ContaContabilRepository().ConsultaConta(saldoNegativo.IdContaContabil);
                if ((contaContabil == null))
                {
                    continue;
                }

                var item1 = recuperaItem(fluxo, fluxo.Desembolsos.Itens, contaContabil.IdContaMae.Value);
                var item2 = recuperaItem(fluxo, item1.Itens, saldoNegativo.IdContaContabil);
                // The balance is negated so an overdraft shows as a positive disbursement in the
                // first column, e.g. -300 becomes 300.
                adicionaValor(fluxo, item2, DateTime.Today, -saldoNegativo.Valor);
            }
        }

        private void carregaContasAPagar(FluxoDeCaixaLayout2DTO fluxo, FiltroFluxoDeCaixaDTO filtro)
        {
            // Unlike the receivables query, an empty company list here means no company filter;
            // allowing any unit turns into an empty unit list, which likewise drops the unit
            // condition.
            var idsEmpresas = filtro.Empresas.SelectedIds();
            var idsUnidades = filtro.QualquerUnidadeDeNegocio ? new List<int>() : filtro.UnidadesDeNegocio.SelectedIds();
            var consulta =
                from contaAPagar in Db.GetTable<ViewDesembolsoProjetado>()
                where contaAPagar.DataFluxoDeCaixa <= fluxo.DataFinal &&
                        (idsEmpresas.Count == 0 || idsEmpresas.Contains(contaAPagar.IdEmpresa)) &&
                        (idsUnidades.Count == 0 || (contaAPagar.IdUnidadeDeNegocio != null && idsUnidades.Contains(contaAPagar.IdUnidadeDeNegocio.Value)))
                select new
                {
                    contaAPagar.DataFluxoDeCaixa,
                    contaAPagar.IdContaAPagar,
                    contaAPagar.IdContaContabil,
                    contaAPagar.IdContaMae,
                    contaAPagar.IdEmpresa,
                    contaAPagar.IdFornecedor,
                    contaAPagar.SaldoAPagar,
                    contaAPagar.ValorDaPartida,
                    contaAPagar.ValorDoLancamento,
                };

            var listaContasAPagar = consulta.ToList();

            var subTotaisRateios =
                from contaAPagar in listaContasAPagar
                group contaAPagar by contaAPagar.IdContaAPagar
                    into grupo
                        select new
                        {
                            IdContaAPagar = grupo.Key,
                            Valor = grupo.Sum(row => row.ValorDaPartida)
                        };

            var subtotais = subTotaisRateios.ToDictionary(contaAPagar => contaAPagar.IdContaAPagar);

            foreach (var contaAPagar in listaContasAPagar)
            {
                var itemContaMae = recuperaItem(fluxo, fluxo.Desembolsos.Itens, contaAPagar.IdContaMae);
                var itemContaContabil = recuperaItem(fluxo, itemContaMae.Itens, contaAPagar.IdContaContabil);
                // The share is taken against the whole entry, so parts left out by the filters
                // keep their portion and the remaining rows only get their own share.
                var valorTudo = contaAPagar.ValorDoLancamento;
                var valor = decimal.Round((contaAPagar.SaldoAPagar * (contaAPagar.ValorDaPartida / valorTudo)), 2);
                adicionaValor(fluxo, itemContaContabil, contaAPagar.DataFluxoDeCaixa, valor);

                // Advances offset payables in the order rows come back: each payable of the same
                // supplier and company is reduced by the lesser of its value and the advance left,
                // and the advance shrinks by that amount. An advance of 300 against payables of
                // 200 and 250 adds -200 and -100, leaving nothing.
                if (this.considerarAdiantamentosAFornecedores)
                {
                    if (this.adiantamentosAFornecedores.Contains(contaAPagar.IdFornecedor))
                    {
                        // Only the first advance entry for the payable's company is used.
                        var adiantamento = this.adiantamentosAFornecedores[contaAPagar.IdFornecedor].FirstOrDefault(s => s.IdEmpresa == contaAPagar.IdEmpresa);
                        if (adiantamento != null)
                        {
                            if (adiantamento.SaldoFluxoDeCaixa > 0)
                            {
                                var somarNoFluxo = adiantamento.SaldoFluxoDeCaixa > valor ? -valor : -adiantamento.SaldoFluxoDeCaixa;
                                adiantamento.SaldoFluxoDeCaixa += somarNoFluxo;
                                adicionaValor(fluxo, itemContaContabil, contaAPagar.DataFluxoDeCaixa, somarNoFluxo);
                            }
                        }
                    }
                }
            }
        }

        private void calcula(FluxoDeCaixaLayout2DTO fluxo)
        {
            calculaItem(fluxo, fluxo.Ingressos);
            calculaItem(fluxo, fluxo.Desembolsos);

            // The SALDO row has no children, so calculaItem never touches it.
            fluxo.Saldo = new FluxoDeCaixaLayout2DTO.Item()
            {
                Descricao = "SALDO",
                Nivel = 1,
                Valores = new decimal[fluxo.NumeroDeColunas]
            };

            fluxo.Itens.Add(fluxo.Saldo);

            // Saldo is cumulative: each column adds ingressos minus desembolsos to the previous
            // column's saldo, so ingressos 100 and 50 with desembolsos 30 and 80 give 70 and 40.
            for (var i = 0; i < fluxo.NumeroDeColunas; i++)
            {
                fluxo.Saldo.Valores[i] = fluxo.Ingressos.Valores[i] - fluxo.Desembolsos.Valores[i];
                if (i > 0)
                {
                    fluxo.Saldo.Valores[i] += fluxo.Saldo.Valores[i - 1];
                }
            }
        }

        /// <summary>
        /// Recursively totals each child's own children first and then adds the child into its
        /// parent; items with no children keep the values adicionaValor gave them. Because it adds
        /// onto existing values, a second run over the same tree would double the parents.
        /// </summary>
        private void calculaItem(FluxoDeCaixaLayout2DTO fluxo, FluxoDeCaixaLayout2DTO.Item item)
        {
            if (item.Itens == null || !item.Itens.Values.Any())
            {
                return;
            }

            foreach (var filho in item.Itens.Values)
            {
                calculaItem(fluxo, filho);
                for (var i = 0; i < fluxo.NumeroDeColunas; i++)
                {
                    item.Valores[i] += filho.Valores[i];
                }
            }
        }

        private void adicionaValor(FluxoDeCaixaLayout2DTO fluxo, FluxoDeCaixaLayout2DTO.Item item, DateTime data, decimal valor)
        {
            // Anything dated today or earlier, such as overdue titles, goes to the first column.
            if (data <= DateTime.Today)
            {
                item.Valores[0] += valor;
            }
            else
            {
                var i = 0;
                // Scans every column but the last, matching dated columns by range and daily ones
                // by exact date; with no match the loop stops at Count - 1, so the last column
                // takes whatever fits nowhere else.
                for (; i < fluxo.Colunas.Count - 1; i++)
                {
                    var coluna = fluxo.Colunas[i];
                    if (coluna.DataFinal != null)
                    {
                        if (data >= coluna.DataInicial && data <= coluna.DataFinal.Value)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (data == coluna.DataInicial)
                        {
                            break;
                        }
                    }
                }

                item.Valores[i] += valor;
            }
        }

        /// <summary>
        /// Get-or-create by account id: returns the existing child or makes one with
        /// NumeroDeColunas zeroed values and an empty child dictionary, named after the account or
        /// "NÃO CONTABILIZADO" when it is not found. New items go only into the dictionary.
        /// </summary>
        private FluxoDeCaixaLayout2DTO.Item recuperaItem(FluxoDeCaixaLayout2DTO fluxo, Dictionary<int, FluxoDeCaixaLayout2DTO.Item> itens, int idContaContabil)
        {
            if (itens.ContainsKey(idContaContabil))
            {
                return itens[idContaContabil];
            }

            var item = new FluxoDeCaixaLayout2DTO.Item();

            var contaContabil = new ContaContabilRepository().ConsultaConta(idContaContabil);
            if ((contaContabil == null))
            {
                contaContabil = new ContaContabilBO() { Nome = "NÃO CONTABILIZADO" };
            }

            item.IdContaContabil = idContaContabil;
            item.Descricao = contaContabil.Nome;
            item.Valores = new decimal[fluxo.NumeroDeColunas];
            item.Itens = new Dictionary<int, FluxoDeCaixaLayout2DTO.Item>();

            itens.Add(item.IdContaContabil, item);

            return item;
        }

        /// <summary>
        /// Computes today's balance for each allowed current account that is selected and, unless
        /// any unit is allowed, belongs to a selected unit, in which case IdUnidadeDeNegocio must
        /// have a value.
        /// </summary>
        private List<SaldoEmContaCorrente> carregaSaldosEmContaCorrente(FiltroFluxoDeCaixaDTO filtro)
        {
            var contasContabeis = new ContaContabilRepository().ListaContas().ToDictionary(c => c.Id);

            var contasPermitidas = new ContaCorrenteRepository().ListaContasPermitidas().Where(contaCorrente => filtro.Contas.SelectedIds().Contains(contaCorrente.Id) && (filtro.QualquerUnidadeDeNegocio || filtro.UnidadesDeNegocio.SelectedIds().Contains(contaCorrente.IdUnidadeDeNegocio.Value)));

            var listaContasCorrentes = contasPermitidas.ToList();

            // Keyed by current account, so at most one current reconciliation per account may come
            // back; a duplicate makes ToDictionary throw.
            var conciliacoes = new ConciliacaoDeSaldoRepository().ListaConciliacoesAtuais().ToDictionary(c => c.IdContaCorrente);

            // Sums movements not in situation "R" due up to today, ENTRADA as positive and any
            // other nature as negative; with 1000 reconciled, 200 in and 1500 out, the balance
            // becomes -300.
            var consulta =
                from movimentacao in Db.GetTable<MovimentacaoFinanceira>()
                where
                    movimentacao.Situacao != "R" &&
                    movimentacao.DataVencimento <= DateTime.Today &&
                    (filtro.Contas.SelectedIds().Contains(movimentacao.IdContaCorrente))
                group movimentacao by movimentacao.IdContaCorrente
                    into grupo
                        select new
                        {
                            IdContaCorrente = grupo.Key,
                            Valor = grupo.Sum(m => (m.Natureza == "ENTRADA") ? m.Valor : -m.Valor)
                        };

            // Movements are not filtered by unit here; accounts outside the unit filter are simply
            // never looked up in this dictionary.
            var saldos = consulta.ToDictionary(m => m.IdContaCorrente);

            var lista = new List<SaldoEmContaCorrente>();
            foreach (var contaCorrente in listaContasCorrentes)
            {
                var saldo = new SaldoEmContaCorrente();
                saldo.IdContaCorrente = contaCorrente.Id;
                saldo.IdContaContabil = contaCorrente.IdContaContabil.Value;
                if (conciliacoes.ContainsKey(contaCorrente.Id))
                {
                    saldo.Valor += conciliacoes[contaCorrente.Id].Saldo;
                }

                if (saldos.ContainsKey(contaCorrente.Id))
                {
                    saldo.Valor += saldos[contaCorrente.Id].Valor;
                }

                // Zero balances and accounts whose accounting account is missing from the chart
                // are left out, so neither side of the flow sees them.
                if (saldo.Valor != 0)
                {
                    if (contasContabeis.ContainsKey(contaCorrente.IdContaContabil.Value))
                    {
                        lista.Add(saldo);
                    }
                }
            }

            return lista;       
        }
    }
}
