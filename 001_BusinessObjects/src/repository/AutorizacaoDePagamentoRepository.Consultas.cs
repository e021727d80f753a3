/*
 * Reads payment authorizations for display. One method lists a period with each authorization's
 * total computed in the query. The other loads a single authorization in two steps, header first
 * and its items after. Both methods only read; nothing is submitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class AutorizacaoDePagamentoRepository
    {
        /// <summary>
        /// Authorizations with reference date in the period (both days inclusive), with the total
        /// authorized in their items, by date.
        /// </summary>
        public List<AutorizacaoDePagamentoProxy> ListaAutorizacoes(DateTime dataInicial, DateTime dataFinal)
        {
            // Comparing the Date parts on both sides ignores the time of day, so a final date of
            // the 10th at 00:00 still takes an authorization referenced at 18:00 on the 10th.
            var query = from autorizacao in Db.GetTable<AutorizacaoDePagamentoEntity>()
                        where autorizacao.DataDeReferencia.Date >= dataInicial.Date && autorizacao.DataDeReferencia.Date <= dataFinal.Date
                        orderby autorizacao.DataDeReferencia, autorizacao.Id
                        select new AutorizacaoDePagamentoProxy
                        {
                            // ValorAutorizado is a subquery per row. Casting to decimal? makes Sum
                            // give null for an authorization with no items, which ?? turns into 0
                            // instead of failing.
                            Id = autorizacao.Id,
                            DataDeReferencia = autorizacao.DataDeReferencia,
                            IdContaCorrente = autorizacao.IdContaCorrente,
                            PagamentoAutorizado = autorizacao.PagamentoAutorizado,
                            ValorAutorizado = Db.GetTable<ItemDeAutorizacaoDePagamentoEntity>().Where(i => i.IdAutorizacao == autorizacao.Id).Sum(i => (decimal?)i.ValorAutorizado) ?? 0
                        };

            return query.ToList();
        }

        /// <summary>
        /// The authorization with its current account and its items, each with the bill and
        /// supplier it pays; null when there is none.
        /// </summary>
        public AutorizacaoDePagamentoBO ConsultaAutorizacao(int idAutorizacao)
        {
            // Inner join with the current account: an authorization whose account row is missing
            // is treated as absent and yields null.
            var autorizacao = (from a in Db.GetTable<AutorizacaoDePagamentoEntity>()
                               join conta in Db.GetTable<ContaCorrente>() on a.IdContaCorrente equals conta.Id
                               where a.Id == idAutorizacao
                               select new AutorizacaoDePagamentoBO
                               {
                                   Id = a.Id,
                                   TimeStamp = a.TimeStamp,
                                   DataDeReferencia = a.DataDeReferencia,
                                   IdContaCorrente = a.IdContaCorrente,
                                   IdEmpresa = conta.IdEmpresa,
                                   DescricaoDaContaCorrente = conta.Nome,
                                   PagamentoAutorizado = a.PagamentoAutorizado
                               }).FirstOrDefault();

            // Stopping here avoids the item query when there is no header to attach the items to.
            if (autorizacao == null)
                return null;

            // Items come in a second query. The inner joins drop any item whose bill, or whose
            // bill's supplier, is missing, and the rest are ordered by due date, then supplier
            // name.
            autorizacao.Itens = (from item in Db.GetTable<ItemDeAutorizacaoDePagamentoEntity>()
                                 join conta in Db.GetTable<ContaAPagar>() on item.IdContaAPagar equals conta.Id
                                 join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on conta.IdFornecedor equals fornecedor.Id
                                 where item.IdAutorizacao == idAutorizacao
                                 orderby conta.DataVencimento, fornecedor.Nome
                                 select new AutorizacaoDePagamentoBO.Item
                                 {
                                     // ValorTotal and ValorPago come from the bill, so an item
                                     // shows how much of it was already paid beside the amount
                                     // this authorization covers.
                                     Id = item.Id,
                                     IdContaAPagar = item.IdContaAPagar,
                                     IdFornecedor = conta.IdFornecedor,
                                     DataDeVencimento = conta.DataVencimento,
                                     ValorTotal = conta.Valor,
                                     ValorPago = conta.ValorPago,
                                     ValorAutorizado = item.ValorAutorizado,
                                     FormaDeCobranca = conta.FormaDeCobranca,
                                     CodigoDeBarras = conta.CodigoDeBarras,
                                     NomeDoFornecedor = fornecedor.Nome
                                 }).ToList();

            return autorizacao;
        }
    }
}
