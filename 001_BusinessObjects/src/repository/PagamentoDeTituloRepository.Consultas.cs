/*
 * Builds a deferred query that pairs each payment of a bill with the payable it settles. Amounts,
 * dates, account and proof numbers come from the payment; due date, document number, installment
 * number and supplier come from the payable. Nothing runs here, so callers can add filters,
 * ordering or paging before the database executes it. The advance lookup is part of that same
 * query.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class PagamentoDeTituloRepository
    {
        /// <summary>
        /// Payments with the data of the bill they settle. IdAdiantamento is the advance created by
        /// the payment when it was made by compensating an advance (origin of the write-off
        /// "Pagamento de Título").
        /// </summary>
        private IQueryable<PagamentoDeTituloBO> QueryPagamentosBO
        {
            get
            {
                // This is an inner join, so a payment whose IdContaAPagar matches no payable is
                // left out rather than returned with empty bill fields.
                return from pagamento in Db.GetTable<PagamentoDeTitulo>()
                       join conta in Db.GetTable<ContaAPagar>() on pagamento.IdContaAPagar equals conta.Id
                       select new PagamentoDeTituloBO
                       {
                           // IdAdiantamento comes from a correlated subquery. The int? cast makes
                           // FirstOrDefault give null when no advance has that origin text and id.
                           // If several advances match, no ordering decides which id is taken.
                           Id = pagamento.Id,
                           TimeStamp = pagamento.TimeStamp,
                           IdContaAPagar = pagamento.IdContaAPagar,
                           DataPagamento = pagamento.DataPagamento,
                           DataVencimento = conta.DataVencimento,
                           IdContaCorrente = pagamento.IdContaCorrente,
                           FormaPagamento = pagamento.FormaPagamento,
                           NumeroDocumento = conta.NumeroDocumento,
                           NumeroCheque = pagamento.NumeroCheque,
                           NumeroComprovante = pagamento.NumeroComprovante,
                           NumeroParcela = conta.NumeroParcela,
                           IdMovimentacaoFinanceira = pagamento.IdMovimentacaoFinanceira,
                           IdAdiantamento = Db.GetTable<Adiantamento>().Where(a => a.OrigemDaBaixa == "Pagamento de Título" && a.IdOrigemDaBaixa == pagamento.Id).Select(a => (int?)a.Id).FirstOrDefault(),
                           IdFornecedor = conta.IdFornecedor,
                           ValorPrincipal = pagamento.ValorPrincipal,
                           ValorDosJuros = pagamento.ValorDosJuros,
                           ValorDaMulta = pagamento.ValorDaMulta,
                           ValorDeOutrosAcrescimos = pagamento.ValorDeOutrosAcrescimos,
                           ValorDaVariacaoCambial = pagamento.ValorDaVariacaoCambial,
                           ValorDosDescontos = pagamento.ValorDosDescontos,
                           ValorPago = pagamento.ValorPago,
                           ValorBaixaProvisaoJuros = pagamento.ValorBaixaProvisaoJuros,
                           IdNotificacao = pagamento.IdNotificacao
                       };
            }
        }
    }
}
