/*
 * Builds double-entry accounting entries (LancamentoContabilBO with debit and credit Partidas)
 * from several business events: foreign-exchange variation on a receivable, the outgoing and
 * incoming legs of a transfer between accounts, cost-centre apportionment by capacity,
 * input-application sheets, and stock movements tied to a Romaneio. Each method is a standalone
 * builder. It copies header fields (date, history text, company, agricultural year, origin id and
 * origin label) from its source object, then adds Partidas either directly or through
 * Debite/Credite. None of the methods persists anything or shares state. The two transfer builders
 * are meant to be used as a pair, with the transit account debited by the outgoing entry and
 * credited by the incoming one.
 */
using Domain.bo;
using Domain.entity;
using Domain.vo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.factory
{
    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Builds the entry that recognises unrealised exchange variation on a receivable. The sign
        /// of ValorDaVariacaoCambialAReceber picks the revenue or expense account from
        /// contasContabeis and sets which side each leg falls on. For example, +150 credits the
        /// revenue account 150 and debits the principal's account 150. A value of -80 debits the
        /// expense account 80 and credits the principal's account 80.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeVariacaoCambialARealizar(ContaAReceber contaAReceber, Dictionary<String, ContaContabilBO> contasContabeis)
        {
            // Set by the branch below to the revenue or expense account. A missing dictionary key
            // throws instead of falling through.
            ContaContabilBO contaContabil;
            // Zero is not greater than zero, so a zero variation takes the expense branch. Both
            // legs then get null debit and credit values.
            if (contaAReceber.ValorDaVariacaoCambialAReceber > 0)
            {
                if(contasContabeis.ContainsKey("CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL"))
                    contaContabil = contasContabeis["CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL"];
                    else
                {
                    throw new Exception("Conta contábil de receita de variação cambial a realizar não encontrada!");
                }
            }
            else
            {
                if(contasContabeis.ContainsKey("CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL"))
                    contaContabil = contasContabeis["CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL"];
                else
                {
                    throw new Exception("Conta contábil de despesas de variação cambial a realizar não encontrada!");
                }
            }

            
            // Finds the receivable's existing entry leg whose debit equals ValorPrincipal, so the
            // variation posts against the same account. If several legs match, the first is used.
            // This requires contaAReceber.LancamentoContabil and its Partidas to be populated.
            var partidaDoValorPrincipal = contaAReceber.LancamentoContabil.Partidas.Where(p => p.ValorDebito == contaAReceber.ValorPrincipal).FirstOrDefault();

            if (partidaDoValorPrincipal == null)
            {
                throw new Exception("Débito do valor principal não encontrado!");
            }

            LancamentoContabilBO lancamentoContabil = new LancamentoContabilBO();
            // Dated today rather than on the receivable's date.
            lancamentoContabil.DataReferencia = DateTime.Today;
            lancamentoContabil.Historico = String.Format("VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A RECEBER DE {0} {1}", contaAReceber.NomeDoCliente, contaAReceber.NumeroDocumento);
            lancamentoContabil.IdAnoAgricola = contaAReceber.IdAnoAgricola;
            lancamentoContabil.IdEmpresa = contaAReceber.IdEmpresa;
            lancamentoContabil.IdOrigem = contaAReceber.Id;
            lancamentoContabil.NumeroDocumento = contaAReceber.NumeroDocumento;
            lancamentoContabil.Origem = "Variação cambial de conta a receber";
            // The header value is the absolute value of the variation, so -80 is stored as 80.
            lancamentoContabil.Valor = contaAReceber.ValorDaVariacaoCambialAReceber > 0 ? contaAReceber.ValorDaVariacaoCambialAReceber : -contaAReceber.ValorDaVariacaoCambialAReceber;
            lancamentoContabil.Partidas = new BindingList<LancamentoContabilBO.Partida>();
            
            //Partida da variação
            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = contaContabil.Id,
                ValorCredito = contaAReceber.ValorDaVariacaoCambialAReceber > 0 ? contaAReceber.ValorDaVariacaoCambialAReceber : (decimal?)null,
                ValorDebito = contaAReceber.ValorDaVariacaoCambialAReceber < 0 ? -contaAReceber.ValorDaVariacaoCambialAReceber : (decimal?)null
            };
            // The variation leg goes first. Its credit is filled only for a positive variation and
            // its debit only for a negative one, negated so it stays positive.
            lancamentoContabil.Partidas.Add(partida);

            //Contrapartida do valor principal
            partida = new LancamentoContabilBO.Partida()
            {
                IdClienteFornecedor = contaAReceber.IdCliente,
                IdContaContabil = partidaDoValorPrincipal.IdContaContabil,
                ValorCredito = contaAReceber.ValorDaVariacaoCambialAReceber < 0 ? -contaAReceber.ValorDaVariacaoCambialAReceber : (decimal?)null,
                ValorDebito = contaAReceber.ValorDaVariacaoCambialAReceber > 0 ? contaAReceber.ValorDaVariacaoCambialAReceber : (decimal?)null
            };
            // The contra leg carries the client id and mirrors the first leg. A positive variation
            // debits the principal's account and a negative one credits it, so both legs hold the
            // same absolute amount.
            lancamentoContabil.Partidas.Add(partida);

            return lancamentoContabil;
        }

        /// <summary>
        /// Builds the outgoing side of a TransferenciaEntreContasBO. In every handled type it
        /// credits the origin account's ledger account. Most types debit ContaTransitoria, so the
        /// paired incoming entry can credit it back. Loan types debit an account from
        /// ContratoDeMutuo instead. Header fields come from movimentacao, while leg amounts come
        /// from transferencia.Valor.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeSaida(MovimentacaoFinanceiraBO movimentacao, TransferenciaEntreContasBO transferencia)
        {
            LancamentoContabilBO lancamentoContabil = new LancamentoContabilBO();
            lancamentoContabil.DataReferencia = movimentacao.Data;
            lancamentoContabil.Historico = movimentacao.Descricao;
            lancamentoContabil.IdAnoAgricola = movimentacao.IdAnoAgricola;
            lancamentoContabil.IdEmpresa = movimentacao.IdEmpresa;
            lancamentoContabil.IdOrigem = movimentacao.Id;
            lancamentoContabil.NumeroDocumento = movimentacao.NumeroDoDocumento;
            lancamentoContabil.Origem = "MovimentacaoFinanceira";
            lancamentoContabil.Valor = movimentacao.Valor;
            // Starts with an empty list, so a transfer type not matched below returns an entry
            // with no legs.
            lancamentoContabil.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            // For this and each type that posts through ContaTransitoria, the transit account is
            // debited here. CriaLancamentoDeEntrada credits it by the same amount, so it nets to
            // zero once both entries exist.
            if(transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaMesmaEmpresa){
                lancamentoContabil.Debite(transferencia.ContaTransitoria.Id, transferencia.Valor);
                // IdContaContabil is nullable. .Value throws InvalidOperationException if the
                // origin account has no ledger account linked.
                lancamentoContabil.Credite(transferencia.ContaDeOrigem.IdContaContabil.Value, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaEntreEmpresas)
            {
                lancamentoContabil.Debite(transferencia.ContaTransitoria.Id, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaDeOrigem.IdContaContabil.Value, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo)
            {
                // For a loan, the outgoing amount is debited to the contract's
                // IdContaContabilCedente. The incoming side credits IdContaContabilFavorecido.
                lancamentoContabil.Debite(transferencia.ContratoDeMutuo.IdContaContabilCedente, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaDeOrigem.IdContaContabil.Value, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeEmprestimo)
            {
                // Repaying a loan swaps the contract accounts relative to Emprestimo. The outgoing
                // side debits IdContaContabilFavorecido.
                lancamentoContabil.Debite(transferencia.ContratoDeMutuo.IdContaContabilFavorecido, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaDeOrigem.IdContaContabil.Value, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Retirada){
                lancamentoContabil.Debite(transferencia.ContaTransitoria.Id, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaDeOrigem.IdContaContabil.Value, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Deposito)
            {
                lancamentoContabil.Debite(transferencia.ContaTransitoria.Id, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaDeOrigem.IdContaContabil.Value, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Aplicacao)
            {
                lancamentoContabil.Debite(transferencia.ContaTransitoria.Id, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaDeOrigem.IdContaContabil.Value, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Resgate)
            {
                lancamentoContabil.Debite(transferencia.ContaTransitoria.Id, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaDeOrigem.IdContaContabil.Value, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.PagamentoDeCartao)
            {
                lancamentoContabil.Debite(transferencia.ContaTransitoria.Id, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaDeOrigem.IdContaContabil.Value, transferencia.Valor);
            }

            // The returned entry is not saved here.
            return lancamentoContabil;
        }
        /// <summary>
        /// Builds the incoming side of a transfer. It always debits the destination account's
        /// ledger account. For transit types it credits ContaTransitoria, reversing the debit made
        /// by CriaLancamentoDeSaida. For loan types it credits a ContratoDeMutuo account. For
        /// example, a 1000 transfer between two banks of the same company gives saída D transit
        /// 1000 / C origin 1000 and entrada D destination 1000 / C transit 1000.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeEntrada(MovimentacaoFinanceiraBO movimentacao, TransferenciaEntreContasBO transferencia)
        {
            LancamentoContabilBO lancamentoContabil = new LancamentoContabilBO();
            lancamentoContabil.DataReferencia = movimentacao.Data;
            lancamentoContabil.Historico = movimentacao.Descricao;
            lancamentoContabil.IdAnoAgricola = movimentacao.IdAnoAgricola;
            lancamentoContabil.IdEmpresa = movimentacao.IdEmpresa;
            lancamentoContabil.IdOrigem = movimentacao.Id;
            lancamentoContabil.NumeroDocumento = movimentacao.NumeroDoDocumento;
            lancamentoContabil.Origem = "MovimentacaoFinanceira";
            lancamentoContabil.Valor = movimentacao.Valor;
            lancamentoContabil.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            if(transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaMesmaEmpresa){
                // ContaDeDestino.IdContaContabil must have a value or .Value throws.
                lancamentoContabil.Debite(transferencia.ContaDeDestino.IdContaContabil.Value, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaTransitoria.Id, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaEntreEmpresas)
            {
                lancamentoContabil.Debite(transferencia.ContaDeDestino.IdContaContabil.Value, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaTransitoria.Id, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo)
            {
                lancamentoContabil.Debite(transferencia.ContaDeDestino.IdContaContabil.Value, transferencia.Valor);
                // The loan's incoming leg credits IdContaContabilFavorecido, the account the
                // outgoing Emprestimo entry does not touch.
                lancamentoContabil.Credite(transferencia.ContratoDeMutuo.IdContaContabilFavorecido, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeEmprestimo)
            {
                lancamentoContabil.Debite(transferencia.ContaDeDestino.IdContaContabil.Value, transferencia.Valor);
                // The repayment's incoming leg credits IdContaContabilCedente, mirroring the
                // loan's outgoing debit.
                lancamentoContabil.Credite(transferencia.ContratoDeMutuo.IdContaContabilCedente, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Retirada){
                lancamentoContabil.Debite(transferencia.ContaDeDestino.IdContaContabil.Value, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaTransitoria.Id, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Deposito)
            {
                lancamentoContabil.Debite(transferencia.ContaDeDestino.IdContaContabil.Value, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaTransitoria.Id, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Aplicacao)
            {
                lancamentoContabil.Debite(transferencia.ContaDeDestino.IdContaContabil.Value, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaTransitoria.Id, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Resgate)
            {
                lancamentoContabil.Debite(transferencia.ContaDeDestino.IdContaContabil.Value, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaTransitoria.Id, transferencia.Valor);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.PagamentoDeCartao)
            {
                lancamentoContabil.Debite(transferencia.ContaDeDestino.IdContaContabil.Value, transferencia.Valor);
                lancamentoContabil.Credite(transferencia.ContaTransitoria.Id, transferencia.Valor);
            }

            // An unmatched transfer type again yields an entry with an empty Partidas list.
            return lancamentoContabil;
        }

        /// <summary>
        /// Apportions rateio.Valor from one cost centre to several destination cost centres in
        /// proportion to capacity. It credits the full value on the origin centre and debits
        /// ValorUnitario × Capacidade, rounded to 2 decimals, on each destination. All legs use the
        /// same ContaDeOrigem account, so only the cost centre and business unit move.
        /// </summary>
        public LancamentoContabilBO Cria(Domain.dto.ParametrosParaRateio rateio, CentroDeCusto centroDeCustosOrigem, IEnumerable<CentroDeCusto> centrosDeCustosDestino)
        {
            LancamentoContabilBO lancamento = new LancamentoContabilBO();
            // DataReferencia is nullable on the parameters object. .Value throws if it was not
            // set.
            lancamento.DataReferencia = rateio.DataReferencia.Value;
            lancamento.Historico = "Rateio";
            lancamento.IdAnoAgricola = rateio.IdAnoAgricola;
            lancamento.IdEmpresa = rateio.IdEmpresa;
            lancamento.Origem = "RateioPorCapacidade";
            lancamento.Valor = rateio.Valor;
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            // The single credit leg carries the whole value on the origin cost centre and its
            // unit.
            var partida = new LancamentoContabilBO.Partida();
            partida.Id = 0;
            partida.IdCentroDeCustos = rateio.IdCentroDeCustoDeOrigem;
            partida.IdUnidadeDeNegocios = centroDeCustosOrigem.IdUnidade;
            partida.IdClienteFornecedor = 0;
            partida.IdContaContabil = rateio.ContaDeOrigem.Id;
            partida.ValorCredito = rateio.Valor;
            lancamento.Partidas.Add(partida);
            // Destinations without a capacity are skipped entirely.
            foreach (var centroDeCusto in centrosDeCustosDestino)
            {
                if (centroDeCusto.Capacidade.HasValue)
                {
                    partida = new LancamentoContabilBO.Partida();
                    partida.Id = 0;
                    partida.IdCentroDeCustos = centroDeCusto.Id;
                    partida.IdUnidadeDeNegocios = centroDeCusto.IdUnidade;
                    partida.IdClienteFornecedor = 0;
                    partida.IdContaContabil = rateio.ContaDeOrigem.Id;
                    // decimal.Round with no mode uses banker's rounding (to even). For example,
                    // 3.3333 × 100 = 333.33.
                    partida.ValorDebito = decimal.Round(rateio.ValorUnitario * centroDeCusto.Capacidade.Value, 2);

                    // Legs whose rounded debit is zero, such as zero capacity or a tiny unit
                    // value, are not added.
                    if (partida.ValorDebito != 0)
                    {
                        lancamento.Partidas.Add(partida);
                    }
                }
            }

            // Sums only the debit legs. The credit leg has a null ValorDebito and is filtered out.
            var valorDistribuido = lancamento.Partidas.Where(p => p.ValorDebito != null).Select(p => p.ValorDebito.Value).Sum();
            // Rounding can leave a remainder. Example: Valor 1000, ValorUnitario 3.3333 and three
            // centres of capacity 100 give 3 × 333.33 = 999.99, so diferenca = 0.01.
            decimal? diferenca = (lancamento.Valor - valorDistribuido);
            if (diferenca != 0)
            {
                // The remainder is pushed onto the last leg added. In the example the third debit
                // becomes 333.34, making debits total 1000.00 to match the credit.
                var ultimaPartida = lancamento.Partidas.Last();
                ultimaPartida.ValorDebito = ultimaPartida.ValorDebito + diferenca;
            }

            return lancamento;
        }
        /// <summary>
        /// Turns an input-application sheet into one entry per company found in ficha.Aplicacoes,
        /// grouping by aplicacao.IdEmpresa. Within a company, each stock account gets one credit
        /// leg that accumulates every application drawn from it, and each application gets its own
        /// debit leg on its cost account. Example: applications of 200 and 300 from the same stock
        /// account give one credit of 500, debits of 200 and 300, and Valor 500.
        /// </summary>
        public List<LancamentoContabilBO> Cria(FichaDeAplicacaoDeInsumos ficha)
        {
            // Keyed by company id. An empty Aplicacoes list returns an empty list.
            Dictionary<int, LancamentoContabilBO> lancamentoPorEmpresa = new Dictionary<int, LancamentoContabilBO>();

            foreach (var aplicacao in ficha.Aplicacoes)
            {
                LancamentoContabilBO lancamento;
                if (lancamentoPorEmpresa.ContainsKey(aplicacao.IdEmpresa))
                {
                    lancamento = lancamentoPorEmpresa[aplicacao.IdEmpresa];
                }
                else
                {
                    lancamento = new LancamentoContabilBO();
                    lancamentoPorEmpresa.Add(aplicacao.IdEmpresa, lancamento);

                    // SpecifyKind only relabels the date as UTC. The clock value is not converted.
                    lancamento.DataReferencia = DateTime.SpecifyKind(ficha.DataDaAplicacao, DateTimeKind.Utc);
                    lancamento.Historico = String.Format("APLICAÇÃO DE INSUMOS EM LAVOURAS CONFORME FICHA DE APLICAÇÃO NÚMERO {0}", ficha.Id);
                    lancamento.IdAnoAgricola = ficha.IdAnoAgricola;
                    lancamento.IdEmpresa = aplicacao.IdEmpresa;
                    lancamento.IdOrigem = ficha.Id;
                    lancamento.NumeroDocumento = String.Format("Ficha {0}", ficha.Id);
                    lancamento.Origem = "FichaDeAplicacaoDeInsumos";
                    // Starts at zero and is increased by each application below, so the header
                    // value equals the sum of that company's applications.
                    lancamento.Valor = 0;
                }
                // Looks for an existing credit leg on this stock account. The ValorCredito != null
                // test keeps debit legs on the same account from being reused as the accumulator.
                var totalDebitadoEstoque = lancamento.Partidas.Where(p => p.IdContaContabil == aplicacao.IdContaContabilEstoque
                                                                && p.ValorCredito != null)
                                                              .FirstOrDefault();
                if (totalDebitadoEstoque == null)
                {
                    totalDebitadoEstoque = new LancamentoContabilBO.Partida();
                    totalDebitadoEstoque.IdContaContabil = aplicacao.IdContaContabilEstoque;
                    // Initialised to 0 rather than left null, so the += below adds to a number.
                    totalDebitadoEstoque.ValorCredito = 0;
                    lancamento.Partidas.Add(totalDebitadoEstoque);
                }
                totalDebitadoEstoque.ValorCredito += aplicacao.Valor;

                // Valor is updated before the cost-account check. On a failing application the
                // exception aborts the whole method and nothing is returned.
                lancamento.Valor += aplicacao.Valor;

                // The debit needs a cost account from the stock group, so a missing one stops the
                // operation with an explanatory message.
                if (aplicacao.IdContaContabilCusto == null)
                    throw new Exception("Para realizar esta operação é necessário definir a conta de custos no cadastro do grupo de estoque");

                var partida = new LancamentoContabilBO.Partida();
                partida.IdCentroDeCustos = aplicacao.IdCentroDeCusto;
                partida.IdUnidadeDeNegocios = aplicacao.IdUnidadeDeNegocio;
                partida.IdContaContabil = aplicacao.IdContaContabilCusto.Value;
                // The debit leg also records the applied quantity together with the cost centre
                // and business unit.
                partida.Quantidade = aplicacao.QuantidadeTotal;
                partida.ValorDebito = aplicacao.Valor;
                lancamento.Partidas.Add(partida);
            }

            // The order of the returned entries follows the dictionary's enumeration, not the
            // order of the sheet.
            return lancamentoPorEmpresa.Values.ToList();
        }
        /// <summary>
        /// Entry for a Romaneio that brings harvested product into stock. It credits the crop's
        /// in-formation account and debits the stock group's account, both for entrada.Valor. The
        /// company comes from the Lavoura, and the date is the departure date with the time part
        /// dropped.
        /// </summary>
        public LancamentoContabilBO Cria(Romaneio romaneio, MovimentoDeEstoqueBO entrada, GrupoDeEstoqueBO grupo, Lavoura lavoura, Cultura cultura)
        {
            LancamentoContabilBO lancamento = new LancamentoContabilBO();

            lancamento.DataReferencia = romaneio.DataDaSaida.Date;
            lancamento.Historico = entrada.Historico;
            lancamento.NumeroDocumento = String.Format("ORIGEM: NF {0}, DESTINO: NF {1}", romaneio.NumeroNotaFiscalOrigem, romaneio.NumeroNotaFiscalDestino);
            lancamento.IsPrevisao = false;
            lancamento.IdAnoAgricola = romaneio.IdAnoAgricola;
            lancamento.IdEmpresa = lavoura.IdEmpresa;
            lancamento.IdOrigem = romaneio.Id;
            lancamento.Origem = "Romaneio";
            lancamento.Valor = entrada.Valor;
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
            // The leg is added to the list first and filled afterwards. This works because the
            // list keeps the same object reference.
            lancamento.Partidas.Add(partida);
            partida.IdCentroDeCustos = null;
            partida.IdUnidadeDeNegocios = null;
            partida.IdClienteFornecedor = 0;
            // IdContaCulturasEmFormacao is nullable. .Value throws if the crop has no such account
            // configured.
            partida.IdContaContabil = cultura.IdContaCulturasEmFormacao.Value;
            partida.ValorCredito = entrada.Valor;

            partida = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(partida);
            partida.IdCentroDeCustos = null;
            partida.IdUnidadeDeNegocios = null;
            partida.IdClienteFornecedor = 0;
            // The debit lands on the stock group's account with no cost centre or business unit.
            partida.IdContaContabil = grupo.IdContaContabil;
            partida.ValorDebito = entrada.Valor;

            return lancamento;
        }

        /// <summary>
        /// Entry for a Romaneio moving stock between storage locations, marked
        /// IsTransferenciaDeSaldo. It credits and debits saida.Valor on the same stock-group
        /// account, so the account balance is unchanged. The company is taken from the storage
        /// location.
        /// </summary>
        public LancamentoContabilBO Cria(Romaneio romaneio, MovimentoDeEstoqueBO saida, MovimentoDeEstoqueBO entrada, ItemDeEstoqueBO item, GrupoDeEstoqueBO grupo, LocalDeArmazenagemBO localDeArmazenagem)
        {
            LancamentoContabilBO lancamento = new LancamentoContabilBO();

            lancamento.DataReferencia = romaneio.DataDaSaida.Date;
            lancamento.Historico = saida.Historico;
            lancamento.NumeroDocumento = String.Format("ORIGEM: NF {0}, DESTINO: NF {1}", romaneio.NumeroNotaFiscalOrigem, romaneio.NumeroNotaFiscalDestino);
            lancamento.IsPrevisao = false;
            // This is the only Romaneio builder here that sets this flag.
            lancamento.IsTransferenciaDeSaldo = true;
            lancamento.IdAnoAgricola = romaneio.IdAnoAgricola;
            lancamento.IdEmpresa = localDeArmazenagem.IdEmpresa;
            lancamento.IdOrigem = romaneio.Id;
            lancamento.Origem = "Romaneio";
            lancamento.Valor = saida.Valor;
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(partida);
            partida.IdCentroDeCustos = null;
            partida.IdUnidadeDeNegocios = null;
            partida.IdClienteFornecedor = 0;
            partida.IdContaContabil = grupo.IdContaContabil;
            // The credit and the debit below share the account id and amount, and differ only in
            // side.
            partida.ValorCredito = saida.Valor;

            partida = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(partida);
            partida.IdCentroDeCustos = null;
            partida.IdUnidadeDeNegocios = null;
            partida.IdClienteFornecedor = 0;
            partida.IdContaContabil = grupo.IdContaContabil;
            partida.ValorDebito = saida.Valor;

            return lancamento;
        }

        /// <summary>
        /// Entry for a Romaneio that sends product out of stock as cost of goods. It credits the
        /// stock group's account and debits the crop's CMV account for saida.Valor.
        /// </summary>
        public LancamentoContabilBO Cria(Romaneio romaneio, MovimentoDeEstoqueBO saida, GrupoDeEstoqueBO grupo, LocalDeArmazenagemBO localDeArmazenagem, Cultura cultura)
        {
            LancamentoContabilBO lancamento = new LancamentoContabilBO();

            lancamento.DataReferencia = romaneio.DataDaSaida.Date;
            lancamento.Historico = saida.Historico;
            lancamento.NumeroDocumento = String.Format("ORIGEM: NF {0}, DESTINO: NF {1}", romaneio.NumeroNotaFiscalOrigem, romaneio.NumeroNotaFiscalDestino);
            lancamento.IsPrevisao = false;
            lancamento.IdAnoAgricola = romaneio.IdAnoAgricola;
            lancamento.IdEmpresa = localDeArmazenagem.IdEmpresa;
            lancamento.IdOrigem = romaneio.Id;
            lancamento.Origem = "Romaneio";
            lancamento.Valor = saida.Valor;
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(partida);
            partida.IdCentroDeCustos = null;
            partida.IdUnidadeDeNegocios = null;
            partida.IdClienteFornecedor = 0;
            partida.IdContaContabil = grupo.IdContaContabil;
            // The stock leg has no cost centre or business unit.
            partida.ValorCredito = saida.Valor;

            partida = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(partida);
            partida.IdCentroDeCustos = null;
            // Only the CMV debit is tagged with the storage location's business unit.
            partida.IdUnidadeDeNegocios = localDeArmazenagem.IdUnidadeDeNegocio;
            partida.IdClienteFornecedor = 0;
            // IdContaCmv is nullable. .Value throws if the crop has no CMV account configured.
            partida.IdContaContabil = cultura.IdContaCmv.Value;
            partida.ValorDebito = saida.Valor;

            return lancamento;
        }
    }
}
