/*
 * Reads and writes farms through the context returned by WorkingUnit.GetDb(), which each method
 * fetches itself. Salva inserts or attaches a farm and submits it, and Exclui deletes one. Both
 * turn database errors whose message contains "_UK" or "_FK" into readable Portuguese messages and
 * rethrow anything else unchanged. ListaFazendasAtivas returns a trimmed proxy list of the active
 * farms for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dataContext;
using Domain.proxy;

namespace BusinessObjects.dao
{
    public class FazendaDAO : GenericDAO<Fazenda>
    {
        public List<Fazenda> Lista()
        {
            var db = WorkingUnit.GetDb();

            var lista = from fazenda in db.Fazendas
                        select fazenda;

            return lista.ToList();
        }

        public List<Fazenda> Lista(int idEmpresa)
        {
            var db = WorkingUnit.GetDb();

            var lista = from fazenda in db.Fazendas
                        where fazenda.IdEmpresa == idEmpresa
                        select fazenda;

            return lista.ToList();
        }

        public Fazenda Consulta(int idFazenda)
        {
            var db = WorkingUnit.GetDb();
            var fazenda = from c in db.Fazendas where c.Id == idFazenda select c;
            return fazenda.FirstOrDefault();
        }

        public Fazenda Salva(Fazenda fazenda)
        {
            try
            {
                var db = WorkingUnit.GetDb();
                var table = db.GetTable<Fazenda>();
                // Id 0 marks a farm not yet stored, so it is queued for insert and the database
                // assigns its key.
                if (fazenda.Id == 0)
                {
                    table.InsertOnSubmit(fazenda);
                }
                else if (!IsAttached(fazenda))
                {
                    // A detached farm with an Id is attached as modified so SubmitChanges writes
                    // all its columns; one already attached is tracked by the context and needs no
                    // step.
                    table.Attach(fazenda, true);
                }
                db.SubmitChanges();
                return fazenda;
            }
            catch (Exception e)
            {
                // The ToUpper makes the match case-insensitive, so a unique-key violation becomes
                // the "already registered" message.
                if (e.Message.ToUpper().Contains("_UK"))
                {
                    throw new Exception("Fazenda já cadastrada!");
                }
                // A bare throw keeps the original stack trace for every other failure.
                throw;
            }
        }

        public void Exclui(int idFazenda)
        {
            try
            {
                var db = WorkingUnit.GetDb();
                // Loads the farm first because DeleteOnSubmit needs an entity, not just its key.
                var fazenda = Consulta(idFazenda);
                var table = db.GetTable<Fazenda>();
                table.DeleteOnSubmit(fazenda);
                db.SubmitChanges();
            }
            catch (Exception e)
            {
                // A foreign-key violation means rows still reference this farm, so the message
                // points the user to inactivating it.
                if (e.Message.ToUpper().Contains("_FK"))
                {
                    throw new Exception("Fazenda possui lançamentos. Utilize a opção inativar!");
                }
                throw;
            }
        }

        public List<FazendaProxy> ListaFazendasAtivas()
        {
            var db = WorkingUnit.GetDb();
            // Active means Ativa equal to 1; the projection keeps only Id and Nome, sorted by
            // name.
            var lista = db.Fazendas.Where(f => f.Ativa == 1)
                .OrderBy(f => f.Nome)
                .Select(f => new FazendaProxy
                {
                    Id = f.Id,
                    Nome = f.Nome
                });

            return lista.ToList();
        }
    }
}
