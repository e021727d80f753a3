/*
 * Holds a list of per-animal performance rows and derives per-row metrics and per-cost-center
 * summaries from it for data binding. Item is the serialized row. Its computed properties (weight
 * gain, days, daily gain, feed ratio, costs, margin, profit) are recomputed from the stored fields
 * on every read. Itens raises change notifications for the list and for the two cost-center
 * summaries, because those are rebuilt from Itens on each get. Nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using RENRAVO.Infra.TypeExtension;

namespace Domain.dto
{
    public class DesempenhoPorAnimalDTO : INotifyPropertyChanged
    {
        #region Members

        private List<Item> _itens;
        #endregion

        public List<Item> Itens
        {
            get { return _itens; }
            set
            {
                // Compares by reference, so assigning the same list instance or adding and
                // removing items in place raises no notification, and bound summaries refresh only
                // when a new list is assigned.
                if (_itens == value) return;
                _itens = value;
                OnPropertyChanged("IdsCentrosDeCustos");
                OnPropertyChanged("NumerosDeAnimaisPorCentroDeCusto");
                OnPropertyChanged("Itens");
            }
        }

        public List<int> IdsCentrosDeCustos
        {
            get
            {
                // A null or empty list yields a fresh empty list rather than null.
                if (Itens != null && Itens.Any())
                    return Itens.Select(i => i.IdCentroDeCusto).Distinct().ToList();
                return new List<int>();
            }
        }

        public Dictionary<int, int> NumerosDeAnimaisPorCentroDeCusto
        {
            get
            {
                if (Itens == null)
                    return new Dictionary<int, int>();

                // Counts items per IdCentroDeCusto; for example, items with ids 3, 3 and 5 give
                // {3: 2, 5: 1}. Rows whose IdCentroDeCusto was never set fall under key 0.
                var resultado = Itens.GroupBy(item => item.IdCentroDeCusto)
                    .Select(grupo => new { IdCentroDeCusto = grupo.Key, NumeroDeAnimais = grupo.Count() });

                return resultado.ToDictionary(c => c.IdCentroDeCusto, c => c.NumeroDeAnimais);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copies the delegate to a local so that a handler removed between the null check and
            // the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// The contract name and the single-letter member names define the serialized shape, so
        /// renaming any Name value changes what is written and read.
        /// </summary>
        [DataContract(Name = "DC168", Namespace = "")]
        public class Item
        {
            [DataMember(Name = "A")]
            public string NomeDaEmpresa { get; set; }

            [DataMember(Name = "B")]
            public string NomeDoLocal { get; set; }

            [DataMember(Name = "C")]
            public string Codigo { get; set; }

            [DataMember(Name = "D")]
            public string Categoria { get; set; }

            [DataMember(Name = "E")]
            public string NomeDaRaca { get; set; }

            [DataMember(Name = "F")]
            public string Procedencia { get; set; }

            [DataMember(Name = "G")]
            public DateTime DataDaEntrada { get; set; }

            [DataMember(Name = "H")]
            public decimal PesoDeEntrada { get; set; }

            [DataMember(Name = "I")]
            public decimal ValorDeEntrada { get; set; }

            [DataMember(Name = "J")]
            public DateTime? DataDaSaida { get; set; }

            [DataMember(Name = "K")]
            public string TipoDeSaida { get; set; }

            [DataMember(Name = "L")]
            public decimal? PesoDeSaida { get; set; }

            [DataMember(Name = "M")]
            public decimal? ValorDeSaida { get; set; }

            [DataMember(Name = "N")]
            public DateTime DataDaUltimaPesagem { get; set; }

            [DataMember(Name = "O")]
            public decimal UltimoPeso { get; set; }

            [DataMember(Name = "P")]
            public int ConsumoDeRacao { get; set; }

            [DataMember(Name = "Q")]
            public decimal CustoVariavel { get; set; }

            [DataMember(Name = "R")]
            public decimal CustoFixo { get; set; }

            /// <summary>
            /// Excluded from the data contract, so deserialized rows carry 0 here until code sets
            /// it, and the summaries group on this value.
            /// </summary>
            [IgnoreDataMember]
            public int IdCentroDeCusto { get; set; }

            public decimal GanhoDePesoTotal
            {
                get { return UltimoPeso - PesoDeEntrada; }
            }

            public int DiasTranscorridos
            {
                // Adds one to the DiferencaEmDias result; a result of 9 gives 10.
                get { return DataDaEntrada.DiferencaEmDias(DataDaUltimaPesagem) + 1; }
            }

            public decimal GanhoDePesoDiario
            {
                // Guards against zero days; for example, a gain of 50 over 10 days gives 5.00,
                // rounded to two decimals.
                get { return DiasTranscorridos != 0 ? Math.Round(GanhoDePesoTotal/DiasTranscorridos, 2) : 0m; }
            }

            public decimal TaxaDeConversaoAlimentar
            {
                // Divides total gain by the integer feed consumption, promoted to decimal. Zero
                // consumption yields 0 instead of throwing DivideByZeroException.
                get { return ConsumoDeRacao != 0 ? Math.Round(GanhoDePesoTotal/ConsumoDeRacao, 2) : 0m; }
            }

            public decimal CustoTotal
            {
                get { return CustoVariavel + CustoFixo; }
            }

            public decimal MargemBruta
            {
                // A missing exit value counts as 0, so an animal without an exit shows a margin of
                // minus its variable cost.
                get { return (ValorDeSaida ?? 0) - CustoVariavel; }
            }

            public decimal Lucro
            {
                // Uses the same null rule as MargemBruta but subtracts fixed plus variable cost.
                get { return (ValorDeSaida ?? 0) - CustoTotal; }
            }
        }
    }
}
