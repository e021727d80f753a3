namespace Domain.dto
{
    /// <summary>
    /// Amount billed on one service contract in a period.
    /// </summary>
    public class FaturamentoPorContratoDTO
    {
        public int IdContrato { get; set; }
        public decimal ValorFaturado { get; set; }
    }
}
