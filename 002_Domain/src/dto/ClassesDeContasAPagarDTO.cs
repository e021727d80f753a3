/*
 * Plain holder for a list of ClasseDTO rows, each with an id, a name, optional start and end day
 * counts and an error flag.
 */
using System.Collections.Generic;

namespace Domain.dto
{
  public class ClassesDeContasAPagarDTO
  {
    #region Inter classes
    public class ClasseDTO
    {
      #region Private properties
      private int idClasse;
      private string nome;
      /// <summary>
      /// Both bounds may be null, and nothing here compares DiasInicial with DiasFinal; HasErrors
      /// is only stored, to be set by whatever validates the rows.
      /// </summary>
      private int? diasInicial;
      private int? diasFinal;
      private bool hasErrors;
      #endregion

      #region Properties
      public int IdClasse
      {
        get { return idClasse; }
        set { idClasse = value; }
      }


      public string Nome
      {
        get { return nome; }
        set { nome = value; }
      }


      public int? DiasInicial
      {
        get { return diasInicial; }
        set { diasInicial = value; }
      }


      public int? DiasFinal
      {
        get { return diasFinal; }
        set { diasFinal = value; }
      }


      public bool HasErrors
      {
        get { return hasErrors; }
        set { hasErrors = value; }
      }
      #endregion
    }
    #endregion


    #region Private properties
    /// <summary>
    /// Null until assigned.
    /// </summary>
    private List<ClasseDTO> classes;
    #endregion

    #region Properties
    public List<ClasseDTO> Classes 
    {
      get { return classes; }
      set { classes = value; }
    }
    #endregion
  }
}
