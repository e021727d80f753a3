/*
 * Turns a feed formula into batch ingredients: each formula item becomes one IngredienteDeBatelada
 * for the given batch, with the same product and quantity, in the formula's order.
 */
using System.Collections.Generic;
using Domain.entity;

namespace Domain.factory
{
    public class IngredienteDeBateladaFactory
    {
        public List<IngredienteDeBatelada> Cria(int idBatelada, FormulaDeRacao formula) 
        {
            List<IngredienteDeBatelada> lista = new List<IngredienteDeBatelada>();
            foreach (ItemDeFormulaDeRacao i in formula.Itens)
            {
                IngredienteDeBatelada item = new IngredienteDeBatelada();
                item.IdBatelada = idBatelada;
                item.IdProduto = i.IdProduto;
                item.Quantidade = i.Quantidade;
                lista.Add(item);
            }
            return lista;
        }
    }
}
