/*
 * Holds the contract-results report filter: a month range, a detail level and a sort order chosen
 * from the string constants, and a list of contract ids. Copy gives the destination its own list,
 * and Clone builds a fresh instance through it.
 */
using System.Collections.Generic;

namespace Domain.dto
{
    public class FiltroDoDemonstrativoDeResultadoDeContratosDTO
    {
        public const string GrauSintetico = "Sintético";
        public const string GrauAnalitico = "Analítico";
        public const string GrauAnaliticoSemHierarquia = "Analítico sem hierarquia";

        public const string OrdemDeClassificacao = "Classificação";
        public const string OrdemAlfabetica = "Alfabética";
        public const string OrdemDeValor = "Valor";
        
        public string MesInicial { get; set; }
        public string MesFinal { get; set; }
        public string Grau { get; set; }
        public string Ordem { get; set; }
        public List<int> IdsContratos { get; set; }

        public static void Copy(FiltroDoDemonstrativoDeResultadoDeContratosDTO origem, FiltroDoDemonstrativoDeResultadoDeContratosDTO destino)
        {
            destino.Grau = origem.Grau;
            destino.MesInicial = origem.MesInicial;
            destino.MesFinal = origem.MesFinal;
            destino.Ordem = origem.Ordem;
            // A new list is built so later edits to one filter's ids do not change the other's.
            // origem.IdsContratos must be non-null, or the List constructor throws.
            destino.IdsContratos = new List<int>(origem.IdsContratos);
        }

        public FiltroDoDemonstrativoDeResultadoDeContratosDTO Clone()
        {
            var clone = new FiltroDoDemonstrativoDeResultadoDeContratosDTO();

            Copy(this, clone);

            return clone;
        }
    }
}
