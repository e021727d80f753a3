/*
 * Holds UnidadeDeArea and UnidadeDeProducao text, a selectable AnosAgricolas list and a plain
 * Safras string list.
 */
using System.Collections.Generic;
using Domain.selectable;

namespace Domain.dto
{
    public class OpcoesDeOrdemDeServicoDTO
    {
        public string UnidadeDeArea { get; set; }
        public string UnidadeDeProducao { get; set; }
        public SelectableList AnosAgricolas { get; set; }
        public List<string> Safras { get; set; }
    }
}
