/*
 * Describes one payable with its schedule, amounts and the list of origins behind it, serialized
 * as DC061 with nested DC062 items. Each date setter relabels its value as UTC without shifting
 * it. Optional members use EmitDefaultValue = false, so nulls are left out of the payload. Each
 * Origem also offers a local-only back-reference and a display string that joins department, unit
 * and cost-centre names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract( Name = "DC061", Namespace = "" )]
    public class ContaAPagarComOrigensDTO
    {
        /// <summary>
        /// The nested contract has its own name, DC062, so origins serialize independently of the
        /// parent's member letters.
        /// </summary>
        [DataContract( Name = "DC062", Namespace = "" )]
        public class Origem
        {
            [DataMember( Name = "A" )]
            public int IdCliente { get; set; }

            private DateTime dataEntrada;
            [DataMember( Name = "B" )]
            public DateTime DataEntrada
            {
                get { return dataEntrada; }
                set { dataEntrada = DateTime.SpecifyKind( value, DateTimeKind.Utc ); }
            }

            /// <summary>
            /// Null values are left out of the payload entirely. Members without this flag, such as
            /// FormaDeCobranca, are written as nil elements when null.
            /// </summary>
            [DataMember( Name = "C", EmitDefaultValue = false )]
            public int? NumeroNotaFiscal { get; set; }

            [DataMember( Name = "D", EmitDefaultValue = false )]
            public string Descricao { get; set; }

            [DataMember( Name = "E", EmitDefaultValue = false )]
            public int? NumeroDaOS { get; set; }

            [DataMember( Name = "F", EmitDefaultValue = false )]
            public string NumeroDaNotaDeEmpenho { get; set; }

            [DataMember( Name = "G", EmitDefaultValue = false )]
            public string NumeroDaDotacao { get; set; }

            [DataMember( Name = "H", EmitDefaultValue = false )]
            public string NomeDoDepartamento { get; set; }

            [DataMember( Name = "I", EmitDefaultValue = false )]
            public string NomeDaUnidade { get; set; }

            [DataMember( Name = "J", EmitDefaultValue = false )]
            public string NomeDoCentroDeCustos { get; set; }

            [DataMember( Name = "K", EmitDefaultValue = false )]
            public string PlacaOuIdentificacao { get; set; }

            [DataMember( Name = "L" )]
            public decimal ValorTotal { get; set; }

            /// <summary>
            /// Excluded from the wire, so it is zero after deserialization until the receiving code
            /// fills it.
            /// </summary>
            [IgnoreDataMember]
            public int IdContaAPagar { get; set; }
            /// <summary>
            /// Has no DataMember, so it is computed locally and never serialized. It trims each
            /// part, skips any that are null or blank, and joins the rest with " - ". Example: "
            /// Vendas ", null, "CC1" gives "Vendas - CC1". If all three are missing, the result is
            /// an empty string.
            /// </summary>
            public string NomeDoDepartamentoUnidadeECentroDeCustos {
                get
                {
                    string departamento = NomeDoDepartamento == null ? string.Empty : NomeDoDepartamento.Trim();
                    string unidade = NomeDaUnidade == null ? string.Empty : NomeDaUnidade.Trim();
                    string centroDeCustos = NomeDoCentroDeCustos == null ? string.Empty : NomeDoCentroDeCustos.Trim();
                    string retorno = string.Empty;

                    if( !string.IsNullOrEmpty( departamento ) ) retorno = departamento;
                    if( !string.IsNullOrEmpty( unidade ) ) retorno += retorno.Length == 0 ? unidade : " - " + unidade;
                    if( !string.IsNullOrEmpty( centroDeCustos ) ) retorno += retorno.Length == 0 ? centroDeCustos : " - " + centroDeCustos;
                
                    return retorno;
                }
            }
        }

        [DataMember( Name = "A" )]
        public int Id { get; set; }

        private DateTime dataVencimento;
        [DataMember( Name = "B" )]
        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set { dataVencimento = DateTime.SpecifyKind( value, DateTimeKind.Utc ); }
        }

        private DateTime dataEmissao;
        [DataMember( Name = "C" )]
        public DateTime DataEmissao
        {
            get { return dataEmissao; }
            set { dataEmissao = DateTime.SpecifyKind( value, DateTimeKind.Utc ); }
        }
        
        [DataMember( Name = "D" )]
        public int IdFornecedor { get; set; }

        [DataMember( Name = "E", EmitDefaultValue = false )]
        public string NumeroDocumento { get; set; }

        [DataMember( Name = "F" )]
        public string NumeroParcela { get; set; }

        [DataMember( Name = "G" )]
        public string FormaDeCobranca { get; set; }

        [DataMember( Name = "H" )]
        public decimal ValorPrincipal { get; set; }

        [DataMember( Name = "I" )]
        public decimal Valor { get; set; }

        [DataMember( Name = "J" )]
        public decimal ValorPago { get; set; }

        [DataMember( Name = "K" )]
        public decimal SaldoAPagar { get; set; }

        /// <summary>
        /// Has no initializer, so it is null on a new instance until assigned.
        /// </summary>
        [DataMember( Name = "L" )]
        public List<Origem> Origens { get; set; }
    }
}
