/*
 * Bundles three lists for data-contract serialization: payables, settlements and payments. Each
 * list uses its own nested contract type. A settlement refers to a payable through IdContaAPagar
 * and optionally to an account and a financial movement. It is plain data with no logic or
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC066", Namespace = "")]
    public class SubstituicaoDeBaixasDTO
    {
        /// <summary>
        /// If a list is absent from the input, the property stays null after deserialization, so
        /// callers should check before iterating.
        /// </summary>
        [DataMember(Name = "A")]
        public List<ContaAPagar> ContasAPagar { get; set; }

        [DataMember(Name = "B")]
        public List<Baixa> Baixas { get; set; }

        [DataMember(Name = "C")]
        public List<Pagamento> Pagamentos { get; set; }

        [DataContract(Name = "DC067", Namespace = "")]
        public class ContaAPagar
        {
            [DataMember(Name = "A")]
            public int Id { get; set; }

            [DataMember(Name = "B", EmitDefaultValue = false)]
            public string NumeroDocumento { get; set; }

            [DataMember(Name = "C")]
            public DateTime DataVencimento { get; set; }

            [DataMember(Name = "D", EmitDefaultValue = false)]
            public string NumeroParcela { get; set; }

            [DataMember(Name = "E")]
            public decimal Valor { get; set; }
        }

        [DataContract(Name = "DC068", Namespace = "")]
        public class Pagamento
        {
            [DataMember(Name = "A")]
            public int Id { get; set; }

            [DataMember(Name = "B")]
            public int IdContaCorrente { get; set; }

            [DataMember(Name = "C")]
            public DateTime Data { get; set; }

            [DataMember(Name = "D")]
            public string NumeroDoDocumento { get; set; }

            [DataMember(Name = "E")]
            public decimal Valor { get; set; }
        }

        [DataContract(Name = "DC069", Namespace = "")]
        public class Baixa
        {
            [DataMember(Name = "A")]
            public int Id { get; set; }

            /// <summary>
            /// Holds the id of the payable this settlement belongs to.
            /// </summary>
            [DataMember(Name = "B")]
            public int IdContaAPagar { get; set; }

            /// <summary>
            /// Both links are nullable, so a settlement may exist without a financial movement or
            /// an account.
            /// </summary>
            [DataMember(Name = "C")]
            public int? IdMovimentacaoFinanceira { get; set; }

            [DataMember(Name = "D")]
            public int? IdContaCorrente { get; set; }

            [DataMember(Name = "E")]
            public DateTime DataPagamento { get; set; }

            [DataMember(Name = "F")]
            public decimal ValorPago { get; set; }

	        /// <summary>
	        /// Not part of the contract, so this value exists only in memory and is not carried
	        /// across serialization.
	        /// </summary>
	        [IgnoreDataMember]
            public Guid Guid { get; set; }
        }
    }
}
