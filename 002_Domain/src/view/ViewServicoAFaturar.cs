/*
 * Maps rows of view_servicoAFaturar through LINQ to SQL, one amount still to invoice per source
 * document and client, with company and client names included for display.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   [Table(Name = "view_servicoAFaturar")]
   public class ViewServicoAFaturar {
      /// <summary>
      /// String discriminator paired with IdOrigem; IdOrigem is read as a key only together with
      /// Origem.
      /// </summary>
      [Column]
      public string Origem {get; set;}

      [Column]
      public int IdOrigem {get; set;}

      [Column]
      public int IdEmpresa {get; set;}

      [Column]
      public int IdCliente {get; set;}

      [Column]
      public DateTime DataDeEmissao {get; set;}

      [Column]
      public DateTime DataDeVencimento {get; set;}

      [Column]
      public int NumeroDoDocumento {get; set;}

      [Column]
      public string NomeDaEmpresa {get; set;}

      [Column]
      public string NomeDoCliente {get; set;}

      [Column]
      public decimal ValorAFaturar {get; set;}
   }
}
