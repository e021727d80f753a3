/*
 * Fills technical-loss entities, either from the business object or from one line of a batch-entry
 * DTO.
 */
namespace Domain.adapter
{
    using Domain.bo;
    using Domain.entity;
    using Domain.dto;
    public class QuebraTecnicaAdapter : AdapterBase
    {
        /// <summary>
        /// This is the only overload that passes a TimeStamp on to Copia.
        /// </summary>
        public void Adapta(QuebraTecnicaBO bo, QuebraTecnica entity)
        {
            entity.Data = bo.Data;
            entity.Id = bo.Id;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdLocalDeArmazenagem = bo.IdLocalDeArmazenagem;
            entity.NumeroDoLote = bo.NumeroDoLote;
            entity.Percentagem = bo.Percentagem;
            entity.Quantidade = bo.Quantidade;
            this.Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Date and stock item come from parameters shared by the whole batch, while location, lot,
        /// percentage and quantity come from the line. No TimeStamp is handled here.
        /// </summary>
        public void Adapta(LancamentoDeQuebrasTecnicasDTO.Item item, System.DateTime data, int idItemDeEstoque, QuebraTecnica entity)
        {
            entity.Data = data;
            entity.Id = item.Id;
            entity.IdItemDeEstoque = idItemDeEstoque;
            entity.IdLocalDeArmazenagem = item.IdLocalDeArmazenagem;
            entity.NumeroDoLote = item.NumeroDoLote;
            entity.Percentagem = item.PercentagemQuebra;
            entity.Quantidade = item.QuantidadeQuebra;
        }
    }
}
