/*
 * Saves and deletes fixed-asset maintenance records and their items through one data context
 * obtained per call. Saving writes the header first, then replaces its stored items with the
 * current ones.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
namespace BusinessObjects.manager {
    public partial class ManutencoesAtivoFixoManager {
        public ManutencaoAtivoFixo Salva(ManutencaoAtivoFixo manutencao) {
            var db = dataContext.WorkingUnit.GetDb();
            // An Id of 0 marks a new record; any other Id updates an existing row by attaching it
            // as modified.
            if (manutencao.Id == 0) {
                db.GetTable<ManutencaoAtivoFixo>().InsertOnSubmit(manutencao);
            } else {
                db.GetTable<ManutencaoAtivoFixo>().Attach(manutencao,true);
            }
            // Submitting here gives a new record its generated Id before the items below are
            // linked to it.
            db.SubmitChanges();
            
            // Every stored item of this maintenance is deleted, and the current list is inserted
            // again.
            List<ItemDeManutencaoAtivoFixo> todos = db.GetTable<ItemDeManutencaoAtivoFixo>().Where(item => item.IdManutencao == manutencao.Id).ToList();
            foreach (var todo in todos) {
                db.GetTable<ItemDeManutencaoAtivoFixo>().DeleteOnSubmit(todo);  
            }
            foreach (var item in manutencao.Itens) {
                // Stops at the first summary item, so neither it nor any item after it is saved.
                if (item.IsSummary)
                    break;
                // Clearing Id and TimeStamp makes each item insert as a new row.
                item.Id = 0;item.TimeStamp = null;
                item.IdManutencao = manutencao.Id;
                db.GetTable<ItemDeManutencaoAtivoFixo>().InsertOnSubmit(item);
            }
            // Applies the item deletes and inserts in one submit.
            db.SubmitChanges();

            // Returns a fresh read of the record rather than the object passed in.
            return Consulta(manutencao.Id);
        }

        public void Exclui(ManutencaoAtivoFixo manutencao) {
            var db = dataContext.WorkingUnit.GetDb();
            // The entity must be attached before this context can delete it.
            db.GetTable<ManutencaoAtivoFixo>().Attach(manutencao);
            db.GetTable<ManutencaoAtivoFixo>().DeleteOnSubmit(manutencao);
            db.SubmitChanges();
        }
    }
}
