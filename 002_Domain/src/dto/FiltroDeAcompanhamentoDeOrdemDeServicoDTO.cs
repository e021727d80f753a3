/*
 * Groups selectable option lists with the chosen IdAnoAgricola and Safra; the lists stay null
 * until assigned and nothing here ties the chosen values to them.
 */
using Domain.selectable;

namespace Domain.dto
{
    public class FiltroDeAcompanhamentoDeOrdemDeServicoDTO
    {
        public SelectableList AnosAgricolas { get; set; }
        public SelectableList Safras { get; set; }
        public int IdAnoAgricola { get; set; }
        public string Safra { get; set; }
        public SelectableList Fazendas { get; set; }
        public SelectableList Operadores { get; set; }
        public SelectableList Operacoes { get; set; }
        public SelectableList Culturas { get; set; }
    }
}
