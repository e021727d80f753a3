/*
 * Holds the realized cash-flow filter under a data contract with single-letter member names. It
 * contains an interval, a UTC-marked date range, a detail level and sort order chosen from the
 * string constants, and company and account id lists. Copy gives the destination its own lists,
 * and Clone builds a fresh instance through it, so edits to a clone's ids leave the source
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC047", Namespace = "")]
    public class FiltroDoFluxoDeCaixaRealizadoDTO
    {
        public const string GrauSintetico = "Sintético";
        public const string GrauAnalitico = "Analítico";
        public const string GrauAnaliticoSemHierarquia = "Analítico sem hierarquia";

        public const string OrdemDeClassificacao = "Classificação";
        public const string OrdemAlfabetica = "Alfabética";
        public const string OrdemDeValor = "Valor";

        [DataMember(Name="A")]
        public string Intervalo { get; set; }

        [DataMember(Name="B")]
        public DateTime DataInicial { get { return dataInicial; } set { dataInicial = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc); } }

        [DataMember(Name="C")]
        public DateTime DataFinal { get { return dataFinal; } set { dataFinal = System.DateTime.SpecifyKind(value, System.DateTimeKind.Utc); } }

        [DataMember(Name="D")]
        public string Grau { get; set; }

        [DataMember(Name="E")]
        public string Ordem { get; set; }

        [DataMember(Name="F")]
        public List<int> IdsEmpresas { get; set; }
        
        [DataMember(Name="G")]
        public List<int> IdsContasCorrentes { get; set; }

        public static void Copy(FiltroDoFluxoDeCaixaRealizadoDTO origem, FiltroDoFluxoDeCaixaRealizadoDTO destino)
        {
            destino.Grau = origem.Grau;
            destino.Intervalo = origem.Intervalo;
            // Assigning through the property applies SpecifyKind again, which leaves an
            // already-Utc value unchanged.
            destino.DataInicial = origem.DataInicial;
            destino.DataFinal = origem.DataFinal;
            destino.Ordem = origem.Ordem;
            destino.IdsEmpresas = new List<int>(origem.IdsEmpresas);
            destino.IdsContasCorrentes = new List<int>(origem.IdsContasCorrentes);
        }

        public FiltroDoFluxoDeCaixaRealizadoDTO Clone()
        {
            var clone = new FiltroDoFluxoDeCaixaRealizadoDTO();

            Copy(this, clone);

            return clone;
        }

        private DateTime dataInicial;

        private DateTime dataFinal;
    }
}
