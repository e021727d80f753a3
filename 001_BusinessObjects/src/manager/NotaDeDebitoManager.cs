/*
 * Loads debit notes with their items and, for invoiced notes, a due date taken from the invoice's
 * receivables. It also adds and removes the reimbursable-expense items that feed those notes.
 * Three LancaDespesaAReembolsar overloads build an item from a financial movement, a payable or a
 * supplier invoice. Each refuses to add to a missing or already invoiced note, then inserts
 * through the shared WorkingUnit data context. Removal refuses any item already tied to an invoice
 * (IdFatura set). Only Consulta and Lista(List<int>) attach due dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.entity;
using Domain.bo;
using System.ComponentModel;
using Domain.adapter;
using Domain.service;
using BusinessObjects.repository;
using BusinessObjects.dataContext;
using Domain.dto;

namespace BusinessObjects.manager
{
    /// <remarks>
    /// Classe de negócio relativa as notas de debitos
    /// </remarks>
    public class NotaDeDebitoManager
    {
        public List<ResumoDeNotasDeDebitosDTO> ListaResumo() 
        {
             return new NotaDeDebitoDAO().ListaResumo();
        }

        /// <summary>
        /// Notes of one company for a year and month. Items are fetched for all notes in one query
        /// and grouped by note id. No due dates are attached here.
        /// </summary>
        public List<NotaDeDebito> Lista(int idEmpresa, int ano, int mes)
        {
            List<NotaDeDebito> notas = new NotaDeDebitoDAO().Lista(idEmpresa, ano, mes);

            List<int> idsNotas = notas.Select(nota => nota.Id).ToList();

            var lookupItens = new ItemDeNotaDeDebitoDAO().Lista(idsNotas).ToLookup(item => item.IdNota);

            foreach (NotaDeDebito nota in notas)
            {
                nota.Itens = lookupItens.Contains(nota.Id) ? new BindingList<ItemDeNotaDeDebito>(lookupItens[nota.Id].ToList()) : new BindingList<ItemDeNotaDeDebito>();
            }

            return notas;
        }

        /// <summary>
        /// Items are queried by the requested ids, not by the notes found. anexaVencimentos then
        /// fills DataDeVencimento for the notes that have an invoice.
        /// </summary>
        public List<NotaDeDebito> Lista(List<int> idsNotas)
        {
            List<NotaDeDebito> notas = new NotaDeDebitoDAO().Lista(idsNotas);

            var lookupItens = new ItemDeNotaDeDebitoDAO().Lista(idsNotas).ToLookup(item => item.IdNota);

            foreach (NotaDeDebito nota in notas)
            {
                nota.Itens = lookupItens.Contains(nota.Id) ? new BindingList<ItemDeNotaDeDebito>(lookupItens[nota.Id].ToList()) : new BindingList<ItemDeNotaDeDebito>();
            }
            anexaVencimentos(notas);
            return notas;
        }

        /// <summary>
        /// An empty list is returned before loading when no debit note is linked to the given
        /// invoices, which avoids queries with an empty id list. Due dates are not attached.
        /// </summary>
        public List<NotaDeDebito> ListaNotasVinculadasAFaturas(IEnumerable<int> idsFaturas)
        {
            List<int> idsNotasDebito = new NotaDeDebitoDAO().ListaIdsDeNotasVinculadasAFaturas(idsFaturas);
            if (!idsNotasDebito.Any())
            {
                return new List<NotaDeDebito>();
            }

            List<NotaDeDebito> notas = new NotaDeDebitoDAO().Lista(idsNotasDebito);

            var lookupItens = new ItemDeNotaDeDebitoDAO().Lista(idsNotasDebito).ToLookup(item => item.IdNota);

            foreach (NotaDeDebito nota in notas)
            {
                nota.Itens = lookupItens.Contains(nota.Id) ? new BindingList<ItemDeNotaDeDebito>(lookupItens[nota.Id].ToList()) : new BindingList<ItemDeNotaDeDebito>();
            }

            return notas;
        }

        /// <summary>
        /// Returns null for an unknown id. Otherwise it loads the items and the due date the same
        /// way the batch methods do.
        /// </summary>
        public NotaDeDebito Consulta(int idNota)
        {
            NotaDeDebito nota = new NotaDeDebitoDAO().Consulta(idNota);
            if (nota == null)
            {
                return null;
            }
            List<ItemDeNotaDeDebito> itens = new ItemDeNotaDeDebitoDAO().Lista(idNota);
            nota.Itens = new BindingList<ItemDeNotaDeDebito>(itens);
            anexaVencimentos(new List<NotaDeDebito>{ nota });
            return nota;
        }

        /// <summary>
        /// The note is saved first so that nota.Id is available as the parent id when the items are
        /// saved.
        /// </summary>
        public NotaDeDebito SalvaNota(NotaDeDebito nota)
        {
            new NotaDeDebitoDAO().Salva(nota);
            new ItemDeNotaDeDebitoDAO().Salva(nota.Itens, nota.Id);
            return nota;
        }

        public void Exclui(NotaDeDebito nota)
        {
            DAO<NotaDeDebito>.Delete(nota);
        }

        /// <summary>
        /// Finds the single item created from the given origin and source id. A missing item is a
        /// silent no-op, and an item whose IdFatura is set blocks the deletion.
        /// </summary>
        public void ExcluiDespesaAReembolsar(string origem, int idOrigem)
        {
            ItemDeNotaDeDebito item = new ItemDeNotaDeDebitoDAO().Consulta(origem, idOrigem);
            if (item == null)
            {
                return;
            }
            if (item.IdFatura.HasValue)
            {
                throw new Exception($"Nota de débito {item.IdNota} já faturada!");
            }

            var db = WorkingUnit.GetDb();
            db.GetTable<ItemDeNotaDeDebito>().DeleteOnSubmit(item);
            db.SubmitChanges();
        }

        /// <summary>
        /// The check runs before any delete. If even one item is invoiced, nothing is removed,
        /// because all deletions go in a single SubmitChanges.
        /// </summary>
        public void ExcluiDespesasAReembolsar(string origem, IEnumerable<int> idsOrigens)
        {
            List<ItemDeNotaDeDebito> itens = new ItemDeNotaDeDebitoDAO().Lista(origem, idsOrigens);
            if (!itens.Any())
            {
                return;
            }
            if (itens.Any(i => i.IdFatura.HasValue))
            {
                throw new Exception("Há uma ou mais notas de débito já faturadas!");
            }

            var db = WorkingUnit.GetDb();
            db.GetTable<ItemDeNotaDeDebito>().DeleteAllOnSubmit(itens);
            db.SubmitChanges();
        }

        /// <summary>
        /// The reimbursable amount comes from the movement's accounting entries measured against
        /// the parametrized reimbursable-expenses account. A zero amount returns before
        /// IdNotaDeDebito is read, so a movement with nothing to reimburse needs no note.
        /// </summary>
        public void LancaDespesaAReembolsar(MovimentacaoFinanceira movimentacao)
        {
            var db = WorkingUnit.GetDb();
            ContaContabilBO contaContabil = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");

            decimal valorParaReembolso = new LancamentoContabilFacilities().ValorDespesasAReembolsar(contaContabil, new PartidaContabilAdapter().Adapta(movimentacao.LancamentoContabil.Partidas));
            if (valorParaReembolso == 0)
            {
                return;
            }

            // IdNotaDeDebito.Value throws if the movement carries no note id while the amount is
            // nonzero.
            NotaDeDebito nota = new NotaDeDebitoManager().Consulta(movimentacao.IdNotaDeDebito.Value);
            if (nota == null)
            {
                throw new Exception($"Nota de débito {movimentacao.IdNotaDeDebito.Value} não encontrada!");
            }
            if (nota.IdFatura.HasValue)
            {
                throw new Exception($"Nota de débito {movimentacao.IdNotaDeDebito.Value} já faturada!");
            }
            ItemDeNotaDeDebito item = new ItemDeNotaDeDebito();
            item.IdNota = movimentacao.IdNotaDeDebito.Value;
            item.Origem = "Movimentação Financeira";
            item.IdOrigem = movimentacao.Id;
            item.DataDoDocumento = movimentacao.Data;
            item.Descricao = movimentacao.Descricao;
            item.NomeDoFornecedor = movimentacao.NomeFavorecido;
            // A supplier id of 0 is stored as null, meaning no supplier.
            item.IdFornecedor = movimentacao.IdClienteFornecedor == 0 ? (int?)null : movimentacao.IdClienteFornecedor;
            item.NumeroDoDocumento = movimentacao.NumeroDoDocumento;
            item.Valor = valorParaReembolso;

            db.GetTable<ItemDeNotaDeDebito>().InsertOnSubmit(item);
            db.SubmitChanges();
        }

        /// <summary>
        /// Same flow as the movement overload, but the partidas are passed without adapting, and a
        /// payable with no accounting entry is skipped before the amount is computed.
        /// </summary>
        public void LancaDespesaAReembolsar(ContaAPagar contaAPagar)
        {
            var db = WorkingUnit.GetDb();
            ContaContabilBO contaContabil = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");

            if (contaAPagar.LancamentoContabil == null)
            {
                return;
            }

            decimal valorParaReembolso = new LancamentoContabilFacilities().ValorDespesasAReembolsar(contaContabil, contaAPagar.LancamentoContabil.Partidas);
            if (valorParaReembolso == 0)
            {
                return;
            }

            NotaDeDebito nota = new NotaDeDebitoManager().Consulta(contaAPagar.IdNotaDeDebito.Value);
            if (nota == null)
            {
                throw new Exception($"Nota de débito {contaAPagar.IdNotaDeDebito.Value} não encontrada!");
            }
            if (nota.IdFatura.HasValue)
            {
                throw new Exception($"Nota de débito {contaAPagar.IdNotaDeDebito.Value} já faturada!");
            }
            ItemDeNotaDeDebito item = new ItemDeNotaDeDebito();
            item.IdNota = contaAPagar.IdNotaDeDebito.Value;
            item.Origem = "Conta a Pagar";
            item.IdOrigem = contaAPagar.Id;
            // DataEmissao.Value throws if the payable has no issue date.
            item.DataDoDocumento = contaAPagar.DataEmissao.Value;
            item.Descricao = contaAPagar.LancamentoContabil.Historico;
            item.NomeDoFornecedor = contaAPagar.NomeDoFornecedor;
            item.IdFornecedor = contaAPagar.IdFornecedor;
            item.NumeroDoDocumento = contaAPagar.NumeroDocumento;
            item.Valor = valorParaReembolso;

            db.GetTable<ItemDeNotaDeDebito>().InsertOnSubmit(item);
            db.SubmitChanges();
        }
        
        /// <summary>
        /// No accounting calculation is made here: the amount is the invoice's ValorReembolsavel as
        /// given, so a zero value still inserts an item.
        /// </summary>
        public void LancaDespesaAReembolsar(NotaFiscalDeFornecedorBO notaFiscal)
        {
            var db = WorkingUnit.GetDb();

            NotaDeDebito nota = new NotaDeDebitoManager().Consulta(notaFiscal.IdNotaDeDebito.Value);
            if (nota == null)
            {
                throw new Exception($"Nota de débito {notaFiscal.IdNotaDeDebito.Value} não encontrada!");
            }
            if (nota.IdFatura.HasValue)
            {
                throw new Exception($"Nota de débito {notaFiscal.IdNotaDeDebito.Value} já faturada!");
            }
            ItemDeNotaDeDebito item = new ItemDeNotaDeDebito();
            item.IdNota = notaFiscal.IdNotaDeDebito.Value;
            item.Origem = "Nota Fiscal";
            item.IdOrigem = notaFiscal.Id;
            item.DataDoDocumento = notaFiscal.DataDeEmissao;
            item.Descricao = notaFiscal.LancamentoContabil.Historico;
            item.NomeDoFornecedor = notaFiscal.NomeDoFornecedor;
            item.IdFornecedor = notaFiscal.IdFornecedor;
            // An invoice number of 0 becomes an empty document number rather than the text "0".
            item.NumeroDoDocumento = notaFiscal.NumeroNotaFiscal == 0 ? string.Empty : notaFiscal.NumeroNotaFiscal.ToString();
            item.Valor = notaFiscal.ValorReembolsavel;

            db.GetTable<ItemDeNotaDeDebito>().InsertOnSubmit(item);
            db.SubmitChanges();
        }

        /// <summary>
        /// Invoice ids are taken only from notes that have one. Their receivables are fetched in
        /// one query and grouped by invoice.
        /// </summary>
        private void anexaVencimentos(List<NotaDeDebito> notas)
        {
            List<int> idsFaturas = notas.Where(n => n.IdFatura.HasValue).Select(n => n.IdFatura.Value).ToList();
            var lookupContasAReceber = new ContaAReceberDAO().ListaContasDasFaturas(idsFaturas).ToLookup(c => c.IdFatura.Value);

            foreach (NotaDeDebito nota in notas)
            {
                if (nota.IdFatura.HasValue)
                {
                    if(lookupContasAReceber.Contains(nota.IdFatura.Value))
                    {                        
                        // The earliest-due receivable of the invoice wins. For example,
                        // receivables due on the 15th and the 30th of the same month give the note
                        // the 15th. Notes without an invoice, or whose invoice has no receivables,
                        // keep their current DataDeVencimento.
                        ContaAReceber conta = lookupContasAReceber[nota.IdFatura.Value].OrderBy(c => c.DataVencimento).FirstOrDefault();
                        if (conta != null)
                        {
                            nota.DataDeVencimento = conta.DataVencimento;
                        }
                    }
                }
            }
        }
    }
}
