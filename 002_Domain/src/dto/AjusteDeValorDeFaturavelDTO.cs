namespace Domain.dto
{
    /// <summary>
    /// A change to the value of one billable item, with the reason given for it.
    /// </summary>
    public class AjusteDeValorDeFaturavelDTO
    {
        public int IdFaturavel { get; set; }
        public decimal ValorAjuste { get; set; }
        public string Justificativa { get; set; }
    }
}
