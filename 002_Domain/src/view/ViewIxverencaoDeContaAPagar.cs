using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.view {
   /// <summary>
   /// Read-only row carrying the amount already ixverented for one payable, keyed by IdContaAPagar.
   /// </summary>
   [Table(Name = "view_ixverencaoDeContaAPagar")]
   public class ViewIxverencaoDeContaAPagar {
      [Column]
      public int IdContaAPagar {get; set;}

      [Column]
      public decimal ValorIxverendo {get; set;}
   }
}
