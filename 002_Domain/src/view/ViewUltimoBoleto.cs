/*
 * Reads a database view that pairs an account receivable with a boleto id and its NossoNumero.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name="view_UltimoBoleto")]
    public class ViewUltimoBoleto
    {
        [Column]
        public int IdContaAReceber { get; set; }
        [Column]
        public int IdBoleto { get; set; }
        [Column]
        public string NossoNumero { get; set; }
    }
}
