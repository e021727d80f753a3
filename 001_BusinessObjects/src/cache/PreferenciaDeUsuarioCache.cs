/*
 * Caches user preferences in two levels, first by user Id and then by variable name, so each user
 * holds at most one preference per name. Construction groups the input with a lookup. Both update
 * methods insert or replace entries in the nested dictionaries and create a user's inner
 * dictionary on first use. After each change, calculaVersao raises CacheInfo.Versao to the highest
 * converted TimeStamp found.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;


namespace BusinessObjects.cache
{
    public class PreferenciaDeUsuarioCache : CacheBase
    {
        public Dictionary<int, Dictionary<string, PreferenciaDeUsuarioBO>> Preferencias { get; private set; }
        
        public PreferenciaDeUsuarioCache(IEnumerable<PreferenciaDeUsuarioBO> preferencias)
        {
            Preferencias = new Dictionary<int, Dictionary<string, PreferenciaDeUsuarioBO>>();

            // ToLookup groups by user, and ToDictionary then throws if one user has two
            // preferences with the same NomeDaVariavel.
            var preferenciasPorUsuario = preferencias.ToLookup(p => p.IdUsuario);

            foreach (var preferenciasDoUsuario in preferenciasPorUsuario)
            {
                var dictionary = preferenciasDoUsuario.ToDictionary(p => p.NomeDaVariavel);

                Preferencias.Add(preferenciasDoUsuario.Key, dictionary);
            }

            calculaVersao();
        }

        public void Atualiza(PreferenciaDeUsuarioBO preferencia)
        {
            // The inner dictionary is created on demand so the next lines can index it without a
            // missing-key error.
            if (!Preferencias.ContainsKey(preferencia.IdUsuario))
            {
                Preferencias.Add(preferencia.IdUsuario, new Dictionary<string, PreferenciaDeUsuarioBO>());
            }

            var preferenciasDoUsuario = Preferencias[preferencia.IdUsuario];

            if (!preferenciasDoUsuario.ContainsKey(preferencia.NomeDaVariavel))
            {
                preferenciasDoUsuario.Add(preferencia.NomeDaVariavel, preferencia);
            }
            else
            {
                preferenciasDoUsuario[preferencia.NomeDaVariavel] = preferencia;
            }

            calculaVersao();
        }

        /// <summary>
        /// This does the same insert-or-replace as the single overload, but the version is computed
        /// once, after the whole batch.
        /// </summary>
        public void Atualiza(IEnumerable<PreferenciaDeUsuarioBO> preferencias)
        {

            foreach (var preferencia in preferencias)
            {
                if (!Preferencias.ContainsKey(preferencia.IdUsuario))
                {
                    Preferencias.Add(preferencia.IdUsuario, new Dictionary<string, PreferenciaDeUsuarioBO>());
                }

                var preferenciasDoUsuario = Preferencias[preferencia.IdUsuario];

                if (!preferenciasDoUsuario.ContainsKey(preferencia.NomeDaVariavel))
                {
                    preferenciasDoUsuario.Add(preferencia.NomeDaVariavel, preferencia);
                }
                else
                {
                    preferenciasDoUsuario[preferencia.NomeDaVariavel] = preferencia;
                }
            }

            calculaVersao();

        }

        protected sealed override void calculaVersao()
        {
            // Here the version only rises: each user's newest converted TimeStamp is compared with
            // the current Versao, and only a larger value replaces it.
            foreach(var preferenciasDeUsuario in Preferencias.Values)
            {
                var ultimaMudancaPreferencia = Preferencias.Values.Any() ? preferenciasDeUsuario.Values.Cast<PreferenciaDeUsuarioBO>().OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
                
                if (ultimaMudancaPreferencia > CacheInfo.Versao)
                {
                    CacheInfo.Versao = ultimaMudancaPreferencia;
                }
            }
        }
    }
}
