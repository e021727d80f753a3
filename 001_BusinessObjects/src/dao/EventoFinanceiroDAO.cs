/*
 * Lists, saves and looks up financial events through the inherited db context. On save, a
 * unique-key violation is turned into a readable message.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Domain.entity;
using Domain.type;

namespace BusinessObjects.dao
{
    public class EventoFinanceiroDAO : DAO<EventoFinanceiro>
    {
        public IEnumerable<EventoFinanceiro>  Lista()
        {
            var query = from evento in db.GetTable<EventoFinanceiro>().Cast<EventoFinanceiro>()
                        select evento;

            return query.ToList();
        }
        public EventoFinanceiro Salva(EventoFinanceiro evento)
        {
            try
            {

                // An Id of 0 means the event is new and gets inserted. Otherwise Attach with true
                // marks the whole entity as modified, so the row is updated from its current
                // values.
                if (evento.Id == 0)
                    db.GetTable<EventoFinanceiro>().InsertOnSubmit(evento);
                else
                    db.GetTable<EventoFinanceiro>().Attach(evento, true);

                db.SubmitChanges();
            }
            catch(Exception err)
            {
                // The constraint is recognised by its name in the message. Any other error is
                // rethrown by throw, which keeps the original stack.
                if (err.Message.ToUpper().Contains("EVENTOFINANCEIRO_UK01"))
                    throw new Exception("Já existe um evento contábil com este nome!");
                throw;
            }

            return evento;
        }
        public EventoFinanceiro Consulta(int idEvento)
        {
            var query = from evento in db.GetTable<EventoFinanceiro>().Cast<EventoFinanceiro>()
                        where evento.Id == idEvento
                        select evento;

            // Returns null when no event has that Id.
            return query.ToList().FirstOrDefault();
        }
    }
}
