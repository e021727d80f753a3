/*
 * Reads and saves municipalities, and checks whether an IBGE code is already taken. Every read
 * method loads the matching municipality rows into a list and passes them to join, which matches
 * each one in memory to its state, copies the state's name and abbreviation onto it and sorts the
 * result by name. Salva chooses insert or update from Id, and ExisteCodigoIBGE can be called
 * before it to reject a duplicate code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.entity;


namespace BusinessObjects.dao
{
    public class MunicipioDAO : DAO<Municipio>
    {
        public List<Municipio> Lista()
        {
            IQueryable<Municipio> query = from municipio in db.GetTable<Municipio>().Cast<Municipio>()
                                          select municipio;
            // ToList runs the query first, so join below works on objects already in memory.
            return this.join(query.ToList());
        }

        public Municipio Salva(Municipio municipio)
        {
            try
            {
                // An Id of 0 marks a municipality not yet stored, which is inserted; any other Id
                // is attached as modified so SubmitChanges updates that row.
                if (municipio.Id == 0)
                {
                    db.GetTable<Municipio>().InsertOnSubmit(municipio);
                }
                else
                {
                    db.GetTable<Municipio>().Attach(municipio, true);
                }
                db.SubmitChanges();
            }
            catch (Exception)
            {
                throw;
            }
            return municipio;
        }

        /// <summary>
        /// Excluding the record's own Id lets an update keep its unchanged code without counting as
        /// a duplicate, while a new record with Id 0 is compared against all rows.
        /// </summary>
        public bool ExisteCodigoIBGE(Municipio municipio)
        {
            IQueryable<Municipio> query = from m in db.GetTable<Municipio>().Cast<Municipio>()
                                          where (m.Id != municipio.Id) && (m.CodigoIBGE == municipio.CodigoIBGE)
                                          select m;
            return query.Any();
        }

        public Municipio Consulta(int idMunicipio)
        {
            IQueryable<Municipio> query = from municipio in
                                              db.GetTable<Municipio>().Cast<Municipio>()
                                          where municipio.Id == idMunicipio
                                          select municipio;
            return this.join(query.ToList()).FirstOrDefault<Municipio>();
        }

        public Municipio ConsultaPeloCodigoIBGE(string codigoIBGE)
        {
            IQueryable<Municipio> query = from municipio in
                                              db.GetTable<Municipio>().Cast<Municipio>()
                                          where municipio.CodigoIBGE == codigoIBGE
                                          select municipio;

            // If several rows share the code, the one whose name sorts first is returned.
            return this.join(query.ToList()).FirstOrDefault<Municipio>();
        }

        private List<Municipio> join(List<Municipio> municipios)
        {

            // municipios is an in-memory list, so this is a LINQ to Objects join that reads the
            // states table and drops municipalities whose IdEstado matches no state.
            var join = from municipio in municipios
                           join estado in db.GetTable<UnidadeDaFederacao>().Cast<UnidadeDaFederacao>()
                           on municipio.IdEstado equals estado.Id
                           select new { municipio, estado };

            // The deferred join runs again at the return below, but it yields the same
            // municipality objects from the list, so the names set in this loop remain on them.
            foreach (var obj in join.OrderBy(a => a.municipio.Nome).Select(a => new { a.municipio, a.estado }))
            {
                obj.municipio.NomeDoEstado = obj.estado.Nome;
                obj.municipio.SiglaDoEstado = obj.estado.Sigla;
            }

            return join.OrderBy(a => a.municipio.Nome).Select(c => c.municipio).ToList();
        }
    }
}
