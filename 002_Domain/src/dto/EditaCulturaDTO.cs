/*
 * Carries the editable fields of one cultura as flat auto-properties: flags, a unit id, two
 * optional account ids with their descriptions, and two numeric factors.
 */
using System;

namespace Domain.dto
{
    public class EditaCulturaDTO
    {
        public int IdCultura { get; set; }
        public String Nome { get; set; }
        public Boolean IsComercial { get; set; }
        public Boolean IsCobertura { get; set; }
        public Boolean HasErrors { get; set; }
        public Boolean IsAtiva { get; set; }
        public int IdUnidadeDeMedida { get; set; }
        /// <summary>
        /// Nullable, so null means no account is set, unlike the int ids that default to 0.
        /// </summary>
        public int? IdContaCulturasEmFormacao { get; set; }
        public int? IdContaCmv { get; set; }
        public String DescricaoDaContaDeCulturasEmFormacao
        { get; set; }
        public String DescricaoDaContaDeCmv
        { get; set; }
        public Decimal FatorDeConversaoBushelSaca { get; set; }
        public Int32 PesoEspecifico { get; set; }
    }
}
