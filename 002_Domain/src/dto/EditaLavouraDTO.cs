/*
 * Holds one lavoura for editing, together with lists of talhoes, culture type strings, culturas
 * and variedades. Most members are plain auto-properties. Only Sementes and SementesTotal compute
 * values, and they recalculate from Populacao, Pms, Coeficiente, Germinacao and Area on every read
 * instead of storing a result.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto
{
    public class EditaLavouraDTO
    {
        public LavouraDTO Lavoura { get; set; }
        public List<TalhaoDTO> Talhoes { get; set; }
        public List<String> TiposDeCultura { get; set; }
        public List<CulturaDTO> Culturas { get; set; }
        public List<VariedadeDTO> Variedades { get; set; }

        public class LavouraDTO
        {
            public int IdLavoura { get; set; }
            public int IdAnoAgricola { get; set; }
            public String NomeAnoAgricola { get; set; }
            public String Safra { get; set; }
            public int IdEmpresa { get; set; }
            public String NomeEmpresa { get; set; }
            public int IdFazenda { get; set; }
            public String NomeFazenda { get; set; }
            public String CodigoTalhao { get; set; }
            public String CodigoENomeTalhao { get; set; }
            public int IdTalhao { get; set; }
            public Decimal Area { get; set; }
            public int Ordem { get; set; }
            public String TipoDeCultura { get; set; }
            public int IdCultura { get; set; }
            public int IdVariedade { get; set; }
            public int Populacao { get; set; }
            public int Pms { get; set; }
            /// <summary>
            /// Nullable; null or 0 makes Sementes and SementesTotal return 0 rather than divide by
            /// zero.
            /// </summary>
            public Nullable<int> Germinacao { get; set; }
            public Decimal Coeficiente { get; set; }
            /// <summary>
            /// Computes Populacao times Pms/1000 times Coeficiente/1000, divided by Germinacao/100.
            /// Example: Populacao 300000, Pms 200, Coeficiente 500 and Germinacao 80 give 300000 ×
            /// 0.2 × 0.5 / 0.8 = 37500. Negative inputs are not rejected and flow straight into the
            /// result.
            /// </summary>
            public Decimal Sementes
            {
                get
                {
                    if (Germinacao != null && !(Germinacao == 0))
                    {
                        return (Convert.ToDecimal(Populacao)) * (Convert.ToDecimal(Pms) / 1000) * (Coeficiente / 1000) / ((Convert.ToDecimal(Germinacao)) / 100);
                    }
                    return 0;
                }
            }
            /// <summary>
            /// Uses the same formula as Sementes multiplied by Area, but divides Coeficiente by
            /// 1000 after the multiplication instead of before. The same example with Area 10 gives
            /// 375000.
            /// </summary>
            public Decimal SementesTotal
            {
                get
                {
                    if (Germinacao != null && !(Germinacao == 0))
                    {
                        return (Convert.ToDecimal(Populacao)) * (Convert.ToDecimal(Pms) / 1000) * (Coeficiente) / 1000 / ((Convert.ToDecimal(Germinacao)) / 100) * (Area);
                    }
                    return 0;
                }
            }
            public decimal Produtividade { get; set; }
            public decimal ProdutividadeEfetiva { get; set; }
            public int Producao { get; set; }
            public bool Situacao { get; set; }
            public string SituacaoAsString { get; set; }
            public Decimal PercentagemColhida { get; set; }
            public DateTime? DataDePlantioInicial { get; set; }
            public DateTime? DataDePlantioFinal { get; set; }
            public DateTime? DataMedia { get; set; }
        }

        public class TalhaoDTO
        {
            public int IdTalhao { get; set; }
            public int IdFazenda { get; set; }
            public String Codigo { get; set; }
            public String NomeTalhao { get; set; }
            public String Nome { get; set; }
            /// <summary>
            /// AreaDisponivel is a separate decimal from LavouraDTO.Area, and nothing here compares
            /// the two.
            /// </summary>
            public decimal AreaDisponivel { get; set; }
        }

        public class CulturaDTO
        {
            public int IdCultura { get; set; }
            public String Nome { get; set; }
            public bool IsComercial { get; set; }
            public bool IsCobertura { get; set; }
        }

        public class VariedadeDTO
        {
            public int IdVariedade { get; set; }
            /// <summary>
            /// Shares the IdCultura type with CulturaDTO, but no code here links a VariedadeDTO to
            /// its CulturaDTO or checks that the id exists in Culturas.
            /// </summary>
            public int IdCultura { get; set; }
            public String Nome { get; set; }
        }
    }
}
