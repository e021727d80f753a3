/*
 * Bindable list of Usuario entities whose Inject sets each user's Perfil from a PerfisCollection
 * by IdPerfil.
 */
using Domain.entity;

namespace Domain.collection
{
  public class UsuariosCollection : BasicEntitiesCollection<Usuario>
  {
    public UsuariosCollection()
    { }


    public UsuariosCollection(Usuario[] usuarios)
    {
      foreach (Usuario u in usuarios)
        Add(u);
    }


    public void Inject(PerfisCollection perfis)
    {
      foreach (Usuario u in this)
      {
        // A user whose IdPerfil has no match gets a null Perfil, overwriting any earlier value.
        u.Perfil = perfis.Find(u.IdPerfil);
      }
    }
  

    public void Replace(Usuario oldValue, Usuario newValue)
    {
      this[IndexOf(oldValue)] = newValue;
    }
  }
}
