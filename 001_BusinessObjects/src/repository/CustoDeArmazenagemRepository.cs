/*
 * Saves storage-cost business objects through a data context. SalvaCustos adapts each object to an
 * entity, submits all the inserts together and copies the generated ids back. ExcluiCustos deletes
 * entities by id in one submit.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using System;

namespace BusinessObjects.repository
{
    public partial class CustoDeArmazenagemRepository : RepositoryBase
    {
        public void SalvaCustos(IEnumerable<CustoDeArmazenagemBO> custos)
        {
            try
            {
                // Entities are kept in input order, so after the submit index i here matches the
                // i-th business object.
                var listaEntities = new List<CustoDeArmazenagemEntity>();
                foreach (CustoDeArmazenagemBO bo in custos)
                {
                    var entityBase = new CustoDeArmazenagemEntity();
                    new CustoDeArmazenagemAdapter().Adapta(bo, entityBase);
                    listaEntities.Add(entityBase);
                    Db.GetTable<CustoDeArmazenagemEntity>().InsertOnSubmit(entityBase);
                }
                // Ids exist only after this submit, so the copy-back loop must follow it.
                Db.SubmitChanges();
                for (var i = 0; i < custos.Count(); i++)
                {
                    var custo = custos.ElementAt(i);
                    var custoInserido = listaEntities.ElementAt(i);
                    custo.Id = custoInserido.Id;
                }
            }
            catch (Exception e)
            {
                // A failure whose message contains _UK01, in any case, becomes a "costs already
                // calculated" error. Other failures rethrow unchanged.
                if (e.Message.ToUpper().Contains("_UK01"))
                {
                    throw new Exception("Custos já calculados anteriormente!");    
                }
                throw;
            }
            
        }

        public void ExcluiCustos(IEnumerable<int> idsCustos)
        {
            // Matching rows are loaded first because deletion needs entity instances. Ids with no
            // row are ignored.
            var custosARemover = Db.GetTable<CustoDeArmazenagemEntity>().Where(c => idsCustos.Contains(c.Id)).ToList();
            Db.GetTable<CustoDeArmazenagemEntity>().DeleteAllOnSubmit(custosARemover);
            Db.SubmitChanges();
        }
    }
}
