/*
 * Describes one receivable with its amounts and origins, serialized as DC043 with nested DC044
 * items. It mirrors the payable contract but is keyed by IdSacado and tracks ValorRecebido and
 * SaldoAReceber. Its origins have no entry date, invoice number or OS number. Date setters relabel
 * values as UTC without shifting the clock value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract( Name = "DC043", Namespace = "" )]
    public class ContaAReceberComOrigensDTO
    {
        [DataContract( Name = "DC044", Namespace = "" )]
        public class Origem
        {
            [DataMember( Name = "A" )]
            public int IdCliente { get; set; }

            [DataMember( Name = "B", EmitDefaultValue = false )]
            public string Descricao { get; set; }

            [DataMember( Name = "C", EmitDefaultValue = false )]
            public string NumeroDaNotaDeEmpenho { get; set; }

            [DataMember( Name = "D", EmitDefaultValue = false )]
            public string NumeroDaDotacao { get; set; }

            [DataMember( Name = "E", EmitDefaultValue = false )]
            public string NomeDoDepartamento { get; set; }

            [DataMember( Name = "F", EmitDefaultValue = false )]
            public string NomeDaUnidade { get; set; }

            [DataMember( Name = "G", EmitDefaultValue = false )]
            public string NomeDoCentroDeCustos { get; set; }

            [DataMember( Name = "H", EmitDefaultValue = false )]
            public string PlacaOuIdentificacao { get; set; }

            [DataMember( Name = "I" )]
            public decimal ValorTotal { get; set; }

            /// <summary>
            /// Not serialized, so it must be set on the receiving side after deserialization.
            /// </summary>
            [IgnoreDataMember]
            public int IdContaAReceber { get; set; }
            /// <summary>
            /// Uses the same trim, skip-blank and " - " joining as the payable origin. For example,
            /// null, "Filial", "  " yields "Filial".
            /// </summary>
            public string NomeDoDepartamentoUnidadeECentroDeCustos
            {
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
        public int IdSacado { get; set; }

        /// <summary>
        /// Unlike the payable contract, NumeroDocumento here has no EmitDefaultValue = false. A
        /// null value is therefore written as a nil element.
        /// </summary>
        [DataMember( Name = "E" )]
        public string NumeroDocumento { get; set; }

        [DataMember( Name = "F" )]
        public decimal ValorPrincipal { get; set; }

        [DataMember( Name = "G" )]
        public decimal Valor { get; set; }

        [DataMember( Name = "H" )]
        public decimal ValorRecebido { get; set; }

        [DataMember( Name = "I" )]
        public decimal SaldoAReceber { get; set; }

        /// <summary>
        /// Null until assigned. A null list is serialized as nil rather than as an empty list.
        /// </summary>
        [DataMember( Name = "J" )]
        public List<Origem> Origens { get; set; }
    }
}
