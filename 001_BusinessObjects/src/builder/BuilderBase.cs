/*
 * Gives each builder subclass a Db data context taken from WorkingUnit.GetDb().
 */
using BusinessObjects.dataContext;

namespace BusinessObjects.builder
{
    public class BuilderBase
    {
        protected AppDataContext Db = WorkingUnit.GetDb();
    }
}
