/*
 * Reads and saves Servico rows, filling each read service's unit abbreviation from
 * UnidadeDeMedida. Lista and Consulta both pass their query through join, which runs it and copies
 * the abbreviation onto the entities; Salva inserts or updates by Id and commits immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ServicoDAO : DAO<Servico>
    {
        public List<Servico> Lista()
        {
            var servicos = from servico in db.GetTable<Servico>()
                           select servico;
            // join runs the query and returns a filled list rather than a deferred query.
            return join(servicos);
        }
        
        public Servico Consulta(int idServico)
        {
            var servico = from s in db.GetTable<Servico>()
                           where s.Id == idServico
                           select s;

            // join materializes every match before FirstOrDefault picks one, and the result is
            // null when no service has this Id.
            return join(servico).FirstOrDefault();
        }

        public Servico Salva(Servico servico)
        {
            try
            {
                if (servico.Id == 0)
                {
                    db.GetTable<Servico>().InsertOnSubmit(servico);
                }
                else
                {
                    db.GetTable<Servico>().Attach(servico, true);
                }

                db.SubmitChanges();
            }
            catch (Exception ex)
            {
                if (ex.Message.ToUpper().Contains("SERVICO_UK01"))
                {
                    throw new Exception("Já existe um serviço com o mesmo nome!");
                }

                throw;
            }
            return servico;
        }

        private List<Servico> join(IQueryable<Servico> servicos)
        {
            // Group join keeps each service paired with its possibly empty set of matching units.
            var servicoWithUnidade = from servico in servicos
                                     join unidade in db.GetTable<UnidadeDeMedida>() on servico.IdUnidadeDeMedida equals unidade.Id into unidades
                                     select new { servico, unidades };

            // DefaultIfEmpty turns the group join into a left outer join: a service with no
            // matching unit still appears once, paired with a null unit.
            var withAbreviatura = from t in servicoWithUnidade
                                  from unidade in t.unidades.DefaultIfEmpty()
                                  select new { t.servico, unidade };

            List<Servico> servicosComAbreviatura = new List<Servico>();

            foreach (var item in withAbreviatura)
            {
                // Writes onto the entity itself; a missing unit gives an empty abbreviation, not
                // null.
                item.servico.AbreviaturaDaUnidadeDeMedida = item.unidade == null ? string.Empty : item.unidade.Abreviatura;
                servicosComAbreviatura.Add(item.servico);
            }

            return servicosComAbreviatura;
        }

    }
}
