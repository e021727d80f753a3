/*
 * Reads one crop by Id into a CulturaBO, selecting only the needed columns in the SQL, and
 * attaches a new Repositorio to any result found.
 */
using System.Linq;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class CulturaRepository : RepositoryBase, ICulturaRepository
    {
        public CulturaBO ConsultaCultura(int idCultura)
        {
            // The projection runs inside the query, so the BO is built from the selected columns,
            // and no entity is left tracked by the context.
            var cultura = (from e in Db.GetTable<Cultura>()
                        where e.Id == idCultura
                        select new CulturaBO
                        {
                            Id = e.Id,
                            TimeStamp = e.TimeStamp,
                            Nome = e.Nome,
                            Comercial = e.Comercial,
                            Cobertura = e.Cobertura,
                            Ativo = e.Ativo,
                            IdUnidadeDeMedida = e.IdUnidadeDeMedida,
                            IdContaCulturasEmFormacao = e.IdContaCulturasEmFormacao,
                            IdContaCmv = e.IdContaCmv,
                            FatorDeConversaoBushelSaca = e.FatorDeConversaoBushelSaca,
                            PesoEspecifico = e.PesoEspecifico
                        }).FirstOrDefault();

            // Null when no row has this id; otherwise it gets a repository to load what it refers to.
            if (cultura != null)
                cultura.Repositorio = new Repositorio();

            return cultura;
        }
    }
}
