using System.Data.Linq.SqlClient;

using Domain.dto;
using Domain.selectable;
using Domain.bo;
using Domain.entity;

using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Inherits its data context from BuilderBase and adds no members.
    /// </summary>
    public class AplicacoesDeInsumosBuilder : BuilderBase
    {        
    }
}
