/*
 * Starts an installment plan with no installments and a count of zero, taking the first due date
 * and total either from a financial movement or from explicit arguments.
 */
namespace Domain.factory
{
    using Domain.bo;
    using Domain.entity;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class ParcelamentoFactory
    {
        public ParcelamentoBO Cria(MovimentacaoFinanceira movimentacao)
        {
            return new ParcelamentoBO { Parcelas = new List<ParcelamentoBO.Parcela>(), NumeroDeParcelas = 0, VencimentoInicial = movimentacao.DataVencimento, ValorTotal = movimentacao.Valor };
        }

        /// <summary>
        /// The first due date and the total come from the arguments, not from the pagamento object.
        /// </summary>
        public ParcelamentoBO Cria(PagamentoDeTitulosBO pagamento, DateTime vencimentoInicial, decimal valorTotal)
        {
            return new ParcelamentoBO
            {
                Parcelas = new List<ParcelamentoBO.Parcela>(),
                NumeroDeParcelas = 0,
                VencimentoInicial = vencimentoInicial,
                ValorTotal = valorTotal
            };
        }
    }
}
