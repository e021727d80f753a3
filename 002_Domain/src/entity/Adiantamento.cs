/*
 * Adiantamento is a LINQ to SQL entity for the Adiantamento table. Each property's setter returns
 * early when the value is unchanged, and otherwise stores it and raises OnPropertyChanged with the
 * property's own name. It derives from ContabilizavelEntity and implements IMovimentoDeEstoque,
 * overriding Id, TimeStamp, IdAnoAgricola and OrigemDoLancamento. Only properties marked [Column]
 * are read from or written to the database. The rest (the credit, debit and balance values, the
 * Is* flags, the item name and Ixverencoes) exist only in memory and must be filled by callers.
 * Two setters change their input before storing it: Data forces UTC kind, and Historico passes
 * through LimitLength(150).
 */
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using Domain.interfaces;
using System;
using RENRAVO.Infra.TypeExtension;
namespace Domain.entity {
    /// <summary>
    /// LINQ to SQL maps this class to the Adiantamento table and reads or writes only the members
    /// that carry [Column].
    /// </summary>
    [Table(Name = "Adiantamento")]
    public class Adiantamento : ContabilizavelEntity, IMovimentoDeEstoque {
        /// <summary>
        /// Backing fields for the properties below. Historico, Valor, NumeroDocumento and
        /// IdAnoAgricola use the fields historico, valor, numeroDocumento and idAnoAgricola, which
        /// are not declared in this class, so they must come from the base class.
        /// </summary>
        private DateTime data;
        private int idAdiantamento;
        private byte[] timeStamp;
        private int idContaDeAdiantamento;
        private string natureza;
        private string tipo;
        private int? idLocalArmazenagem;
        private int? idItemDeEstoque;
        private decimal quantidade;
        private decimal precoUnitario;
        private int? idContaCorrente;
        private int? idMovimentacaoFinanceira;
        private decimal custoMedio;
        private int idUsuario;
        private DateTime dataEHora;
        private string origemDaBaixa;
        private int? idOrigemDaBaixa;
        private int? idUnidadeDeNegocio;
        private decimal valorCredito;
        private decimal valorDebito;
        private decimal saldo;
        private bool isSummary;
        private bool isSaldoAnterior;
        private bool isTotalDinheiro;
        private bool isTotalDiesel;
        private bool isTotalOutros;
        private bool isSeparador;
        private string nomeDoItemDeEstoque;
        /// <summary>
        /// Starts out null, unlike a list initialized at declaration, so readers of Ixverencoes get
        /// null until a caller assigns a list.
        /// </summary>
        private List<IxverencaoDeNotaFiscalDeFornecedor> ixverencoes;

