/*
 * Manages client/supplier categories, serving reads from a per-database cache and writing changes
 * to the database through LINQ to SQL. Reads go through the Cache property. On first access it
 * loads every row via listaCategorias and montaGrupos and stores the result in the cache context
 * for the current database. Saves and deletes submit to the database first and only then update or
 * remove the cached entry, so a submit that throws leaves the cache as it was. Database constraint
 * errors are turned into readable messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.adapter;
using Domain.bo;
using System.Data.Linq.SqlClient;
using BusinessObjects.cache;

namespace BusinessObjects.repository
{
    public class CategoriaDeClienteFornecedorRepository : RepositoryBase
    {
        public CategoriaDeClienteFornecedorCache Cache
        {
            get
            {
                // The cache context is looked up by the connection's database name, so each
                // database keeps its own category set.
                var cacheContext = CacheProvider.RecuperaCache(Db.Connection.Database);

                if (cacheContext.CategoriasDeClientesFornecedores == null)
                {
                    // Lazy load: the first read after the slot is empty pulls the whole table, and
                    // later reads use the cached copy without querying the database.
                    cacheContext.CategoriasDeClientesFornecedores = new CategoriaDeClienteFornecedorCache(listaCategorias());
                }
                return cacheContext.CategoriasDeClientesFornecedores;
            }
        }

        public List<CategoriaDeClienteFornecedorBO> ListaCategorias()
        {
            var lista = Cache.Categorias.OrderBy(categoria => categoria.Nome);

            return lista.ToList();
        }

        public List<CategoriaDeClienteFornecedorBO> ListaCategorias(List<int> ids)
        {
            // The result follows the order of Cache.Categorias, not the order of ids, and ids with
            // no matching category are skipped.
            var lista = from categoria in Cache.Categorias
                        where ids.Contains(categoria.Id)
                        select categoria;

            return lista.ToList();
        }

        public CategoriaDeClienteFornecedorBO ConsultaCategoria(int idCategoria)
        {
            // An unknown id returns null instead of throwing, so callers must check the result.
            if (!Cache.CategoriasPorId.ContainsKey(idCategoria))
            {
                return null;
            }
            return Cache.CategoriasPorId[idCategoria];
        }

        public void SalvaCategoria(CategoriaDeClienteFornecedorBO categoria)
        {
            try
            {
                // An Id of 0 marks a category that has not been stored yet, so it is inserted; any
                // other Id is updated.
                if (categoria.Id == 0)
                {
                    var categoriaEntity = new CategoriaDeClienteFornecedorEntity();
                    new CategoriaDeClienteFornecedorAdapter().Adapta(categoria, categoriaEntity);
                    Db.GetTable<CategoriaDeClienteFornecedorEntity>().InsertOnSubmit(categoriaEntity);
                    Db.SubmitChanges();
                    // Id and TimeStamp are generated by the database during SubmitChanges. They
                    // are copied back so the business object matches the stored row before it
                    // enters the cache.
                    categoria.Id = categoriaEntity.Id;
                    categoria.TimeStamp = categoriaEntity.TimeStamp;
                    
                    Cache.Atualiza(categoria);
                }
                else
                {
                    // The row to update is read from the database, not from the cache, and a
                    // missing row throws.
                    var categoriaEntity = Db.GetTable<CategoriaDeClienteFornecedorEntity>().FirstOrDefault(c => c.Id == categoria.Id);

                    if (categoriaEntity == null)
                    {
                        throw new Exception(string.Format("Categoria {0} não encontrada!", categoria.Id));
                    }

                    new CategoriaDeClienteFornecedorAdapter().Adapta(categoria, categoriaEntity);
                    Db.SubmitChanges();
                    // Each update produces a new TimeStamp, so it is copied back to keep the
                    // cached object in step with the row.
                    categoria.TimeStamp = categoriaEntity.TimeStamp;
                    Cache.Atualiza(categoria);
                }                
            }
            catch (Exception ex)
            {
                // A unique-key violation whose message contains _UK01 is reported as a duplicate
                // name. Any other error is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("_UK01"))
                {
                    throw new Exception("Nome da categoria já existe!");
                }
                throw;
            }
        }

        public void ExcluiCategoria(int idCategoria)
        {
            try
            {
                var categoriaEntity = Db.GetTable<CategoriaDeClienteFornecedorEntity>().FirstOrDefault(c => c.Id == idCategoria);

                if (categoriaEntity == null)
                {
                    throw new Exception(string.Format("Categoria {0} não encontrada!", idCategoria));
                }

                Db.GetTable<CategoriaDeClienteFornecedorEntity>().DeleteOnSubmit(categoriaEntity);

                Db.SubmitChanges();
                
                // The cached entry is removed only after the delete succeeds.
                Cache.Exclui(idCategoria);
            }
            catch (Exception ex)
            {
                // A foreign-key violation means clients or suppliers still reference the category,
                // so the delete is refused with an explanatory message.
                if (ex.Message.ToUpper().Contains("CLIENTEFORNECEDORCATEGORIA_FK02"))
                {
                    throw new Exception("Exclusão não permitida. Categoria referenciada no cadastro de um ou mais clientes/fornecedores!");
                }
                throw;
            }
        }

        private List<CategoriaDeClienteFornecedorBO> listaCategorias()
        {
            var queryBase = from categoria in Db.GetTable<CategoriaDeClienteFornecedorEntity>()
                            select categoria;

            return montaGrupos(queryBase);
        }

        private List<CategoriaDeClienteFornecedorBO> montaGrupos(IQueryable<CategoriaDeClienteFornecedorEntity> queryBase)
        {
            // The projection is part of the query, so only these four columns are mapped into
            // business objects when ToList runs.
            var lista = from grupo in queryBase
                        select new CategoriaDeClienteFornecedorBO
                        {
                            Id = grupo.Id,
                            Ativa = grupo.Ativa,
                            Nome = grupo.Nome,
                            TimeStamp = grupo.TimeStamp
                        };

            return lista.ToList();
        }
    }
}
