/*
 * Keeps five summary tables of grain receipts, each exposed through a property that raises a
 * change notification when replaced. The constructor creates all five empty, and Limpa empties
 * their rows in place. Each table's rows hold a load count, an interval between loads in minutes
 * and a weight. CalculaTotais appends a total row computed from the rows already present, so it
 * should run after the rows are filled.
 */
using Domain.type;
using System;
using System.Linq;

namespace Domain.bo {
    public class PainelDaRecepcaoDeGraos : BusinessObjectBase {

        private Quadro quadroPorData;
        private Quadro quadroPorProdutor;
        private Quadro quadroPorFazenda;
        private Quadro quadroPorTalhao;
        private Quadro quadroPorVeiculo;

        public Quadro QuadroPorData {
            get {
                return quadroPorData;
            }
            set {
                // Assigning the same instance returns early, so listeners are notified only on a
                // real change. The other four setters follow the same pattern.
                if (quadroPorData == value)
                    return;

                quadroPorData = value;
                OnPropertyChanged("QuadroPorData");
            }
        }
        public Quadro QuadroPorProdutor {
            get {
                return quadroPorProdutor;
            }
            set {
                if (quadroPorProdutor == value)
                    return;

                quadroPorProdutor = value;
                OnPropertyChanged("QuadroPorProdutor");
            }
        }
        public Quadro QuadroPorFazenda {
            get {
                return quadroPorFazenda;
            }
            set {
                if (quadroPorFazenda == value)
                    return;

                quadroPorFazenda = value;
                OnPropertyChanged("QuadroPorFazenda");
            }
        }
        public Quadro QuadroPorTalhao {
            get {
                return quadroPorTalhao;
            }
            set {
                if (quadroPorTalhao == value)
                    return;

                quadroPorTalhao = value;
                OnPropertyChanged("QuadroPorTalhao");
            }
        }
        public Quadro QuadroPorVeiculo {
            get {
                return quadroPorVeiculo;
            }
            set {
                if (quadroPorVeiculo == value)
                    return;

                quadroPorVeiculo = value;
                OnPropertyChanged("QuadroPorVeiculo");
            }
        }

        /// <summary>
        /// The tables are assigned through the setters, so each raises a notification, and none of
        /// the five is null once construction ends.
        /// </summary>
        public PainelDaRecepcaoDeGraos() {
            QuadroPorData = new Quadro();
            QuadroPorProdutor = new Quadro();
            QuadroPorFazenda = new Quadro();
            QuadroPorTalhao = new Quadro();
            QuadroPorVeiculo = new Quadro();
        }

        /// <summary>
        /// Only the rows are cleared and the Quadro instances stay the same, so bindings to these
        /// properties keep pointing at the same tables.
        /// </summary>
        public void Limpa() {
            QuadroPorData.Itens.ClearAll();
            QuadroPorFazenda.Itens.ClearAll();
            QuadroPorProdutor.Itens.ClearAll();
            QuadroPorTalhao.Itens.ClearAll();
            QuadroPorVeiculo.Itens.ClearAll();
        }

        public class Quadro {

            public ExtendedBindingList<Item> Itens { get; set; }

            public Item Total { get; set; }

            public Quadro() {
                Itens = new ExtendedBindingList<Item>();
            }

            /// <summary>
            /// The TOTAL row is added to Itens itself, so a later sum over Itens would include it.
            /// </summary>
            public void CalculaTotais() {
                var total = new Item();
                total.Descricao = "TOTAL";
                total.NumeroDeCargas = Itens.Sum(i => i.NumeroDeCargas);
                total.IntervaloEntreCargas = calculaMediaPonderadaDoIntervaloEntreCargas();
                total.Peso = Itens.Sum(i => i.Peso);
                Itens.Add(total);
            }

            /// <summary>
            /// Weights each row's interval by its load count and uses integer division. For
            /// example, rows of 2 loads at 30 and 3 loads at 20 give (60 + 60) / 5 = 24. With zero
            /// loads it returns 0 instead of dividing by zero.
            /// </summary>
            public int calculaMediaPonderadaDoIntervaloEntreCargas() {
                var totalDeCargas = Itens.Sum(i => i.NumeroDeCargas);
                if (totalDeCargas == 0)
                    return 0;

                var somaPonderadaDosIntervalos = Itens.Sum(i => i.IntervaloEntreCargas * i.NumeroDeCargas);
                return somaPonderadaDosIntervalos / totalDeCargas;
            }
        }

        public class Item {

            public String Descricao { get; set; }
            public int NumeroDeCargas { get; set; }
            int intervaloEntreCargas;
            public int IntervaloEntreCargas {
                get { return intervaloEntreCargas; }
                set { 
                    intervaloEntreCargas = value; 
                    // The minutes are shown as hh:mm, with a "days." prefix only when there is at
                    // least one whole day. For example, 90 becomes "01:30" and 1500 becomes
                    // "1.01:00".
                    var ts = new TimeSpan(0, intervaloEntreCargas, 0);
                    IntervaloEntreCargasFormatado = string.Format("{0}{1:00}:{2:00}"
                        , ts.Days>0 ? ts.Days.ToString() + "." : string.Empty, ts.Hours, ts.Minutes);                    
                }
            }
            public String IntervaloEntreCargasFormatado {
                get;
                private set;
            }
            public int Peso { get; set; }
        }
    }
}
