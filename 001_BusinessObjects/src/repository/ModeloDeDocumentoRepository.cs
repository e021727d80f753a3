/*
 * Serves document templates from a per-database in-memory cache and writes changes through LINQ to
 * SQL. Reads never query the table directly. The first access to the cache loads every template
 * row through the QueryModelos projection and keeps the list in the context that CacheProvider
 * returns for the current database name. After each successful SubmitChanges, saves and deletions
 * pass the changed template or its id to the cache, so the cache follows the table only for
 * changes made through this repository.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;

using BusinessObjects.cache;

namespace BusinessObjects.repository
{
    public class ModeloDeDocumentoRepository : RepositoryBase
    {
        /// <summary>
        /// Built lazily: the full table is read only when the shared context has no template cache
        /// yet, so later calls from any repository on the same database reuse the same list.
        /// </summary>
        private ModeloDeDocumentoCache cache
        {
            get
            {
                var ctx = CacheProvider.RecuperaCache(Db.Connection.Database);
                if (ctx.ModelosDeDocumentos == null)
                    ctx.ModelosDeDocumentos = new ModeloDeDocumentoCache(QueryModelos.ToList());

                return ctx.ModelosDeDocumentos;
            }
        }

        /// <summary>
        /// Projects entity rows into domain objects; nothing is executed until the caller
        /// enumerates, as ToList in the cache property does.
        /// </summary>
        private IQueryable<ModeloDeDocumento> QueryModelos
        {
            get
            {
                var queryBase = Db.GetTable<ModeloDeDocumentoEntity>();
                var query = from modelo in queryBase
                            select new ModeloDeDocumento()
                            {
                                Id = modelo.Id,
                                TipoDeDocumento = modelo.TipoDeDocumento,
                                Nome = modelo.Nome,
                                Texto = modelo.Texto,
                                TimeStamp = modelo.TimeStamp
                            };
                return query;
            }
        }

        public List<ModeloDeDocumento> ListaModelos()
        {
            return cache.Modelos;
        }

        public ModeloDeDocumento ConsultaModelo(int idModelo)
        {
            // Checking the key first makes an unknown id return null instead of throwing
            // KeyNotFoundException.
            if (!cache.ModelosPorId.ContainsKey(idModelo))
                return null;

            return cache.ModelosPorId[idModelo];
        }

        public ModeloDeDocumento ConsultaModelo(string tipoDeDocumento, string nome)
        {
            // Scans the cached list in order and returns the first match on both type and name, or
            // null if none matches.
            return cache.Modelos.Where(m => m.TipoDeDocumento == tipoDeDocumento && m.Nome == nome).FirstOrDefault();
        }

        public void SalvaModelo(ModeloDeDocumento modelo)
        {
            try
            {
                ModeloDeDocumentoEntity entity;
                // Id 0 marks a new template. Any other id must already exist in the table, or an
                // exception naming that id is thrown.
                if (modelo.Id == 0)
                {
                    entity = new ModeloDeDocumentoEntity();
                    new ModeloDeDocumentoAdapter().Adapta(modelo, entity);
                    Db.GetTable<ModeloDeDocumentoEntity>().InsertOnSubmit(entity);
                }
                else
                {
                    entity = Db.GetTable<ModeloDeDocumentoEntity>().Where(m => m.Id == modelo.Id).FirstOrDefault();
                    if (entity == null)
                        throw new Exception(string.Format("Modelo {0} não encontrado!", modelo.Id));

                    new ModeloDeDocumentoAdapter().Adapta(modelo, entity);
                }

                Db.SubmitChanges();

                // The database-generated Id and TimeStamp are read only after SubmitChanges, so
                // the caller's object and the cache get the stored values.
                modelo.Id = entity.Id;
                modelo.TimeStamp = entity.TimeStamp;

                cache.Atualiza(modelo);
            }
            catch (Exception e)
            {
                // Only a failure whose message contains the unique-key constraint name, compared
                // case-insensitively, becomes a friendly duplicate message. Every other exception,
                // including the not-found one above, is rethrown unchanged.
                if (e.Message.ToUpper().Contains("MODELODEDOCUMENTO_UK01"))
                    throw new Exception("Modelo já existe!");
                else
                    throw;
            }
        }

        public void ExcluiModelo(int idModelo)
        {
            ModeloDeDocumentoEntity entity = Db.GetTable<ModeloDeDocumentoEntity>().Where(m => m.Id == idModelo).FirstOrDefault();
            if (entity == null)
                throw new Exception(string.Format("Modelo {0} não encontrado!", idModelo));

            Db.GetTable<ModeloDeDocumentoEntity>().DeleteOnSubmit(entity);
            Db.SubmitChanges();

            // The cache entry is removed only after the delete is committed, so a failed delete
            // leaves the cache as it was.
            cache.Exclui(idModelo);
        }
    }
}
