/*
 * Reads a database view of farm inputs per field and crop year, with planned and used quantities
 * and values. The six decimal properties without a Column attribute are not filled by the query.
 * They stay 0 until code assigns them, for example averages computed from the mapped columns.
 * SituacaoDaLavouraAsString turns the numeric status into text.
 */
using System.Data.Linq.Mapping;

namespace Domain.view
{
    [Table(Name="view_insumosUtilizadosPorLavoura")]
    public class ViewInsumoUtilizadoPorLavoura
    {
        [Column]
        public int IdAnoAgricola { get; set; }
        [Column]
        public string AnoAgricola { get; set; }
        [Column]
        public string Safra { get; set; }
        [Column]
        public int IdLavoura { get; set; }
        [Column]
        public decimal Area { get; set; }
        [Column]
        public int IdCultura { get; set; }
        [Column]
        public string NomeDaCultura { get; set; }
        /// <summary>
        /// Null means the field row has no variety.
        /// </summary>
        [Column]
        public int? IdVariedade { get; set; }
        [Column]
        public string NomeDaVariedade { get; set; }
        [Column]
        public int IdFazenda { get; set; }
        [Column]
        public string NomeDaFazenda { get; set; }
        [Column]
        public int IdTalhao { get; set; }
        [Column]
        public string CodigoDoTalhao { get; set; } 
        [Column]
        public int IdGrupoDeEstoque { get; set; }
        [Column]
        public string NomeDoGrupoDeEstoque { get; set; }
        [Column]
        public int IdItemDeEstoque { get; set; }
        [Column]
        public string NomeDoItemDeEstoque { get; set; }
        [Column]
        public string UnidadeDeMedida { get; set; }
        [Column]
        public decimal QuantidadePlanejada { get; set; }
        [Column]
        public decimal ValorPlanejado { get; set; }
        [Column]
        public decimal QuantidadeUtilizada { get; set; }
        [Column]
        public decimal ValorUtilizado { get; set; }
        [Column]
        public int SituacaoDaLavoura { get; set; }

        /// <summary>
        /// These are not mapped, so LINQ to SQL leaves them at 0 after a query.
        /// </summary>
        public decimal CustoUnitarioMedioPlanejado { get; set; }
        public decimal DoseMediaPlanejada { get; set; }
        public decimal CustoMedioPorUnidadeDeAreaPlanejado { get; set; }
        public decimal CustoUnitarioMedio { get; set; }
        public decimal DoseMedia { get; set; }
        public decimal CustoMedioPorUnidadeDeArea { get; set; }
        public string SituacaoDaLavouraAsString 
        {
            get 
            {
                // Only 1 gives "ATIVA". Any other value, such as 0 or 2, gives "INATIVA".
                if (this.SituacaoDaLavoura == 1)
                    return "ATIVA";
                return "INATIVA";
            }
        }
    }
}
