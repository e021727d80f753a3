/*
 * Splits ValorTotal into monthly installments and checks them. CriaParcelas rebuilds the list from
 * NumeroDeParcelas, VencimentoInicial and an optional cap, then calls CalculaValorDasParcelas,
 * which puts the rounding remainder on the first item. CalculaVencimentos re-derives the later due
 * dates from the first one. Valida gathers every broken rule into one exception, and Copy and
 * Clone make deep copies that include cloned installments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Domain.bo
{
    public class ParcelamentoBO : BusinessObjectBase
    {
        private decimal _valorTotal;
        private int _numeroDeParcelas;
        private DateTime _vencimentoInicial;
        /// <summary>
        /// This class never assigns the field, so a list must be set before CriaParcelas,
        /// CalculaVencimentos or Valida run.
        /// </summary>
        private List<Parcela> _parcelas;

        public decimal ValorTotal
        {
            get { return _valorTotal; }
            set
            {
                if (_valorTotal == value)
                    return;

                _valorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }

        public int NumeroDeParcelas
        {
            get { return _numeroDeParcelas; }
            set
            {
                if (_numeroDeParcelas == value)
                    return;

                _numeroDeParcelas = value;
                OnPropertyChanged("NumeroDeParcelas");
            }
        }

        public DateTime VencimentoInicial
        {
            get { return _vencimentoInicial; }
            set
            {
                if (_vencimentoInicial == value)
                    return;

                _vencimentoInicial = value;
                OnPropertyChanged("VencimentoInicial");
            }
        }

        /// <summary>
        /// The setter compares by reference, so adding or removing items in the same list raises no
        /// notification; only assigning a different list does.
        /// </summary>
        public List<Parcela> Parcelas
        {
            get { return _parcelas; }
            set
            {
                if (_parcelas == value)
                    return;

                _parcelas = value;
                OnPropertyChanged("Parcelas");
            }
        }

        public void CriaParcelas(int numeroMaximoDeParcelas)
        {
            // A cap of 0 means no cap. Example: with NumeroDeParcelas 12, a cap of 10 gives 10
            // items and a cap of 0 gives 12.
            int numeroFinalDeParcelas = numeroMaximoDeParcelas == 0 ? NumeroDeParcelas : Math.Min(NumeroDeParcelas, numeroMaximoDeParcelas);

            // The list is emptied in place rather than replaced, so anything holding the old
            // reference sees it emptied too.
            Parcelas.Clear();

            // This return also keeps CalculaValorDasParcelas from running on an empty list.
            if (NumeroDeParcelas == 0)
                return;

            for (int i = 1; i <= numeroFinalDeParcelas; ++i)
            {
                var parcela = new Parcela();

                parcela.Numero = i;
                // Each date is computed from VencimentoInicial, not from the previous item, and
                // AddMonths clamps to the month's last day: starting on Jan 31, the items fall on
                // Jan 31, Feb 28 (29 in a leap year), then Mar 31.
                parcela.Vencimento = VencimentoInicial.AddMonths(i - 1);
                
                Parcelas.Add(parcela);
            }
            CalculaValorDasParcelas();
        }

        /// <summary>
        /// Divides the total by the number of items in Parcelas. If a remainder is left, Parcelas must not be
        /// empty, because First() throws on an empty list.
        /// </summary>
        public void CalculaValorDasParcelas()
        {
            //divide o valor total igualmente entre todas as parcelas
            foreach (var parcela in this.Parcelas)
                parcela.Valor = decimal.Round((ValorTotal / Parcelas.Count), 2);

            //calcula a diferença entre o total das parcelas e o valor total, e acrescenta essa diferença
            //na prmeira parcela. Ex: 100/3 = 33.33, que vezes 3 resulta 99.99.
            //a diferença seria de 1 centavo, adicionada na primeira parcela: 33.34 para a primeira, e 33.33 nas duas ultimas
            {
                // The rounding above uses decimal.Round's default midpoint-to-even rule, so a
                // share of 0.125 becomes 0.12; this sum collects whatever that rounding lost or
                // gained.
                decimal somatorioDasParcelas = Parcelas.Select(p => p.Valor).Sum();
                // The remainder can be negative: 200/3 rounds to 66.67, the three sum to 200.01,
                // so -0.01 goes on the first item, which becomes 66.66.
                decimal valorARatear = ValorTotal - somatorioDasParcelas;

                if (valorARatear == 0)
                    return;

                var primeiraParcela = Parcelas.First();
                primeiraParcela.Valor += valorARatear;
            }
        }

        public void CalculaVencimentos()
        {
            // The loop starts at 1, so the first item keeps its own date and each later one is
            // offset from it, not chained: a first date of Jan 31 gives Feb 28, then Mar 31. An
            // empty or single-item list is left unchanged.
            for (int i = 1; i < Parcelas.Count; i++)
                Parcelas[i].Vencimento = Parcelas[0].Vencimento.AddMonths(i);
        }

        /// <summary>
        /// Unlike in CriaParcelas, a cap of 0 is taken literally here, so any NumeroDeParcelas
        /// above 0 fails the maximum check.
        /// </summary>
        public void Valida(int numeroMaximoDeParcelas)
        {
            StringBuilder erros = new StringBuilder();

            if (NumeroDeParcelas < 2)
                erros.AppendLine("Número de parcelas inferior ao mínimo permitido (2)!");

            if (NumeroDeParcelas > numeroMaximoDeParcelas)
                erros.AppendLine(
                    string.Format("Número de parcelas superior ao máximo permitido ({0}). Para aumentar o limite utilize a tela de parâmetros do sistema!",
                                  numeroMaximoDeParcelas));

            // The comparison is exact, which holds after CalculaValorDasParcelas because the
            // remainder is pushed onto the first item.
            decimal total = Parcelas.Select(p => p.Valor).Sum();

            if (total != ValorTotal)
                erros.AppendLine("Valor incorreto!");

            var parcelasZeradas = Parcelas.Where(p => p.Valor == 0);

            if (parcelasZeradas.Any())
                erros.AppendLine("Há uma ou mais parcelas com valor zero!");

            for (int i = 1; i < Parcelas.Count; i++)
            {
                // Due dates must strictly increase, so equal dates fail too; the break keeps the
                // message from repeating for each bad pair.
                if (Parcelas[i].Vencimento <= Parcelas[i - 1].Vencimento)
                {
                    erros.AppendLine("Vencimentos fora de sequência!");
                    break;
                }
            }

            if (erros.Length > 0) throw new Exception(erros.ToString());
        }

        public static void Copy(ParcelamentoBO origem, ParcelamentoBO destino)
        {
            destino.NumeroDeParcelas = origem.NumeroDeParcelas;
            destino.ValorTotal = origem.ValorTotal;
            destino.VencimentoInicial = origem.VencimentoInicial;

            // The new list holds clones, so later edits to destino's items never touch origem's;
            // origem.Parcelas must not be null.
            destino.Parcelas = new List<Parcela>();
            
            foreach (var parcela in origem.Parcelas)
                destino.Parcelas.Add(parcela.Clone());
        }

        public ParcelamentoBO Clone()
        {
            var clone = new ParcelamentoBO();
            Copy(this, clone);
            return clone;
        }

        public class Parcela : BusinessObjectBase
        {
            private int _numero;
            private DateTime _vencimento;
            private decimal _valor;

            public int Numero
            {
                get { return _numero; }
                set
                {
                    if (_numero == value)
                        return;

                    _numero = value;
                    OnPropertyChanged("Numero");
                }
            }

            public DateTime Vencimento
            {
                get { return _vencimento; }
                set
                {
                    if (_vencimento == value)
                        return;

                    _vencimento = value;
                    OnPropertyChanged("Vencimento");
                }
            }

            public decimal Valor
            {
                get { return _valor; }
                set
                {
                    if (_valor == value)
                        return;

                    _valor = value;
                    OnPropertyChanged("Valor");
                }
            }

            public static void Copy(Parcela origem, Parcela destino)
            {
                destino.Numero = origem.Numero;
                destino.Valor = origem.Valor;
                destino.Vencimento = origem.Vencimento;
            }

            public Parcela Clone()
            {
                Parcela clone = new Parcela();
                Copy(this, clone);
                return clone;
            }
        }
    }

}
