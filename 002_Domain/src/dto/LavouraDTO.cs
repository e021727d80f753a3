/*
 * Serializable lavoura record with ids, names, area, productivity figures, harvest percentage and
 * planting dates, plus a member-by-member copy that Clona uses to produce a separate instance.
 * DataContractSerializer writes it under contract name DC111 with one-letter member names. The
 * nullable members marked EmitDefaultValue=false are left out of the output when null. Copia and
 * the property list must change together: a property not added to Copia is silently dropped from
 * every copy and clone.
 */
using System;
using RENRAVO.Infra.TypeExtension;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC111")]
    public class LavouraDTO
    {
        [DataMember(Name = "A")]
        public int IdLavoura { get; set; }        
        [DataMember(Name = "B")]
        public int IdTalhao { get; set; }
        [DataMember(Name = "C")]
        public String CodigoTalhao { get; set; }
        [DataMember(Name = "D")]
        public String CodigoENomeTalhao { get; set; }
        [DataMember(Name = "E")]
        public String NomeDaFazenda { get; set; }
        [DataMember(Name = "F")]
        public String NomeCultura { get; set; }
        /// <summary>
        /// EmitDefaultValue=false: when NomeVariedade is null the member is omitted from the output
        /// and deserializes back as null.
        /// </summary>
        [DataMember(Name="G",
                    EmitDefaultValue=false)]
        public String NomeVariedade { get; set; }
        [DataMember(Name = "H")]
        public int IdEmpresa { get; set; }
        [DataMember(Name = "I")]
        public decimal Area { get; set; }
        [DataMember(Name="J",
                    EmitDefaultValue=false)]
        public int? OrdemDePlantio { get; set; }
        [DataMember(Name = "K")]
        public decimal Produtividade { get; set; }
        [DataMember(Name = "L")]
        public decimal ProdutividadeEfetiva { get; set; }
        [DataMember(Name = "M")]
        public int Producao { get; set; }
        [DataMember(Name = "N")]
        public bool Situacao { get; set; }
        [DataMember(Name = "O")]
        public decimal PercentagemColhida { get; set; }
        [DataMember(Name="P",
                    EmitDefaultValue=false)]
        public DateTime? DataDePlantioInicial { get; set; }
        [DataMember(Name="Q",
                    EmitDefaultValue=false)]
        public DateTime? DataDePlantioFinal { get; set; }
        [DataMember(Name="R",
                    EmitDefaultValue=false)]
        public DateTime? DataMedia { get; set; }

        /// <summary>
        /// Assigns all 18 properties from origem onto destino; each is a value type or an immutable
        /// string, so afterwards the two objects share no mutable state. A null origem or destino
        /// throws NullReferenceException.
        /// </summary>
        public static void Copia(LavouraDTO origem, LavouraDTO destino)
        {
            destino.Area = origem.Area;
            destino.CodigoENomeTalhao = origem.CodigoENomeTalhao;
            destino.CodigoTalhao = origem.CodigoTalhao;
            destino.DataDePlantioFinal = origem.DataDePlantioFinal;
            destino.DataDePlantioInicial = origem.DataDePlantioInicial;
            destino.DataMedia = origem.DataMedia;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdLavoura = origem.IdLavoura;
            destino.IdTalhao = origem.IdTalhao;
            destino.NomeCultura = origem.NomeCultura;
            destino.NomeDaFazenda = origem.NomeDaFazenda;
            destino.NomeVariedade = origem.NomeVariedade;
            destino.OrdemDePlantio = origem.OrdemDePlantio;
            destino.PercentagemColhida = origem.PercentagemColhida;
            destino.Producao = origem.Producao;
            destino.Produtividade = origem.Produtividade;
            destino.ProdutividadeEfetiva = origem.ProdutividadeEfetiva;
            destino.Situacao = origem.Situacao;
        }

        /// <summary>
        /// Creates an empty instance and fills it through Copia, so the clone holds exactly what
        /// Copia copies and nothing more.
        /// </summary>
        public LavouraDTO Clona()
        {
            LavouraDTO c = new LavouraDTO ();
            Copia(this, c);
            return c;
        }
    }
}
