/*
 * Holds interface elements both as a list and keyed by Id, and sets the cache version from the
 * highest converted TimeStamp among them.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using RENRAVO.Infra.TypeExtension;


namespace BusinessObjects.cache
{
    public class ElementoDeInterfaceCache : CacheBase
    {
        public List<ElementoDeInterfaceBO> Elementos { get; private set; }
        public Dictionary<int, ElementoDeInterfaceBO> ElementosPorId { get; private set; }

        public ElementoDeInterfaceCache(IEnumerable<ElementoDeInterfaceBO> elementos)
        {
            Elementos = elementos.ToList();
            // ToDictionary throws on duplicate Ids, and the input sequence is enumerated a second
            // time here.
            ElementosPorId = elementos.ToDictionary(e => e.Id);
            calculaVersao();
        }

        protected sealed override void calculaVersao()
        {
            CacheInfo.Versao = Elementos.Any() ? Elementos.OrderByDescending(e => e.TimeStamp.ConvertToInt()).Select(e => e.TimeStamp.ConvertToInt()).First() : 0;
        }

    }
}
