/*
 * Builds a deferred query that turns cost centres into DTOs, ordered by name, each carrying the
 * name of its business unit. Nothing runs until the query is enumerated, so any Where added to it
 * later still runs in the database together with the join.
 */
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class CentroDeCustoRepository
    {
        /// <summary>
        /// Cost centres with the name of their business unit (null when they have none), by name.
        /// </summary>
        private IQueryable<CentroDeCustoDTO> QueryCentrosDTO
        {
            get
            {
                return from centro in Db.GetTable<CentroDeCusto>()
                       join unidade in Db.GetTable<UnidadeDeNegocio>() on centro.IdUnidade equals (int?)unidade.Id into unidades
                       from unidade in unidades.DefaultIfEmpty()
                       orderby centro.Nome
                       select new CentroDeCustoDTO
                       {
                           Id = centro.Id,
                           Nome = centro.Nome,
                           IdUnidade = centro.IdUnidade,
                           NomeDaUnidade = unidade == null ? null : unidade.Nome,
                           Origem = centro.Origem,
                           Ativo = centro.Ativo
                       };
            }
        }
    }
}
