/*
 * Plain filter holding a year, Grau, Ordem and company ids, with no change notification; the
 * constants hold the Grau and Ordem texts, and Clone builds a new instance that Copy fills.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto {
    public class FiltroDoDemonstrativoDeResultadoIRPFDTO{
        public const string GrauSintetico            = "Sintético";
        public const string GrauAnalitico            = "Analítico";
        public const string GrauAnaliticoSemHierarquia = "Analítico sem hierarquia";
        public const string OrdemDeClassificacao     = "Classificação";
        public const string OrdemAlfabetica          = "Alfabética";
        public const string OrdemDeValor             = "Valor";

        public int Ano{ get; set; }

        public string Grau{ get; set; }

        public string Ordem{ get; set; }

        public List<int> IdsEmpresas{ get; set; }

        /// <summary>
        /// Ano 2024 gives 1 January 2024 here and 31 December 2024 at 00:00 below; Ano left at its
        /// default 0 makes both getters throw ArgumentOutOfRangeException.
        /// </summary>
        public DateTime DataInicial{ get{ return new DateTime(Ano, 1, 1); } }

        public DateTime DataFinal{ get{ return new DateTime(Ano, 12, 31); } }

        public static void Copy(FiltroDoDemonstrativoDeResultadoIRPFDTO origem, FiltroDoDemonstrativoDeResultadoIRPFDTO destino){
            destino.Grau       = origem.Grau;
            destino.Ano        = origem.Ano;
            destino.Ordem      = origem.Ordem;
            // A new list keeps the two filters independent; a null IdsEmpresas in origem throws
            // ArgumentNullException.
            destino.IdsEmpresas = new List<int>(origem.IdsEmpresas);
        }

        public FiltroDoDemonstrativoDeResultadoIRPFDTO Clone(){
            FiltroDoDemonstrativoDeResultadoIRPFDTO c = new FiltroDoDemonstrativoDeResultadoIRPFDTO();
            Copy(this, c);
            return c;
        }
    }
}
