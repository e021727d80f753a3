/*
 * Reads one farm by id into a FazendaBO, and the column projection runs inside the database query.
 */
using System.Linq;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class FazendaRepository : RepositoryBase, IFazendaRepository
    {
        public FazendaBO ConsultaFazenda(int idFazenda)
        {
            // FirstOrDefault takes the first matching row and yields null when none matches, which
            // the check below relies on.
            var fazenda = (from e in Db.GetTable<Fazenda>()
                        where e.Id == idFazenda
                        select new FazendaBO
                        {
                            Id = e.Id,
                            TimeStamp = e.TimeStamp,
                            IdEmpresa = e.IdEmpresa,
                            Nome = e.Nome,
                            IdUnidadeDeNegocio = e.IdUnidadeDeNegocio,
                            Ativa = e.Ativa,
                            InscricaoEstadual = e.InscricaoEstadual
                        }).FirstOrDefault();

            // Null when no row has this id; otherwise it gets a repository to load what it refers to.
            if (fazenda != null)
                fazenda.Repositorio = new Repositorio();

            return fazenda;
        }
    }
}
