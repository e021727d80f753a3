/*
 * Caches tags in a list and in a dictionary keyed by Id, kept consistent by Atualiza and Exclui.
 * Construction and updates recompute the version as the highest converted TimeStamp. Deletes set
 * it to Int64.MaxValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.cache
{
    public class TagCache : CacheBase
    {

        public List<TagBO> Tags { get; private set; }

        public Dictionary<int, TagBO> TagsPorId { get; private set; }

        public TagCache(IEnumerable<TagBO> tags)
        {
            Tags = tags.ToList();
            // ToDictionary fails on repeated Ids.
            TagsPorId = tags.ToDictionary(a => a.Id);
            calculaVersao();
        }

        public void Atualiza(TagBO tag)
        {
            // The updated tag replaces any tag with the same Id and moves to the end of the list.
            var existente = Tags.FirstOrDefault(a => a.Id == tag.Id);
            if (existente != null)
                Tags.Remove(existente);
            Tags.Add(tag);
            if (TagsPorId.ContainsKey(tag.Id))
                TagsPorId[tag.Id] = tag;
            else
                TagsPorId.Add(tag.Id, tag);
            calculaVersao();
        }

        public void Exclui(int idTag)
        {
            var existente = Tags.FirstOrDefault(a => a.Id == idTag);
            if (existente != null)
                Tags.Remove(existente);
            if (TagsPorId.ContainsKey(idTag))
                TagsPorId.Remove(idTag);
            // An unknown id still changes the version.
            CacheInfo.Versao = Int64.MaxValue;
        }

        protected sealed override void calculaVersao()
        {
            // With no tags the version is 0.
            CacheInfo.Versao = Tags.Any() ? Tags.OrderByDescending(t => t.TimeStamp.ConvertToInt()).Select(t => t.TimeStamp.ConvertToInt()).First() : 0;
        }

    }
}
