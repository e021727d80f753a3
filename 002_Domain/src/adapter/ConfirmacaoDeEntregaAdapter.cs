/*
 * Maps a delivery confirmation and its item and volume lines onto persistence entities. The header
 * overload copies fields and passes both timestamps to the base-class Copia helper. The line
 * overloads take the confirmation key as an argument and make no Copia call.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class ConfirmacaoDeEntregaAdapter : AdapterBase
    {
        public void Adapta(ConfirmacaoDeEntrega confirmacao, ConfirmacaoDeEntregaEntity entity)
        {
            entity.DataDaEntrega = confirmacao.DataDaEntrega;
            entity.Id = confirmacao.Id;
            entity.IdNota = confirmacao.IdNota;
            entity.NumeroNFEntrada = confirmacao.NumeroNFEntrada;
            entity.NumeroRomaneioEntrada = confirmacao.NumeroRomaneioEntrada;
            entity.NumeroTicketEntrada = confirmacao.NumeroTicketEntrada;
            entity.Observacoes = confirmacao.Observacoes;

            Copia(confirmacao.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// The parent key comes from idConfirmacao, not from the item. The received quantity and
        /// values (the Entrada-suffixed properties) fill the entity's plain Quantidade, ValorTotal
        /// and ValorUnitario.
        /// </summary>
        public void Adapta(ConfirmacaoDeEntrega.Item item, ItemDeConfirmacaoDeEntregaEntity entity, int idConfirmacao)
        {
            entity.Id = item.Id;
            entity.IdConfirmacao = idConfirmacao;
            entity.IdItemDeNota = item.IdItemDeNota;
            entity.Quantidade = item.QuantidadeEntrada;
            entity.ValorTotal = item.ValorTotalEntrada;
            entity.ValorUnitario = item.ValorUnitarioEntrada;
        }

        /// <summary>
        /// Volumes follow the same pattern: received gross weight, net weight and quantity go into
        /// the unsuffixed columns.
        /// </summary>
        public void Adapta(ConfirmacaoDeEntrega.Volume volume, VolumeDeConfirmacaoDeEntregaEntity entity, int idConfirmacao)
        {
            entity.Id = volume.Id;
            entity.IdConfirmacao = idConfirmacao;
            entity.IdVolumeDeNota = volume.IdVolumeDeNota;
            entity.PesoBruto = volume.PesoBrutoEntrada;
            entity.PesoLiquido = volume.PesoLiquidoEntrada;
            entity.Quantidade = volume.QuantidadeEntrada;
        }
    }
}
