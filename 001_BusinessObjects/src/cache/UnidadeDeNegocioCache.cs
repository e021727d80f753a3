/*
 * Caches business units in a list and an Id-keyed dictionary that change together, and sets
 * CacheInfo.Versao to the newest TimeStamp after construction and each Atualiza, or to
 * Int64.MaxValue after Exclui.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class UnidadeDeNegocioCache : CacheBase
    {
        public List<UnidadeDeNegocioBO> Unidades { get; private set; }
        public Dictionary<int, UnidadeDeNegocioBO> UnidadesPorId { get; private set; }

        public UnidadeDeNegocioCache(System.Collections.Generic.IEnumerable<UnidadeDeNegocioBO> unidades)
        {
            Unidades = unidades.ToList();
            // The sequence is read a second time here; two units with the same Id make
            // ToDictionary throw.
            UnidadesPorId = unidades.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(UnidadeDeNegocioBO unidade)
        {
            // The updated unit moves to the end of the list, while the dictionary entry is
            // replaced in place or added for a new Id.
            var alvo = Unidades.FirstOrDefault(a => a.Id == unidade.Id);
            if (alvo != null) Unidades.Remove(alvo);
            Unidades.Add(unidade);
            if (UnidadesPorId.ContainsKey(unidade.Id))
                UnidadesPorId[unidade.Id] = unidade;
            else
                UnidadesPorId.Add(unidade.Id, unidade);
            calculaVersao();
        }

        public void Exclui(int idUnidade)
        {
            var unidade = Unidades.FirstOrDefault(a => a.Id == idUnidade);
            if (unidade != null) Unidades.Remove(unidade);
            if (UnidadesPorId.ContainsKey(idUnidade))
                UnidadesPorId.Remove(idUnidade);
            // Even when no unit has this Id, the version still becomes Int64.MaxValue.
            CacheInfo.Versao = Int64.MaxValue;
        }


        protected override sealed void calculaVersao()
        {
            // Picks the highest converted TimeStamp, e.g. 4 and 11 give 11; an empty list gives 0.
            CacheInfo.Versao = Unidades.Any() ? Unidades.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }
    }
}
