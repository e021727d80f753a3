/*
 * Holds one purchase order as a change-notifying business object. The header carries ids, three
 * address groups, payment text, status and money amounts, and it owns two nested types for order
 * lines (Item) and installments (Parcela). Each type keeps plain private fields behind properties.
 * Nearly every setter compares the incoming value with the stored one, returns early when they
 * match, and otherwise assigns the field and calls the inherited OnPropertyChanged with the
 * property name as a string literal. No property computes, validates or cross-checks another, so
 * totals, counts and links must be kept consistent by the callers.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Domain.bo
{
    /// <summary>
    /// Flat order header. Each scalar column has a property of the same name, and the lines and
    /// installments sit in two list properties. Every setter except TimeStamp skips notification
    /// when the value is unchanged. The notification names are string literals, so renaming a
    /// property needs the matching literal changed by hand.
    /// </summary>
    public class OrdemDeCompraBO : BusinessObjectBase
    {
        #region Campos

        /// <summary>
        /// Written only through DataDeElaboracao, whose setter marks the value as UTC. Until the
        /// setter runs it holds DateTime.MinValue.
        /// </summary>
        private DateTime dataDeElaboracao;
        private int id;
        /// <summary>
        /// Byte array kept by reference. Its setter has no equality guard, unlike the other fields.
        /// </summary>
        private byte[] timeStamp;
        private int idEmpresa;
        private int idFornecedor;
        private string enderecoDeEntrega;
        private string complementoDeEntrega;
        private string numeroDeEntrega;
        private string bairroDeEntrega;
        private string roteiroDeEntrega;
        private string cidadeDeEntrega;
        private string estadoDeEntrega;
        private string cepDeEntrega;
        private string enderecoDeFaturamento;
        private string complementoDeFaturamento;
        private string numeroDeFaturamento;
        private string bairroDeFaturamento;
        private string cidadeDeFaturamento;
        private string estadoDeFaturamento;
        private string cepDeFaturamento;
        private string enderecoDeCobranca;
        private string numeroDeCobranca;
        private string complementoDeCobranca;
        private string bairroDeCobranca;
        private string cidadeDeCobranca;
        private string estadoDeCobranca;
        private string cepDeCobranca;
        private string inscricaoEstadual;
        /// <summary>
        /// Meant to hold the numbers of the nested Situacoes enum, but it is a plain int, so any
        /// value can be stored.
        /// </summary>
        private int situacao;
        /// <summary>
        /// Kept apart from itens. Nothing in this class updates it when the Itens list changes, so
        /// it can disagree with itens.Count.
        /// </summary>
        private int quantidadeDeItens;
        private string prazoDeEntrega;
        private string observacoes;
        private string condicaoDePagamento;
        private string numeroDoPedido;
        private int? idCultura;
        /// <summary>
        /// Stored as given. No code here derives it from valorBruto, desconto, the items or the
        /// installments.
        /// </summary>
        private decimal total;
        private int? idClassificacaoExtraContabil;
        private int? idUnidadeDeNegocio;
        private string dadosBancarios;
        private string formaDePagamento;
        private string titulo;
        private bool paga;
        private decimal desconto;
        private decimal valorBruto;
        private int idMoeda;
        private decimal valorLiquidoEmMoedaCorrente;
        private decimal valorDaVariacaoCambial;
        private decimal valorAtualEmMoedaCorrente;
        /// <summary>
        /// Nullable id. Null and 0 count as different values, so changing one to the other raises a
        /// notification.
        /// </summary>
        private int? idCiente;
        /// <summary>
        /// Both lists stay null until a caller assigns them, because the constructor does not
        /// create them. Readers must check for null before enumerating.
        /// </summary>
        private List<Item> itens;
        private List<Parcela> parcelas;

        #endregion

        #region Propriedades

        /// <summary>
        /// Shows the setter pattern used throughout. Setting Id from 5 to 5 returns at once with no
        /// event, while 5 to 6 stores 6 and then notifies "Id". Because the field is assigned
        /// before OnPropertyChanged, a handler that reads Id already sees the new value.
        /// </summary>
        public int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Has no equality check, so assigning the same array, or null over null, still raises
        /// "TimeStamp" every time. Only the reference is stored, so changing bytes inside the array
        /// later raises nothing.
        /// </summary>
        public byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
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

        /// <summary>
        /// DateTime.Equals compares ticks only and ignores Kind. For example, if 10:00 marked Utc
        /// is stored, setting 10:00 marked Local returns early, raises no event, and leaves the
        /// stored Kind as Utc.
        /// </summary>
        public DateTime DataDeElaboracao
        {
            get { return dataDeElaboracao; }
            set
            {
                if (DateTime.Equals(dataDeElaboracao, value)) return;
                // SpecifyKind relabels the value and does not convert it. For example, a Local
                // 10:00 is stored as 10:00 marked Utc, not shifted by the machine's offset, so
                // callers must pass a time that is already UTC if the mark is to be true.
                dataDeElaboracao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeElaboracao");
            }
        }

        public int IdFornecedor
        {
            get { return idFornecedor; }
            set
            {
                if (idFornecedor == value) return;
                idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        /// <summary>
        /// String setters use ordinal comparison, which is case- and culture-sensitive by code
        /// point. For example, "Rua A" to "rua a" raises a change, and so does null to "". Null to
        /// null returns early.
        /// </summary>
        public string EnderecoDeEntrega
        {
            get { return enderecoDeEntrega; }
            set
            {
                if (string.Equals(enderecoDeEntrega, value, StringComparison.Ordinal)) return;
                enderecoDeEntrega = value;
                OnPropertyChanged("EnderecoDeEntrega");
            }
        }

        public string ComplementoDeEntrega
        {
            get { return complementoDeEntrega; }
            set
            {
                if (string.Equals(complementoDeEntrega, value, StringComparison.Ordinal)) return;
                complementoDeEntrega = value;
                OnPropertyChanged("ComplementoDeEntrega");
            }
        }

        public string NumeroDeEntrega
        {
            get { return numeroDeEntrega; }
            set
            {
                if (string.Equals(numeroDeEntrega, value, StringComparison.Ordinal)) return;
                numeroDeEntrega = value;
                OnPropertyChanged("NumeroDeEntrega");
            }
        }

        public string BairroDeEntrega
        {
            get { return bairroDeEntrega; }
            set
            {
                if (string.Equals(bairroDeEntrega, value, StringComparison.Ordinal)) return;
                bairroDeEntrega = value;
                OnPropertyChanged("BairroDeEntrega");
            }
        }

        /// <summary>
        /// Only the delivery group has a route field. The billing and collection groups have no
        /// counterpart.
        /// </summary>
        public string RoteiroDeEntrega
        {
            get { return roteiroDeEntrega; }
            set
            {
                if (string.Equals(roteiroDeEntrega, value, StringComparison.Ordinal)) return;
                roteiroDeEntrega = value;
                OnPropertyChanged("RoteiroDeEntrega");
            }
        }

        public string CidadeDeEntrega
        {
            get { return cidadeDeEntrega; }
            set
            {
                if (string.Equals(cidadeDeEntrega, value, StringComparison.Ordinal)) return;
                cidadeDeEntrega = value;
                OnPropertyChanged("CidadeDeEntrega");
            }
        }

        public string EstadoDeEntrega
        {
            get { return estadoDeEntrega; }
            set
            {
                if (string.Equals(estadoDeEntrega, value, StringComparison.Ordinal)) return;
                estadoDeEntrega = value;
                OnPropertyChanged("EstadoDeEntrega");
            }
        }

        /// <summary>
        /// Postal-code text is stored exactly as given, with no format or length check and no
        /// trimming. For example, "12345-678" and "12345678" count as different values.
        /// </summary>
        public string CepDeEntrega
        {
            get { return cepDeEntrega; }
            set
            {
                if (string.Equals(cepDeEntrega, value, StringComparison.Ordinal)) return;
                cepDeEntrega = value;
                OnPropertyChanged("CepDeEntrega");
            }
        }

        /// <summary>
        /// The billing address group repeats the delivery group's street, complement, number,
        /// district, city, state and postal-code setters. Nothing here copies one group into
        /// another.
        /// </summary>
        public string EnderecoDeFaturamento
        {
            get { return enderecoDeFaturamento; }
            set
            {
                if (string.Equals(enderecoDeFaturamento, value, StringComparison.Ordinal)) return;
                enderecoDeFaturamento = value;
                OnPropertyChanged("EnderecoDeFaturamento");
            }
        }

        public string ComplementoDeFaturamento
        {
            get { return complementoDeFaturamento; }
            set
            {
                if (string.Equals(complementoDeFaturamento, value, StringComparison.Ordinal)) return;
                complementoDeFaturamento = value;
                OnPropertyChanged("ComplementoDeFaturamento");
            }
        }

        public string NumeroDeFaturamento
        {
            get { return numeroDeFaturamento; }
            set
            {
                if (string.Equals(numeroDeFaturamento, value, StringComparison.Ordinal)) return;
                numeroDeFaturamento = value;
                OnPropertyChanged("NumeroDeFaturamento");
            }
        }

        public string BairroDeFaturamento
        {
            get { return bairroDeFaturamento; }
            set
            {
                if (string.Equals(bairroDeFaturamento, value, StringComparison.Ordinal)) return;
                bairroDeFaturamento = value;
                OnPropertyChanged("BairroDeFaturamento");
            }
        }

        public string CidadeDeFaturamento
        {
            get { return cidadeDeFaturamento; }
            set
            {
                if (string.Equals(cidadeDeFaturamento, value, StringComparison.Ordinal)) return;
                cidadeDeFaturamento = value;
                OnPropertyChanged("CidadeDeFaturamento");
            }
        }

        public string EstadoDeFaturamento
        {
            get { return estadoDeFaturamento; }
            set
            {
                if (string.Equals(estadoDeFaturamento, value, StringComparison.Ordinal)) return;
                estadoDeFaturamento = value;
                OnPropertyChanged("EstadoDeFaturamento");
            }
        }

        public string CepDeFaturamento
        {
            get { return cepDeFaturamento; }
            set
            {
                if (string.Equals(cepDeFaturamento, value, StringComparison.Ordinal)) return;
                cepDeFaturamento = value;
                OnPropertyChanged("CepDeFaturamento");
            }
        }

        /// <summary>
        /// The collection address group follows the same pattern. Its number field is declared
        /// before its complement, which only changes field order, not behaviour.
        /// </summary>
        public string EnderecoDeCobranca
        {
            get { return enderecoDeCobranca; }
            set
            {
                if (string.Equals(enderecoDeCobranca, value, StringComparison.Ordinal)) return;
                enderecoDeCobranca = value;
                OnPropertyChanged("EnderecoDeCobranca");
            }
        }

        public string NumeroDeCobranca
        {
            get { return numeroDeCobranca; }
            set
            {
                if (string.Equals(numeroDeCobranca, value, StringComparison.Ordinal)) return;
                numeroDeCobranca = value;
                OnPropertyChanged("NumeroDeCobranca");
            }
        }

        public string ComplementoDeCobranca
        {
            get { return complementoDeCobranca; }
            set
            {
                if (string.Equals(complementoDeCobranca, value, StringComparison.Ordinal)) return;
                complementoDeCobranca = value;
                OnPropertyChanged("ComplementoDeCobranca");
            }
        }

        public string BairroDeCobranca
        {
            get { return bairroDeCobranca; }
            set
            {
                if (string.Equals(bairroDeCobranca, value, StringComparison.Ordinal)) return;
                bairroDeCobranca = value;
                OnPropertyChanged("BairroDeCobranca");
            }
        }

        public string CidadeDeCobranca
        {
            get { return cidadeDeCobranca; }
            set
            {
                if (string.Equals(cidadeDeCobranca, value, StringComparison.Ordinal)) return;
                cidadeDeCobranca = value;
                OnPropertyChanged("CidadeDeCobranca");
            }
        }

        public string EstadoDeCobranca
        {
            get { return estadoDeCobranca; }
            set
            {
                if (string.Equals(estadoDeCobranca, value, StringComparison.Ordinal)) return;
                estadoDeCobranca = value;
                OnPropertyChanged("EstadoDeCobranca");
            }
        }

        public string CepDeCobranca
        {
            get { return cepDeCobranca; }
            set
            {
                if (string.Equals(cepDeCobranca, value, StringComparison.Ordinal)) return;
                cepDeCobranca = value;
                OnPropertyChanged("CepDeCobranca");
            }
        }

        /// <summary>
        /// Free text with ordinal comparison. No check digit or format is applied here.
        /// </summary>
        public string InscricaoEstadual
        {
            get { return inscricaoEstadual; }
            set
            {
                if (string.Equals(inscricaoEstadual, value, StringComparison.Ordinal)) return;
                inscricaoEstadual = value;
                OnPropertyChanged("InscricaoEstadual");
            }
        }

        /// <summary>
        /// The values stored in Situacao, the same numbers as SituacaoDeOrdemDeCompra: a new order
        /// awaits approval (0), then is approved (1) or cancelled (4).
        /// </summary>
        public enum Situacoes
        {
            /// <summary>
            /// Each member takes its number from the matching SituacaoDeOrdemDeCompra member
            /// through an int cast, so the two enums stay aligned only as long as those casts stay
            /// in place.
            /// </summary>
            Nova = (int)Domain.enumeration.SituacaoDeOrdemDeCompra.AGUARDANDO_APROVACAO,
            Aprovada = (int)Domain.enumeration.SituacaoDeOrdemDeCompra.APROVADA,
            Cancelada = (int)Domain.enumeration.SituacaoDeOrdemDeCompra.CANCELADA
        }

        /// <summary>
        /// Stored as int rather than Situacoes. Callers compare with casts such as
        /// (int)Situacoes.Aprovada. The setter accepts any int, including numbers with no enum
        /// member.
        /// </summary>
        public int Situacao
        {
            get { return situacao; }
            set
            {
                if (situacao == value) return;
                situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        /// <summary>
        /// A stored count, not derived from Itens. Adding three items to the list leaves it
        /// unchanged until a caller sets it.
        /// </summary>
        public int QuantidadeDeItens
        {
            get { return quantidadeDeItens; }
            set
            {
                if (quantidadeDeItens == value) return;
                quantidadeDeItens = value;
                OnPropertyChanged("QuantidadeDeItens");
            }
        }

        /// <summary>
        /// Delivery time is held as free text, not as a date or number, so no arithmetic or
        /// ordering is done on it here.
        /// </summary>
        public string PrazoDeEntrega
        {
            get { return prazoDeEntrega; }
            set
            {
                if (string.Equals(prazoDeEntrega, value, StringComparison.Ordinal)) return;
                prazoDeEntrega = value;
                OnPropertyChanged("PrazoDeEntrega");
            }
        }

        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (string.Equals(observacoes, value, StringComparison.Ordinal)) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        public string CondicaoDePagamento
        {
            get { return condicaoDePagamento; }
            set
            {
                if (string.Equals(condicaoDePagamento, value, StringComparison.Ordinal)) return;
                condicaoDePagamento = value;
                OnPropertyChanged("CondicaoDePagamento");
            }
        }

        public string NumeroDoPedido
        {
            get { return numeroDoPedido; }
            set
            {
                if (string.Equals(numeroDoPedido, value, StringComparison.Ordinal)) return;
                numeroDoPedido = value;
                OnPropertyChanged("NumeroDoPedido");
            }
        }

        /// <summary>
        /// Nullable.Equals treats two nulls as equal and null against any number as different. For
        /// example, null to null raises nothing, and null to 0 raises "IdCultura".
        /// </summary>
        public int? IdCultura
        {
            get { return idCultura; }
            set
            {
                if (Nullable.Equals(idCultura, value)) return;
                idCultura = value;
                OnPropertyChanged("IdCultura");
            }
        }

        /// <summary>
        /// decimal.Equals compares numeric value, not scale. For example, with 1.0m stored, setting
        /// 1.00m returns early, so the stored value keeps scale 1 and no event fires.
        /// </summary>
        public decimal Total
        {
            get { return total; }
            set
            {
                if (decimal.Equals(total, value)) return;
                total = value;
                OnPropertyChanged("Total");
            }
        }

        public int? IdClassificacaoExtraContabil
        {
            get { return idClassificacaoExtraContabil; }
            set
            {
                if (Nullable.Equals(idClassificacaoExtraContabil, value)) return;
                idClassificacaoExtraContabil = value;
                OnPropertyChanged("IdClassificacaoExtraContabil");
            }
        }

        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (Nullable.Equals(idUnidadeDeNegocio, value)) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        public string DadosBancarios
        {
            get { return dadosBancarios; }
            set
            {
                if (string.Equals(dadosBancarios, value, StringComparison.Ordinal)) return;
                dadosBancarios = value;
                OnPropertyChanged("DadosBancarios");
            }
        }

        public string FormaDePagamento
        {
            get { return formaDePagamento; }
            set
            {
                if (string.Equals(formaDePagamento, value, StringComparison.Ordinal)) return;
                formaDePagamento = value;
                OnPropertyChanged("FormaDePagamento");
            }
        }

        public string Titulo
        {
            get { return titulo; }
            set
            {
                if (string.Equals(titulo, value, StringComparison.Ordinal)) return;
                titulo = value;
                OnPropertyChanged("Titulo");
            }
        }

        /// <summary>
        /// Plain flag. It is not tied to the installments, so marking the order paid does not touch
        /// any Parcela.
        /// </summary>
        public bool Paga
        {
            get { return paga; }
            set
            {
                if (paga == value) return;
                paga = value;
                OnPropertyChanged("Paga");
            }
        }

        /// <summary>
        /// Desconto, ValorBruto and Total are independent fields. For example, ValorBruto 100 and
        /// Desconto 10 do not make Total 90 unless a caller sets it.
        /// </summary>
        public decimal Desconto
        {
            get { return desconto; }
            set
            {
                if (decimal.Equals(desconto, value)) return;
                desconto = value;
                OnPropertyChanged("Desconto");
            }
        }

        public decimal ValorBruto
        {
            get { return valorBruto; }
            set
            {
                if (decimal.Equals(valorBruto, value)) return;
                valorBruto = value;
                OnPropertyChanged("ValorBruto");
            }
        }

        /// <summary>
        /// Plain id with no link in this class to the currency-valued fields below.
        /// </summary>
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

        /// <summary>
        /// This amount, the exchange-variation value and the current amount are set separately. No
        /// rate is applied here, and setting IdMoeda recomputes none of them.
        /// </summary>
        public decimal ValorLiquidoEmMoedaCorrente
        {
            get { return valorLiquidoEmMoedaCorrente; }
            set
            {
                if (decimal.Equals(valorLiquidoEmMoedaCorrente, value)) return;
                valorLiquidoEmMoedaCorrente = value;
                OnPropertyChanged("ValorLiquidoEmMoedaCorrente");
            }
        }

        public decimal ValorDaVariacaoCambial
        {
            get { return valorDaVariacaoCambial; }
            set
            {
                if (decimal.Equals(valorDaVariacaoCambial, value)) return;
                valorDaVariacaoCambial = value;
                OnPropertyChanged("ValorDaVariacaoCambial");
            }
        }

        public decimal ValorAtualEmMoedaCorrente
        {
            get { return valorAtualEmMoedaCorrente; }
            set
            {
                if (decimal.Equals(valorAtualEmMoedaCorrente, value)) return;
                valorAtualEmMoedaCorrente = value;
                OnPropertyChanged("ValorAtualEmMoedaCorrente");
            }
        }

        /// <summary>
        /// Same nullable pattern as IdCultura. The name is used as it stands in both the field and
        /// the notification literal.
        /// </summary>
        public int? IdCiente
        {
            get { return idCiente; }
            set
            {
                if (Nullable.Equals(idCiente, value)) return;
                idCiente = value;
                OnPropertyChanged("IdCiente");
            }
        }

        /// <summary>
        /// Compared by reference. Calling Add or Remove on the current list raises nothing, while
        /// assigning a new list with identical contents raises "Itens". Item changes are reported
        /// only by each Item's own events.
        /// </summary>
        public List<Item> Itens
        {
            get { return itens; }
            set
            {
                if (ReferenceEquals(itens, value)) return;
                itens = value;
                OnPropertyChanged("Itens");
            }
        }

        /// <summary>
        /// Same reference rule as Itens. Replacing the list with a re-sorted copy raises
        /// "Parcelas", while sorting the list in place does not.
        /// </summary>
        public List<Parcela> Parcelas
        {
            get { return parcelas; }
            set
            {
                if (ReferenceEquals(parcelas, value)) return;
                parcelas = value;
                OnPropertyChanged("Parcelas");
            }
        }

        #endregion

        #region Construtores

        /// <summary>
        /// Leaves every field at its default: ints and decimals 0, strings and lists null, dates
        /// MinValue. No setter runs, so no notification is raised during construction.
        /// </summary>
        public OrdemDeCompraBO()
        {
        }

        #endregion

        #region NestedType

        /// <summary>
        /// One order line with the same guarded-setter pattern. It points to its order through
        /// IdOrdem, and nothing here checks that IdOrdem matches the owning order's Id or that the
        /// line is in that order's Itens.
        /// </summary>
        public class Item : BusinessObjectBase
        {
            #region Campos

            private int id;
            /// <summary>
            /// Decimal, so fractional quantities such as 2.5 are allowed. No sign or zero check is
            /// made.
            /// </summary>
            private decimal quantidade;
            private int idOrdem;
            private int? idItemDeEstoque;
            private string nomeDoItem;
            private string especificacao;
            private string referencia;
            private string observacoes;
            private decimal precoUnitario;
            /// <summary>
            /// Stored, not computed. For example, Quantidade 3 with PrecoUnitario 10 leaves
            /// ValorDaCompra at whatever was last assigned, not 30.
            /// </summary>
            private decimal valorDaCompra;
            private int idUnidadeDeMedida;
            private string prioridade;
            private string aplicacao;
            private int? idItemDeImobilizado;
            private string referenciaAlternativa;
            private decimal desconto;
            private decimal valorBruto;
            /// <summary>
            /// Held independently of the order's Desconto. No code here spreads the header discount
            /// over the lines.
            /// </summary>
            private decimal valorRateioDesconto;
            private decimal valorUnitarioMedio;
            private string destino;
            private decimal valorNaoReembolsavel;

            #endregion

            #region Propriedades

            public int Id
            {
                get { return id; }
                set
                {
                    if (id == value) return;
                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            /// <summary>
            /// Decimal equality as in the header, so 2.0m to 2.00m raises nothing.
            /// </summary>
            public decimal Quantidade
            {
                get { return quantidade; }
                set
                {
                    if (decimal.Equals(quantidade, value)) return;
                    quantidade = value;
                    OnPropertyChanged("Quantidade");
                }
            }

            /// <summary>
            /// Plain int with no guard beyond equality. It stays 0 until set, which can point to no
            /// real order.
            /// </summary>
            public int IdOrdem
            {
                get { return idOrdem; }
                set
                {
                    if (idOrdem == value) return;
                    idOrdem = value;
                    OnPropertyChanged("IdOrdem");
                }
            }

            /// <summary>
            /// Both this and IdItemDeImobilizado are nullable, and nothing here requires exactly
            /// one of them. Both, either or neither may hold a value.
            /// </summary>
            public int? IdItemDeEstoque
            {
                get { return idItemDeEstoque; }
                set
                {
                    if (Nullable.Equals(idItemDeEstoque, value)) return;
                    idItemDeEstoque = value;
                    OnPropertyChanged("IdItemDeEstoque");
                }
            }

            public string NomeDoItem
            {
                get { return nomeDoItem; }
                set
                {
                    if (string.Equals(nomeDoItem, value, StringComparison.Ordinal)) return;
                    nomeDoItem = value;
                    OnPropertyChanged("NomeDoItem");
                }
            }

            public string Especificacao
            {
                get { return especificacao; }
                set
                {
                    if (string.Equals(especificacao, value, StringComparison.Ordinal)) return;
                    especificacao = value;
                    OnPropertyChanged("Especificacao");
                }
            }

            public string Referencia
            {
                get { return referencia; }
                set
                {
                    if (string.Equals(referencia, value, StringComparison.Ordinal)) return;
                    referencia = value;
                    OnPropertyChanged("Referencia");
                }
            }

            public string Observacoes
            {
                get { return observacoes; }
                set
                {
                    if (string.Equals(observacoes, value, StringComparison.Ordinal)) return;
                    observacoes = value;
                    OnPropertyChanged("Observacoes");
                }
            }

            public decimal PrecoUnitario
            {
                get { return precoUnitario; }
                set
                {
                    if (decimal.Equals(precoUnitario, value)) return;
                    precoUnitario = value;
                    OnPropertyChanged("PrecoUnitario");
                }
            }

            /// <summary>
            /// Not derived from Quantidade, PrecoUnitario or Desconto. Callers that change those
            /// must also set this if it is to stay consistent.
            /// </summary>
            public decimal ValorDaCompra
            {
                get { return valorDaCompra; }
                set
                {
                    if (decimal.Equals(valorDaCompra, value)) return;
                    valorDaCompra = value;
                    OnPropertyChanged("ValorDaCompra");
                }
            }

            public int IdUnidadeDeMedida
            {
                get { return idUnidadeDeMedida; }
                set
                {
                    if (idUnidadeDeMedida == value) return;
                    idUnidadeDeMedida = value;
                    OnPropertyChanged("IdUnidadeDeMedida");
                }
            }

            /// <summary>
            /// Priority is free text compared ordinally, so "Alta" and "alta" count as different
            /// values.
            /// </summary>
            public string Prioridade
            {
                get { return prioridade; }
                set
                {
                    if (string.Equals(prioridade, value, StringComparison.Ordinal)) return;
                    prioridade = value;
                    OnPropertyChanged("Prioridade");
                }
            }

            public string Aplicacao
            {
                get { return aplicacao; }
                set
                {
                    if (string.Equals(aplicacao, value, StringComparison.Ordinal)) return;
                    aplicacao = value;
                    OnPropertyChanged("Aplicacao");
                }
            }

            public int? IdItemDeImobilizado
            {
                get { return idItemDeImobilizado; }
                set
                {
                    if (Nullable.Equals(idItemDeImobilizado, value)) return;
                    idItemDeImobilizado = value;
                    OnPropertyChanged("IdItemDeImobilizado");
                }
            }

            public string ReferenciaAlternativa
            {
                get { return referenciaAlternativa; }
                set
                {
                    if (string.Equals(referenciaAlternativa, value, StringComparison.Ordinal)) return;
                    referenciaAlternativa = value;
                    OnPropertyChanged("ReferenciaAlternativa");
                }
            }

            public decimal Desconto
            {
                get { return desconto; }
                set
                {
                    if (decimal.Equals(desconto, value)) return;
                    desconto = value;
                    OnPropertyChanged("Desconto");
                }
            }

            /// <summary>
            /// The line's gross value, discount and discount share are separate fields, and nothing
            /// in this class computes one from another.
            /// </summary>
            public decimal ValorBruto
            {
                get { return valorBruto; }
                set
                {
                    if (decimal.Equals(valorBruto, value)) return;
                    valorBruto = value;
                    OnPropertyChanged("ValorBruto");
                }
            }

            public decimal ValorRateioDesconto
            {
                get { return valorRateioDesconto; }
                set
                {
                    if (decimal.Equals(valorRateioDesconto, value)) return;
                    valorRateioDesconto = value;
                    OnPropertyChanged("ValorRateioDesconto");
                }
            }

            /// <summary>
            /// Stored as given. This class computes no average.
            /// </summary>
            public decimal ValorUnitarioMedio
            {
                get { return valorUnitarioMedio; }
                set
                {
                    if (decimal.Equals(valorUnitarioMedio, value)) return;
                    valorUnitarioMedio = value;
                    OnPropertyChanged("ValorUnitarioMedio");
                }
            }

            public string Destino
            {
                get { return destino; }
                set
                {
                    if (string.Equals(destino, value, StringComparison.Ordinal)) return;
                    destino = value;
                    OnPropertyChanged("Destino");
                }
            }

            /// <summary>
            /// Plain decimal with the same numeric equality guard. Nothing relates it to
            /// ValorDaCompra.
            /// </summary>
            public decimal ValorNaoReembolsavel
            {
                get { return valorNaoReembolsavel; }
                set
                {
                    if (decimal.Equals(valorNaoReembolsavel, value)) return;
                    valorNaoReembolsavel = value;
                    OnPropertyChanged("ValorNaoReembolsavel");
                }
            }

            #endregion

            #region Construtores

            /// <summary>
            /// Leaves the line at defaults: Quantidade 0, both nullable ids null, strings null.
            /// </summary>
            public Item()
            {
            }

            #endregion
        }

        /// <summary>
        /// One installment of an order, linked by IdOrdem and ordered by Numero. Nothing here
        /// enforces unique or consecutive numbers, or that the installments add up to the order
        /// Total.
        /// </summary>
        public class Parcela : BusinessObjectBase
        {
            #region Campos

            private DateTime dataVencimento;
            private int id;
            private int idOrdem;
            private int numero;
            private decimal valor;

            #endregion

            #region Propriedades

            public int Id
            {
                get { return id; }
                set
                {
                    if (id == value) return;
                    id = value;
                    OnPropertyChanged("Id");
                }
            }

            public int IdOrdem
            {
                get { return idOrdem; }
                set
                {
                    if (idOrdem == value) return;
                    idOrdem = value;
                    OnPropertyChanged("IdOrdem");
                }
            }

            /// <summary>
            /// Plain int. Two installments may share a Numero, since no check is made here.
            /// </summary>
            public int Numero
            {
                get { return numero; }
                set
                {
                    if (numero == value) return;
                    numero = value;
                    OnPropertyChanged("Numero");
                }
            }

            /// <summary>
            /// Same DateTime behaviour as DataDeElaboracao: the guard compares ticks only and
            /// ignores Kind, and the stored value is relabelled as UTC without conversion. For
            /// example, a Local midnight due date is kept as midnight marked Utc.
            /// </summary>
            public DateTime DataVencimento
            {
                get { return dataVencimento; }
                set
                {
                    if (DateTime.Equals(dataVencimento, value)) return;
                    dataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataVencimento");
                }
            }

            /// <summary>
            /// Decimal equality ignores scale, so 50.0m to 50.00m raises nothing. Changing an
            /// installment does not adjust the others or the order Total.
            /// </summary>
            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (decimal.Equals(valor, value)) return;
                    valor = value;
                    OnPropertyChanged("Valor");
                }
            }

            #endregion

            #region Construtores

            /// <summary>
            /// Starts with Numero 0, Valor 0 and DataVencimento at MinValue until the caller sets
            /// them.
            /// </summary>
            public Parcela()
            {
            }

            #endregion
        }

        #endregion

    }
}
