/*
 * Hands out one CacheContext per database name, creating it on first request and keeping it in a
 * static map until RemoveCache drops it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BusinessObjects.cache
{
    public class CacheProvider
    {
        private static readonly Dictionary<string, CacheContext> caches = new Dictionary<string, CacheContext>();

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static CacheContext RecuperaCache(string databaseName)
        {
            // Keys are trimmed and upper-cased, so " vendas" and "VENDAS" reach the same context;
            // a null name throws here, before the lock-protected map is touched.
            var dbName = databaseName.Trim().ToUpper();

            if (caches.ContainsKey(dbName))
                return caches[dbName];

            var cacheContext = new CacheContext();
            caches.Add(dbName, cacheContext);
            return cacheContext;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void RemoveCache(string databaseName)
        {
            var dbName = databaseName.Trim().ToUpper();

            if (!caches.ContainsKey(dbName))
                return;

            caches.Remove(dbName);
        }
    }
}
