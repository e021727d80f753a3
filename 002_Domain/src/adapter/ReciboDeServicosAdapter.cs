/*
 * Copies a service receipt header and its line items onto their entities, one overload for each.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class ReciboDeServicosAdapter : AdapterBase
    {
        /// <summary>
        /// Header fields and timestamp only; the items are mapped one at a time through the other
        /// overload.
        /// </summary>
        public void Adapta(ReciboDeServicos recibo, ReciboDeServicosEntity entity)
        {
            entity.Id = recibo.Id;
            entity.DataDeEmissao = recibo.DataDeEmissao;
            entity.DataDeVencimento = recibo.DataDeVencimento;
            entity.IdCliente = recibo.IdCliente;
            entity.IdEmpresa = recibo.IdEmpresa;
            entity.Observacoes = recibo.Observacoes;
            entity.ValorDoDesconto = recibo.ValorDoDesconto;
            Copia(recibo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// IdRecibo is taken from the item itself, so the item must already hold its receipt's id
        /// for the saved line to link to the right header.
        /// </summary>
        public void Adapta(ReciboDeServicos.Item item, ItemDeReciboDeServicosEntity entity)
        {
            entity.Descricao = item.Descricao;
            entity.Id = item.Id;
            entity.IdContaCredito = item.IdContaCredito;
            entity.IdUnidadeDeNegocio = item.IdUnidadeDeNegocio;
            entity.IdRecibo = item.IdRecibo;
            entity.Valor = item.Valor;
            Copia(item.TimeStamp, entity.TimeStamp);
        }
    }
}
