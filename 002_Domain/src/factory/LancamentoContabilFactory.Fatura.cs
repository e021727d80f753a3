/*
 * Builds the accounting entry for an invoice. It sets the header fields from the invoice, adds one
 * credit per non-total note item valued from its delivery confirmation, an optional freight
 * credit, and a debit on the client's account for the net value. It then adds debit lines that
 * spread the commercial discount and each listed discount across the item credits by their share
 * of the entry value. Any missing confirmation, revenue account, business unit, freight account or
 * client account stops the build with an exception, leaving the entry partly filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Domain.bo;
using RENRAVO.Infra.TypeExtension;
using Domain.service;
using Domain.entity;

namespace Domain.factory
{
    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Fills lancamento in place. notasFiscais is enumerated twice, once for the document
        /// number and once for the credits, so a lazy sequence runs its query twice.
        /// </summary>
        public void Monta(LancamentoContabilBO lancamento, FaturaBO fatura
                ,IEnumerable<NotaFiscalDeSaida> notasFiscais
                , IEnumerable<ConfirmacaoDeEntrega> confirmacoesDeEntrega, FaturaPadrao faturaPadrao, ClienteFornecedorBO cliente)
        {

            List<String> numerosDasNotas = notasFiscais.Select(n => n.NumeroNotaFiscal.ToString()).ToList();

            // ToDictionary throws ArgumentException if two confirmations share an IdNota; a note
            // with no confirmation is caught in the loop below.
            Dictionary<Int32, ConfirmacaoDeEntrega> confirmacoes = confirmacoesDeEntrega.ToDictionary(c => c.IdNota);

            lancamento.DataReferencia = fatura.DataDeEmissao;
            lancamento.Historico = String.Format("VENDAS A {0} CFE FATURA {1} {2}", fatura.NomeDoCliente, fatura.Id, fatura.Observacoes);
            // .Value throws InvalidOperationException when IdAnoAgricola is null.
            lancamento.IdAnoAgricola = fatura.IdAnoAgricola.Value;
            lancamento.IdEmpresa = fatura.IdEmpresa;
            lancamento.IdOrigem = fatura.Id;
            lancamento.NumeroDocumento = String.Format("NFs {0}", numerosDasNotas.FromList(","));
            lancamento.Origem = "Fatura";
            lancamento.Valor = fatura.ValorTotalBruto + fatura.ValorDoFrete; //de momento, desconsidera desconto comercial
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();
            LancamentoContabilBO.Partida partida;

            foreach (NotaFiscalDeSaida nota in notasFiscais)
            {
                if (!confirmacoes.ContainsKey(nota.Id))
                {
                    throw new Exception(String.Format("Confirmação de entrega da NF {0} não localizada!", nota.NumeroNotaFiscal));
                }

                ConfirmacaoDeEntrega confirmacao = confirmacoes[nota.Id];


                // Items flagged IsTotal are skipped, so they get neither a credit nor a
                // confirmation check.
                List<NotaFiscalDeSaida.Item> itensDeNota = nota.Itens.Where(i => i.IsTotal == false).ToList();

                foreach (NotaFiscalDeSaida.Item itemDeNota in itensDeNota)
                {

                    // A confirmation item is matched by the note item's id; if several match, the
                    // first is used.
                    ConfirmacaoDeEntrega.Item itemDeConfirmacao = confirmacao.Itens.FirstOrDefault(i => i.IdItemDeNota == itemDeNota.Id);

                    if (itemDeConfirmacao == null)
                    {
                        throw new Exception(String.Format("Confirmação de entrega de {0} da NF {1} não localizada!", itemDeNota.Especificacoes, nota.NumeroNotaFiscal));
                    }

                    partida = new LancamentoContabilBO.Partida();
                    if (!itemDeNota.IdContaDeReceita.HasValue)
                    {
                        throw new Exception(String.Format("Conta de receita não informada para a nota {0}", nota.NumeroNotaFiscal));
                    }
                    partida.IdContaContabil = itemDeNota.IdContaDeReceita.Value;
                    if (!itemDeNota.IdUnidadeDeNegocio.HasValue)
                    {
                        throw new Exception(String.Format("Unidade de negócio não informada para a nota {0}", nota.NumeroNotaFiscal));
                    }
                    partida.IdUnidadeDeNegocios = itemDeNota.IdUnidadeDeNegocio;
                    // The credit takes the confirmed ValorTotalEntrada, not a value from the note
                    // item.
                    partida.ValorCredito = itemDeConfirmacao.ValorTotalEntrada;

                    lancamento.Partidas.Add(partida);


                }
            }

            if (fatura.ValorDoFrete != 0)
            {

                if (!faturaPadrao.IdContaReceitaFrete.HasValue)
                {
                    throw new Exception("Conta para crédito da receita com frete não informada na fatura-padrão!");
                }

                partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = faturaPadrao.IdContaReceitaFrete.Value;
                // Without a freight business unit, the first partida's unit is used. First throws
                // InvalidOperationException if no item credit was added, for example when every
                // item is IsTotal.
                partida.IdUnidadeDeNegocios = faturaPadrao.IdUnidadeDeNegocioFrete.HasValue ? faturaPadrao.IdUnidadeDeNegocioFrete.Value
                    : lancamento.Partidas.First().IdUnidadeDeNegocios;
                partida.ValorCredito = fatura.ValorDoFrete;
                lancamento.Partidas.Add(partida);

                
            }

            if (!cliente.IdContaCliente.HasValue)
            {
                throw new Exception("Cliente sem vínculo com conta contábil!");
            }

            partida = new LancamentoContabilBO.Partida();
            partida.IdContaContabil = cliente.IdContaCliente.Value;
            partida.IdClienteFornecedor = fatura.IdCliente;
            // The client debit carries the net value and the client id. The credits hold gross
            // item values plus freight.
            partida.ValorDebito = fatura.ValorTotalLiquido;

            lancamento.Partidas.Add(partida);

            //partidas a ser debitadas com base no rateio por unidade de negócio
            List<LancamentoContabilBO.Partida> partidasParaRateio = lancamento.Partidas.Where(p => p.ValorCredito.HasValue
                && !(fatura.ValorDoFrete != 0 && p.IdContaContabil == faturaPadrao.IdContaReceitaFrete)).ToList();

            if (fatura.ValorDescontoComercial != 0)
            {
                List<LancamentoContabilBO.Partida> partidasDescontoDesteRateio = new List<LancamentoContabilBO.Partida>();
                foreach (LancamentoContabilBO.Partida partidaARateiear in partidasParaRateio)
                {
                    partida = new LancamentoContabilBO.Partida();
                    partida.IdContaContabil = faturaPadrao.IdContaDescontoComercial;
                    partida.IdUnidadeDeNegocios = partidaARateiear.IdUnidadeDeNegocios;
                    // Each share is the discount × credit ÷ lancamento.Valor, rounded to cents.
                    // For example, credits 200 and 100 with Valor 300 and a discount of 10 give
                    // 6.67 and 3.33. A zero Valor makes the division throw DivideByZeroException.
                    partida.ValorDebito = Decimal.Round(fatura.ValorDescontoComercial * (partidaARateiear.ValorCredito.Value / lancamento.Valor.Value), 2);
                    lancamento.Partidas.Add(partida);
                    partidasDescontoDesteRateio.Add(partida);
                }

                // Unlike the loop below, zero shares are kept here. The list goes to AjustaDebitos
                // with the full discount; three equal credits of 100 and a discount of 10 give
                // 3.33 each, 9.99 in all.
                new LancamentoContabilFacilities().AjustaDebitos(partidasDescontoDesteRateio, fatura.ValorDescontoComercial);
            }

            // Each listed discount repeats the spread on its own, producing one group of debits on
            // that discount's account.
            foreach (FaturaBO.Desconto desconto in fatura.Descontos)
            {
                List<LancamentoContabilBO.Partida> partidasDesteRateio = new List<LancamentoContabilBO.Partida>();
                foreach (LancamentoContabilBO.Partida partidaARateiear in partidasParaRateio)
                {
                    partida = new LancamentoContabilBO.Partida();
                    partida.IdContaContabil = desconto.IdContaContabil;
                    partida.IdUnidadeDeNegocios = partidaARateiear.IdUnidadeDeNegocios;
                    partida.ValorDebito = Decimal.Round(desconto.Valor * (partidaARateiear.ValorCredito.Value / lancamento.Valor.Value), 2);
                    // Zero shares are skipped. If every share is zero, one debit on the largest
                    // credit is kept so that AjustaDebitos has a line to settle.
                    if (partida.ValorDebito != 0)
                    {
                        lancamento.Partidas.Add(partida);
                        partidasDesteRateio.Add(partida);
                    }
                }

                if (partidasDesteRateio.Count == 0 && partidasParaRateio.Count > 0 && desconto.Valor != 0)
                {
                    partida = new LancamentoContabilBO.Partida();
                    partida.IdContaContabil = desconto.IdContaContabil;
                    // If several credits tie for the largest value, the earliest in list order
                    // wins, because OrderByDescending is stable.
                    partida.IdUnidadeDeNegocios = partidasParaRateio.OrderByDescending(p => p.ValorCredito.Value).First().IdUnidadeDeNegocios;
                    partida.ValorDebito = 0;
                    lancamento.Partidas.Add(partida);
                    partidasDesteRateio.Add(partida);
                }

                // This is still called with an empty list when there are no credits to spread over
                // or the discount value is zero.
                new LancamentoContabilFacilities().AjustaDebitos(partidasDesteRateio, desconto.Valor);
            }

        }
    }
}
