/*
 * Serves profile permissions over interface elements from a cache that is built once per database
 * name and kept in step with the database on save. The private cache property fills the cache
 * lazily from listaPermissoes, so the first read of any public method runs the query. The read
 * methods look permissions up by profile and then by interface element. SalvaPermissoes queues
 * deletes and inserts, submits them in one SubmitChanges call, and only then copies generated keys
 * and timestamps back and updates the cache. Known constraint violations are turned into readable
 * messages.
 */
namespace BusinessObjects.repository
{
    using Domain.entity;
    using Domain.interfaces;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using System.Data.SqlClient;
    using Domain.type;
    using Domain.adapter;
    using Domain.bo;
    using BusinessObjects.cache;

    public class PermissaoPorFuncionalidadeRepository : RepositoryBase, IPermissaoPorFuncionalidadeRepository
    {
        /// <summary>
        /// Looks up the shared cache by the connection's database name, so repositories on the same
        /// database see the same data. A null slot means nothing has been loaded yet, and this read
        /// fills it.
        /// </summary>
        private PermissaoPorFuncionalidadeCache cache
        {
            get
            {
                var cache = CacheProvider.RecuperaCache(Db.Connection.Database);
                if (cache.PermissoesPorFuncionalidade == null)
                {
                    cache.PermissoesPorFuncionalidade = new PermissaoPorFuncionalidadeCache(this.listaPermissoes());
                }

                return cache.PermissoesPorFuncionalidade;
            }
        }

        public List<PermissaoPorFuncionalidadeBO> ListaPermissoes()
        {
            return this.cache.Permissoes;
        }


        /// <summary>
        /// Returns an empty list, not null, when the profile has no loaded permissions.
        /// </summary>
        public List<PermissaoPorFuncionalidadeBO> ListaPermissoes(int idPerfil)
        {
            if (!this.cache.PermissoesPorPerfil.ContainsKey(idPerfil))
            {
                return new List<PermissaoPorFuncionalidadeBO>();
            }

            return this.cache.PermissoesPorPerfil[idPerfil].Values.ToList();
        }

        /// <summary>
        /// Takes two dictionary lookups, first by profile and then by interface element. It returns
        /// null when either key is missing.
        /// </summary>
        public PermissaoPorFuncionalidadeBO ConsultaPermissao(int idPerfil, int idElementoDeInterface)
        {
            if (!this.cache.PermissoesPorPerfil.ContainsKey(idPerfil))
            {
                return null;
            }

            var permissoesPorIdPerfil = this.cache.PermissoesPorPerfil[idPerfil];

            if (!permissoesPorIdPerfil.ContainsKey(idElementoDeInterface))
            {
                return null;
            }

            return permissoesPorIdPerfil[idElementoDeInterface];
        }

        public void SalvaPermissoes(List<PermissaoPorFuncionalidadeBO> permissoes)
        {
            try
            {
                // Loads the whole permissions table keyed by Id, so deletes can attach to entities
                // tracked by this context.
                var permissoesEntityPorId = (from p in this.Db.GetTable<PermissaoPorFuncionalidade>() select p).ToDictionary(p => p.Id);
                
                foreach (var permissao in permissoes)
                {
                    // A deleted entry whose Id is not in the table queues no delete, but it is
                    // still removed from the cache below. Entries with a nonzero Id that are not
                    // Deleted queue nothing.
                    if (permissao.State == State.Deleted)
                    {
                        if (permissoesEntityPorId.ContainsKey(permissao.Id))
                        {
                            permissao.PermissaoEntity = permissoesEntityPorId[permissao.Id];
                            this.Db.GetTable<PermissaoPorFuncionalidade>().DeleteOnSubmit(permissao.PermissaoEntity);
                        }
                    }
                    else if (permissao.Id == 0)
                    {
                        permissao.PermissaoEntity = new PermissaoPorFuncionalidade();
                        new PermissaoPorFuncionalidadeAdapter().Adapta(permissao, permissao.PermissaoEntity);
                        this.Db.GetTable<PermissaoPorFuncionalidade>().InsertOnSubmit(permissao.PermissaoEntity);
                        // The cache is updated only after SubmitChanges succeeds.
                    }
                }

                this.Db.SubmitChanges();

                // Runs only after SubmitChanges succeeds. PermissaoEntity marks the entries that
                // were queued, and it now holds the database-generated Id and TimeStamp. Clearing
                // it detaches the entity from the business object.
                foreach (var permissao in permissoes)
                {
                    if (permissao.PermissaoEntity != null)
                    {
                        permissao.Id = permissao.PermissaoEntity.Id;
                        permissao.TimeStamp = permissao.PermissaoEntity.TimeStamp;
                        permissao.PermissaoEntity = null;

                        if (permissao.State != State.Deleted)
                        {
                            this.cache.Atualiza(permissao);
                        }
                    }

                    if (permissao.State == State.Deleted)
                    {
                        this.cache.Exclui(permissao.IdPerfil, permissao.IdElementoDeInterface);
                    }
                }
            }
            catch(Exception ex)
            {
                // Matches constraint names inside the database message and swaps in a readable
                // error. The first match wins, and any other error is rethrown unchanged by the
                // bare throw, which keeps its stack trace.
                if (ex.Message.ToUpper().Contains("PERMISSAOPORFUNCIONALIDADE_UK01"))
                {
                    throw new Exception("Permissão já cadastrada!");    
                }

                if (ex.Message.ToUpper().Contains("PERMISSAOPORFUNCIONALIDADE_FK01"))
                {
                    throw new Exception("Perfil inexistente!");
                }

                if (ex.Message.ToUpper().Contains("PERMISSAOPORFUNCIONALIDADE_FK02"))
                {
                    throw new Exception("Funcionalidade inexistente!");
                }

                throw;
            }
        }
        
        /// <summary>
        /// Fills the cache. The join on the anonymous pair with Disponivel = true keeps only
        /// permissions whose interface element is available, so permissions for unavailable
        /// elements are never cached. Each item is marked Detached.
        /// </summary>
        private List<PermissaoPorFuncionalidadeBO> listaPermissoes()
        {
            var permissoesQuery = this.Db.GetTable<PermissaoPorFuncionalidade>();
            var elementosDeInterfaceQuery = this.Db.GetTable<ElementoDeInterface>();

            var query =
                from permissao in permissoesQuery
                join elemento in elementosDeInterfaceQuery
                    on new { IdElementoDeInterface = permissao.IdElementoDeInterface, Disponivel = true }
                    equals new { IdElementoDeInterface = elemento.Id, Disponivel = elemento.Disponivel }
                select new PermissaoPorFuncionalidadeBO()
                {
                    Id = permissao.Id,
                    TimeStamp = permissao.TimeStamp,
                    IdElementoDeInterface = permissao.IdElementoDeInterface,
                    IdPerfil = permissao.IdPerfil,
                    State = State.Detached
                };

            return query.ToList();
        }
    }
}
