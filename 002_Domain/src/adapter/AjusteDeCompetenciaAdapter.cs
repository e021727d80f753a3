/*
 * Copies a competence adjustment's keys, original and adjusted reference dates, value, document
 * number, posting key and notes onto its entity without conversion, then passes both timestamps to
 * the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class AjusteDeCompetenciaAdapter : AdapterBase
    {
        public void Adapta(AjusteDeCompetencia bo, AjusteDeCompetenciaEntity entity)
        {
            entity.Id = bo.Id;
            entity.DataDeReferenciaAjustada = bo.DataDeReferenciaAjustada;
            entity.DataDeReferenciaOriginal = bo.DataDeReferenciaOriginal;
            entity.IdContaContabil = bo.IdContaContabil;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.Valor = bo.Valor;
            entity.NumeroDocumento = bo.NumeroDocumento;
            entity.IdLancamento = bo.IdLancamento;
            entity.Observacoes = bo.Observacoes;

            // The entity's TimeStamp is passed as an argument here rather than reassigned.
            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
