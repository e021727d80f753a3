/*
 * Maps a payment authorization BO to its proxy and entity forms. Each of its items maps to an item
 * entity whose parent link is an id supplied by the caller.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class AutorizacaoDePagamentoAdapter : AdapterBase
    {
        public void Adapta (AutorizacaoDePagamentoBO bo, AutorizacaoDePagamentoProxy proxy)
        {
            proxy.DataDeReferencia = bo.DataDeReferencia;
            proxy.Id = bo.Id;
            proxy.IdContaCorrente = bo.IdContaCorrente;
            proxy.PagamentoAutorizado = bo.PagamentoAutorizado;
            proxy.ValorAutorizado = bo.ValorAutorizado;
        }

        /// <summary>
        /// Unlike the proxy overload, ValorAutorizado is not assigned here. Only the listed header
        /// fields and the timestamp reach the entity.
        /// </summary>
        public void Adapta (AutorizacaoDePagamentoBO bo, AutorizacaoDePagamentoEntity entity)
        {
            entity.DataDeReferencia = bo.DataDeReferencia;
            entity.Id = bo.Id;
            entity.IdContaCorrente = bo.IdContaCorrente;
            entity.PagamentoAutorizado = bo.PagamentoAutorizado;
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// The parent id comes from the caller, not the item BO, so the caller controls the link,
        /// for example once the header has an id. No timestamp is copied for items.
        /// </summary>
        public void Adapta (AutorizacaoDePagamentoBO.Item bo, ItemDeAutorizacaoDePagamentoEntity entity, 
            int idAutorizacao)
        {
            entity.Id = bo.Id;
            entity.IdAutorizacao = idAutorizacao;
            entity.IdContaAPagar = bo.IdContaAPagar;
            entity.ValorAutorizado = bo.ValorAutorizado;
        }
    }
}
