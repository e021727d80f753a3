/*
 * Holds one account receivable as a LINQ to SQL row together with display values and computed
 * balances. Properties marked with Column are read and written by the mapper. The rest are filled
 * from joined queries or other objects, and the mapper does not persist them. Every setter except
 * TimeStamp returns early when the new value equals the old one; otherwise it stores the value and
 * calls the base OnPropertyChanged with the property's own name. The computed totals at the end
 * are worked out from the stored amounts on every read. They never raise a notification of their
 * own, so a bound view must refresh them when one of the underlying amounts changes.
 */
using Domain.bo;
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Account receivable: a bill (Tipo "Titulo") or a forecast (Tipo "Previsao") owed by a
    /// customer, with the amounts still to receive and the amounts already received kept apart.
    /// </summary>
    [Table]
    public class ContaAReceber : BasicEntity {

        /// <summary>
        /// Backing field for the database-generated key; it stays zero on a new object until the
        /// mapper reads back the identity after an insert.
        /// </summary>
        private int id;
        /// <summary>
        /// Row version bytes, owned by the mapper; setting them by hand on an attached entity
        /// changes what the next update is checked against.
        /// </summary>
        private byte[] timeStamp;
        private int idEmpresa;
        private int idAnoAgricola;
        private int idCliente;
        private int idMoeda;
        private int? idUnidadeDeNegocio;
        /// <summary>
        /// Nullable link, so a receivable can exist with no invoice behind it.
        /// </summary>
        private int? idFatura;
        private string tipo;
        private string numeroDocumento;
        private string numeroParcela;
        private string nfEntrada;
        private string nossoNumero;
        private DateTime? dataEmissao;
        private DateTime dataVencimento;
        private DateTime dataFluxoDeCaixa;
        private DateTime? dataDoUltimoRecebimento;
        private string observacoes;
        /// <summary>
        /// Origem and idOrigem below are kept as a pair of a source kind and that source's key,
        /// each settable on its own.
        /// </summary>
        private string origem;
        private int? idOrigem;
        private string numeroDaLiquidacao;
        private string numeroDaDotacao;
        /// <summary>
        /// The six amounts from here to valorDeOutrosAcrescimosAReceber are the parts still
        /// pending; the six after them are the matching parts already received, and the computed
        /// properties combine the two groups.
        /// </summary>
        private decimal valorPrincipal;
        private decimal valorDaVariacaoCambial;
        private decimal valorDosDescontosAAplicar;
        private decimal valorDaMultaAReceber;
        private decimal valorDosJurosAReceber;
        private decimal valorDeOutrosAcrescimosAReceber;
        private decimal valorPrincipalRecebido;
        private decimal valorDosDescontosAplicados;
        private decimal valorDaMultaRecebida;
        private decimal valorDosJurosRecebidos;
        private decimal valorDeOutrosAcrescimosRecebidos;
        private decimal valorDaVariacaoCambialRecebida;
        /// <summary>
        /// Nullable, so a receivable in the local currency can leave the foreign total unset rather
        /// than storing zero.
        /// </summary>
        private decimal? valorTotalEmMoedaEstrangeira;
        private int? idContaContabilCliente;
        /// <summary>
        /// Fields from here to saldoDeAdiantamentos back properties without Column, so their values
        /// exist only in memory for display and are lost unless reloaded.
        /// </summary>
        private string nomeDaEmpresa;
        private string nomeDaMoeda;
        private string simboloDaMoeda;
        private string nomeDaUnidadeDeNegocio;
        private string nomeDoCliente;
        private string nomeFantasiaDoCliente;
        private string razaoSocialENomeFantasiaDoCliente;
        private string emailDoCliente;
        private string nomeDaSituacaoDoCambio;
        private string numerosDosContratos;
        private decimal saldoDeAdiantamentos;
        /// <summary>
        /// Not initialised here, so it is null until a caller assigns a list.
        /// </summary>
        private List<RecebimentoDeTitulo> recebimentos;
        private LancamentoContabilBO lancamentoContabil;
        private DocumentoEmMoedaEstrangeira documentoEmMoedaEstrangeira;

        /// <summary>
        /// IsDbGenerated makes the mapper leave this out of inserts and copy the generated value
        /// back into Id afterwards.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                // The guard keeps a write of the same value from raising a change notification.
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsVersion makes the mapper compare this value in the WHERE clause of updates and
        /// deletes, so a row changed by someone else since loading makes the submit fail with a
        /// conflict, and it refreshes the value after a successful write.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp; }
            set {
                // No equality guard here: byte arrays compare by reference with ==, so every
                // assignment notifies, even one with identical bytes.
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdEmpresa {
            get { return idEmpresa; }
            set {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public int IdAnoAgricola {
            get { return idAnoAgricola; }
            set {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        [Column]
        public int IdCliente {
            get { return idCliente; }
            set {
                if (idCliente == value) return;
                idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        [Column]
        public int IdMoeda {
            get { return idMoeda; }
            set {
                if (idMoeda == value) return;
                idMoeda = value;
                OnPropertyChanged("IdMoeda");
            }
        }

        [Column]
        public int? IdUnidadeDeNegocio {
            get { return idUnidadeDeNegocio; }
            set {
                if (idUnidadeDeNegocio == value) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [Column]
        public int? IdFatura {
            get { return idFatura; }
            set {
                if (idFatura == value) return;
                idFatura = value;
                OnPropertyChanged("IdFatura");
            }
        }

        /// <summary>
        /// The class summary names the two kinds; the setter accepts any string, including null.
        /// </summary>
        [Column]
        public string Tipo {
            get { return tipo; }
            set {
                // String == compares contents, so assigning an equal string from another instance
                // raises no notification.
                if (tipo == value) return;
                tipo = value;
                OnPropertyChanged("Tipo");
            }
        }

        [Column]
        public string NumeroDocumento {
            get { return numeroDocumento; }
            set {
                if (numeroDocumento == value) return;
                numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        [Column]
        public string NumeroParcela {
            get { return numeroParcela; }
            set {
                if (numeroParcela == value) return;
                numeroParcela = value;
                OnPropertyChanged("NumeroParcela");
            }
        }

        [Column]
        public string NfEntrada {
            get { return nfEntrada; }
            set {
                if (nfEntrada == value) return;
                nfEntrada = value;
                OnPropertyChanged("NfEntrada");
            }
        }

        [Column]
        public string NossoNumero {
            get { return nossoNumero; }
            set {
                if (nossoNumero == value) return;
                nossoNumero = value;
                OnPropertyChanged("NossoNumero");
            }
        }

        /// <summary>
        /// Lifted == on DateTime? treats null == null as equal and null versus a date as different,
        /// so clearing a set date does notify.
        /// </summary>
        [Column]
        public DateTime? DataEmissao {
            get { return dataEmissao; }
            set {
                if (dataEmissao == value) return;
                dataEmissao = value;
                OnPropertyChanged("DataEmissao");
            }
        }

        /// <summary>
        /// Non-nullable: a new object holds DateTime.MinValue until a value is assigned.
        /// </summary>
        [Column]
        public DateTime DataVencimento {
            get { return dataVencimento; }
            set {
                if (dataVencimento == value) return;
                dataVencimento = value;
                OnPropertyChanged("DataVencimento");
            }
        }

        /// <summary>
        /// Stored apart from DataVencimento, so the date used for cash flow can differ from the due
        /// date.
        /// </summary>
        [Column]
        public DateTime DataFluxoDeCaixa {
            get { return dataFluxoDeCaixa; }
            set {
                if (dataFluxoDeCaixa == value) return;
                dataFluxoDeCaixa = value;
                OnPropertyChanged("DataFluxoDeCaixa");
            }
        }

        /// <summary>
        /// Nullable, unlike the due and cash-flow dates.
        /// </summary>
        [Column]
        public DateTime? DataDoUltimoRecebimento {
            get { return dataDoUltimoRecebimento; }
            set {
                if (dataDoUltimoRecebimento == value) return;
                dataDoUltimoRecebimento = value;
                OnPropertyChanged("DataDoUltimoRecebimento");
            }
        }

        [Column]
        public string Observacoes {
            get { return observacoes; }
            set {
                if (observacoes == value) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        [Column]
        public string Origem {
            get { return origem; }
            set {
                if (origem == value) return;
                origem = value;
                OnPropertyChanged("Origem");
            }
        }

        [Column]
        public int? IdOrigem {
            get { return idOrigem; }
            set {
                if (idOrigem == value) return;
                idOrigem = value;
                OnPropertyChanged("IdOrigem");
            }
        }

        [Column]
        public string NumeroDaLiquidacao {
            get { return numeroDaLiquidacao; }
            set {
                if (numeroDaLiquidacao == value) return;
                numeroDaLiquidacao = value;
                OnPropertyChanged("NumeroDaLiquidacao");
            }
        }

        [Column]
        public string NumeroDaDotacao {
            get { return numeroDaDotacao; }
            set {
                if (numeroDaDotacao == value) return;
                numeroDaDotacao = value;
                OnPropertyChanged("NumeroDaDotacao");
            }
        }

        /// <summary>
        /// Feeds ValorPrincipalAReceber and, through it, SaldoAReceber and Valor.
        /// </summary>
        [Column]
        public decimal ValorPrincipal {
            get { return valorPrincipal; }
            set {
                // Decimal == compares value, not scale: with 1.0 stored, assigning 1.00 returns
                // here, and the stored scale stays 1.0.
                if (valorPrincipal == value) return;
                valorPrincipal = value;
                OnPropertyChanged("ValorPrincipal");
            }
        }

        /// <summary>
        /// Full exchange variation of the bill; the part already received is in
        /// ValorDaVariacaoCambialRecebida.
        /// </summary>
        [Column]
        public decimal ValorDaVariacaoCambial {
            get { return valorDaVariacaoCambial; }
            set {
                if (valorDaVariacaoCambial == value) return;
                valorDaVariacaoCambial = value;
                OnPropertyChanged("ValorDaVariacaoCambial");
            }
        }

        /// <summary>
        /// Subtracted, not added, in SaldoAReceber.
        /// </summary>
        [Column]
        public decimal ValorDosDescontosAAplicar {
            get { return valorDosDescontosAAplicar; }
            set {
                if (valorDosDescontosAAplicar == value) return;
                valorDosDescontosAAplicar = value;
                OnPropertyChanged("ValorDosDescontosAAplicar");
            }
        }

        [Column]
        public decimal ValorDaMultaAReceber {
            get { return valorDaMultaAReceber; }
            set {
                if (valorDaMultaAReceber == value) return;
                valorDaMultaAReceber = value;
                OnPropertyChanged("ValorDaMultaAReceber");
            }
        }

        [Column]
        public decimal ValorDosJurosAReceber {
            get { return valorDosJurosAReceber; }
            set {
                if (valorDosJurosAReceber == value) return;
                valorDosJurosAReceber = value;
                OnPropertyChanged("ValorDosJurosAReceber");
            }
        }

        [Column]
        public decimal ValorDeOutrosAcrescimosAReceber {
            get { return valorDeOutrosAcrescimosAReceber; }
            set {
                if (valorDeOutrosAcrescimosAReceber == value) return;
                valorDeOutrosAcrescimosAReceber = value;
                OnPropertyChanged("ValorDeOutrosAcrescimosAReceber");
            }
        }

        /// <summary>
        /// Subtracted from ValorPrincipal to give ValorPrincipalAReceber; nothing in the setter
        /// stops it from exceeding ValorPrincipal.
        /// </summary>
        [Column]
        public decimal ValorPrincipalRecebido {
            get { return valorPrincipalRecebido; }
            set {
                if (valorPrincipalRecebido == value) return;
                valorPrincipalRecebido = value;
                OnPropertyChanged("ValorPrincipalRecebido");
            }
        }

        /// <summary>
        /// The only received part that lowers ValorRecebido.
        /// </summary>
        [Column]
        public decimal ValorDosDescontosAplicados {
            get { return valorDosDescontosAplicados; }
            set {
                if (valorDosDescontosAplicados == value) return;
                valorDosDescontosAplicados = value;
                OnPropertyChanged("ValorDosDescontosAplicados");
            }
        }

        [Column]
        public decimal ValorDaMultaRecebida {
            get { return valorDaMultaRecebida; }
            set {
                if (valorDaMultaRecebida == value) return;
                valorDaMultaRecebida = value;
                OnPropertyChanged("ValorDaMultaRecebida");
            }
        }

        [Column]
        public decimal ValorDosJurosRecebidos {
            get { return valorDosJurosRecebidos; }
            set {
                if (valorDosJurosRecebidos == value) return;
                valorDosJurosRecebidos = value;
                OnPropertyChanged("ValorDosJurosRecebidos");
            }
        }

        [Column]
        public decimal ValorDeOutrosAcrescimosRecebidos {
            get { return valorDeOutrosAcrescimosRecebidos; }
            set {
                if (valorDeOutrosAcrescimosRecebidos == value) return;
                valorDeOutrosAcrescimosRecebidos = value;
                OnPropertyChanged("ValorDeOutrosAcrescimosRecebidos");
            }
        }

        [Column]
        public decimal ValorDaVariacaoCambialRecebida {
            get { return valorDaVariacaoCambialRecebida; }
            set {
                if (valorDaVariacaoCambialRecebida == value) return;
                valorDaVariacaoCambialRecebida = value;
                OnPropertyChanged("ValorDaVariacaoCambialRecebida");
            }
        }

        /// <summary>
        /// Lifted == on decimal? treats null as equal only to null, so switching between null and 0
        /// notifies.
        /// </summary>
        [Column]
        public decimal? ValorTotalEmMoedaEstrangeira {
            get { return valorTotalEmMoedaEstrangeira; }
            set {
                if (valorTotalEmMoedaEstrangeira == value) return;
                valorTotalEmMoedaEstrangeira = value;
                OnPropertyChanged("ValorTotalEmMoedaEstrangeira");
            }
        }

        /// <summary>
        /// Not a column: the customer's ledger account, filled from joined data like the names
        /// below.
        /// </summary>
        public int? IdContaContabilCliente {
            // Same equality-guarded pattern as the columns, but the mapper never writes this value
            // back to the row.
            get { return idContaContabilCliente; }
            set {
                if (idContaContabilCliente == value) return;
                idContaContabilCliente = value;
                OnPropertyChanged("IdContaContabilCliente");
            }
        }

        /// <summary>
        /// Display value; changing it changes no key, so it can drift from IdEmpresa if only one of
        /// them is updated.
        /// </summary>
        public string NomeDaEmpresa {
            get { return nomeDaEmpresa; }
            set {
                if (nomeDaEmpresa == value) return;
                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        public string NomeDaMoeda {
            get { return nomeDaMoeda; }
            set {
                if (nomeDaMoeda == value) return;
                nomeDaMoeda = value;
                OnPropertyChanged("NomeDaMoeda");
            }
        }

        public string SimboloDaMoeda {
            get { return simboloDaMoeda; }
            set {
                if (simboloDaMoeda == value) return;
                simboloDaMoeda = value;
                OnPropertyChanged("SimboloDaMoeda");
            }
        }

        public string NomeDaUnidadeDeNegocio {
            get { return nomeDaUnidadeDeNegocio; }
            set {
                if (nomeDaUnidadeDeNegocio == value) return;
                nomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        public string NomeDoCliente {
            get { return nomeDoCliente; }
            set {
                if (nomeDoCliente == value) return;
                nomeDoCliente = value;
                OnPropertyChanged("NomeDoCliente");
            }
        }

        public string NomeFantasiaDoCliente {
            get { return nomeFantasiaDoCliente; }
            set {
                if (nomeFantasiaDoCliente == value) return;
                nomeFantasiaDoCliente = value;
                OnPropertyChanged("NomeFantasiaDoCliente");
            }
        }

        public string RazaoSocialENomeFantasiaDoCliente {
            get { return razaoSocialENomeFantasiaDoCliente; }
            set {
                if (razaoSocialENomeFantasiaDoCliente == value) return;
                razaoSocialENomeFantasiaDoCliente = value;
                OnPropertyChanged("RazaoSocialENomeFantasiaDoCliente");
            }
        }

        public string EmailDoCliente {
            get { return emailDoCliente; }
            set {
                if (emailDoCliente == value) return;
                emailDoCliente = value;
                OnPropertyChanged("EmailDoCliente");
            }
        }

        public string NomeDaSituacaoDoCambio {
            get { return nomeDaSituacaoDoCambio; }
            set {
                if (nomeDaSituacaoDoCambio == value) return;
                nomeDaSituacaoDoCambio = value;
                OnPropertyChanged("NomeDaSituacaoDoCambio");
            }
        }

        public string NumerosDosContratos {
            get { return numerosDosContratos; }
            set {
                if (numerosDosContratos == value) return;
                numerosDosContratos = value;
                OnPropertyChanged("NumerosDosContratos");
            }
        }

        /// <summary>
        /// Display value; no computed total below uses it.
        /// </summary>
        public decimal SaldoDeAdiantamentos {
            get { return saldoDeAdiantamentos; }
            set {
                if (saldoDeAdiantamentos == value) return;
                saldoDeAdiantamentos = value;
                OnPropertyChanged("SaldoDeAdiantamentos");
            }
        }

        /// <summary>
        /// The guard compares references, so adding to or removing from the current list raises
        /// nothing; only assigning a different list instance notifies.
        /// </summary>
        public List<RecebimentoDeTitulo> Recebimentos {
            get { return recebimentos; }
            set {
                // A null list is accepted and stored like any other value.
                if (recebimentos == value) return;
                recebimentos = value;
                OnPropertyChanged("Recebimentos");
            }
        }

        /// <summary>
        /// The guard uses the type's == and notifies only when that reports a difference.
        /// </summary>
        public LancamentoContabilBO LancamentoContabil {
            get { return lancamentoContabil; }
            set {
                if (lancamentoContabil == value) return;
                lancamentoContabil = value;
                OnPropertyChanged("LancamentoContabil");
            }
        }

        /// <summary>
        /// Same guard as LancamentoContabil; null is accepted.
        /// </summary>
        public DocumentoEmMoedaEstrangeira DocumentoEmMoedaEstrangeira {
            get { return documentoEmMoedaEstrangeira; }
            set {
                if (documentoEmMoedaEstrangeira == value) return;
                documentoEmMoedaEstrangeira = value;
                OnPropertyChanged("DocumentoEmMoedaEstrangeira");
            }
        }

        /// <summary>
        /// Principal not yet received.
        /// </summary>
        public decimal ValorPrincipalAReceber {
            // ValorPrincipal 1000 with ValorPrincipalRecebido 400 gives 600; no clamping, so an
            // overpayment makes it negative.
            get { return ValorPrincipal - ValorPrincipalRecebido; }
        }

        /// <summary>
        /// Exchange variation not yet received.
        /// </summary>
        public decimal ValorDaVariacaoCambialAReceber {
            // ValorDaVariacaoCambial 50 with 30 received gives 20; it is negative when more
            // variation was received than recorded.
            get { return ValorDaVariacaoCambial - ValorDaVariacaoCambialRecebida; }
        }

        /// <summary>
        /// Total received: principal, fine, interest, other additions and exchange variation
        /// received, less the discounts applied.
        /// </summary>
        public decimal ValorRecebido {
            get {
                // ValorPrincipalRecebido 400, discounts applied 20, fine received 5, interest 0,
                // other additions 0, variation received 30: 400 − 20 + 5 + 0 + 0 + 30 = 415.
                return ValorPrincipalRecebido - ValorDosDescontosAplicados + ValorDaMultaRecebida + ValorDosJurosRecebidos +
                       ValorDeOutrosAcrescimosRecebidos + ValorDaVariacaoCambialRecebida;
            }
        }

        /// <summary>
        /// Amount still to receive, built from the pending parts the same way.
        /// </summary>
        public decimal SaldoAReceber {
            get {
                // Pending principal 600, discounts to apply 10, fine 0, interest to receive 15,
                // other additions 0, pending variation 20: 600 − 10 + 0 + 15 + 0 + 20 = 625.
                return ValorPrincipalAReceber - ValorDosDescontosAAplicar + ValorDaMultaAReceber + ValorDosJurosAReceber +
                       ValorDeOutrosAcrescimosAReceber + ValorDaVariacaoCambialAReceber;
            }
        }

        /// <summary>
        /// Total of the bill: what was received plus what is still to receive.
        /// </summary>
        public decimal Valor {
            // The received principal and variation cancel out here. The result is therefore
            // ValorPrincipal + ValorDaVariacaoCambial − both discount fields + both fine, interest
            // and other-addition fields, whatever split was recorded. With the figures above, 415
            // + 625 = 1040 = 1000 + 50 − 30 + 5 + 15.
            get { return ValorRecebido + SaldoAReceber; }
        }
    }
}
