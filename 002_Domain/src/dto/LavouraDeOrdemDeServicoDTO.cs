/*
 * Holds one row with ids, a Selected flag, optional dates and sequence, names, AreaMaxima and
 * Area, and an IsSummary marker. Dates keep the kind they are given, and Area is never checked
 * against AreaMaxima.
 */
using System;

namespace Domain.dto
{
    public class LavouraDeOrdemDeServicoDTO
    {
        public int IdOrdemDeServico { get; set; }
        public int IdLavoura { get; set; }
        public int IdEmpresa { get; set; }
        public bool Selected { get; set; }
        public DateTime? DataPlanejado { get; set; }
        public DateTime? DataOrdem { get; set; }
        public int? Sequencia { get; set; }
        public int IdTalhao { get; set; }
        public String NomeDoTalhao { get; set; }
        public int? IdVariedade { get; set; }
        public String NomeDaVariedade { get; set; }
        public Decimal AreaMaxima { get; set; }
        public Decimal Area { get; set; }
        public bool IsSummary { get; set; }
    }
}
