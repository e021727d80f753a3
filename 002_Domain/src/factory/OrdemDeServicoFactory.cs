/*
 * Gives a new service order its starting values: all dates are today, the situation is "Em
 * Aberto", and the field and input lists are empty, so callers can add entries without null
 * checks.
 */
namespace Domain.factory
{
    using Domain.bo;
    using System;
    using System.Runtime.CompilerServices;

    public class OrdemDeServicoFactory
    {
        public OrdemDeServicoBO CriaOrdem()
        {
            return new OrdemDeServicoBO { 
                DataDeEmissao = DateTime.Today, 
                DataExecucaoInicial = DateTime.Today, 
                DataExecucaoFinal = DateTime.Today, 
                Situacao = "Em Aberto", 
                Lavouras = new System.Collections.Generic.List<OrdemDeServicoBO.Lavoura>(), 
                Insumos = new System.Collections.Generic.List<OrdemDeServicoBO.Insumo>() };
        }
    }
}
