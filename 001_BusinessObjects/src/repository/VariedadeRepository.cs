using System.Linq;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class VariedadeRepository : RepositoryBase, IVariedadeRepository
    {
        public VariedadeBO ConsultaVariedade(int idVariedade)
        {
            var variedade = (from e in Db.GetTable<Variedade>()
                        where e.Id == idVariedade
                        select new VariedadeBO
                        {
                            Id = e.Id,
                            TimeStamp = e.TimeStamp,
                            Nome = e.Nome
                        }).FirstOrDefault();

            // Null when no row has this id; otherwise it gets a repository to load what it refers to.
            if (variedade != null)
                variedade.Repositorio = new Repositorio();

            return variedade;
        }
    }
}
