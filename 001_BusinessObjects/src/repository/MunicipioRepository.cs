/*
 * Serves municipalities, each with its state's name and abbreviation, from a cache that is built
 * once per database name. The private cache property asks CacheProvider for the context of the
 * current connection's database and, on first use, fills it by joining the Municipio and
 * UnidadeDaFederacao tables. Both public methods read only that cached data, so they do not query
 * the database after the first build.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using System.Data.SqlClient;
using System.Data.Linq;
using BusinessObjects.cache;

namespace BusinessObjects.repository
{
    public class MunicipioRepository : RepositoryBase
    {
        /// <summary>
        /// Every access goes through CacheProvider keyed by Db.Connection.Database, so repositories
        /// on the same database share one MunicipioCache.
        /// </summary>
        private MunicipioCache cache
        {
            get
            {
                CacheContext context = CacheProvider.RecuperaCache(Db.Connection.Database);

                // A null Municipios means nothing has been loaded yet for this database, so the
                // first caller pays for the join.
                if (context.Municipios == null)
                {
                    context.Municipios = montaCache();
                }
                return context.Municipios;
            }
        }

        public List<MunicipioBO> ListaMunicipios()
        {
            return this.cache.Municipios;
        }

        public MunicipioBO ConsultaMunicipio(int idMunicipio)
        {
            // Checks the key first, so an unknown id returns null instead of throwing
            // KeyNotFoundException.
            if (!this.cache.MunicipiosPorId.ContainsKey(idMunicipio))
            {
                return null;
            }

            return this.cache.MunicipiosPorId[idMunicipio];
        }

        private MunicipioCache montaCache()
        {
            Table<Municipio> tMunicipios = Db.GetTable<Municipio>();
            Table<UnidadeDaFederacao> tUfs = Db.GetTable<UnidadeDaFederacao>();

            // This is an inner join, so a municipality whose IdEstado matches no UF row does not
            // appear in the cache.
            var municipios = tMunicipios.Join(tUfs,
                municipio => municipio.IdEstado,
                estado => estado.Id,
                (municipio, estado)
                => new MunicipioBO
                {
                    CodigoIBGE = municipio.CodigoIBGE,
                    Id = municipio.Id,
                    IdEstado = municipio.IdEstado,
                    Nome = municipio.Nome,
                    NomeDoEstado = estado.Nome,
                    SiglaDoEstado = estado.Sigla,
                    TimeStamp = municipio.TimeStamp
                });

            // ToList runs the joined query once, so the cache holds materialized MunicipioBO
            // objects rather than a live query.
            return new MunicipioCache(municipios.ToList());
        }
    }
}
