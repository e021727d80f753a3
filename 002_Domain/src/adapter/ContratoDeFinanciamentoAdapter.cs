/*
 * Maps a ContratoDeFinanciamentoBO onto an existing entity in place.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class ContratoDeFinanciamentoAdapter : AdapterBase
    {
        public void Adapta(ContratoDeFinanciamentoBO bo, ContratoDeFinanciamentoEntity entity)
        {
            // TimeStamp is copied first, so if the copy throws, no other entity field has changed
            // yet.
            Copia(bo.TimeStamp, entity.TimeStamp);
            entity.Id = bo.Id;
            entity.DataDaContratacao = bo.DataDaContratacao;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdFornecedor = bo.IdFornecedor;
            entity.NumeroDoContrato = bo.NumeroDoContrato;
        }
    }
}
