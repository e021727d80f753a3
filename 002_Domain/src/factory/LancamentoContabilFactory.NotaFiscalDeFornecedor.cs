/*
 * Builds the double-entry accounting record for a supplier invoice, writing the note's header data
 * into the given lancamento and rebuilding its Partidas list. Lines are appended in a fixed order:
 * debits per classification line of each item, debits for stock items, reimbursable-expense and
 * fleet-rule debits, recoverable-tax debits, the supplier credit, discount and rebate credits, tax
 * reversal credits, and retention credits. The reversal credits search the Partidas already added
 * for debits whose IdVinculo is the note item's Id, so the item debits must be posted first. The
 * regra loaded in the fleet branch is read again later for the supplier account and for rebates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.vo;
using Domain.bo;
using Domain.service;
using Domain.interfaces;
using Domain.dto;
using RENRAVO.Infra;
using RENRAVO.Infra.TypeExtension;

namespace Domain.factory
{
    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Replaces lancamento.Partidas with a new list, so any lines the caller added before are
        /// dropped. Missing configuration or links raise a plain Exception with a Portuguese
        /// message, and nothing is rolled back in lancamento.
        /// </summary>
        public void Monta(LancamentoContabilBO lancamento, NotaFiscalDeFornecedorBO nota, IRepositorio repositorio)
        {
            // The supplier is needed only for its own account, which is the supplier credit's
            // fallback when no fleet rule gives a creditor account.
            var fornecedor = repositorio.ClientesFornecedores.ConsultaClienteFornecedor(nota.IdFornecedor);

            // Distinct ids allow one batch query. For example, cost centres 5, 5, null and 7
            // become [5, 7].
            var idsCentroCustos = nota.ItensDaClassificacaoContabil.Where(i => i.IdCentroDeCustos != null).Select(i => i.IdCentroDeCustos.Value).Distinct().ToList();

            // Keyed by Id so the classification loop can look up each cost centre's business unit.
            var centrosDeCustos = repositorio.CentrosDeCustos.ListaCentrosDeCustosBO(idsCentroCustos).ToDictionary(c => c.Id);

            lancamento.DataReferencia = nota.DataDeEntrada;
            // "#,##0" groups thousands by the current culture. For example, note 12345 reads
            // "12.345" under pt-BR and "12,345" under en-US. A null Observacao formats as nothing.
            lancamento.Historico = string.Format("NOTA FISCAL {0} DE {1} {2}", nota.NumeroNotaFiscal.ToString("#,##0"), nota.NomeDoFornecedor, nota.Observacao);
            lancamento.IdAnoAgricola = nota.IdAnoAgricola;
            // IdEmpresa is nullable, and .Value throws when the note has no company.
            lancamento.IdEmpresa = nota.IdEmpresa.Value;
            lancamento.IdOrigem = nota.Id;
            lancamento.NumeroDocumento = nota.NumeroNotaFiscal.ToString("#,##0");
            lancamento.Origem = "NotaFiscalDeFornecedor";
            // A fresh list, so each call starts with no lines.
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            // Only items whose classification has at least one line get classification debits.
            // Items without one can still be debited by the stock loop.
            var itensComClassificacao = nota.Itens.
                Where(i => i.ClassificacaoContabil != null && i.ClassificacaoContabil.Itens != null && i.ClassificacaoContabil.Itens.Any()).
                ToList();

            foreach (NotaFiscalDeFornecedorBO.Item itemNF in itensComClassificacao)
            {
                // The unit is used only for the abbreviation in the line's history text.
                var unidade = itemNF.IdUnidade != null ? repositorio.UnidadesDeMedida.ConsultaUnidade(itemNF.IdUnidade.Value) : null;

                string quantidade = itemNF.Quantidade != 0 ? itemNF.Quantidade.ToString("#,###.####") : string.Empty;
                // The unit abbreviation is left out when the quantity is zero or no unit is found.
                string unidadeDesc = itemNF.Quantidade == 0 || unidade == null ? string.Empty : unidade.Abreviatura;
                var historico = string.Format("{0} {1} DE {2}", quantidade, unidadeDesc, itemNF.Especificacoes);

                // Trim runs before the newline replacement. For example, quantity "10", unit "KG"
                // and spec "Parafuso\nM8" give "10 KG DE PARAFUSO M8". With quantity zero, "  DE
                // X" trims to "DE X".
                historico = historico.Trim().ToUpper().Replace("\n", " ");

                foreach (ClassificacaoContabilBO.Item itemClassificacao in itemNF.ClassificacaoContabil.Itens)
                {
                    // Classification lines without an account produce no debit.
                    if (itemClassificacao.IdContaContabil.HasValue)
                    {
                        var partida = new LancamentoContabilBO.Partida();

                        partida.IdContaContabil = itemClassificacao.IdContaContabil.Value;
                        partida.IdCentroDeCustos = itemClassificacao.IdCentroDeCustos;
                        // The cost centre's own business unit wins when the cost centre was loaded
                        // into the dictionary. Otherwise the classification line's unit is used,
                        // for example when the line has no cost centre or its id was not among
                        // ItensDaClassificacaoContabil.
                        partida.IdUnidadeDeNegocios = itemClassificacao.IdCentroDeCustos != null && centrosDeCustos.ContainsKey(itemClassificacao.IdCentroDeCustos.Value) ? centrosDeCustos[itemClassificacao.IdCentroDeCustos.Value].IdUnidade : itemClassificacao.IdUnidadeDeNegocio;
                        partida.IdClienteFornecedor = itemClassificacao.IdClienteFornecedor;
                        // The debit is the classification line's Valor as entered, not a share of
                        // the item's value.
                        partida.ValorDebito = itemClassificacao.Valor;
                        partida.TipoDeVinculo = "Item NF Fornecedor";
                        // This link lets DebitoDoItem and CreditaDebitoDoItem later find this
                        // debit and copy its account and dimensions for the tax reversals.
                        partida.IdVinculo = itemNF.Id;
                        partida.Historico = historico.Truncate(100);

                        lancamento.Partidas.Add(partida);
                    }
                }
            }

            // The match on "Estoque" is exact and case-sensitive. An item with this destination
            // that also has a classification gets a debit in both loops.
            var itensDeEstoque = from i in nota.Itens where i.Destino == "Estoque" select i;

            foreach (NotaFiscalDeFornecedorBO.Item item in itensDeEstoque)
            {
                // The stock item id is required, because the group, and through it the debit
                // account, comes from the stock item.
                if (!item.IdItem.HasValue)
                    throw new Exception(string.Format("Item de estoque não informado para {0}", item.Especificacoes));

                var itemCorrespondente = repositorio.ItensDeEstoque.ConsultaItem(item.IdItem.Value);

                if (itemCorrespondente == null)
                    throw new Exception(string.Format("Item de estoque não encontrado para {0}", item.Especificacoes));

                // The debit account is the stock group's IdContaContabil.
                var grupo = repositorio.GruposDeEstoque.ConsultaGrupo(itemCorrespondente.IdGrupo);

                var unidade = item.IdUnidade != null ? repositorio.UnidadesDeMedida.ConsultaUnidade(item.IdUnidade.Value) : null;

                string quantidade = item.Quantidade != 0 ? item.Quantidade.ToString("#,###.####") : string.Empty;
                string unidadeDesc = item.Quantidade == 0 || unidade == null ? string.Empty : unidade.Abreviatura;
                var historico = string.Format("{0} {1} DE {2}", quantidade, unidadeDesc, item.Especificacoes);

                historico = historico.Trim().ToUpper().Replace("\n", " ");

                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = grupo.IdContaContabil;
                // The stock debit takes the item's full ValorLiquido and carries no cost centre,
                // business unit or client.
                partida.ValorDebito = item.ValorLiquido;
                partida.TipoDeVinculo = "Item NF Fornecedor";
                partida.IdVinculo = item.Id;
                partida.Historico = historico.Truncate(100);

                lancamento.Partidas.Add(partida);
            }

            
            // For example, items with ValorLiquido 100 and ValorNaoReembolsavel 10, plus 50 and 0,
            // give a debit of 140 to the parametrised account.
            if (nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveis)
            {
                var contaReembolsavel = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");

                if (contaReembolsavel == null)
                    throw new Exception("Conta de despesas a reembolsar não parametrizada!");

                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = contaReembolsavel.Id;
                partida.ValorDebito = nota.Itens.Sum(item => item.ValorLiquido - item.ValorNaoReembolsavel);
                // This debit has no IdVinculo, so the tax reversal lookups never select it.
                partida.Historico = "DESPESA A REEMBOLSAR";

                lancamento.Partidas.Add(partida);
            }


            // regra stays null for entry types outside fleet management. The supplier-credit
            // account then falls back to the supplier's own account, and no rebate credit is
            // posted.
            RegraDeContabilizacaoDeComprasJMKDTO regra = null;

            if (nota.TipoDeEntrada == TipoDeEntradaVO.CompraGestaoDeFrotas || nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
            {
                // All returns true on an empty item list, so a note with no items also fails here.
                if (nota.Itens.All(i => !i.IdCliente.HasValue))
                    throw new Exception("Nota não vinculada ao cliente!");

                // Only the first item that has a client selects the rule. Other items' clients are
                // not read.
                var idCliente = nota.Itens.First(i => i.IdCliente.HasValue).IdCliente;

                regra = repositorio.ParametrosDeIxverencaoDORNEVO.ConsultaRegraDeContabilizacaoDeCompras(idCliente.Value);

                if (regra == null)
                    throw new Exception("Regra de contabilização não encontrada!");
                if (regra.IdContaDebito == null)
                    throw new Exception("Conta de débito não parametrizada!");

                // The account is read only for its flags, which decide whether the rule's cost
                // centre and business unit go on the line.
                var conta = repositorio.ContasContabeis.ConsultaConta(regra.IdContaDebito.Value);

                var partidaDeposito = new LancamentoContabilBO.Partida();
                partidaDeposito.IdContaContabil = regra.IdContaDebito.Value;
                partidaDeposito.IdCentroDeCustos = conta.ExigeCentroDeCustos ? regra.IdCentroDeCustos : null;
                partidaDeposito.IdUnidadeDeNegocios = conta.ExigeUnidadeDeNegocios ? regra.IdUnidadeDeNegocio : null;
                // The discount is added back. For example, ValorLiquido 90, ValorDesconto 10 and
                // ValorNaoReembolsavel 5 give 95.
                partidaDeposito.ValorDebito = nota.Itens.Sum(item => item.ValorLiquido + item.ValorDesconto - item.ValorNaoReembolsavel);
                partidaDeposito.Historico = "DESPESA A REEMBOLSAR";

                lancamento.Partidas.Add(partidaDeposito);

                //Geração de um débito para contabilização do prejuízo no valor da despesa não reembolsável...
                if (nota.ValorNaoReembolsavel > 0)
                {
                    // The loss debit needs its own account in the rule. The rule's cost centre is
                    // optional.
                    if (regra.IdContaDebitoValorNaoReembolsavel == null)
                        throw new Exception("Conta para débito do prejuízo não parametrizada!");

                    var contaDebito = repositorio.ContasContabeis.ConsultaConta(regra.IdContaDebitoValorNaoReembolsavel.Value);

                    if (contaDebito == null)
                        throw new Exception("Conta para débito do prejuízo não encontrada!");


                    // The cost centre is looked up only to take its business unit. That unit is
                    // set even when the account does not require a cost centre and the line's cost
                    // centre is left null.
                    var centroDeCusto = regra.IdCentroDeCustoValorNaoReembolsavel != null ? repositorio.CentrosDeCustos.ConsultaCentro(regra.IdCentroDeCustoValorNaoReembolsavel.Value) : null;
                    var partidaDebitoPrej = new LancamentoContabilBO.Partida();
                    partidaDebitoPrej.IdContaContabil = regra.IdContaDebitoValorNaoReembolsavel.Value;
                    partidaDebitoPrej.IdCentroDeCustos = contaDebito.ExigeCentroDeCustos ? regra.IdCentroDeCustoValorNaoReembolsavel : null;
                    partidaDebitoPrej.IdUnidadeDeNegocios = centroDeCusto != null ? centroDeCusto.IdUnidade : (int?)null;
                    partidaDebitoPrej.ValorDebito = nota.ValorNaoReembolsavel;
                    partidaDebitoPrej.Historico = "PREJUÍZO - VALOR NÃO REEMBOLSÁVEL PELO CLIENTE";

                    lancamento.Partidas.Add(partidaDebitoPrej);
                }
            }

            // One debit per item with nonzero ICMS and the credit flag set. If the parameter
            // CONTA_CONTABIL_ICMS_A_RECUPERAR is not found, the debit is skipped without an error.
            // The parameter is queried once per such item.
            foreach (NotaFiscalDeFornecedorBO.Item itemDeNota in nota.Itens)
            {
                if (itemDeNota.ValorIcms != 0 && itemDeNota.GeraCreditoIcms)
                {
                    var contaIcms = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");

                    if (contaIcms != null)
                    {
                        var partidaIcms = new LancamentoContabilBO.Partida();
                        partidaIcms.IdContaContabil = contaIcms.Id;
                        partidaIcms.ValorDebito = itemDeNota.ValorIcms;
                        partidaIcms.Historico = "ICMS a recuperar".LimitLength(100);
                        lancamento.Partidas.Add(partidaIcms);
                    }
                }
            }

            // ICMS ST debits go to the same parametrised account as ICMS, one line per item.
            foreach (NotaFiscalDeFornecedorBO.Item itemDeNota in nota.Itens)
            {
                if (itemDeNota.ValorIcmsSt != 0 && itemDeNota.GeraCreditoIcmsSt)
                {
                    var contaIcmsSt = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ICMS_A_RECUPERAR");

                    if (contaIcmsSt != null)
                    {
                        var partidaIcms = new LancamentoContabilBO.Partida();
                        partidaIcms.IdContaContabil = contaIcmsSt.Id;
                        partidaIcms.ValorDebito = itemDeNota.ValorIcmsSt;
                        partidaIcms.Historico = "ICMS ST a recuperar".LimitLength(100);
                        lancamento.Partidas.Add(partidaIcms);
                    }
                }
            }

            // Same pattern for IPI, using CONTA_CONTABIL_IPI_A_RECUPERAR. None of these tax debits
            // has an IdVinculo.
            foreach (NotaFiscalDeFornecedorBO.Item itemDeNota in nota.Itens)
            {
                if (itemDeNota.ValorIpi != 0 && itemDeNota.GeraCreditoIpi)
                {
                    var contaIpi = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_IPI_A_RECUPERAR");

                    if (contaIpi != null)
                    {
                        var partidaIpi = new LancamentoContabilBO.Partida();
                        partidaIpi.IdContaContabil = contaIpi.Id;
                        partidaIpi.ValorDebito = itemDeNota.ValorIpi;
                        partidaIpi.Historico = "IPI a recuperar".LimitLength(100);
                        lancamento.Partidas.Add(partidaIpi);
                    }
                }
            }

            var creditoDoFornecedor = new LancamentoContabilBO.Partida();
            // The rule's creditor account wins when set. Otherwise the supplier must exist and
            // have IdContaFornecedor, or .Value throws.
            creditoDoFornecedor.IdContaContabil = regra != null && regra.IdContaCreditoFornecedores != null ? regra.IdContaCreditoFornecedores.Value : fornecedor.IdContaFornecedor.Value;
            creditoDoFornecedor.IdClienteFornecedor = nota.IdFornecedor;
            // The supplier is credited the note's net value, and the line is linked to the
            // supplier through IdClienteFornecedor.
            creditoDoFornecedor.ValorCredito = nota.ValorLiquido;
            lancamento.Partidas.Add(creditoDoFornecedor);

            if (nota.ValorDoDesconto > 0)
            {
                // A positive discount requires a discount classification. Each of its lines must
                // have an account, or .Value throws.
                if(nota.ClassificacaoContabilDoDesconto == null)
                    throw new Exception("Classificação contábil do desconto não informada!");

                foreach (var item in nota.ClassificacaoContabilDoDesconto.Itens)
                {
                    var partidaDoDesconto = new LancamentoContabilBO.Partida();
                    partidaDoDesconto.IdContaContabil = item.IdContaContabil.Value;
                    partidaDoDesconto.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
                    partidaDoDesconto.IdCentroDeCustos = item.IdCentroDeCustos;
                    // Each discount line is credited the classification line's own Valor.
                    partidaDoDesconto.ValorCredito = item.Valor;
                    lancamento.Partidas.Add(partidaDoDesconto);
                }
            }

            // config de rebates nos casos em que tem ordem de compra com cliente DORNEVO
            if (nota.ValorTotalDosDescontos > 0 && nota.PossuiVinculoComOrdemDeCompra && nota.PossuiVinculoComClienteDORNEVO && regra!= null)
            {
                // Rebates are credited only when the rule has a rebate account. Otherwise the
                // condition passes but no line is added, and no error is raised.
                if (regra.IdContaCreditoRebates != null)
                {
                    var partidaRebates = new LancamentoContabilBO.Partida();
                    partidaRebates.IdContaContabil = regra.IdContaCreditoRebates.Value;
                    partidaRebates.IdUnidadeDeNegocios = regra.IdUnidadeDeNegocio;
                    partidaRebates.ValorCredito = nota.ValorTotalDosDescontos;

                    lancamento.Partidas.Add(partidaRebates);
                }
            }

            // These credits move the recoverable ICMS out of the accounts that were debited for
            // the item, so they must run after the item debit loops.
            foreach (NotaFiscalDeFornecedorBO.Item itemDeNota in nota.Itens)
            {
                if (itemDeNota.ValorIcms != 0 && itemDeNota.GeraCreditoIcms)
                {
                    if (itemDeNota.ClassificacaoContabil == null || itemDeNota.ClassificacaoContabil.Itens == null)
                    {
                        // Without a classification, the whole value reverses the item's own debit.
                        CreditaDebitoDoItem(lancamento, itemDeNota, itemDeNota.ValorIcms, "ICMS a recuperar");
                        continue;
                    }

                    // Collects only this item's credits, so the adjustment below sees one item at
                    // a time. A classification with an empty line list passes the null check and
                    // yields an empty list here.
                    var itensCredito = new List<LancamentoContabilBO.Partida>();

                    foreach (var itemClassificacao in itemDeNota.ClassificacaoContabil.Itens)
                    {
                        // This copies the account, cost centre, business unit and client/supplier
                        // from the first debit already posted with this note item's Id as link and
                        // with this classification line's account and cost centre, or else from the
                        // first debit with that link. It depends on the debit loops above having run
                        // first. If the item has no linked debit, no reversal line is created for it.
                        var itemOriginal = DebitoDoItem(lancamento, itemDeNota, itemClassificacao);
                        if (itemOriginal != null)
                        {
                            var novoItem = new LancamentoContabilBO.Partida();
                            novoItem.IdContaContabil = itemOriginal.IdContaContabil;
                            novoItem.IdCentroDeCustos = itemOriginal.IdCentroDeCustos;
                            novoItem.IdUnidadeDeNegocios = itemOriginal.IdUnidadeDeNegocios;
                            novoItem.IdClienteFornecedor = itemOriginal.IdClienteFornecedor;
                            // The item's tax is split in proportion to the classification values.
                            // For example, values 60 and 40 with ValorLiquido 100 and ICMS 18 give
                            // 10.80 and 7.20. decimal.Round uses banker's rounding, and thirds of
                            // 10 (33.33, 33.33 and 33.34 of 100) give 3.33 three times. That sums
                            // to 9.99 against the 10.00 passed to AjustaCreditos.
                            novoItem.ValorCredito = decimal.Round(itemClassificacao.Valor / itemDeNota.ValorLiquido * itemDeNota.ValorIcms, 2);
                            novoItem.Historico = "ICMS a recuperar".Truncate(100);
                            lancamento.Partidas.Add(novoItem);

                            itensCredito.Add(novoItem);
                        }
                    }

                    // Receives the credits just built for the item together with the item's ICMS
                    // total.
                    new LancamentoContabilFacilities().AjustaCreditos(itensCredito, itemDeNota.ValorIcms);
                }
            }

            // Same proportional reversal for ICMS ST, driven by ValorIcmsSt and GeraCreditoIcmsSt.
            foreach (NotaFiscalDeFornecedorBO.Item itemDeNota in nota.Itens)
            {
                if (itemDeNota.ValorIcmsSt != 0 && itemDeNota.GeraCreditoIcmsSt)
                {
                    if (itemDeNota.ClassificacaoContabil == null || itemDeNota.ClassificacaoContabil.Itens == null)
                    {
                        CreditaDebitoDoItem(lancamento, itemDeNota, itemDeNota.ValorIcmsSt, "ICMS ST a recuperar");
                        continue;
                    }

                    var itensCredito = new List<LancamentoContabilBO.Partida>();

                    foreach (var itemClassificacao in itemDeNota.ClassificacaoContabil.Itens)
                    {
                        var itemOriginal = DebitoDoItem(lancamento, itemDeNota, itemClassificacao);
                        if (itemOriginal != null)
                        {
                            var novoItem = new LancamentoContabilBO.Partida();
                            novoItem.IdContaContabil = itemOriginal.IdContaContabil;
                            novoItem.IdCentroDeCustos = itemOriginal.IdCentroDeCustos;
                            novoItem.IdUnidadeDeNegocios = itemOriginal.IdUnidadeDeNegocios;
                            novoItem.IdClienteFornecedor = itemOriginal.IdClienteFornecedor;
                            novoItem.ValorCredito = decimal.Round(itemClassificacao.Valor / itemDeNota.ValorLiquido * itemDeNota.ValorIcmsSt, 2);
                            novoItem.Historico = "ICMS ST a recuperar".Truncate(100);
                            lancamento.Partidas.Add(novoItem);

                            itensCredito.Add(novoItem);
                        }
                    }

                    new LancamentoContabilFacilities().AjustaCreditos(itensCredito, itemDeNota.ValorIcmsSt);
                }
            }

            // Same proportional reversal for IPI, driven by ValorIpi and GeraCreditoIpi.
            foreach (NotaFiscalDeFornecedorBO.Item itemDeNota in nota.Itens)
            {
                if (itemDeNota.ValorIpi != 0 && itemDeNota.GeraCreditoIpi)
                {
                    if (itemDeNota.ClassificacaoContabil == null || itemDeNota.ClassificacaoContabil.Itens == null)
                    {
                        CreditaDebitoDoItem(lancamento, itemDeNota, itemDeNota.ValorIpi, "IPI a recuperar");
                        continue;
                    }

                    var itensCredito = new List<LancamentoContabilBO.Partida>();

                    foreach (var itemClassificacao in itemDeNota.ClassificacaoContabil.Itens)
                    {
                        var itemOriginal = DebitoDoItem(lancamento, itemDeNota, itemClassificacao);
                        if (itemOriginal != null)
                        {
                            var novoItem = new LancamentoContabilBO.Partida();
                            novoItem.IdContaContabil = itemOriginal.IdContaContabil;
                            novoItem.IdCentroDeCustos = itemOriginal.IdCentroDeCustos;
                            novoItem.IdUnidadeDeNegocios = itemOriginal.IdUnidadeDeNegocios;
                            novoItem.IdClienteFornecedor = itemOriginal.IdClienteFornecedor;
                            novoItem.ValorCredito = decimal.Round(itemClassificacao.Valor / itemDeNota.ValorLiquido * itemDeNota.ValorIpi, 2);
                            novoItem.Historico = "IPI a recuperar".Truncate(100);
                            lancamento.Partidas.Add(novoItem);

                            itensCredito.Add(novoItem);
                        }
                    }

                    new LancamentoContabilFacilities().AjustaCreditos(itensCredito, itemDeNota.ValorIpi);
                }
            }

            if (nota.Retencoes.Any())
            {
                // For fleet reimbursable expenses, each retention is credited to the account, cost
                // centre and business unit of the first classification line of the first item.
                // That needs that item to have a classification with a line that has an account.
                if (nota.TipoDeEntrada == TipoDeEntradaVO.DespesasReembolsaveisGestaoDeFrotas)
                {
                    var contaDebito = nota.Itens.First().ClassificacaoContabil.Itens.First().IdContaContabil.Value;
                    var centroCusto = nota.Itens.First().ClassificacaoContabil.Itens.First().IdCentroDeCustos;
                    var unidade = nota.Itens.First().ClassificacaoContabil.Itens.First().IdUnidadeDeNegocio;

                    foreach (var retencao in nota.Retencoes)
                    {
                        // Retentions with a zero value produce no line in either branch.
                        if (retencao.Valor != 0)
                        {
                            var partida = new LancamentoContabilBO.Partida();
                            partida.Historico = string.Format("DESCONTO REF. RETENÇÃO DE {0}", retencao.NomeDoImposto).Truncate(100);
                            partida.IdContaContabil = contaDebito;
                            partida.IdUnidadeDeNegocios = unidade;
                            partida.IdCentroDeCustos = centroCusto;
                            partida.ValorCredito = retencao.Valor;
                            lancamento.Partidas.Add(partida);
                        }
                    }
                }
                else
                {
                    // The system's retention parameters are loaded once and shared across all
                    // retentions of the note.
                    var credores = repositorio.ParametrosDeSistema.ConsultaParametrosDasRetencoesDeImpostos();

                    foreach (var retencao in nota.Retencoes)
                    {
                        if (retencao.Valor != 0)
                        {
                            var partida = geraCreditoDeImpostoRetidoARecolher(retencao, credores);
                            // A retention gets a line only when
                            // geraCreditoDeImpostoRetidoARecolher returns one.
                            if (partida != null)
                            {
                                lancamento.Partidas.Add(partida);
                            }
                        }
                    }
                }
            }

            // The entry's value is the sum of the debits only, and credits are not compared
            // against it. For example, debits of 100, 18 and 5 give a Valor of 123.
            lancamento.Valor = lancamento.Partidas.Where(l => l.ValorDebito.HasValue).Select(l => l.ValorDebito.Value).Sum();
        }

        /// <summary>
        /// The first debit posted with the note item's Id as link and with the classification
        /// line's account and cost centre, or else the first debit with that link; null when the
        /// item has no linked debit.
        /// </summary>
        private static LancamentoContabilBO.Partida DebitoDoItem(LancamentoContabilBO lancamento, NotaFiscalDeFornecedorBO.Item itemDeNota, ClassificacaoContabilBO.Item itemClassificacao)
        {
            // Nullable ints compare by value here, so a debit with no cost centre matches a
            // classification line with no cost centre.
            return lancamento.Partidas.FirstOrDefault(p =>
                    p.ValorDebito != null && p.IdVinculo == itemDeNota.Id &&
                    p.IdContaContabil == itemClassificacao.IdContaContabil && p.IdCentroDeCustos == itemClassificacao.IdCentroDeCustos)
                ?? lancamento.Partidas.FirstOrDefault(p => p.ValorDebito != null && p.IdVinculo == itemDeNota.Id);
        }

        /// <summary>
        /// Used for items with no classification. Such items have no classification debits, so the
        /// only linked debit they can have is the one posted by the stock loop.
        /// </summary>
        private static void CreditaDebitoDoItem(LancamentoContabilBO lancamento, NotaFiscalDeFornecedorBO.Item itemDeNota, decimal valor, string historico)
        {
            var itemOriginal = lancamento.Partidas.FirstOrDefault(p =>
                p.ValorDebito != null && p.IdVinculo == itemDeNota.Id);
            // An item with no linked debit, for example a non-stock item without classification,
            // gets no reversal credit. Its tax debit then stays unbalanced inside this entry.
            if (itemOriginal == null)
                return;

            var novoItem = new LancamentoContabilBO.Partida();
            novoItem.IdContaContabil = itemOriginal.IdContaContabil;
            novoItem.IdCentroDeCustos = itemOriginal.IdCentroDeCustos;
            novoItem.IdUnidadeDeNegocios = itemOriginal.IdUnidadeDeNegocios;
            novoItem.IdClienteFornecedor = itemOriginal.IdClienteFornecedor;
            // The full tax value is credited at once, with no proportional split and no call to
            // AjustaCreditos.
            novoItem.ValorCredito = valor;
            novoItem.Historico = historico.Truncate(100);
            lancamento.Partidas.Add(novoItem);
        }
    }
}
