/*
 * Bindable list of Banco entities filled from an array; Replace needs oldValue to be present in
 * the list.
 */
using Domain.entity;

namespace Domain.collection
{
  public class BancosCollection : BasicEntitiesCollection<Banco>
  {
    public BancosCollection()
    { }

    public BancosCollection(Banco[] bancos)
    {
      foreach (Banco b in bancos)
        Add(b);
    }

    public void Replace(Banco oldValue, Banco newValue)
    {
      this[IndexOf(oldValue)] = newValue;
    }
  }
}
