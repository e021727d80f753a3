/*
 * Caches user preferences per database name and serves them by user and by variable name. The
 * cache property fills the cache lazily from lista on first use. The two save methods write
 * insert-or-update changes through SubmitChanges. Afterwards they copy the database timestamps
 * onto the business objects and push them into the cache, so the cache changes only after a
 * successful submit.
 */
namespace BusinessObjects.repository
{
    using Domain.entity;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.Linq;
    using Domain.type;
    using BusinessObjects.cache;
    using Domain.adapter;
    using Domain.bo;

    public class PreferenciaDeUsuarioRepository : RepositoryBase
    {
        private PreferenciaDeUsuarioCache cache
        {
            get
            {
                var cache = CacheProvider.RecuperaCache(Db.Connection.Database);
                if (cache.PreferenciasDeUsuarios == null)
                {
                    cache.PreferenciasDeUsuarios = new PreferenciaDeUsuarioCache(this.lista());
                }

                return cache.PreferenciasDeUsuarios;
            }
        }



        /// <summary>
        /// Returns an empty list, not null, for a user with no cached preferences.
        /// </summary>
        public List<PreferenciaDeUsuarioBO> ListaPreferencias(int idUsuario)
        {
            if (!this.cache.Preferencias.ContainsKey(idUsuario))
            {
                return new List<PreferenciaDeUsuarioBO>();
            }

            return this.cache.Preferencias[idUsuario].Values.ToList();
        }

        /// <summary>
        /// Returns null when the user or the variable name is missing from the cache.
        /// </summary>
        public PreferenciaDeUsuarioBO ConsultaPreferencia(int idUsuario, string nomeDaVariavel)
        {
            if (!this.cache.Preferencias.ContainsKey(idUsuario))
            {
                return null;
            }

            if (!this.cache.Preferencias[idUsuario].ContainsKey(nomeDaVariavel))
            {
                return null;
            }

            return this.cache.Preferencias[idUsuario][nomeDaVariavel];
        }

        public void SalvaPreferencias(List<PreferenciaDeUsuarioBO> preferencias, int idUsuario)
        {
            // An empty batch returns at once: no query, no submit, no cache change.
            if (preferencias.Count == 0)
            {
                return;
            }

            // Keyed by variable name, so ToDictionary throws if the table holds two rows with the
            // same name for this user.
            var preferenciasEntity = (from p in this.Db.GetTable<PreferenciaDeUsuario>()
                                      where p.IdUsuario == idUsuario
                                      select p).ToDictionary(p => p.NomeDaVariavel);

            foreach (var preferencia in preferencias)
            {
                if (!preferenciasEntity.ContainsKey(preferencia.NomeDaVariavel))
                {
                    var pref = new PreferenciaDeUsuario();
                    // Adding the new entity to the dictionary means a name repeated later in the
                    // same batch takes the update branch. That branch changes this pending entity
                    // instead of queuing a second insert, so the last value wins.
                    preferenciasEntity.Add(preferencia.NomeDaVariavel, pref);
                    new PreferenciaDeUsuarioAdapter().Adapta(preferencia, pref);

                    this.Db.GetTable<PreferenciaDeUsuario>().InsertOnSubmit(pref);
                }
                else
                {
                    var prefEntity = preferenciasEntity[preferencia.NomeDaVariavel];

                    if (preferencia.ValorDaVariavel != prefEntity.ValorDaVariavel)
                    {
                        prefEntity.ValorDaVariavel = preferencia.ValorDaVariavel;
                    }
                }
            }

            this.Db.SubmitChanges();

            // Every batch name is in the dictionary by now, either loaded or newly added. Each
            // preference therefore gets the timestamp of its row as written by SubmitChanges.
            foreach (var preferencia in preferencias)
            {
                if (preferenciasEntity.ContainsKey(preferencia.NomeDaVariavel))
                {
                    preferencia.TimeStamp = preferenciasEntity[preferencia.NomeDaVariavel].TimeStamp;
                }
            }

            this.cache.Atualiza(preferencias);
        }

        /// <summary>
        /// Works like SalvaPreferencias for a single preference, but it queries only the row for
        /// this user and variable name, found with FirstOrDefault.
        /// </summary>
        public void SalvaPreferencia(PreferenciaDeUsuarioBO preferencia)
        {
            var pref = (from p in this.Db.GetTable<PreferenciaDeUsuario>()
                        where p.IdUsuario == preferencia.IdUsuario &&
                        p.NomeDaVariavel == preferencia.NomeDaVariavel
                        select p).FirstOrDefault();

            if (pref == null)
            {
                pref = new PreferenciaDeUsuario();
                new PreferenciaDeUsuarioAdapter().Adapta(preferencia, pref);

                this.Db.GetTable<PreferenciaDeUsuario>().InsertOnSubmit(pref);
            }
            else
            {
                pref.ValorDaVariavel = preferencia.ValorDaVariavel;
            }

            this.Db.SubmitChanges();

            preferencia.TimeStamp = pref.TimeStamp;

            this.cache.Atualiza(preferencia);
        }

        private List<PreferenciaDeUsuarioBO> lista()
        {
            var queryBase = this.Db.GetTable<PreferenciaDeUsuario>().Select(preferencia => preferencia);

            return this.montaPreferencias(queryBase);
        }

        /// <summary>
        /// Accepts any query over the preference table and projects it into business objects.
        /// ToList runs the query, and the result has no link back to the tracked entities.
        /// </summary>
        public List<PreferenciaDeUsuarioBO> montaPreferencias(IQueryable<PreferenciaDeUsuario> queryBase)
        {
            var query = from preferencia in queryBase
                        select new PreferenciaDeUsuarioBO
                            {
                                TimeStamp = preferencia.TimeStamp,
                                IdUsuario = preferencia.IdUsuario,
                                NomeDaVariavel = preferencia.NomeDaVariavel,
                                ValorDaVariavel = preferencia.ValorDaVariavel
                            };

            return query.ToList();
        }
    }
}
