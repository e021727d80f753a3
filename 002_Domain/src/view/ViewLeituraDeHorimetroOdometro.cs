/*
 * Reads a database view of hour-meter and odometer readings per fixed-asset item. Each row gives a
 * reference date, an origin name and id, details and a reading value.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name="view_leiturasDeHorimetroOdometro")]
    public class ViewLeituraDeHorimetroOdometro
    {
        [Column]
        public int IdItemDeImobilizado { get; set; }
        [Column]
        public DateTime DataDeReferencia { get; set; }
        [Column]
        public string Origem { get; set; }
        [Column]
        public int IdOrigem { get; set; }
        [Column]
        public string Detalhes { get; set; }
        [Column]
        public decimal Valor { get; set; }
    }
}
