/*
 * Copies a stock group's name, active flag and its budget, ledger and cost/expense keys onto the
 * entity, then passes both timestamps to the base-class Copia helper.
 */
#region Usings

using Domain.bo;
using Domain.entity;

#endregion

namespace Domain.adapter
{
    public class GrupoDeEstoqueAdapter : AdapterBase
    {
        public void Adapta(GrupoDeEstoqueBO bo, GrupoDeEstoque entity)
        {
            entity.Id = bo.Id;
            entity.Nome = bo.Nome;
            entity.Ativo = bo.Ativo;
            entity.IdContaOrcamento = bo.IdContaOrcamento;
            entity.IdContaContabil = bo.IdContaContabil;
            entity.IdCustoDespesa = bo.IdCustoDespesa;

            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
