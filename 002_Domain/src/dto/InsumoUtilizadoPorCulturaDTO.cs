/*
 * Carries quantity, value and average-price totals for a stock item by crop and farm. The
 * attribute names, not the property names, are what gets serialized, so changing one of them
 * breaks exchange of data already in that shape.
 */
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC107")]
    public class InsumoUtilizadoPorCulturaDTO
    {
        [DataMember(Name = "A")]
        public int IdUnidadeDeNegocio { get; set; }

        [DataMember(Name = "B")]
        public int IdItemDeEstoque { get; set; }

        [DataMember(Name = "C")]
        public string NomeDaCultura { get; set; }

        [DataMember(Name = "D")]
        public string NomeDaFazenda { get; set; }

        [DataMember(Name = "E")]
        public decimal QuantidadeTotal { get; set; }

        [DataMember(Name = "F")]
        public decimal ValorTotal { get; set; }

        [DataMember(Name = "G")]
        public decimal PrecoMedio { get; set; }
    }
}
