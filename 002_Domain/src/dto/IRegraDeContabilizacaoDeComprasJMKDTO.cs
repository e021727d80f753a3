namespace Domain.dto
{
    /// <summary>
    /// Marks a rule that says how purchases imported from DORNEVO for one client are posted.
    /// </summary>
    public interface IRegraDeContabilizacaoDeComprasJMKDTO
    {
    }
}
