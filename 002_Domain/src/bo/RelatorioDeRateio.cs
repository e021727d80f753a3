using System.ComponentModel;
using System.Linq;

namespace Domain.bo
{
    /// <summary>
    /// Cost-allocation report of one cost centre: one detail per account with its debits, the
    /// credits already apportioned and the other credits; what is left is the balance still to
    /// apportion (SaldoARatear), which RateioFactory turns into the origins of an apportionment.
    /// </summary>
    public class RelatorioDeRateio
    {
        public BindingList<Detalhe> Detalhes { get; set; }

        public decimal Debitos { get; set; }
        public decimal CreditosDeRateio { get; set; }
        public decimal OutrosCreditos { get; set; }
        public decimal SaldoARatear { get; set; }

        public RelatorioDeRateio()
        {
            Detalhes = new BindingList<Detalhe>();
        }

        /// <summary>
        /// Works out each detail's balance to apportion (debits less apportioned and other
        /// credits) and the report's totals, overwriting what was there.
        /// </summary>
        public void CalculaTotais()
        {
            foreach (var detalhe in Detalhes)
                detalhe.SaldoARatear = detalhe.Debitos - detalhe.CreditosDeRateio - detalhe.OutrosCreditos;

            Debitos = Detalhes.Sum(d => d.Debitos);
            CreditosDeRateio = Detalhes.Sum(d => d.CreditosDeRateio);
            OutrosCreditos = Detalhes.Sum(d => d.OutrosCreditos);
            SaldoARatear = Detalhes.Sum(d => d.SaldoARatear);
        }

        public class Detalhe
        {
            public int IdConta { get; set; }
            public string ClassificacaoConta { get; set; }
            public int CodigoReduzidoConta { get; set; }
            public string NomeConta { get; set; }
            public decimal Debitos { get; set; }
            public decimal CreditosDeRateio { get; set; }
            public decimal OutrosCreditos { get; set; }
            public decimal SaldoARatear { get; set; }
        }
    }
}
