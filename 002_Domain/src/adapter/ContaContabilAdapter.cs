/*
 * Copies a chart-of-accounts business object onto its entity, including Id and the concurrency
 * timestamp.
 */
using Domain.bo;
using Domain.entity;
using RENRAVO.Infra;

namespace Domain.adapter
{
    public class ContaContabilAdapter : AdapterBase
    {
        public void Adapta(ContaContabilBO bo, ContaContabil entity)
        {
            entity.Ativa = bo.Ativa;
            entity.Classificacao = bo.Classificacao;
            entity.CodigoReduzido = bo.CodigoReduzido;
            entity.GrupoDoDRE = bo.GrupoDoDRE;
            entity.Grau = bo.Grau;
            entity.GrupoDeOrcamentoAgricola =  bo.GrupoDeOrcamentoAgricola;
            entity.Id =  bo.Id;
            entity.IdContaMae = bo.IdContaMae;
            entity.IdContaIRPF =  bo.IdContaIRPF;
            entity.Natureza =  bo.Natureza;
            entity.Nome =  bo.Nome;
            entity.SequenciaClassificacao =  bo.SequenciaClassificacao;
            entity.TipoDeCustoVariavel =  bo.TipoDeCustoVariavel;
            entity.ClassificacaoDestino =  bo.ClassificacaoDestino;
            // The timestamp goes through the inherited Copia rather than plain assignment, with
            // the business object's array as the first argument and the entity's as the second.
            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
