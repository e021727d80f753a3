/*
 * Bindable list of Perfil entities; UsuariosCollection.Inject resolves each user's IdPerfil
 * against it through the inherited Find(int).
 */
using Domain.entity;

namespace Domain.collection
{
  public class PerfisCollection : BasicEntitiesCollection<Perfil>
  {
    public PerfisCollection()
    { }


    public PerfisCollection(Perfil[] perfis)
    {
      foreach (Perfil p in perfis)
        Add(p);
    }


    public void Replace(Perfil oldValue, Perfil newValue)
    {
      this[IndexOf(oldValue)] = newValue;
    }
  }
}
