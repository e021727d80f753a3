using System.Collections.Generic;

namespace Domain.bo
{
    /// <summary>
    /// Income statement for the income-tax (IRPF) books of one year: a header with the companies,
    /// the twelve month labels and one line per group or account.
    /// </summary>
    public class DemonstrativoDeResultadoIRPFBO
    {
        public Header Cabecalho { get; set; }
        public List<string> Meses { get; set; }
        public List<Detalhe> Detalhes { get; set; }

        public class Header
        {
            public string Empresas { get; set; }
            public Dictionary<string, string> Descricoes { get; set; }
        }

        /// <summary>
        /// One line: a group (by Grau) or an account, with one value per month column (Valor01 is
        /// the first month in Meses) and the total.
        /// </summary>
        public class Detalhe
        {
            public int IdConta { get; set; }
            public string NomeConta { get; set; }
            public string Natureza { get; set; }
            public int Grau { get; set; }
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
