/*
 * Maps one row of the ContaAPagar table with LINQ to SQL, and also carries display and working
 * data loaded from other tables or set while the bill is edited. Members marked [Column] are read
 * and written with the row. The members from IdNotaFiscal on are ignored by the mapping and must
 * be filled by whoever loads the bill, and SaldoAPagar and OrigemDoLancamento are computed.
 * Setters except TimeStamp's return early on an equal value and otherwise notify through
 * OnPropertyChanged. The list and entry properties notify only when replaced.
 */
using Domain.bo;
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Account payable: a bill (Tipo "Titulo") or a forecast (Tipo "Previsao") owed to a supplier,
    /// with its amounts broken into principal, interest, fine, other additions, discounts and
    /// exchange variation, each with the part already paid.
    /// </summary>
    [Table]
    public class ContaAPagar : BasicEntity {

        /// <summary>
        /// Fields up to valorTotalEmMoedaEstrangeira back mapped columns; the rest back unmapped
        /// members. Non-nullable ints and decimals start at 0 and DateTimes at DateTime.MinValue.
        /// </summary>
        private int id;
        private byte[] timeStamp;
        private int idEmpresa;
        private int idAnoAgricola;
        private int idFornecedor;
        private int idMoeda;
        private int? idUnidadeDeNegocio;
        private string tipo;
        private string numeroDocumento;
        private string numeroParcela;
        private DateTime? dataEmissao;
        /// <summary>
        /// The due date and cash-flow date are plain DateTime, so a new bill holds
        /// DateTime.MinValue in both until set. The emission and last-payment dates are nullable
        /// and may be NULL.
        /// </summary>
        private DateTime dataVencimento;
        private DateTime dataFluxoDeCaixa;
        private DateTime? dataDoUltimoPagamento;
        private string formaDeCobranca;
        private string codigoDeBarras;
        private string contabilizacao;
        private string observacoes;
        private string tag1;
        private string tag2;
        private string origem;
        private int? idOrigem;
        private int? idNotaDeDebito;
        private int? idContratoDeFinanciamento;
        private int idPrevisaoBase;
        private string formaDeBaixaDaPrevisao;
        /// <summary>
        /// Amounts owed come first (principal, provisioned interest, fine, other additions,
        /// discounts, exchange variation), followed from valorPago on by their paid or applied
        /// counterparts. Nothing in this class keeps Valor equal to any sum of them.
        /// </summary>
        private decimal valor;
        private decimal valorPrincipal;
        private decimal valorDosJurosProvisionados;
        private decimal valorDosJurosPagos;
        private decimal valorDaMulta;
        private decimal valorDeOutrosAcrescimos;
        private decimal valorDosDescontos;
        private decimal valorDaVariacaoCambial;
        private decimal valorPago;
        private decimal valorPrincipalPago;
        private decimal valorDaMultaPaga;
        private decimal valorDeOutrosAcrescimosPagos;
        private decimal valorDosDescontosAplicados;
        private decimal valorDaVariacaoCambialPaga;
        private decimal? valorTotalEmMoedaEstrangeira;
        private int idNotaFiscal;
        private int idSituacaoDoCambio;
        private int? idContaContabilFornecedor;
        private string nomeDaContaContabilDoFornecedor;
        private string nomeDaEmpresa;
        private string nomeDaMoeda;
        private string simboloDaMoeda;
        private string nomeDaUnidadeDeNegocio;
        private string nomeDoFornecedor;
        private string nomeFantasiaDoFornecedor;
        private string nomeECodigoDoFornecedor;
        private string razaoSocialENomeFantasiaDoFornecedor;
        private string emailNotificacaoPagamento;
        private string numeroDoPedido;
        private string descricaoDaNotaDeDebito;
        private decimal saldoDeAdiantamentos;
        private int idContaDeDebitoDaProvisaoDeJuros;
        private int codigoDaContaDeDebitoDaProvisaoDeJuros;
        private string nomeDaContaDeDebitoDaProvisaoDeJuros;
        private int idContaDeCreditoDaProvisaoDeJuros;
        private int codigoDaContaDeCreditoDaProvisaoDeJuros;
        private string nomeDaContaDeCreditoDaProvisaoDeJuros;
        private decimal valorIxverendo;
        private decimal saldoAIxverenr;
        /// <summary>
        /// References to lists and to entry objects that start null, so code reading Pagamentos or
        /// Ixverencoes must handle null before iterating.
        /// </summary>
        private List<IxverencaoDeNotaFiscalDeFornecedor> ixverencoes;
        private List<PagamentoDeTitulo> pagamentos;
        private LancamentoContabilBO lancamentoContabil;
        private LancamentoContabilBO lancamentoContabilDaProvisaoDeJuros;
        private DocumentoEmMoedaEstrangeira documentoEmMoedaEstrangeira;

        /// <summary>
        /// Database-generated on insert and read back after SubmitChanges; a new bill holds 0 until
        /// then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// LINQ to SQL puts the stamp read earlier into the WHERE clause of updates and deletes, so
        /// saving a bill changed elsewhere since it was loaded raises a change conflict instead of
        /// overwriting. The setter has no equality check, so every assignment notifies, since == on
        /// arrays would only match the same instance.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp; }
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// IdEmpresa, IdAnoAgricola, IdFornecedor and IdMoeda are non-nullable ints, so a bill
        /// built in code and saved before they are set stores 0 in each.
        /// </summary>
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
        public int IdFornecedor {
            get { return idFornecedor; }
            set {
                if (idFornecedor == value) return;
                idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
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

        /// <summary>
        /// The business unit is nullable, unlike company, supplier and currency, which are stored
        /// as 0 when unset.
        /// </summary>
        [Column]
        public int? IdUnidadeDeNegocio {
            get { return idUnidadeDeNegocio; }
            set {
                if (idUnidadeDeNegocio == value) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        /// <summary>
        /// Compared with string ==, which is ordinal and case-sensitive, so "titulo" and "Titulo"
        /// are different values; the allowed values are not enforced here.
        /// </summary>
        [Column]
        public string Tipo {
            get { return tipo; }
            set {
                if (tipo == value) return;
                tipo = value;
                OnPropertyChanged("Tipo");
            }
        }

        /// <summary>
        /// Document and instalment numbers are kept as text, so "01" and "1" are different values,
        /// and replacing one with the other counts as a change.
        /// </summary>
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
        public DateTime? DataEmissao {
            get { return dataEmissao; }
            set {
                if (dataEmissao == value) return;
                dataEmissao = value;
                OnPropertyChanged("DataEmissao");
            }
        }

        /// <summary>
        /// Assigning a DateTime with the same ticks but a different Kind counts as no change and
        /// notifies nothing.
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
        /// Nullable, so it may be stored as NULL; nothing in this class updates it when ValorPago
        /// changes.
        /// </summary>
        [Column]
        public DateTime? DataDoUltimoPagamento {
            get { return dataDoUltimoPagamento; }
            set {
                if (dataDoUltimoPagamento == value) return;
                dataDoUltimoPagamento = value;
                OnPropertyChanged("DataDoUltimoPagamento");
            }
        }

        [Column]
        public string FormaDeCobranca {
            get { return formaDeCobranca; }
            set {
                if (formaDeCobranca == value) return;
                formaDeCobranca = value;
                OnPropertyChanged("FormaDeCobranca");
            }
        }

        /// <summary>
        /// Stored as given, with no format or length check on the barcode.
        /// </summary>
        [Column]
        public string CodigoDeBarras {
            get { return codigoDeBarras; }
            set {
                if (codigoDeBarras == value) return;
                codigoDeBarras = value;
                OnPropertyChanged("CodigoDeBarras");
            }
        }

        [Column]
        public string Contabilizacao {
            get { return contabilizacao; }
            set {
                if (contabilizacao == value) return;
                contabilizacao = value;
                OnPropertyChanged("Contabilizacao");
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

        /// <summary>
        /// Two independent free-text tags, neither required nor checked.
        /// </summary>
        [Column]
        public string Tag1 {
            get { return tag1; }
            set {
                if (tag1 == value) return;
                tag1 = value;
                OnPropertyChanged("Tag1");
            }
        }

        [Column]
        public string Tag2 {
            get { return tag2; }
            set {
                if (tag2 == value) return;
                tag2 = value;
                OnPropertyChanged("Tag2");
            }
        }

        /// <summary>
        /// Origem and IdOrigem are stored as given and not checked against each other, so a bill
        /// may have an origin name with a null IdOrigem.
        /// </summary>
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

        /// <summary>
        /// Nullable link. DescricaoDaNotaDeDebito further down is a separate unmapped field that
        /// this class does not fill from IdNotaDeDebito.
        /// </summary>
        [Column]
        public int? IdNotaDeDebito {
            get { return idNotaDeDebito; }
            set {
                if (idNotaDeDebito == value) return;
                idNotaDeDebito = value;
                OnPropertyChanged("IdNotaDeDebito");
            }
        }

        [Column]
        public int? IdContratoDeFinanciamento {
            get { return idContratoDeFinanciamento; }
            set {
                if (idContratoDeFinanciamento == value) return;
                idContratoDeFinanciamento = value;
                OnPropertyChanged("IdContratoDeFinanciamento");
            }
        }

        /// <summary>
        /// Non-nullable int, unlike the nullable links such as IdOrigem and IdNotaDeDebito, so a
        /// bill with no base forecast stores 0, not NULL.
        /// </summary>
        [Column]
        public int IdPrevisaoBase {
            get { return idPrevisaoBase; }
            set {
                if (idPrevisaoBase == value) return;
                idPrevisaoBase = value;
                OnPropertyChanged("IdPrevisaoBase");
            }
        }

        /// <summary>
        /// Free text kept next to IdPrevisaoBase; its values are not checked.
        /// </summary>
        [Column]
        public string FormaDeBaixaDaPrevisao {
            get { return formaDeBaixaDaPrevisao; }
            set {
                if (formaDeBaixaDaPrevisao == value) return;
                formaDeBaixaDaPrevisao = value;
                OnPropertyChanged("FormaDeBaixaDaPrevisao");
            }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros, so replacing 100.0m with 100.00m is no change
        /// and raises nothing. Valor is one of the two inputs of SaldoAPagar.
        /// </summary>
        [Column]
        public decimal Valor {
            get { return valor; }
            set {
                if (valor == value) return;
                valor = value;
                OnPropertyChanged("Valor");
            }
        }

        [Column]
        public decimal ValorPrincipal {
            get { return valorPrincipal; }
            set {
                if (valorPrincipal == value) return;
                valorPrincipal = value;
                OnPropertyChanged("ValorPrincipal");
            }
        }

        [Column]
        public decimal ValorDosJurosProvisionados {
            get { return valorDosJurosProvisionados; }
            set {
                if (valorDosJurosProvisionados == value) return;
                valorDosJurosProvisionados = value;
                OnPropertyChanged("ValorDosJurosProvisionados");
            }
        }

        /// <summary>
        /// Provisioned and paid interest are separate columns. This paid value sits here next to
        /// the provision rather than in the group that starts at ValorPago.
        /// </summary>
        [Column]
        public decimal ValorDosJurosPagos {
            get { return valorDosJurosPagos; }
            set {
                if (valorDosJurosPagos == value) return;
                valorDosJurosPagos = value;
                OnPropertyChanged("ValorDosJurosPagos");
            }
        }

        [Column]
        public decimal ValorDaMulta {
            get { return valorDaMulta; }
            set {
                if (valorDaMulta == value) return;
                valorDaMulta = value;
                OnPropertyChanged("ValorDaMulta");
            }
        }

        [Column]
        public decimal ValorDeOutrosAcrescimos {
            get { return valorDeOutrosAcrescimos; }
            set {
                if (valorDeOutrosAcrescimos == value) return;
                valorDeOutrosAcrescimos = value;
                OnPropertyChanged("ValorDeOutrosAcrescimos");
            }
        }

        [Column]
        public decimal ValorDosDescontos {
            get { return valorDosDescontos; }
            set {
                if (valorDosDescontos == value) return;
                valorDosDescontos = value;
                OnPropertyChanged("ValorDosDescontos");
            }
        }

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
        /// The other input of SaldoAPagar: Valor 1500 and ValorPago 600 give SaldoAPagar 900.
        /// </summary>
        [Column]
        public decimal ValorPago {
            get { return valorPago; }
            set {
                if (valorPago == value) return;
                valorPago = value;
                OnPropertyChanged("ValorPago");
            }
        }

        [Column]
        public decimal ValorPrincipalPago {
            get { return valorPrincipalPago; }
            set {
                if (valorPrincipalPago == value) return;
                valorPrincipalPago = value;
                OnPropertyChanged("ValorPrincipalPago");
            }
        }

        [Column]
        public decimal ValorDaMultaPaga {
            get { return valorDaMultaPaga; }
            set {
                if (valorDaMultaPaga == value) return;
                valorDaMultaPaga = value;
                OnPropertyChanged("ValorDaMultaPaga");
            }
        }

        [Column]
        public decimal ValorDeOutrosAcrescimosPagos {
            get { return valorDeOutrosAcrescimosPagos; }
            set {
                if (valorDeOutrosAcrescimosPagos == value) return;
                valorDeOutrosAcrescimosPagos = value;
                OnPropertyChanged("ValorDeOutrosAcrescimosPagos");
            }
        }

        /// <summary>
        /// Discounts are tracked as applied rather than paid. As with the other paid fields,
        /// nothing keeps it at or below ValorDosDescontos.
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
        public decimal ValorDaVariacaoCambialPaga {
            get { return valorDaVariacaoCambialPaga; }
            set {
                if (valorDaVariacaoCambialPaga == value) return;
                valorDaVariacaoCambialPaga = value;
                OnPropertyChanged("ValorDaVariacaoCambialPaga");
            }
        }

        /// <summary>
        /// The only nullable amount column, so it can hold NULL where every other amount holds 0.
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
        /// Not a column: the supplier invoice the bill is being linked to when it is saved; the
        /// link itself is kept as an IxverencaoDeNotaFiscalDeFornecedor.
        /// </summary>
        public int IdNotaFiscal {
            get { return idNotaFiscal; }
            set {
                if (idNotaFiscal == value) return;
                idNotaFiscal = value;
                OnPropertyChanged("IdNotaFiscal");
            }
        }

        /// <summary>
        /// Not a column: exchange status of the foreign-currency document, filled from joined data;
        /// 0 means not applicable.
        /// </summary>
        public int IdSituacaoDoCambio {
            get { return idSituacaoDoCambio; }
            set {
                if (idSituacaoDoCambio == value) return;
                idSituacaoDoCambio = value;
                OnPropertyChanged("IdSituacaoDoCambio");
            }
        }

        /// <summary>
        /// Not a column: the supplier's ledger account, filled from joined data.
        /// </summary>
        public int? IdContaContabilFornecedor {
            get { return idContaContabilFornecedor; }
            set {
                if (idContaContabilFornecedor == value) return;
                idContaContabilFornecedor = value;
                OnPropertyChanged("IdContaContabilFornecedor");
            }
        }

        /// <summary>
        /// From here to SaldoDeAdiantamentos are display values with no [Column]. LINQ to SQL
        /// neither loads nor saves them, so they stay null or 0 unless the code that reads the bill
        /// fills them.
        /// </summary>
        public string NomeDaContaContabilDoFornecedor {
            get { return nomeDaContaContabilDoFornecedor; }
            set {
                if (nomeDaContaContabilDoFornecedor == value) return;
                nomeDaContaContabilDoFornecedor = value;
                OnPropertyChanged("NomeDaContaContabilDoFornecedor");
            }
        }

        public string NomeDaEmpresa {
            get { return nomeDaEmpresa; }
            set {
                if (nomeDaEmpresa == value) return;
                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        /// <summary>
        /// Display data for IdMoeda; changing IdMoeda does not update them.
        /// </summary>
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

        public string NomeDoFornecedor {
            get { return nomeDoFornecedor; }
            set {
                if (nomeDoFornecedor == value) return;
                nomeDoFornecedor = value;
                OnPropertyChanged("NomeDoFornecedor");
            }
        }

        public string NomeFantasiaDoFornecedor {
            get { return nomeFantasiaDoFornecedor; }
            set {
                if (nomeFantasiaDoFornecedor == value) return;
                nomeFantasiaDoFornecedor = value;
                OnPropertyChanged("NomeFantasiaDoFornecedor");
            }
        }

        /// <summary>
        /// Combined display strings are held as given and are not rebuilt when NomeDoFornecedor or
        /// NomeFantasiaDoFornecedor changes.
        /// </summary>
        public string NomeECodigoDoFornecedor {
            get { return nomeECodigoDoFornecedor; }
            set {
                if (nomeECodigoDoFornecedor == value) return;
                nomeECodigoDoFornecedor = value;
                OnPropertyChanged("NomeECodigoDoFornecedor");
            }
        }

        public string RazaoSocialENomeFantasiaDoFornecedor {
            get { return razaoSocialENomeFantasiaDoFornecedor; }
            set {
                if (razaoSocialENomeFantasiaDoFornecedor == value) return;
                razaoSocialENomeFantasiaDoFornecedor = value;
                OnPropertyChanged("RazaoSocialENomeFantasiaDoFornecedor");
            }
        }

        /// <summary>
        /// An unmapped copy for display. ClienteFornecedorEntity keeps its own
        /// EmailNotificacaoPagamentos column, and no code here links the two.
        /// </summary>
        public string EmailNotificacaoPagamento {
            get { return emailNotificacaoPagamento; }
            set {
                if (emailNotificacaoPagamento == value) return;
                emailNotificacaoPagamento = value;
                OnPropertyChanged("EmailNotificacaoPagamento");
            }
        }

        /// <summary>
        /// Unmapped text; the setter's check treats empty and null as different values.
        /// </summary>
        public string NumeroDoPedido {
            get { return numeroDoPedido; }
            set {
                if (numeroDoPedido == value) return;
                numeroDoPedido = value;
                OnPropertyChanged("NumeroDoPedido");
            }
        }

        public string DescricaoDaNotaDeDebito {
            get { return descricaoDaNotaDeDebito; }
            set {
                if (descricaoDaNotaDeDebito == value) return;
                descricaoDaNotaDeDebito = value;
                OnPropertyChanged("DescricaoDaNotaDeDebito");
            }
        }

        /// <summary>
        /// Unmapped decimal that reads 0 both when there are no advances and when it was never
        /// filled.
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
        /// Not a column, like the other provision account members below: taken from the interest
        /// provision entry when the bill is read, and used to write it again.
        /// </summary>
        public int IdContaDeDebitoDaProvisaoDeJuros {
            get { return idContaDeDebitoDaProvisaoDeJuros; }
            set {
                if (idContaDeDebitoDaProvisaoDeJuros == value) return;
                idContaDeDebitoDaProvisaoDeJuros = value;
                OnPropertyChanged("IdContaDeDebitoDaProvisaoDeJuros");
            }
        }

        /// <summary>
        /// The code and name of each provision account sit next to its Id, and setting one of them
        /// does not update the others.
        /// </summary>
        public int CodigoDaContaDeDebitoDaProvisaoDeJuros {
            get { return codigoDaContaDeDebitoDaProvisaoDeJuros; }
            set {
                if (codigoDaContaDeDebitoDaProvisaoDeJuros == value) return;
                codigoDaContaDeDebitoDaProvisaoDeJuros = value;
                OnPropertyChanged("CodigoDaContaDeDebitoDaProvisaoDeJuros");
            }
        }

        public string NomeDaContaDeDebitoDaProvisaoDeJuros {
            get { return nomeDaContaDeDebitoDaProvisaoDeJuros; }
            set {
                if (nomeDaContaDeDebitoDaProvisaoDeJuros == value) return;
                nomeDaContaDeDebitoDaProvisaoDeJuros = value;
                OnPropertyChanged("NomeDaContaDeDebitoDaProvisaoDeJuros");
            }
        }

        public int IdContaDeCreditoDaProvisaoDeJuros {
            get { return idContaDeCreditoDaProvisaoDeJuros; }
            set {
                if (idContaDeCreditoDaProvisaoDeJuros == value) return;
                idContaDeCreditoDaProvisaoDeJuros = value;
                OnPropertyChanged("IdContaDeCreditoDaProvisaoDeJuros");
            }
        }

        public int CodigoDaContaDeCreditoDaProvisaoDeJuros {
            get { return codigoDaContaDeCreditoDaProvisaoDeJuros; }
            set {
                if (codigoDaContaDeCreditoDaProvisaoDeJuros == value) return;
                codigoDaContaDeCreditoDaProvisaoDeJuros = value;
                OnPropertyChanged("CodigoDaContaDeCreditoDaProvisaoDeJuros");
            }
        }

        public string NomeDaContaDeCreditoDaProvisaoDeJuros {
            get { return nomeDaContaDeCreditoDaProvisaoDeJuros; }
            set {
                if (nomeDaContaDeCreditoDaProvisaoDeJuros == value) return;
                nomeDaContaDeCreditoDaProvisaoDeJuros = value;
                OnPropertyChanged("NomeDaContaDeCreditoDaProvisaoDeJuros");
            }
        }

        /// <summary>
        /// Not a column: sum of the links of the bill to supplier invoices.
        /// </summary>
        public decimal ValorIxverendo {
            get { return valorIxverendo; }
            set {
                if (valorIxverendo == value) return;
                valorIxverendo = value;
                OnPropertyChanged("ValorIxverendo");
            }
        }

        /// <summary>
        /// Not a column: part of the principal not yet linked to supplier invoices.
        /// </summary>
        public decimal SaldoAIxverenr {
            get { return saldoAIxverenr; }
            set {
                if (saldoAIxverenr == value) return;
                saldoAIxverenr = value;
                OnPropertyChanged("SaldoAIxverenr");
            }
        }

        /// <summary>
        /// Replacing the list notifies, but adding or removing items in the same list does not,
        /// since the setter is not called. The list is not saved by the mapping.
        /// </summary>
        public List<IxverencaoDeNotaFiscalDeFornecedor> Ixverencoes {
            get { return ixverencoes; }
            set {
                if (ixverencoes == value) return;
                ixverencoes = value;
                OnPropertyChanged("Ixverencoes");
            }
        }

        /// <summary>
        /// Same rule as Ixverencoes: only assigning a different list notifies, and it starts null.
        /// </summary>
        public List<PagamentoDeTitulo> Pagamentos {
            get { return pagamentos; }
            set {
                if (pagamentos == value) return;
                pagamentos = value;
                OnPropertyChanged("Pagamentos");
            }
        }

        /// <summary>
        /// Held as a LancamentoContabilBO reference, not a column. The setter compares with == and
        /// notifies when a different object is assigned.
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
        /// A separate entry object for the interest provision. Changing the provision account
        /// members above does not change this object, and changing it does not refresh them.
        /// </summary>
        public LancamentoContabilBO LancamentoContabilDaProvisaoDeJuros {
            get { return lancamentoContabilDaProvisaoDeJuros; }
            set {
                if (lancamentoContabilDaProvisaoDeJuros == value) return;
                lancamentoContabilDaProvisaoDeJuros = value;
                OnPropertyChanged("LancamentoContabilDaProvisaoDeJuros");
            }
        }

        /// <summary>
        /// Unmapped reference, null until the loading code sets it.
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
        /// Amount still to pay: the total less what was paid.
        /// </summary>
        public decimal SaldoAPagar {
            // Computed on each read from the two stored amounts, with no clamping at zero: Valor
            // 1000 and ValorPago 1200 give -200. It has no setter and no column, so it raises no
            // change notification of its own; a view showing it must re-read it after Valor or
            // ValorPago change.
            get { return Valor - ValorPago; }
        }

        /// <summary>
        /// Origin under which the bill's accounting entry is kept.
        /// </summary>
        public string OrigemDoLancamento {
            // A fixed string, the same for every bill; it has no setter and is not mapped.
            get { return "ContasAPagar"; }
        }
    }
}
