namespace Domain.dto
{
    /// <summary>
    /// New e-mail address(es) for one customer or supplier.
    /// </summary>
    public class AtualizacaoDeEmailDTO
    {
        public int Id { get; set; }
        public string Email { get; set; }
    }
}
