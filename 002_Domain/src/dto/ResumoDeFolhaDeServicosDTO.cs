/*
 * Identifies a services-sheet summary by company id and name, year and month.
 */
namespace Domain.dto
{
    public class ResumoDeFolhaDeServicosDTO
    {
        public int IdEmpresa { get; set; }
        public string NomeDaEmpresa { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }
    }
}
