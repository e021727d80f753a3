/*
 * Maps rows of view_pedidoDeRacao with per-order quantity totals through LINQ to SQL.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name = "view_pedidoDeRacao")]
   public class ViewPedidoDeRacao {
      [Column]
      public int IdPedidoDeRacao { get; set; }

      [Column]
      public int IdGranja { get; set; }

      [Column]
      public string NomeDaGranja { get; set; }

      [Column]
      public DateTime DataDeEmissao { get; set; }

      /// <summary>
      /// Nullable; null on orders that are not cancelled.
      /// </summary>
      [Column]
      public DateTime? DataDeCancelamento { get; set; }

      [Column]
      public int QuantidadePedida { get; set; }

      [Column]
      public int QuantidadeProgramada { get; set; }

      [Column]
      public int QuantidadeExpedida { get; set; }

      [Column]
      public int QuantidadeRecebida { get; set; }

      /// <summary>
      /// Unmapped; starts false on each row read from the view.
      /// </summary>
      public bool IsSummary { get; set; }
   }
}
