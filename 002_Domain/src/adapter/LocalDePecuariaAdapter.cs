/*
 * Copies a livestock location BO field by field into its entity: company, business unit, stock
 * item, name, active flag, and capacity with its measuring unit. It then passes both timestamps to
 * the base class's Copia.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class LocalDePecuariaAdapter : AdapterBase
    {
        public void Adapta (LocalDePecuariaBO bo, LocalDePecuariaEntity entity)
        {
            entity.Ativo = bo.Ativo;
            entity.Capacidade = bo.Capacidade;
            entity.Id = bo.Id;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.IdUnidadeDeMedidaDaCapacidade = bo.IdUnidadeDeMedidaDaCapacidade;
            entity.Nome = bo.Nome;
            this.Copia (bo.TimeStamp, entity.TimeStamp);
        }
    }
}
