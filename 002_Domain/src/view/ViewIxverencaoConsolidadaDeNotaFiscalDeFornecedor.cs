using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   /// <summary>
   /// Read-only row carrying the consolidated ixverented amount for one supplier invoice.
   /// </summary>
   [Table(Name = "view_ixverencaoConsolidadaDeNotaFiscalDeFornecedor")]
   public class ViewIxverencaoConsolidadaDeNotaFiscalDeFornecedor {
      [Column]
      public int IdNotaFiscal {get; set;}

      [Column]
      public decimal ValorIxverendo {get; set;}
   }
}
