/*
 * Reads, lists, saves and deletes state registration records through Db, returning them as
 * InscricaoEstadual objects that also carry the owning company's name. The three read methods only
 * build a filtered query and hand it to selecionaInscricoes, which joins each row with Db.Empresas
 * and projects it. SalvaInscricao inserts when Id is 0 and otherwise updates the stored row, then
 * copies the database-assigned Id and TimeStamp back onto the caller's object. Saving and deleting
 * turn database errors that name certain constraints into readable messages and rethrow everything
 * else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public class InscricaoEstadualRepository : RepositoryBase
    {
        public List<InscricaoEstadual> ListaInscricoes()
        {
            var query = from i in Db.GetTable<InscricaoEstadualEntity>()
                        orderby i.Id
                        select i;

            return selecionaInscricoes(query);
        }

        public List<InscricaoEstadual> ListaInscricoesAtivas()
        {
            var query = from i in Db.GetTable<InscricaoEstadualEntity>()
                        where i.Ativa
                        orderby i.Id
                        select i;

            return selecionaInscricoes(query);
        }

        public InscricaoEstadual ConsultaInscricao(int id)
        {
            var query = from i in Db.GetTable<InscricaoEstadualEntity>()
                        where i.Id == id
                        select i;

            // Returns null when no row has this id, and also when its company is missing, because
            // the join is inner.
            return selecionaInscricoes(query).FirstOrDefault();
        }
        
        public void SalvaInscricao(InscricaoEstadual inscricao)
        {
            try
            {
                InscricaoEstadualEntity entity;

                // Id 0 means a new record. Any other Id must match a stored row, or the not-found
                // exception is thrown.
                if (inscricao.Id == 0)
                {
                    entity = new InscricaoEstadualEntity();
                    new InscricaoEstadualAdapter().Adapta(inscricao, entity);
                    Db.GetTable<InscricaoEstadualEntity>().InsertOnSubmit(entity);
                }
                else
                {
                    entity = Db.GetTable<InscricaoEstadualEntity>().Where(i => i.Id == inscricao.Id).FirstOrDefault();

                    if (entity == null)
                        throw new Exception(String.Format("Inscrição {0} não encontrada!", inscricao.Id));

                    new InscricaoEstadualAdapter().Adapta(inscricao, entity);
                }

                // Nothing is written before this call. Only after it does entity hold the
                // generated Id and current TimeStamp.
                Db.SubmitChanges();

                inscricao.Id = entity.Id;
                inscricao.TimeStamp = entity.TimeStamp;
            }
            catch (Exception ex)
            {
                // The message is upper-cased so constraint names match regardless of case. A
                // not-found error contains neither name, so it is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("INSCRICAOESTADUAL_UK01"))
                    throw new Exception(String.Format("O número {0} já pertence a outra inscrição!", inscricao.Numero));
                else if (ex.Message.ToUpper().Contains("INSCRICAOESTADUAL_FK01"))
                    throw new Exception("Empresa não cadastrada!");
                else
                    throw;
            }
        }

        public void ExcluiInscricao(int id)
        {
            try
            {
                var inscricao = Db.GetTable<InscricaoEstadualEntity>().Where(i => i.Id == id).FirstOrDefault();

                if (inscricao == null)
                    throw new Exception(String.Format("Inscrição {0} não encontrada!", id));

                Db.GetTable<InscricaoEstadualEntity>().DeleteOnSubmit(inscricao);
                Db.SubmitChanges();

            }
            catch (Exception ex)
            {
                // Any message containing "_FK" is reported as the record having history, whatever
                // constraint actually failed.
                if (ex.Message.ToUpper().Contains("_FK"))
                    throw new Exception("A inscrição possui histórico. Exclusão não permitida!");
                else
                    throw;            
            }
        }

        /// <summary>
        /// The inner join leaves out registrations whose IdEmpresa has no matching company.
        /// </summary>
        private List<InscricaoEstadual> selecionaInscricoes(IQueryable<InscricaoEstadualEntity> entities)
        {
            var listaInscricoes = (from inscricao in entities
                                   join empresa in Db.Empresas on inscricao.IdEmpresa equals empresa.Id
                                   select new InscricaoEstadual
                                   {
                                       Id = inscricao.Id,
                                       IdEmpresa = inscricao.IdEmpresa,
                                       NomeDaEmpresa = empresa.Nome,
                                       Nome = inscricao.Nome,
                                       Ativa = inscricao.Ativa,
                                       Numero = inscricao.Numero,
                                       TimeStamp = inscricao.TimeStamp                                       
                                   });

            // ToList runs the composed query here, once.
            return listaInscricoes.ToList();
        }
    }
}
