/*
 * Copies a CategoriaDeClienteFornecedorBO's Ativa, Id and Nome onto its entity and hands the
 * timestamp to the inherited Copia helper.
 */
using Domain.bo;
using Domain.entity;

namespace Domain.adapter
{
    public class CategoriaDeClienteFornecedorAdapter : AdapterBase
    {
        public void Adapta (CategoriaDeClienteFornecedorBO bo, CategoriaDeClienteFornecedorEntity entity)
        {
            entity.Ativa = bo.Ativa;
            entity.Id = bo.Id;
            entity.Nome = bo.Nome;
            Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
