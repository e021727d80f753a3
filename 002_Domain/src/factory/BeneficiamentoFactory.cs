/*
 * Creates a BeneficiamentoBO dated today with an empty product list, and creates product lines
 * bound to a stock item.
 */
using System;
using System.Collections.Generic;
using Domain.bo;

namespace Domain.factory
{
    public class BeneficiamentoFactory
    {
        public BeneficiamentoBO Cria()
        {
            return new BeneficiamentoBO()
            {
                Data = DateTime.Today,
                Produtos = new List<BeneficiamentoBO.Produto>()
            };
        }

        /// <summary>
        /// IdItemDeEstoque is copied from the item at creation, and a null item throws
        /// NullReferenceException.
        /// </summary>
        public BeneficiamentoBO.Produto CriaProduto(ItemDeEstoqueBO itemDeEstoque)
        {
            return new BeneficiamentoBO.Produto()
            {
                ItemDeEstoque = itemDeEstoque,
                IdItemDeEstoque = itemDeEstoque.Id
            };
        }
    }
}
