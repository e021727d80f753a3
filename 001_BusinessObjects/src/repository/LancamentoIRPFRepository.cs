/*
 * Stores and removes rural income-tax entries and their lines through the shared data context.
 * Inclui and Salva both submit twice. The first submit gives each entry its Id, and the second
 * writes the lines that incluiPartidas creates with that Id. The three delete methods each build a
 * query of entries and pass it to exclui, which deletes the matching lines and then the entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Rural income-tax (IRPF) entries, each made from one journal entry (IdOrigem) and holding its
    /// lines (PartidaIRPF).
    /// </summary>
    public class LancamentoIRPFRepository : RepositoryBase, ILancamentoIRPFRepository
    {
        public void ExcluiLancamentosAPartirDe(DateTime dataInicial)
        {
            // Compares the full DateTime, so an entry whose DataReferencia equals dataInicial is
            // also removed.
            var lancamentos = Db.GetTable<LancamentoIRPFEntity>().Where(l => l.DataReferencia >= dataInicial);
            exclui(lancamentos);
        }

        public void ExcluiLancamentosDasOrigens(IEnumerable<int> idsOrigens)
        {
            // The ids are read into a list once, so the caller's enumerable is enumerated a single
            // time; an empty list matches no entry and removes nothing.
            var ids = idsOrigens.ToList();
            var lancamentos = Db.GetTable<LancamentoIRPFEntity>().Where(l => ids.Contains(l.IdOrigem));
            exclui(lancamentos);
        }

        public void ExcluiLancamentoDaOrigem(int idOrigem)
        {
            // Every entry with this origin is removed, not just the first.
            var lancamentos = Db.GetTable<LancamentoIRPFEntity>().Where(l => l.IdOrigem == idOrigem);
            exclui(lancamentos);
        }

        /// <summary>
        /// The entries are inserted together first, so that each has its Id before its lines are
        /// inserted.
        /// </summary>
        public void Inclui(IEnumerable<LancamentoIRPFBO> lancamentos)
        {
            var adapter = new LancamentoIRPFAdapter();
            // Keeps each business object with the entity queued for it, so that after the submit
            // the generated Id and TimeStamp can be copied back to the right object.
            var entities = new List<KeyValuePair<LancamentoIRPFBO, LancamentoIRPFEntity>>();

            foreach (var lancamento in lancamentos)
            {
                var entity = new LancamentoIRPFEntity();
                adapter.Adapta(lancamento, entity);
                Db.GetTable<LancamentoIRPFEntity>().InsertOnSubmit(entity);
                entities.Add(new KeyValuePair<LancamentoIRPFBO, LancamentoIRPFEntity>(lancamento, entity));
            }

            Db.SubmitChanges();

            foreach (var par in entities)
            {
                // Must come before incluiPartidas, which sets each line's IdLancamento from
                // lancamento.Id; without it every line of a new entry would point to Id 0.
                par.Key.Id = par.Value.Id;
                par.Key.TimeStamp = par.Value.TimeStamp;
                incluiPartidas(par.Key);
            }

            // Writes all lines queued by the loop; with no entries, both submits have nothing to
            // write.
            Db.SubmitChanges();
        }

        /// <summary>
        /// Saves the entry and writes its lines again as they are now.
        /// </summary>
        public void Salva(LancamentoIRPFBO lancamento)
        {
            var adapter = new LancamentoIRPFAdapter();
            LancamentoIRPFEntity entity;

            // Id 0 marks an entry not yet stored.
            if (lancamento.Id == 0)
            {
                entity = new LancamentoIRPFEntity();
                adapter.Adapta(lancamento, entity);
                Db.GetTable<LancamentoIRPFEntity>().InsertOnSubmit(entity);
            }
            else
            {
                entity = Db.GetTable<LancamentoIRPFEntity>().Where(l => l.Id == lancamento.Id).FirstOrDefault();

                if (entity == null)
                    throw new Exception(String.Format("Lançamento IRPF {0} não encontrado!", lancamento.Id));

                adapter.Adapta(lancamento, entity);

                // The stored lines are deleted rather than matched, because incluiPartidas inserts
                // every line in Partidas again.
                var partidas = Db.GetTable<PartidaIRPFEntity>().Where(p => p.IdLancamento == lancamento.Id).ToList();
                Db.GetTable<PartidaIRPFEntity>().DeleteAllOnSubmit(partidas);
            }

            // Applies the entry and the deleted lines, and gives a new entry its Id before the
            // lines are built.
            Db.SubmitChanges();

            lancamento.Id = entity.Id;
            lancamento.TimeStamp = entity.TimeStamp;

            incluiPartidas(lancamento);

            Db.SubmitChanges();
        }

        private void incluiPartidas(LancamentoIRPFBO lancamento)
        {
            var adapter = new LancamentoIRPFAdapter();

            foreach (var partida in lancamento.Partidas)
            {
                // Also written onto the business object, not only onto the entity.
                partida.IdLancamento = lancamento.Id;

                var entity = new PartidaIRPFEntity();
                adapter.Adapta(partida, entity);
                // Forced to 0 so each line is inserted as a new row, even when the business object
                // still holds the Id of a line that Salva just deleted.
                entity.Id = 0;
                Db.GetTable<PartidaIRPFEntity>().InsertOnSubmit(entity);
            }
        }

        /// <summary>
        /// Lines first, then the entries they belong to.
        /// </summary>
        private void exclui(IQueryable<LancamentoIRPFEntity> lancamentos)
        {
            var partidas = from partida in Db.GetTable<PartidaIRPFEntity>()
                           join lancamento in lancamentos on partida.IdLancamento equals lancamento.Id
                           select partida;

            Db.GetTable<PartidaIRPFEntity>().DeleteAllOnSubmit(partidas.ToList());
            // The lines are submitted as their own step, before the entries are loaded and
            // deleted.
            Db.SubmitChanges();

            Db.GetTable<LancamentoIRPFEntity>().DeleteAllOnSubmit(lancamentos.ToList());
            Db.SubmitChanges();
        }
    }
}
