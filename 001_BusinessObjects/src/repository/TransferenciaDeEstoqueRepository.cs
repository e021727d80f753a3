/*
 * Reads, saves and deletes stock transfer rows through the Db context. Consulta builds the BO
 * inside the query and then fills its two locations and its item through their own repositories.
 * Salva inserts or updates and copies the generated Id and TimeStamp back onto the BO. Exclui
 * deletes only the transfer row.
 */
using System;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Transfers of an item (and lot) from one storage location to another; the stock movements
    /// of a transfer have origin "Transferência" and are kept by MovimentoDeEstoqueRepository.
    /// </summary>
    public class TransferenciaDeEstoqueRepository : RepositoryBase
    {
        /// <summary>
        /// The transfer with its locations and item; null when there is none.
        /// </summary>
        public TransferenciaDeEstoqueBO Consulta(int idTransferencia)
        {
            // The BO is built in the query itself, so only these columns are read; FirstOrDefault
            // gives null when no row has the id.
            var transferencia = (from t in Db.GetTable<TransferenciaDeEstoque>()
                                 where t.Id == idTransferencia
                                 select new TransferenciaDeEstoqueBO
                                 {
                                     Id = t.Id,
                                     TimeStamp = t.TimeStamp,
                                     DataReferencia = t.DataReferencia,
                                     IdLocalDeOrigem = t.IdLocalDeOrigem,
                                     IdLocalDeDestino = t.IdLocalDeDestino,
                                     IdItemDeEstoque = t.IdItemDeEstoque,
                                     NumeroDoLote = t.NumeroDoLote,
                                     Quantidade = t.Quantidade
                                 }).FirstOrDefault();

            if (transferencia == null)
                return null;

            // Each related object is read by a new repository instance, one call per lookup.
            transferencia.LocalDeOrigem = new LocalDeArmazenagemRepository().ConsultaLocal(transferencia.IdLocalDeOrigem);
            transferencia.LocalDeDestino = new LocalDeArmazenagemRepository().ConsultaLocal(transferencia.IdLocalDeDestino);
            transferencia.ItemDeEstoque = new ItemDeEstoqueRepository().ConsultaItem(transferencia.IdItemDeEstoque);

            return transferencia;
        }

        public void Salva(TransferenciaDeEstoqueBO transferencia)
        {
            TransferenciaDeEstoque entity;

            // Id 0 marks a new transfer; the adapter copies the BO onto a fresh entity queued for
            // insert.
            if (transferencia.Id == 0)
            {
                entity = new TransferenciaDeEstoque();
                new TransferenciaDeEstoqueAdapter().Adapta(transferencia, entity);
                Db.GetTable<TransferenciaDeEstoque>().InsertOnSubmit(entity);
            }
            else
            {
                entity = Db.GetTable<TransferenciaDeEstoque>().Where(t => t.Id == transferencia.Id).FirstOrDefault();

                // A non-zero Id that matches no stored row throws instead of being inserted.
                if (entity == null)
                    throw new Exception(String.Format("Transferência {0} não encontrada!", transferencia.Id));

                new TransferenciaDeEstoqueAdapter().Adapta(transferencia, entity);
            }

            // One submit writes either the insert or the update.
            Db.SubmitChanges();

            // The movements built next take the transfer's Id as their origin.
            transferencia.Id = entity.Id;
            transferencia.TimeStamp = entity.TimeStamp;
        }

        public void Exclui(int idTransferencia)
        {
            var entity = Db.GetTable<TransferenciaDeEstoque>().Where(t => t.Id == idTransferencia).FirstOrDefault();

            if (entity == null)
                throw new Exception(String.Format("Transferência {0} não encontrada!", idTransferencia));

            // Only the transfer row is deleted here; its stock movements are not touched by this
            // method.
            Db.GetTable<TransferenciaDeEstoque>().DeleteOnSubmit(entity);
            Db.SubmitChanges();
        }
    }
}
