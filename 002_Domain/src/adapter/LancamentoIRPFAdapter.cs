/*
 * Maps an IRPF posting and its entries onto entities. An entry's separate debit and credit values
 * become one value plus a nature label.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class LancamentoIRPFAdapter : AdapterBase
    {
        public void Adapta(LancamentoIRPFBO bo, LancamentoIRPFEntity entity)
        {
            Copia(bo.TimeStamp, entity.TimeStamp);
            entity.DataReferencia = bo.DataReferencia;
            entity.Historico = bo.Historico;
            entity.Id = bo.Id;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdOrigem = bo.IdOrigem;
            entity.NumeroDocumento = bo.NumeroDocumento;
            entity.Valor = bo.Valor;
        }

        public void Adapta(LancamentoIRPFBO.Partida bo, PartidaIRPFEntity entity)
        {
            Copia(bo.TimeStamp, entity.TimeStamp);
            entity.Historico = bo.Historico;
            entity.Id = bo.Id;
            entity.IdContaIRPF = bo.IdContaIRPF;
            entity.IdLancamento = bo.IdLancamento;
            entity.IdLancamentoProvisao = bo.IdLancamentoProvisao;
            entity.IdPartidaProvisao = bo.IdPartidaProvisao;
            // Any debit value, even zero, makes the entry DEBITO. Only a null debit yields
            // CREDITO.
            entity.Natureza = bo.ValorDebito == null ? "CREDITO" : "DEBITO";
            // For example, ValorDebito 150 with ValorCredito 80 gives 150. A null debit with a
            // null credit gives CREDITO with 0.
            entity.Valor = (bo.ValorDebito == null) ? bo.ValorCredito ?? 0 : bo.ValorDebito.Value;
        }
    }
}
