/*
 * Maps rows of view_parcelaDeOrdemDeCompra, giving one due date per row with total, receivable,
 * original and adjusted instalment values for an IdOrdem; LINQ to SQL can query it but not save
 * it, since it has no primary key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name = "view_parcelaDeOrdemDeCompra")]
   public class ViewParcelaDeOrdemDeCompra {
      [Column]
      public int IdOrdem { get; set; }

      [Column]
      public DateTime DataVencimento { get; set; }

      [Column]
      public decimal ValorTotal { get; set; }

      [Column]
      public decimal ValorAReceber { get; set; }

      [Column]
      public decimal ValorOriginalDaParcela { get; set; }

      [Column]
      public decimal ValorAjustadoDaParcela { get; set; }
   }
}
