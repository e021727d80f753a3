namespace Domain.dto
{
    /// <summary>
    /// Whether a company's fiscal year has been closed ("Encerrado" or "Não encerrado").
    /// </summary>
    public class EncerramentoDeAnoExercicioDTO
    {
        public int IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        public string Situacao { get; set; }
    }
}
