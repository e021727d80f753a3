/*
 * Builds an AutorizacaoDePagamentoBO item from one account payable, copying its due date, charge
 * form, ids and amounts.
 */
using Domain.bo;
using Domain.dto;

namespace Domain.factory
{
    public class AutorizacaoDePagamentoFactory
    {
        /// <summary>
        /// ValorAutorizado is the part not yet authorized: with Valor 1000 and ValorAutorizado 400,
        /// the item gets 600 while ValorTotal stays 1000. The subtraction is not clamped, so an
        /// account already fully or over authorized yields 0 or a negative amount.
        /// </summary>
        public AutorizacaoDePagamentoBO.Item CriaItem(ContasAPagarDTO.Item contaAPagar)
        {
            return new AutorizacaoDePagamentoBO.Item
                       {
                           DataDeVencimento = contaAPagar.DataVencimento,
                           FormaDeCobranca = contaAPagar.FormaDeCobranca,
                           IdContaAPagar = contaAPagar.Id,
                           IdFornecedor = contaAPagar.IdFornecedor,
                           ValorAutorizado = contaAPagar.Valor - contaAPagar.ValorAutorizado,
                           ValorPago = contaAPagar.ValorPago,
                           ValorTotal = contaAPagar.Valor
                       };
        }
    }
}
