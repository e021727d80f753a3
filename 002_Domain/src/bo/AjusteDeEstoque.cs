/*
 * A serializable stock adjustment object that raises change notifications. Every setter returns
 * early when the new value equals the stored one: by value for numbers, dates and strings, and by
 * reference for the nested objects. Otherwise it stores the value and calls OnPropertyChanged with
 * the property's name as a literal string. The nested location and item types follow the same
 * pattern and carry only the identifying and display fields the adjustment holds.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// A stock adjustment of one item in one location (and lot), entering or leaving
    /// (Natureza), with its value and the accounting entry that goes with it. It is stored as a
    /// stock movement of origin "Ajuste".
    /// </summary>
    [DataContract]
    public class AjusteDeEstoque : BusinessObjectBase
    {
        /// <summary>
        /// The name passed to OnPropertyChanged is a literal string; renaming a property without
        /// changing the string leaves listeners watching the old name.
        /// </summary>
        private int _id;
        [DataMember]
        public int Id
        {
            get { return _id; }
            set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
        }

        /// <summary>
        /// This setter compares nothing, so every assignment raises the notification, even when the
        /// same array is assigned again.
        /// </summary>
        private byte[] _timeStamp;
        [DataMember]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        /// <summary>
        /// ReferenceEquals means that an equal but separate copy of the location still counts as a
        /// change and notifies.
        /// </summary>
        private TLocalDeArmazenagem _local;
        [DataMember]
        public TLocalDeArmazenagem Local
        {
            get { return _local; }
            set { if (ReferenceEquals(_local, value)) return; _local = value; OnPropertyChanged("Local"); }
        }

        private TItemDeEstoque _item;
        [DataMember]
        public TItemDeEstoque Item
        {
            get { return _item; }
            set { if (ReferenceEquals(_item, value)) return; _item = value; OnPropertyChanged("Item"); }
        }

        private int _idAnoAgricola;
        [DataMember]
        public int IdAnoAgricola
        {
            get { return _idAnoAgricola; }
            set { if (_idAnoAgricola == value) return; _idAnoAgricola = value; OnPropertyChanged("IdAnoAgricola"); }
        }

        /// <summary>
        /// Until it is set this holds DateTime.MinValue, and the equality check includes the time
        /// of day.
        /// </summary>
        private DateTime _dataReferencia;
        [DataMember]
        public DateTime DataReferencia
        {
            get { return _dataReferencia; }
            set { if (_dataReferencia == value) return; _dataReferencia = value; OnPropertyChanged("DataReferencia"); }
        }

        /// <summary>
        /// String == compares content ordinally, so assigning a new string with the same characters
        /// raises nothing.
        /// </summary>
        private string _natureza;
        [DataMember]
        public string Natureza
        {
            get { return _natureza; }
            set { if (_natureza == value) return; _natureza = value; OnPropertyChanged("Natureza"); }
        }

        private string _numeroDoDocumento;
        [DataMember]
        public string NumeroDoDocumento
        {
            get { return _numeroDoDocumento; }
            set { if (_numeroDoDocumento == value) return; _numeroDoDocumento = value; OnPropertyChanged("NumeroDoDocumento"); }
        }

        private string _numeroDoLote;
        [DataMember]
        public string NumeroDoLote
        {
            get { return _numeroDoLote; }
            set { if (_numeroDoLote == value) return; _numeroDoLote = value; OnPropertyChanged("NumeroDoLote"); }
        }

        /// <summary>
        /// Decimal equality ignores scale, so changing 2.0 to 2.00 is not a change and raises
        /// nothing.
        /// </summary>
        private decimal _quantidade;
        [DataMember]
        public decimal Quantidade
        {
            get { return _quantidade; }
            set { if (_quantidade == value) return; _quantidade = value; OnPropertyChanged("Quantidade"); }
        }

        private decimal _custoMedio;
        [DataMember]
        public decimal CustoMedio
        {
            get { return _custoMedio; }
            set { if (_custoMedio == value) return; _custoMedio = value; OnPropertyChanged("CustoMedio"); }
        }

        /// <summary>
        /// Stored as given; nothing in this class derives Valor from Quantidade and CustoMedio, so
        /// setting one of them does not change the others.
        /// </summary>
        private decimal _valor;
        [DataMember]
        public decimal Valor
        {
            get { return _valor; }
            set { if (_valor == value) return; _valor = value; OnPropertyChanged("Valor"); }
        }

        private string _historico;
        [DataMember]
        public string Historico
        {
            get { return _historico; }
            set { if (_historico == value) return; _historico = value; OnPropertyChanged("Historico"); }
        }

        /// <summary>
        /// Replacing the entry notifies; editing fields of the same entry object does not raise
        /// LancamentoContabil here.
        /// </summary>
        private LancamentoContabilBO _lancamentoContabil;
        [DataMember]
        public LancamentoContabilBO LancamentoContabil
        {
            get { return _lancamentoContabil; }
            set { if (ReferenceEquals(_lancamentoContabil, value)) return; _lancamentoContabil = value; OnPropertyChanged("LancamentoContabil"); }
        }

        /// <summary>
        /// The location adjusted.
        /// </summary>
        [DataContract]
        public class TLocalDeArmazenagem : BusinessObjectBase
        {
            /// <summary>
            /// Only Id and Nome are carried; no other data of the location is part of this object.
            /// </summary>
            private int _id;
            [DataMember]
            public int Id
            {
                get { return _id; }
                set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
            }

            private string _nome;
            [DataMember]
            public string Nome
            {
                get { return _nome; }
                set { if (_nome == value) return; _nome = value; OnPropertyChanged("Nome"); }
            }
        }

        /// <summary>
        /// The item adjusted, with its unit and whether its stock is kept by lot.
        /// </summary>
        [DataContract]
        public class TItemDeEstoque : BusinessObjectBase
        {
            /// <summary>
            /// Each nested setter uses the same early-return rule as the outer class, and the outer
            /// object is not notified when a nested field changes.
            /// </summary>
            private int _id;
            [DataMember]
            public int Id
            {
                get { return _id; }
                set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
            }

            private string _nome;
            [DataMember]
            public string Nome
            {
                get { return _nome; }
                set { if (_nome == value) return; _nome = value; OnPropertyChanged("Nome"); }
            }

            /// <summary>
            /// The unit is carried by its id only, with no name.
            /// </summary>
            private int _idUnidade;
            [DataMember]
            public int IdUnidade
            {
                get { return _idUnidade; }
                set { if (_idUnidade == value) return; _idUnidade = value; OnPropertyChanged("IdUnidade"); }
            }

            private bool _controlarEstoquePorLote;
            [DataMember]
            public bool ControlarEstoquePorLote
            {
                get { return _controlarEstoquePorLote; }
                set { if (_controlarEstoquePorLote == value) return; _controlarEstoquePorLote = value; OnPropertyChanged("ControlarEstoquePorLote"); }
            }
        }
    }
}
