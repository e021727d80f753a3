/*
 * Builds double-entry accounting entries (LancamentoContabilBO with debit and credit Partidas) for
 * five events: settling payables against a supplier advance, reversing provisioned interest, a
 * stock entry from a romaneio, a freight provision and an invoice sale. Each method fills the
 * header (date, history text, agricultural year, company, origin id and label, document number,
 * total) and then appends partidas. The advance settlement spreads the principal over existing
 * provisions, passes those partidas to LancamentoContabilFacilities.RecalculaDebitos, adds
 * surcharge and credit lines, then rebuilds the list through ConsolidaPartidas. Monta fills a
 * lancamento supplied by the caller instead of creating one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.service;
using Domain.view;

namespace Domain.factory
{
    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Debits the settled principal against the provision accounts in proportion to each
        /// provision's value, debits fine, interest, other surcharges and a positive exchange
        /// variation to their classification accounts, and credits the advance account, discounts
        /// and a negative exchange variation.
        /// </summary>
        public LancamentoContabilBO CriaBaixaDeAdiantamentoAFornecedor(BaixaDeContasAPagarContraAdiantamentoBO formulario, BaixaDeContasAPagarContraAdiantamentoBO.Baixa baixa, Adiantamento adiantamento, IEnumerable<ViewProvisaoContabilDeContaAPagar> provisoesContabeis, Dictionary<int, CentroDeCusto> centrosDeCustos)
        {
            // With no provisions there is nothing to distribute the principal over, so the
            // settlement is refused.
            if (!provisoesContabeis.Any())
                throw new Exception("Títulos não provisionados na contabilidade!");

            var valorTotalDaProvisao = provisoesContabeis.Sum(p => p.Valor);

            // The principal may equal the provision total but never exceed it, because the
            // proportional shares below can only cover provisioned amounts.
            if (baixa.ValorPrincipal > valorTotalDaProvisao)
                throw new Exception("Provisão contábil insuficiente!");

            var lancamento = new LancamentoContabilBO();
            lancamento.DataReferencia = adiantamento.Data;
            lancamento.Historico = adiantamento.Historico;
            lancamento.IdAnoAgricola = adiantamento.IdAnoAgricola;
            lancamento.IdEmpresa = formulario.IdEmpresa;
            lancamento.IdOrigem = adiantamento.Id;
            lancamento.NumeroDocumento = adiantamento.NumeroDocumento;
            lancamento.Origem = "Adiantamento";
            // Header total is payment plus discounts plus the size of a negative exchange
            // variation; e.g. payment 900, discounts 50, variation -20 gives 970, while a
            // variation of +20 adds nothing here.
            lancamento.Valor = (baixa.ValorParaPagamento + baixa.ValorDosDescontos + (baixa.ValorDaVariacaoCambial < 0 ? -baixa.ValorDaVariacaoCambial : 0));
            lancamento.Partidas = new Domain.type.ExtendedBindingList<LancamentoContabilBO.Partida>();

            foreach (var provisao in provisoesContabeis)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.IdClienteFornecedor = baixa.IdFornecedor;
                partida.IdContaContabil = provisao.IdContaContabil;
                // Each provision's share of the principal is rounded to cents; e.g. provisions 600
                // and 400 with principal 500 give 300 and 200. With three provisions of 100 and
                // principal 100, each gets 33.33, summing to 99.99.
                partida.ValorDebito = decimal.Round(provisao.Valor / valorTotalDaProvisao * baixa.ValorPrincipal, 2);

                // A share that rounds to zero is dropped so no empty partida is posted.
                if (partida.ValorDebito == 0)
                    continue;

                lancamento.Partidas.Add(partida);
            }

            // RecalculaDebitos receives a list holding the proportional partidas together with the
            // principal, after all zero shares were removed and before any surcharge lines are
            // added.
            new LancamentoContabilFacilities().RecalculaDebitos(lancamento.Partidas.ToList(), baixa.ValorPrincipal);

            // Fine, interest and other surcharges are each posted only when non-zero, as debits to
            // the account and cost centre of their form classification.
            if (baixa.ValorDaMulta != 0)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = formulario.ClassificacaoMulta.IdConta;
                partida.IdCentroDeCustos = formulario.ClassificacaoMulta.IdCentroDeCusto;
                // The business unit comes from the cost centre in centrosDeCustos when one is set
                // and found there; otherwise the classification's own unit is used.
                partida.IdUnidadeDeNegocios = partida.IdCentroDeCustos == null || !centrosDeCustos.ContainsKey((int)partida.IdCentroDeCustos) ? formulario.ClassificacaoMulta.IdUnidadeDeNegocio : centrosDeCustos[(int)partida.IdCentroDeCustos].IdUnidade;
                partida.ValorDebito = baixa.ValorDaMulta;
                lancamento.Partidas.Add(partida);
            }

            if (baixa.ValorDosJuros != 0)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = formulario.ClassificacaoJuros.IdConta;
                partida.IdCentroDeCustos = formulario.ClassificacaoJuros.IdCentroDeCusto;
                partida.IdUnidadeDeNegocios = partida.IdCentroDeCustos == null || !centrosDeCustos.ContainsKey((int)partida.IdCentroDeCustos) ? formulario.ClassificacaoJuros.IdUnidadeDeNegocio : centrosDeCustos[(int)partida.IdCentroDeCustos].IdUnidade;
                partida.ValorDebito = baixa.ValorDosJuros;
                lancamento.Partidas.Add(partida);
            }

            if (baixa.ValorDeOutrosAcrescimos != 0)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = formulario.ClassificacaoOutrosAcrescimos.IdConta;
                partida.IdCentroDeCustos = formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto;
                partida.IdUnidadeDeNegocios = partida.IdCentroDeCustos == null || !centrosDeCustos.ContainsKey((int)partida.IdCentroDeCustos) ? formulario.ClassificacaoOutrosAcrescimos.IdUnidadeDeNegocio : centrosDeCustos[(int)partida.IdCentroDeCustos].IdUnidade;
                partida.ValorDebito = baixa.ValorDeOutrosAcrescimos;
                lancamento.Partidas.Add(partida);
            }

            // Only a positive exchange variation is a debit; a negative one becomes a credit
            // further down, and zero posts nothing.
            if (baixa.ValorDaVariacaoCambial > 0)
            {
                var partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = formulario.ClassificacaoVariacaoCambial.IdConta;
                partida.IdCentroDeCustos = formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto;
                partida.IdUnidadeDeNegocios = partida.IdCentroDeCustos == null || !centrosDeCustos.ContainsKey((int)partida.IdCentroDeCustos) ? formulario.ClassificacaoVariacaoCambial.IdUnidadeDeNegocio : centrosDeCustos[(int)partida.IdCentroDeCustos].IdUnidade;
                partida.ValorDebito = baixa.ValorDaVariacaoCambial;
                lancamento.Partidas.Add(partida);
            }
            
            #region Crédito

            // The full advance value is credited to the form's advance-linked account for the
            // supplier, regardless of how much principal was settled.
            var partidaDebito = new LancamentoContabilBO.Partida();
            partidaDebito.IdClienteFornecedor = baixa.IdFornecedor;
            partidaDebito.IdContaContabil = formulario.IdContaContabilVinculadaAosAdiantamentos;
            partidaDebito.ValorCredito = adiantamento.Valor;
            lancamento.Partidas.Add(partidaDebito);

            // A non-zero discount is credited to the discount classification account.
            if (baixa.ValorDosDescontos != 0)
            {
                var partidaCredito = new LancamentoContabilBO.Partida();
                partidaCredito.IdContaContabil = formulario.ClassificacaoDesconto.IdConta;
                partidaCredito.IdCentroDeCustos = formulario.ClassificacaoDesconto.IdCentroDeCusto;
                partidaCredito.IdUnidadeDeNegocios = partidaCredito.IdCentroDeCustos == null || !centrosDeCustos.ContainsKey((int)partidaCredito.IdCentroDeCustos) ? formulario.ClassificacaoDesconto.IdUnidadeDeNegocio : centrosDeCustos[(int)partidaCredito.IdCentroDeCustos].IdUnidade;
                partidaCredito.ValorCredito = baixa.ValorDosDescontos;
                lancamento.Partidas.Add(partidaCredito);
            }

            // A negative variation is credited with its sign flipped, e.g. -20 becomes a credit of
            // 20.
            if (baixa.ValorDaVariacaoCambial < 0)
            {
                var partidaCredito = new LancamentoContabilBO.Partida();
                partidaCredito.IdContaContabil = formulario.ClassificacaoVariacaoCambial.IdConta;
                partidaCredito.IdCentroDeCustos = formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto;
                partidaCredito.IdUnidadeDeNegocios = partidaCredito.IdCentroDeCustos == null || !centrosDeCustos.ContainsKey((int)partidaCredito.IdCentroDeCustos) ? formulario.ClassificacaoVariacaoCambial.IdUnidadeDeNegocio : centrosDeCustos[(int)partidaCredito.IdCentroDeCustos].IdUnidade;
                partidaCredito.ValorCredito = -baixa.ValorDaVariacaoCambial;
                lancamento.Partidas.Add(partidaCredito);
            }
            
            #endregion

            // The partidas are copied out and the list emptied so ConsolidaPartidas can read from
            // the copy while writing its result back into the now-empty Partidas; clearing without
            // the copy would lose every line.
            var partidasParaConsolidacao = new List<LancamentoContabilBO.Partida>();
            partidasParaConsolidacao.AddRange(lancamento.Partidas);
            lancamento.Partidas.Clear();

            new LancamentoContabilFacilities().ConsolidaPartidas(lancamento.Partidas, partidasParaConsolidacao);

            return lancamento;
        }

        /// <summary>
        /// Reverses provisioned interest: each credit line of the provision becomes a debit
        /// proportional to ValorBaixaProvisaoJuros, and the whole amount is credited to the account
        /// of the provision's first debit line.
        /// </summary>
        public LancamentoContabilBO CriaBaixaDeProvisaoDeJuros(BaixaDeContasAPagarContraAdiantamentoBO.Baixa baixa, LancamentoContabilBO provisaoABaixar, DateTime dataDaBaixa, int idEmpresa)
        {

            var lancamento = new LancamentoContabilBO();
            lancamento.DataReferencia = dataDaBaixa;
            lancamento.Historico = String.Format("BAIXA DE JUROS PROVISIONADOS TÍTULO {0} DE {1}", baixa.IdContaAPagar, baixa.NomeDoFornecedor);
            lancamento.IdAnoAgricola = baixa.IdAnoAgricola;
            lancamento.IdEmpresa = idEmpresa;
            lancamento.IdOrigem = baixa.IdContaAPagar;
            lancamento.NumeroDocumento = baixa.NumeroDocumento;
            lancamento.Origem = "BaixaDeProvisaoDeJuros";
            lancamento.Valor = baixa.ValorBaixaProvisaoJuros;
            lancamento.Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>();

            foreach (var partidaDaProvisao in provisaoABaixar.Partidas)
            {
                // Only the provision's credit lines are reversed; lines with no credit value are
                // skipped.
                if (partidaDaProvisao.ValorCredito == null)
                    continue;

                var partida = new LancamentoContabilBO.Partida();
                partida.IdCentroDeCustos = partidaDaProvisao.IdCentroDeCustos;
                // A missing supplier on the provision line is stored as 0.
                partida.IdClienteFornecedor = partidaDaProvisao.IdClienteFornecedor == null ? 0 : partidaDaProvisao.IdClienteFornecedor;
                partida.IdContaContabil = partidaDaProvisao.IdContaContabil;
                partida.IdUnidadeDeNegocios = partidaDaProvisao.IdUnidadeDeNegocios;
                partida.Quantidade = partidaDaProvisao.Quantidade;
                // Share = line credit / provision total * amount, rounded to cents; e.g. credits
                // 150 and 50 on a 200 provision with 40 to reverse give 30 and 10. Throws if the
                // provision total is null.
                partida.ValorDebito = decimal.Round(partidaDaProvisao.ValorCredito.Value / provisaoABaixar.Valor.Value * baixa.ValorBaixaProvisaoJuros, 2);
                lancamento.Partidas.Add(partida);
            }

            // The first line carrying a debit value identifies the interest account; this check
            // runs after the debits are built, so a missing debit aborts the whole entry.
            var contaContabilJuros = provisaoABaixar.Partidas.Where(partida => partida.ValorDebito.HasValue).FirstOrDefault();

            if (contaContabilJuros == null)
                throw new Exception(String.Format("O débito contábil da provisão de juros do título {0} não foi encontrado!", baixa.IdContaAPagar));

            var partidaDaBaixa = new LancamentoContabilBO.Partida();
            partidaDaBaixa.IdContaContabil = contaContabilJuros.IdContaContabil;
            partidaDaBaixa.ValorCredito = baixa.ValorBaixaProvisaoJuros;
            lancamento.Partidas.Add(partidaDaBaixa);

            return lancamento;
        }

        /// <summary>
        /// Records a romaneio stock entry by crediting the crop's crops-in-formation account and
        /// debiting the stock group's account with the same movement value.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeMovimentacaoDeEstoque(RomaneioDeEntradaBO romaneio)
        {
            // The credit account is mandatory, so an unset crop account stops the entry before
            // anything is built.
            if (romaneio.Lavoura.Cultura.IdContaCulturasEmFormacao == null)
                throw new Exception("Conta contábil de culturas em formação não parametrizada!");

            var lancamento = new LancamentoContabilBO();
            // Only the date part of the entry date is kept.
            lancamento.DataReferencia = romaneio.DataDaEntrada.Date;
            lancamento.Historico = romaneio.MovimentoDeEstoque.Historico;
            lancamento.NumeroDocumento = romaneio.MovimentoDeEstoque.NumeroDocumento;
            lancamento.IsPrevisao = false;
            lancamento.IdAnoAgricola = romaneio.IdAnoAgricola;
            lancamento.IdEmpresa = romaneio.Lavoura.IdEmpresa;
            lancamento.IdOrigem = romaneio.Id;
            lancamento.Origem = "Romaneio";
            lancamento.Valor = romaneio.MovimentoDeEstoque.Valor;
            lancamento.Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>();

            var creditoCulturaEmFormacao = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(creditoCulturaEmFormacao);
            creditoCulturaEmFormacao.IdCentroDeCustos = null;
            creditoCulturaEmFormacao.IdUnidadeDeNegocios = null;
            // Both lines carry no cost centre or business unit and use 0 as the client/supplier
            // id.
            creditoCulturaEmFormacao.IdClienteFornecedor = 0;
            creditoCulturaEmFormacao.IdContaContabil = romaneio.Lavoura.Cultura.IdContaCulturasEmFormacao.Value;
            creditoCulturaEmFormacao.ValorCredito = romaneio.MovimentoDeEstoque.Valor;

            var debitoEstoque = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(debitoEstoque);
            debitoEstoque.IdCentroDeCustos = null;
            debitoEstoque.IdUnidadeDeNegocios = null;
            debitoEstoque.IdClienteFornecedor = 0;
            debitoEstoque.IdContaContabil = romaneio.ItemDeEstoque.Grupo.IdContaContabil;
            debitoEstoque.ValorDebito = romaneio.MovimentoDeEstoque.Valor;

            return lancamento;
        }

        /// <summary>
        /// Provisions freight payable for a romaneio: the net freight value is credited to the
        /// carrier's supplier account and debited to the romaneio's freight account and cost
        /// centre.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeProvisaoDeFreteAPagar(RomaneioDeEntradaBO romaneio)
        {
            var lancamento = new LancamentoContabilBO();
            lancamento.IdOrigem = romaneio.Id;
            lancamento.Origem = "FreteDeGraos";
            lancamento.Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>();

            lancamento.DataReferencia = romaneio.DataDaEntrada.Date;
            lancamento.Historico = String.Format("CTRC {0} DE {1}", romaneio.NumeroDoConhecimento, romaneio.Transportadora.Nome);
            lancamento.IdAnoAgricola = romaneio.IdAnoAgricola;
            // Company comes from the storage location when there is one; otherwise IdProdutor is
            // used, and the cast throws if that is also null.
            lancamento.IdEmpresa = romaneio.LocalDeArmazenagem == null ? (int)romaneio.IdProdutor : romaneio.LocalDeArmazenagem.IdEmpresa;
            lancamento.NumeroDocumento = romaneio.NumeroDoConhecimento;
            lancamento.Valor = romaneio.ValorLiquidoFrete;

            var credito = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(credito);
            // The casts on IdTransportadora, IdContaFornecedor and IdContaDebitoFrete throw when
            // those values are null, so all three must be set.
            credito.IdClienteFornecedor = (int)romaneio.IdTransportadora;
            credito.IdContaContabil = (int)romaneio.Transportadora.IdContaFornecedor;
            credito.ValorCredito = romaneio.ValorLiquidoFrete;

            var debito = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(debito);
            debito.IdCentroDeCustos = romaneio.IdCentroDeCustoFrete;
            debito.IdContaContabil = (int)romaneio.IdContaDebitoFrete;
            // The debit's business unit follows the freight cost centre, and stays null without
            // one.
            debito.IdUnidadeDeNegocios = romaneio.CentroDeCustoDoFrete == null ? null : romaneio.CentroDeCustoDoFrete.IdUnidade;
            debito.ValorDebito = romaneio.ValorLiquidoFrete;

            return lancamento;
        }

        /// <summary>
        /// Fills the given lancamento with a sales invoice entry: gross sales and freight are
        /// credited to revenue accounts, the client is debited the net total, and commercial and
        /// itemised discounts are debited to their accounts. Any earlier Partidas on the lancamento
        /// are replaced.
        /// </summary>
        public void Monta(LancamentoContabilBO lancamento, FaturaBO fatura, FaturaPadrao faturaPadrao, ClienteFornecedorBO cliente)
        {
            lancamento.DataReferencia = fatura.DataDeEmissao;
            lancamento.Historico = String.Format("VENDAS A {0} CFE FATURA {1} {2}", fatura.NomeDoCliente, fatura.Id, fatura.Observacoes);
            lancamento.IdAnoAgricola = (int)fatura.IdAnoAgricola;
            lancamento.IdEmpresa = fatura.IdEmpresa;
            lancamento.IdOrigem = fatura.Id;
            lancamento.NumeroDocumento = String.Format("Fatura {0}", fatura.Id);
            lancamento.Origem = "Fatura";
            // Total is gross plus freight, matching the credit side; the debits use the net total
            // and the discounts instead.
            lancamento.Valor = fatura.ValorTotalBruto + fatura.ValorDoFrete;
            lancamento.Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>();

            #region Créditos
            var partida = new LancamentoContabilBO.Partida();
            partida.IdContaContabil = faturaPadrao.IdContaReceita;
            partida.IdUnidadeDeNegocios = fatura.IdUnidadeDeNegocio;
            partida.ValorCredito = fatura.ValorTotalBruto;
            lancamento.Partidas.Add(partida);

            // Freight revenue is posted only when non-zero, and then the template must name a
            // freight revenue account or the entry fails.
            if (fatura.ValorDoFrete != 0)
            {
                if (faturaPadrao.IdContaReceitaFrete == null)
                    throw new Exception("Conta para crédito da receita com frete não informada na fatura padrão!");

                partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = (int)faturaPadrao.IdContaReceitaFrete;
                // Freight uses its own business unit from the template when set, else the
                // invoice's unit.
                partida.IdUnidadeDeNegocios = faturaPadrao.IdUnidadeDeNegocioFrete == null ? fatura.IdUnidadeDeNegocio : (int)faturaPadrao.IdUnidadeDeNegocioFrete;
                partida.ValorCredito = fatura.ValorDoFrete;
                lancamento.Partidas.Add(partida);
            }
            #endregion

            #region Débitos

            // The client needs a linked account before any debit is posted.
            if (cliente.IdContaCliente == null)
                throw new Exception("Cliente sem vínculo com conta contábil!");

            partida = new LancamentoContabilBO.Partida();
            partida.IdContaContabil = (int)cliente.IdContaCliente;
            partida.IdClienteFornecedor = fatura.IdCliente;
            partida.ValorDebito = fatura.ValorTotalLiquido;
            lancamento.Partidas.Add(partida);

            if (fatura.ValorDescontoComercial != 0)
            {
                partida = new LancamentoContabilBO.Partida();
                // IdLancamento is copied from the lancamento only on discount lines, taking
                // whatever Id the lancamento holds when Monta runs.
                partida.IdLancamento = lancamento.Id;
                partida.IdContaContabil = faturaPadrao.IdContaDescontoComercial;
                partida.IdUnidadeDeNegocios = fatura.IdUnidadeDeNegocio;
                partida.ValorDebito = fatura.ValorDescontoComercial;
                lancamento.Partidas.Add(partida);
            }

            // Every listed discount becomes its own debit line under the invoice's business unit,
            // with no zero check.
            foreach (FaturaBO.Desconto desconto in fatura.Descontos)
            {
                partida = new LancamentoContabilBO.Partida();
                partida.IdLancamento = lancamento.Id;
                partida.IdContaContabil = desconto.IdContaContabil;
                partida.IdUnidadeDeNegocios = fatura.IdUnidadeDeNegocio;
                partida.ValorDebito = desconto.Valor;
                lancamento.Partidas.Add(partida);
            }

            #endregion
        }
    }
}
