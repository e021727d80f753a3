/*
 * Caches stock items as a list plus an Id-keyed dictionary that always change together, with
 * CacheInfo.Versao set to the newest TimeStamp after construction and after each Atualiza.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class ItemDeEstoqueCache : CacheBase
    {
        public List<ItemDeEstoqueBO> Itens { get; private set; }
        public Dictionary<int, ItemDeEstoqueBO> ItensPorId { get; private set; }

        public ItemDeEstoqueCache(System.Collections.Generic.IEnumerable<ItemDeEstoqueBO> itens)
        {
            Itens = itens.ToList();
            ItensPorId = itens.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(ItemDeEstoqueBO item)
        {
            // An item with a new Id is just appended; one with a known Id loses its old list
            // position and moves to the end.
            var alvo = Itens.FirstOrDefault(a => a.Id == item.Id);
            if (alvo != null) Itens.Remove(alvo);
            Itens.Add(item);
            if (ItensPorId.ContainsKey(item.Id))
                ItensPorId[item.Id] = item;
            else
                ItensPorId.Add(item.Id, item);
            calculaVersao();
        }

        public void Exclui(int idItem)
        {
            var item = Itens.FirstOrDefault(a => a.Id == idItem);
            if (item != null) Itens.Remove(item);
            if (ItensPorId.ContainsKey(idItem))
                ItensPorId.Remove(idItem);
            // No recalculation happens here; an Id not in the cache still moves the version to
            // Int64.MaxValue.
            CacheInfo.Versao = Int64.MaxValue;
        }


        protected override sealed void calculaVersao()
        {
            // An empty cache gets version 0.
            CacheInfo.Versao = Itens.Any() ? Itens.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }
    }
}