        /// <summary>
        /// IsDbGenerated makes the database assign the key on insert, and LINQ to SQL then writes
        /// it back through this setter. The guard stops that write-back from raising a change when
        /// the value is the same.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return idAdiantamento; }
            set {
                if(idAdiantamento == value) return;
                idAdiantamento = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsVersion makes LINQ to SQL compare this row version on update to detect concurrent
        /// edits. There is no equality guard, so every assignment raises TimeStamp, including the
        /// refresh after a submit.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp;}
            set { 
				timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdContaDeAdiantamento {
            get { return idContaDeAdiantamento; }
            set {
                if(idContaDeAdiantamento == value) return;
                idContaDeAdiantamento = value;
                OnPropertyChanged("IdContaDeAdiantamento");
            }
        }

        [Column]
        public string Natureza {
            get { return natureza; }
            set {
                if(natureza == value) return;
                natureza = value;
                OnPropertyChanged("Natureza");
            }
        }

        [Column]
        public DateTime Data {
            get { return data; }
            set {
                if(data == value) return;
                // SpecifyKind relabels the value as UTC without shifting its clock time. The guard
                // above uses DateTime equality, which ignores Kind, so a Local value with the same
                // ticks as the stored one returns early and the stored value keeps its Utc label.
                data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("Data");
            }
        }

        [Column]
        public string Historico {
            get { return historico; }
            set {
                if(historico == value) return;
                // The value stored is what LimitLength(150) returns, not the raw input. If that
                // result differs from the input, setting the same input again passes the guard and
                // raises Historico again.
                historico = value.LimitLength(150);
                OnPropertyChanged("Historico");
            }
        }

        /// <summary>
        /// Valor and NumeroDocumento follow the same guard-and-notify pattern, but their storage is
        /// the base class field.
        /// </summary>
        [Column]
        public decimal Valor {
            get { return valor; }
            set {
                if(valor == value) return;
                valor = value;
                OnPropertyChanged("Valor");
            }
        }

        [Column]
        public string NumeroDocumento {
            get { return numeroDocumento; }
            set {
                if(numeroDocumento == value) return;
                numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        [Column]
        public string Tipo {
            get { return tipo; }
            set {
                if(tipo == value) return;
                tipo = value;
                OnPropertyChanged("Tipo");
            }
        }

        [Column]
        public int? IdLocalArmazenagem {
            get { return idLocalArmazenagem; }
            set {
                if(idLocalArmazenagem == value) return;
                idLocalArmazenagem = value;
                OnPropertyChanged("IdLocalArmazenagem");
            }
        }

        [Column]
        public int? IdItemDeEstoque {
            get { return idItemDeEstoque; }
            set {
                if(idItemDeEstoque == value) return;
                idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        [Column]
        public decimal Quantidade {
            get { return quantidade; }
            set {
                if(quantidade == value) return;
                quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        [Column]
        public decimal PrecoUnitario {
            get { return precoUnitario; }
            set {
                if(precoUnitario == value) return;
                precoUnitario = value;
                OnPropertyChanged("PrecoUnitario");
            }
        }

        [Column]
        public int? IdContaCorrente {
            get { return idContaCorrente; }
            set {
                if(idContaCorrente == value) return;
                idContaCorrente = value;
                OnPropertyChanged("IdContaCorrente");
            }
        }

        /// <summary>
        /// Storage tells LINQ to SQL to fill idAnoAgricola directly when loading, so the property
        /// needs no setter. Nothing in this class changes the value afterwards.
        /// </summary>
        [Column(Storage = "idAnoAgricola")]
        public override int IdAnoAgricola {
            get { return idAnoAgricola; }
        }

        [Column]
        public int? IdMovimentacaoFinanceira {
            get { return idMovimentacaoFinanceira; }
            set {
                if(idMovimentacaoFinanceira == value) return;
                idMovimentacaoFinanceira = value;
                OnPropertyChanged("IdMovimentacaoFinanceira");
            }
        }

        [Column]
        public decimal CustoMedio {
            get { return custoMedio; }
            set {
                if(custoMedio == value) return;
                custoMedio = value;
                OnPropertyChanged("CustoMedio");
            }
        }

        [Column]
        public int IdUsuario {
            get { return idUsuario; }
            set {
                if(idUsuario == value) return;
                idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }

        /// <summary>
        /// Unlike Data, this value is stored with whatever DateTimeKind the caller passes in.
        /// </summary>
        [Column]
        public DateTime DataEHora {
            get { return dataEHora; }
            set {
                if(dataEHora == value) return;
                dataEHora = value;
                OnPropertyChanged("DataEHora");
            }
        }

        [Column]
        public string OrigemDaBaixa {
            get { return origemDaBaixa; }
            set {
                if(origemDaBaixa == value) return;
                origemDaBaixa = value;
                OnPropertyChanged("OrigemDaBaixa");
            }
        }

        [Column]
        public int? IdOrigemDaBaixa {
            get { return idOrigemDaBaixa; }
            set {
                if(idOrigemDaBaixa == value) return;
                idOrigemDaBaixa = value;
                OnPropertyChanged("IdOrigemDaBaixa");
            }
        }

        [Column]
        public int? IdUnidadeDeNegocio {
            get { return idUnidadeDeNegocio; }
            set {
                if(idUnidadeDeNegocio == value) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        /// <summary>
        /// Not a column, so this value is never loaded or saved. It stays 0 until a caller sets it,
        /// and the same holds for ValorDebito and Saldo below.
        /// </summary>
        public decimal ValorCredito {
            get { return valorCredito; }
            set {
                if(valorCredito == value) return;
                valorCredito = value;
                OnPropertyChanged("ValorCredito");
            }
        }

        public decimal ValorDebito {
            get { return valorDebito; }
            set {
                if(valorDebito == value) return;
                valorDebito = value;
                OnPropertyChanged("ValorDebito");
            }
        }

        public decimal Saldo {
            get { return saldo; }
            set {
                if(saldo == value) return;
                saldo = value;
                OnPropertyChanged("Saldo");
            }
        }

        /// <summary>
        /// Always returns the fixed text "Adiantamento" as the origin of every instance.
        /// </summary>
        public override string OrigemDoLancamento {
            get { return "Adiantamento"; }
        }

        /// <summary>
        /// This flag and IsSaldoAnterior, IsTotalDinheiro, IsTotalDiesel, IsTotalOutros and
        /// IsSeparador are independent, unmapped booleans. Nothing here stops more than one of them
        /// being true at once.
        /// </summary>
        public bool IsSummary {
            get { return isSummary; }
            set {
                if(isSummary == value) return;
                isSummary = value;
                OnPropertyChanged("IsSummary");
            }
        }

        public bool IsSaldoAnterior {
            get { return isSaldoAnterior; }
            set {
                if(isSaldoAnterior == value) return;
                isSaldoAnterior = value;
                OnPropertyChanged("IsSaldoAnterior");
            }
        }

        public bool IsTotalDinheiro {
            get { return isTotalDinheiro; }
            set {
                if(isTotalDinheiro == value) return;
                isTotalDinheiro = value;
                OnPropertyChanged("IsTotalDinheiro");
            }
        }

        public bool IsTotalDiesel {
            get { return isTotalDiesel; }
            set {
                if(isTotalDiesel == value) return;
                isTotalDiesel = value;
                OnPropertyChanged("IsTotalDiesel");
            }
        }

        public bool IsTotalOutros {
            get { return isTotalOutros; }
            set {
                if(isTotalOutros == value) return;
                isTotalOutros = value;
                OnPropertyChanged("IsTotalOutros");
            }
        }

        public bool IsSeparador {
            get { return isSeparador; }
            set {
                if(isSeparador == value) return;
                isSeparador = value;
                OnPropertyChanged("IsSeparador");
            }
        }

        /// <summary>
        /// Unmapped, so it is empty after a load until a caller copies the name in.
        /// </summary>
        public string NomeDoItemDeEstoque {
            get { return nomeDoItemDeEstoque; }
            set {
                if(nomeDoItemDeEstoque == value) return;
                nomeDoItemDeEstoque = value;
                OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }

        /// <summary>
        /// The guard compares list references. Assigning the same instance, or adding and removing
        /// items in the current list, raises no notification.
        /// </summary>
        public List<IxverencaoDeNotaFiscalDeFornecedor> Ixverencoes {
            get { return ixverencoes; }
            set {
                if(ixverencoes == value) return;
                ixverencoes = value;
                OnPropertyChanged("Ixverencoes");
            }
        }
    }
}
