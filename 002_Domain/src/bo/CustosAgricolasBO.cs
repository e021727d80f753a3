using System.ComponentModel;
using System.Linq;

namespace Domain.bo
{
    /// <summary>
    /// Farming costs of one crop in one crop year: a header in words and one line per budget
    /// group (Grau 0) followed by its accounts, each account naming its group in
    /// GrupoDeOrcamentoAgricola.
    /// </summary>
    public class CustosAgricolasBO
    {
        public string AnoFormatado { get; set; }
        public string NomeDaCultura { get; set; }
        public string CentrosDeCustos { get; set; }
        public decimal Area { get; set; }
        public decimal Producao { get; set; }
        public BindingList<Detalhe> Detalhes { get; set; }

        /// <summary>
        /// Totals each group line from the account lines under it.
        /// </summary>
        public void Calcula()
        {
            foreach (var grupo in Detalhes.Where(d => d.Grau == 0))
            {
                var contas = Detalhes.Where(d => d.Grau != 0 && d.GrupoDeOrcamentoAgricola == grupo.NomeConta).ToList();
                grupo.ValorTotal = contas.Sum(d => d.ValorTotal);
                grupo.ValorAtivado = contas.Sum(d => d.ValorAtivado);
            }
        }

        public class Detalhe
        {
            public int IdConta { get; set; }
            public int Grau { get; set; }
            public string Natureza { get; set; }
            public string NomeConta { get; set; }
            public string GrupoDeOrcamentoAgricola { get; set; }
            public decimal ValorTotal { get; set; }
            public decimal ValorAtivado { get; set; }
        }
    }
}
