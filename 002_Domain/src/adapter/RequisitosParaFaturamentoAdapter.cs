/*
 * Copies a client's three billing requirement settings, together with the record and client ids,
 * from the DTO onto its entity.
 */
using Domain.entity;
using Domain.dto;

namespace Domain.adapter
{
    public class RequisitosParaFaturamentoAdapter : AdapterBase
    {
        public void Adapta (RequisitosParaFaturamentoDTO dto, RequisitosParaFaturamentoEntity entity)
        {
            entity.Id = dto.Id;
            entity.IdCliente = dto.IdCliente;
            entity.NotaFiscalEmPdf = dto.NotaFiscalEmPdf;
            entity.NotaFiscalEmXml = dto.NotaFiscalEmXml;
            entity.RequisicaoDeServicoExterno = dto.RequisicaoDeServicoExterno;
            // The DTO names this member Timestamp and the entity names it TimeStamp; Copia
            // receives the DTO's value first.
            Copia (dto.Timestamp, entity.TimeStamp);
        }
    }
}
