/*
 * Bindable list of Fazenda entities filled from an array; Replace overwrites the first item equal
 * to oldValue and throws if none is found.
 */
using Domain.entity;

namespace Domain.collection
{
  public class FazendasCollection : BasicEntitiesCollection<Fazenda>
  {
    public FazendasCollection()
    { }


    public FazendasCollection(Fazenda[] fazendas)
    {
      foreach (Fazenda f in fazendas)
        Add(f);
    }


    public void Replace(Fazenda oldValue, Fazenda newValue)
    {
      this[IndexOf(oldValue)] = newValue;
    }
  }
}
