/*
 * Builds payment entities for accounts payable. One overload expands a batch payment into one row
 * per paid title. The other overload fills a single row when replacing a write-off.
 */
namespace Domain.adapter
{
    using System.Collections.Generic;

    using Domain.bo;
    using Domain.dto;
    using Domain.entity;

    public class PagamentoDeTitulosAdapter : AdapterBase
    {
        /// <summary>
        /// Appends one new PagamentoDeTitulo per entry in bo.Pagamentos to the caller's list,
        /// leaving existing entries in place; an empty Pagamentos adds nothing. The date, bank
        /// account, payment form, cheque and receipt numbers are repeated on every row, while
        /// amounts and ids come from each entry.
        /// </summary>
        public void Adapta(PagamentoDeTitulosBO bo, List<PagamentoDeTitulo> entities)
        {
            PagamentoDeTitulo entity;

            foreach (var item in bo.Pagamentos)
            {
                entity = new PagamentoDeTitulo();
                entities.Add(entity);

                entity.IdContaAPagar = item.IdContaAPagar;
                entity.DataPagamento = bo.DataDePagamento;
                entity.IdContaCorrente = bo.IdContaSacada;
                entity.FormaPagamento = bo.FormaDePagamento;
                entity.NumeroCheque = bo.NumeroDoCheque;
                entity.NumeroComprovante = bo.NumeroDoComprovante;
                entity.IdMovimentacaoFinanceira = item.IdMovimentacaoFinanceira;
                entity.ValorPrincipal = item.ValorPrincipal;
                entity.ValorDosJuros = item.ValorDosJuros;
                entity.ValorDaMulta = item.ValorDaMulta;
                entity.ValorDeOutrosAcrescimos = item.ValorDeOutrosAcrescimos;
                entity.ValorDaVariacaoCambial = item.ValorDaVariacaoCambial;
                entity.ValorDosDescontos = item.ValorDosDescontos;
                // The paid value is the entry's ValorParaPagamento.
                entity.ValorPago = item.ValorParaPagamento;
                entity.ValorBaixaProvisaoJuros = item.ValorBaixaProvisaoJuros;
                entity.IdNotificacao = item.IdNotificacao;
            }
        }

        /// <summary>
        /// Only ids, date and amounts are set. Interest, fine, discount and the other amount fields
        /// keep whatever the given entity already holds.
        /// </summary>
        public void Adapta(SubstituicaoDeBaixasDTO.Baixa dto, PagamentoDeTitulo entity)
        {
            entity.IdContaAPagar = dto.IdContaAPagar;
            entity.DataPagamento = dto.DataPagamento;
            entity.IdContaCorrente = dto.IdContaCorrente;

            // A replaced write-off is always recorded with the fixed payment form "Outra".
            entity.FormaPagamento = "Outra";

            entity.IdMovimentacaoFinanceira = dto.IdMovimentacaoFinanceira;

            // Principal and paid amounts are both the DTO's ValorPago, so a replaced write-off of
            // 150 records principal 150 and paid 150.
            entity.ValorPrincipal = dto.ValorPago;
            entity.ValorPago = dto.ValorPago;
        }
    }
}
