/*
 * Holds one reconciliation record for a ContaCorrente, with its user, entry count, and reconciled
 * and statement balances.
 */
using System;

namespace Domain.dto
{
  public class ConciliacaoDeSaldoDTO
  {
    #region Private properties
    private DateTime? ultimaData;
    private DateTime? data;
    #endregion

    #region Public properties
    public int IdConciliacaoDeSaldo { get; set; }
    public int IdContaCorrente { get; set; }
    public int IdUsuario { get; set; }
    public string NomeDoUsuario { get; set; }
    public DateTime? UltimaData
    {
      get { return ultimaData; }
      // SpecifyKind only relabels and does not convert: a local 10:00 stays 10:00 but is marked
      // Utc, and null stays null.
      set { ultimaData = value.HasValue ? DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : (DateTime?)null; }
    }
    public DateTime? Data
    {
      get { return data; }
      set { data = value.HasValue ? DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : (DateTime?)null; }
    }
    public int NumeroDeLancamentos { get; set; }
    public decimal SaldoConciliado { get; set; }
    public decimal SaldoExtrato { get; set; }
    #endregion
  }
}
