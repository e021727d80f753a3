/*
 * Keeps stock groups in a list and an Id-keyed dictionary holding the same objects, and recomputes
 * CacheInfo.Versao from their TimeStamps after construction and after each Atualiza.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class GrupoDeEstoqueCache : CacheBase
    {
        public List<GrupoDeEstoqueBO> Grupos { get; private set; }
        public Dictionary<int, GrupoDeEstoqueBO> GruposPorId { get; private set; }

        public GrupoDeEstoqueCache(System.Collections.Generic.IEnumerable<GrupoDeEstoqueBO> grupos)
        {
            // Both collections come from the same sequence, so it must yield the same elements on
            // both passes and hold no repeated Id, or ToDictionary throws.
            Grupos = grupos.ToList();
            GruposPorId = grupos.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(GrupoDeEstoqueBO grupo)
        {
            var alvo = Grupos.FirstOrDefault(a => a.Id == grupo.Id);
            if (alvo != null) Grupos.Remove(alvo);
            Grupos.Add(grupo);
            if (GruposPorId.ContainsKey(grupo.Id))
                GruposPorId[grupo.Id] = grupo;
            else
                GruposPorId.Add(grupo.Id, grupo);
            calculaVersao();
        }

        public void Exclui(int idGrupo)
        {
            var grupo = Grupos.FirstOrDefault(a => a.Id == idGrupo);
            if (grupo != null) Grupos.Remove(grupo);
            if (GruposPorId.ContainsKey(idGrupo))
                GruposPorId.Remove(idGrupo);
            // Even an Id that is not cached moves the version to Int64.MaxValue.
            CacheInfo.Versao = Int64.MaxValue;
        }

        protected override sealed void calculaVersao()
        {
            // Sorting descending by the converted TimeStamp and taking the first yields the
            // maximum: timestamps converting to 5, 9 and 7 give 9; no groups gives 0.
            CacheInfo.Versao = Grupos.Any() ? Grupos.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }
    }
}
