/*
 * Base for repositories; each instance takes its data context from WorkingUnit.GetDb() when it is
 * constructed.
 */
using System;
using BusinessObjects.dataContext;

namespace BusinessObjects.repository
{
    public class RepositoryBase
	{
        protected AppDataContext Db = WorkingUnit.GetDb();

        /// <summary>
        /// A null array makes this a no-op. Otherwise it copies source.Length bytes, so destination
        /// must be at least that long or Buffer.BlockCopy throws ArgumentException.
        /// </summary>
        protected void Copia(byte[] source, byte[] destination)
        {
            if (source == null || destination == null)
            {
                return;
            }
            Buffer.BlockCopy(source, 0, destination, 0, source.Length);
        }
	}
}
