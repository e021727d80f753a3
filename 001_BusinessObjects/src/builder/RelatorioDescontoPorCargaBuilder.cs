using Domain.view;
using Domain.bo;
using Domain;
using System.Linq.Expressions;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Declares the discount-per-load report builder; it has no members.
    /// </summary>
    public class RelatorioDescontoPorCargaBuilder
    {
    }
}
