/*
 * Reads, inserts and deletes MovimentacaoFinanceira rows through the data context from
 * WorkingUnit.GetDb(). Each read builds a filtered query and passes it to join, which adds the
 * linked debit note number and client name to each movement before it is returned. Inserts turn
 * the two foreign-key failures into short messages and rethrow any other error unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class MovimentacaoFinanceiraDAO : GenericDAO<MovimentacaoFinanceira>
    {
        /// <summary>
        /// Returns the account's movements whose bank document number is in the given list. An
        /// empty list matches nothing, so it returns an empty result.
        /// </summary>
        public List<MovimentacaoFinanceira> Lista(int idContaCorrente, List<string> numerosDosDocumentosBancarios)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from movimentacao in db.GetTable<MovimentacaoFinanceira>()
                        where movimentacao.IdContaCorrente == idContaCorrente &&
                              numerosDosDocumentosBancarios.Contains(movimentacao.NumeroDoDocumentoBancario)
                        select movimentacao;

            return join(query);
        }

        /// <summary>
        /// Picks movements whose Situacao is exactly "N" or "C". Any other value, including null,
        /// is left out.
        /// </summary>
        public List<MovimentacaoFinanceira> ListaMovimentacoesAReconciliar(int idContaCorrente)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from movimentacao in db.GetTable<MovimentacaoFinanceira>()
                        where movimentacao.IdContaCorrente == idContaCorrente &&
                              (movimentacao.Situacao == "N" ||
                               movimentacao.Situacao == "C")
                        select movimentacao;

            return join(query);
        }

        /// <summary>
        /// Returns null when no row has this Id. If the join yields more than one row for the
        /// movement, the first one is taken.
        /// </summary>
        public MovimentacaoFinanceira Consulta(int idMovimentacao)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from m in db.GetTable<MovimentacaoFinanceira>().Cast<MovimentacaoFinanceira>()
                        where m.Id == idMovimentacao
                        select m;
            return join(query).FirstOrDefault();
        }

        /// <summary>
        /// Both date bounds are inclusive. If DataVencimento holds a time, a dataFinal at midnight
        /// leaves out later times that day. Rows with Situacao "R" are dropped unless
        /// incluirReconciliados is true. Sorting by Id after the due date gives rows with the same
        /// date a fixed order.
        /// </summary>
        public List<MovimentacaoFinanceira> Lista(int idContaCorrente, DateTime dataInicial, DateTime dataFinal,
                                                  bool incluirReconciliados)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from movimentacao in db.GetTable<MovimentacaoFinanceira>()
                        where movimentacao.IdContaCorrente == idContaCorrente &&
                              movimentacao.DataVencimento >= dataInicial &&
                              movimentacao.DataVencimento <= dataFinal &&
                              (incluirReconciliados || movimentacao.Situacao != "R")
                        orderby movimentacao.DataVencimento, movimentacao.Id
                        select movimentacao;
            return join(query);
        }

        /// <summary>
        /// Same filter and order as the date overload, with no date range.
        /// </summary>
        public List<MovimentacaoFinanceira> Lista(int idContaCorrente, bool incluirReconciliados)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from movimentacao in db.GetTable<MovimentacaoFinanceira>()
                        where movimentacao.IdContaCorrente == idContaCorrente &&
                              (incluirReconciliados || movimentacao.Situacao != "R")
                        orderby movimentacao.DataVencimento, movimentacao.Id
                        select movimentacao;
            return join(query);
        }

        /// <summary>
        /// An error recorded on the entity by Save is raised as an exception here, so callers never
        /// get back an entity that has errors.
        /// </summary>
        public MovimentacaoFinanceira Salva(MovimentacaoFinanceira movimentacao)
        {
            Save(movimentacao);

            if (movimentacao.HasErrors)
            {
                throw new Exception("Falha ao salvar movimentação!");
            }

            return movimentacao;
        }

        /// <summary>
        /// The message is upper-cased before the check, so the constraint name matches in any case.
        /// FK01 is tested first, and any other failure is rethrown with its original stack.
        /// </summary>
        public void IncluiMovimentacao(MovimentacaoFinanceira movimentacao)
        {
            try
            {
                AppDataContext db = WorkingUnit.GetDb();
                db.GetTable<MovimentacaoFinanceira>().InsertOnSubmit(movimentacao);
                db.SubmitChanges();
            }
            catch (Exception e)
            {
                if (e.Message.ToUpper().Contains("MOVIMENTACAOFINANCEIRA_FK01"))
                {
                    throw new Exception("Conta corrente não cadastrada!");
                }
                if (e.Message.ToUpper().Contains("MOVIMENTACAOFINANCEIRA_FK02"))
                {
                    throw new Exception("Conciliação inexistente!");
                }
                throw;
            }
        }

        /// <summary>
        /// Every entity is queued first and then sent in one SubmitChanges call. An empty sequence
        /// queues nothing. Errors are mapped the same way as in IncluiMovimentacao.
        /// </summary>
        public void IncluiMovimentacoes(IEnumerable<MovimentacaoFinanceira> movimentacoes)
        {
            try
            {
                AppDataContext db = WorkingUnit.GetDb();
                foreach (MovimentacaoFinanceira movimentacao in movimentacoes)
                {
                    db.GetTable<MovimentacaoFinanceira>().InsertOnSubmit(movimentacao);
                }
                db.SubmitChanges();
            }
            catch (Exception e)
            {
                if (e.Message.ToUpper().Contains("MOVIMENTACAOFINANCEIRA_FK01"))
                {
                    throw new Exception("Conta corrente não cadastrada!");
                }
                if (e.Message.ToUpper().Contains("MOVIMENTACAOFINANCEIRA_FK02"))
                {
                    throw new Exception("Conciliação inexistente!");
                }
                throw;
            }
        }

        public void Exclui(MovimentacaoFinanceira movimentacao)
        {
            AppDataContext db = WorkingUnit.GetDb();
            db.GetTable<MovimentacaoFinanceira>().DeleteOnSubmit(movimentacao);
            db.SubmitChanges();
        }

        /// <summary>
        /// Left join with the debit note item the movement was posted to as a reimbursable
        /// expense (origin "Movimentação Financeira"), so the movement shows its note as
        /// "number - client".
        /// </summary>
        private List<MovimentacaoFinanceira> join(IQueryable<MovimentacaoFinanceira> movimentacoes)
        {
            AppDataContext db = WorkingUnit.GetDb();
            // Each step is a left join, so a movement with no item, note or client is still
            // returned and those columns are null. A movement linked to several items comes back
            // once per item.
            var query = from movimentacao in movimentacoes
                        join item in db.GetTable<ItemDeNotaDeDebito>().Where(i => i.Origem == "Movimentação Financeira") on movimentacao.Id equals item.IdOrigem into itens
                        from item in itens.DefaultIfEmpty()
                        join nota in db.GetTable<NotaDeDebito>() on item.IdNota equals nota.Id into notas
                        from nota in notas.DefaultIfEmpty()
                        join cliente in db.GetTable<ClienteFornecedorEntity>() on nota.IdCliente equals cliente.Id into clientes
                        from cliente in clientes.DefaultIfEmpty()
                        select new { movimentacao, idNotaDeDebito = (int?)nota.Id, nomeDoCliente = cliente.Nome };
            var lista = new List<MovimentacaoFinanceira>();
            foreach (var row in query)
            {
                row.movimentacao.IdNotaDeDebito = row.idNotaDeDebito;
                // Example: note 12 for client "X" gives "12 - X". If the note has no client, the
                // null name formats as empty, giving "12 - ". With no note, the description is an
                // empty string.
                row.movimentacao.DescricaoDaNotaDeDebito = row.idNotaDeDebito == null ? string.Empty : String.Format("{0} - {1}", row.idNotaDeDebito, row.nomeDoCliente);
                lista.Add(row.movimentacao);
            }
            return lista;
        }
    }
}
