/*
 * Models a stock card for one item, storage location, lot and period, built from an ordered list
 * of Detalhe rows with entries, exits, running balances and average cost. CalculaSaldos walks the
 * list in order and fills each row's balances from the row before it, so the first row must
 * already carry the opening balances. Setters call OnPropertyChanged only on a real change, and
 * Detalhes also names ContemBateladasDeRacao and DataInicial because both are computed from the
 * list. Date setters keep the clock value but relabel its kind as Utc.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Linq;
using Domain.entity;

namespace Domain.bo {
    public class FichaDeEstoque:BusinessObjectBase {
        /// <summary>
        /// One line of the card; a row may be flagged as opening or closing balance, and Movimento
        /// and Abastecimento link it to the source records.
        /// </summary>
        public class Detalhe : BusinessObjectBase {
            private DateTime? dataReferencia;
            private int idMovimento;
            private string origem;
            private int idOrigem;
            private string historico;
            private string numeroDocumento;
            private string nomeDoUsuario;
            private decimal? quantidadeEntrada;
            private decimal? quantidadeSaida;
            private decimal? quantidadeSaldo;
            private decimal? valorEntrada;
            private decimal? valorSaida;
            private decimal? valorSaldo;
            private decimal? custoMedio;
            private bool isSaldoFinal;
            private bool isSaldoInicial;
            private MovimentoDeEstoque movimento;
            private AbastecimentoDeCombustivel abastecimento;
            private decimal? valorOriginalSaida;

            public int IdMovimento {
                get { return idMovimento; }
                set {
                    if(idMovimento == value) return;
                    idMovimento = value;
                    OnPropertyChanged("IdMovimento");
                }
            }

            public string Origem {
                get { return origem; }
                set {
                    if(string.Equals(origem, value, StringComparison.Ordinal)) return;
                    origem = value;
                    OnPropertyChanged("Origem");
                }
            }

            public int IdOrigem {
                get { return idOrigem; }
                set {
                    if(idOrigem == value) return;
                    idOrigem = value;
                    OnPropertyChanged("IdOrigem");
                }
            }

            public DateTime? DataReferencia {
                get { return dataReferencia; }
                set {
                    // DateTime equality ignores Kind, so assigning the same instant with another
                    // kind counts as unchanged and the stored Utc value stays.
                    if(dataReferencia == value) return;
                    // SpecifyKind relabels without shifting hours, so a local 08:00 is stored as
                    // 08:00 Utc.
                    dataReferencia = value != null ? DateTime.SpecifyKind(
                        value.Value,
                        DateTimeKind.Utc
                        ) : (DateTime?)null;
                    OnPropertyChanged("DataReferencia");
                }
            }

            public string Historico {
                get { return historico; }
                set {
                    if(string.Equals(historico, value, StringComparison.Ordinal)) return;
                    historico = value;
                    OnPropertyChanged("Historico");
                }
            }

            public string NumeroDocumento {
                get { return numeroDocumento; }
                set {
                    if(string.Equals(numeroDocumento, value, StringComparison.Ordinal)) return;
                    numeroDocumento = value;
                    OnPropertyChanged("NumeroDocumento");
                }
            }

            public string NomeDoUsuario {
                get { return nomeDoUsuario; }
                set {
                    if(string.Equals(nomeDoUsuario, value, StringComparison.Ordinal)) return;
                    nomeDoUsuario = value;
                    OnPropertyChanged("NomeDoUsuario");
                }
            }

            public decimal? QuantidadeEntrada {
                get { return quantidadeEntrada; }
                set {
                    if(quantidadeEntrada == value) return;
                    quantidadeEntrada = value;
                    OnPropertyChanged("QuantidadeEntrada");
                }
            }

            public decimal? QuantidadeSaida {
                get { return quantidadeSaida; }
                set {
                    if(quantidadeSaida == value) return;
                    quantidadeSaida = value;
                    OnPropertyChanged("QuantidadeSaida");
                }
            }

            public decimal? QuantidadeSaldo {
                get { return quantidadeSaldo; }
                set {
                    if(quantidadeSaldo == value) return;
                    quantidadeSaldo = value;
                    OnPropertyChanged("QuantidadeSaldo");
                }
            }

            public decimal? ValorEntrada {
                get { return valorEntrada; }
                set {
                    if(valorEntrada == value) return;
                    valorEntrada = value;
                    OnPropertyChanged("ValorEntrada");
                }
            }

            public decimal? ValorSaida {
                get { return valorSaida; }
                set {
                    if(valorSaida == value) return;
                    valorSaida = value;
                    OnPropertyChanged("ValorSaida");
                }
            }

            public decimal? ValorSaldo {
                get { return valorSaldo; }
                set {
                    if(valorSaldo == value) return;
                    valorSaldo = value;
                    OnPropertyChanged("ValorSaldo");
                }
            }

            public decimal? CustoMedio {
                get { return custoMedio; }
                set {
                    if(custoMedio == value) return;
                    custoMedio = value;
                    OnPropertyChanged("CustoMedio");
                }
            }

            public bool IsSaldoFinal {
                get { return isSaldoFinal; }
                set {
                    if(isSaldoFinal == value) return;
                    isSaldoFinal = value;
                    OnPropertyChanged("IsSaldoFinal");
                }
            }

            public bool IsSaldoInicial {
                get { return isSaldoInicial; }
                set {
                    if(isSaldoInicial == value) return;
                    isSaldoInicial = value;
                    OnPropertyChanged("IsSaldoInicial");
                }
            }

            /// <summary>
            /// True only when the linked movement's Origem is "RequisicaoDeMateriais" and its
            /// Natureza is "ENTRADA", compared case-sensitively; a row with no Movimento is never a
            /// return.
            /// </summary>
            public bool IsDevolucao {
                get {
                    if (Movimento == null)
                        return false;
                    return Movimento.Origem == "RequisicaoDeMateriais" && Movimento.Natureza == "ENTRADA";
                }
            }


            public decimal? ValorOriginalSaida {
                get { return valorOriginalSaida; }
                set {
                    if(valorOriginalSaida == value) return;
                    valorOriginalSaida = value;
                    OnPropertyChanged("ValorOriginalSaida");
                }
            }

            /// <summary>
            /// Left out of serialization, so a deserialized row has a null Movimento and
            /// IsDevolucao false.
            /// </summary>
            [IgnoreDataMember]
            public MovimentoDeEstoque Movimento {
                get { return movimento; }
                set {
                    if (movimento == value)
                        return;
                    movimento = value;
                    // IsDevolucao is derived from Movimento, so it is announced along with it.
                    OnPropertyChanged("IsDevolucao");
                    OnPropertyChanged("Movimento");
                }
            }

            /// <summary>
            /// Also left out of serialization, like Movimento.
            /// </summary>
            [IgnoreDataMember]
            public AbastecimentoDeCombustivel Abastecimento {
                get { return abastecimento; }
                set {
                    if (abastecimento == value)
                        return;
                    abastecimento = value;
                    OnPropertyChanged("Abastecimento");
                }
            }
        }

        /// <summary>
        /// The card's date range; both ends are optional and stored with Utc kind, like
        /// DataReferencia.
        /// </summary>
        public class TPeriodo : BusinessObjectBase {
            private DateTime? dataInicial;
            private DateTime? dataFinal;

            public DateTime? DataInicial {
                get { return dataInicial; }
                set {
                    if(dataInicial == value) return;
                    dataInicial = value != null ? DateTime.SpecifyKind(
                        value.Value,
                        DateTimeKind.Utc
                        ) : (DateTime?)null;
                    OnPropertyChanged("DataInicial");
                }
            }

            public DateTime? DataFinal {
                get { return dataFinal; }
                set {
                    if(dataFinal == value) return;
                    dataFinal = value != null ? DateTime.SpecifyKind(
                        value.Value,
                        DateTimeKind.Utc
                        ) : (DateTime?)null;
                    OnPropertyChanged("DataFinal");
                }
            }
        }

        public class TLocalDeArmazenagem : BusinessObjectBase {
            private int id;
            private string nome;

            public int Id {
                get { return id; }
                set {
                    if(id == value) return;
                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            public string Nome {
                get { return nome; }
                set {
                    if(string.Equals(nome, value, StringComparison.Ordinal)) return;
                    nome = value;
                    OnPropertyChanged("Nome");
                }
            }
        }

        public class TItemDeEstoque : BusinessObjectBase {
            private int id;
            private string nome;
            private string abreviaturaDaUnidade;

            public int Id {
                get { return id; }
                set {
                    if(id == value) return;
                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            public string Nome {
                get { return nome; }
                set {
                    if(string.Equals(nome, value, StringComparison.Ordinal)) return;
                    nome = value;
                    OnPropertyChanged("Nome");
                }
            }

            public string AbreviaturaDaUnidade {
                get { return abreviaturaDaUnidade; }
                set {
                    if(string.Equals(abreviaturaDaUnidade, value, StringComparison.Ordinal)) return;
                    abreviaturaDaUnidade = value;
                    OnPropertyChanged("AbreviaturaDaUnidade");
                }
            }
        }

        /// <summary>
        /// The fields below hold nested objects compared by reference, so assigning a new object
        /// with equal contents still counts as a change.
        /// </summary>
        private TPeriodo periodo;
        private TLocalDeArmazenagem localDeArmazenagem;
        private TItemDeEstoque itemDeEstoque;
        private string numeroDoLote;
        private List<Detalhe> detalhes;

        public TPeriodo Periodo {
            get { return periodo; }
            set {
                if(periodo == value) return;
                periodo = value;
                OnPropertyChanged("Periodo");
            }
        }

        public TLocalDeArmazenagem LocalDeArmazenagem {
            get { return localDeArmazenagem; }
            set {
                if(localDeArmazenagem == value) return;
                localDeArmazenagem = value;
                OnPropertyChanged("LocalDeArmazenagem");
            }
        }

        public TItemDeEstoque ItemDeEstoque {
            get { return itemDeEstoque; }
            set {
                if(itemDeEstoque == value) return;
                itemDeEstoque = value;
                OnPropertyChanged("ItemDeEstoque");
            }
        }

        public string NumeroDoLote {
            get { return numeroDoLote; }
            set {
                if(string.Equals(numeroDoLote, value, StringComparison.Ordinal)) return;
                numeroDoLote = value;
                OnPropertyChanged("NumeroDoLote");
            }
        }

        /// <summary>
        /// Adding, removing or editing rows inside the same list calls no OnPropertyChanged; only
        /// assigning another list does.
        /// </summary>
        public List<Detalhe> Detalhes {
            get { return detalhes; }
            set {
                if(detalhes == value) return;
                detalhes = value;
                OnPropertyChanged("ContemBateladasDeRacao");
                OnPropertyChanged("DataInicial");
                OnPropertyChanged("Detalhes");
            }
        }

        public bool ContemBateladasDeRacao {
            get {
                // Needs a non-null Detalhes, since Any on null throws ArgumentNullException.
                return Detalhes.Any(d => d.Origem == "ProducaoDeRacao");
            }            
        }

        /// <summary>
        /// Returns the date of the first row whose IdMovimento is above zero, so leading rows
        /// without a movement id are skipped; null for an empty or null list or when no row
        /// qualifies.
        /// </summary>
        public DateTime? DataInicial {
            get {
                if (Detalhes == null || !Detalhes.Any())
                    return null;

                var detalheInicial = Detalhes.FirstOrDefault(d => d.IdMovimento > 0);

                if (detalheInicial != null)
                    return detalheInicial.DataReferencia;

                return null;
            }
        }

        /// <summary>
        /// Needs a non-null Detalhes; with zero or one row the loop does nothing. Row 0 is never
        /// recalculated and seeds the chain, and each step reads the row just updated, so rows must
        /// already be in chronological order.
        /// </summary>
        public void CalculaSaldos() {
            for(int i = 1; i < Detalhes.Count; i++) {
                var detalheAnterior = Detalhes[i - 1];
                var detalhe = Detalhes[i];
                CalculaSaldo(detalhe, detalheAnterior);
            }
        }

        public void CalculaSaldo(Detalhe detalhe, Detalhe detalheAnterior) {
            // Quantity carries forward as is, even null, while a null value balance becomes 0
            // before the entry and exit amounts are applied.
            detalhe.QuantidadeSaldo = detalheAnterior.QuantidadeSaldo;
            detalhe.ValorSaldo = detalheAnterior.ValorSaldo ?? 0;

            // Nullable arithmetic: if the carried quantity is null the sum stays null. Example:
            // previous balance 10 units and 50 in value, row with entry 5 units and 30 in value
            // gives 15 units and 80.
            if(detalhe.QuantidadeEntrada != null)
                detalhe.QuantidadeSaldo = detalhe.QuantidadeSaldo +
                    detalhe.QuantidadeEntrada;

            if(detalhe.QuantidadeSaida != null)
                detalhe.QuantidadeSaldo = detalhe.QuantidadeSaldo -
                    detalhe.QuantidadeSaida;

            if (detalhe.ValorEntrada != null)
                detalhe.ValorSaldo = detalhe.ValorSaldo +
                                     detalhe.ValorEntrada;

            if (detalhe.ValorSaida != null)
                detalhe.ValorSaldo = detalhe.ValorSaldo -
                                     detalhe.ValorSaida;

            // A zero balance gives average cost 0 and skips the division by zero.
            if (detalhe.QuantidadeSaldo == 0 && detalhe.QuantidadeSaldo != null)
                detalhe.CustoMedio = 0;
            else
            {
                // Continuing the example, 80 / 15 = 5.3333333... and Math.Round to 4 places gives
                // 5.3333, rounding midpoints to even. A null quantity makes the quotient null, and
                // the decimal cast then throws InvalidOperationException, so the opening row needs
                // a quantity.
                detalhe.CustoMedio = detalhe.ValorSaldo/detalhe.QuantidadeSaldo;
                detalhe.CustoMedio = Math.Round((decimal)detalhe.CustoMedio, 4);
            }
            

            // A tiny non-zero balance can give a huge cost, such as 5 in value over 0.000000000001
            // units giving 5,000,000,000,000; anything beyond plus or minus 999,999,999,999 is set
            // to 0.
            if (detalhe.CustoMedio > (decimal)999999999999L || 
                detalhe.CustoMedio < (decimal)-999999999999L)
                detalhe.CustoMedio = 0;
        }
    }
}
