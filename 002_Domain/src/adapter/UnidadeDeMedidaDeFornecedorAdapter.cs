/*
 * Builds a supplier unit-of-measure entity from a DTO row. The row's AbreviaturaOriginal becomes
 * the entity's Abreviatura, and the supplier and unit keys are copied. There is no timestamp step.
 */
#region Usings

using Domain.dto;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class UnidadeDeMedidaDeFornecedorAdapter : AdapterBase
    {
        public void Adapta(UnidadesDeMedidaDeFornecedorDTO.Item unidade, UnidadeDeMedidaDeFornecedorEntity entity)
        {
            entity.Abreviatura = unidade.AbreviaturaOriginal;
            entity.IdFornecedor = unidade.IdFornecedor;
            entity.IdUnidade = unidade.IdUnidade;
        }
    }
}
