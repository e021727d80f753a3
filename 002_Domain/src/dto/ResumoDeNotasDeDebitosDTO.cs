/*
 * Identifies a debit-note summary for one company, year and month.
 */
namespace Domain.dto
{
    public class ResumoDeNotasDeDebitosDTO
    {
        public int IdEmpresa { get; set; }

        public string NomeDaEmpresa { get; set; }

        public int Ano { get; set; }

        public int Mes { get; set; }
    }
}
