/*
 * Lists drivers with their two plates, read from a database view through the Db context inherited
 * from BuilderBase and sorted by name, then by first plate, as plain DTOs.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;
using System.Linq.Expressions;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public class MotoristasBuilder : BuilderBase
    {
        public List<MotoristaDTO> Lista()
        {
            var query = Db.GetTable<Domain.view.MotoristaDBView>().OrderBy(m => m.Nome).ThenBy(m => m.Placa1);
            var dtoQuery = 
                from m in query
                select new MotoristaDTO()
                           {
                                Nome    = m.Nome,
                                Placa1  = m.Placa1,
                                Placa2  = m.Placa2
                           };
            // ToList runs the sorted projection against the database; nothing is read before this
            // call.
            return dtoQuery.ToList();
        }
    }
}
