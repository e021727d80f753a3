/*
 * Maps one row of a database table to an object for LINQ to SQL and reports each property change
 * through the OnPropertyChanged member it inherits from BasicEntity. Six properties carry Column
 * attributes and are read and written by the mapping. Four more carry none, so the mapping never
 * loads or saves them. Every setter except the one for TimeStamp stores the value and notifies
 * only when the new value differs from the current one.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Table has no Name here, so LINQ to SQL takes the table name from the class name.
    /// </summary>
    [Table()]
    public class InsumoDeOrdemDeServico : BasicEntity {
        #region Propriedades mapeadas no banco de dados

        private int _Id;
        /// <summary>
        /// The database assigns this key on insert. After the insert is submitted, LINQ to SQL
        /// writes the generated value back through this setter, which then raises the change
        /// notification.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return this._Id; }
            set {
                if ((this._Id != value)) {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        private byte[] _TimeStamp;
        /// <summary>
        /// LINQ to SQL compares the version column on update and delete, and refreshes it after
        /// them. The setter has no equality check, so every assignment notifies. A byte array would
        /// only be compared by reference anyway.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return this._TimeStamp; }
            set {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        private int _IdOrdemDeServico;
        [Column]
        public int IdOrdemDeServico {
            get { return this._IdOrdemDeServico; }
            set {
                if ((this._IdOrdemDeServico != value)) {
                    this._IdOrdemDeServico = value;
                    this.OnPropertyChanged("IdOrdemDeServico");
                }
            }
        }

        private int _IdItemDeEstoque;
        [Column]
        public int IdItemDeEstoque {
            get { return this._IdItemDeEstoque; }
            set {
                if ((this._IdItemDeEstoque != value)) {
                    this._IdItemDeEstoque = value;
                    this.OnPropertyChanged("IdItemDeEstoque");
                }
            }
        }

        /// <summary>
        /// Dose, QuantidadeTotal and DosePorTanque are stored exactly as assigned, and nothing in
        /// this class relates them. Decimal equality ignores scale, so assigning 2.50m over 2.5m
        /// raises no notification and keeps 2.5.
        /// </summary>
        private decimal _Dose;
        [Column]
        public decimal Dose {
            get { return this._Dose; }
            set {
                if ((this._Dose != value)) {
                    this._Dose = value;
                    this.OnPropertyChanged("Dose");
                }
            }
        }

        private decimal _QuantidadeTotal;
        [Column]
        public decimal QuantidadeTotal {
            get { return this._QuantidadeTotal; }
            set {
                if ((this._QuantidadeTotal != value)) {
                    this._QuantidadeTotal = value;
                    this.OnPropertyChanged("QuantidadeTotal");
                }
            }
        }

        private decimal _DosePorTanque;
        [Column]
        public decimal DosePorTanque {
            get { return this._DosePorTanque; }
            set {
                if ((this._DosePorTanque != value)) {
                    this._DosePorTanque = value;
                    this.OnPropertyChanged("DosePorTanque");
                }
            }
        }

        /// <summary>
        /// This property and the three after it have no Column attribute. They stay null until
        /// other code sets them, and the mapping does not save them.
        /// </summary>
        private string _NomeDoItem;
        public string NomeDoItem {
            get { return this._NomeDoItem; }
            set {
                if ((this._NomeDoItem != value)) {
                    this._NomeDoItem = value;
                    this.OnPropertyChanged("NomeDoItem");
                }
            }
        }

        private string _NomeDaUnidade;
        public string NomeDaUnidade {
            get { return this._NomeDaUnidade; }
            set {
                if ((this._NomeDaUnidade != value)) {
                    this._NomeDaUnidade = value;
                    this.OnPropertyChanged("NomeDaUnidade");
                }
            }
        }

        private Nullable<int> _IdContaDebito;
        public Nullable<int> IdContaDebito {
            get { return this._IdContaDebito; }
            set {
                // The comparison on a nullable int treats null and 0 as different. Going from null
                // to 0 notifies, while going from null to null does not.
                if ((this._IdContaDebito != value)) {
                    this._IdContaDebito = value;
                    this.OnPropertyChanged("IdContaDebito");
                }
            }
        }

        private string _NomeDaContaDebito;
        public string NomeDaContaDebito {
            get { return this._NomeDaContaDebito; }
            set {
                if ((this._NomeDaContaDebito != value)) {
                    this._NomeDaContaDebito = value;
                    this.OnPropertyChanged("NomeDaContaDebito");
                }
            }
        }
        #endregion
       
    }
}
