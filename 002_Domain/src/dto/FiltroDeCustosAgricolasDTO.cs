/*
 * Holds filter settings and duplicates them. Clona builds a new instance and hands it to Copia,
 * which writes every property of one filter onto another.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.dto
{
    public class FiltroDeCustosAgricolasDTO
    {
        public int IdAnoAgricola { get; set; }
        public int IdCultura { get; set; }
        public string Ordem { get; set; }
        public string CriterioDeApuracao { get; set; }
        public string CriterioDeCalculoDaProducao { get; set; }
        public bool IncluirContasSemMovimentacao { get; set; }
        public List<int> IdsCentrosDeCustos { get; set; }
        public static void Copia(FiltroDeCustosAgricolasDTO origem, FiltroDeCustosAgricolasDTO destino)
        {
            destino.CriterioDeApuracao = origem.CriterioDeApuracao;
            destino.IdAnoAgricola = origem.IdAnoAgricola;
            destino.IdCultura = origem.IdCultura;
            destino.Ordem = origem.Ordem;
            destino.CriterioDeCalculoDaProducao = origem.CriterioDeCalculoDaProducao;
            destino.IncluirContasSemMovimentacao = origem.IncluirContasSemMovimentacao;
            // ToList gives the destination its own list, so later edits to one filter's ids don't
            // show in the other. A null IdsCentrosDeCustos on the source makes this line throw
            // after the other properties are already copied.
            destino.IdsCentrosDeCustos = origem.IdsCentrosDeCustos.ToList();
        }

        public FiltroDeCustosAgricolasDTO Clona()
        {
            FiltroDeCustosAgricolasDTO c = new FiltroDeCustosAgricolasDTO();

            FiltroDeCustosAgricolasDTO.Copia(this, c);

            return c;
        }
    }
}
