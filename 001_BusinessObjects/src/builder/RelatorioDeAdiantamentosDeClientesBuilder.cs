using BusinessObjects.dao;
using Domain.entity;
using RENRAVO.Infra;
using Domain.dto;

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
