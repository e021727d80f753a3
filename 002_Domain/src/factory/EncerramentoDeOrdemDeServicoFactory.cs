/*
 * Builds the DTO used to close a service order, copying the machine and implement data and the
 * hour-meter readings from the order.
 */
using Domain.bo;
using Domain.dto;

namespace Domain.factory
{
    public class EncerramentoDeOrdemDeServicoFactory
    {
        public EncerramentoDeOrdemDeServicoDTO Cria(OrdemDeServicoBO ordem)
        {
            var dto = new EncerramentoDeOrdemDeServicoDTO();
            dto.IdOrdem = ordem.Id;
            // When the order has no realization date, the final execution date is used instead.
            dto.DataRealizacao = ordem.DataRealizacao ?? ordem.DataExecucaoFinal;
            dto.IdItemDeImobilizado = ordem.IdMaquina;
            dto.IdItemDeImobilizado2 = ordem.IdImplemento;
            dto.NomeDoItemDeImobilizado = ordem.DescricaoDaMaquina;
            dto.NomeDoItemDeImobilizado2 = ordem.DescricaoDoImplemento;
            dto.HorimetroInicial = ordem.HorimetroInicial;
            dto.HorimetroFinal = ordem.HorimetroFinal;
            // Missing worked hours become 0 rather than null in the DTO.
            dto.HorasTrabalhadas = ordem.HorasTrabalhadas ?? 0;
            return dto;
        }
    }
}
