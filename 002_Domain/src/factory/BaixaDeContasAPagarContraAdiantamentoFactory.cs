/*
 * Builds the forms used to settle accounts payable. One overload turns a set of payable titles
 * into a settlement against an advance account, with one row per title. Each row carries the
 * amounts still open on that title. The other overload copies an existing payment form and scales
 * every row's amounts by a fraction to produce one installment of it. Both start a fresh
 * ExtendedBindingList for the rows and then fill the five accounting classification slots. The
 * first creates these slots anew with only Referencia set; the second takes them from the original
 * form.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Domain.bo;
using Domain.entity;
using Domain.type;

namespace Domain.factory
{
    public class BaixaDeContasAPagarContraAdiantamentoFactory
    {
        /// <summary>
        /// The titles must contain at least one element, because First() throws
        /// InvalidOperationException on an empty sequence. The sequence is enumerated three times
        /// (ToList, First and the foreach), so a lazy query is evaluated once per pass.
        /// </summary>
        public BaixaDeContasAPagarContraAdiantamentoBO Cria(DateTime dataDaBaixa,
                                                            IEnumerable<ContaAPagar> titulos,
                                                            int idContaDeAdiantamento,
                                                            int idTitularDaContaDeAdiantamento,
                                                            int idContaContabilVinculadaAosAdiantamentos)
        {
            var baixa = new BaixaDeContasAPagarContraAdiantamentoBO();
            baixa.Baixas = new ExtendedBindingList<BaixaDeContasAPagarContraAdiantamentoBO.Baixa>();
            baixa.TitulosABaixar = titulos.ToList();
            baixa.DataDaBaixa = dataDaBaixa;
            // The company comes from the first title only. The IdEmpresa of the other titles is
            // not compared.
            baixa.IdEmpresa = titulos.First().IdEmpresa;
            baixa.IdContaDeAdiantamento = idContaDeAdiantamento;
            baixa.IdTitularDaContaDeAdiantamento = idTitularDaContaDeAdiantamento;
            baixa.IdContaContabilVinculadaAosAdiantamentos = idContaContabilVinculadaAosAdiantamentos;

            foreach (var titulo in titulos)
            {
                var dadosDeBaixa = new BaixaDeContasAPagarContraAdiantamentoBO.Baixa();
                dadosDeBaixa.DataVencimento = titulo.DataVencimento;
                dadosDeBaixa.IdContaAPagar = titulo.Id;
                dadosDeBaixa.IdFornecedor = titulo.IdFornecedor;
                dadosDeBaixa.NomeDoFornecedor = titulo.NomeDoFornecedor;
                dadosDeBaixa.IdAnoAgricola = titulo.IdAnoAgricola;
                dadosDeBaixa.NumeroDocumento = titulo.NumeroDocumento;
                dadosDeBaixa.NumeroParcela = titulo.NumeroParcela;
                // The open principal is the face value minus what was already paid. For example,
                // ValorPrincipal 1000 with ValorPrincipalPago 400 gives 600. Fine, other additions
                // and exchange variation follow the same subtraction.
                dadosDeBaixa.ValorPrincipal = titulo.ValorPrincipal - titulo.ValorPrincipalPago;
                // Interest is not reduced by a paid amount. The full provisioned interest is used,
                // and the same value also goes into ValorBaixaProvisaoJuros below.
                dadosDeBaixa.ValorDosJuros = titulo.ValorDosJurosProvisionados;
                dadosDeBaixa.ValorDaMulta = titulo.ValorDaMulta - titulo.ValorDaMultaPaga;
                dadosDeBaixa.ValorDeOutrosAcrescimos = titulo.ValorDeOutrosAcrescimos - titulo.ValorDeOutrosAcrescimosPagos;
                dadosDeBaixa.ValorDaVariacaoCambial = titulo.ValorDaVariacaoCambial - titulo.ValorDaVariacaoCambialPaga;
                dadosDeBaixa.ValorBaixaProvisaoJuros = titulo.ValorDosJurosProvisionados;
                baixa.Baixas.Add(dadosDeBaixa);
            }
            // Each classification starts empty except for its Referencia label, so accounts and
            // values must be filled in later before the settlement can be posted.
            baixa.ClassificacaoDesconto = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil() { Referencia = "desconto" };
            baixa.ClassificacaoMulta = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil() { Referencia = "multa" };
            baixa.ClassificacaoJuros = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil() { Referencia = "juros" };
            baixa.ClassificacaoOutrosAcrescimos = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil() { Referencia = "outros acréscimos" };
            baixa.ClassificacaoVariacaoCambial = new BaixaDeContasAPagarContraAdiantamentoBO.ClassificacaoContabil() { Referencia = "variação cambial" };
            return baixa;
        }

        /// <summary>
        /// Every amount in each row is multiplied by fracao and rounded to 2 decimals on its own.
        /// decimal.Round uses banker's rounding here, so 250.25 × 0.5 = 125.125 becomes 125.12. No
        /// remainder is moved between rows or installments, and parcela is not read.
        /// </summary>
        public PagamentoDeTitulosBO Cria(PagamentoDeTitulosBO formularioOriginal, ParcelamentoBO.Parcela parcela, decimal fracao)
        {
            var pagamento = new PagamentoDeTitulosBO();
            pagamento.IsConsolidado = formularioOriginal.IsConsolidado;
            pagamento.TitulosPagos = formularioOriginal.TitulosPagos;
            pagamento.DataDePagamento = formularioOriginal.DataDePagamento;
            pagamento.IdContaSacada = formularioOriginal.IdContaSacada;
            pagamento.IdEmpresa = formularioOriginal.IdEmpresa;
            pagamento.FormaDePagamento = formularioOriginal.FormaDePagamento;
            // A new list is created so that adding installment rows never touches the original
            // form's Pagamentos.
            pagamento.Pagamentos = new ExtendedBindingList<PagamentoDeTitulosBO.Pagamento>();

            foreach (var pagamentoOriginal in formularioOriginal.Pagamentos)
            {
                var parcelaDoPagamento = new PagamentoDeTitulosBO.Pagamento();
                parcelaDoPagamento.DataVencimento = pagamentoOriginal.DataVencimento;
                parcelaDoPagamento.IdContaAPagar = pagamentoOriginal.IdContaAPagar;
                parcelaDoPagamento.IdFornecedor = pagamentoOriginal.IdFornecedor;
                parcelaDoPagamento.NomeDoFornecedor = pagamentoOriginal.NomeDoFornecedor;
                parcelaDoPagamento.IdAnoAgricola = pagamentoOriginal.IdAnoAgricola;
                parcelaDoPagamento.NumeroDocumento = pagamentoOriginal.NumeroDocumento;
                parcelaDoPagamento.NumeroParcela = pagamentoOriginal.NumeroParcela;

                parcelaDoPagamento.ValorPrincipal = decimal.Round(pagamentoOriginal.ValorPrincipal * fracao, 2);
                parcelaDoPagamento.ValorDosDescontos = decimal.Round(pagamentoOriginal.ValorDosDescontos * fracao, 2);
                parcelaDoPagamento.ValorDosJuros = decimal.Round(pagamentoOriginal.ValorDosJuros * fracao, 2);
                parcelaDoPagamento.ValorDaMulta = decimal.Round(pagamentoOriginal.ValorDaMulta * fracao, 2);
                parcelaDoPagamento.ValorDeOutrosAcrescimos = decimal.Round(pagamentoOriginal.ValorDeOutrosAcrescimos * fracao, 2);
                parcelaDoPagamento.ValorDaVariacaoCambial = decimal.Round(pagamentoOriginal.ValorDaVariacaoCambial * fracao, 2);
                parcelaDoPagamento.ValorBaixaProvisaoJuros = decimal.Round(pagamentoOriginal.ValorBaixaProvisaoJuros * fracao, 2);
                pagamento.Pagamentos.Add(parcelaDoPagamento);
            }
            // The classifications are carried over from the original form as they are and are not
            // scaled by fracao.
            pagamento.ClassificacaoDesconto = formularioOriginal.ClassificacaoDesconto;
            pagamento.ClassificacaoMulta = formularioOriginal.ClassificacaoMulta;
            pagamento.ClassificacaoJuros = formularioOriginal.ClassificacaoJuros;
            pagamento.ClassificacaoOutrosAcrescimos = formularioOriginal.ClassificacaoOutrosAcrescimos;
            pagamento.ClassificacaoVariacaoCambial = formularioOriginal.ClassificacaoVariacaoCambial;
            return pagamento;
        }
    }
}
