using Domain.entity;

namespace Domain.collection
{
  public class AnalisesDeSoloMacroCollection : BasicEntitiesCollection<AnaliseDeSoloMacro>
  {
    public AnalisesDeSoloMacroCollection()
    {}


    public AnalisesDeSoloMacroCollection(AnaliseDeSoloMacro[] analises)
    {
      foreach (AnaliseDeSoloMacro ds in analises)
        Add(ds);
    }


    /// <summary>
    /// Links each analysis to its plot through IdTalhao while adding it. When talhoes is null,
    /// Talhao is left as it is.
    /// </summary>
    public AnalisesDeSoloMacroCollection(AnaliseDeSoloMacro[] analises, TalhoesCollection talhoes)
    {
      foreach (AnaliseDeSoloMacro ds in analises)
      {
        Add(ds);

        if (talhoes != null)
          ds.Talhao = talhoes.Find(ds.IdTalhao);
      }
    }


    /// <summary>
    /// Talhao becomes null for any analysis whose IdTalhao has no match in talhoes.
    /// </summary>
    public void Inject(TalhoesCollection talhoes)
    {
      foreach (AnaliseDeSoloMacro ds in this)
      {
        ds.Talhao = talhoes.Find(ds.IdTalhao);
      }
    }


    /// <summary>
    /// oldValue must be in the list; otherwise IndexOf gives -1 and the indexer throws.
    /// </summary>
    public void Replace(AnaliseDeSoloMacro oldValue, AnaliseDeSoloMacro newValue)
    {
      this[IndexOf(oldValue)] = newValue;
    }
  }
}
