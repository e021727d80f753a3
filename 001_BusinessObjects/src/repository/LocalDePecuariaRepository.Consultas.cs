/*
 * Builds the query of livestock locations, limited to the companies the user may access, that the
 * rest of this partial class reads from.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class LocalDePecuariaRepository
    {
        /// <summary>
        /// Livestock locations of the companies the user may access, with their company, capacity
        /// unit and the cost centre created for them (origin "Local de pecuária"), by name.
        /// </summary>
        private IQueryable<LocalDePecuariaBO> QueryLocais
        {
            get
            {
                // Read once into a local, so the query filters on this set through Contains.
                var idsEmpresas = IdsEmpresasPermitidas;

                return from local in Db.GetTable<LocalDePecuariaEntity>()
                       where idsEmpresas.Contains(local.IdEmpresa)
                       join empresa in Db.Empresas on local.IdEmpresa equals empresa.Id
                       join centro in Db.GetTable<CentroDeCusto>() on new { Origem = "Local de pecuária", IdOrigem = (int?)local.Id } equals new { centro.Origem, IdOrigem = centro.IdOrigem } into centros
                       from centro in centros.DefaultIfEmpty()
                       orderby local.Nome
                       select new LocalDePecuariaBO
                       {
                           Id = local.Id,
                           TimeStamp = local.TimeStamp,
                           Nome = local.Nome,
                           IdEmpresa = local.IdEmpresa,
                           NomeDaEmpresa = empresa.Nome,
                           IdItemDeEstoque = local.IdItemDeEstoque,
                           IdUnidadeDeNegocio = local.IdUnidadeDeNegocio,
                           IdCentroDeCusto = centro == null ? 0 : centro.Id,
                           NomeDoCentroDeCusto = centro == null ? null : centro.Nome,
                           IdUnidadeDeMedidaDaCapacidade = local.IdUnidadeDeMedidaDaCapacidade,
                           AbreviaturaDaUnidadeDeMedidaDaCapacidade = Db.GetTable<UnidadeDeMedida>().Where(u => u.Id == local.IdUnidadeDeMedidaDaCapacidade).Select(u => u.Abreviatura).FirstOrDefault(),
                           Capacidade = local.Capacidade,
                           Ativo = local.Ativo
                       };
            }
        }
    }
}
