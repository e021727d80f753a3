/*
 * Turns a purchase invoice (NotaFiscalDeCompraBO) into a double-entry accounting entry
 * (LancamentoContabilBO). CriaLancamento fills the entry header from the invoice and then appends
 * partidas: first every debit, then every credit. Each group is chosen by which item collections
 * are non-empty and by the invoice's TipoDeEntrada. The private helpers each build one kind of
 * partida, resolving accounts, cost centres, units and stock groups through the injected
 * repository. The ICMS, IPI and retention-as-discount credit helpers read debits already present
 * in the entry, so the debit steps must run before them. The bonus and discount helpers also write
 * an account code back into system parameters.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;
using Domain.interfaces;
using Domain.vo;

namespace Domain.factory
{
    /// <summary>
    /// Holds no state beyond the repository, so one instance can build entries for any number of
    /// invoices.
    /// </summary>
    internal class LancamentoContabilDeNotaFiscalDeCompraFactory
    {
        /// <summary>
        /// Every account, cost centre, unit, stock item and parameter lookup in this class goes
        /// through this repository.
        /// </summary>
        private readonly IRepositorio repositorio;
        public LancamentoContabilDeNotaFiscalDeCompraFactory(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        /// <summary>
        /// Order matters. All debit partidas are added before any credit, because the ICMS, IPI and
        /// retention-as-discount credit steps search lancamento.Debitos for partidas created
        /// earlier. The returned entry's Valor is computed last, from the debits alone.
        /// </summary>
        public LancamentoContabilBO CriaLancamento(NotaFiscalDeCompraBO nota, int idUsuario)
        {
            // Runs before any partida is built, so it comes before every cost-centre lookup made
            // by the helpers below.
            repositorio.CentrosDeCustos.CriaPool(nota);
            var lancamento = new LancamentoContabilBO();
            lancamento.DataReferencia = nota.DataDeEntrada;
            // The invoice number uses the current culture's group separator, so 12345 becomes
            // "12.345" under pt-BR. A null Observacao is rendered as empty text, which leaves a
            // trailing space.
            lancamento.Historico = string.Format(
                "NOTA FISCAL {0} DE {1} {2}",
                nota.NumeroNotaFiscal.ToString("#,##0"),
                nota.Fornecedor.Nome,
                nota.Observacao);
            lancamento.IdAnoAgricola = nota.IdAnoAgricola;
            // IdEmpresa is nullable and read with .Value, so an invoice without a company makes
            // this line throw InvalidOperationException.
            lancamento.IdEmpresa = nota.IdEmpresa.Value;
            lancamento.IdOrigem = nota.Id;
            lancamento.NumeroDocumento = nota.NumeroNotaFiscal.ToString("#,##0");
            // Origem and IdOrigem together point the entry back to the invoice it came from.
            lancamento.Origem = "NotaFiscalDeFornecedor";
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            if (nota.ItensClassificadosPeloUsuario.Any())
            {
                lancamento.AdicionaPartidas(criaDebitosClassificadosPeloUsuario(nota));
            }

            if (nota.ItensAEstocar.Any())
            {
                lancamento.AdicionaPartidas(criaDebitosDeComprasParaEstoque(nota));
            }

            // These type checks compare TipoDeEntrada against different values, each adding its
            // own debit. Types with no branch here get no type-specific debit.
            if (nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis)
            {
                lancamento.Partidas.Add(criaDebitoDeDespesaReembolsavelPorNotaDeDebito(nota));
            }

            if (nota.TipoDeEntrada == TipoDeEntradaVO.CompraGestaoDeFrotas)
            {
                lancamento.Partidas.Add(criaDebitoDeCompraParaGestaoDeFrota(nota));
            }

            if (nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
            {
                lancamento.Partidas.Add(criaDebitoDeDespesaReembolsavelParaGestaoDeFrota(nota));
            }

            if (nota.TipoDeEntrada == TipoDeEntradaVO.DespesasNaoReembolsaveisGestaoDeFrotas)
            {
                lancamento.Partidas.Add(criaDebitoDeDespesaNaoReembolsavelParaGestaoDeFrota(nota));
            }

            if (nota.TipoDeEntrada == TipoDeEntradaVO.FaturamentoAntecipado)
            {
                lancamento.Partidas.Add(criaDebitoDeFaturamentoAntecipado(nota));
            }

            // The ICMS debit here is matched by ICMS credits added further down, which move the
            // same tax off the item's own debit accounts.
            if (nota.ItensComICMSARecuperar.Any())
            {
                lancamento.AdicionaPartidas(criaDebitosDeICMSARecuperar(nota));
            }

            if (nota.ItensComIPIARecuperar.Any())
            {
                lancamento.AdicionaPartidas(criaDebitosDeIPIARecuperar(nota));
            }

            // For these four types, the supplier's account is credited with the invoice's net
            // value. RecebimentoDeCompraJaFaturada instead credits the advance-billing account
            // that FaturamentoAntecipado debits. The fleet types credit through
            // criaCreditoAoFornecedorDeGestaoDeFrota.
            if (nota.TipoDeEntrada == TipoDeEntradaVO.Compra ||
                nota.TipoDeEntrada == TipoDeEntradaVO.FaturamentoAntecipado ||
                nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis ||
                nota.TipoDeEntrada == TipoDeEntradaVO.OutrasEntradas)
            {
                lancamento.Partidas.Add(criaCreditoAoFornecedor(nota));
            }

            if (nota.TipoDeEntrada == TipoDeEntradaVO.RecebimentoDeCompraJaFaturada)
            {
                lancamento.Partidas.Add(criaCreditoDeCompraJaFaturada(nota));
            }

            if (nota.TipoDeEntrada == TipoDeEntradaVO.CompraGestaoDeFrotas ||
                nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas ||
                nota.TipoDeEntrada == TipoDeEntradaVO.DespesasNaoReembolsaveisGestaoDeFrotas)
            {
                lancamento.Partidas.Add(criaCreditoAoFornecedorDeGestaoDeFrota(nota));
            }

            if (nota.TipoDeEntrada == TipoDeEntradaVO.Bonificacao)
            {
                lancamento.AdicionaPartidas(criaCreditosDeReceitasComBonificacao(nota));
            }

            // Only a positive ValorDoDesconto triggers the discount credits. Zero or negative
            // values add nothing.
            if (nota.ValorDoDesconto > 0)
            {
                lancamento.AdicionaPartidas(criaCreditosDeDescontosRecebidos(nota));
            }

            // The rebate credit needs a positive discount total, a purchase-order link and a
            // DORNEVO client link. Without a configured rebate account, it is silently left out.
            if (nota.ValorTotalDosDescontos > 0 &&
                nota.PossuiVinculoComOrdemDeCompra &&
                nota.PossuiVinculoComClienteDORNEVO)
            {
                if (nota.RegraDeContabilizacaoDORNEVO.IdContaCreditoRebates.HasValue)
                {
                    lancamento.Partidas.Add(criaCreditoDeReceitaComRebateDeGestaoDeFrota(nota));
                }
            }

            // The helper adds its partidas to lancamento.Partidas itself, so its returned list is
            // not passed to AdicionaPartidas here.
            if (nota.ItensComICMSARecuperar.Any())
            {
                criaCreditosDeICMSARecuperar(nota, lancamento);
            }

            if (nota.ItensComIPIARecuperar.Any())
            {
                criaCreditosDeIPIARecuperar(nota, lancamento);
            }

            // Retentions are credited to tax-payable accounts for every type except reimbursable
            // fleet expenses. For that type, the next block credits them as discounts instead.
            if (nota.Retencoes.Itens.Any() &&
                nota.TipoDeEntrada != TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
            {
                lancamento.AdicionaPartidas(criaCreditosDeRetencoes(nota));
            }

            if (nota.Retencoes.Itens.Any() &&
                nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
            {
                // Uses the first debit already in the entry. For this type that is an item debit
                // if any exist, or else the fleet debit added earlier.
                lancamento.AdicionaPartidas(criaCreditosDeRetencoesConsideradasComoDescontos(nota, lancamento));
            }

            // The total is the sum of the debit values only. Nothing here checks that the credits
            // add up to it.
            lancamento.Valor = lancamento.Debitos.Sum(l => l.ValorDebito.Value);

            return lancamento;
        }

        /// <summary>
        /// Builds one debit per classification split (rateio) that has an account. Every split of
        /// the same item shares one history and is linked to the item through IdVinculo, which the
        /// ICMS and IPI credit steps later use to find these debits.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaDebitosClassificadosPeloUsuario(NotaFiscalDeCompraBO nota)
        {
            var lista = new List<LancamentoContabilBO.Partida>();
            foreach (var itemDeNota in nota.ItensClassificadosPeloUsuario)
            {
                var unidade = itemDeNota.IdUnidade == null ? null : repositorio.UnidadesDeMedida.ConsultaUnidade(itemDeNota.IdUnidade.Value);
                // A quantity of 1500.5 formats as "1.500,5" under pt-BR. With unit "KG" and
                // specifications "adubo", the history becomes "1.500,5 KG DE ADUBO".
                var quantidade = itemDeNota.Quantidade == 0 ? string.Empty : itemDeNota.Quantidade.ToString("#,###.####");
                var nomeUnidade = itemDeNota.Quantidade == 0 || unidade == null ? string.Empty : unidade.Abreviatura;
                var historico = string.Format("{0} {1} DE {2}", quantidade, nomeUnidade, itemDeNota.Especificacoes);
                // When the quantity is zero, the quantity and unit are empty, and Trim leaves just
                // "DE ...". Newlines are replaced so the history stays on one line.
                historico = historico.Trim().ToUpper().Replace("\n", " ");

                foreach (var rateio in itemDeNota.ClassificacaoContabil.Itens)
                {

                    // A split without an account is skipped, so its share of the item is not
                    // debited anywhere.
                    if (!rateio.IdContaContabil.HasValue) continue;

                    var centro = rateio.IdCentroDeCustos == null ? null : repositorio.CentrosDeCustos.ConsultaCentro(rateio.IdCentroDeCustos.Value);

                    var partida = new LancamentoContabilBO.Partida();
                    partida.IdContaContabil = rateio.IdContaContabil.Value;
                    partida.IdCentroDeCustos = rateio.IdCentroDeCustos;
                    // If the split has a cost centre, that centre's unit wins over the split's own
                    // business unit.
                    partida.IdUnidadeDeNegocios = centro == null ? rateio.IdUnidadeDeNegocio : centro.IdUnidade;
                    partida.IdClienteFornecedor = rateio.IdClienteFornecedor;
                    partida.ValorDebito = rateio.Valor;
                    partida.TipoDeVinculo = "Item NF Fornecedor";
                    partida.IdVinculo = itemDeNota.Id;
                    partida.Historico = historico.Truncate(100);
                    lista.Add(partida);
                }
            }
            return lista;
        }
        /// <summary>
        /// Builds one debit per stock item at the item's ValorLiquido. The debit goes to the
        /// account of the stock group of the registered stock item, with no cost centre or business
        /// unit. Processing stops with an exception if the invoice item has no stock item id or the
        /// id is not found.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaDebitosDeComprasParaEstoque(NotaFiscalDeCompraBO nota)
        {
            var lista = new List<LancamentoContabilBO.Partida>();
            foreach (var itemDeNota in nota.ItensAEstocar)
            {
                if (!itemDeNota.IdItem.HasValue)
                {
                    throw new Exception(string.Format("Item de estoque não informado para {0}",itemDeNota.Especificacoes));
                }
                var item = repositorio.ItensDeEstoque.ConsultaItem(itemDeNota.IdItem.Value);
                if (item == null)
                {
                    throw new Exception(string.Format("Item de estoque não encontrado para {0}",itemDeNota.Especificacoes));
                }
                var grupo = repositorio.GruposDeEstoque.ConsultaGrupo(item.IdGrupo);
                var unidade = itemDeNota.IdUnidade == null ? null : repositorio.UnidadesDeMedida.ConsultaUnidade(itemDeNota.IdUnidade.Value);
                var quantidade = itemDeNota.Quantidade == 0 ? string.Empty : itemDeNota.Quantidade.ToString("#,###.####");
                var nomeUnidade = itemDeNota.Quantidade == 0 || unidade == null ? string.Empty : unidade.Abreviatura;
                var historico = string.Format("{0} {1} DE {2}", quantidade, nomeUnidade, itemDeNota.Especificacoes);
                historico = historico.Trim().ToUpper().Replace("\n", " ");

                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = grupo.IdContaContabil;
                partida.ValorDebito = itemDeNota.ValorLiquido;
                partida.TipoDeVinculo = "Item NF Fornecedor";
                partida.IdVinculo = itemDeNota.Id;
                partida.Historico = historico.Truncate(100);
                lista.Add(partida);
            }
            return lista;
        }
        /// <summary>
        /// The advance-billing debit totals ValorLiquido minus ValorNaoReembolsavel per item. Items
        /// of 100 (20 non-reimbursable) and 50 (0) give 80 + 50 = 130.
        /// criaCreditoDeCompraJaFaturada credits the same account using the same formula.
        /// </summary>
        private LancamentoContabilBO.Partida criaDebitoDeFaturamentoAntecipado(NotaFiscalDeCompraBO nota)
        {
            var contaFaturamentoAntecipado = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_FATURAMENTO_ANTECIPADO");
            if (contaFaturamentoAntecipado == null)
            {
                throw new Exception("Conta contábil de faturamento antecipado não encontrada!");
            }

            return new LancamentoContabilBO.Partida()
            {
                IdContaContabil = contaFaturamentoAntecipado.Id,
                IdClienteFornecedor = nota.IdFornecedor,
                ValorDebito = nota.Itens.Sum(item => item.ValorLiquido - item.ValorNaoReembolsavel)
            };
        }
        /// <summary>
        /// Uses the same per-item formula as the advance-billing debit, but with no supplier link
        /// and with a fixed history. It throws if the parameter is not configured.
        /// </summary>
        private LancamentoContabilBO.Partida criaDebitoDeDespesaReembolsavelPorNotaDeDebito(NotaFiscalDeCompraBO nota)
        {
            var contaDespesaReembolsavel = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");
            if (contaDespesaReembolsavel == null)
            {
                throw new Exception("Conta de despesas a reembolsar não parametrizada!");
            }

            return new LancamentoContabilBO.Partida()
            {
                IdContaContabil = contaDespesaReembolsavel.Id,
                ValorDebito = nota.Itens.Sum(item => item.ValorLiquido - item.ValorNaoReembolsavel),
                Historico = "DESPESA A REEMBOLSAR"
            };
        }
        /// <summary>
        /// Debits the gross purchase: ValorLiquido plus ValorDesconto per item, so a net value of
        /// 90 with a discount of 10 debits 100.
        /// </summary>
        private LancamentoContabilBO.Partida criaDebitoDeCompraParaGestaoDeFrota(NotaFiscalDeCompraBO nota)
        {
            // The DORNEVO rule must supply a debit account, or the entry is aborted.
            if (!nota.RegraDeContabilizacaoDORNEVO.IdContaDebito.HasValue)
            {
                throw new Exception("Conta de débito não parametrizada!");
            }
            // The account's own flags decide whether the rule's cost centre and business unit are
            // copied onto the partida.
            var conta = repositorio.ContasContabeis.ConsultaConta(nota.RegraDeContabilizacaoDORNEVO.IdContaDebito.Value);

            var partida = new LancamentoContabilBO.Partida();
            partida.IdContaContabil = nota.RegraDeContabilizacaoDORNEVO.IdContaDebito.Value;
            partida.IdCentroDeCustos = conta.ExigeCentroDeCustos ? nota.RegraDeContabilizacaoDORNEVO.IdCentroDeCustos : null;
            partida.IdUnidadeDeNegocios = conta.ExigeUnidadeDeNegocios ? nota.RegraDeContabilizacaoDORNEVO.IdUnidadeDeNegocio : null;
            partida.ValorDebito = nota.Itens.Sum(item => item.ValorLiquido + item.ValorDesconto);
            return partida;
        }
        /// <summary>
        /// Debits the discounts back in but leaves out the non-reimbursable part. A net value of
        /// 90, a discount of 10 and a non-reimbursable amount of 30 give 70.
        /// </summary>
        private LancamentoContabilBO.Partida criaDebitoDeDespesaReembolsavelParaGestaoDeFrota(NotaFiscalDeCompraBO nota)
        {
            if (!nota.RegraDeContabilizacaoDORNEVO.IdContaDebito.HasValue)
            {
                throw new Exception("Conta de débito não parametrizada!");
            }
            var conta = repositorio.ContasContabeis.ConsultaConta(nota.RegraDeContabilizacaoDORNEVO.IdContaDebito.Value);

            var partida = new LancamentoContabilBO.Partida();
            partida.IdContaContabil = nota.RegraDeContabilizacaoDORNEVO.IdContaDebito.Value;
            partida.IdCentroDeCustos = conta.ExigeCentroDeCustos ? nota.RegraDeContabilizacaoDORNEVO.IdCentroDeCustos : null;
            partida.IdUnidadeDeNegocios = conta.ExigeUnidadeDeNegocios ? nota.RegraDeContabilizacaoDORNEVO.IdUnidadeDeNegocio : null;
            partida.ValorDebito = nota.Itens.Sum(item => item.ValorLiquido + item.ValorDesconto - item.ValorNaoReembolsavel);
            return partida;
        }
        /// <summary>
        /// Debits the full net value of every item to the configured loss account. The cost centre
        /// is kept only if that account requires one. The business unit comes from the configured
        /// cost centre whenever one is set, not from the rule's unit.
        /// </summary>
        private LancamentoContabilBO.Partida criaDebitoDeDespesaNaoReembolsavelParaGestaoDeFrota(NotaFiscalDeCompraBO nota)
        {
            if (!nota.RegraDeContabilizacaoDORNEVO.IdContaDebitoValorNaoReembolsavel.HasValue)
            {
                throw new Exception("Conta para débito do prejuízo não parametrizada!");
            }
            var contaDebitoPrejuizo = repositorio.ContasContabeis.ConsultaConta(nota.RegraDeContabilizacaoDORNEVO.IdContaDebitoValorNaoReembolsavel.Value);
            if (contaDebitoPrejuizo == null)
            {
                throw new Exception("Conta para débito do prejuízo não encontrada!");
            }
            var centroDebitoPrejuizo = nota.RegraDeContabilizacaoDORNEVO.IdCentroDeCustoValorNaoReembolsavel.HasValue ?
                repositorio.CentrosDeCustos.ConsultaCentro(nota.RegraDeContabilizacaoDORNEVO.IdCentroDeCustoValorNaoReembolsavel.Value) :
                null;

            var partida = new LancamentoContabilBO.Partida();
            partida.IdContaContabil = nota.RegraDeContabilizacaoDORNEVO.IdContaDebitoValorNaoReembolsavel.Value;
            partida.IdCentroDeCustos = contaDebitoPrejuizo.ExigeCentroDeCustos ? nota.RegraDeContabilizacaoDORNEVO.IdCentroDeCustoValorNaoReembolsavel : null;
            partida.IdUnidadeDeNegocios = centroDebitoPrejuizo == null ? null as int? : centroDebitoPrejuizo.IdUnidade;
            partida.ValorDebito = nota.Itens.Sum(item => item.ValorLiquido);
            partida.Historico = "DESPESA NÃO REEMBOLSÁVEL PELO CLIENTE";
            return partida;
        }
        /// <summary>
        /// Builds one debit per item for ICMS plus ICMS-ST. If the ICMS-recoverable account
        /// parameter is missing, it returns an empty list instead of throwing.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaDebitosDeICMSARecuperar(NotaFiscalDeCompraBO nota)
        {
            var lista = new List<LancamentoContabilBO.Partida>();
            var conta = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");
            if (conta == null)
            {
                return lista;
            }

            foreach (var itemDeNota in nota.ItensComICMSARecuperar)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = conta.Id;
                partida.ValorDebito = itemDeNota.ValorIcms + itemDeNota.ValorIcmsSt;
                partida.Historico = "ICMS a recuperar".Truncate(100);
                lista.Add(partida);
            }
            return lista;
        }
        /// <summary>
        /// Builds one debit per item for its IPI. Like the ICMS version, it returns an empty list
        /// when the parameter account is missing.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaDebitosDeIPIARecuperar(NotaFiscalDeCompraBO nota)
        {
            var lista = new List<LancamentoContabilBO.Partida>();
            var conta = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");
            if (conta == null)
            {
                return lista;
            }
            foreach (var itemDeNota in nota.ItensComIPIARecuperar)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = conta.Id;
                partida.ValorDebito = itemDeNota.ValorIpi;
                partida.Historico = "IPI a recuperar".Truncate(100);
                lista.Add(partida);
            }
            return lista;
        }
        /// <summary>
        /// Credits the whole invoice net value to the supplier's own account. A supplier without
        /// IdContaFornecedor makes .Value throw.
        /// </summary>
        private LancamentoContabilBO.Partida criaCreditoAoFornecedor(NotaFiscalDeCompraBO nota)
        {
            return new LancamentoContabilBO.Partida()
            {
                IdContaContabil = nota.Fornecedor.IdContaFornecedor.Value,
                IdClienteFornecedor = nota.IdFornecedor,
                ValorCredito = nota.ValorLiquido
            };
        }
        /// <summary>
        /// Prefers the DORNEVO rule's supplier account and falls back to the supplier's own account
        /// when the rule has none.
        /// </summary>
        private LancamentoContabilBO.Partida criaCreditoAoFornecedorDeGestaoDeFrota(NotaFiscalDeCompraBO nota)
        {
            return new LancamentoContabilBO.Partida()
            {
                IdContaContabil = nota.RegraDeContabilizacaoDORNEVO.IdContaCreditoFornecedores.HasValue ? nota.RegraDeContabilizacaoDORNEVO.IdContaCreditoFornecedores.Value : nota.Fornecedor.IdContaFornecedor.Value,
                IdClienteFornecedor = nota.IdFornecedor,
                ValorCredito = nota.ValorLiquido
            };
        }
        /// <summary>
        /// Reverses the advance-billing debit made when the purchase was billed, using the same
        /// ValorLiquido minus ValorNaoReembolsavel total per item.
        /// </summary>
        private LancamentoContabilBO.Partida criaCreditoDeCompraJaFaturada(NotaFiscalDeCompraBO nota)
        {
            var contaFaturamentoAntecipado = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_FATURAMENTO_ANTECIPADO");
            if (contaFaturamentoAntecipado == null)
            {
                throw new Exception("Conta contábil de faturamento antecipado não encontrada!");
            }

            return new LancamentoContabilBO.Partida()
            {
                IdContaContabil = contaFaturamentoAntecipado.Id,
                IdClienteFornecedor = nota.IdFornecedor,
                ValorCredito = nota.Itens.Sum(item => item.ValorLiquido - item.ValorNaoReembolsavel)
            };
        }
        /// <summary>
        /// Adds one credit per item of the credit classification. It throws when that
        /// classification is null. If the classification has no items, First throws
        /// InvalidOperationException. As a side effect, the first item's account code is written to
        /// the bonus-received system parameter.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaCreditosDeReceitasComBonificacao(NotaFiscalDeCompraBO nota)
        {
            var lista = new List<LancamentoContabilBO.Partida>();

            if (nota.ClassificacaoContabilDoCredito == null)
            {
                throw new Exception("Classificação contábil do crédito de receita com bonificação não informada!");
            }

            foreach (var item in nota.ClassificacaoContabilDoCredito.Itens)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = item.IdContaContabil.Value;
                partida.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
                partida.IdCentroDeCustos = item.IdCentroDeCustos;
                partida.ValorCredito = item.Valor;
                lista.Add(partida);
            }

            var contaContabil = repositorio.ContasContabeis.ConsultaConta(nota.ClassificacaoContabilDoCredito.Itens.First().IdContaContabil.Value);
            repositorio.ParametrosDeSistema.AtualizaParametro("CONTA_CONTABIL_BONIFICACOES_RECEBIDAS", contaContabil.CodigoReduzido, false);
            return lista;
        }
        /// <summary>
        /// Mirrors the bonus helper, using the discount classification and the discounts-obtained
        /// parameter. An empty classification makes First throw.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaCreditosDeDescontosRecebidos(NotaFiscalDeCompraBO nota)
        {
            var lista = new List<LancamentoContabilBO.Partida>();

            if (nota.ClassificacaoContabilDoDesconto == null)
            {
                throw new Exception("Classificação contábil do desconto não informada!");
            }

            foreach (var item in nota.ClassificacaoContabilDoDesconto.Itens)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = item.IdContaContabil.Value;
                partida.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
                partida.IdCentroDeCustos = item.IdCentroDeCustos;
                partida.ValorCredito = item.Valor;
                lista.Add(partida);
            }

            var contaContabil = repositorio.ContasContabeis.ConsultaConta(nota.ClassificacaoContabilDoDesconto.Itens.First().IdContaContabil.Value);
            repositorio.ParametrosDeSistema.AtualizaParametro("CONTA_CONTABIL_DESCONTOS_OBTIDOS", contaContabil.CodigoReduzido, false);
            return lista;
        }
        /// <summary>
        /// The caller has already checked IdContaCreditoRebates.HasValue. The full
        /// ValorTotalDosDescontos is credited with the rule's business unit.
        /// </summary>
        private LancamentoContabilBO.Partida criaCreditoDeReceitaComRebateDeGestaoDeFrota(NotaFiscalDeCompraBO nota)
        {
            return new LancamentoContabilBO.Partida()
            {
                IdContaContabil = nota.RegraDeContabilizacaoDORNEVO.IdContaCreditoRebates.Value,
                IdUnidadeDeNegocios = nota.RegraDeContabilizacaoDORNEVO.IdUnidadeDeNegocio,
                ValorCredito = nota.ValorTotalDosDescontos
            };
        }
        /// <summary>
        /// For each item, credits ICMS plus ICMS-ST back to the accounts of the debit linked to
        /// that item. The credit is split in proportion to each rateio's share of the item's
        /// ValorLiquido. With a net value of 1000, splits of 600 and 400, and ICMS of 180, the
        /// credits are 108 and 72.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaCreditosDeICMSARecuperar(NotaFiscalDeCompraBO nota, LancamentoContabilBO lancamento)
        {
            List<LancamentoContabilBO.Partida> retorno = new List<LancamentoContabilBO.Partida>();
            foreach (var itemDeNota in nota.ItensComICMSARecuperar)
            {
                var partidasDoItem = new List<LancamentoContabilBO.Partida>();
                foreach (var rateio in itemDeNota.ClassificacaoContabil.Itens)
                {
                    // The lookup does not depend on the rateio, so every split of an item credits
                    // the account, centre and unit of the item's first linked debit. Items with no
                    // linked debit get no credit.
                    var partidaDebito = lancamento.Debitos.FirstOrDefault(p => p.IdVinculo == itemDeNota.Id);
                    if (partidaDebito != null)
                    {
                        var partida = new LancamentoContabilBO.Partida();
                        partida.IdContaContabil = partidaDebito.IdContaContabil;
                        partida.IdCentroDeCustos = partidaDebito.IdCentroDeCustos;
                        partida.IdUnidadeDeNegocios = partidaDebito.IdUnidadeDeNegocios;
                        partida.IdClienteFornecedor = partidaDebito.IdClienteFornecedor;
                        // A linked item with a ValorLiquido of zero makes decimal division throw
                        // DivideByZeroException.
                        partida.ValorCredito = decimal.Round(rateio.Valor/itemDeNota.ValorLiquido*(itemDeNota.ValorIcms + itemDeNota.ValorIcmsSt), 2);
                        partida.Historico = "ICMS a recuperar".Truncate(100);
                        lancamento.Partidas.Add(partida);
                        partidasDoItem.Add(partida);
                    }
                }

                // Each share is rounded to two places, so the shares may not add up to the tax.
                // Three equal splits of 100 give 33.33 each, totalling 99.99. AjustaCreditos
                // receives the item's credits together with the exact total.
                lancamento.AjustaCreditos(partidasDoItem, itemDeNota.ValorIcms + itemDeNota.ValorIcmsSt);
                retorno.AddRange(partidasDoItem);
            }
            return retorno;
        }
        /// <summary>
        /// Does the same as the ICMS version but uses ValorIpi. The same single linked debit is
        /// used for every split, and the same zero-net-value division applies.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaCreditosDeIPIARecuperar(NotaFiscalDeCompraBO nota, LancamentoContabilBO lancamento)
        {
            List<LancamentoContabilBO.Partida> retorno = new List<LancamentoContabilBO.Partida>();
            foreach (var itemDeNota in nota.ItensComIPIARecuperar)
            {
                var partidasDoItem = new List<LancamentoContabilBO.Partida>();
                foreach (var rateio in itemDeNota.ClassificacaoContabil.Itens)
                {
                    var partidaDebito = lancamento.Debitos.FirstOrDefault(p => p.IdVinculo == itemDeNota.Id);
                    if (partidaDebito != null)
                    {
                        var partida = new LancamentoContabilBO.Partida();
                        partida.IdContaContabil = partidaDebito.IdContaContabil;
                        partida.IdClienteFornecedor = partidaDebito.IdClienteFornecedor;
                        partida.IdCentroDeCustos = partidaDebito.IdCentroDeCustos;
                        partida.IdUnidadeDeNegocios = partidaDebito.IdUnidadeDeNegocios;
                        partida.ValorCredito = decimal.Round(rateio.Valor/itemDeNota.ValorLiquido*itemDeNota.ValorIpi, 2);
                        partida.Historico = "IPI a recuperar".Truncate(100);
                        lancamento.Partidas.Add(partida);
                        partidasDoItem.Add(partida);
                    }
                }
                lancamento.AjustaCreditos(partidasDoItem, itemDeNota.ValorIpi);
                retorno.AddRange(partidasDoItem);
            }

            return retorno;
        }
        /// <summary>
        /// The retention parameters are loaded once per invoice. Retentions with a value of zero
        /// are skipped, and so is any retention for which GeraCreditoDeImpostoRetidoARecolher
        /// returns null.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaCreditosDeRetencoes(NotaFiscalDeCompraBO nota)
        {
            var lista = new List<LancamentoContabilBO.Partida>();
            var parametros = repositorio.ParametrosDeSistema.ConsultaParametrosDasRetencoesDeImpostos();
            foreach (var retencao in nota.Retencoes.Itens)
            {
                if (retencao.Valor != 0)
                {
                    var partida = retencao.GeraCreditoDeImpostoRetidoARecolher(parametros);
                    if (partida != null)
                    {
                        lista.Add(partida);
                    }
                }
            }
            return lista;
        }
        /// <summary>
        /// Credits each non-zero retention back to the account, cost centre and business unit of
        /// the entry's first debit, with a history naming the tax. First throws
        /// InvalidOperationException if the entry has no debits.
        /// </summary>
        private List<LancamentoContabilBO.Partida> criaCreditosDeRetencoesConsideradasComoDescontos(NotaFiscalDeCompraBO nota, LancamentoContabilBO lancamento)
        {
            var lista = new List<LancamentoContabilBO.Partida>();
            var contaContabil = lancamento.Debitos.First().IdContaContabil;
            var idCentroDeCustos = lancamento.Debitos.First().IdCentroDeCustos;
            var idUnidadeDeNegocio = lancamento.Debitos.First().IdUnidadeDeNegocios;

            foreach (var retencao in nota.Retencoes.Itens)
            {
                if (retencao.Valor != 0)
                {
                    var partida = new LancamentoContabilBO.Partida();
                    partida.Historico = string.Format("DESCONTO REF. RETENÇÃO DE {0}", retencao.NomeDoImposto).Truncate(100);
                    partida.IdContaContabil = contaContabil;
                    partida.IdUnidadeDeNegocios = idUnidadeDeNegocio;
                    partida.IdCentroDeCustos = idCentroDeCustos;
                    partida.ValorCredito = retencao.Valor;
                    lista.Add(partida);
                }
            }
            return lista;
        }
    }
}
