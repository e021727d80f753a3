/*
 * Flattens a storage cost BO into its entity. The BO's Quinzena object is split into separate
 * year, month and fortnight-number columns, and the stock movement and cost figures are copied
 * across. Unlike most adapters here, no timestamp is passed to Copia.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.adapter
{
    public class CustoDeArmazenagemAdapter : AdapterBase
    {
        public void Adapta (CustoDeArmazenagemBO bo, CustoDeArmazenagemEntity entity)
        {
            // bo.Quinzena must be non-null. Its three parts become three separate entity columns.
            entity.Ano = bo.Quinzena.Ano;
            entity.Mes = bo.Quinzena.Mes;
            entity.Quinzena = bo.Quinzena.Numero;
            entity.BaseDeCalculo = bo.BaseDeCalculo;
            entity.CustoArmazenagem = bo.CustoArmazenagem;
            entity.CustoRecepcao = bo.CustoRecepcao;
            entity.Entradas = bo.Entradas;
            entity.Estoque = bo.Estoque;
            entity.Id = bo.Id;
            entity.IdItemDeEstoque = bo.IdItemDeEstoque;
            entity.IdLocalDeArmazenagem = bo.IdLocalDeArmazenagem;
            entity.QuebraTecnica = bo.QuebraTecnica;
            entity.Saidas = bo.Saidas;
        }
    }
}
