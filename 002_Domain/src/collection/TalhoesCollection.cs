/*
 * Bindable list of Talhao entities that AnalisesDeSoloMacroCollection searches by id to set each
 * analysis's Talhao; Replace needs oldValue present.
 */
using Domain.entity;

namespace Domain.collection
{
  public class TalhoesCollection : BasicEntitiesCollection<Talhao>
  {
    public TalhoesCollection()
    { }


    public TalhoesCollection(Talhao[] talhoes)
    {
      foreach (Talhao t in talhoes)
        Add(t);
    }


    public void Replace(Talhao oldValue, Talhao newValue)
    {
      this[IndexOf(oldValue)] = newValue;
    }
  }
}
