/*
 * Reads and writes receipts directly against the ReciboEntity table, with no cache. Both lookups
 * build a filtered query and pass it to montaRecibos, which projects the rows into Recibo objects
 * and runs the query. Saving a single receipt and inserting a batch follow the same pattern: map
 * with ReciboAdapter, call SubmitChanges, then copy the generated Id and TimeStamp back onto the
 * caller's objects. A unique-key violation is turned into a readable message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public class ReciboRepository : RepositoryBase
    {
        public Recibo ConsultaRecibo(int id)
        {
            var query = from recibo in Db.GetTable<ReciboEntity>()
                        where recibo.Id == id
                        select recibo;

            // FirstOrDefault returns null when no receipt has that id.
            return montaRecibos(query).FirstOrDefault();
        }

        public Recibo ConsultaRecibo(string origem, int idOrigem)
        {
            var query = from recibo in Db.GetTable<ReciboEntity>()
                        where recibo.Origem == origem && recibo.IdOrigem == idOrigem
                        select recibo;

            // A receipt is identified by its origin name plus the id within that origin. If
            // several rows match, the first row of the list is returned.
            return montaRecibos(query).FirstOrDefault();
        }

        public void SalvaRecibo(Recibo recibo)
        {
            try
            {
                ReciboEntity entity;
                // A zero Id inserts a new row. Otherwise the existing row is loaded and
                // overwritten, and a missing row throws before anything is submitted.
                if (recibo.Id == 0)
                {
                    entity = new ReciboEntity();
                    new ReciboAdapter().Adapta(recibo, entity);
                    Db.GetTable<ReciboEntity>().InsertOnSubmit(entity);
                }
                else
                {
                    entity = Db.GetTable<ReciboEntity>().Where(r => r.Id == recibo.Id).FirstOrDefault();
                    if (entity == null)
                        throw new Exception(string.Format("Recibo {0} não encontrado!", recibo.Id));

                    new ReciboAdapter().Adapta(recibo, entity);
                }

                Db.SubmitChanges();

                // Written back only after a successful commit, so on failure the receipt keeps its
                // previous Id and TimeStamp.
                recibo.Id = entity.Id;
                recibo.TimeStamp = entity.TimeStamp;
            }
            catch (Exception e)
            {
                if (e.Message.ToUpper().Contains("RECIBO_UK01"))
                    throw new Exception("Recibo já existe!");
                else
                    throw;
            }
        }

        /// <summary>
        /// Inserts every receipt in a single SubmitChanges. If a duplicate key is hit, the whole
        /// call fails and no Ids are copied back. An empty sequence leaves nothing pending to
        /// submit.
        /// </summary>
        public void IncluiRecibos(IEnumerable<Recibo> recibos)
        {
            try
            {
                var adapter = new ReciboAdapter();
                var recibosEntity = Db.GetTable<ReciboEntity>();
                // Pairs each domain receipt with its new entity, because the generated Ids exist
                // only on the entities after the submit.
                var lstPares = new List<RENRAVO.Infra.TypeExtension.Par>();
                foreach (var recibo in recibos)
                {
                    var reciboEntity = new ReciboEntity();
                    adapter.Adapta(recibo, reciboEntity);
                    recibosEntity.InsertOnSubmit(reciboEntity);
                    lstPares.Add(new RENRAVO.Infra.TypeExtension.Par(recibo, reciboEntity));
                }
                Db.SubmitChanges();

                foreach (var p in lstPares)
                {
                    (p.Objeto1 as Recibo).Id = (p.Objeto2 as ReciboEntity).Id;
                    (p.Objeto1 as Recibo).TimeStamp = (p.Objeto2 as ReciboEntity).TimeStamp;
                }
            }
            catch (Exception e)
            {
                if (e.Message.ToUpper().Contains("RECIBO_UK01"))
                    throw new Exception("Recibo já existe!");
                else
                    throw;
            }
        }

        public void ExcluiRecibo(int id)
        {
            ReciboEntity entity = Db.GetTable<ReciboEntity>().Where(r => r.Id == id).FirstOrDefault();
            if (entity == null)
                throw new Exception(string.Format("Recibo {0} não encontrado!", id));

            Db.GetTable<ReciboEntity>().DeleteOnSubmit(entity);
            Db.SubmitChanges();
        }

        /// <summary>
        /// The projection runs in the database when ToList is called, so each caller gets a fully
        /// materialised list rather than a deferred query.
        /// </summary>
        private List<Recibo> montaRecibos(IQueryable<ReciboEntity> queryBase)
        {
            IQueryable<ReciboEntity> query1 = queryBase;
            IQueryable<Recibo> query2 = from recibo in query1
                                        select new Recibo()
                                        {
                                            Id = recibo.Id,
                                            DataDeEmissao = recibo.DataDeEmissao,
                                            IdOrigem = recibo.IdOrigem,
                                            Origem = recibo.Origem,
                                            Valor = recibo.Valor,
                                            Texto = recibo.Texto,
                                            TimeStamp = recibo.TimeStamp
                                        };

            return query2.ToList();
        }
    }
}
