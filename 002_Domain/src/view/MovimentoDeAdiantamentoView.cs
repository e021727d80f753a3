/*
 * Maps per-date credit, debit and net totals for an IdContaDeAdiantamento; [Table] has no Name, so
 * LINQ to SQL reads the object named after the class.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table]
   public class MovimentoDeAdiantamentoView {
      [Column]
      public int IdContaDeAdiantamento {get; set;}
      [Column]
      public DateTime Data {get; set;}
      [Column]
      public decimal ValorCreditos {get; set;}
      [Column]
      public decimal ValorDebitos {get; set;}
      [Column]
      public decimal ValorLiquido {get; set;}
   }
}
