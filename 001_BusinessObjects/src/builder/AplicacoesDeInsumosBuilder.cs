using System.Data.Linq.SqlClient;

using Domain.dto;
using Domain.selectable;
using Domain.bo;
using Domain.entity;
using Domain.helper;

using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using BusinessObjects.util;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Inherits its data context from BuilderBase and adds no members.
    /// </summary>
    public class AplicacoesDeInsumosBuilder : BuilderBase
    {        
    }
}
