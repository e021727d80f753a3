/*
 * Reads the grades of the ledger-account plan. A shared projection ordered by grade number feeds
 * both the full list and the lookup by id, and a separate aggregate gives the highest grade.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class GrauDeContaContabilRepository : RepositoryBase, IGrauDeContaContabilRepository
    {
        /// <summary>
        /// The query is rebuilt on each access, and callers compose on it, so filtering by id runs
        /// in the database.
        /// </summary>
        private IQueryable<GrauDeContaContabilDTO> QueryGrausDTO
        {
            get
            {
                return from grau in Db.GetTable<GrauDeContaContabil>()
                       orderby grau.Grau
                       select new GrauDeContaContabilDTO
                       {
                           Id = grau.Id,
                           Timestamp = grau.TimeStamp,
                           Grau = grau.Grau,
                           Digitos = grau.Digitos
                       };
            }
        }

        public List<GrauDeContaContabilDTO> ListaGraus()
        {
            return QueryGrausDTO.ToList();
        }

        /// <summary>
        /// Null when no grade has this id.
        /// </summary>
        public GrauDeContaContabilDTO ConsultaGrau(int idGrau)
        {
            return QueryGrausDTO.Where(g => g.Id == idGrau).FirstOrDefault();
        }

        /// <summary>
        /// The highest grade number, the analytic level; 0 when no grade is registered.
        /// </summary>
        public int ConsultaMaiorGrau()
        {
            // Casting to int? lets Max return null over an empty table instead of throwing, and ??
            // 0 then gives the zero described above.
            return Db.GetTable<GrauDeContaContabil>().Select(g => (int?)g.Grau).Max() ?? 0;
        }
    }
}
