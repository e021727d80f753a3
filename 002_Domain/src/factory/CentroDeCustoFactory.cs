/*
 * Derives a CentroDeCustoBO of type Produtivo from a LocalDePecuariaBO. It copies the name, the
 * active flag, IdItemDeEstoque, and the capacity with its unit, and maps IdUnidadeDeNegocio into
 * IdUnidade. Origem "Local de pecuária" and IdOrigem set to the local's id record where the cost
 * center came from.
 */
using Domain.bo;

namespace Domain.factory
{
    public class CentroDeCustoFactory
    {
        public CentroDeCustoBO Cria(LocalDePecuariaBO local)
        {
            return new CentroDeCustoBO
                       {
                           Ativo = local.Ativo,
                           Capacidade = (decimal)local.Capacidade,
                           IdItemDeEstoque = local.IdItemDeEstoque,
                           IdOrigem = local.Id,
                           IdUnidade = local.IdUnidadeDeNegocio,
                           IdUnidadeDeMedida = local.IdUnidadeDeMedidaDaCapacidade,
                           Nome = local.Nome,
                           Origem = "Local de pecuária",
                           Tipo = "Produtivo"
                       };
        }
    }
}
