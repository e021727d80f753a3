/*
 * Pairs an IdAnoAgricola and an IdFazenda with their display names and has no behaviour.
 */
namespace Domain.dto
{
    public class GrupoDeFichasDeAplicacaoDeInsumosDTO
    {
        public int IdAnoAgricola { get; set; }
        public int IdFazenda { get; set; }
        public string NomeDoAnoAgricola { get; set; }
        public string NomeDaFazenda { get; set; }
    }
}
