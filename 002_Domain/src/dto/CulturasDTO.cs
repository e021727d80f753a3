/*
 * Wraps a bindable list of nested CulturaDTO records, each holding ids, names, flags, account
 * references and conversion values for one entry. The three ...String properties derive "Sim" or
 * "Não" from their flags on every read, so they follow the flags and cannot be set.
 */
using System;
using System.ComponentModel;
namespace Domain.dto
{
    public class CulturasDTO
    {
        /// <summary>
        /// Null until Culturas is assigned; the property stores and returns this same list
        /// reference with no check.
        /// </summary>
        private BindingList<CulturaDTO> culturas;

        public class CulturaDTO
        {
            public int IdCultura { get; set; }
            public String Nome { get; set; }
            public bool IsComercial { get; set; }
            public bool IsCobertura { get; set; }
            public bool IsAtiva { get; set; }
            public String IsAtivaString
            {
                get
                {
                    return IsAtiva ? "Sim" : "Não";
                }
            }
            public String IsCoberturaString
            {
                get
                {
                    return IsCobertura ? "Sim" : "Não";
                }
            }
            public String IsComercialString
            {
                get
                {
                    return IsComercial ? "Sim" : "Não";
                }
            }
            public int? IdContaCulturasEmFormacao { get; set; }
            public int? IdContaCmv { get; set; }
            public String DescricaoDaContaDeCulturasEmFormacao { get; set; }
            public String DescricaoDaContaDeCmv { get; set; }
            /// <summary>
            /// Stored as given; nothing in this class validates or applies the factor.
            /// </summary>
            public Decimal FatorDeConversaoBushelSaca { get; set; }
            public int PesoEspecifico { get; set; }
        }

        public BindingList<CulturaDTO> Culturas
        {
            get
            {
                return culturas;
            }
            set
            {
                culturas = value;
            }
        }
    }
}
