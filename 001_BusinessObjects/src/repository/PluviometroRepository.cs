/*
 * Reads, lists, saves and deletes rain gauge records through the shared LINQ to SQL context `Db`,
 * pairing each gauge with its farm's name for display. `SalvaPluviometro` inserts when `Id` is 0
 * and otherwise updates the stored row. After it submits, it copies the entity's `Id` and
 * `TimeStamp` back onto the caller's object. Database constraint failures are turned into readable
 * messages by matching constraint-name fragments in the exception text.
 */
using System;
using System.Linq;
using Domain.bo;
using Domain.entity;
using BusinessObjects.dataContext;
using System.Data.Linq;
using Domain.adapter;

namespace BusinessObjects.repository
{
    public class PluviometroRepository : RepositoryBase
    {
        public Domain.dto.PluviometrosDTO ListaPluviometros()
        {
            // The inner join leaves out any gauge whose `IdFazenda` has no matching farm. Rows are
            // sorted by farm name first and then by gauge id within each farm.
            return new Domain.dto.PluviometrosDTO {
                Pluviometros = (from pluviometro in Db.GetTable <PluviometroEntity>()
                                join fazenda in Db.Fazendas on pluviometro.IdFazenda equals fazenda.Id 
                                orderby fazenda.Nome, pluviometro.Id
                                select new Domain.dto.PluviometrosDTO.Pluviometro
                                {
                                    Ativo = pluviometro.Ativo,
                                    Id = pluviometro.Id,
                                    Nome = pluviometro.Nome,
                                    NomeDaFazenda = fazenda.Nome
                                }).ToList()
            };
        }

        public PluviometroBO ConsultaPluviometro(int idPluviometro)
        {
            // Returns null when no gauge has this id. It also returns null when the gauge exists
            // but its farm row does not, because of the inner join.
            return (from pluviometro in Db.GetTable<PluviometroEntity>().Cast<PluviometroEntity>()
                    join fazenda in Db.Fazendas
                    on pluviometro.IdFazenda equals fazenda.Id
                    where pluviometro.Id == idPluviometro
                    select new PluviometroBO
                    {
                        Ativo = pluviometro.Ativo,
                        Id = pluviometro.Id,
                        IdFazenda = pluviometro.IdFazenda,
                        Nome = pluviometro.Nome,
                        NomeDaFazenda = fazenda.Nome,
                        TimeStamp = pluviometro.TimeStamp
                    }).FirstOrDefault();
        }

        public void SalvaPluviometro(PluviometroBO pluviometro)
        {
            PluviometroEntity entidade;
            try
            {
                // An `Id` of 0 marks a new record. Any other value is treated as an existing row
                // to update.
                if (pluviometro.Id == 0)
                {
                    entidade = new PluviometroEntity();
                    new PluviometroAdapter().Adapta(pluviometro, entidade);
                    Db.GetTable<PluviometroEntity>().InsertOnSubmit(entidade);
                    Db.SubmitChanges();
                    // Copies the `Id` and `TimeStamp` held by the entity after submit back onto
                    // the caller's object, so a later save of the same object takes the update
                    // path.
                    pluviometro.Id = entidade.Id;
                    pluviometro.TimeStamp = entidade.TimeStamp;
                }
                else
                {
                    // Loads the entity through the context so the changes `Adapta` makes are
                    // tracked and written by the next `SubmitChanges`.
                    entidade = (from t in Db.GetTable<PluviometroEntity>().Cast<PluviometroEntity>()
                                where t.Id == pluviometro.Id
                                select t).FirstOrDefault();

                    if (entidade == null)
                        throw new Exception(string.Format("Pluviometro {0} não cadastrado!", pluviometro.Id));

                    new PluviometroAdapter().Adapta(pluviometro, entidade);
                    Db.SubmitChanges();
                    // Refreshes the caller's `TimeStamp` from the entity after the update is
                    // submitted.
                    pluviometro.TimeStamp = entidade.TimeStamp;
                }
            }
            catch (Exception excessao)
            {
                // Matching is case-insensitive because the text is upper-cased. A message
                // containing `_UK01` becomes a duplicate-gauge error, and one containing `_FK01`
                // becomes a missing-farm error.
                if (excessao.Message.ToUpper().Contains("_UK01"))
                    throw new Exception("Pluviometro já cadastrado!");

                if (excessao.Message.ToUpper().Contains("_FK01"))
                    throw new Exception("Fazenda não cadastrada!");

                // Any other exception, including the not-registered error thrown above, is
                // rethrown unchanged with its stack trace kept.
                throw;
            }
        }

        public void ExcluiPluviometro(int idPluviometro)
        {
            // Loads the tracked entity first because `DeleteOnSubmit` needs an instance from this
            // context. A missing id raises the same not-registered message used on save.
            var entidade = (from t in Db.GetTable<PluviometroEntity>().Cast<PluviometroEntity>()
                                            where t.Id == idPluviometro
                                            select t).FirstOrDefault();

            if (entidade == null)
                throw new Exception(string.Format("Pluviometro {0} não cadastrado!", idPluviometro));

            Db.GetTable<PluviometroEntity>().DeleteOnSubmit(entidade);
            Db.SubmitChanges();
        }
    }
}
