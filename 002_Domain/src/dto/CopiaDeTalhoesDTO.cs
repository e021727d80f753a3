/*
 * Pairs an origin side and a destination side for one Fazenda. Each side has a year id, a list of
 * selectable AnoAgricolaDTO years and a list of TalhaoDTO rows.
 */
using System.Collections.Generic;

namespace Domain.dto
{
  public class CopiaDeTalhoesDTO
  {
    #region Internal classes
    public class TalhaoDTO
    {
      #region Private properties
      private string codigoDoTalhao;
      private string nomeDoTalhao;
      /// <summary>
      /// New rows start UNCHANGED, so Caption shows no "+ " until Status is set to ADDED.
      /// </summary>
      private Domain.type.State status = Domain.type.State.UNCHANGED;
      #endregion


      #region Public properties
      public int IdTalhao { get; set; }
      public int IdAnoAgricola { get; set; }
      public string CodigoDoTalhao 
      {
        get { return codigoDoTalhao; }
        set { codigoDoTalhao = value; }
      }


      public string Caption
      {
        get 
        {
          // Builds the display text: "+ " when Status is ADDED, then the code, then " - " only if
          // a code exists, then the name. For example, ADDED with code "T1" and name "Norte" gives
          // "+ T1 - Norte", and an UNCHANGED row with no code gives just "Norte".
          string c = Status == Domain.type.State.ADDED ? "+ " : "";
          c += codigoDoTalhao;
          c += (string.IsNullOrEmpty(codigoDoTalhao) ? "" : " - ") + nomeDoTalhao;

          return c;
        }
      }


      public string NomeDoTalhao
      {
        get { return nomeDoTalhao; }
        set { nomeDoTalhao = value; }
      }
      public decimal AreaUtil { get; set; }
      public Domain.type.State Status
      {
        get { return status; }
        set { status = value; }
      }
      #endregion
    }


    public class AnoAgricolaDTO
    {
      #region Public properties
      public int IdAnoAgricola { get; set; }
      public string Nome { get; set; }
      #endregion
    }
    #endregion


    #region Public properties
    public int IdFazenda { get; set; }
    public string NomeDaFazenda { get; set; }
    public string UnidadeDeArea { get; set; }
    public int IdAnoDeOrigem { get; set; }
    public int IdAnoDeDestino { get; set; }
    public List<TalhaoDTO> TalhoesDeOrigem { get; set; }
    public List<TalhaoDTO> TalhoesDeDestino { get; set; }
    public List<AnoAgricolaDTO> AnosDeOrigem { get; set; }
    public List<AnoAgricolaDTO> AnosDeDestino { get; set; }
    #endregion
  }
}
