/*
 * Maps rows of view_movimentacaoDeGraos and derives, without storing it, the weight gap between
 * origin and destination.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name = "view_movimentacaoDeGraos")]
   public class ViewMovimentacaoDeGraos {
      [Column]
      public string NomeItemDeEstoque { get; set; }

      [Column]
      public int IdAnoAgricola { get; set; }

      [Column]
      public string TipoDeOrigem { get; set; }

      [Column]
      public string Finalidade { get; set; }

      [Column]
      public string Safra { get; set; }

      [Column]
      public int? IdFazenda { get; set; }

      [Column]
      public int? IdLocalOrigem { get; set; }

      [Column]
      public string LocalDeOrigem { get; set; }

      [Column]
      public string LocalDeDestino { get; set; }

      [Column] public int PesoLiquidoFinalOrigem { get; set; }
      [Column] public int PesoLiquidoFinalDestino { get; set; }

      public int DiferencaOrigemDestino {
         get {
            // Zero origin weight means no gap is reported. Example: origin 30000 and destination
            // 29500 give 500, but origin 0 and destination 1200 give 0 rather than -1200.
            if(PesoLiquidoFinalOrigem != 0)
               return PesoLiquidoFinalOrigem - PesoLiquidoFinalDestino;
            return 0;
         }
      }
   }
}
