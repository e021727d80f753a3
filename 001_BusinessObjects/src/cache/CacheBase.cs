/*
 * Base for in-memory caches. Each instance gets a CacheInfo named after its runtime type, for
 * example "TagCache", and each subclass sets its version.
 */
using Domain.dto;

namespace BusinessObjects.cache
{
    public abstract class CacheBase
    {

        public CacheInfo CacheInfo { get; private set; }

        protected CacheBase()
        {
            CacheInfo = new CacheInfo();
            CacheInfo.Nome = this.GetType().Name;
        }

        protected abstract void calculaVersao();
    }
}
