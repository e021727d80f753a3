/*
 * Maps each view_previsoesFinanceiras row to an id, an int Quantidade and a decimal ValorTotal
 * through LINQ to SQL.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name = "view_previsoesFinanceiras")]
    public class PrevisoesFinanceirasView
    {
        [Column()]
        public int IdClienteFornecedor { get; set; }

        [Column()]
        public int Quantidade { get; set; }

        [Column()]
        public decimal ValorTotal { get; set; }

    }
}
