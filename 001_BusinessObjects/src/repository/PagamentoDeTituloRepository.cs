/*
 * Reads and writes title payments. Two optional lookups, filled from a start date by the
 * CarregaPool methods, let the movement and advance queries answer from memory. While a lookup is
 * null, those queries go to the database. SalvaPagamento only queues an insert or edits a tracked
 * entity, so nothing is stored until SubmitChanges runs on Db. AlteraDataDePagamento instead
 * writes at once with raw SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using BusinessObjects.dataContext;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class PagamentoDeTituloRepository : RepositoryBase, IPagamentoDeTituloRepository
    {
        private ILookup<int, PagamentoDeTituloBO> PoolPorMovimentacaoFinanceira { get; set; }
        private ILookup<int, PagamentoDeTituloBO> PoolPorAdiantamentoCompensado { get; set; }

        public void CarregaPoolPorMovimentacaoFinanceira(DateTime dataInicial)
        {
            // Payments without a movement are dropped, because the key below reads the id's Value.
            var pagamentos = QueryPagamentosBO.Where(p => p.DataPagamento >= dataInicial).Where(p => p.IdMovimentacaoFinanceira != null);
            PoolPorMovimentacaoFinanceira = pagamentos.ToLookup(p => p.IdMovimentacaoFinanceira.Value);
        }

        public void CarregaPoolPorAdiantamentoCompensado(DateTime dataInicial)
        {
            var pagamentos = QueryPagamentosBO.Where(p => p.DataPagamento >= dataInicial).Where(p => p.IdAdiantamento != null);
            PoolPorAdiantamentoCompensado = pagamentos.ToLookup(p => p.IdAdiantamento.Value);
        }

        public List<PagamentoDeTituloBO> ListaPagamentosDosTitulos(IEnumerable<int> idsContasAPagar)
        {
            return QueryPagamentosBO.Where(p => idsContasAPagar.Contains(p.IdContaAPagar)).ToList();
        }

        public List<PagamentoDeTituloBO> ListaPagamentosDaMovimentacao(int idMovimentacaoFinanceira)
        {
            if (PoolPorMovimentacaoFinanceira == null)
                return QueryPagamentosBO.Where(p => p.IdMovimentacaoFinanceira == idMovimentacaoFinanceira).ToList();
            // The lookup returns an empty sequence for an unknown key. So once the pool is loaded,
            // a movement with no pooled payment, including any dated before dataInicial, yields an
            // empty list.
            return PoolPorMovimentacaoFinanceira[idMovimentacaoFinanceira].ToList();
        }

        public List<PagamentoDeTituloBO> ListaCompensacoesDoAdiantamento(int idAdiantamento)
        {
            if (PoolPorAdiantamentoCompensado == null)
                return QueryPagamentosBO.Where(p => p.IdAdiantamento == idAdiantamento).ToList();
            return PoolPorAdiantamentoCompensado[idAdiantamento].ToList();
        }

        public void SalvaPagamento(PagamentoDeTituloBO pagamento)
        {
            PagamentoDeTitulo entidade;
            // Id 0 marks a payment that is not stored yet.
            if (pagamento.Id == 0)
            {
                entidade = new PagamentoDeTitulo();
                // The handler is attached before Adapta runs, so the assignments Adapta makes, and
                // any later change to the entity, reach the business object.
                entidade.PropertyChanged += pagamento.BasicEntity_PropertyChanged;

                var adapter = new PagamentoDeTituloAdapter();
                adapter.Adapta(pagamento, entidade);

                var tabela = Db.GetTable<PagamentoDeTitulo>();
                tabela.InsertOnSubmit(entidade);
            }
            else
            {
                // Fetches the entity Db tracks, so the changes Adapta makes are the ones written
                // at the next submit.
                entidade = Db.GetTable<PagamentoDeTitulo>().Cast<PagamentoDeTitulo>().FirstOrDefault(p => p.Id == pagamento.Id);
                if (entidade == null) throw new Exception("Pagamento não encontrado!");
                entidade.PropertyChanged += pagamento.BasicEntity_PropertyChanged;

                var adapter = new PagamentoDeTituloAdapter();
                adapter.Adapta(pagamento, entidade);
            }
        }

        public List<int> ListaNumerosDosDocumentosDeOrigem(int idPagamento)
        {
            var pagamentos = Db.GetTable<PagamentoDeTitulo>();
            var origens = Db.GetTable<ViewOrigemDeContaAPagar>();
            var numerosDosDocumentos = from pagamento in pagamentos
                                       join origem in origens on pagamento.IdContaAPagar equals origem.IdContaAPagar
                                       where pagamento.Id == idPagamento
                                       select origem.NumeroDocumento;
            // Drops null document numbers and repeats. For example, origins 10, null and 10 give
            // the list [10].
            return numerosDosDocumentos.Where(n => n != null).Select(n => n.Value).Distinct().ToList();
        }

        public void AlteraDataDePagamento(int idMovimentacaoFinanceira, DateTime dataPagamento)
        {
            var cmd = Db.Connection.CreateCommand();
            // Enlists the command in Db's current transaction, so the update commits or rolls back
            // with the other pending work.
            cmd.Transaction = Db.Transaction;
            // Changes the date of every payment of the movement in a single statement. Entities
            // already loaded and the pools keep the old date.
            cmd.CommandText = "update PagamentoDeTitulo set dataPagamento = @dataPagamento where idMovimentacaoFinanceira = @idMovimentacaoFinanceira;";
            cmd.AddParameter("@idMovimentacaoFinanceira", idMovimentacaoFinanceira);
            cmd.AddParameter("@dataPagamento", dataPagamento);
            cmd.ExecuteNonQuery();
        }
    }
}
