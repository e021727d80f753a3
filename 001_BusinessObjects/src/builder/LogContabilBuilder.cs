/*
 * Produces the accounting log report by running the item query for the given date range and
 * storing its rows as a list in a new report object.
 */
using System;
using System.Linq;
using Domain.dto;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public partial class LogContabilBuilder : BuilderBase
    {
        public LogContabilDTO GeraRelatorio(DateTime dataInicial, DateTime dataFinal)
        {
            var relatorio = new LogContabilDTO();

            var queryItens = recuperaItens(dataInicial, dataFinal);
            relatorio.Itens = queryItens.ToList();

            return relatorio;
        }
    }
}
