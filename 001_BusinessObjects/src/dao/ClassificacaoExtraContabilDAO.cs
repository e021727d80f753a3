/*
 * Reads and writes extra-accounting classifications through the inherited db context: lookup by
 * id, a list ordered by id, save and remove. Each write submits its change immediately.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class ClassificacaoExtraContabilDAO : DAO<ClassificacaoExtraContabil>
    {
        /// <summary>
        /// Null when no classification has this id.
        /// </summary>
        public ClassificacaoExtraContabil Consulta(int id)
        {
            return db.GetTable<ClassificacaoExtraContabil>().Cast<ClassificacaoExtraContabil>().Where(c => c.Id == id).FirstOrDefault();
        }

        public IEnumerable<ClassificacaoExtraContabil> Lista()
        {
            return db.GetTable<ClassificacaoExtraContabil>().OrderBy(c => c.Id).ToList();
        }

        /// <summary>
        /// Id 0 marks a new classification to insert, and any other id is attached as existing. A
        /// single SubmitChanges then writes it.
        /// </summary>
        public ClassificacaoExtraContabil Salva(ClassificacaoExtraContabil classificacao)
        {
            if (classificacao.Id == 0)
            {
                db.GetTable<ClassificacaoExtraContabil>().InsertOnSubmit(classificacao);
            }
            else
            {
                attach(classificacao);
            }
            db.SubmitChanges();
            return classificacao;
        }

        public void Remove(ClassificacaoExtraContabil classificacao)
        {
            // Attaching first gives DeleteOnSubmit an entity the context tracks, so a
            // classification loaded elsewhere can still be deleted.
            attach(classificacao);
            db.GetTable<ClassificacaoExtraContabil>().DeleteOnSubmit(classificacao);
            db.SubmitChanges();
        }
    }
}
