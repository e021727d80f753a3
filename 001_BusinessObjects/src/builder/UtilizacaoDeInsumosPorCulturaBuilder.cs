using Domain.bo;
using Domain.dto;
using Domain.selectable;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Holds no members of its own here; behaviour comes from BuilderBase.
    /// </summary>
    public class UtilizacaoDeInsumosPorCulturaBuilder : BuilderBase
    {
        public UtilizacaoDeInsumosPorCulturaBuilder() { }
    }
}
