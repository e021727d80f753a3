/*
 * Serializes a client's id, name, timestamp and three bool options under contract DC155 with
 * members A to G. No member sets EmitDefaultValue = false, so false flags, zero ids and null
 * values are all written.
 */
namespace Domain.dto
{
    using System.Runtime.Serialization;

    [DataContract(Name = "DC155", Namespace = "")]
    public class RequisitosParaFaturamentoDTO
    {
        [DataMember(Name = "A")]
        public int Id { get; set; }

        [DataMember(Name = "B")]
        public byte[] Timestamp { get; set; }

        [DataMember(Name = "C")]
        public int IdCliente { get; set; }

        [DataMember(Name = "D")]
        public string NomeDoCliente { get; set; }

        [DataMember(Name = "E")]
        public bool NotaFiscalEmPdf { get; set; }

        [DataMember(Name = "F")]
        public bool NotaFiscalEmXml { get; set; }

        [DataMember(Name = "G")]
        public bool RequisicaoDeServicoExterno { get; set; }
    }
}
