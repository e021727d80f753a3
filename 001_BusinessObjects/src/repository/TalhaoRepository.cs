/*
 * Loads one Talhao by id as a TalhaoBO built directly in the query and, when it is found, gives it
 * a new Repositorio.
 */
using System.Linq;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class TalhaoRepository : RepositoryBase, ITalhaoRepository
    {
        public TalhaoBO ConsultaTalhao(int idTalhao)
        {
            // FirstOrDefault takes at most one row; only the listed columns are read, so any other
            // BO members keep their defaults.
            var talhao = (from e in Db.GetTable<Talhao>()
                        where e.Id == idTalhao
                        select new TalhaoBO
                        {
                            Id = e.Id,
                            TimeStamp = e.TimeStamp,
                            IdAnoAgricola = e.IdAnoAgricola,
                            IdFazenda = e.IdFazenda,
                            Codigo = e.Codigo,
                            Nome = e.Nome,
                            AreaUtil = e.AreaUtil,
                            TeorDeArgila = e.TeorDeArgila
                        }).FirstOrDefault();

            // Null when no row has this id; otherwise it gets a repository to load what it refers to.
            if (talhao != null)
                talhao.Repositorio = new Repositorio();

            return talhao;
        }
    }
}
