/*
 * Serves business units from an in-memory cache kept per database and writes changes through LINQ
 * to SQL. All reads go to the cache, which is built on first use by a self-join that attaches each
 * unit's parent name. Save and delete submit to the database first and touch the cache only after
 * the submit succeeds, so a failed submit leaves the cache as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Linq;

using BusinessObjects;
using Domain.entity;
using Domain.bo;

using Domain.adapter;
using Domain.interfaces;
using BusinessObjects.cache;

namespace BusinessObjects.repository
{
    public class UnidadeDeNegocioRepository : RepositoryBase, IUnidadeDeNegocioRepository
    {
        private UnidadeDeNegocioCache cache
        {
            // Each access looks up the cache context by the current database name and builds the
            // unit cache only when that context has none yet.
            get
            {
                CacheContext cacheContext = CacheProvider.RecuperaCache(Db.Connection.Database);
                if (cacheContext.UnidadesDeNegocio == null)
                    cacheContext.UnidadesDeNegocio = criaCache();

                return cacheContext.UnidadesDeNegocio;
            }
        }

        public List<UnidadeDeNegocioBO> ListaUnidades()
        {
            var unidades = cache.Unidades.OrderBy(unidade => unidade.Nome);
            return unidades.ToList();
        }

        public List<UnidadeDeNegocioBO> ListaUnidades(List<int> ids)
        {
            // Results keep the cache's order, not the order of ids, and ids with no matching unit
            // are skipped.
            var unidades = cache.Unidades.Where(unidade => ids.Contains(unidade.Id));
            return unidades.ToList();
        }

        public List<UnidadeDeNegocioBO> ListaUnidadesMae()
        {
            // Top-level units are those with no parent id.
            var unidades = cache.Unidades.Where(unidade => !unidade.IdUnidadeMae.HasValue).OrderBy(unidade => unidade.Nome);
            return unidades.ToList();
        }

        public UnidadeDeNegocioBO ConsultaUnidade(int idUnidade)
        {
            // An unknown id gives null instead of an exception.
            if (!cache.UnidadesPorId.ContainsKey(idUnidade))
                return null;

            return cache.UnidadesPorId[idUnidade];
        }

        public void SalvaUnidade(UnidadeDeNegocioBO unidade)
        {
            // The name check ignores case and surrounding spaces and runs against the cache, so "
            // vendas" clashes with "VENDAS". The unit itself is excluded so it can be saved again
            // under its own name.
            var unidadesCadastradas = cache.Unidades.Where(u => u.Nome.Trim().ToUpper() == unidade.Nome.Trim().ToUpper() && u.Id != unidade.Id);
            if (unidadesCadastradas.Any())
                throw new Exception("Unidade já cadastrada!");

            if (unidade.Id == 0)
            {
                var unidadeEntity = new UnidadeDeNegocio();
                new UnidadeDeNegocioAdapter().Adapta(unidade, unidadeEntity);
                
                Db.GetTable<UnidadeDeNegocio>().InsertOnSubmit(unidadeEntity);
                Db.SubmitChanges();

                // Id and TimeStamp are copied back from the entity after the submit, so the cached
                // unit carries the values the entity holds after the database write.
                unidade.Id = unidadeEntity.Id;
                unidade.TimeStamp = unidadeEntity.TimeStamp;

                cache.Atualiza(unidade);
            }
            else
            {
                var unidadeEntity = Db.GetTable<UnidadeDeNegocio>().Cast<UnidadeDeNegocio>().FirstOrDefault(u => u.Id == unidade.Id);
                if (unidadeEntity == null)
                    throw new Exception(string.Format("Unidade {0} não encontrada!", unidade.Id));

                new UnidadeDeNegocioAdapter().Adapta(unidade, unidadeEntity);
                Db.SubmitChanges();

                unidade.TimeStamp = unidadeEntity.TimeStamp;
                cache.Atualiza(unidade);
            }
            
        }

        public void ExcluiUnidade(int idUnidade)
        {
            try
            {
                var unidadeEntity = Db.GetTable<UnidadeDeNegocio>().Cast<UnidadeDeNegocio>().FirstOrDefault(u => u.Id == idUnidade);
                if (unidadeEntity == null)
                    throw new Exception(string.Format("Unidade {0} não encontrada!", idUnidade));

                Db.GetTable<UnidadeDeNegocio>().DeleteOnSubmit(unidadeEntity);
                Db.SubmitChanges();

                cache.Exclui(idUnidade);
            }
            catch (Exception ex)
            {
                // Any failure whose message contains "_FK", in any letter case, is replaced by a
                // user-facing message. Other errors, including the not-found one above, are
                // rethrown unchanged.
                if (ex.Message.ToUpper().Contains("_FK"))
                    throw new Exception("Há outros cadastros que dependem dessa unidade. Exclusão não permitida!");
                
                throw;
            }
        }

        private UnidadeDeNegocioCache criaCache()
        {
            // A left self-join on the parent id keeps units with no parent and gives them an empty
            // NomeDaUnidadeMae. Caption repeats Nome.
            var unidades = (from unidade in Db.GetTable<UnidadeDeNegocio>()
                            join unidadeMae in Db.GetTable<UnidadeDeNegocio>() on unidade.IdUnidadeMae equals (int?)unidadeMae.Id into unidadesMae
                            from unidadeMae in unidadesMae.DefaultIfEmpty()
                            select new UnidadeDeNegocioBO
                            {
                                Id = unidade.Id,
                                Caption = unidade.Nome,
                                IdUnidadeMae = unidade.IdUnidadeMae,
                                Nome = unidade.Nome,
                                NomeDaUnidadeMae = (unidadeMae == null) ? string.Empty : unidadeMae.Nome,
                                TimeStamp = unidade.TimeStamp
                            });

            return new UnidadeDeNegocioCache(unidades.ToList());
        }
    }
}
