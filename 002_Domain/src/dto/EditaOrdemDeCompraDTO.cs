/*
 * Holds a purchase order being edited as a tree of nested DTOs: the order itself, its items, each
 * item's compositions, its supplier and its installments. The outer object and the nested order
 * implement INotifyPropertyChanged, and their setters raise PropertyChanged only when the new
 * value differs from the stored one. Items, compositions, supplier and installments are plain
 * classes whose edits raise no event. Items and compositions carry a State that starts as
 * UNCHANGED and is only changed by callers. Dates passed through the date setters are relabelled
 * as Utc, and a few read-only properties build display strings from other fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using RENRAVO.Infra.TypeExtension;
using Domain.bo;
using Domain.type;

namespace Domain.dto
{
    /// <summary>
    /// Wraps a single OrdemDeCompraDTO and announces only when that wrapped instance is replaced,
    /// not when its contents change.
    /// </summary>
    public class EditaOrdemDeCompraDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until a caller assigns an order, so readers of OrdemDeCompra must handle
        /// null.
        /// </summary>
        private OrdemDeCompraDTO ordemDeCompra;

        public OrdemDeCompraDTO OrdemDeCompra
        {
            get { return ordemDeCompra; }
            set
            {
                // OrdemDeCompraDTO does not overload ==, so this compares references. Assigning
                // the same instance again raises nothing. Edits inside the order are announced by
                // the order's own PropertyChanged event, not by this one.
                if (ordemDeCompra == value) return;

                ordemDeCompra = value;

                OnPropertyChanged("OrdemDeCompra");

            }
        }

        /// <summary>
        /// Every setter below follows the same steps: return early if the value is equal, store it,
        /// then raise PropertyChanged with the property name as a string literal. Listeners match
        /// on that string, so renaming a property also means changing its literal.
        /// </summary>
        public class OrdemDeCompraDTO : INotifyPropertyChanged
        {
            private int idOrdem;
            private int idEmpresa;
            private string nomeDaEmpresa;
            private DateTime data;
            private int idFornecedor;
            private FornecedorDTO fornecedor;
            /// <summary>
            /// Itens and Parcelas are held by reference. Assigning a different list raises a
            /// notification, but adding or removing elements in the current list raises nothing
            /// from this class.
            /// </summary>
            private List<ItemDeOrdemDeCompraDTO> itens;
            /// <summary>
            /// Three parallel address sets follow: the unsuffixed one, the Faturamento one and the
            /// Cobranca one. Nothing here copies one set into another, so each holds whatever was
            /// last assigned to it.
            /// </summary>
            private string logradouro;
            private string numero;
            private string complemento;
            private string bairro;
            private string cidade;
            private string estado;
            private string cep;
            private string roteiro;
            private string logradouroFaturamento;
            private string numeroFaturamento;
            private string complementoFaturamento;
            private string bairroFaturamento;
            private string cidadeFaturamento;
            private string estadoFaturamento;
            private string cepFaturamento;
            private string logradouroCobranca;
            private string numeroCobranca;
            private string complementoCobranca;
            private string bairroCobranca;
            private string cidadeCobranca;
            private string estadoCobranca;
            private string cepCobranca;
            private string inscricaoEstadual;
            private string observacoes;
            private List<ParcelaDTO> parcelas;
            private string condicaoDePagamento;
            private bool aprovar;
            private bool enviarPorEmail;
            private bool imprimir;
            private string numeroDoPedido;
            private int? idCultura;
            private string nomeDaCultura;
            /// <summary>
            /// Total, Desconto and the three currency values below are stored independently.
            /// Nothing in this class derives Total from Itens, Desconto or Parcelas.
            /// </summary>
            private decimal total;
            private int? idClassificacaoExtraContabil;
            private int? idUnidadeDeNegocio;
            private string nomeDaUnidadeDeNegocio;
            private string dadosBancarios;
            private string formaDePagamento;
            private string titulo;
            private decimal desconto;
            private int idMoeda;
            private string nomeDaMoeda;
            private string simboloDaMoeda;
            private decimal valorLiquidoEmMoedaCorrente;
            private decimal valorDaVariacaoCambial;
            private decimal valorAtualEmMoedaCorrente;
            private string prazoDeEntrega;
            private int? idCliente;

            /// <summary>
            /// Held by reference alongside the flat currency fields (IdMoeda, NomeDaMoeda,
            /// SimboloDaMoeda and the three values). Changes inside the referenced object are not
            /// watched here.
            /// </summary>
            private DocumentoEmMoedaEstrangeira documentoEmMoedaEstrangeira; 

            public int IdOrdem
            {
                get { return idOrdem; }
                set
                {
                    // For value types such as int, the guard compares numerically, so writing back
                    // the current number raises no event.
                    if (idOrdem == value) return;

                    idOrdem = value;

                    OnPropertyChanged("IdOrdem");
                }
            }

            public int IdEmpresa
            {
                get { return idEmpresa; }
                set
                {
                    if (idEmpresa == value) return;

                    idEmpresa = value;

                    OnPropertyChanged("IdEmpresa");
                }
            }

            public string NomeDaEmpresa
            {
                get { return nomeDaEmpresa; }
                set
                {
                    // String == compares contents, not instances. An equal string from another
                    // source, or null over null, returns early without notifying.
                    if (nomeDaEmpresa == value) return;

                    nomeDaEmpresa = value;

                    OnPropertyChanged("NomeDaEmpresa");
                }
            }

            public DateTime Data
            {
                get { return data; }
                set
                {
                    // DateTime == compares ticks and ignores Kind. A value with the same clock
                    // time but a different Kind therefore returns early, and the stored Kind is
                    // kept. Before the first assignment the field is default(DateTime) with Kind
                    // Unspecified, so assigning DateTime.MinValue leaves it Unspecified.
                    if (data == value) return;

                    // SpecifyKind only relabels the Kind and does not shift the clock. A Local
                    // value of 14:30 is stored as 14:30 Utc, so any time-zone conversion has to
                    // happen before this setter.
                    data = DateTime.SpecifyKind(value, DateTimeKind.Utc);

                    OnPropertyChanged("Data");
                }
            }

            public int IdFornecedor
            {
                get { return idFornecedor; }
                set
                {
                    // IdFornecedor and Fornecedor are separate fields. Setting one does not update
                    // the other, and FornecedorDTO also carries its own IdFornecedor, which this
                    // class does not compare against.
                    if (idFornecedor == value) return;

                    idFornecedor = value;

                    OnPropertyChanged("IdFornecedor");

                }
            }

            public FornecedorDTO Fornecedor
            {
                get { return fornecedor; }
                set
                {
                    // FornecedorDTO does not overload ==, so this is a reference check. A
                    // different instance with identical data still counts as a change and
                    // notifies.
                    if (fornecedor == value) return;

                    fornecedor = value;

                    OnPropertyChanged("Fornecedor");

                }
            }

            public List<ItemDeOrdemDeCompraDTO> Itens
            {
                get { return itens; }
                set
                {
                    // Reference comparison: passing the same list back after mutating it returns
                    // here without notifying.
                    if (itens == value) return;

                    itens = value;

                    OnPropertyChanged("Itens");

                }
            }

            public string Logradouro
            {
                get { return logradouro; }
                set
                {
                    if (logradouro == value) return;

                    logradouro = value;

                    OnPropertyChanged("Logradouro");
                }
            }

            public string Numero
            {
                get { return numero; }
                set
                {
                    if (numero == value) return;

                    numero = value;

                    OnPropertyChanged("Numero");
                }
            }

            public string Complemento
            {
                get { return complemento; }
                set
                {
                    if (complemento == value) return;

                    complemento = value;

                    OnPropertyChanged("Complemento");
                }
            }

            public string Bairro
            {
                get { return bairro; }
                set
                {
                    if (bairro == value) return;

                    bairro = value;

                    OnPropertyChanged("Bairro");
                }
            }

            public string Cidade
            {
                get { return cidade; }
                set
                {
                    if (cidade == value) return;

                    cidade = value;

                    OnPropertyChanged("Cidade");
                }
            }

            public string Estado
            {
                get { return estado; }
                set
                {
                    if (estado == value) return;

                    estado = value;

                    OnPropertyChanged("Estado");
                }
            }

            public string Cep
            {
                get { return cep; }
                set
                {
                    if (cep == value) return;

                    cep = value;

                    OnPropertyChanged("Cep");
                }
            }

            public string Roteiro
            {
                get { return roteiro; }
                set
                {
                    if (roteiro == value) return;

                    roteiro = value;

                    OnPropertyChanged("Roteiro");
                }
            }

            public string LogradouroFaturamento
            {
                get { return logradouroFaturamento; }
                set
                {
                    if (logradouroFaturamento == value) return;

                    logradouroFaturamento = value;

                    OnPropertyChanged("LogradouroFaturamento");
                }
            }

            public string NumeroFaturamento
            {
                get { return numeroFaturamento; }
                set
                {
                    if (numeroFaturamento == value) return;

                    numeroFaturamento = value;

                    OnPropertyChanged("NumeroFaturamento");
                }
            }

            public string ComplementoFaturamento
            {
                get { return complementoFaturamento; }
                set
                {
                    if (complementoFaturamento == value) return;

                    complementoFaturamento = value;

                    OnPropertyChanged("ComplementoFaturamento");
                }
            }

            public string BairroFaturamento
            {
                get { return bairroFaturamento; }
                set
                {
                    if (bairroFaturamento == value) return;

                    bairroFaturamento = value;

                    OnPropertyChanged("BairroFaturamento");
                }
            }

            public string CidadeFaturamento
            {
                get { return cidadeFaturamento; }
                set
                {
                    if (cidadeFaturamento == value) return;

                    cidadeFaturamento = value;

                    OnPropertyChanged("CidadeFaturamento");
                }
            }

            public string EstadoFaturamento
            {
                get { return estadoFaturamento; }
                set
                {
                    if (estadoFaturamento == value) return;

                    estadoFaturamento = value;

                    OnPropertyChanged("EstadoFaturamento");
                }
            }

            public string CepFaturamento
            {
                get { return cepFaturamento; }
                set
                {
                    if (cepFaturamento == value) return;

                    cepFaturamento = value;

                    OnPropertyChanged("CepFaturamento");
                }
            }

            public string LogradouroCobranca
            {
                get { return logradouroCobranca; }
                set
                {
                    if (logradouroCobranca == value) return;

                    logradouroCobranca = value;

                    OnPropertyChanged("LogradouroCobranca");
                }
            }

            public string NumeroCobranca
            {
                get { return numeroCobranca; }
                set
                {
                    if (numeroCobranca == value) return;

                    numeroCobranca = value;

                    OnPropertyChanged("NumeroCobranca");
                }
            }

            public string ComplementoCobranca
            {
                get { return complementoCobranca; }
                set
                {
                    if (complementoCobranca == value) return;

                    complementoCobranca = value;

                    OnPropertyChanged("ComplementoCobranca");
                }
            }

            public string BairroCobranca
            {
                get { return bairroCobranca; }
                set
                {
                    if (bairroCobranca == value) return;

                    bairroCobranca = value;

                    OnPropertyChanged("BairroCobranca");
                }
            }

            public string CidadeCobranca
            {
                get { return cidadeCobranca; }
                set
                {
                    if (cidadeCobranca == value) return;

                    cidadeCobranca = value;

                    OnPropertyChanged("CidadeCobranca");
                }
            }

            public string EstadoCobranca
            {
                get { return estadoCobranca; }
                set
                {
                    if (estadoCobranca == value) return;

                    estadoCobranca = value;

                    OnPropertyChanged("EstadoCobranca");
                }
            }

            public string CepCobranca
            {
                get { return cepCobranca; }
                set
                {
                    if (cepCobranca == value) return;

                    cepCobranca = value;

                    OnPropertyChanged("CepCobranca");
                }
            }

            public string InscricaoEstadual
            {
                get { return inscricaoEstadual; }
                set
                {
                    if (inscricaoEstadual == value) return;

                    inscricaoEstadual = value;

                    OnPropertyChanged("InscricaoEstadual");
                }
            }

            public string Observacoes
            {
                get { return observacoes; }
                set
                {
                    if (observacoes == value) return;

                    observacoes = value;

                    OnPropertyChanged("Observacoes");
                }
            }

            public List<ParcelaDTO> Parcelas
            {
                get { return parcelas; }
                set
                {
                    if (parcelas == value) return;

                    parcelas = value;

                    OnPropertyChanged("Parcelas");
                }
            }

            public string CondicaoDePagamento
            {
                get { return condicaoDePagamento; }
                set
                {
                    if (condicaoDePagamento == value) return;

                    condicaoDePagamento = value;

                    OnPropertyChanged("CondicaoDePagamento");
                }
            }

            public bool Aprovar
            {
                get { return aprovar; }
                set
                {
                    // Aprovar, EnviarPorEmail and Imprimir are only stored and announced. Nothing
                    // in this file reads them.
                    if (aprovar == value) return;

                    aprovar = value;

                    OnPropertyChanged("Aprovar");
                }
            }

            public bool EnviarPorEmail
            {
                get { return enviarPorEmail; }
                set
                {
                    if (enviarPorEmail == value) return;

                    enviarPorEmail = value;

                    OnPropertyChanged("EnviarPorEmail");
                }
            }

            public bool Imprimir
            {
                get { return imprimir; }
                set
                {
                    if (imprimir == value) return;

                    imprimir = value;

                    OnPropertyChanged("Imprimir");
                }
            }

            public string NumeroDoPedido
            {
                get { return numeroDoPedido; }
                set
                {
                    if (numeroDoPedido == value) return;

                    numeroDoPedido = value;

                    OnPropertyChanged("NumeroDoPedido");
                }
            }

            public int? IdCultura
            {
                get { return idCultura; }
                set
                {
                    // Nullable comparison: null against null is equal, while null against 5 is
                    // unequal. Switching to or from null therefore always notifies.
                    if (idCultura == value) return;

                    idCultura = value;

                    OnPropertyChanged("IdCultura");
                }
            }

            public string NomeDaCultura
            {
                get { return nomeDaCultura; }
                set
                {
                    if (nomeDaCultura == value) return;

                    nomeDaCultura = value;

                    OnPropertyChanged("NomeDaCultura");
                }
            }

            public decimal Total
            {
                get { return total; }
                set
                {
                    // Decimal == compares numeric value and ignores scale. For example, 1.0m
                    // against a stored 1.00m returns early, and the stored 1.00m keeps its two
                    // decimal places.
                    if (total == value) return;

                    total = value;

                    OnPropertyChanged("Total");
                }
            }

            public int? IdClassificacaoExtraContabil
            {
                get { return idClassificacaoExtraContabil; }
                set
                {
                    if (idClassificacaoExtraContabil == value) return;

                    idClassificacaoExtraContabil = value;

                    OnPropertyChanged("IdClassificacaoExtraContabil");
                }
            }

            public int? IdUnidadeDeNegocio
            {
                get { return idUnidadeDeNegocio; }
                set
                {
                    if (idUnidadeDeNegocio == value) return;

                    idUnidadeDeNegocio = value;

                    OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }

            public string NomeDaUnidadeDeNegocio
            {
                get { return nomeDaUnidadeDeNegocio; }
                set
                {
                    if (nomeDaUnidadeDeNegocio == value) return;

                    nomeDaUnidadeDeNegocio = value;

                    OnPropertyChanged("NomeDaUnidadeDeNegocio");
                }
            }

            public string DadosBancarios
            {
                get { return dadosBancarios; }
                set
                {
                    if (dadosBancarios == value) return;

                    dadosBancarios = value;

                    OnPropertyChanged("DadosBancarios");
                }
            }

            public string FormaDePagamento
            {
                get { return formaDePagamento; }
                set
                {
                    if (formaDePagamento == value) return;

                    formaDePagamento = value;

                    OnPropertyChanged("FormaDePagamento");
                }
            }

            public string Titulo
            {
                get { return titulo; }
                set
                {
                    if (titulo == value) return;

                    titulo = value;

                    OnPropertyChanged("Titulo");
                }
            }
            public decimal Desconto
            {
                get { return desconto; }
                set
                {
                    if (desconto == value) return;

                    desconto = value;

                    OnPropertyChanged("Desconto");
                }
            }

            public int IdMoeda
            {
                get { return idMoeda; }
                set
                {
                    if (idMoeda == value) return;

                    idMoeda = value;

                    OnPropertyChanged("IdMoeda");
                }
            }

            public string NomeDaMoeda
            {
                get { return nomeDaMoeda; }
                set
                {
                    if (nomeDaMoeda == value) return;

                    nomeDaMoeda = value;

                    OnPropertyChanged("NomeDaMoeda");
                }
            }

            public string SimboloDaMoeda
            {
                get { return simboloDaMoeda; }
                set
                {
                    if (simboloDaMoeda == value) return;

                    simboloDaMoeda = value;

                    OnPropertyChanged("SimboloDaMoeda");
                }
            }

            public decimal ValorLiquidoEmMoedaCorrente
            {
                get { return valorLiquidoEmMoedaCorrente; }
                set
                {
                    if (valorLiquidoEmMoedaCorrente == value) return;

                    valorLiquidoEmMoedaCorrente = value;
                    OnPropertyChanged("ValorLiquidoEmMoedaCorrente");
                }
            }

            public decimal ValorDaVariacaoCambial
            {
                get { return valorDaVariacaoCambial; }
                set
                {
                    if (valorDaVariacaoCambial == value) return;

                    valorDaVariacaoCambial = value;
                    OnPropertyChanged("ValorDaVariacaoCambial");
                }
            }

            public decimal ValorAtualEmMoedaCorrente
            {
                get { return valorAtualEmMoedaCorrente; }
                set
                {
                    if (valorAtualEmMoedaCorrente == value) return;

                    valorAtualEmMoedaCorrente = value;
                    OnPropertyChanged("ValorAtualEmMoedaCorrente");
                }
            }

            public string PrazoDeEntrega
            {
                get { return prazoDeEntrega; }
                set
                {
                    if (prazoDeEntrega == value) return;

                    prazoDeEntrega = value;

                    OnPropertyChanged("PrazoDeEntrega");
                }
            }

            public int? IdCliente
            {
                get { return idCliente; }
                set
                {
                    if (idCliente == value) return;

                    idCliente = value;

                    OnPropertyChanged("IdCliente");
                }
            }


            public DocumentoEmMoedaEstrangeira DocumentoEmMoedaEstrangeira {
                get { return documentoEmMoedaEstrangeira; }
                set {
                    // Reference comparison, as with the other object-typed properties.
                    if (documentoEmMoedaEstrangeira == value) return;
                    documentoEmMoedaEstrangeira = value;
                    OnPropertyChanged("DocumentoEmMoedaEstrangeira");
                }
            }

            #region INotifyPropertyChanged Members and Methods

            /// <summary>
            /// Raised only for this order's own properties; the outer EditaOrdemDeCompraDTO has a
            /// separate event.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Public and virtual, so a subclass can change how notifications are raised, and
            /// callers can raise a notification for any name. The name is not checked against the
            /// existing properties.
            /// </summary>
            public virtual void OnPropertyChanged(string propertyName)
            {
                // Copying the delegate to a local means a handler removed on another thread,
                // between the null check and the call, cannot turn the call into a null
                // invocation.
                var handler = PropertyChanged;
                if (handler != null)
                {
                    var e = new PropertyChangedEventArgs(propertyName);
                    handler(this, e);
                }
            }
            #endregion
        }

        /// <summary>
        /// This class does not implement INotifyPropertyChanged. Assignments to its properties
        /// raise no event, unlike the order's setters.
        /// </summary>
        public class ItemDeOrdemDeCompraDTO
        {
            /// <summary>
            /// Starts at 0 rather than null, so a new item reports a zero price until assigned. It
            /// becomes null only if a caller sets null explicitly.
            /// </summary>
            private decimal? precoUnitario = 0;
            /// <summary>
            /// Every new item starts as UNCHANGED, and nothing in this class moves it to another
            /// state. Whoever edits the item must set State.
            /// </summary>
            private State state = State.UNCHANGED;
            /// <summary>
            /// New items default to the text "Normal" until a caller assigns another value.
            /// </summary>
            private string prioridade = "Normal";

            public int Id { get; set; }
            public decimal Quantidade { get; set; }
            public int? IdItemDeEstoque { get; set; }
            public string NomeDoItem { get; set; }
            public string Especificacao { get; set; }
            public int IdUnidadeDeMedida { get; set; }
            public string AbreviaturaDaUnidade { get; set; }
            public string Referencia { get; set; }
            public string Observacoes { get; set; }

            /// <summary>
            /// Stores the value as given. There is no notification and no change to State or
            /// ValorDaCompra.
            /// </summary>
            public decimal? PrecoUnitario
            {
                get { return precoUnitario; }

                set
                {
                    precoUnitario = value;
                }
            }
            
            /// <summary>
            /// Not derived from Quantidade and PrecoUnitario here; it holds whatever was assigned.
            /// </summary>
            public decimal ValorDaCompra { get; set; }

            public List<ComposicaoDeOrdemDeCompraDTO> Composicoes { get; set; }

            public State State
            {
                get { return state; }

                set
                {
                    state = value;
                }
            }

            public bool IsTotal { get; set; }

            public string Prioridade
            {
                get { return prioridade; }
                set
                {
                    prioridade = value;
                }
            }

            /// <summary>
            /// Joins NomeDoItem, Especificacao and Aplicacao with "\n", skipping parts that are
            /// missing. For example, NomeDoItem "Parafuso", Especificacao "  " and Aplicacao
            /// "Trator" give "Parafuso\nTrator", because the blank Especificacao is skipped.
            /// </summary>
            public string NomeDoItemEEspecificacao
            {
                get
                {
                    string str = "";
                    // NomeDoItem is taken whenever it is non-null, even if it is empty or only
                    // spaces. Unlike the other two parts, it gets no Trim test.
                    if (NomeDoItem != null)
                        str += NomeDoItem;
                    // Trim is used only for the blank test. The text is appended untrimmed, so
                    // leading or trailing spaces stay in the result.
                    if (Especificacao != null && Especificacao.Trim().Length > 0)
                    {
                        // The separator is added only when something is already in str. With no
                        // NomeDoItem, the result therefore starts directly with Especificacao and
                        // has no leading newline.
                        if (str.Length > 0) str += "\n";
                        str += Especificacao;
                    }

                    if (Aplicacao != null && Aplicacao.Trim().Length > 0)
                    {
                        if (str.Length > 0) str += "\n";
                        str += Aplicacao;
                    }


                    return str;
                }
            }

            public string Aplicacao { get; set; }

              
            public int? IdItemDeImobilizado { get; set; }
            public string CodigoDeFrota { get;  set; }
            public string DescricaoDeItemDeImobilizado { get; set; }
            /// <summary>
            /// Returns "code - description" only when both parts are non-empty. For example,
            /// CodigoDeFrota "F12" and DescricaoDeItemDeImobilizado "Motor" give "F12 - Motor".
            /// </summary>
            public string CodigoEDescricaoDeItemDeImobilizado {
                get {
                    if (!string.IsNullOrEmpty(CodigoDeFrota) && !string.IsNullOrEmpty(DescricaoDeItemDeImobilizado)) {
                        return string.Format("{0} - {1}", this.CodigoDeFrota, this.DescricaoDeItemDeImobilizado);
                    }
                    // Otherwise the description is returned as is. A code with a null description
                    // yields null, and a code with an empty description yields an empty string, so
                    // the code alone is never shown.
                    return DescricaoDeItemDeImobilizado;
                }
            }

            public string ReferenciaAlternativa { get; set; }
            public decimal Desconto { get; set; }
            public decimal ValorBruto { get; set; }
            public decimal ValorRateioDesconto { get;  set; }
            public  decimal ValorUnitarioMedio { get; set; }
            public string Destino { get; set; }
            public decimal ValorNaoReembolsavel { get; set;  }
            /// <summary>
            /// Entity list that feeds NumerosDasRequisicoes below; it may be null.
            /// </summary>
            public List<Domain.entity.ItemDeRequisicaoDeCompra> ItensDeRequisicoes { get; set;}
            
            public string NumerosDasRequisicoes {
                get {
                    // Both a null list and an empty list give an empty string, so callers never
                    // receive null.
                    if (ItensDeRequisicoes == null || ItensDeRequisicoes.Count == 0) return string.Empty;
                    // Several items from the same requisition collapse to one id. For example, ids
                    // 7, 7 and 9 become two distinct values, 7 and 9.
                    var distinct = ItensDeRequisicoes.Select(item => item.IdRequisicaoDeCompra).Distinct().ToList();
                    // Reaching this check means the list had at least one item. Exactly one
                    // distinct id is printed with ToString, such as "7". Two or more are passed to
                    // MyString.FromArray with "," as the separator.
                    if (distinct.Count != 1)
                        return MyString.FromArray(distinct.ToArray(), ",");
                    else
                        return distinct.First().ToString();
                }
            }
        }

        /// <summary>
        /// Links an order item (IdItemDeOrdem) to a requisition item (IdItemDeRequisicao) with a
        /// quantity. It is a plain class without notification, and its State starts as UNCHANGED
        /// like the items.
        /// </summary>
        public class ComposicaoDeOrdemDeCompraDTO
        {
            private State state = State.UNCHANGED;

            public int Id { get; set; }
            public int IdItemDeOrdem { get; set; }
            public int IdItemDeRequisicao { get; set; }
            public decimal Quantidade { get; set; }

            public State State
            {
                get { return state; }

                set
                {
                    // Stores the value as given. Nothing in this class changes State on its own.
                    state = value;
                }
            }


            /// <summary>
            /// Nullable, while IdItemDeRequisicao is a plain int, so a composition can carry a
            /// requisition item id without a requisition id.
            /// </summary>
            public int? IdRequisicao { get; set; }

            public string NomeDoCentroDeCusto { get; set; }

            public decimal SaldoAFornecer { get; set; }

            public int IdCentroDeCusto { get; set; }

            public bool IsTotal { get; set; }
        }

        /// <summary>
        /// Minimal supplier reference: a plain class with no notification and no equality override.
        /// </summary>
        public class FornecedorDTO
        {
            public int IdFornecedor { get; set; }
            public string Nome { get; set; }
        }

        /// <summary>
        /// One installment of the order. DataVencimento and Vencimento are two views of the same
        /// backing field.
        /// </summary>
        public class ParcelaDTO
        {
            /// <summary>
            /// Shared by DataVencimento, which works with the date, and Vencimento, which works
            /// with formatted text.
            /// </summary>
            private DateTime? dataVencimento;

            public int IdParcela { get; set; }
            public int IdOrdemDeCompra { get; set; }
            public int NumeroParcela { get; set; }
            public DateTime? DataVencimento
            {
                get { return dataVencimento; }
                // Non-null dates are relabelled as Utc without shifting the clock, and null stays
                // null.
                set { dataVencimento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null; }
            }
            public decimal Valor { get; set; }

            public bool IsTotal { get; set; }

            public string Vencimento
            {
                get
                {
                    // Shows an empty string when IsTotal is set, even if a date is present, and
                    // also when there is no date.
                    if (IsTotal || !dataVencimento.HasValue) return String.Empty;
                    // Gives the day and month as two digits and the year as four. In a .NET custom
                    // format, "/" is replaced by the current culture's date separator, so the
                    // output can vary with culture.
                    return dataVencimento.Value.ToString("dd/MM/yyyy");
                }
                set
                {
                    // Writes the field directly rather than going through DataVencimento. The
                    // parsed value keeps whatever Kind FormatAndParse returns and is not
                    // relabelled as Utc.
                    dataVencimento = value.FormatAndParse();
                }
            }
        }

        #region INotifyPropertyChanged Members and Methods

        /// <summary>
        /// Raised only when the wrapped OrdemDeCompra instance is replaced.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Same pattern as the order's method: the local copy of the delegate guards against a
        /// handler being removed between the null check and the call.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        #endregion
    }
}
