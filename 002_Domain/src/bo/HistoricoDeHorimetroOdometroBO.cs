/*
 * Keeps one fixed-asset item's history of hour-meter or odometer readings and checks whether a new
 * reading fits among them in time. The item is a plain class with code and description and raises
 * no notifications. Each Leitura stores its date relabelled as UTC and raises change notifications
 * like the outer object. Valida needs Leituras set: it finds the closest reading before and after
 * the given date. It rejects a value below the earlier one or above a non-zero later one, and uses
 * Item only to name the asset in the message.
 */
using System.Linq;
using System;
using System.Collections.Generic;

namespace Domain.bo
{
    /// <summary>
    /// BO de histórico de leituras de horímetro ou odômetro
    /// </summary>
    public class HistoricoDeHorimetroOdometroBO : BusinessObjectBase
    {
        /// <summary>
        /// Item de imobilizado
        /// </summary>
        public ItemDeImobilizado Item
        {
            get { return _item; }
            set
            {
                // Reference comparison only, so assigning another ItemDeImobilizado with the same
                // Id still notifies.
                if(ReferenceEquals(_item, value))
                    return;
               _item = value;
                OnPropertyChanged("Item");
            }
        }

        /// <summary>
        /// Leituras
        /// </summary>
        public List<Leitura> Leituras
        {
            get { return _leituras; }
            set
            {
                // Replacing the list notifies, but adding or removing readings in the existing
                // List does not, since List<T> raises no change events.
                if(ReferenceEquals(_leituras, value))
                    return;
                _leituras = value;
                OnPropertyChanged("Leituras");
            }
        }

        /// <summary>
        /// Valida dado de leitura
        /// </summary>
        /// <param name="dataDeReferencia">Data da leitura</param>
        /// <param name="valor">Valor da leitura</param>
        public void Valida(DateTime dataDeReferencia,decimal valor )
        {
            // Nearest reading strictly before the given date; a reading at exactly the same date
            // and time is skipped by both searches, so it never limits the value.
            var d = Leituras
                .Where(l => l.DataDeReferencia < dataDeReferencia)
                .OrderByDescending(l => l.DataDeReferencia)
                .FirstOrDefault();
            // Equal or rising values are accepted. With readings of 100 on day 1 and 200 on day
            // 10, a value of 90 for day 5 throws here because 90 < 100.
            if(d != null && valor<d.Valor)
                throw new Exception(string.Format("Leitura de horímetro/odômetro de {0} - {1} inconsistente!",
                                              Item.CodigoDeFrota,
                                              Item.Descricao));
            // Nearest reading strictly after the given date, found by ascending date order.
            var c = Leituras
                .Where(l => l.DataDeReferencia > dataDeReferencia)
                .OrderBy(l => l.DataDeReferencia)
                .FirstOrDefault();
            // With the same readings, 250 for day 5 throws because 250 > 200, while 150 passes
            // both checks; a later reading of 0 turns this bound off, so 250 would pass if day 10
            // held 0.
            if(c != null && c.Valor > 0 && valor > c.Valor)
                  throw new Exception(string.Format("Leitura de horímetro/odômetro de {0} - {1} inconsistente!",
                                                Item.CodigoDeFrota,
                                                Item.Descricao));
        }

        /// <summary>
        /// Both start null; LINQ's Where throws ArgumentNullException when Leituras is null, and
        /// Item is read only when an error message is built.
        /// </summary>
        private ItemDeImobilizado _item;
        private List<Leitura> _leituras;

        /// <summary>
        /// Um item de imobilizado
        /// </summary>
        public class ItemDeImobilizado
        {
            /// <summary>
            /// Identificador do item de imobilizado
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// Código de frota do item de imobilizado
            /// </summary>
            public string CodigoDeFrota { get; set; }
            
            /// <summary>
            /// Descrição do item de imobilizado
            /// </summary>
            public string Descricao { get; set; }
        }

        /// <summary>
        /// Uma leitura de horímetro ou Odômetro
        /// </summary>
        public class Leitura : BusinessObjectBase
        {
            /// <summary>
            /// Identificador do item de imobilizado
            /// </summary>
            public int IdItemDeImobilizado
            {
                get { return _idItemDeImobilizado; }
                set
                {
                    if(_idItemDeImobilizado == value)
                        return;
                    _idItemDeImobilizado = value;
                    OnPropertyChanged("IdItemDeImobilizado");
                }
            }

            /// <summary>
            /// Data da leitura
            /// </summary>
            public DateTime DataDeReferencia
            {
                get { return dataDeReferencia; }
                set
                {
                    // Ticks are compared regardless of Kind, and Valida's date comparisons
                    // likewise ignore Kind.
                    if(DateTime.Equals(dataDeReferencia, value))
                        return;
                    // Relabels the value as UTC without shifting its clock reading.
                    dataDeReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDeReferencia");
                }
            }

            /// <summary>
            /// Origem da leitura
            /// </summary>
            public string Origem
            {
                get { return _origem; }
                set
                {
                    if(String.Equals(_origem, value, StringComparison.Ordinal))
                        return;
                    _origem = value;
                    OnPropertyChanged("Origem");
                }
            }

            /// <summary>
            /// Identificador da origem da leitura
            /// </summary>
            public int IdOrigem
            {
                get { return _idOrigem; }
                set
                {
                    if(_idOrigem == value)
                        return;
                    _idOrigem = value;
                    OnPropertyChanged("IdOrigem");
                }
            }

            /// <summary>
            /// Detalhes da leitura
            /// </summary>
            public string Detalhes
            {
                get { return _detalhes; }
                set
                {
                    if(String.Equals(_detalhes, value, StringComparison.Ordinal))
                        return;
                    _detalhes = value;
                    OnPropertyChanged("Detalhes");
                }
            }

            /// <summary>
            /// Valor da leitura
            /// </summary>
            public decimal Valor
            {
                get { return _valor; }
                set
                {
                    // Decimal equality ignores scale, so replacing 1500.0 with 1500.00 raises no
                    // event.
                    if(decimal.Equals(_valor, value))
                        return;
                    _valor = value;
                    OnPropertyChanged("Valor");
                }
            }

            /// <summary>
            /// An unset date stays DateTime.MinValue, so Valida treats such a reading as earlier
            /// than any real date.
            /// </summary>
            private DateTime dataDeReferencia;
            private int _idItemDeImobilizado;
            private string _origem;
            private int _idOrigem;
            private string _detalhes;
            private decimal _valor;
        }
    }
}
