/*
 * Builds a per-field input usage report for one agricultural year and season. It reads the usage
 * view joined to farms and keeps only rows with a nonzero used quantity or value. It then computes
 * planned and actual averages on each row, ordered by farm name and field code.
 */
using System.Linq;
using System.Collections.Generic;
using Domain.view;

namespace BusinessObjects.builder
{
    public class RelatorioDeUtilizacaoDeInsumosPorTalhaoBuilder
    {
        public List<ViewInsumoUtilizadoPorLavoura> MontaRelatorio(int idAnoAgricola, string safra)
        {
            var db = dataContext.WorkingUnit.GetDb();
            var result = new List<ViewInsumoUtilizadoPorLavoura>();

            // The inner join with Fazendas drops any usage row whose IdFazenda has no matching
            // farm.
            var usos = from uso in db.GetTable<ViewInsumoUtilizadoPorLavoura>()
                       join fazenda in db.Fazendas on uso.IdFazenda equals fazenda.Id
                       where uso.IdAnoAgricola == idAnoAgricola && uso.Safra == safra && (uso.QuantidadeUtilizada != 0 || uso.ValorUtilizado != 0)
                       orderby uso.NomeDaFazenda, uso.CodigoDoTalhao
                       select uso;

            foreach (var uso in usos)
            {
                // Each ratio falls back to 0 when its divisor is not positive; for example,
                // ValorPlanejado 100 over QuantidadePlanejada 8 gives 12.5.
                uso.CustoUnitarioMedioPlanejado = uso.QuantidadePlanejada > 0 ? System.Math.Round(uso.ValorPlanejado / uso.QuantidadePlanejada, 2) : 0;
                // Per-area figures keep four decimals, while unit costs keep two.
                uso.DoseMediaPlanejada = uso.Area > 0 ? System.Math.Round(uso.QuantidadePlanejada / uso.Area, 4) : 0;
                uso.CustoMedioPorUnidadeDeAreaPlanejado = uso.Area > 0 ? System.Math.Round(uso.ValorPlanejado / uso.Area, 4) : 0;

                uso.CustoUnitarioMedio = uso.QuantidadeUtilizada > 0 ? System.Math.Round(uso.ValorUtilizado / uso.QuantidadeUtilizada, 2) : 0;
                uso.DoseMedia = uso.Area > 0 ? System.Math.Round(uso.QuantidadeUtilizada / uso.Area, 4) : 0;
                uso.CustoMedioPorUnidadeDeArea = uso.Area > 0 ? System.Math.Round(uso.ValorUtilizado / uso.Area, 4) : 0;

                result.Add(uso);
            }

            return result;
        }
    }
}
