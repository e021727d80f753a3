using System.Data.Linq;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Deliveries of one purchase order item: the supplier invoice lines that received it.
    /// </summary>
    public class DetalhamentoDeEntregasBuilder : BuilderBase
    {
        /// <summary>
        /// One row per invoice line tied to the order item, in invoice entry date order, with the
        /// units of the invoice line and of the order item so the client can convert.
        /// </summary>
        public DetalhamentoDeEntregasDTO MontaDetalhamento(int idItemDeOrdemDeCompra)
        {
            var query = from itemDaNota in Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>()
                        join nota in Db.GetTable<NotaFiscalDeFornecedor>() on itemDaNota.IdNota equals nota.Id
                        join itemDaOrdem in Db.GetTable<ItemDeOrdemDeCompra>() on itemDaNota.IdItemDeOrdemDeCompra equals (int?)itemDaOrdem.Id
                        where itemDaNota.IdItemDeOrdemDeCompra == idItemDeOrdemDeCompra
                        orderby nota.DataDeEntrada, nota.Id
                        select new DetalhamentoDeEntregasDTO.Detalhe
                        {
                            DataDaNotaFiscal = nota.DataDeEntrada,
                            NumeroDaNotaFiscal = nota.NumeroNotaFiscal,
                            IdLocalDeArmazenagem = itemDaNota.IdLocalDeArmazenagem,
                            Quantidade = itemDaNota.Quantidade,
                            Valor = itemDaNota.Valor,
                            ValorDesconto = itemDaNota.ValorDesconto,
                            IdUnidadeDeMedidaDaNota = itemDaNota.IdUnidade,
                            IdUnidadeDeMedidaDaOrdem = itemDaOrdem.IdUnidadeDeMedida
                        };

            var detalhamento = new DetalhamentoDeEntregasDTO();
            detalhamento.Detalhes = query.ToList();
            return detalhamento;
        }
    }
}
