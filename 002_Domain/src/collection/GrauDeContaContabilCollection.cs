/*
 * Bindable list of GrauDeContaContabil entities built from an array; Replace puts newValue in the
 * slot of the first item equal to oldValue, which must be present.
 */
using Domain.entity;

namespace Domain.collection
{
  public class GrauDeContaContabilCollection : BasicEntitiesCollection<GrauDeContaContabil>
  {
    public GrauDeContaContabilCollection()
    { }

    public GrauDeContaContabilCollection(GrauDeContaContabil[] graus)
    {
      foreach (GrauDeContaContabil g in graus)
        this.Add(g);
    }

    public void Replace(GrauDeContaContabil oldValue, GrauDeContaContabil newValue)
    {
      this[IndexOf(oldValue)] = newValue;
    }
  }
}
