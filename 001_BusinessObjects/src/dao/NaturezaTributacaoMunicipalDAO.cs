/*
 * Lists, loads by id and saves municipal taxation natures. Salva inserts when Id is 0 and
 * otherwise updates the attached record, then submits. It turns a violation of the description's
 * unique key into a readable message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.entity;


namespace BusinessObjects.dao
{
    public class NaturezaTributacaoMunicipalDAO : DAO<NaturezaTributacaoMunicipal>
    {
        public List<NaturezaTributacaoMunicipal> Lista()
        {
            IQueryable<NaturezaTributacaoMunicipal> query =
                from natureza in db.GetTable<NaturezaTributacaoMunicipal>().Cast<NaturezaTributacaoMunicipal>()
                select natureza;
            return query.ToList();
        }

        public NaturezaTributacaoMunicipal Salva(NaturezaTributacaoMunicipal natureza)
        {
            try
            {
                if (natureza.Id == 0)
                {
                    db.GetTable<NaturezaTributacaoMunicipal>().InsertOnSubmit(natureza);
                }
                else
                {
                    db.GetTable<NaturezaTributacaoMunicipal>().Attach(natureza, true);
                }
                db.SubmitChanges();
            }
            catch (Exception e)
            {
                // ToUpper makes the constraint name match regardless of the case the database
                // reports it in; for example, a message naming naturezatributacaomunicipal_uk01
                // still matches.
                if (e.Message.ToUpper().Contains("NATUREZATRIBUTACAOMUNICIPAL_UK01"))
                {
                    // The new exception carries only the friendly text; the original error is not
                    // attached to it.
                    throw new Exception("Já existe uma natureza com esta descrição!");
                }
                // Any other failure is rethrown with its original stack trace.
                throw;
            }
            return natureza;
        }

        public NaturezaTributacaoMunicipal Consulta(int idNaturezaTributacaoMunicipal)
        {
            IQueryable<NaturezaTributacaoMunicipal> query = from natureza in
                                                                db.GetTable<NaturezaTributacaoMunicipal>().Cast<NaturezaTributacaoMunicipal>()
                                                            where natureza.Id == idNaturezaTributacaoMunicipal
                                                            select natureza;
            return query.FirstOrDefault<NaturezaTributacaoMunicipal>();
        }
    }
}
