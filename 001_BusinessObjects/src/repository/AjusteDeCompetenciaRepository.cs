/*
 * Reads, inserts, updates and deletes competency-adjustment records through the inherited Db table
 * context. The read methods build a query and hand it to montaAjustes to produce the returned
 * business objects. The write methods copy fields from a business object onto an entity with
 * AjusteDeCompetenciaAdapter, call SubmitChanges, and then copy the entity's Id and TimeStamp back
 * onto the object. Foreign-key failures are recognised by text in the exception message and
 * rethrown with a message naming the missing related record.
 */
using System;
using System.Collections.Generic;
using Domain.entity;
using Domain.bo;
using Domain.adapter;
using System.Linq;

namespace BusinessObjects
{
    namespace repository
    {
        public partial class AjusteDeCompetenciaRepository : RepositoryBase
        {
            public List<AjusteDeCompetencia> ListaAjustes()
            {
                // There is no filter, so every stored adjustment is returned.
                var result = from ajuste in Db.GetTable<AjusteDeCompetenciaEntity>()
                             select ajuste;
                return montaAjustes(result);
            }

            public List<AjusteDeCompetencia> ListaAjustesDoLancamento(int idLancamento)
            {
                var result = from ajuste in Db.GetTable<AjusteDeCompetenciaEntity>()
                             where ajuste.IdLancamento == idLancamento
                             select ajuste;
                return montaAjustes(result);
            }

            public AjusteDeCompetencia ConsultaAjuste(int id)
            {
                var result = from ajuste in Db.GetTable<AjusteDeCompetenciaEntity>()
                             where ajuste.Id == id
                             select ajuste;
                // FirstOrDefault makes this return null when no row has the given id.
                return montaAjustes(result).FirstOrDefault();
            }

            public void SalvaAjuste(AjusteDeCompetencia ajuste)
            {
                try
                {
                    // An Id of 0 marks a new adjustment. Any other value must match an existing
                    // row, or the update branch throws.
                    if (ajuste.Id == 0)
                    {
                        AjusteDeCompetenciaEntity ent = new AjusteDeCompetenciaEntity();
                        new AjusteDeCompetenciaAdapter().Adapta(ajuste, ent);
                        Db.GetTable<AjusteDeCompetenciaEntity>().InsertOnSubmit(ent);
                        Db.SubmitChanges();
                        // Id and TimeStamp are read only after SubmitChanges, because the insert
                        // is what fills them on the entity.
                        ajuste.Id = ent.Id;
                        ajuste.TimeStamp = ent.TimeStamp;
                    }
                    else
                    {
                        var ajusteEntity = (from i in Db.GetTable<AjusteDeCompetenciaEntity>()
                                            where i.Id == ajuste.Id
                                        select i).FirstOrDefault();
                        // This exception is caught by the handler below. Its message contains no
                        // "_FK", so it is rethrown unchanged.
                        if (ajusteEntity == null)
                        {
                            throw new Exception(String.Format("Ajuste {0} não encontrado!", ajuste.Id));
                        }
                        new AjusteDeCompetenciaAdapter().Adapta(ajuste, ajusteEntity);
                        Db.SubmitChanges();
                        // Refreshing TimeStamp keeps the caller's object in step with the stored
                        // row for its next save.
                        ajuste.TimeStamp = ajusteEntity.TimeStamp;
                    }
                }
                catch (Exception e)
                {
                    // The message is uppercased so that constraint names in any case match. The
                    // checks run in order and the first match wins, so a message containing
                    // "_FK01" reports a missing company. The new exception carries only the text,
                    // not the original exception.
                    if (e.Message.ToUpper().Contains("_FK01"))
                    {
                        throw new Exception("Empresa não cadastrada!");
                    }
                    if (e.Message.ToUpper().Contains("_FK02"))
                    {
                        throw new Exception("Conta contábil não cadastrada!");
                    }
                    if (e.Message.ToUpper().Contains("_FK03"))
                    {
                        throw new Exception("Unidade de negócio não cadastrada!");
                    }
                    if (e.Message.ToUpper().Contains("_FK04"))
                    {
                        throw new Exception("Lançamento contábil de origem inexistente!");
                    }
                    // A bare throw rethrows the unrecognised exception with its original stack
                    // trace.
                    throw;
                }
            }

            public void IncluiAjustes(IEnumerable<AjusteDeCompetencia> ajustes)
            {
                try
                {
                    foreach (AjusteDeCompetencia ajuste in ajustes)
                    {
                        // The entity is kept on each business object so that the second loop can
                        // read back the values the submit produced.
                        ajuste.AjusteEntity = new AjusteDeCompetenciaEntity();
                        new AjusteDeCompetenciaAdapter().Adapta(ajuste, ajuste.AjusteEntity);
                        Db.GetTable<AjusteDeCompetenciaEntity>().InsertOnSubmit(ajuste.AjusteEntity);
                    }
                    // One SubmitChanges covers the whole batch. If it fails, no Id or TimeStamp is
                    // copied back.
                    Db.SubmitChanges();
                    // The sequence is enumerated a second time here, so it must yield the same
                    // objects on both passes.
                    foreach (AjusteDeCompetencia ajuste in ajustes)
                    {
                        ajuste.Id = ajuste.AjusteEntity.Id;
                        ajuste.TimeStamp = ajuste.AjusteEntity.TimeStamp;
                    }
                }
                catch (Exception e)
                {
                    if (e.Message.ToUpper().Contains("_FK01"))
                    {
                        throw new Exception("Empresa não cadastrada!");
                    }
                    if (e.Message.ToUpper().Contains("_FK02"))
                    {
                        throw new Exception("Conta contábil não cadastrada!");
                    }
                    if (e.Message.ToUpper().Contains("_FK03"))
                    {
                        throw new Exception("Unidade de negócio não cadastrada!");
                    }
                    if (e.Message.ToUpper().Contains("_FK04"))
                    {
                        throw new Exception("Lançamento contábil de origem inexistente!");
                    }
                    throw;
                }
            }

            public void ExcluiAjuste(int id)
            {
                try
                {
                    var ajusteEntity = (from i in Db.GetTable<AjusteDeCompetenciaEntity>()
                                        where i.Id == id
                                        select i).FirstOrDefault();
                    if (ajusteEntity == null)
                    {
                        throw new Exception(String.Format("Ajuste {0} não encontrado!", id));
                    }
                    // DeleteOnSubmit only marks the row; the delete reaches the database in the
                    // next SubmitChanges.
                    Db.GetTable<AjusteDeCompetenciaEntity>().DeleteOnSubmit(ajusteEntity);
                    Db.SubmitChanges();
                }
                catch (Exception e)
                {
                    // Any message containing "_FK" is treated as the row still being referenced
                    // and is reported as having history. The not-found exception above contains no
                    // "_FK" and passes through unchanged.
                    if (e.Message.ToUpper().Contains("_FK"))
                    {
                        throw new Exception("O ajuste possui histórico. Exclusão não permitida!");
                    }
                    throw;
                }
            }
        }
    }
}
