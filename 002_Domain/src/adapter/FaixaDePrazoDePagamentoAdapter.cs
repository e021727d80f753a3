/*
 * Maps a payment-term band and its installments from business objects onto entities; the caller
 * uses one overload for the band and calls the other once per Prazo.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class FaixaDePrazoDePagamentoAdapter : AdapterBase
    {
        public void Adapta(FaixaDePrazoDePagamentoBO bo, FaixaDePrazoDePagamento entity)
        {
            entity.Id = bo.Id;
            entity.ValorLimite = bo.ValorLimite;
            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// A Prazo gets no timestamp, and its link to the band is copied from bo.IdFaixa rather
        /// than taken from a band entity.
        /// </summary>
        public void Adapta (FaixaDePrazoDePagamentoBO.Prazo bo, PrazoDePagamento entity)
        {
            entity.DiasDePrazo = bo.DiasDePrazo;
            entity.Id = bo.Id;
            entity.IdFaixa = bo.IdFaixa;
            entity.NumeroDaParcela = bo.NumeroDaParcela;
            entity.Percentagem = bo.Percentagem;
        }
    }
}
