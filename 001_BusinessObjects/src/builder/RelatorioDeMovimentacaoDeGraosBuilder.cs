namespace BusinessObjects.builder
{
    /// <summary>
    /// Has no members yet; callers get an empty builder.
    /// </summary>
    public class RelatorioDeMovimentacaoDeGraosBuilder
    {
    }
}
