/*
 * Copies a payment notification BO onto its entity: send and payment dates, email, payment form,
 * company, supplier, receipt template id, text and total value. It then passes the timestamps to
 * the base class's Copia.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class NotificacaoDePagamentoAdapter : AdapterBase
    {
        public void Adapta (NotificacaoDePagamentoBO bo, NotificacaoDePagamentoEntity entity)
        {
            entity.DataDoEnvio = bo.DataDoEnvio;
            entity.DataDoPagamento = bo.DataDoPagamento;
            entity.Email = bo.Email;
            entity.FormaDePagamento = bo.FormaDePagamento;
            entity.Id = bo.Id;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdFornecedor = bo.IdFornecedor;
            entity.IdModeloDoRecibo = bo.IdModeloDoRecibo;
            entity.Texto = bo.Texto;
            entity.ValorTotal = bo.ValorTotal;
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
