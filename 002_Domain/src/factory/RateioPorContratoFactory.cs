/*
 * Builds a new per-contract apportionment set to "Percentagem". Its billing period is the whole
 * previous month, and every contract given is added as a checked entry.
 */
namespace Domain.factory {
    using Domain.bo;
    using Domain.proxy;
    using RENRAVO.Infra.TypeExtension;
    using System;
    using System.Collections.Generic;

    public class RateioPorContratoFactory {
        public RateioPorContrato Cria(List<ContratoDeServicosProxy> contratos) {
            var rateio = new RateioPorContrato();
            rateio.DataDeReferencia       = DateTime.Today;
            rateio.Metodo                 = "Percentagem";
            // Goes to the first day of the current month, then back one month. In January the year
            // rolls back as well, so the period starts on the first of December of the previous
            // year.
            rateio.DataInicialFaturamento = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            // Ends the period using the month and year of that start date.
            rateio.DataFinalFaturamento   = MyDate.UltimoDiaDoMes(rateio.DataInicialFaturamento.Month, rateio.DataInicialFaturamento.Year);
            foreach (var proxy in contratos) {
                var contrato = new RateioPorContrato.Contrato();
                contrato.IdContrato               = proxy.Id;
                contrato.IdUnidadeDeNegocio       = proxy.IdUnidadeDeNegocio;
                // Every contract starts selected.
                contrato.IsChecked                = true;
                contrato.NomeDaUnidadeDeNegocio   = proxy.NomeDaUnidadeDeNegocio;
                contrato.NomeDoCliente            = proxy.NomeDoCliente;
                contrato.NumeroDoContrato         = proxy.CodigoOuNumeroDoContrato;
                rateio.Contratos.Add(contrato);
            }
            return rateio;
        }

    }
}
