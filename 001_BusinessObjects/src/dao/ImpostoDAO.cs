/*
 * Reads and saves Imposto rows through the LINQ to SQL table. Lista filters by IdEmpresa and
 * Consulta by Id, and both hand their query to join to build the result. Salva inserts or updates
 * depending on whether Id is zero, then submits at once.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System;

namespace BusinessObjects.dao
{
    public partial class ImpostoDAO : DAO<Imposto>
    {
        public List<Imposto> Lista(int idEmpresa)
        {
            var impostos = from imposto in db.GetTable<Imposto>() where imposto.IdEmpresa == idEmpresa select imposto;
            return join(impostos);
        }

        public Imposto Salva(Imposto imposto)
        {
            try
            {
                // An Id of 0 marks a row not yet stored. Any other Id is attached as modified, so
                // its values are written over the stored row on submit.
                if (imposto.Id == 0)
                {
                    db.GetTable<Imposto>().InsertOnSubmit(imposto);
                }
                else
                {
                    db.GetTable<Imposto>().Attach(imposto, true);
                }

                db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // A database error whose message names IMPOSTO_UK01, in any letter case, becomes a
                // duplicate-name message. Every other error is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("IMPOSTO_UK01"))
                {
                    throw new Exception("Já existe um imposto com o mesmo nome!");
                }
                throw;
            }

            return imposto;
        }

        public Imposto Consulta(int idImposto)
        {
            var impostos = from imposto in db.GetTable<Imposto>() where imposto.Id == idImposto select imposto;
            // Returns null when no row has that Id.
            return join(impostos).FirstOrDefault();
        }
    }
}
