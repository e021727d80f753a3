/*
 * Reads, saves and deletes units of measure, keeping a per-database cache in step with the table.
 * The Cache property builds the cache on first access from listaUnidades, and every read method
 * answers from that cache. SalvaUnidade and ExcluiUnidade write to the database first and change
 * the cache only after SubmitChanges returns. They turn constraint-violation messages into
 * user-facing ones.
 */
using System;
using System.Collections.Generic;
using Domain.interfaces;
using Domain.bo;
using System.Linq;
using System.Data.Linq;
using Domain.entity;

namespace BusinessObjects.repository {
    public class UnidadeDeMedidaRepository : RepositoryBase, Domain.interfaces.IUnidadeDeMedidaRepository {              
        public BusinessObjects.cache.UnidadeDeMedidaCache Cache {
            get {
                var cache = BusinessObjects.cache.CacheProvider.RecuperaCache(Db.Connection.Database);
                // The null-coalescing assignment builds and stores the unit cache only when the
                // current database has none yet.
                return cache.UnidadesDeMedida ?? (cache.UnidadesDeMedida = new BusinessObjects.cache.UnidadeDeMedidaCache(listaUnidades()));            
            }
        }

        public List<UnidadeDeMedidaBO> ListaUnidades() {
            var unidades = from unidade in Cache.Unidades
                           orderby unidade.Abreviatura
                           select unidade;

            // A new sorted list is built on each call.
            return unidades.ToList();
        }

        public List<UnidadeDeMedidaBO> ListaUnidades(List<int> ids) {
            // Results follow the cache's order, not the order of ids; a repeated id does not
            // repeat a unit.
            var unidades = from unidade in Cache.Unidades
                           where ids.Contains(unidade.Id)
                           select unidade;

            return unidades.ToList();
        }

        public UnidadeDeMedidaBO ConsultaUnidade(int idUnidade) {
            if (!Cache.UnidadesPorId.ContainsKey(idUnidade))
                return null;

            return Cache.UnidadesPorId[idUnidade];
        }
        
        public void SalvaUnidade(UnidadeDeMedidaBO unidade) {
            try {
                // An Id of 0 marks a unit that has not been saved yet; any other value is treated
                // as an existing row.
                if (unidade.Id == 0) {
                    var novaUnidade = new UnidadeDeMedida();
                    new Domain.adapter.UnidadeDeMedidaAdapter().Adapta(unidade, novaUnidade);
                    Db.GetTable<UnidadeDeMedida>().InsertOnSubmit(novaUnidade);
                    Db.SubmitChanges();
                    // The database-generated Id and TimeStamp are copied back into the caller's
                    // object before it goes into the cache, so the cache matches the stored row.
                    unidade.Id = novaUnidade.Id;
                    unidade.TimeStamp = novaUnidade.TimeStamp;
                    Cache.Atualiza(unidade);
                } else {
                    var unidadeExistente = (from u in Db.GetTable<UnidadeDeMedida>()
                                            where u.Id == unidade.Id
                                            select u).FirstOrDefault();

                    // The unit is reloaded from the database rather than taken from the cache, so
                    // a row deleted elsewhere is reported as not found.
                    if (unidadeExistente == null)
                        throw new Exception(string.Format("Unidade {0} não encontrada!", unidade.Id));

                    new Domain.adapter.UnidadeDeMedidaAdapter().Adapta(unidade, unidadeExistente);
                    Db.SubmitChanges();
                    unidade.TimeStamp = unidadeExistente.TimeStamp;
                    Cache.Atualiza(unidade);
                }
            } catch (Exception exc) {
                // The checks use ToUpper, so the constraint suffixes match in any case. _UK01 is
                // reported as a duplicate unit and _FK01 as a missing basic unit. Any other error,
                // including not found, is rethrown unchanged.
                if (exc.Message.ToUpper().Contains("_UK01"))
                    throw new Exception("Unidade já existe!");
                else if (exc.Message.ToUpper().Contains("_FK01"))
                    throw new Exception("Unidade básica não encontrada!");

                throw;
            }
        }
        
        public void ExcluiUnidade(int idUnidade) {
            try {
                var unidade = (from u in Db.GetTable<UnidadeDeMedida>()
                               where u.Id == idUnidade
                               select u).FirstOrDefault();

                if (unidade == null)
                    throw new Exception(string.Format("Unidade {0} não encontrada!", idUnidade));

                Db.GetTable<UnidadeDeMedida>().DeleteOnSubmit(unidade);
                Db.SubmitChanges();
                // The cache entry is removed only after the delete has been submitted. A failed
                // delete leaves the cache as it was.
                Cache.Exclui(idUnidade);
            } catch (Exception exc) {
                // Any message containing _FK is taken to mean that other records still reference
                // this unit.
                if (exc.Message.ToUpper().Contains("_FK"))
                    throw new Exception("Há outros cadastros que dependem dessa unidade. Exclusão não permitida!");
                throw;
            }
        }

        private List<UnidadeDeMedidaBO> listaUnidades() {           
           // Units with no IdUnidadeBasica are the basic units; the others convert to one of them.
           var bases = from unidade in Db.GetTable<UnidadeDeMedida>()
                        where unidade.IdUnidadeBasica == null
                        select new UnidadeDeMedidaBO {
                            Id = unidade.Id,
                            Abreviatura = unidade.Abreviatura,
                            FatorDeConversaoParaKg = unidade.FatorDeConversaoParaKg,
                            IdUnidadeBasica = unidade.IdUnidadeBasica,
                            Multiplo = unidade.Multiplo,
                            TimeStamp = unidade.TimeStamp
                        };

            var unidadesBasicas = bases.ToList();
            // ToList and ToDictionary each run the query separately. The dictionary therefore
            // holds different object instances from those in unidadesBasicas, and UnidadeBasica
            // points to the dictionary's instance.
            var dctBasicas = bases.ToDictionary(u => u.Id);

            var conversoras = from unidade in Db.GetTable<UnidadeDeMedida>()
                              where unidade.IdUnidadeBasica != null
                              select new UnidadeDeMedidaBO {
                                  Id = unidade.Id,
                                  Abreviatura = unidade.Abreviatura,
                                  FatorDeConversaoParaKg = unidade.FatorDeConversaoParaKg,
                                  IdUnidadeBasica = unidade.IdUnidadeBasica,
                                  Multiplo = unidade.Multiplo,
                                  TimeStamp = unidade.TimeStamp
                              };
            var unidadesConversoras = conversoras.ToList();
            foreach (var unidade in unidadesConversoras) {
                // Example: if g has IdUnidadeBasica 1 and unit 1 is the basic kg, then g gets kg
                // as its UnidadeBasica. If the referenced id is not a basic unit, UnidadeBasica
                // stays null.
                if (dctBasicas.ContainsKey(unidade.IdUnidadeBasica.Value))
                    unidade.UnidadeBasica = dctBasicas[unidade.IdUnidadeBasica.Value];
            }
            // Basic units come first, followed by the converting units.
            return unidadesBasicas.Union(unidadesConversoras).ToList();            
        }
    }
}
