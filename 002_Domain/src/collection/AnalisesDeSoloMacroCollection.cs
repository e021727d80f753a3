/*
 * Holds AnaliseDeSoloMacro entities in a bindable list and links each one to its Talhao by
 * matching IdTalhao against a TalhoesCollection, either while constructing or later through
 * Inject.
 */
using Domain.entity;

namespace Domain.collection
{
  public class AnalisesDeSoloMacroCollection : BasicEntitiesCollection<AnaliseDeSoloMacro>
  {
    public AnalisesDeSoloMacroCollection()
    {}


    public AnalisesDeSoloMacroCollection(AnaliseDeSoloMacro[] analises)
    {
      foreach (AnaliseDeSoloMacro analise in analises)
        Add(analise);
    }


    /// <summary>
    /// Linking is skipped when talhoes is null, and an analysis whose IdTalhao has no match gets a
    /// null Talhao.
    /// </summary>
    public AnalisesDeSoloMacroCollection(AnaliseDeSoloMacro[] analises, TalhoesCollection talhoes)
    {
      foreach (AnaliseDeSoloMacro analise in analises)
      {
        Add(analise);

        if (talhoes != null)
          analise.Talhao = talhoes.Find(analise.IdTalhao);
      }
    }


    public void Inject(TalhoesCollection talhoes)
    {
      foreach (AnaliseDeSoloMacro analise in this)
      {
        analise.Talhao = talhoes.Find(analise.IdTalhao);
      }
    }


    public void Replace(AnaliseDeSoloMacro oldValue, AnaliseDeSoloMacro newValue)
    {
      this[IndexOf(oldValue)] = newValue;
    }
  }
}
