/*
 * Builds an Adiantamento credit entry of type Baixa that records a payable settled against an
 * advance account.
 */
using System;
using Domain.bo;
using Domain.entity;

namespace Domain.factory
{
    public class AdiantamentoFactory
    {
        /// <summary>
        /// Data takes the settlement date, while DataEHora takes the local clock at creation.
        /// Historico holds the supplier name and the due date as dd/MM/yyyy. Only when a document
        /// number exists does it end with " DOC." plus that number, after the space the format
        /// already has. Valor and ValorCredito both take ValorParaPagamento, and IdOrigemDaBaixa
        /// links the entry to the payment id passed in.
        /// </summary>
        public Adiantamento Cria(BaixaDeContasAPagarContraAdiantamentoBO.Baixa baixa, DateTime dataDaBaixa, int idContaDeAdiantamento, int idPagamento, int idUsuario)
        {
            return new Adiantamento
                       {
                           Data = dataDaBaixa,
                           DataEHora = DateTime.Now,
                           Historico = String.Format("BAIXA DE TÍTULO POR CONTA DE ADIANTAMENTO {0} VENC.{1} {2}", 
                                                     baixa.NomeDoFornecedor,
                                                     baixa.DataVencimento.ToString("dd/MM/yyyy"),
                                                     String.IsNullOrEmpty(baixa.NumeroDocumento) ? String.Empty : " DOC." + baixa.NumeroDocumento),
                           IdAnoAgricola = baixa.IdAnoAgricola,
                           IdContaDeAdiantamento = idContaDeAdiantamento,
                           IdUsuario = idUsuario,
                           Natureza = "CREDITO",
                           NumeroDocumento = baixa.NumeroDocumento,
                           Tipo = "Baixa",
                           Valor = baixa.ValorParaPagamento,
                           ValorCredito = baixa.ValorParaPagamento,
                           OrigemDaBaixa = "Pagamento de Título",
                           IdOrigemDaBaixa = idPagamento
                       };
        }
    }
}
