/*
 * Maps rows of view_projecaoDeValorDeEstoque, one per scenario, location, company and item,
 * carrying the current quantity, cost, price, discount and revenue figures as supplied by the
 * view; nothing is computed in the class.
 */
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name = "view_projecaoDeValorDeEstoque")]
   public class ViewProjecaoDeValorDeEstoque {
      [Column]
      public int IdCenario { get; set; }

      [Column]
      public string NomeDoCenario { get; set; }

      [Column]
      public int IdLocal { get; set; }

      [Column]
      public string NomeDoLocal { get; set; }

      [Column]
      public int IdEmpresa { get; set; }

      /// <summary>
      /// The only nullable key here; filters on it must allow null as well as a value.
      /// </summary>
      [Column]
      public int? IdUnidadeDeNegocio { get; set; }

      [Column]
      public int IdItem { get; set; }

      [Column]
      public string NomeDoItem { get; set; }

      [Column]
      public decimal QuantidadeAtual { get; set; }

      [Column]
      public decimal Custo { get; set; }

      /// <summary>
      /// PrecoBruto, PercentagemDeDesconto, DescontoPorSaca, ReceitaBruta and
      /// DescontosDaReceitaBruta are non-nullable decimals, so a NULL in the view throws on read.
      /// </summary>
      [Column]
      public decimal PrecoBruto { get; set; }

      [Column]
      public decimal PercentagemDeDesconto { get; set; }

      [Column]
      public decimal DescontoPorSaca { get; set; }

      [Column]
      public decimal ReceitaBruta { get; set; }

      [Column]
      public decimal DescontosDaReceitaBruta { get; set; }
   }
}
