/*
 * Lists, for the user in Db.IdUsuario, the granjas they are linked to and the centros de custo
 * tied to those granjas. Both centro de custo methods first load the permitted granja ids, then
 * filter a join of CentroDeCustoEmGranja with CentroDeCusto by them. Each row becomes a DTO
 * carrying the unit name, and the list is deduplicated and ordered by Nome. The second method
 * differs only in also requiring Ativo in the join key.
 */
using Domain.dto;
using Domain.entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BusinessObjects.repository
{
    public class GranjaRepository : RepositoryBase
    {
        /// <summary>
        /// Distinct leaves each IdGranja once; an empty result makes both methods below return
        /// empty lists.
        /// </summary>
        public List<int> ListaIdsDasGranjasPermitidas()
        {
            IQueryable<int> idsFazendas = Db.GetTable<UsuarioEmGranja>().Where(granja => granja.IdUsuario == Db.IdUsuario)
                                                     .Select(granja => granja.IdGranja);
            return idsFazendas.Distinct().ToList();
        }

        public List<CentroDeCustoDTO> ListaCentrosDeCustosRelacionandosAGranjas()
        {
            List<int> idsDasGranjasPermitidas = ListaIdsDasGranjasPermitidas();
            var centrosDeCustos = from centroDeCustoEmGranja in Db.GetTable<CentroDeCustoEmGranja>()
                                  join centroDeCusto in Db.GetTable<CentroDeCusto>()
                                  on centroDeCustoEmGranja.IdCentroDeCusto equals centroDeCusto.Id
                                  where idsDasGranjasPermitidas.Contains(centroDeCustoEmGranja.IdGranja)
                                  select new CentroDeCustoDTO
                                  {
                                      Id = centroDeCusto.Id,
                                      IdUnidade = centroDeCusto.IdUnidade,
                                      Nome = centroDeCusto.Nome,
                                      NomeDaUnidade = Db.GetTable<UnidadeDeNegocio>().Where(u => u.Id == centroDeCusto.IdUnidade).Select(u => u.Nome).FirstOrDefault()
                                  };
            // A centro linked to several permitted granjas yields one row per link; for granjas 1
            // and 2 that is two rows with the same Id, which Distinct is meant to merge.
            return centrosDeCustos.Distinct().OrderBy(c=>c.Nome).ToList();
        }

        public List<CentroDeCustoDTO> ListaCentrosDeCustosAtivosRelacionandosAGranjas()
        {
            List<int> idsDasGranjasPermitidas = ListaIdsDasGranjasPermitidas();
            var centrosDeCustos = from centroDeCustoEmGranja in Db.GetTable<CentroDeCustoEmGranja>()
                                  join centroDeCusto in Db.GetTable<CentroDeCusto>()
                                  on new { centroDeCustoEmGranja.IdCentroDeCusto, Ativo = true}
                                  equals new { IdCentroDeCusto = centroDeCusto.Id, Ativo =centroDeCusto.Ativo }
                                  where idsDasGranjasPermitidas.Contains(centroDeCustoEmGranja.IdGranja)
                                  select new CentroDeCustoDTO
                                  {
                                      Id = centroDeCusto.Id,
                                      IdUnidade = centroDeCusto.IdUnidade,
                                      Nome = centroDeCusto.Nome,
                                      NomeDaUnidade = Db.GetTable<UnidadeDeNegocio>().Where(u => u.Id == centroDeCusto.IdUnidade).Select(u => u.Nome).FirstOrDefault()
                                  };
            return centrosDeCustos.Distinct().OrderBy(c => c.Nome).ToList();
        }
    }
}
