/*
 * Reads accounting exports from the data context inherited from the DAO base, which the methods
 * access as db. Single and per-company lookups join each export to its company so they can fill
 * NomeDaEmpresa. The latest-export lookup reads the export table alone and takes the highest Id.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.dao
{
    public class ExportacaoContabilDAO : DAO<ExportacaoContabil>
    {
        public ExportacaoContabil Consulta(int id)
        {
            // Inner join: an export whose IdEmpresa matches no company row is not returned, so the
            // result is null.
            var queryResult = from exportacao in db.ExportacoesContabeis
                              join empresa in db.Empresas on exportacao.IdEmpresa equals empresa.Id
                              where exportacao.Id == id
                              select new
                              {
                                  exportacao,
                                  empresa
                              };

            // NomeDaEmpresa is filled by hand from the joined company, and only on the entities
            // this loop enumerates.
            foreach (var retorno in queryResult)
            {
                retorno.exportacao.NomeDaEmpresa = retorno.empresa.Nome;
            }
            return queryResult.Select(c => c.exportacao).FirstOrDefault();
        }

        /// <summary>
        /// Same join and name fill as Consulta, but filtered by company; the list is empty when
        /// that company has no exports.
        /// </summary>
        public List<ExportacaoContabil> Lista(int idEmpresa)
        {
            var queryResult = from exportacao in db.ExportacoesContabeis
                              join empresa in db.Empresas on exportacao.IdEmpresa equals empresa.Id
                              where exportacao.IdEmpresa == idEmpresa
                              select new
                              {
                                  exportacao,
                                  empresa
                              };

            foreach (var retorno in queryResult)
            {
                retorno.exportacao.NomeDaEmpresa = retorno.empresa.Nome;
            }
            return queryResult.Select(c => c.exportacao).ToList();
        }

        public ExportacaoContabil ConsultaUltimaExportacao(int idEmpresa)
        {
            // "Latest" means highest Id, not a date; null when the company has no exports, and no
            // company name is filled here.
            return (from exportacao in db.ExportacoesContabeis where exportacao.IdEmpresa == idEmpresa orderby exportacao.Id descending select exportacao).FirstOrDefault();
        }
    }
}
