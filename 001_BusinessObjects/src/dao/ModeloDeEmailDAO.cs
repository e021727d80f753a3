/*
 * Reads and writes e-mail templates, each picked by type and company; Salva inserts a template
 * whose Id is 0 and otherwise passes it to the base class's attach, then submits.
 */
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ModeloDeEmailDAO : DAO<ModeloDeEmail>
    {
        /// <summary>
        /// The company's e-mail template of one type; null when there is none.
        /// </summary>
        public ModeloDeEmail Consulta(string tipo, int idEmpresa)
        {
            var query = from modelo in db.GetTable<ModeloDeEmail>()
                        where modelo.Tipo == tipo && modelo.IdEmpresa == idEmpresa
                        select modelo;
            return query.FirstOrDefault();
        }

        public ModeloDeEmail Salva(ModeloDeEmail modelo)
        {
            // Id 0 marks an unsaved template; any other id is taken as a stored row.
            if (modelo.Id == 0)
            {
                db.GetTable<ModeloDeEmail>().InsertOnSubmit(modelo);
            }
            else
            {
                attach(modelo);
            }
            db.SubmitChanges();
            return modelo;
        }
    }
}
