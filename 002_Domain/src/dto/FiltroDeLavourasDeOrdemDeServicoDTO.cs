/*
 * Plain holder of IdCultura, IdAnoAgricola and IdFazenda with their display names, plus Safra and
 * NomeDaOperacao; values get only language defaults.
 */
namespace Domain.dto
{
    public class FiltroDeLavourasDeOrdemDeServicoDTO
    {
        public int IdCultura { get; set; }
        public string NomeDaCultura { get; set; }
        public int IdAnoAgricola { get; set; }
        public string CaptionDoAnoAgricola { get; set; }
        public string Safra { get; set; }
        public int IdFazenda { get; set; }
        public string NomeDaFazenda { get; set; }
        public string NomeDaOperacao { get; set; }
    }
}
