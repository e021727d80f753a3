/*
 * Maps rows of view_operacaoAgricola and derives three ratios from the area and hours columns,
 * each rounded to two decimals and falling back to 0 when its divisor is not positive.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name="view_operacaoAgricola")]
   public class ViewOperacaoAgricola {
      [Column]
      public int IdAnoAgricola { get; set; }

      [Column]
      public string Safra { get; set; }

      [Column]
      public int IdCultura { get; set; }

      [Column]
      public int IdFazenda { get; set; }

      [Column]
      public int IdOperacaoAgricola { get; set; }

      [Column]
      public string NomeDoAnoAgricola { get; set; }

      [Column]
      public string NomeDaCultura { get; set; }

      [Column]
      public string NomeDaFazenda { get; set; }

      [Column]
      public string NomeDaOperacao { get; set; }

      [Column]
      public decimal AreaDePlantio { get; set; }

      [Column]
      public decimal AreaOrdenada { get; set; }

      [Column]
      public decimal AreaRealizada { get; set; }

      [Column]
      public decimal HorasTrabalhadas { get; set; }

      public decimal PercentagemDaAreaDePlantio {
         get {
            // !(x > 0) covers both zero and negative areas and prevents division by zero. Example:
            // AreaRealizada 45 over AreaDePlantio 120 gives 37.50.
            if (!(AreaDePlantio > 0))
               return 0;
            // Math.Round on decimal rounds midpoints to even by default, so 12.345 becomes 12.34.
            return Math.Round(AreaRealizada / AreaDePlantio * 100, 2);
         }
      }

      public decimal PercentagemDaAreaOrdenada {
         get {
            if (!(AreaOrdenada > 0))
               return 0;
            // Same guard against the ordered area: 45 realized over 50 ordered gives 90.00.
            return Math.Round((AreaRealizada / AreaOrdenada) * 100, 2);
         }
      }

      public decimal HorasTrabalhadasPorHectare {
         get {
            // Example: 30 hours over 12 hectares realized gives 2.50; no realized area gives 0.
            if (!(AreaRealizada > 0))
               return 0;
            return Math.Round(HorasTrabalhadas / AreaRealizada, 2);
         }
      }

      /// <summary>
      /// Unmapped; rows read from the view start false.
      /// </summary>
      public bool IsSummary { get; set; }
   }
}
