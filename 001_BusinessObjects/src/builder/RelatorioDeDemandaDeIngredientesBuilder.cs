using System;
using System.Collections.Generic;
using System.Linq;
using Domain.view;

namespace BusinessObjects.builder
{
    public class RelatorioDeDemandaDeIngredientesBuilder : BuilderBase
    {
        /// <summary>
        /// The ingredients still demanded by the feed orders issued in the period (both days
        /// inclusive), ordered by ingredient, order and product.
        /// </summary>
        public IEnumerable<ViewIngredienteDePedido> MontaRelatorio(DateTime dataInicial, DateTime dataFinal)
        {
            var inicio = dataInicial.Date;
            var fim = dataFinal.Date.AddDays(1);
            return Db.GetTable<ViewIngredienteDePedido>()
                     .Where(i => i.DataDeEmissao >= inicio && i.DataDeEmissao < fim)
                     .OrderBy(i => i.NomeDoIngrediente)
                     .ThenBy(i => i.IdPedido)
                     .ThenBy(i => i.NomeDoProduto)
                     .ToList();
        }
    }
}
