/*
 * Reads and saves weighing records for a scale through the Db table API, turning PesagemEntity
 * rows into Pesagem objects (via montaPesagens or montaPesagensProxy) and back (via
 * PesagemAdapter). Both list queries filter by scale and by the date part of the entry time,
 * newest ticket first. Saves insert records whose Id is 0 and update the others, then call
 * SubmitChanges and copy the database's Id and TimeStamp back onto the business objects. Errors
 * whose message names PESAGEM_UK01 or PESAGEM_FK01 are rethrown with readable text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;
using Domain.adapter;
using Domain.dto;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class PesagemRepository : RepositoryBase, IPesagemRepository
    {
        public List<PesagemProxy> ListaPesagensProxy(int idBalanca, DateTime dataInicial, DateTime dataFinal)
        {
            // Both sides are cut to .Date, so the range covers whole days. For example, with
            // dataFinal at 10:00, an entry at 23:59 that day still matches. Rows with no entry
            // time are left out.
            var pesagens = from pesagem in Db.GetTable<PesagemEntity>()
                           where
                               pesagem.IdBalanca == idBalanca &&
                               pesagem.DataEHoraDaEntrada != null &&
                               pesagem.DataEHoraDaEntrada.Value.Date >= dataInicial.Date &&
                               pesagem.DataEHoraDaEntrada.Value.Date <= dataFinal.Date
                           orderby pesagem.NumeroDoTicket descending
                           select pesagem;

            return montaPesagensProxy(pesagens).ToList();
        }


        public List<Pesagem> ListaPesagens(int idBalanca, DateTime dataInicial, DateTime dataFinal)
        {

            var pesagens = from pesagem in Db.GetTable<PesagemEntity>()
                           where
                               pesagem.IdBalanca == idBalanca &&
                               pesagem.DataEHoraDaEntrada != null &&
                               pesagem.DataEHoraDaEntrada.Value.Date >= dataInicial.Date &&
                               pesagem.DataEHoraDaEntrada.Value.Date <= dataFinal.Date
                           orderby pesagem.NumeroDoTicket descending
                           select pesagem;

            return montaPesagens(pesagens).ToList();
        }

        public Pesagem ConsultaPesagem(int idPesagem)
        {
            var pesagens = from PesagemEntity p in Db.GetTable<PesagemEntity>()
                           where p.Id == idPesagem
                           select p;

            return montaPesagens(pesagens).FirstOrDefault();
        }

        public void SalvaPesagem(Pesagem pesagem)
        {
            try
            {
                PesagemEntity pesagemEntity;

                if (pesagem.Id == 0)
                {
                    // Only new records get a ticket number. It is one more than the highest ticket
                    // already stored for the same scale: if the highest is 41, the new record gets
                    // 42.
                    pesagem.NumeroDoTicket = ObtemProximoNumeroDeTicket(pesagem.IdBalanca);

                    pesagemEntity = new PesagemEntity();
                    new PesagemAdapter().Adapta(pesagem, pesagemEntity);

                    Db.GetTable<PesagemEntity>().InsertOnSubmit(pesagemEntity);
                }
                else
                {
                    var pesagemEntities = from PesagemEntity p in Db.GetTable<PesagemEntity>()
                                          where p.Id == pesagem.Id
                                          select p;

                    pesagemEntity = pesagemEntities.FirstOrDefault();
                    // The lookup fails before anything is adapted, so no change is queued for this
                    // record.
                    if (pesagemEntity == null) throw new Exception(string.Format("Pesagem {0} não encontrada!", pesagem.Id));

                    new PesagemAdapter().Adapta(pesagem, pesagemEntity);
                }
                // Id and TimeStamp are read only after the submit, because the entity holds the
                // stored values only once the database has written the row.
                Db.SubmitChanges();
                pesagem.Id = pesagemEntity.Id ;
                pesagem.TimeStamp = pesagemEntity.TimeStamp;

            }
            catch (Exception e)
            {
                // The message is uppercased before the constraint names are searched for. A
                // unique-key hit becomes a duplicate-ticket error and a foreign-key hit becomes a
                // missing-scale error. Any other exception is rethrown unchanged by the bare
                // throw.
                if (e.Message.ToUpper().Contains("PESAGEM_UK01"))
                    throw new Exception(String.Format("Ticket {0} já existe!", pesagem.NumeroDoTicket));

                if (e.Message.ToUpper().Contains("PESAGEM_FK01"))
                    throw new Exception(String.Format("Balança {0} não existe!", pesagem.IdBalanca));

                throw;
            }
        }

        public void SalvaPesagens(IEnumerable<Pesagem> pesagens)
        {
            try
            {
                // Only records that already have an Id are matched against the table, in one join.
                // New records (Id 0) take no part in this lookup.
                var pesagensQueryable = pesagens.Where(p => p.Id > 0).AsQueryable();

                var pesagemEntities = from pesagemQueryable in pesagensQueryable
                                      join pesagemEntity in Db.GetTable<PesagemEntity>()
                                          on pesagemQueryable.Id equals pesagemEntity.Id
                                      select pesagemEntity;

                var pesagemEntitiesDictionary = pesagemEntities.ToDictionary(p => p.Id);

                foreach (var pesagem in pesagens)
                {
                    if (pesagem.Id == 0)
                    {
                        // The entity is kept on the Pesagem itself so that the second loop can
                        // copy back the Id generated for it.
                        pesagem.PesagemEntity = new PesagemEntity();
                        new PesagemAdapter().Adapta(pesagem, pesagem.PesagemEntity);

                        Db.GetTable<PesagemEntity>().InsertOnSubmit(pesagem.PesagemEntity);
                    }
                    else
                    {
                        // An unknown Id stops the whole batch before SubmitChanges, so this call
                        // sends none of its queued changes.
                        if (!pesagemEntitiesDictionary.ContainsKey(pesagem.Id)) throw new Exception(String.Format("Pesagem {0} não encontrada!", pesagem.Id));

                        pesagem.PesagemEntity = pesagemEntitiesDictionary[pesagem.Id];
                        // The business object takes the stored TimeStamp before Adapta copies its
                        // values into the entity.
                        pesagem.TimeStamp = pesagem.PesagemEntity.TimeStamp;
                        new PesagemAdapter().Adapta(pesagem, pesagem.PesagemEntity);
                    }
                }
                Db.SubmitChanges();
                // The Id and TimeStamp values are taken from each entity after the submit, so new
                // records receive their generated Ids.
                foreach (var pesagem in pesagens)
                {
                    if (pesagem.PesagemEntity != null)
                    {
                        pesagem.Id = pesagem.PesagemEntity.Id;
                        pesagem.TimeStamp = pesagem.PesagemEntity.TimeStamp;
                    }
                }


            }
            catch (Exception e)
            {
                // Unlike SalvaPesagem, these messages name no ticket or scale number.
                if (e.Message.ToUpper().Contains("PESAGEM_UK01"))
                    throw new Exception("Ticket já existe!");

                if (e.Message.ToUpper().Contains("PESAGEM_FK01"))
                    throw new Exception("Balança não existe!");

                throw;
            }
        }

        public List<MotoristaDTO> ListaMotoristas()
        {
            var motoristas = from pesagem in Db.GetTable<PesagemEntity>()
                             where
                                pesagem.NomeDoMotorista != null &&
                                pesagem.NomeDoMotorista.Trim().Length > 0
                             select new MotoristaDTO
                             {

                                 // Names are trimmed and uppercased, so "ana " and "ANA" give the
                                 // same Nome before Distinct and the sort.
                                 Nome = pesagem.NomeDoMotorista.Trim().ToUpper(),
                                 Placa1 = pesagem.PrimeiraPlaca,
                                 Placa2 = pesagem.SegundaPlaca

                             };

            return motoristas.Distinct().OrderBy(m => m.Nome).ToList();
        }

        private int ObtemProximoNumeroDeTicket(int idBalanca)
        {
            try
            {
                // When the scale has no weighings yet, Max over the empty set throws, and the
                // catch returns 1 as the first ticket.
                return Db.GetTable<PesagemEntity>().Where(p => p.IdBalanca == idBalanca).Select(p => p.NumeroDoTicket).Max() + 1;
            }
            catch
            {
                return 1;
            }
        }

    }
}
