/*
 * Lists, fetches, saves and deletes animal breeds. Reads go through a query that projects the
 * table into DTOs. Each write adapts a DTO onto an entity and submits at once, and a save copies
 * the row's new Id or TimeStamp back onto the DTO.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Domain.interfaces;
using Domain.entity;
using Domain.dto;
using System.Linq.Expressions;
using BusinessObjects.dataContext;
using Domain.adapter;

namespace BusinessObjects.repository
{
    public class RacaAnimalRepository : RepositoryBase
    {
        /// <summary>
        /// The projection runs inside the query, so only Id, Nome and TimeStamp are read for each
        /// row.
        /// </summary>
        private IQueryable<RacaAnimalDTO> QueryRacaAnimalDTO
        {
            get
            {
                var resultado = Db.GetTable<RacaAnimalEntity>().Select(raca => new RacaAnimalDTO
                {
                    Id = raca.Id,
                    Nome = raca.Nome,
                    TimeStamp = raca.TimeStamp
                });
                return resultado;
            }
        }

        public List<RacaAnimalDTO> ListaRacas()
        {
            return QueryRacaAnimalDTO.ToList();
        }

        public RacaAnimalDTO ConsultaRaca(int idRaca)
        {
            // Returns null when no breed has that id.
            return QueryRacaAnimalDTO.FirstOrDefault(l => l.Id == idRaca);
        }

        public void SalvaRaca(RacaAnimalDTO raca)
        {
            try
            {
                // Id 0 means insert. Any other value updates the existing row with that id, and
                // fails if the row is absent.
                if (raca.Id == 0)
                {
                    var entity = new RacaAnimalEntity();
                    var adapter = new RacaAnimalAdapter();
                    adapter.Adapta(raca, entity);
                    Db.GetTable<RacaAnimalEntity>().InsertOnSubmit(entity);
                    Db.SubmitChanges();
                    // Id and TimeStamp exist only after the submit, so they are copied back to let
                    // the caller see the stored row.
                    raca.Id = entity.Id;
                    raca.TimeStamp = entity.TimeStamp;
                }
                else
                {
                    var entity = Db.GetTable<RacaAnimalEntity>().Cast<RacaAnimalEntity>().FirstOrDefault(t => t.Id == raca.Id);
                    if (entity == null)
                        throw new Exception(string.Format("Raça {0} não cadastrada!", raca.Id));
                    var adapter = new RacaAnimalAdapter();
                    adapter.Adapta(raca, entity);
                    Db.SubmitChanges();
                    // Keeps the DTO's TimeStamp equal to the value the row holds after this
                    // update.
                    raca.TimeStamp = entity.TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // Any message containing "_UK" is reported as a duplicate breed. Every other
                // error, including the not-found one above, is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("_UK")) throw new Exception("Raça já cadastrada!");
                throw;
            }
        }

        public void ExcluiRaca(int idRaca)
        {
            var raca = Db.GetTable<RacaAnimalEntity>().Cast<RacaAnimalEntity>().FirstOrDefault(r => r.Id == idRaca);
            if (raca == null)
                throw new Exception(string.Format("Raça {0} não cadastrada!", idRaca));
            // The delete is submitted immediately. An id with no row raises the not-found message
            // above instead.
            Db.GetTable<RacaAnimalEntity>().DeleteOnSubmit(raca);
            Db.SubmitChanges();
        }
    }
}
