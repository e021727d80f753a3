/*
 * Holds filter choices: degree, order and calculation criterion as text, two inclusion flags,
 * scenario and year ids, and lists of company and business-unit ids. The constants give texts for
 * those choices, but every property is a plain auto-property with no validation. Copia copies all
 * of them, giving the destination fresh lists, and Clona applies Copia to a new instance.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto
{
    public class FiltroDoDemonstrativoDeResultadoAnualDTO
    {
        #region Constant

        /// <summary>
        /// Grau, Ordem and CriterioDeApuracao accept any string; nothing in this class ties them to
        /// these constants.
        /// </summary>
        public const String GrauSintetico = "Sintético";
        public const String GrauAnalitico = "Analítico";
        public const String OrdemDeClassificacao = "Classificação";
        public const String OrdemAlfabetica = "Alfabética";
        public const String OrdemDeValor = "Valor";
        public const String ApuracaoPorCustosDeProducao = "Custos de Produção";
        public const String ApuracaoPorCPV = "Custos dos Produtos Vendidos";

        #endregion

        #region Public Properties

        public String Grau { get; set; }

        public String Ordem { get; set; }

        public String CriterioDeApuracao { get; set; }

        public Boolean IncluirLancamentosSemUnidadeDefinida { get; set; }

        public Boolean IncluirProjecaoDeResultadosAgricolas { get; set; }

        public int IdCenario { get; set; }

        public int IdAnoAgricola { get; set; }

        public List<int> IdsEmpresas { get; set; }

        public List<int> IdsUnidadesDeNegocio { get; set; }

        #endregion

        #region Public Static Methods

        public static void Copia(FiltroDoDemonstrativoDeResultadoAnualDTO origem, FiltroDoDemonstrativoDeResultadoAnualDTO destino)
        {
            destino.Grau = origem.Grau;
            destino.IdAnoAgricola = origem.IdAnoAgricola;
            destino.IdCenario = origem.IdCenario;
            destino.IncluirLancamentosSemUnidadeDefinida = origem.IncluirLancamentosSemUnidadeDefinida;
            destino.IncluirProjecaoDeResultadosAgricolas = origem.IncluirProjecaoDeResultadosAgricolas;
            destino.Ordem = origem.Ordem;
            destino.CriterioDeApuracao = origem.CriterioDeApuracao;
            // The List constructor copies the elements into a new list and throws
            // ArgumentNullException on a null source. Company ids are copied first, so a null unit
            // list fails only after the company list has already been assigned.
            destino.IdsEmpresas = new List<int>(origem.IdsEmpresas);
            destino.IdsUnidadesDeNegocio = new List<int>(origem.IdsUnidadesDeNegocio);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The clone shares only immutable strings with this instance. Both id lists are new, so
        /// editing them leaves the source unchanged.
        /// </summary>
        public FiltroDoDemonstrativoDeResultadoAnualDTO Clona()
        {
            FiltroDoDemonstrativoDeResultadoAnualDTO novo = new FiltroDoDemonstrativoDeResultadoAnualDTO();
            FiltroDoDemonstrativoDeResultadoAnualDTO.Copia(this, novo);
            return novo;
        }

        #endregion
    }
}
