/*
 * Serves the available interface elements from a cache kept per database, so the table is read
 * only once per database. The private cache property gets the cache set for the current
 * connection's database name and fills it on first use. To fill it, lista loads only rows flagged
 * Disponivel and montaElementos copies them into business objects. ListaElementos and
 * ConsultaElemento then read only from that cache.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using System.Data.Linq;
using BusinessObjects.cache;

namespace BusinessObjects.repository {
    public class ElementoDeInterfaceRepository : RepositoryBase {
        private BusinessObjects.cache.ElementoDeInterfaceCache cache {
            get {
                // The cache set is looked up by the connection's database name, so repositories on
                // different databases do not share elements.
                var cache = CacheProvider.RecuperaCache(Db.Connection.Database);
                // The element cache is built lazily on first access and reused after that.
                if (cache.ElementosDeInterface == null) {
                    cache.ElementosDeInterface = new ElementoDeInterfaceCache(lista());
                }

                return cache.ElementosDeInterface;
            }

        }

        public List<ElementoDeInterfaceBO> ListaElementos() {
            return cache.Elementos;
        }

        public ElementoDeInterfaceBO ConsultaElemento(int idElemento) {
            // An id that is missing from the cache gives null, not an exception; this includes
            // elements not flagged Disponivel, since those were never loaded.
            if (!cache.ElementosPorId.ContainsKey(idElemento))
                return null;

            return cache.ElementosPorId[idElemento];
        }

        private List<ElementoDeInterfaceBO> lista() {
            var query = from elemento in Db.GetTable<ElementoDeInterface>()
                        where elemento.Disponivel
                        select elemento;

            return montaElementos(query);
        }

        private List<ElementoDeInterfaceBO> montaElementos(IQueryable<ElementoDeInterface> queryBase) {
            var query = from elemento in queryBase
                        select new ElementoDeInterfaceBO {
                            Disponivel = elemento.Disponivel,
                            Id = elemento.Id,
                            IdElementoPai = elemento.IdElementoPai,
                            Nome = elemento.Nome,
                            TimeStamp = elemento.TimeStamp
                        };

            // ToList runs the query against the database immediately, so the cache holds
            // materialized objects.
            return query.ToList();
        }
    }
}
