using BusinessObjects.dao;
using Domain.entity;
using RENRAVO.Infra;
using Domain.helper;
using RENRAVO.Infra.internalization;
using Domain.dto;
using Domain.entity.view;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Holds no logic beyond a parameterless constructor.
    /// </summary>
    public class RelatorioDeAdiantamentosDeClientesBuilder 
    {
        public RelatorioDeAdiantamentosDeClientesBuilder() { }
    }
}
