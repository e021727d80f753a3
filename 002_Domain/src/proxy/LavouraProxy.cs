/*
 * Carries a crop-field record to the front end as a data contract of plain get/set properties,
 * plus two computed text properties that combine the serialized names into display labels.
 */
using System.Runtime.Serialization;

namespace Domain.proxy {
    [DataContract(Name = "DC137")]
    public class LavouraProxy {

        [DataMember(Name = "A")]
        public int Id { get; set; }

        [DataMember(Name = "B")]
        public int IdAnoAgricola { get; set; }

        [DataMember(Name = "C")]
        public int IdFazenda { get; set; }

        [DataMember(Name = "D")]
        public int IdTalhao { get; set; }

        [DataMember(Name = "E")]
        public int IdCentroDeCusto { get; set; }

        [DataMember(Name = "F")]
        public decimal Area { get; set; }

        [DataMember(Name = "G")]
        public int IdCultura { get; set; }

        /// <summary>
        /// Optional members marked EmitDefaultValue false are omitted from the serialized output
        /// while null.
        /// </summary>
        [DataMember(Name = "H", EmitDefaultValue = false)]
        public int? IdVariedade { get; set; }

        [DataMember(Name = "I")]
        public int IdEmpresa { get; set; }

        [DataMember(Name = "J")]
        public string Situacao { get; set; }

        [DataMember(Name = "K", EmitDefaultValue = false)]
        public string NomeDaFazenda { get; set; }

        [DataMember(Name = "L", EmitDefaultValue = false)]
        public string CodigoDoTalhao { get; set; }

        [DataMember(Name = "M", EmitDefaultValue = false)]
        public string NomeDoTalhao { get; set; }

        [DataMember(Name = "N", EmitDefaultValue = false)]
        public string NomeDaCultura { get; set; }

        [DataMember(Name = "O", EmitDefaultValue = false)]
        public string NomeDaVariedade { get; set; }

        [DataMember(Name = "P")]
        public int IdUnidadeDeNegocio { get; set; }

        [DataMember(Name = "Q", EmitDefaultValue = false)]
        public string AnoFormatado { get; set; }

        [DataMember(Name = "R", EmitDefaultValue = false)]
        public string Safra { get; set; }

        /// <summary>
        /// Código e Nome do talhão
        /// </summary>
        public string CodigoENomeDoTalhao
        {
            get
            {
                // When both parts are present and the plot name already contains the code, the
                // name alone avoids repeating it: code "T1" with name "T1 Norte" gives "T1 Norte",
                // while name "Norte" gives "T1 Norte" by joining with a space. If either part is
                // null or empty the format branch runs and a null part prints as empty, for
                // example " Norte".
                return !string.IsNullOrEmpty(NomeDoTalhao) && !string.IsNullOrEmpty(CodigoDoTalhao) && NomeDoTalhao.Contains(CodigoDoTalhao)
                           ? NomeDoTalhao : string.Format("{0} {1}", CodigoDoTalhao, NomeDoTalhao);
            }
        }

        /// <summary>
        /// Descrição da lavoura
        /// </summary>
        public string Descricao
        {
            get
            {
                // Joins year, season, plot label, crop, optional variety and area. A null variety
                // drops its " - " segment, and "##0.00" prints the area with two decimals in the
                // current culture, so 12.5 gives "12.50" or "12,50" and 0 gives "0.00".
                return string.Format("{0}-{1} - {2} - {3}{4} - {5} ha", AnoFormatado, Safra, CodigoENomeDoTalhao, NomeDaCultura,
                                     NomeDaVariedade == null ? string.Empty : " - " + NomeDaVariedade, Area.ToString("##0.00"));
            }
        }
    }
}
