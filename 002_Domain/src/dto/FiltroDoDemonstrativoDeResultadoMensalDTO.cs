/*
 * Holds the monthly result-report filter: regime, month range, detail level, sort order and cost
 * criterion as strings matched to the constants. It also has two inclusion flags, a scenario id,
 * an optional crop-year id, and company and business-unit id lists. Copia moves every field from
 * one instance to another and gives the destination fresh lists. Clona builds a new instance
 * through Copia, so the two stay independent.
 */
using System.Collections.Generic;

namespace Domain.dto
{
    public class FiltroDoDemonstrativoDeResultadoMensalDTO
    {
        public const string GrauSintetico = "Sintético";
        public const string GrauAnalitico = "Analítico";
        public const string GrauAnaliticoSemHierarquia = "Analítico sem hierarquia";
        public const string OrdemDeClassificacao = "Classificação";
        public const string OrdemAlfabetica = "Alfabética";
        public const string OrdemDeValor = "Valor";
        public const string ApuracaoPorCustosDeProducao = "Custos de Produção";
        public const string ApuracaoPorCPV = "Custos dos Produtos Vendidos";

        public string Regime { get; set; }
        public string MesInicial { get; set; }
        public string MesFinal { get; set; }
        public string Grau { get; set; }
        public string Ordem { get; set; }
        public string CriterioDeApuracao { get; set; }
        public bool IncluirLancamentosSemUnidadeDefinida { get; set; }
        public bool IncluirProjecaoDeResultadosAgricolas { get; set; }
        public int IdCenario { get; set; }
        /// <summary>
        /// Unlike the other ids, this one is nullable, so "no crop year" can be told apart from id
        /// 0. Copia carries a null value across unchanged.
        /// </summary>
        public int? IdAnoAgricola { get; set; }
        public List<int> IdsEmpresas { get; set; }
        public List<int> IdsUnidadesDeNegocio { get; set; }

        public static void Copia(FiltroDoDemonstrativoDeResultadoMensalDTO origem, FiltroDoDemonstrativoDeResultadoMensalDTO destino)
        {
            destino.Regime = origem.Regime;
            destino.Grau = origem.Grau;
            destino.IdAnoAgricola = origem.IdAnoAgricola;
            destino.IdCenario = origem.IdCenario;
            destino.IncluirLancamentosSemUnidadeDefinida = origem.IncluirLancamentosSemUnidadeDefinida;
            destino.IncluirProjecaoDeResultadosAgricolas = origem.IncluirProjecaoDeResultadosAgricolas;
            destino.MesInicial = origem.MesInicial;
            destino.MesFinal = origem.MesFinal;
            destino.Ordem = origem.Ordem;
            destino.CriterioDeApuracao = origem.CriterioDeApuracao;
            // Both lists must be non-null in the source, since new List<int>(null) throws
            // ArgumentNullException. The copies share no storage with the source.
            destino.IdsEmpresas = new List<int>(origem.IdsEmpresas);
            destino.IdsUnidadesDeNegocio = new List<int>(origem.IdsUnidadesDeNegocio);
        }

        public FiltroDoDemonstrativoDeResultadoMensalDTO Clona()
        {
            var clone = new FiltroDoDemonstrativoDeResultadoMensalDTO();
            Copia(this, clone);
            return clone;
        }
    }
}
