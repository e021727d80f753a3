/*
 * Maps rows of view_itemDePedidoDeRacao to LINQ to SQL properties and adds unmapped members for
 * display: a balance derived from two quantities and a caption built from it.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using RENRAVO.Infra.TypeExtension;

namespace Domain.view {
   [Table(Name = "view_itemDePedidoDeRacao")]
   public class ViewItemDePedidoDeRacao {
      [Column]
      public int IdPedido { get; set; }

      [Column]
      public int IdGranja { get; set; }

      [Column]
      public string NomeDaGranja { get; set; }

      [Column]
      public int IdItemDePedido { get; set; }

      [Column]
      public int NumeroDoItem { get; set; }

      [Column]
      public int IdItemDeEstoque { get; set; }

      [Column]
      public string NomeDoItemDeEstoque { get; set; }

      [Column]
      public int IdGrupoDeEstoque { get; set; }

      [Column]
      public int QuantidadePedida { get; set; }

      [Column]
      public int QuantidadeProgramada { get; set; }

      [Column]
      public int QuantidadeProduzida { get; set; }

      [Column]
      public int QuantidadeComOrdemDeCarregamento { get; set; }

      [Column]
      public int QuantidadeEmbarcada { get; set; }

      [Column]
      public int QuantidadeEntregue { get; set; }

      /// <summary>
      /// Not a [Column], so it is recomputed on every read. Example: QuantidadePedida 1000 and
      /// QuantidadeProgramada 400 give 600; it goes negative when more is scheduled than ordered.
      /// </summary>
      public int Saldo { get { return QuantidadePedida - QuantidadeProgramada; } }

      /// <summary>
      /// Unmapped flag that defaults to false on rows read from the view; only code that sets it
      /// marks a row as a summary.
      /// </summary>
      public bool IsSummary { get; set; }
      public string Caption {
         get {
            // With Saldo 600 and item name "Milho", this yields Saldo.Formatted() followed by " KG
            // de Milho".
            return Saldo.Formatted() + " KG de " + NomeDoItemDeEstoque;
         }
      }
   }
}
