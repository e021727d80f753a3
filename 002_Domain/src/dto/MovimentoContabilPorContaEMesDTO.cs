namespace Domain.dto
{
    /// <summary>
    /// Total posted to one ledger account in one month. Hash is built from IdConta and Mes only, so
    /// a probe with the same account and month finds the row in a dictionary keyed by Hash.
    /// </summary>
    public class MovimentoContabilPorContaEMesDTO
    {
        public int IdConta { get; set; }
        public int Mes { get; set; }
        public decimal Valor { get; set; }

        public string Hash
        {
            get { return string.Format("{0}-{1}", IdConta, Mes); }
        }
    }
}
