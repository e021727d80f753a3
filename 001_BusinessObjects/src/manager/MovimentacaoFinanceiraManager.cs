/*
 * Reads and updates financial movements of a checking account through the data context returned by
 * WorkingUnit.GetDb(). It can check for an opening-balance entry, project one movement into a DTO,
 * insert and post new movements, change a movement's status, link a movement to a balance
 * reconciliation, and collect movements that may match imported bank entries. Each write is saved
 * with a single SubmitChanges on that context. The status "R" goes together with a reconciliation
 * id: VinculaConciliacao sets both, and AlteraSituacao clears the id whenever the new status is
 * anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.entity;
using BusinessObjects.repository;
using RENRAVO.Infra;
using Domain.dto;
using BusinessObjects.manager;
using BusinessObjects;

namespace BusinessObjects.manager
{
    public partial class MovimentacaoFinanceiraManager
    {
        /// <summary>
        /// Returns true when the account already has at least one movement whose origin is exactly
        /// "Saldo inicial". Any() answers from the query without loading the matching rows.
        /// </summary>
        public bool PossuiMovimentacaoFinanceiraDeSaldoInicial(int idContaCorrente)
        {
            AppDataContext db = WorkingUnit.GetDb();

            IQueryable<MovimentacaoFinanceira> movimentacoes = db.GetTable<MovimentacaoFinanceira>().Cast<MovimentacaoFinanceira>().Where(movimentacao => movimentacao.IdContaCorrente == idContaCorrente &&
                                                                                                                                                         movimentacao.Origem == "Saldo inicial");
            return movimentacoes.Any();
        }

        /// <summary>
        /// Builds the DTO inside the query, so only the listed columns are read. Tipo is always
        /// "Lançamento" and Numero repeats the movement Id.
        /// </summary>
        public MovimentacaoFinanceiraDTO.ItemDTO GetMovimentacaoFinanceira(int idMovimentacao) 
        {
            AppDataContext db = WorkingUnit.GetDb();

            IQueryable<MovimentacaoFinanceiraDTO.ItemDTO> itensQuery = db.GetTable<MovimentacaoFinanceira>().Cast<MovimentacaoFinanceira>().Where(movimentacao => movimentacao.Id == idMovimentacao)
                                                                                                             .Select(movimentacao => new MovimentacaoFinanceiraDTO.ItemDTO()
                                                                                                             {
                                                                                                                 Tipo = "Lançamento",
                                                                                                                 IdMovimentacao = movimentacao.Id,
                                                                                                                 Natureza = movimentacao.Natureza,
                                                                                                                 Numero = movimentacao.Id,
                                                                                                                 Data = movimentacao.Data,
                                                                                                                 DataVencimento = movimentacao.DataVencimento,
                                                                                                                 Descricao = movimentacao.Descricao,
                                                                                                                 NumeroDoDocumento = movimentacao.NumeroDoDocumento,
                                                                                                                 Valor = movimentacao.Valor,
                                                                                                                 Situacao = movimentacao.Situacao,
                                                                                                                 IdConciliacaoDeSaldo = movimentacao.IdConciliacaoDeSaldo,
                                                                                                                 IdContaCorrente = movimentacao.IdContaCorrente,
                                                                                                                 Origem = movimentacao.Origem,
                                                                                                                 IdAnoAgricola = movimentacao.IdAnoAgricola,
                                                                                                                 NomeDoFavorecido = movimentacao.NomeFavorecido,
                                                                                                                 IdClienteFornecedor = movimentacao.IdClienteFornecedor
                                                                                                             });
                                                                                                 
            MovimentacaoFinanceiraDTO.ItemDTO movimentacao = itensQuery.SingleOrDefault();
            // Apropriacoes starts as an empty list and is not filled from stored data here.
            movimentacao.Apropriacoes = new List<MovimentacaoFinanceiraDTO.ApropriacaoDTO>();

            return movimentacao;
        }

        /// <summary>
        /// Inserts the movement and submits it before any accounting runs, so Contabiliza receives
        /// an already persisted row. The same instance is returned to the caller.
        /// </summary>
        public MovimentacaoFinanceira SalvaNovaMovimentacaoFinanceira(MovimentacaoFinanceira movimentacao)
        {
            AppDataContext db = WorkingUnit.GetDb();

            db.GetTable<MovimentacaoFinanceira>().InsertOnSubmit(movimentacao);
            db.SubmitChanges();

            // Opening-balance movements are saved but never passed to LancamentoContabilManager,
            // so they produce no accounting entry at this point.
            if (movimentacao.Origem != "Saldo inicial")
            {
                LancamentoContabilManager manager = new LancamentoContabilManager();
                manager.Contabiliza(movimentacao);
            }

            return movimentacao;
        }

        /// <summary>
        /// Loads the movement by id and throws if it is missing. It then overwrites both the status
        /// and the bank document number, including with null or empty values, and saves once.
        /// </summary>
        public MovimentacaoFinanceira AlteraSituacao(int idMovimentacao, string situacao, string numeroDoDocumentoBancario)
        {
            AppDataContext db = WorkingUnit.GetDb();

            MovimentacaoFinanceira movimentacao = db.GetTable<MovimentacaoFinanceira>().Cast<MovimentacaoFinanceira>().Where(m => m.Id == idMovimentacao).FirstOrDefault();

            if (movimentacao == null)
            {
                throw new Exception("Movimentação não encontrada!");
            }

            movimentacao.Situacao = situacao;
            movimentacao.NumeroDoDocumentoBancario = numeroDoDocumentoBancario;

            // Any status other than "R" removes the reconciliation link. For example, changing "R"
            // to "P" leaves IdConciliacaoDeSaldo null, while setting "R" keeps whatever id was
            // already stored.
            if (movimentacao.Situacao != "R")
            {
                movimentacao.IdConciliacaoDeSaldo = null;
            }

            db.SubmitChanges();

            return movimentacao;
        }

        /// <summary>
        /// Collects candidate matches in two passes. The first pass matches by bank document
        /// number. The second matches pending movements by nature and value. Results are appended
        /// in order: document matches, then entries, then exits.
        /// </summary>
        public List<MovimentacaoFinanceira> ListaMovimentacoesCorrespondentes(int idContaCorrente, List<LancamentoBancarioDTO> lancamentosBancarios)
        {
            List<MovimentacaoFinanceira> encontradas = new List<MovimentacaoFinanceira>();

            // Keeps only documents that are non-blank and not made of zeros alone. For example,
            // "000" becomes "   " after Replace, trims to empty and is dropped, while "0012" is
            // kept.
            List<String> documentos = lancamentosBancarios.Where(l => l.Documento != null &&
                                                                      l.Documento.Trim().Length > 0 &&
                                                                      l.Documento.Replace('0', ' ').Trim().Length > 0)
                                                           .Select(l => l.Documento).ToList();

            // First pass: movements of this account that the DAO finds for the filtered document
            // list.
            List<MovimentacaoFinanceira> movimentacoes = new MovimentacaoFinanceiraDAO().Lista(idContaCorrente, documentos);

            if (movimentacoes.Any())
            {
                encontradas.AddRange(movimentacoes);
            }

            // Second pass: only movements still awaiting reconciliation that have no bank document
            // number are considered.
            movimentacoes = new MovimentacaoFinanceiraDAO().ListaMovimentacoesAReconciliar(idContaCorrente);

            movimentacoes = movimentacoes.Where(m => String.IsNullOrEmpty(m.NumeroDoDocumentoBancario)).ToList();

            // Gathers the distinct absolute values of bank entries. Every pending ENTRADA whose
            // Valor equals one of them is taken. For example, two bank entries of 150.00 produce
            // one value, and all pending entries of 150.00 match it.
            IEnumerable<decimal> valoresDeEntrada = lancamentosBancarios.Where(l => l.Natureza == "ENTRADA").Select(l => l.ValorAbsoluto).Distinct();

            IEnumerable<MovimentacaoFinanceira> movimentacoesDeEntrada = movimentacoes.Where(m => m.Natureza == "ENTRADA" &&
                                                                                                  valoresDeEntrada.Contains(m.Valor));

            if (movimentacoesDeEntrada.Any())
            {
                encontradas.AddRange(movimentacoesDeEntrada);
            }

            // The same value match is done for exits. Only SAIDA movements are compared against
            // SAIDA bank values, so an exit never matches an entry of the same amount.
            IEnumerable<decimal> valoresDeSaida = lancamentosBancarios.Where(l => l.Natureza == "SAIDA").Select(l => l.ValorAbsoluto).Distinct();

            IEnumerable<MovimentacaoFinanceira> movimentacoesDeSaida = movimentacoes.Where(m => m.Natureza == "SAIDA" &&
                                                                                                  valoresDeSaida.Contains(m.Valor));
            if (movimentacoesDeSaida.Any()) 
            {
                encontradas.AddRange(movimentacoesDeSaida);
            }

            return encontradas;
        }

        /// <summary>
        /// Returns null unchanged when the DAO finds no movement. Otherwise it attaches the related
        /// accounting entry, and for advances also the advance itself.
        /// </summary>
        public MovimentacaoFinanceira Consulta(int idMovimentacao)
        {
            MovimentacaoFinanceira movimentacao = new MovimentacaoFinanceiraDAO().Consulta(idMovimentacao);

            if (movimentacao == null) 
            {
                return movimentacao;
            }

            // Non-advance movements look up their accounting entry under "MovimentacaoFinanceira"
            // with the movement id.
            if (movimentacao.Origem != "Adiantamento")
            {
                movimentacao.LancamentoContabil = new LancamentoContabilRepository().Consulta("MovimentacaoFinanceira", movimentacao.Id);
            }
            else 
            {
                // Advance movements must load their Adiantamento first, because the accounting
                // entry is keyed by "Adiantamento" and the advance id, not by the movement id.
                AdiantamentosManager manager = new AdiantamentosManager();
                movimentacao.Adiantamento = manager.ConsultaAdiantamento(movimentacao);

                movimentacao.LancamentoContabil = new LancamentoContabilRepository().Consulta("Adiantamento", movimentacao.Adiantamento.Id);
            }
           
            return movimentacao;
        }

        /// <summary>
        /// Links a movement to a reconciliation. Both records must exist and belong to the same
        /// checking account, otherwise it throws before anything changes.
        /// </summary>
        public void VinculaConciliacao(int idMovimentacao, int idConciliacao)
        {
            AppDataContext db = WorkingUnit.GetDb();

            MovimentacaoFinanceira movimentacao = db.GetTable<MovimentacaoFinanceira>().Cast<MovimentacaoFinanceira>().Where(m => m.Id == idMovimentacao).FirstOrDefault();

            if (movimentacao == null) 
            {
                throw new Exception("Movimentação não encontrada!");
            }

            ConciliacaoDeSaldo conciliacao = db.GetTable<ConciliacaoDeSaldo>().Cast<ConciliacaoDeSaldo>().Where(c => c.Id == idConciliacao).FirstOrDefault();

            if (conciliacao == null) 
            {
                throw new Exception("Conciliação não encontrada!");
            }

            // This check keeps a movement from being reconciled against a balance of another
            // account. For example, a movement of account 3 cannot be linked to a reconciliation
            // of account 5.
            if (movimentacao.IdContaCorrente != conciliacao.IdContaCorrente)
            {
                throw new Exception("A conciliação é de outra conta corrente!");
            }

            // The reconciliation id and status "R" are set together and saved in one submit, which
            // keeps the pairing that AlteraSituacao relies on.
            movimentacao.IdConciliacaoDeSaldo = idConciliacao;
            movimentacao.Situacao = "R";
            
            db.SubmitChanges();

        }
    }
}
