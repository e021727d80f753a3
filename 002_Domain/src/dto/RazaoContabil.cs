/*
 * Models an accounting ledger report for one account. It has header strings describing the applied
 * filters, two flags saying whether the account requires a cost centre or business unit, and a
 * list of movement lines. Both classes are data contracts with one-letter member names, and
 * EmitDefaultValue = false leaves null strings, null amounts and false flags out of the serialized
 * form. Each Detail derives a nature and an amount from its debit and credit, and SaldoInicial
 * exposes the opening-balance line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC105")]
    public class RazaoContabil
    {
        [DataMember(Name = "A", EmitDefaultValue = false)]
        public string DescricaoDaContaContabil { get; set; }

        [DataMember(Name = "B", EmitDefaultValue = false)]
        public string NomesDasEmpresas { get; set; }

        [DataMember(Name = "C", EmitDefaultValue = false)]
        public string NomesDosCentrosDeCustos { get; set; }

        [DataMember(Name = "D", EmitDefaultValue = false)]
        public string NomesDasUnidadesDeNegocios { get; set; }

        [DataMember(Name = "E", EmitDefaultValue = false)]
        public string NomesDosAnosAgricolas { get; set; }

        [DataMember(Name = "F", EmitDefaultValue = false)]
        public string Periodo { get; set; }

        [DataMember(Name = "G", EmitDefaultValue = false)]
        public string IncluirPrevisoes { get; set; }

        [DataMember(Name = "H", EmitDefaultValue = false)]
        public bool ContaExigeCentroDeCustos { get; set; }

        [DataMember(Name = "I", EmitDefaultValue = false)]
        public bool ContaExigeUnidadeDeNegocios { get; set; }

        [DataMember(Name = "J", EmitDefaultValue = false)]
        public List<RazaoContabil.Detail> Detalhes { get; set; }


        [DataContract(Name = "DC106")]
        public class Detail
        {

            [DataMember(Name = "A", EmitDefaultValue = false)]
            public String IdMovimentacao { get; set; }

            [DataMember(Name = "B", EmitDefaultValue = false)]
            public DateTime? Data { get; set; }

            [DataMember(Name = "C", EmitDefaultValue = false)]
            public String Descricao { get; set; }

            [DataMember(Name = "D", EmitDefaultValue = false)]
            public String Documento { get; set; }

            [DataMember(Name = "E", EmitDefaultValue = false)]
            public Decimal? ValorDebito { get; set; }

            [DataMember(Name = "F", EmitDefaultValue = false)]
            public Decimal? ValorCredito { get; set; }

            [DataMember(Name = "G", EmitDefaultValue = false)]
            public Decimal? ValorSaldo { get; set; }

            [DataMember(Name = "H", EmitDefaultValue = false)]
            public String CaptionDoAnoAgricola { get; set; }

            [DataMember(Name = "I", EmitDefaultValue = false)]
            public Boolean IsSaldoFinal { get; set; }

            [DataMember(Name = "J", EmitDefaultValue = false)]
            public Boolean IsSaldoInicial { get; set; }

            /// <summary>
            /// This property is excluded from serialization, so it is 0 after a round trip and must
            /// be set again on the receiving side.
            /// </summary>
            [IgnoreDataMember]
            public Int32 NumeroDaCorrespondencia { get; set; }


            /// <summary>
            /// Strips dots, commas, hyphens, slashes, underscores and spaces, so "1.234-5/6"
            /// becomes "123456". Null or empty input is returned unchanged.
            /// </summary>
            public string DocumentoSemFormatacao
            {
                get
                {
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
            public String Natureza
            {
                get
                {
                    // A line counts as credit only when ValorCredito holds a nonzero value. A
                    // credit of 0 or null falls back to DEBITO, even when ValorDebito is also
                    // null.
                    return (ValorCredito.HasValue && ValorCredito != 0) ? "CREDITO" : "DEBITO";
                }
            }
            public Decimal? Valor
            {
                get
                {
                    // Mirrors the Natureza rule: with ValorCredito 0 and ValorDebito 50 it returns
                    // 50, and with both null it returns null.
                    return (ValorCredito.HasValue && ValorCredito != 0) ? ValorCredito : ValorDebito;
                }
            }
            
        }


        public RazaoContabil.Detail SaldoInicial
        {
            get
            {
                // Returns null when no line is flagged IsSaldoInicial. Detalhes must be assigned
                // first, because the LINQ call throws on a null source.
                return this.Detalhes.FirstOrDefault(c => c.IsSaldoInicial);
            }
        }

    }

}
