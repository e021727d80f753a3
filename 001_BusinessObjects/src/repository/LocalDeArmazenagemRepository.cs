/*
 * Reads and writes storage locations and their per-user permissions, serving reads from a
 * per-database cache and writing through the LINQ data context Db. The cache is built lazily on
 * first access by loading every location and grouping every permission row by location. Saves and
 * deletes change the database first and then the cached entry. Permission-aware listings filter
 * locations against the current user Db.IdUsuario and the companies returned by EmpresaRepository.
 * Foreign-key errors are recognised by constraint names in the exception message and rethrown as
 * Portuguese user-facing messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.interfaces;
using Domain.entity;
using Domain.adapter;
using BusinessObjects.cache;
using Domain;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.repository
{
    public class LocalDeArmazenagemRepository : RepositoryBase, ILocalDeArmazenagemRepository
    {
        /// <summary>
        /// The cache is looked up by Db.Connection.Database, so each database has its own. It is
        /// built by montaCache only while the context's entry is null, and is then kept in that
        /// context for later calls.
        /// </summary>
        private LocalDeArmazenagemCache cache
        {
            get
            {
                CacheContext context = CacheProvider.RecuperaCache(Db.Connection.Database);
                if (context.LocaisDeArmazenagem == null)
                {
                    context.LocaisDeArmazenagem = montaCache();
                }
                return context.LocaisDeArmazenagem;
            }
        }

        public List<LocalDeArmazenagemBO> ListaLocais()
        {
            IEnumerable<LocalDeArmazenagemBO> query = from local in cache.Locais
                                                      select local;
            return query.ToList();
        }

        /// <summary>
        /// A location passes when its authorised-user list is null, or when the list contains the
        /// current user. A non-null empty list hides it from everyone. The join also drops
        /// locations whose IdEmpresa is not among ListaEmpresas. Example: a list of [3, 7] returns
        /// the location for user 7 but not for user 5.
        /// </summary>
        public List<LocalDeArmazenagemBO> ListaLocaisPermitidos()
        {
            IEnumerable<LocalDeArmazenagemBO> query = from local in cache.Locais
                                                      join empresa in new EmpresaRepository().ListaEmpresas() on local.IdEmpresa equals empresa.Id
                                                      where local.IdsUsuariosAutorizados == null || local.IdsUsuariosAutorizados.Contains(Db.IdUsuario)
                                                      select local;
            return query.ToList();
        }

        public List<int> ListaIdsDosLocaisPermitidos()
        {
            return (from l in ListaLocaisPermitidos()
                    select l.Id).ToList();
        }

        /// <summary>
        /// Queries the database rather than the cache. It keeps permitted locations joined to at
        /// least one Granja, and Distinct collapses the repeats a location with several farms would
        /// produce. The projected objects carry no IdsUsuariosAutorizados or VersaoDasPermissoes.
        /// </summary>
        public List<LocalDeArmazenagemBO> ListaLocaisRelacionadosAGranjas()
        {
            var idsDosLocaisPermitidos = ListaIdsDosLocaisPermitidos();

            var query = from localDeArmazenagem in Db.GetTable<LocalDeArmazenagem>()
                        join granja in Db.GetTable<Granja>()
                        on localDeArmazenagem.Id equals granja.IdLocalDeArmazenagem
                        where idsDosLocaisPermitidos.Contains(localDeArmazenagem.Id)

                        select new LocalDeArmazenagemBO
                        {
                            ArmazenaCombustivel = localDeArmazenagem.ArmazenaCombustivel,
                            ArmazenaGraos = localDeArmazenagem.ArmazenaGraos,
                            ArmazenaInsumos = localDeArmazenagem.ArmazenaInsumos,
                            CalculaCustosDeArmazenagem = localDeArmazenagem.CalculaCustosDeArmazenagem,
                            Id = localDeArmazenagem.Id,
                            IdEmpresa = localDeArmazenagem.IdEmpresa,
                            IdUnidadeDeNegocio = localDeArmazenagem.IdUnidadeDeNegocio,
                            InscricaoEstadual = localDeArmazenagem.InscricaoEstadual,
                            Nome = localDeArmazenagem.Nome,
                            TimeStamp = localDeArmazenagem.TimeStamp,
                        };
            return query.Distinct().ToList();
        }

        /// <summary>
        /// An unknown id yields null rather than an exception, so callers must check the result.
        /// </summary>
        public LocalDeArmazenagemBO ConsultaLocal(int idLocal)
        {
            if (cache.LocaisPorId.ContainsKey(idLocal))
            {
                return cache.LocaisPorId[idLocal];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The order matters. salvaLocal assigns the generated Id to a new location, which
        /// salvaPermissoes needs for its rows. The cache is updated only after both succeed, with
        /// the refreshed TimeStamp and VersaoDasPermissoes.
        /// </summary>
        public void SalvaLocal(LocalDeArmazenagemBO local)
        {
            salvaLocal(local);
            salvaPermissoes(local);
            cache.Atualiza(local);
        }

        /// <summary>
        /// The cache entry is removed only after SubmitChanges succeeds. A missing row throws a
        /// message without "_FK", so the catch block rethrows it unchanged.
        /// </summary>
        public void ExcluiLocal(int idLocal)
        {
            try
            {
                var l = (from l1 in Db.GetTable<LocalDeArmazenagem>()
                         where l1.Id == idLocal
                         select l1).FirstOrDefault();
                if (l == null)
                {
                    throw new Exception("Local de armazenagem não encontrado!");
                }

                Db.GetTable<LocalDeArmazenagem>().DeleteOnSubmit(l);
                Db.SubmitChanges();
                cache.Exclui(idLocal);
            }
            catch (Exception erro)
            {
                // The check is case-insensitive through ToUpper. It matches any constraint whose
                // name contains _FK, so a rejected delete reads as the location having movements.
                if (erro.Message.ToUpper().Contains("_FK"))
                {
                    throw new Exception("O local possui movimentação!");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the location objects without permission data. montaCache fills
        /// IdsUsuariosAutorizados and VersaoDasPermissoes afterwards.
        /// </summary>
        private List<LocalDeArmazenagemBO> montaLocais(IQueryable<LocalDeArmazenagem> queryBase)
        {
            var query = from local in queryBase
                        select new LocalDeArmazenagemBO
                        {
                            Id = local.Id,
                            TimeStamp = local.TimeStamp,
                            IdEmpresa = local.IdEmpresa,
                            IdUnidadeDeNegocio = local.IdUnidadeDeNegocio,
                            Nome = local.Nome,
                            ArmazenaCombustivel = local.ArmazenaCombustivel,
                            ArmazenaGraos = local.ArmazenaGraos,
                            ArmazenaInsumos = local.ArmazenaInsumos,
                            CalculaCustosDeArmazenagem = local.CalculaCustosDeArmazenagem,
                            InscricaoEstadual = local.InscricaoEstadual,
                        };
            return query.ToList();
        }

        private void salvaLocal(LocalDeArmazenagemBO local)
        {
            try
            {
                // An Id of 0 marks a new location. After the insert, the database-generated Id and
                // TimeStamp are copied back into the object used by the caller and the cache.
                if (local.Id == 0)
                {
                    LocalDeArmazenagem l = new LocalDeArmazenagem();
                    new LocalDeArmazenagemAdapter().Adapta(local, l);
                    Db.GetTable<LocalDeArmazenagem>().InsertOnSubmit(l);
                    Db.SubmitChanges();
                    local.Id = l.Id;
                    local.TimeStamp = l.TimeStamp;
                }
                else
                {
                    // An existing location must still be in the table. Otherwise the
                    // not-registered exception is thrown, and the catch block rethrows it
                    // unchanged.
                    LocalDeArmazenagem l = (from c in Db.GetTable<LocalDeArmazenagem>()
                                            where c.Id == local.Id
                                            select c).FirstOrDefault();
                    if (l == null)
                    {
                        throw new Exception("Local de armazenagem não cadastrado!");
                    }
                    new LocalDeArmazenagemAdapter().Adapta(local, l);
                    Db.SubmitChanges();
                    // TimeStamp is read after SubmitChanges so that the object holds the value the
                    // database now has.
                    local.TimeStamp = l.TimeStamp;
                }
            }
            catch (Exception erro)
            {
                // FK01 on the location table is mapped to a missing company; every other error
                // propagates as is.
                if (erro.Message.ToUpper().Contains("LOCALDEARMAZENAGEM_FK01"))
                {
                    throw new Exception("Empresa não cadastrada!");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Synchronises the permission rows with local.IdsUsuariosAutorizados. Rows matching a
        /// wanted user are kept and taken out of estadoAtual, unmatched users get new rows, and
        /// whatever remains in estadoAtual is deleted. All of it is sent in one SubmitChanges.
        /// Example: existing users {1, 2} and a list of [2, 3] keeps 2, inserts 3 and deletes 1.
        /// </summary>
        private void salvaPermissoes(LocalDeArmazenagemBO local)
        {
            try
            {
                // Keying by IdUsuario lets each wanted user be matched in constant time.
                // ToDictionary throws if two rows share a user for this location.
                var estadoAtual = (from e in Db.GetTable<PermissaoDeLocalDeArmazenagem>()
                                   where e.IdLocalDeArmazenagem == local.Id
                                   select e).ToDictionary(e => e.IdUsuario);
                var estadoDesejado = new List<PermissaoDeLocalDeArmazenagem>();

                foreach (int idUsuario in local.IdsUsuariosAutorizados)
                {
                    PermissaoDeLocalDeArmazenagem permissao;
                    if (estadoAtual.ContainsKey(idUsuario))
                    {
                        permissao = estadoAtual[idUsuario];
                        estadoAtual.Remove(idUsuario);
                    }
                    else
                    {
                        permissao = new PermissaoDeLocalDeArmazenagem();
                        permissao.IdLocalDeArmazenagem = local.Id;
                        permissao.IdUsuario = idUsuario;
                        Db.GetTable<PermissaoDeLocalDeArmazenagem>().InsertOnSubmit(permissao);
                    }
                    estadoDesejado.Add(permissao);
                }
                if (estadoAtual.Count > 0)
                {
                    Db.GetTable<PermissaoDeLocalDeArmazenagem>().DeleteAllOnSubmit(estadoAtual.Values);
                }
                Db.SubmitChanges();

                // The rows are reloaded after submitting so their TimeStamps are the database's.
                // VersaoDasPermissoes becomes the highest converted TimeStamp, or 0 when no rows
                // remain; for example, stamps converting to 15 and 42 give 42.
                estadoDesejado = (from e in Db.GetTable<PermissaoDeLocalDeArmazenagem>()
                                  where e.IdLocalDeArmazenagem == local.Id
                                  select e).ToList();
                local.VersaoDasPermissoes = estadoDesejado.Any() ? (from e in estadoDesejado
                                                                    orderby e.TimeStamp.ConvertToInt() descending
                                                                    select e.TimeStamp.ConvertToInt()).First() : 0;
            }
            catch (Exception erro)
            {
                // FK01 and FK02 on the permission table map to a missing location and a missing
                // user respectively.
                if (erro.Message.ToUpper().Contains("PERMISSAODELOCALDEARMAZENAGEM_FK01"))
                {
                    throw new Exception("Local de armazenagem inexistente!");
                }
                else if (erro.Message.ToUpper().Contains("PERMISSAODELOCALDEARMAZENAGEM_FK02"))
                {
                    throw new Exception("Usuário inexistente!");
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Uses two queries, one for all locations and one for all permissions. The lookup returns
        /// an empty group for a location with no permission rows, which gives that location an
        /// empty user list and version 0. The same highest-TimeStamp rule as salvaPermissoes keeps
        /// cached versions consistent with saved ones.
        /// </summary>
        private LocalDeArmazenagemCache montaCache()
        {
            IQueryable<LocalDeArmazenagem> query = from conta in Db.GetTable<LocalDeArmazenagem>()
                                                   select conta;
            List<LocalDeArmazenagemBO> locais = montaLocais(query);

            var queryPermissoes = from p in Db.GetTable<PermissaoDeLocalDeArmazenagem>()
                                  select p;
            var permissoes = queryPermissoes.ToLookup(p => p.IdLocalDeArmazenagem);

            foreach (var local in locais)
            {
                var permissoesDoLocal = permissoes[local.Id];

                local.IdsUsuariosAutorizados = (from p in permissoesDoLocal select p.IdUsuario).ToList();
                local.VersaoDasPermissoes = permissoesDoLocal.Any() ? (from p in permissoesDoLocal
                                                                       orderby p.TimeStamp.ConvertToInt() descending
                                                                       select p.TimeStamp.ConvertToInt()).First() : 0;
            }
            return new LocalDeArmazenagemCache(locais);
        }

    }
}
