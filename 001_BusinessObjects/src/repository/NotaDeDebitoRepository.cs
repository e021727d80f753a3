/*
 * Reads and writes debit note lines through the shared data context, and reads whole notes through
 * a separate DAO. SalvaItem and ExcluiItem only queue their change unless submitChanges is true,
 * so a caller can group several edits and submit them once. Both methods throw when a line with a
 * non-zero Id has no stored row.
 */
using System;
using System.Linq;
using BusinessObjects.dao;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class NotaDeDebitoRepository : RepositoryBase, INotaDeDebitoRepository
    {
        /// <summary>
        /// The line that came from one origin record; null when there is none.
        /// </summary>
        public ItemDeNotaDeDebito ConsultaItem(string origem, int idOrigem)
        {
            // There is no ordering, so if several lines share the same origin pair, the row
            // returned is whichever the database yields first.
            return Db.GetTable<ItemDeNotaDeDebito>().Where(item => item.Origem == origem && item.IdOrigem == idOrigem).FirstOrDefault();
        }

        /// <summary>
        /// The note with its company, client, account and invoice data; null when there is none.
        /// </summary>
        public NotaDeDebito ConsultaNota(int idNota)
        {
            return new NotaDeDebitoDAO().Consulta(idNota);
        }

        public void ExcluiItem(ItemDeNotaDeDebito item, bool submitChanges)
        {
            // The row is found by Id rather than by the instance passed, so a copy that the
            // context does not track can still be deleted.
            var entity = Db.GetTable<ItemDeNotaDeDebito>().Where(i => i.Id == item.Id).FirstOrDefault();

            if (entity == null)
                throw new Exception(String.Format("Item {0} da nota de débito não encontrado!", item.Id));

            Db.GetTable<ItemDeNotaDeDebito>().DeleteOnSubmit(entity);

            if (submitChanges)
                Db.SubmitChanges();
        }

        public void SalvaItem(ItemDeNotaDeDebito item, bool submitChanges)
        {
            // Id 0 marks a line that is not yet stored; the instance itself is queued for insert.
            if (item.Id == 0)
            {
                Db.GetTable<ItemDeNotaDeDebito>().InsertOnSubmit(item);
            }
            else
            {
                var entity = Db.GetTable<ItemDeNotaDeDebito>().Where(i => i.Id == item.Id).FirstOrDefault();

                if (entity == null)
                    throw new Exception(String.Format("Item {0} da nota de débito não encontrado!", item.Id));

                // If the context already tracks this same instance, its edits are already seen.
                // Otherwise only the nine fields below are copied onto the tracked row, so the
                // change is detected at submit.
                if (!ReferenceEquals(entity, item))
                {
                    entity.IdNota = item.IdNota;
                    entity.DataDoDocumento = item.DataDoDocumento;
                    entity.NumeroDoDocumento = item.NumeroDoDocumento;
                    entity.IdFornecedor = item.IdFornecedor;
                    entity.NomeDoFornecedor = item.NomeDoFornecedor;
                    entity.Descricao = item.Descricao;
                    entity.Valor = item.Valor;
                    entity.Origem = item.Origem;
                    entity.IdOrigem = item.IdOrigem;
                }
            }

            // With submitChanges false, nothing reaches the database until SubmitChanges is called
            // on this same context.
            if (submitChanges)
                Db.SubmitChanges();
        }
    }
}
