namespace Domain.dto
{
    /// <summary>
    /// Tree of a crop year's plantings, grouped by farm and crop or by crop and farm
    /// (LavouraRepository.ConsultaArvorePorFazendaCultura / ConsultaArvorePorCulturaFazenda).
    /// No file reads its nodes yet; they come with the repository methods that build it.
    /// </summary>
    public class Tree
    {
    }
}
