/*
 * Holds ParametroDeSistemaBO entries in memory with a list and two indexes, by Id and by Nome,
 * plus a timestamp-derived version in CacheInfo. Atualiza replaces an entry by Id in the list and
 * upserts both indexes before recomputing the version. Exclui removes from all three and sets the
 * version to Int64.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class ParametroDeSistemaCache : CacheBase
    {
        public List<Domain.bo.ParametroDeSistemaBO> Parametros { get; private set; }
        public Dictionary<int , Domain.bo.ParametroDeSistemaBO> ParametrosPorId { get; private set; }
        public Dictionary<string , Domain.bo.ParametroDeSistemaBO> ParametrosPorNome { get; private set; }



        public ParametroDeSistemaCache(IEnumerable<Domain.bo.ParametroDeSistemaBO> parametros)
        {
            Parametros = parametros.ToList();
            ParametrosPorId = parametros.ToDictionary(c => c.Id);
            // Both indexes need unique keys: a repeated Id or Nome, or a null Nome, makes
            // ToDictionary throw and the cache cannot be built.
            ParametrosPorNome = parametros.ToDictionary(c => c.Nome);
            calculaVersao();
        }

        public void Atualiza(Domain.bo.ParametroDeSistemaBO parametro)
        {
            // The replaced entry leaves the list and the new one is appended at the end.
            Domain.bo.ParametroDeSistemaBO parametroExistente = Parametros.FirstOrDefault(c => c.Id == parametro.Id);
            if (parametroExistente != null)
                Parametros.Remove(parametroExistente);

            Parametros.Add(parametro);
            if (ParametrosPorId.ContainsKey(parametro.Id))
                ParametrosPorId[parametro.Id] = parametro;
            else
                ParametrosPorId.Add(parametro.Id, parametro);

            if (ParametrosPorNome.ContainsKey(parametro.Nome))
                ParametrosPorNome[parametro.Nome] = parametro;
            else
                ParametrosPorNome.Add(parametro.Nome, parametro);

            calculaVersao();
        }

        public void Exclui(int idParametro)
        {
            Domain.bo.ParametroDeSistemaBO parametroExistente = Parametros.FirstOrDefault(c => c.Id == idParametro);
            if (parametroExistente != null)
                Parametros.Remove(parametroExistente);

            if (ParametrosPorId.ContainsKey(idParametro))
                ParametrosPorId.Remove(idParametro);

            // The name to remove is taken from the cached object, so when the Id is unknown the
            // name index is left untouched.
            if (parametroExistente != null && ParametrosPorNome.ContainsKey(parametroExistente.Nome))
                ParametrosPorNome.Remove(parametroExistente.Nome);

            CacheInfo.Versao = Int64.MaxValue;
        }



        protected sealed override void calculaVersao()
        {
            // E.g. converted timestamps 4 and 10 give version 10; no parameters give 0.
            CacheInfo.Versao = Parametros.Any() ?
                                    Parametros.OrderByDescending(e => e.TimeStamp.ConvertToInt())
                                                    .Select(e => e.TimeStamp.ConvertToInt())
                                                    .First() :
                                    0;
        }
        
    }
}
