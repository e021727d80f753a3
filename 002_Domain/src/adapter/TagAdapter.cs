/*
 * Maps tag business objects, their allowed values and their screen associations onto proxies and
 * entities, one overload per pair.
 */
namespace Domain.adapter
{
    using Domain.bo;
    using Domain.entity;
    using Domain.proxy;

    public class TagAdapter : AdapterBase
    {
        public void Adapta(TagBO bo, TagProxy proxy)
        {
            proxy.Id = bo.Id;
            proxy.Nome = bo.Nome;
        }

        /// <summary>
        /// Only this overload passes a TimeStamp to Copia. The value and association overloads copy
        /// plain fields only.
        /// </summary>
        public void Adapta(TagBO bo, TagEntity entity)
        {
            entity.Id = bo.Id;
            entity.Nome = bo.Nome;
            this.Copia(bo.TimeStamp, entity.TimeStamp);
        }

        public void Adapta(TagBO.ValorDeTag bo, ValorDeTagEntity entity)
        {
            entity.Id = bo.Id;
            entity.IdTag = bo.IdTag;
            entity.Valor = bo.Valor;
        }

        /// <summary>
        /// Copies the label, the screen and the required flag of the association.
        /// </summary>
        public void Adapta(TagBO.Associacao bo, AssociacaoDeTagEntity entity)
        {
            entity.Id = bo.Id;
            entity.IdTag = bo.IdTag;
            entity.Obrigatorio = bo.Obrigatorio;
            entity.Rotulo = bo.Rotulo;
            entity.Tela = bo.Tela;
        }
    }
}
