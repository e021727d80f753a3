/*
 * Lists, looks up, saves and deletes livestock locations on the shared Db context, and each write
 * submits at once. A save either inserts a new entity and copies back its generated Id and
 * TimeStamp, or updates a loaded one and copies back its TimeStamp. Database errors whose text
 * names a unique or foreign key constraint are turned into user messages.
 */
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using System.Collections.Generic;

namespace BusinessObjects.repository
{
    public partial class LocalDePecuariaRepository : RepositoryBase
    {
        private List<int> IdsEmpresasPermitidas
        {
            // Builds a new EmpresaRepository and runs its query again on every read.
            get { return new EmpresaRepository().ListaIdsDasEmpresasPermitidas(); }
        }

        public List<LocalDePecuariaBO> ListaLocais()
        {
            return QueryLocais.ToList();
        }

        public LocalDePecuariaBO ConsultaLocal(int idLocal)
        {
            return QueryLocais.FirstOrDefault(l => l.Id == idLocal);
        }

        public void SalvaLocal(LocalDePecuariaBO local)
        {
            try
            {
                if (local.Id == 0)
                {
                    var localEntity = new LocalDePecuariaEntity();
                    new LocalDePecuariaAdapter().Adapta(local, localEntity);
                    Db.GetTable<LocalDePecuariaEntity>().InsertOnSubmit(localEntity);
                    Db.SubmitChanges();
                    // Id and TimeStamp are read only after SubmitChanges, so the caller's object
                    // gets the values set when the row was stored.
                    local.Id = localEntity.Id;
                    local.TimeStamp = localEntity.TimeStamp;
                }
                else
                {
                    var localEntity = (from l in Db.GetTable<LocalDePecuariaEntity>().Cast<LocalDePecuariaEntity>()
                                       where l.Id == local.Id
                                       select l).FirstOrDefault();
                    if (localEntity == null)
                    {
                        throw new System.Exception(string.Format("Local {0} não cadastrado!", local.Id));
                    }

                    new LocalDePecuariaAdapter().Adapta(local, localEntity);
                    Db.SubmitChanges();
                    local.TimeStamp = localEntity.TimeStamp;
                }
            }
            catch (System.Exception ex)
            {
                // ToUpper makes the checks case-insensitive, and the unique key is tested first.
                // The "não cadastrado" error thrown above contains none of these fragments, so it
                // reaches the rethrow unchanged.
                if (ex.Message.ToUpper().Contains("_UK")) { throw new System.Exception("Local já cadastrado!"); }
                if (ex.Message.ToUpper().Contains("_FK01")) { throw new System.Exception("Empresa não cadastrada!"); }
                if (ex.Message.ToUpper().Contains("_FK02")) { throw new System.Exception("Item de estoque não cadastrado!"); }
                if (ex.Message.ToUpper().Contains("_FK03")) { throw new System.Exception("Unidade de negócio não cadastrada!"); }

                // A bare throw keeps the original exception and its stack trace.
                throw;
            }
        }

        public void ExcluiLocal(int idLocal)
        {
            var local = (from l in Db.GetTable<LocalDePecuariaEntity>().Cast<LocalDePecuariaEntity>()

                         where l.Id == idLocal
                         select l).FirstOrDefault();

            if (local == null)
            {
                throw new System.Exception(string.Format("Local {0} não cadastrado!", idLocal));
            }

            // The delete is submitted here, together with any other changes still pending on Db.
            Db.GetTable<LocalDePecuariaEntity>().DeleteOnSubmit(local);
            Db.SubmitChanges();
        }
    }
}
