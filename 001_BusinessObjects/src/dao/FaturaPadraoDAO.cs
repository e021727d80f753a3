/*
 * Lists, looks up and saves standard invoices. Lista orders invoices by Nome and Consulta filters
 * by Id, and both hand their query to montaFaturasPadrao to build the returned list. Salva inserts
 * when Id is 0, attaches the invoice as modified otherwise, and commits.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using System;

namespace BusinessObjects.dao
{
    public partial class FaturaPadraoDAO : DAO<FaturaPadrao>
    {
        public List<FaturaPadrao> Lista()
        {
            var faturas = from fatura in db.GetTable<FaturaPadrao>().Cast<FaturaPadrao>() orderby fatura.Nome select fatura;
            return montaFaturasPadrao(faturas);
        }

        public FaturaPadrao Salva(FaturaPadrao grupo)
        {
            try
            {
                if (grupo.Id == 0)
                {
                    db.GetTable<FaturaPadrao>().InsertOnSubmit(grupo);
                }
                else
                {
                    db.GetTable<FaturaPadrao>().Attach(grupo, true);
                }
                db.SubmitChanges();
            }
            catch (Exception exception )
            {
                // If the failure message names the unique constraint FATURAPADRAO_UK01, matched
                // case-insensitively through ToUpper, it is replaced by a Portuguese message
                // saying an invoice with this name already exists. The original exception is not
                // attached to the new one. All other failures are rethrown unchanged.
                if (exception.Message.ToUpper().Contains("FATURAPADRAO_UK01"))
                {
                    throw new Exception("Já existe uma fatura padrão com este nome no sistema!");
                }
                throw;
            }

            return grupo;
        }
        

        public FaturaPadrao Consulta(int idGrupo)
        {
            var faturas = from grupo in db.GetTable<FaturaPadrao>().Cast<FaturaPadrao>() where grupo.Id == idGrupo select grupo;
            // Returns null when no invoice has this id.
            return montaFaturasPadrao(faturas).FirstOrDefault();
        }
    }
}
