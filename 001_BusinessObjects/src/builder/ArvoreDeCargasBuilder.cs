using BusinessObjects.dataContext;

namespace BusinessObjects.builder
{
    public class ArvoreDeCargasBuilder
    {
        /// <summary>
        /// Keeps its own data context from WorkingUnit rather than deriving from BuilderBase.
        /// </summary>
        private readonly AppDataContext Db = WorkingUnit.GetDb();
    }
}
