/*
 * Lists, looks up and saves RegimeTributacaoMunicipal rows through the inherited db context. Salva
 * inserts when Id is 0, otherwise updates, and commits immediately with SubmitChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class RegimeTributacaoMunicipalDAO :DAO< RegimeTributacaoMunicipal>
    {
        public List<RegimeTributacaoMunicipal> Lista()
        {
            var regimes = from regime in db.GetTable<RegimeTributacaoMunicipal>()
                                      select regime;
            return regimes.ToList();
        }
        
        public RegimeTributacaoMunicipal Salva(RegimeTributacaoMunicipal regime)
        {
            try
            {
                if (regime.Id == 0)
                {
                    db.GetTable<RegimeTributacaoMunicipal>().InsertOnSubmit(regime);
                }
                else
                {
                    // Attach with true registers the entity as changed, so SubmitChanges issues an
                    // update for this Id instead of an insert.
                    db.GetTable<RegimeTributacaoMunicipal>().Attach(regime, true);
                }

                db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Only messages naming this key become the friendly message; every other failure
                // is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("REGIMETRIBUTACAOMUNICIPAL_UK01"))
                {
                    throw new Exception("Já existe um regime com esta descrição!");
                }

                throw;
            }
            return regime;
        }

        public RegimeTributacaoMunicipal Consulta(int idRegimeTributacaoMunicipal)
        {
            // FirstOrDefault returns null when no regime has this Id.
            var regime = (from r in db.GetTable<RegimeTributacaoMunicipal>()
                   where r.Id == idRegimeTributacaoMunicipal
                   select r).FirstOrDefault();

            return regime;
        }
        
    }
}
