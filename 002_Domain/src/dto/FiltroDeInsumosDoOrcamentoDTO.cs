/*
 * Holds IdCultura, IdAnoAgricola and IdFazenda paired with display text, plus Safra and an
 * idsLavouras list that stays null until assigned.
 */
using System.Collections.Generic;

namespace Domain.dto
{
    public class FiltroDeInsumosDoOrcamentoDTO
    {
        public int IdCultura { get; set; }
        public string NomeDaCultura { get; set; }
        public int IdAnoAgricola { get; set; }
        public string CaptionDoAnoAgricola { get; set; }
        public string Safra { get; set; }

        public int IdFazenda { get; set; }
        public string NomeDaFazenda { get; set; }
        public List<int> idsLavouras { get; set; }
    }
}
