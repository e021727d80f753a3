using System.Collections.Generic;
using System.ComponentModel;

namespace Domain.dto
{
    /// <summary>
    /// Yearly income statement: a header with the filter in words and one line per group header
    /// (Grau 0) or account.
    /// </summary>
    public class DemonstrativoDeResultadoAnualDTO
    {
        public CabecalhoClass Cabecalho { get; set; }
        public BindingList<Detalhe> Detalhes { get; set; }

        public class CabecalhoClass
        {
            public string AnoAgricola { get; set; }
            public string Empresas { get; set; }
            public string Unidades { get; set; }
            public string IncluirLancamentosSemUnidadeDefinida { get; set; }
            public Dictionary<string, string> Descricoes { get; set; }
        }

        public class Detalhe
        {
            public int IdConta { get; set; }
            public int Grau { get; set; }
            public string Natureza { get; set; }
            public string NomeDaConta { get; set; }
            public string GrupoDoDRE { get; set; }
            public decimal ValorTotal { get; set; }
        }
    }
}
