/*
 * Maps rows of the view view_demandaDeInsumo to LINQ to SQL properties matched to columns by name;
 * no column is marked IsPrimaryKey, so the entity can be queried but not submitted as a change.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name = "view_demandaDeInsumo")]
   public class DemandaDeInsumo {
      [Column]
      public int IdAnoAgricola {get; set;}

      [Column]
      public int IdVersaoDeOrcamento {get; set;}

      [Column]
      public int IdEmpresa {get; set;}

      [Column]
      public int IdFazenda {get; set;}

      [Column]
      public string Safra {get; set;}

      [Column]
      public int IdCultura {get; set;}

      /// <summary>
      /// Area, Quantidade and CustoTotal are non-nullable decimals, so a NULL in these view columns
      /// makes materialization throw.
      /// </summary>
      [Column]
      public decimal Area {get; set;}

      [Column]
      public int IdItemDeEstoque {get; set;}

      [Column]
      public decimal Quantidade {get; set;}

      [Column]
      public decimal CustoTotal {get; set;}
   }
}
