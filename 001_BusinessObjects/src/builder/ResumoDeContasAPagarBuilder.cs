/*
 * Gives this partial builder its own data context, taken from WorkingUnit.GetDb() when each
 * instance is created.
 */
using BusinessObjects.dataContext;
using Domain.dto;

namespace BusinessObjects.builder
{
    public partial class ResumoDeContasAPagarBuilder
    {
        private readonly AppDataContext db = WorkingUnit.GetDb();
    }
}
