/*
 * Loads service-invoice export records, either one by id or all of one company, and gives each the
 * name of its company. Both public methods build an unexecuted filtered query and pass it to join,
 * which adds an inner join on the companies table, runs it and copies the company name onto each
 * record. Records whose IdEmpresa matches no company are dropped by that inner join.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.entity;
using System.Linq.Expressions;

namespace BusinessObjects.dao
{
    public class ExportacaoDeNotasFiscaisDeServicosDAO : DAO<ExportacaoDeNotasFiscaisDeServicos> 
    {
        public ExportacaoDeNotasFiscaisDeServicos Consulta ( int id ) 
        {
            IQueryable<ExportacaoDeNotasFiscaisDeServicos> query = db.ExportacoesDeNotasFiscaisDeServicos.Where(exportacao => exportacao.Id == id);
            // Returns null when no record has this id, or when its company row is missing.
            return join(query).FirstOrDefault();
        }

        public List<ExportacaoDeNotasFiscaisDeServicos> Lista(int idEmpresa) 
        {
            IQueryable<ExportacaoDeNotasFiscaisDeServicos> query = db.ExportacoesDeNotasFiscaisDeServicos.Where(exportacao => exportacao.IdEmpresa == idEmpresa);
            return join(query);
        }

        private List<ExportacaoDeNotasFiscaisDeServicos> join(IQueryable<ExportacaoDeNotasFiscaisDeServicos> exportacoes) {
            var join =
                from exportacao in exportacoes
                join empresa in db.Empresas on exportacao.IdEmpresa equals empresa.Id
                select new { exportacao, empresa };

            List<ExportacaoDeNotasFiscaisDeServicos> lista = new List<ExportacaoDeNotasFiscaisDeServicos>();
            
            // Enumerating the joined query is what sends it to the database, once, with the
            // caller's filter included.
            foreach (var obj in join )
            {
                // NomeDaEmpresa is filled only in memory from the joined company row; nothing here
                // writes it back.
                obj.exportacao.NomeDaEmpresa = obj.empresa.Nome;
                lista.Add(obj.exportacao);
            }

            return lista;
        }
    }
}
