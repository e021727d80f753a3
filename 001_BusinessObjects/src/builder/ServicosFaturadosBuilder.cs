using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Services billed through service receipts (Recibo de serviços) put on invoices (Fatura).
    /// </summary>
    public class ServicosFaturadosBuilder : BuilderBase
    {
        /// <summary>
        /// One row per service line of each receipt billed on an invoice, with the invoice's
        /// issue date, the receipt's due date, the client, the invoice total and what its
        /// receivables have received so far. Each date bound applies only when given (both
        /// inclusive). In billing date and invoice order.
        /// </summary>
        public List<ServicoFaturadoDTO> ListaServicosFaturados(DateTime? dataInicialDeFaturamento, DateTime? dataFinalDeFaturamento, DateTime? dataInicialDeVencimento, DateTime? dataFinalDeVencimento)
        {
            var inicioFaturamento = dataInicialDeFaturamento.HasValue ? dataInicialDeFaturamento.Value.Date : (DateTime?)null;
            var fimFaturamento = dataFinalDeFaturamento.HasValue ? dataFinalDeFaturamento.Value.Date.AddDays(1) : (DateTime?)null;
            var inicioVencimento = dataInicialDeVencimento.HasValue ? dataInicialDeVencimento.Value.Date : (DateTime?)null;
            var fimVencimento = dataFinalDeVencimento.HasValue ? dataFinalDeVencimento.Value.Date.AddDays(1) : (DateTime?)null;

            var query = from itemDaFatura in Db.GetTable<ItemDeFaturaEntity>()
                        join fatura in Db.GetTable<FaturaEntity>() on itemDaFatura.IdFatura equals fatura.Id
                        join recibo in Db.GetTable<ReciboDeServicosEntity>() on itemDaFatura.IdOrigem equals recibo.Id
                        join itemDoRecibo in Db.GetTable<ItemDeReciboDeServicosEntity>() on recibo.Id equals itemDoRecibo.IdRecibo
                        join cliente in Db.GetTable<ClienteFornecedorEntity>() on recibo.IdCliente equals cliente.Id
                        where itemDaFatura.TipoDeOrigem == "RECIBO DE SERVIÇOS"
                           && (inicioFaturamento == null || fatura.DataDeEmissao >= inicioFaturamento)
                           && (fimFaturamento == null || fatura.DataDeEmissao < fimFaturamento)
                           && (inicioVencimento == null || recibo.DataDeVencimento >= inicioVencimento)
                           && (fimVencimento == null || recibo.DataDeVencimento < fimVencimento)
                        orderby fatura.DataDeEmissao, fatura.Id, recibo.Id, itemDoRecibo.Id
                        select new ServicoFaturadoDTO
                        {
                            IdRecibo = recibo.Id,
                            IdFatura = fatura.Id,
                            DataDeFaturamento = fatura.DataDeEmissao,
                            DataDeVencimento = recibo.DataDeVencimento,
                            NomeDoCliente = cliente.Nome,
                            DescricaoDoServico = itemDoRecibo.Descricao,
                            ValorDoServico = itemDoRecibo.Valor,
                            ValorTotalDaFatura = fatura.ValorTotalLiquido,
                            ValorRecebido = Db.GetTable<ContaAReceber>().Where(c => c.IdFatura == fatura.Id).Sum(c => (decimal?)c.ValorPrincipalRecebido) ?? 0
                        };
            return query.ToList();
        }
    }
}
