/*
 * Same shape as ClassesDeContasAPagarDTO: a list of ClasseDTO rows with id, name, optional start
 * and end day counts and an error flag.
 */
using System.Collections.Generic;

namespace Domain.dto
{
  public class ClassesDeContasAReceberDTO
  {
    #region Inter classes
    /// <summary>
    /// This nested ClasseDTO is a separate type from the one in ClassesDeContasAPagarDTO, so rows
    /// cannot be moved between the two lists without copying their fields.
    /// </summary>
    public class ClasseDTO
    {
      #region Private properties
      private int idClasse;
      private string nome;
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
