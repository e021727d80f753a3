using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Domain.bo
{
    /// <summary>
    /// Expenses of the chosen cost centres over the twelve months that end in the filter's final
    /// month: a header in words, one line per account with one value per month (Valor01 is the
    /// first column of Cabecalho.Meses) and the total.
    /// </summary>
    public class RelatorioDeDespesasPorCentroDeCustos
    {
        public Header Cabecalho { get; set; }
        public BindingList<Detalhe> Detalhes { get; set; }

        public RelatorioDeDespesasPorCentroDeCustos()
        {
            Cabecalho = new Header();
            Detalhes = new BindingList<Detalhe>();
        }

        public class Filtro
        {
            public List<int> IdsEmpresas { get; set; }
            public List<int> IdsCentrosDeCustos { get; set; }
            public DateTime DataFinal { get; set; }
        }

        public class Header
        {
            public string NomesDasEmpresas { get; set; }
            public string NomesDosCentrosDeCustos { get; set; }
            public string MesFinal { get; set; }
            public List<string> Meses { get; set; }

            public Header()
            {
                Meses = new List<string>();
            }
        }

        public class Detalhe
        {
            public string NomeConta { get; set; }
            public decimal Valor01 { get; set; }
            public decimal Valor02 { get; set; }
            public decimal Valor03 { get; set; }
            public decimal Valor04 { get; set; }
            public decimal Valor05 { get; set; }
            public decimal Valor06 { get; set; }
            public decimal Valor07 { get; set; }
            public decimal Valor08 { get; set; }
            public decimal Valor09 { get; set; }
            public decimal Valor10 { get; set; }
            public decimal Valor11 { get; set; }
            public decimal Valor12 { get; set; }
            public decimal ValorTotal { get; set; }
        }
    }
}
