/*
 * Loads the equivalence rows of one domain into an EquivalenciasDTO and saves such a DTO back.
 * Reading goes through a shared projection of EquivalenciaEntity onto the DTO row type. Saving
 * loads the domain's current entities keyed by Id and copies each DTO row onto its matching or a
 * fresh entity through EquivalenciaAdapter. It queues the new ones for insert and submits
 * everything in one call.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.adapter;

namespace BusinessObjects.repository
{
    public class EquivalenciaRepository : RepositoryBase
    {
        /// <summary>
        /// The projection stays an IQueryable, so the domain filter added by ListaEquivalencias is
        /// composed into the same query.
        /// </summary>
        private IQueryable<EquivalenciasDTO.Equivalencia> QueryEquivalenciasDTO
        {
            get
            {
                var query = Db.GetTable<EquivalenciaEntity>()
                              .Select(equivalencia => new EquivalenciasDTO.Equivalencia
                              {
                                  Dominio = equivalencia.Dominio,
                                  Id = equivalencia.Id,
                                  TimeStamp = equivalencia.TimeStamp,
                                  Variavel = equivalencia.Variavel,
                                  ValorOriginal = equivalencia.ValorOriginal,
                                  ValorEquivalente = equivalencia.ValorEquivalente
                              });
                return query;
            }
        }

        public EquivalenciasDTO ListaEquivalencias(string dominio)
        {
            var equivalencias = new EquivalenciasDTO { Dominio = dominio };

            equivalencias.Equivalencias = QueryEquivalenciasDTO.Where(e=>e.Dominio == dominio).ToList();

            return equivalencias;
        }

        public void SalvaEquivalencias(EquivalenciasDTO equivalencias)
        {
            var table = Db.GetTable<EquivalenciaEntity>();
            var adapter = new EquivalenciaAdapter();

            // Stored rows of the domain that are missing from the DTO are left as they are, not
            // deleted.
            var linhasAtuais = table.Where(e => e.Dominio == equivalencias.Dominio )
                                    .ToDictionary(e=>e.Id);

            foreach (var dtoLinha in equivalencias.Equivalencias)
            {
                // A DTO row whose Id is not among the stored rows, such as a new line, gets a new
                // entity.
                var entityLinha = linhasAtuais.ContainsKey(dtoLinha.Id) ? linhasAtuais[dtoLinha.Id] : new EquivalenciaEntity();
                
                adapter.Adapta(equivalencias.Dominio, dtoLinha, entityLinha);

                // Entities still at Id 0 after adaptation are queued for insert. Existing tracked
                // entities are written by SubmitChanges through change tracking.
                if (entityLinha.Id == 0)
                {
                    table.InsertOnSubmit(entityLinha);
                }
            }

            Db.SubmitChanges();
        }
    }
}
