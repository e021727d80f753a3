/*
 * Holds the per-unit result-report filter and maps it to a data contract whose members have
 * single-letter names, so the wire form depends on those names rather than on property names.
 * Dates are marked UTC on every assignment, including when Copia moves them. Copia also duplicates
 * the id lists, so a clone from Clona does not share them with its source.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC052",Namespace = "")]
    public class FiltroDoDemonstrativoDeResultadoPorUnidadeDTO
    {
        public const string AbrangenciaPeriodo = "Período";
        public const string AbrangenciaAnoAgricola = "Ano agrícola";
        public const string GrauSintetico = "Sintético";
        public const string GrauAnalitico = "Analítico";
        public const string GrauAnaliticoSemHierarquia = "Analítico sem hierarquia";
        public const string OrdemDeClassificacao = "Classificação";
        public const string OrdemAlfabetica = "Alfabética";
        public const string OrdemDeValor = "Valor";
        public const string ApuracaoPorCustosDeProducao = "Custos de Produção";
        public const string ApuracaoPorCPV = "Custos dos Produtos Vendidos";

        /// <summary>
        /// A property can be renamed without changing the serialized form as long as its DataMember
        /// Name stays the same. Changing a Name means data written under the old name no longer
        /// maps to this member.
        /// </summary>
        [DataMember(Name="A")]
        public string Abrangencia { get; set; }

        [DataMember(Name = "B")]
        public int IdAnoAgricola { get; set; }

        [DataMember(Name="C")]
        public DateTime DataInicial { get { return dataInicial; } set { dataInicial = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc); } }

        [DataMember(Name="D")]
        public DateTime DataFinal { get { return dataFinal; } set { dataFinal = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc); } }

        [DataMember(Name = "E")]
        public string Regime { get; set; }

        [DataMember(Name = "F")]
        public string Grau { get; set; }

        [DataMember(Name = "G")]
        public string Ordem { get; set; }

        [DataMember(Name = "H")]
        public List<int> IdsEmpresas { get; set; }

        [DataMember(Name = "I")]
        public List<int> IdsUnidadesDeNegocio { get; set; }


        [DataMember(Name = "J")]
        public string CriterioDeApuracao { get; set; }

        public static void Copia(FiltroDoDemonstrativoDeResultadoPorUnidadeDTO origem, FiltroDoDemonstrativoDeResultadoPorUnidadeDTO destino)
        {
            destino.Abrangencia = origem.Abrangencia;
            destino.IdAnoAgricola = origem.IdAnoAgricola;
            destino.Grau = origem.Grau;
            destino.DataInicial = origem.DataInicial;
            destino.DataFinal = origem.DataFinal;
            destino.Ordem = origem.Ordem;
            destino.Regime = origem.Regime;
            destino.IdsEmpresas = new List<int>(origem.IdsEmpresas);
            destino.IdsUnidadesDeNegocio = new List<int>(origem.IdsUnidadesDeNegocio);
            destino.CriterioDeApuracao = origem.CriterioDeApuracao;
        }

        public FiltroDoDemonstrativoDeResultadoPorUnidadeDTO Clona()
        {
            var clone = new FiltroDoDemonstrativoDeResultadoPorUnidadeDTO();

            Copia(this,clone);

            return clone;
        }

        /// <summary>
        /// Until first set, these hold default(DateTime), whose Kind is Unspecified. After any
        /// assignment through their properties, they are Utc.
        /// </summary>
        private DateTime dataInicial;
        private DateTime dataFinal;
    }
}
