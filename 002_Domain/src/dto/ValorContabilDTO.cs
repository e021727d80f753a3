/*
 * Pairs an account id with a decimal amount, with no notification.
 */
namespace Domain.dto
{
    public class ValorContabilDTO
    {
        public int IdContaContabil { get; set; }
        public decimal Valor { get; set; }
    }
}
