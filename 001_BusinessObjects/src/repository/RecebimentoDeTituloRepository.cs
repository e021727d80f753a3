/*
 * Queries and updates title receipts. It reads the highest receipt id, lists the receipts that
 * belong to one financial movement, and rewrites the receipt date for a movement through a raw SQL
 * command that joins the context's current transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using BusinessObjects.dataContext;
using System.Data.Linq;
using Domain.adapter;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public partial class RecebimentoDeTituloRepository : RepositoryBase, IRecebimentoDeTituloRepository
    {
        public int ConsultaIdDoUltimoRecebimento()
        {
            int idDoUltimoRecebimento;

            try
            {
                // `Max` throws on an empty table, and the catch then yields 0. Because the catch
                // takes every exception, a failed query also returns 0.
                idDoUltimoRecebimento = (from recebimento in Db.GetTable<RecebimentoDeTitulo>()
                                         select recebimento.Id).Max();
            }
            catch (Exception)
            {
                idDoUltimoRecebimento = 0;
            }

            return idDoUltimoRecebimento;
        }

        public List<RecebimentoDeTituloBO> ListaRecebimentosDaMovimentacao(int idMovimentacaoFinanceira)
        {
            return (from p in QueryRecebimentosBO
                    where p.IdMovimentacaoFinanceira == idMovimentacaoFinanceira
                    select p).ToList();                                    
        }

        public void AlteraDataDeRecebimento(int idMovimentacaoFinanceira, DateTime dataRecebimento)
        {
            var cmdUpdate = Db.Connection.CreateCommand();
            // Puts the command in the context's transaction so the update commits or rolls back
            // together with the other work done through `Db`.
            cmdUpdate.Transaction = Db.Transaction;
            // Changes the date on every receipt row of the movement, not on a single receipt. The
            // number of affected rows is not used.
            cmdUpdate.CommandText = "update RecebimentoDeTitulo set dataRecebimento = @dataRecebimento where idMovimentacaoFinanceira = @idMovimentacaoFinanceira;";

            cmdUpdate.AddParameter("@idMovimentacaoFinanceira", idMovimentacaoFinanceira);
            cmdUpdate.AddParameter("@dataRecebimento", dataRecebimento);
            cmdUpdate.ExecuteNonQuery();
        }
    }
}
