/*
 * Converts the seven billable-item status selections between a FiltroDeFaturaveisDTO's Considerar*
 * flags and a SituacoesDeFaturaveisDTO. The two overloads pair the same seven members in opposite
 * directions, so a round trip gives back the same values, and a new status has to be added to
 * both.
 */
using Domain.entity;
using Domain.dto;
using Domain.proxy;

namespace Domain.adapter
{
    public class SituacoesDeFaturaveisAdapter : AdapterBase
    {
        /// <summary>
        /// Reads the filter's Considerar* flags and writes the matching situation flags.
        /// </summary>
        public void Adapta(FiltroDeFaturaveisDTO filtro, SituacoesDeFaturaveisDTO situacoes)
        {
            situacoes.AguardandoAutorizacao = filtro.ConsiderarAguardandoAutorizacao;
            situacoes.AguardandoEncaminhamento= filtro.ConsiderarAguardandoEncaminhamento;
            situacoes.Cancelado = filtro.ConsiderarCancelado;
            situacoes.Compensado = filtro.ConsiderarCompensado;
            situacoes.RecebidoPorAdiantamento = filtro.ConsiderarRecebidoPorAdiantamento;
            situacoes.Faturado = filtro.ConsiderarFaturado;
            situacoes.FaturamentoAutorizado = filtro.ConsiderarFaturamentoAutorizado;
        }

        /// <summary>
        /// Reverse direction: the situation flags are written back into the filter's Considerar*
        /// flags, member for member.
        /// </summary>
        public void Adapta (SituacoesDeFaturaveisDTO situacoes, FiltroDeFaturaveisDTO filtro)
        {
            filtro.ConsiderarAguardandoAutorizacao = situacoes.AguardandoAutorizacao;
            filtro.ConsiderarAguardandoEncaminhamento = situacoes.AguardandoEncaminhamento;
            filtro.ConsiderarCancelado = situacoes.Cancelado;
            filtro.ConsiderarCompensado = situacoes.Compensado;
            filtro.ConsiderarRecebidoPorAdiantamento = situacoes.RecebidoPorAdiantamento;
            filtro.ConsiderarFaturado = situacoes.Faturado;
            filtro.ConsiderarFaturamentoAutorizado = situacoes.FaturamentoAutorizado;
        }
    }
}
