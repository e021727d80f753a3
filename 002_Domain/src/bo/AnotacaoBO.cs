/*
 * Carries an annotation record for data contract serialization, with single-letter member names in
 * the serialized form. Both dates are stamped with the UTC kind when assigned. Copia copies the
 * values from one instance onto another.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.bo
{
    [DataContract(Name = "DC179", Namespace="")]
    public class AnotacaoBO
    {
        private DateTime dataDeCriacao;
        private DateTime? dataDeAlteracao;

        [DataMember(Name = "A")]
        public int Id { get; set; }
        
        /// <summary>
        /// With EmitDefaultValue=false, the member is left out of the serialized output while it
        /// holds its default: null here, or zero for the int members below.
        /// </summary>
        [DataMember(Name = "B", EmitDefaultValue=false)]
        public Byte[] Timestamp { get; set; }
        
        [DataMember(Name = "C", EmitDefaultValue = false)]
        public int? IdMotivo { get; set; }

        [DataMember(Name = "D", EmitDefaultValue = false)]
        public int IdVinculo { get; set; }

        [DataMember(Name = "E", EmitDefaultValue = false)]
        public int IdObjeto { get; set; }

        [DataMember(Name = "F")]
        public DateTime DataDeCriacao
        {
            get { return dataDeCriacao; }
            // SpecifyKind only relabels the kind and does not shift the clock value, so 10:00
            // marked Local is stored as 10:00 Utc.
            set { dataDeCriacao = DateTime.SpecifyKind(value, DateTimeKind.Utc); }
        }

        [DataMember(Name = "G")]
        public int IdUsuario { get; set; }

        [DataMember(Name = "H")]
        public string Texto { get; set; }

        [DataMember(Name = "I", EmitDefaultValue = false)]
        public DateTime? DataDeAlteracao
        {
            get { return dataDeAlteracao; }
            // A null value passes through unchanged; any other value is relabelled as UTC in the
            // same way as DataDeCriacao.
            set { dataDeAlteracao = value == null ? null : (DateTime?)DateTime.SpecifyKind(value.Value, DateTimeKind.Utc); }
        }

        [DataMember(Name = "J")]
        public string NomeDoUsuario { get; set; }

        #region Copy
        /// <summary>
        /// The copy goes through the property setters, so the dates stored in destino also carry
        /// the UTC kind.
        /// </summary>
        public static void Copia(AnotacaoBO origem, AnotacaoBO destino)
        {
            destino.DataDeAlteracao = origem.DataDeAlteracao;
            destino.DataDeCriacao = origem.DataDeCriacao;
            destino.Id = origem.Id;
            destino.IdMotivo = origem.IdMotivo;
            destino.IdObjeto = origem.IdObjeto;
            destino.IdUsuario = origem.IdUsuario;
            destino.IdVinculo = origem.IdVinculo;
            destino.NomeDoUsuario = origem.NomeDoUsuario;
            destino.Texto = origem.Texto;
        }
        #endregion
    }
}
