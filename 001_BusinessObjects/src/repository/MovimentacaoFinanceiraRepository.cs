/*
 * Reads and saves financial movements, each joined to its current account to get the company.
 * CarregaPool can fill Pool, after which ConsultaMovimentacao answers from memory; before that,
 * each call queries the database. SalvaMovimentacao only queues the change and attaches the
 * business object to the entity's PropertyChanged, and the caller must submit. AlteraVencimento
 * submits on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class MovimentacaoFinanceiraRepository : RepositoryBase, IMovimentacaoFinanceiraRepository
    {
        /// <summary>
        /// Null until CarregaPool runs; once set, this class never clears or refreshes it.
        /// </summary>
        private Dictionary<int, MovimentacaoFinanceiraBO> Pool { get; set; }

        /// <summary>
        /// Movements with the company of their current account.
        /// </summary>
        private IQueryable<MovimentacaoFinanceiraBO> QueryMovimentacoesBO
        {
            get
            {
                // Inner join: a movement whose current account is missing is left out of every
                // read here.
                return from m in Db.GetTable<MovimentacaoFinanceira>()
                       join conta in Db.GetTable<ContaCorrente>() on m.IdContaCorrente equals conta.Id
                       select new MovimentacaoFinanceiraBO
                       {
                           Id = m.Id,
                           TimeStamp = m.TimeStamp,
                           IdContaCorrente = m.IdContaCorrente,
                           IdEmpresa = conta.IdEmpresa,
                           Data = m.Data,
                           DataVencimento = m.DataVencimento,
                           Valor = m.Valor,
                           Descricao = m.Descricao,
                           Situacao = m.Situacao,
                           IdConciliacaoDeSaldo = m.IdConciliacaoDeSaldo,
                           Origem = m.Origem,
                           Natureza = m.Natureza,
                           IdAnoAgricola = m.IdAnoAgricola,
                           NomeFavorecido = m.NomeFavorecido,
                           NumeroDoDocumento = m.NumeroDoDocumento,
                           IdClienteFornecedor = m.IdClienteFornecedor,
                           NumeroDoDocumentoBancario = m.NumeroDoDocumentoBancario,
                           IdTransferencia = m.IdTransferencia
                       };
            }
        }

        /// <summary>
        /// After loading, ConsultaMovimentacao answers only from this pool (movements dated from
        /// dataInicial on) and returns null for any id not loaded.
        /// </summary>
        public void CarregaPool(DateTime dataInicial)
        {
            // One Repositorio is shared by all pooled movements, while ConsultaMovimentacao
            // without a pool creates one per movement.
            var repositorio = new Repositorio();
            Pool = QueryMovimentacoesBO.Where(m => m.Data >= dataInicial).ToDictionary(m => m.Id);

            foreach (var movimentacao in Pool.Values)
                movimentacao.Repositorio = repositorio;
        }

        public MovimentacaoFinanceiraBO ConsultaMovimentacao(int idMovimentacao)
        {
            if (Pool != null)
                return Pool.ContainsKey(idMovimentacao) ? Pool[idMovimentacao] : null;

            var movimentacao = QueryMovimentacoesBO.Where(m => m.Id == idMovimentacao).FirstOrDefault();

            if (movimentacao != null)
                movimentacao.Repositorio = new Repositorio();

            return movimentacao;
        }

        public List<MovimentacaoFinanceiraBO> ListaMovimentacoesDaTransferencia(int idTransferencia)
        {
            // Returned without a Repositorio, unlike ConsultaMovimentacao.
            return QueryMovimentacoesBO.Where(m => m.IdTransferencia == idTransferencia).ToList();
        }

        /// <summary>
        /// Queues the movement for insert or copies it onto the stored row; the caller submits.
        /// The Id and TimeStamp reach the business object when the changes are submitted.
        /// </summary>
        public void SalvaMovimentacao(MovimentacaoFinanceiraBO movimentacao)
        {
            MovimentacaoFinanceira entity;

            if (movimentacao.Id == 0)
            {
                entity = new MovimentacaoFinanceira();
                new MovimentacaoFinanceiraAdapter().Adapta(movimentacao, entity);
                // The handler is attached before the insert is queued, so the entity's changes on
                // submit reach the business object.
                entity.PropertyChanged += movimentacao.BasicEntity_PropertyChanged;
                Db.GetTable<MovimentacaoFinanceira>().InsertOnSubmit(entity);
            }
            else
            {
                entity = Db.GetTable<MovimentacaoFinanceira>().Where(m => m.Id == movimentacao.Id).FirstOrDefault();

                if (entity == null)
                    throw new Exception(String.Format("Movimentação financeira {0} não encontrada!", movimentacao.Id));

                // Attached before Adapta here, so any PropertyChanged the entity raises while
                // Adapta copies the values also reaches the business object, unlike the insert
                // branch.
                entity.PropertyChanged += movimentacao.BasicEntity_PropertyChanged;
                new MovimentacaoFinanceiraAdapter().Adapta(movimentacao, entity);
            }
        }

        public void AlteraVencimento(int idMovimentacao, DateTime novoVencimento)
        {
            var entity = Db.GetTable<MovimentacaoFinanceira>().Where(m => m.Id == idMovimentacao).FirstOrDefault();

            if (entity == null)
                throw new Exception(String.Format("Movimentação financeira {0} não encontrada!", idMovimentacao));

            // Submits at once, unlike SalvaMovimentacao; any other change pending in Db is written
            // by this same submit.
            entity.DataVencimento = novoVencimento;
            Db.SubmitChanges();
        }

        /// <summary>
        /// The supplier's movements that paid bills (origin "Contas a pagar"), newest first.
        /// </summary>
        public List<SubstituicaoDeBaixasDTO.Pagamento> ListaPagamentosDeTitulos(int idFornecedor)
        {
            var pagamentos = from m in Db.GetTable<MovimentacaoFinanceira>()
                             where m.IdClienteFornecedor == idFornecedor && m.Origem == "Contas a pagar"
                             orderby m.Data descending, m.Id
                             select new SubstituicaoDeBaixasDTO.Pagamento
                             {
                                 Id = m.Id,
                                 IdContaCorrente = m.IdContaCorrente,
                                 Data = m.Data,
                                 NumeroDoDocumento = m.NumeroDoDocumento,
                                 Valor = m.Valor
                             };

            return pagamentos.ToList();
        }
    }
}
