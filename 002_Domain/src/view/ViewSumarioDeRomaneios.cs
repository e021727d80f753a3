/*
 * Maps rows of view_sumarioDeRomaneios, giving a romaneio count and origin and destination net
 * weights per company, harvest, year and culture.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name = "view_sumarioDeRomaneios")]
   public class ViewSumarioDeRomaneios {
      [Column]
      public int IdEmpresa { get; set; }

      [Column]
      public string Safra { get; set; }

      [Column]
      public int IdAnoAgricola { get; set; }

      [Column]
      public int IdCultura { get; set; }

      [Column]
      public string NomeDoAnoAgricola { get; set; }

      [Column]
      public string NomeDaCultura { get; set; }

      [Column]
      public int NumeroDeRomaneios { get; set; }

      /// <summary>
      /// Both are ints, so the view's sums must fit Int32; a NULL here throws on read.
      /// </summary>
      [Column] public int PesoLiquidoFinalOrigem { get; set; }
      [Column] public int PesoLiquidoFinalDestino { get; set; }
   }
}
