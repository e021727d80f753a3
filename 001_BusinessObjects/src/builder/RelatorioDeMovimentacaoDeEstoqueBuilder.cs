using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;
namespace BusinessObjects.builder
{
    /// <summary>
    /// Declares no members of its own beyond what it inherits.
    /// </summary>
    public class RelatorioDeMovimentacaoDeEstoqueBuilder : BuilderBase
    {
    }
}
