/*
 * Maps one row of the ItemDeNotaFiscalDeFornecedor table to an object for LINQ to SQL. It holds
 * keys to related records, quantities and money amounts, nullable codes and three flags stored as
 * smallint. Every property carries a Column attribute, so the mapping loads and saves all of them.
 * Each setter except the one for TimeStamp changes the field and calls the inherited
 * OnPropertyChanged only when the value actually differs. The class does no arithmetic or
 * validation: every amount is persisted exactly as some caller assigned it.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using System.Data;

namespace Domain.entity {
    /// <summary>
    /// The table name is given explicitly because it differs from the class name, which carries an
    /// extra Entity suffix.
    /// </summary>
    [Table(Name="ItemDeNotaFiscalDeFornecedor")]
    public class ItemDeNotaFiscalDeFornecedorEntity : BasicEntity {
        #region Propriedades mapeadas no banco de dados
        private int _Id;
        /// <summary>
        /// The database generates this key on insert. LINQ to SQL writes the new value back here
        /// after the insert is submitted, and the setter then raises its notification.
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
        /// As the version column, this value goes into the WHERE clause of updates and deletes for
        /// optimistic concurrency, and it is refreshed after them. The setter notifies on every
        /// assignment, even when the same array is assigned again.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return this._TimeStamp; }
            set {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// This reference is a non-nullable int, so a new instance holds 0 until it is assigned.
        /// The property cannot represent a missing value.
        /// </summary>
        private int _IdNota;
        [Column]
        public int IdNota {
            get { return this._IdNota; }
            set {
                if ((this._IdNota != value)) {
                    this._IdNota = value;
                    this.OnPropertyChanged("IdNota");
                }
            }
        }

        /// <summary>
        /// These optional references use Nullable&lt;int&gt;, so null is saved as NULL. Changing
        /// the value from null to 5 notifies, while assigning null over null does not.
        /// </summary>
        private Nullable<int> _IdItem;
        [Column]
        public Nullable<int> IdItem {
            get { return this._IdItem; }
            set {
                if ((this._IdItem != value)) {
                    this._IdItem = value;
                    this.OnPropertyChanged("IdItem");
                }
            }
        }

        private Nullable<int> _IdUnidade;
        [Column]
        public Nullable<int> IdUnidade {
            get { return this._IdUnidade; }
            set {
                if ((this._IdUnidade != value)) {
                    this._IdUnidade = value;
                    this.OnPropertyChanged("IdUnidade");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros. If the field holds 3.0m and 3.000m is assigned,
        /// the setter sees no change, raises no notification and keeps 3.0m.
        /// </summary>
        private decimal _Quantidade;
        [Column]
        public decimal Quantidade {
            get { return this._Quantidade; }
            set {
                if ((this._Quantidade != value)) {
                    this._Quantidade = value;
                    this.OnPropertyChanged("Quantidade");
                }
            }
        }

        /// <summary>
        /// Valor and ValorUnitario are independent fields. The class never checks that Valor equals
        /// Quantidade times ValorUnitario, so for example 2 × 10.00 may sit next to a Valor of
        /// 25.00 if a caller sets it so.
        /// </summary>
        private decimal _Valor;
        [Column]
        public decimal Valor {
            get { return this._Valor; }
            set {
                if ((this._Valor != value)) {
                    this._Valor = value;
                    this.OnPropertyChanged("Valor");
                }
            }
        }

        private decimal _ValorUnitario;
        [Column]
        public decimal ValorUnitario {
            get { return this._ValorUnitario; }
            set {
                if ((this._ValorUnitario != value)) {
                    this._ValorUnitario = value;
                    this.OnPropertyChanged("ValorUnitario");
                }
            }
        }

        private Nullable<int> _IdItemDeOrdemDeCompra;
        [Column]
        public Nullable<int> IdItemDeOrdemDeCompra {
            get { return this._IdItemDeOrdemDeCompra; }
            set {
                if ((this._IdItemDeOrdemDeCompra != value)) {
                    this._IdItemDeOrdemDeCompra = value;
                    this.OnPropertyChanged("IdItemDeOrdemDeCompra");
                }
            }
        }

        private Nullable<int> _IdLocalDeArmazenagem;
        [Column]
        public Nullable<int> IdLocalDeArmazenagem {
            get { return this._IdLocalDeArmazenagem; }
            set {
                if ((this._IdLocalDeArmazenagem != value)) {
                    this._IdLocalDeArmazenagem = value;
                    this.OnPropertyChanged("IdLocalDeArmazenagem");
                }
            }
        }

        /// <summary>
        /// For strings, != compares content, so assigning an equal string held in another instance
        /// raises no notification. Going from null to an empty string does count as a change.
        /// </summary>
        private string _Especificacoes;
        [Column]
        public string Especificacoes {
            get { return this._Especificacoes; }
            set {
                if ((this._Especificacoes != value)) {
                    this._Especificacoes = value;
                    this.OnPropertyChanged("Especificacoes");
                }
            }
        }

        /// <summary>
        /// The discount and the net values are not derived from Valor here. Whichever code fills
        /// them must keep them consistent.
        /// </summary>
        private decimal _ValorDesconto;
        [Column]
        public decimal ValorDesconto {
            get { return this._ValorDesconto; }
            set {
                if ((this._ValorDesconto != value)) {
                    this._ValorDesconto = value;
                    this.OnPropertyChanged("ValorDesconto");
                }
            }
        }

        private decimal _ValorLiquido;
        [Column]
        public decimal ValorLiquido {
            get { return this._ValorLiquido; }
            set {
                if ((this._ValorLiquido != value)) {
                    this._ValorLiquido = value;
                    this.OnPropertyChanged("ValorLiquido");
                }
            }
        }

        private string _Destino;
        [Column]
        public string Destino {
            get { return this._Destino; }
            set {
                if ((this._Destino != value)) {
                    this._Destino = value;
                    this.OnPropertyChanged("Destino");
                }
            }
        }

        /// <summary>
        /// ValorFinalLiquido and ValorRateioFrete are plain stored amounts. Nothing in the class
        /// spreads the freight across items or recomputes the final net value when another field
        /// changes.
        /// </summary>
        private decimal _ValorFinalLiquido;
        [Column]
        public decimal ValorFinalLiquido {
            get { return this._ValorFinalLiquido; }
            set {
                if ((this._ValorFinalLiquido != value)) {
                    this._ValorFinalLiquido = value;
                    this.OnPropertyChanged("ValorFinalLiquido");
                }
            }
        }

        private decimal _ValorRateioFrete;
        [Column]
        public decimal ValorRateioFrete {
            get { return this._ValorRateioFrete; }
            set {
                if ((this._ValorRateioFrete != value)) {
                    this._ValorRateioFrete = value;
                    this.OnPropertyChanged("ValorRateioFrete");
                }
            }
        }

        private Nullable<int> _IdItemDeImobilizado;
        [Column]
        public Nullable<int> IdItemDeImobilizado {
            get { return this._IdItemDeImobilizado; }
            set {
                if ((this._IdItemDeImobilizado != value)) {
                    this._IdItemDeImobilizado = value;
                    this.OnPropertyChanged("IdItemDeImobilizado");
                }
            }
        }

        /// <summary>
        /// The reading is a non-nullable decimal, so a row without a reading still holds 0 here.
        /// </summary>
        private decimal _LeituraHorimetro;
        [Column]
        public decimal LeituraHorimetro {
            get { return this._LeituraHorimetro; }
            set {
                if ((this._LeituraHorimetro != value)) {
                    this._LeituraHorimetro = value;
                    this.OnPropertyChanged("LeituraHorimetro");
                }
            }
        }

        private string _Especialidade;
        [Column]
        public string Especialidade {
            get { return this._Especialidade; }
            set {
                if ((this._Especialidade != value)) {
                    this._Especialidade = value;
                    this.OnPropertyChanged("Especialidade");
                }
            }
        }

        /// <summary>
        /// The tax amounts ValorIcms, ValorIcmsSt and ValorIpi, and the expense fields after them,
        /// are independent stored decimals. The GeraCredito flags further down do not change them.
        /// </summary>
        private decimal _ValorIcms;
        [Column]
        public decimal ValorIcms {
            get { return this._ValorIcms; }
            set {
                if ((this._ValorIcms != value)) {
                    this._ValorIcms = value;
                    this.OnPropertyChanged("ValorIcms");
                }
            }
        }

        private decimal _ValorIcmsSt;
        [Column]
        public decimal ValorIcmsSt {
            get { return this._ValorIcmsSt; }
            set {
                if ((this._ValorIcmsSt != value)) {
                    this._ValorIcmsSt = value;
                    this.OnPropertyChanged("ValorIcmsSt");
                }
            }
        }

        private decimal _ValorIpi;
        [Column]
        public decimal ValorIpi {
            get { return this._ValorIpi; }
            set {
                if ((this._ValorIpi != value)) {
                    this._ValorIpi = value;
                    this.OnPropertyChanged("ValorIpi");
                }
            }
        }

        private decimal _ValorFrete;
        [Column]
        public decimal ValorFrete {
            get { return this._ValorFrete; }
            set {
                if ((this._ValorFrete != value)) {
                    this._ValorFrete = value;
                    this.OnPropertyChanged("ValorFrete");
                }
            }
        }

        private decimal _ValorSeguro;
        [Column]
        public decimal ValorSeguro {
            get { return this._ValorSeguro; }
            set {
                if ((this._ValorSeguro != value)) {
                    this._ValorSeguro = value;
                    this.OnPropertyChanged("ValorSeguro");
                }
            }
        }

        private decimal _ValorOutrasDespesas;
        [Column]
        public decimal ValorOutrasDespesas {
            get { return this._ValorOutrasDespesas; }
            set {
                if ((this._ValorOutrasDespesas != value)) {
                    this._ValorOutrasDespesas = value;
                    this.OnPropertyChanged("ValorOutrasDespesas");
                }
            }
        }

        private decimal _ValorAcrescimosEDescontos;
        [Column]
        public decimal ValorAcrescimosEDescontos {
            get { return this._ValorAcrescimosEDescontos; }
            set {
                if ((this._ValorAcrescimosEDescontos != value)) {
                    this._ValorAcrescimosEDescontos = value;
                    this.OnPropertyChanged("ValorAcrescimosEDescontos");
                }
            }
        }

        /// <summary>
        /// Both CFOP codes are nullable, so an unset code stays null and is not stored as 0.
        /// </summary>
        private Nullable<int> _CfopSaida;
        [Column]
        public Nullable<int> CfopSaida {
            get { return this._CfopSaida; }
            set {
                if ((this._CfopSaida != value)) {
                    this._CfopSaida = value;
                    this.OnPropertyChanged("CfopSaida");
                }
            }
        }

        private Nullable<int> _CfopEntrada;
        [Column]
        public Nullable<int> CfopEntrada {
            get { return this._CfopEntrada; }
            set {
                if ((this._CfopEntrada != value)) {
                    this._CfopEntrada = value;
                    this.OnPropertyChanged("CfopEntrada");
                }
            }
        }

        /// <summary>
        /// The DbType makes LINQ to SQL store this bool in a smallint column, written as 1 for true
        /// and 0 for false, instead of a bit column.
        /// </summary>
        private bool _GeraCreditoIcms;
        [Column(DbType = "smallint")]
        public bool GeraCreditoIcms {
            get { return this._GeraCreditoIcms; }
            set {
                if ((this._GeraCreditoIcms != value)) {
                    this._GeraCreditoIcms = value;
                    this.OnPropertyChanged("GeraCreditoIcms");
                }
            }
        }

        /// <summary>
        /// The same smallint mapping as GeraCreditoIcms applies here and to GeraCreditoIpi.
        /// </summary>
        private bool _GeraCreditoIcmsSt;
        [Column(DbType = "smallint")]
        public bool GeraCreditoIcmsSt {
            get { return this._GeraCreditoIcmsSt; }
            set {
                if ((this._GeraCreditoIcmsSt != value)) {
                    this._GeraCreditoIcmsSt = value;
                    this.OnPropertyChanged("GeraCreditoIcmsSt");
                }
            }
        }

        private bool _GeraCreditoIpi;
        [Column(DbType = "smallint")]
        public bool GeraCreditoIpi {
            get { return this._GeraCreditoIpi; }
            set {
                if ((this._GeraCreditoIpi != value)) {
                    this._GeraCreditoIpi = value;
                    this.OnPropertyChanged("GeraCreditoIpi");
                }
            }
        }

        /// <summary>
        /// Like the other amounts, this value is stored as assigned, with no link to Valor or
        /// ValorLiquido.
        /// </summary>
        private decimal _ValorNaoReembolsavel;
        [Column]
        public decimal ValorNaoReembolsavel {
            get { return this._ValorNaoReembolsavel; }
            set {
                if ((this._ValorNaoReembolsavel != value)) {
                    this._ValorNaoReembolsavel = value;
                    this.OnPropertyChanged("ValorNaoReembolsavel");
                }
            }
        }

        /// <summary>
        /// The rebate is a non-nullable decimal, so a new instance holds 0 until a caller sets it.
        /// </summary>
        private decimal _ValorDoRebate;
        [Column]
        public decimal ValorDoRebate {
            get { return this._ValorDoRebate; }
            set {
                if ((this._ValorDoRebate != value)) {
                    this._ValorDoRebate = value;
                    this.OnPropertyChanged("ValorDoRebate");
                }
            }
        }


        #endregion
    }
}
