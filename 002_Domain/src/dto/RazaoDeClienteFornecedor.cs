/*
 * Defines a customer/supplier ledger report and the filter used to request it. The report pairs a
 * Header of descriptive strings with a list of Detail movement lines. Each Detail can derive a
 * plain document number, a debit/credit nature and amount, and a short text for a linked record.
 * FiltroDoRazaoDeClienteFornecedor holds the date range with per-end flags, the inclusion options
 * and the selected companies, and its Clone builds a new filter that also clones the company list.
 */
namespace Domain.dto
{
    using System;
    using System.Collections.Generic;

    public class RazaoDeClienteFornecedor
    {
        public class Header
        {
            public string NomeDoClienteFornecedor { get; set; }
            public string DescricaoDoPeriodo { get; set; }
            public string IncluirPrevisoes { get; set; }
            public string NomesDasEmpresas { get; set; }
        }

        public class Detail
        {
            public Int32 IdPartida { get; set; }
            public String IdMovimentacao { get; set; }
            public DateTime? Data { get; set; }
            public Int32 IdContaContabil { get; set; }
            public Int32 CodigoReduzido { get; set; }
            public String Descricao { get; set; }
            public String Documento { get; set; }
            public string DocumentoSemFormatacao
            {
                get
                {
                    // Removes dots, commas, hyphens, slashes, underscores and spaces, so "12.3/4"
                    // gives "1234". Null or empty input is returned as is.
                    if (string.IsNullOrEmpty(this.Documento)) return this.Documento;
                    string documento = this.Documento;
                    documento = documento.Replace(".", "");
                    documento = documento.Replace(",", "");
                    documento = documento.Replace("-", "");
                    documento = documento.Replace("/", "");
                    documento = documento.Replace("_", "");
                    documento = documento.Replace(" ", "");
                    return documento;
                }
            }

            public Int32 IdEmpresa { get; set; }
            public String FavorecidoSacado { get; set; }
            public Decimal? ValorDebito { get; set; }
            public Decimal? ValorCredito { get; set; }
            public Decimal? ValorSaldo { get; set; }
            public Boolean IsSaldoFinal { get; set; }
            public Boolean IsSaldoInicial { get; set; }
            public String Natureza
            {
                get
                {
                    // A nonzero ValorCredito means CREDITO; anything else, including both values
                    // null, reads as DEBITO.
                    return (ValorCredito.HasValue && ValorCredito != 0) ? "CREDITO" : "DEBITO";
                }
            }
            public Decimal? Valor
            {
                get
                {
                    // Returns ValorDebito whenever the credit is null or 0, so a line with
                    // ValorCredito 0 and ValorDebito 80 yields 80.
                    return (ValorCredito.HasValue && ValorCredito != 0) ? ValorCredito : ValorDebito;
                }
            }
            public Int32 NumeroDaCorrespondencia { get; set; }

            public String TipoDeVinculo { get; set; }
            public Int32? IdVinculo { get; set; }

            public string TextoVinculo
            {
                get
                {
                    // The result stays empty unless both TipoDeVinculo and IdVinculo are present.
                    // Only the exact type text "Contrato de venda de grãos" produces output; for
                    // example, IdVinculo 42 gives "Contrato 42". Every other type returns an empty
                    // string.
                    var retorno = string.Empty;
                    if (this.TipoDeVinculo == null || !this.IdVinculo.HasValue)
                    {
                        return retorno;
                    }
                    if (this.TipoDeVinculo == "Contrato de venda de grãos")
                    {
                        retorno = string.Format("Contrato {0}", this.IdVinculo);
                    }

                    return retorno;

                }
            }
        }

        public RazaoDeClienteFornecedor.Header DocumentHeader { get; set; }
        public List<RazaoDeClienteFornecedor.Detail> Details { get; set; }
    }


    public class FiltroDoRazaoDeClienteFornecedor
    {
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public Boolean ContemDataInicial { get; set; }
        public Boolean ContemDataFinal { get; set; }
        public Boolean IncluirAdiantamentos { get; set; }
        public Boolean IncluirOutrasContas { get; set; }
        public Boolean IncluirPrevisoes { get; set; }
        public Domain.selectable.SelectableList Empresas { get; set; }
        public Int32 IdClienteFornecedor { get; set; }
        public String NomeDoClienteFornecedor { get; set; }
        public Boolean IsCliente { get; set; }


        /// <summary>
        /// Empresas is duplicated through SelectableList.Clone, so it must be non-null. The
        /// remaining members are value types or strings, copied by assignment.
        /// </summary>
        public FiltroDoRazaoDeClienteFornecedor Clone()
        {
            return new FiltroDoRazaoDeClienteFornecedor
                {
                    ContemDataFinal = this.ContemDataFinal,
                    ContemDataInicial = this.ContemDataInicial,
                    DataFinal = this.DataFinal,
                    DataInicial = this.DataInicial,
                    Empresas = this.Empresas.Clone(),
                    IdClienteFornecedor = this.IdClienteFornecedor,
                    IncluirAdiantamentos = this.IncluirAdiantamentos,
                    IncluirOutrasContas = this.IncluirOutrasContas,
                    IncluirPrevisoes = this.IncluirPrevisoes,
                    IsCliente = this.IsCliente,
                    NomeDoClienteFornecedor = this.NomeDoClienteFornecedor
                };
        }
    }
}
