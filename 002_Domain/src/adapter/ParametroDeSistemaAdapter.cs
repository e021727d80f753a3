/*
 * Copies a system parameter's description, protected flag and value onto its entity and passes
 * both timestamps to the base-class Copia helper.
 */
#region

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class ParametroDeSistemaAdapter : AdapterBase
    {
        public void Adapta(ParametroDeSistemaBO bo, ParametroDeSistema entity)
        {
            entity.Descricao = bo.Descricao;
            entity.Protegido = bo.Protegido;
            entity.Valor = bo.Valor;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
