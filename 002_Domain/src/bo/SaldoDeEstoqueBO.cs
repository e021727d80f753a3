/*
 * A stock balance is held as a serializable data object. Each setter returns early on an equal
 * value, so change notification fires only on a real edit. The average cost is derived from Valor
 * and Quantidade and is never stored. ChaveLocalItem and its comparer let balances be grouped or
 * looked up in dictionaries by location, item and lot.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// Stock balance of one item in one location and lot, summed from its movements up to
    /// DataReferencia.
    /// </summary>
    [DataContract]
    public class SaldoDeEstoqueBO : BusinessObjectBase
    {
        private int _idLocal;
        [DataMember]
        public int IdLocal
        {
            get { return _idLocal; }
            set { if (_idLocal == value) return; _idLocal = value; OnPropertyChanged("IdLocal"); }
        }

        private int _idItem;
        [DataMember]
        public int IdItem
        {
            get { return _idItem; }
            set { if (_idItem == value) return; _idItem = value; OnPropertyChanged("IdItem"); }
        }

        private string _numeroDoLote;
        [DataMember]
        public string NumeroDoLote
        {
            get { return _numeroDoLote; }
            // The == operator on strings is ordinal and case-sensitive, and null differs from "".
            // Setting "" over null therefore raises a change.
            set { if (_numeroDoLote == value) return; _numeroDoLote = value; OnPropertyChanged("NumeroDoLote"); }
        }

        private DateTime _dataReferencia;
        [DataMember]
        public DateTime DataReferencia
        {
            get { return _dataReferencia; }
            set { if (_dataReferencia == value) return; _dataReferencia = value; OnPropertyChanged("DataReferencia"); }
        }

        private decimal _quantidade;
        [DataMember]
        public decimal Quantidade
        {
            get { return _quantidade; }
            set { if (_quantidade == value) return; _quantidade = value; OnPropertyChanged("Quantidade"); }
        }

        private decimal _valor;
        [DataMember]
        public decimal Valor
        {
            get { return _valor; }
            set { if (_valor == value) return; _valor = value; OnPropertyChanged("Valor"); }
        }

        /// <summary>
        /// Value per unit, rounded to 4 places as the movements' CustoMedio is; an empty balance
        /// costs 0.
        /// </summary>
        public decimal CustoMedio
        {
            // This property has no DataMember, so it is not serialized and is recomputed from
            // Valor and Quantidade. For example, Valor 10 and Quantidade 3 give 3.3333. Math.Round
            // uses banker's rounding by default, so 0.00015 becomes 0.0002 but 0.00005 becomes 0.
            get { return Quantidade != 0 ? Math.Round(Valor / Quantidade, 4) : 0; }
        }

        /// <summary>
        /// Key of a balance: location, item and lot (null lot for items not kept by lot).
        /// </summary>
        public class ChaveLocalItem
        {
            /// <summary>
            /// The setters are private, so a key cannot change after it is built. Its hash
            /// therefore stays stable while it sits in a dictionary.
            /// </summary>
            public int IdLocal { get; private set; }
            public int IdItem { get; private set; }
            public string NumeroDoLote { get; private set; }

            public ChaveLocalItem(int idLocal, int idItem, string numeroDoLote)
            {
                IdLocal = idLocal;
                IdItem = idItem;
                NumeroDoLote = numeroDoLote;
            }

            public class EqualityComparer : IEqualityComparer<ChaveLocalItem>
            {
                public bool Equals(ChaveLocalItem x, ChaveLocalItem y)
                {
                    if (ReferenceEquals(x, y)) return true;
                    if (x == null || y == null) return false;
                    // Lots are compared ordinally and case-sensitively. Two null lots match, but a
                    // null lot and "" do not.
                    return x.IdLocal == y.IdLocal && x.IdItem == y.IdItem && string.Equals(x.NumeroDoLote, y.NumeroDoLote);
                }

                public int GetHashCode(ChaveLocalItem obj)
                {
                    unchecked
                    {
                        // Multiplication binds tighter than ^, and unchecked lets the product wrap
                        // instead of throwing. For example, IdLocal 1 and IdItem 2 give 397 ^ 2 =
                        // 399, and with a null lot the result is 399 * 397 = 158403.
                        var hash = obj.IdLocal * 397 ^ obj.IdItem;
                        return hash * 397 ^ (obj.NumeroDoLote != null ? obj.NumeroDoLote.GetHashCode() : 0);
                    }
                }
            }
        }
    }
}
