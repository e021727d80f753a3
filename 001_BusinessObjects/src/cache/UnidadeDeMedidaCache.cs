/*
 * Caches units of measure as a list and an Id-keyed dictionary holding the same objects, and
 * tracks CacheInfo.Versao as their newest TimeStamp, except after Exclui, which sets it to
 * Int64.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class UnidadeDeMedidaCache : CacheBase
    {
        public List<UnidadeDeMedidaBO> Unidades { get; private set; }
        public Dictionary<int, UnidadeDeMedidaBO> UnidadesPorId { get; private set; }

        public UnidadeDeMedidaCache(System.Collections.Generic.IEnumerable<UnidadeDeMedidaBO> unidades)
        {
            Unidades = unidades.ToList();
            UnidadesPorId = unidades.ToDictionary(a => a.Id);
            // This runs last, once both collections are filled, because it reads the list.
            calculaVersao();
        }

        public void Atualiza(UnidadeDeMedidaBO unidade)
        {
            // Only the first list entry with this Id is removed before the new one is appended.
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
            // No recalculation here; the version remains Int64.MaxValue until the next Atualiza,
            // even if the Id was absent.
            CacheInfo.Versao = Int64.MaxValue;
        }


        protected override sealed void calculaVersao()
        {
            // Example: timestamps converting to 3, 8 and 6 give version 8; no units give 0.
            CacheInfo.Versao = Unidades.Any() ? Unidades.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }
    }
}
