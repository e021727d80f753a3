/*
 * Holds a financial report in four sections and recomputes their derived totals in place. Three
 * sections are Balanco tables: each row has an opening balance, inflows, outflows and a closing
 * balance, and a summary row is built from the rows. The fourth is a cash-generation breakdown:
 * each group totals its items, and the result is the first group's total minus the second's.
 * Calcula on the outer object runs the calculations for all four sections, and each section
 * property raises a change notification only when a different instance is assigned.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.bo
{
    public class BalancoFinanceiroBO : BusinessObjectBase
    {
        /// <summary>
        /// Both Movimentos and Sumario must be assigned before any calculation runs, or the loops
        /// and sums throw.
        /// </summary>
        public class Balanco
        {
            public List<ItemDeBalanco> Movimentos { get; set; }
            public ItemDeBalanco Sumario { get; set; }

            public void CalculaSaldosFinais()
            {
                foreach (var item in Movimentos)
                {
                    item.CalculaSaldoFinal();
                }
            }

            /// <summary>
            /// Reverse of CalculaSaldosFinais: for rows whose closing balance is already set, it
            /// works out the inflows that make the row balance.
            /// </summary>
            public void CalculaEntradas()
            {
                foreach (var item in Movimentos)
                {
                    item.CalculaEntradas();
                }
            }

            public void CalculaSumario()
            {
                // The summary is rebuilt from the summed opening balances, inflows and outflows,
                // not from the rows' SaldoFinal. With no rows, every total is 0.
                Sumario.SaldoInicial = Movimentos.Sum(m => m.SaldoInicial);
                Sumario.Entradas = Movimentos.Sum(m => m.Entradas);
                Sumario.Saidas = Movimentos.Sum(m => m.Saidas);
                Sumario.CalculaSaldoFinal();
            }
        }

        public class ItemDeBalanco
        {
            public int Id { get; set; }
            public string Nome { get; set; }
            public decimal SaldoInicial { get; set; }
            public decimal Entradas { get; set; }
            public decimal Saidas { get; set; }
            public decimal SaldoFinal { get; set; }

            public void CalculaSaldoFinal()
            {
                // Example: opening 100, inflows 50 and outflows 30 give a closing balance of 120.
                SaldoFinal = SaldoInicial + Entradas - Saidas;
            }

            public void CalculaEntradas()
            {
                // Solves the SaldoFinal formula for Entradas: closing 120, opening 100 and
                // outflows 30 give inflows of 50.
                Entradas = SaldoFinal - SaldoInicial + Saidas;
            }
        }

        public class GeracaoDeCaixa
        {
            public List<GrupoDeGeracaoDeCaixa> Grupos { get; set; }
            public ItemDeGeracaoDeCaixa Resultado { get; set; }

            public void CalculaTotaisDosGrupos()
            {
                foreach (var grupo in Grupos)
                {
                    grupo.Calcula();
                }
            }

            public void CalculaResultado()
            {
                // Needs at least two groups, or the indexing throws ArgumentOutOfRangeException,
                // and any groups past the second are ignored. Group totals must already be filled
                // in, so totals of 500 and 320 give a result of 180.
                Resultado.Valor = Grupos[0].Valor - Grupos[1].Valor;
            }
        }

        public class GrupoDeGeracaoDeCaixa
        {
            public string Nome { get; set; }
            public string Natureza { get; set; }
            public decimal Valor { get; set; }
            public List<ItemDeGeracaoDeCaixa> Itens { get; set; }

            public void Calcula()
            {
                Valor = Itens.Sum(i => i.Valor);
            }
        }

        public class ItemDeGeracaoDeCaixa
        {
            public string Natureza { get; set; }
            public int IdGrupo { get; set; }
            public string Nome { get; set; }
            public decimal Valor { get; set; }
        }

        private Balanco _contasCorrentes;

        public Balanco ContasCorrentes
        {
            get { return _contasCorrentes; }
            set
            {
                // Compares by reference, so assigning the same Balanco instance again raises no
                // notification even if its contents changed.
                if (_contasCorrentes == value) return;
                _contasCorrentes = value;
                OnPropertyChanged("ContasCorrentes");
            }
        }

        private GeracaoDeCaixa _geracaoDeCaixaPorContaContabil;

        public GeracaoDeCaixa GeracaoDeCaixaPorContaContabil
        {
            get { return _geracaoDeCaixaPorContaContabil; }
            set { 
                if(_geracaoDeCaixaPorContaContabil == value) return;
                _geracaoDeCaixaPorContaContabil = value;
                OnPropertyChanged("GeracaoDeCaixaPorContaContabil");
            }
        }

        private Balanco _contasAReceber;

        public Balanco ContasAReceber
        {
            get { return _contasAReceber; }
            set
            {
                if (_contasAReceber == value) return;
                _contasAReceber = value;
                OnPropertyChanged("ContasAReceber");
            }
        }

        private Balanco _contasAPagar;

        public Balanco ContasAPagar
        {
            get { return _contasAPagar; }
            set
            {
                if (_contasAPagar == value) return;
                _contasAPagar = value;
                OnPropertyChanged("ContasAPagar");
            }
        }

        /// <summary>
        /// Every section property must be non-null. Group totals are computed before
        /// CalculaResultado because it reads them. ContasAReceber gets its row closing balances
        /// here, but its Sumario is not recalculated.
        /// </summary>
        public void Calcula()
        {
            ContasCorrentes.CalculaSaldosFinais();
            ContasCorrentes.CalculaSumario();

            GeracaoDeCaixaPorContaContabil.CalculaTotaisDosGrupos();
            GeracaoDeCaixaPorContaContabil.CalculaResultado();

            ContasAReceber.CalculaSaldosFinais();

            ContasAPagar.CalculaSaldosFinais();
            ContasAPagar.CalculaSumario();
        }
    }
}
