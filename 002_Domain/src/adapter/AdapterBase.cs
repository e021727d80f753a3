/*
 * Base for the adapters, giving them a byte-array copy that tolerates null arrays.
 */
using System;

namespace Domain.adapter
{
    public class AdapterBase
    {
        protected void Copia(byte[] source, byte[] destination)
        {
            // A null on either side skips the copy silently, so an entity without an allocated
            // TimeStamp array keeps it null.
            if (source == null || destination == null) return;
            Buffer.BlockCopy(source, 0, destination, 0, source.Length);
        }
    }
}
