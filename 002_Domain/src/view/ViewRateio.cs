/*
 * Maps rows of view_rateio with debits split into allocation credits and other credits per
 * company, year, cost centre, account and reference date; no primary key, so query-only.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name = "view_rateio")]
   public class ViewRateio {
      [Column]
      public int IdEmpresa { get; set; }

      [Column]
      public int IdAnoAgricola { get; set; }

      [Column]
      public int IdCentroDeCusto { get; set; }

      [Column]
      public int IdContaContabil { get; set; }

      [Column]
      public DateTime DataReferencia { get; set; }

      [Column]
      public decimal ValorDebitos { get; set; }

      [Column]
      public decimal ValorCreditosDeRateio { get; set; }

      [Column]
      public decimal ValorOutrosCreditos { get; set; }
   }
}
