/*
 * Bindable list of ItemDeRequisicaoDeCompra entities filled from an array; Replace writes newValue
 * over the first item equal to oldValue, and an absent oldValue makes the indexer throw
 * ArgumentOutOfRangeException.
 */
using Domain.entity;

namespace Domain.collection
{
  public class ItensDeRequisicaoDeComprasCollection : BasicEntitiesCollection<ItemDeRequisicaoDeCompra>
  {
    public ItensDeRequisicaoDeComprasCollection()
    {}


    public ItensDeRequisicaoDeComprasCollection(ItemDeRequisicaoDeCompra[] itens)
    {
      foreach (ItemDeRequisicaoDeCompra i in itens)
        Add(i);
    }


    public void Replace(ItemDeRequisicaoDeCompra oldValue, ItemDeRequisicaoDeCompra newValue)
    {
      this[IndexOf(oldValue)] = newValue;
    }
  }
}
