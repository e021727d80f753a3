namespace Domain.dto
{
    /// <summary>
    /// Debit and credit totals of one ledger account.
    /// </summary>
    public class MovimentoContabilDTO
    {
        public int IdConta { get; set; }
        public int CodigoReduzidoDaConta { get; set; }
        public string NomeDaConta { get; set; }
        public decimal ValorDebito { get; set; }
        public decimal ValorCredito { get; set; }
    }
}
