/*
 * Copies a title payment from PagamentoDeTituloBO onto its entity: the payable and bank account
 * involved, the payment form and document numbers, the financial movement and notification ids,
 * and each component of the amount.
 */
using Domain.entity;
using Domain.bo;

namespace Domain.adapter
{
    public class PagamentoDeTituloAdapter : AdapterBase
    {
        public void Adapta (PagamentoDeTituloBO bo, PagamentoDeTitulo entity)
        {
            entity.Id = bo.Id;
            entity.IdContaAPagar = bo.IdContaAPagar;
            entity.DataPagamento = bo.DataPagamento;
            entity.IdContaCorrente = bo.IdContaCorrente;
            entity.FormaPagamento = bo.FormaPagamento;
            entity.NumeroCheque = bo.NumeroCheque;
            entity.NumeroComprovante = bo.NumeroComprovante;
            entity.IdMovimentacaoFinanceira = bo.IdMovimentacaoFinanceira;
            // Principal, interest, fine, other additions, exchange variation, discounts and the
            // interest-provision write-off are each copied separately. ValorPago is copied too and
            // is not recomputed from them.
            entity.ValorPrincipal = bo.ValorPrincipal;
            entity.ValorDosJuros = bo.ValorDosJuros;
            entity.ValorDaMulta = bo.ValorDaMulta;
            entity.ValorDeOutrosAcrescimos = bo.ValorDeOutrosAcrescimos;
            entity.ValorDaVariacaoCambial = bo.ValorDaVariacaoCambial;
            entity.ValorDosDescontos = bo.ValorDosDescontos;
            entity.ValorPago = bo.ValorPago;
            entity.ValorBaixaProvisaoJuros = bo.ValorBaixaProvisaoJuros;
            entity.IdNotificacao = bo.IdNotificacao;
            // The timestamp goes through Copia with the business object's first, after all other
            // fields.
            Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
