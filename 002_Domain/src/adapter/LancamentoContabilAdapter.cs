/*
 * Converts an accounting entry BO and each of its partidas into entities. The header's date and
 * value are nullable on the BO and are unwrapped with .Value, so both must be set before calling.
 * Each partida entity takes its date, company and forecast flag from the parent entry, not from
 * the partida.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class LancamentoContabilAdapter : AdapterBase
    {
        public void Adapta (LancamentoContabilBO bo, LancamentoContabil entity)
        {
            // Throws InvalidOperationException when DataReferencia is null. The same applies to
            // Valor below.
            entity.DataReferencia = bo.DataReferencia.Value;
            entity.Historico = bo.Historico;
            entity.IdAnoAgricola = bo.IdAnoAgricola;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdOrigem = bo.IdOrigem;
            entity.IsPrevisao = bo.IsPrevisao;
            entity.IsTransferenciaDeSaldo = bo.IsTransferenciaDeSaldo;
            entity.NumeroDocumento = bo.NumeroDocumento;
            entity.Origem = bo.Origem;
            entity.Valor = bo.Valor.Value;
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }

        public void Adapta (LancamentoContabilBO lancamento, LancamentoContabilBO.Partida bo, PartidaContabil entity)
        {
            this.Copia (bo.TimeStamp, entity.TimeStamp);
            entity.DataReferencia = lancamento.DataReferencia.Value;
            entity.IdCentroDeCusto = bo.IdCentroDeCustos;
            // A missing client or supplier is stored as 0 rather than null.
            entity.IdClienteFornecedor = bo.IdClienteFornecedor ?? 0;
            entity.IdContaContabil = bo.IdContaContabil;
            entity.IdEmpresa = lancamento.IdEmpresa;
            entity.IdLancamento = bo.IdLancamento;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocios;
            entity.IdVinculo = bo.IdVinculo;
            entity.IsPrevisao = lancamento.IsPrevisao;
            // Nature depends only on whether a credit value exists. A partida with neither value
            // is labelled "DEBITO".
            entity.Natureza = bo.ValorCredito.HasValue ? "CREDITO" : "DEBITO";
            entity.Quantidade = bo.Quantidade;
            entity.TipoDeVinculo = bo.TipoDeVinculo;
            // Credit takes precedence over debit. For example, credit 100 with debit null gives
            // 100 as CREDITO, and both null gives 0 as DEBITO.
            entity.Valor = (bo.ValorCredito.HasValue || bo.ValorDebito.HasValue) ?
                (bo.ValorCredito ?? bo.ValorDebito.Value) : 0;
            entity.Historico = bo.Historico;
        }
    }
}
