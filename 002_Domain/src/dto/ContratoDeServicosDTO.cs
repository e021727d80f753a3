/*
 * Carries one service contract between tiers as data contract DC017, covering parties, dates,
 * readjustment data, project and amounts. Each date setter relabels its value as UTC. DataInicio
 * additionally drops the time of day. Nullable members with EmitDefaultValue = false are omitted
 * when null.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC017", Namespace = "")]
    public class ContratoDeServicosDTO
    {
        [DataMember(Name = "A")]
        public int Id { get; set; }

        [DataMember(Name = "B")]
        public int IdEmpresa { get; set; }

        private DateTime dataContratacao;
        [DataMember(Name = "C")]
        public DateTime DataContratacao
        {
            get { return dataContratacao; }
            set { dataContratacao = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }

        [DataMember(Name = "D", EmitDefaultValue = false)]
        public string NumeroContrato { get; set; }

        /// <summary>
        /// The letters jump from "D" to "F"; no member uses "E". Adding one later would place it
        /// between NumeroContrato and IdUnidadeDeNegocio in the serialized order.
        /// </summary>
        [DataMember(Name = "F")]
        public int IdUnidadeDeNegocio { get; set; }

        [DataMember(Name = "G")]
        public int IdCliente { get; set; }

        [DataMember(Name = "H", EmitDefaultValue = false)]
        public int? IdRepresentante { get; set; }

        private DateTime dataInicio;
        [DataMember(Name = "I")]
        public DateTime DataInicio
        {
            get { return dataInicio; }
            // .Date truncates to midnight before relabelling, so 14:30 on any day is stored as
            // 00:00 UTC that same day. DataTermino keeps its time of day.
            set { dataInicio = DateTime.SpecifyKind(value.Date, DateTimeKind.Utc); }
        }

        private DateTime dataTermino;
        [DataMember(Name = "J")]
        public DateTime DataTermino
        {
            get { return dataTermino; }
            set { dataTermino = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }

        [DataMember(Name = "K")]
        public string FormaDeCobranca { get; set; }

        [DataMember(Name = "L", EmitDefaultValue = false)]
        public string NomeDoIndiceDeReajuste { get; set; }

        private DateTime? dataDoUltimoReajuste;
        [DataMember(Name = "M", EmitDefaultValue = false)]
        public DateTime? DataDoUltimoReajuste
        {
            get { return dataDoUltimoReajuste; }
            // Null passes through unchanged. A value keeps its ticks and only gets Kind Utc.
            set { dataDoUltimoReajuste = value.HasValue ? (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : null; }
        }

        [DataMember(Name = "N", EmitDefaultValue = false)]
        public string NomeDoProjeto { get; set; }

        [DataMember(Name = "O", EmitDefaultValue = false)]
        public string SituacaoDoProjeto { get; set; }

        [DataMember(Name = "P")]
        public bool Ativo { get; set; }

        [DataMember(Name = "Q")]
        public string FormaDeRemuneracao { get; set; }

        [DataMember(Name = "R", EmitDefaultValue = false)]
        public decimal? Valor { get; set; }

        [DataMember(Name = "S")]
        public decimal ValorFaturado { get; set; }

        [DataMember(Name = "T")]
        public decimal ValorRecebido { get; set; }
    }
}
