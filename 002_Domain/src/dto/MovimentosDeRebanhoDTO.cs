/*
 * Keeps a list of herd movements and derives running balances of animal count and weight from each
 * movement's entries and exits. Each Movimento computes only its own balance from the previous
 * one, while the outer class walks the list in its current order and feeds each result forward.
 * Adding sorts by Data before recalculating, and removing keeps the existing order. Movimentos is
 * never created here, so it must be assigned before any method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.vo;

namespace Domain.dto
{
    public class MovimentosDeRebanhoDTO
    {
        public List<Movimento> Movimentos { get; set; }

        public void CalculaSaldos()
        {
            // Balances start from zero, so the first movement's balance is just its own entries
            // minus its exits.
            Int32 numeroAnteriorDeAnimaisSaldo = 0;
            Decimal pesoAnteriorSaldo = 0;

            // The loop follows list order, not Data; on an unsorted list the balances accumulate
            // in whatever order the list holds.
            foreach (Movimento movimento in Movimentos)
            {
                movimento.CalculaSaldos(numeroAnteriorDeAnimaisSaldo, pesoAnteriorSaldo);
                numeroAnteriorDeAnimaisSaldo = movimento.NumeroDeAnimaisSaldo;
                pesoAnteriorSaldo = movimento.PesoSaldo;
            }
        }

        public void AdicionaMovimento(Movimento movimento)
        {
            Movimentos.Add(movimento);
            Reordena();
            CalculaSaldos();
        }

        public void ExcluiMovimentos(IEnumerable<Movimento> movimentos)
        {
            foreach (Movimento movimento in movimentos)
            {
                // Remove matches with Equals, which Movimento does not override, so only the same
                // instances are removed and ones not in the list are skipped silently.
                Movimentos.Remove(movimento);
            }
            CalculaSaldos();
        }

        public void Reordena()
        {
            // OrderBy is stable, so movements with equal Data keep their previous relative order.
            // The property receives a new list, so any reference to the old list keeps the old
            // order.
            Movimentos = Movimentos.OrderBy(m => m.Data).ToList();
            CalculaSaldos();
        }

        public class Movimento
        {
            #region Campos

            private DateTime data;

            #endregion

            #region Propriedades

            public Int32 IdMovimento { get; set; }

            public DateTime Data
            {
                get { return data; }
                set { data = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
            }

            public Int32 IdLocal { get; set; }
            public Nullable<Int32> IdEmpresaGTA { get; set; }
            public Int32 IdTipoDeMovimento { get; set; }
            public String Natureza { get; set; }
            public Nullable<Int32> IdTransferencia { get; set; }
            public String NumeroDaGTA { get; set; }
            public String NomeDaEmpresaGTA { get; set; }
            public String NumeroDocumento { get; set; }
            public String NomeDoLocal { get; set; }
            public Nullable<Int32> NumeroDeAnimaisEntrada { get; set; }
            public Nullable<Int32> NumeroDeAnimaisSaida { get; set; }
            public Int32 NumeroDeAnimaisSaldo { get; set; }
            public Nullable<Decimal> PesoEntrada { get; set; }
            public Nullable<Decimal> PesoSaida { get; set; }
            public Decimal PesoSaldo { get; set; }
            public Nullable<Decimal> ValorEntrada { get; set; }
            public Nullable<Decimal> ValorSaida { get; set; }
            public Nullable<Decimal> ValorSaldo { get; set; }
            public Nullable<Int32> IdNotaDeFornecedor { get; set; }
            public Nullable<Int32> NumeroNotaDeFornecedor { get; set; }
            public Nullable<Int32> IdNotaDeSaida { get; set; }
            public String NumeroNotaDeSaida { get; set; }
            public String NomeDoClienteFornecedor { get; set; }

            #endregion

            #region Métodos

            public void CalculaSaldos(Int32 numeroDeAnimaisSaldo, Decimal pesoSaldo)
            {
                // Missing entry or exit counts are taken as zero. Example: a previous balance of
                // 10, entrada 4 and saida null give 14; a saida of 6 in the next movement then
                // gives 8. ValorSaldo is not touched here.
                NumeroDeAnimaisSaldo = numeroDeAnimaisSaldo + (NumeroDeAnimaisEntrada ?? 0) - (NumeroDeAnimaisSaida ?? 0);
                PesoSaldo = pesoSaldo + (PesoEntrada ?? 0) - (PesoSaida ?? 0);
            }

            #endregion
        }
    }
}
