/*
 * Builds deferred queries for the purchase-freight report. montaQuery lists the freight data of
 * supplier invoices with a booking flag, and QueryItemDeNota gives invoice lines with their
 * storage location. Both return IQueryable, so nothing runs against the database until the caller
 * enumerates or extends them.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class FretesDeComprasBuilder
    {
        /// <summary>
        /// Freights of supplier invoices (invoices with a carrier) of the given companies: open
        /// ones (no closing date) and/or closed ones, as asked. A freight counts as booked when an
        /// accounting entry with origin "FreteDeCompra" points to its invoice.
        /// </summary>
        private IQueryable<FretesDeComprasDTO.Item> montaQuery(List<int> idsEmpresas, bool incluirFretesALiquidar, bool incluirFretesLiquidados)
        {
            // Inner joins require a company, supplier and carrier, so invoices without a carrier
            // never appear. With both flags false nothing is returned; with both true, open and
            // closed freights come together, ordered by entry date and then invoice id.
            return from nota in Db.GetTable<NotaFiscalDeFornecedor>()
                   join empresa in Db.GetTable<Empresa>() on nota.IdEmpresa equals (int?)empresa.Id
                   join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on nota.IdFornecedor equals fornecedor.Id
                   join transportadora in Db.GetTable<ClienteFornecedorEntity>() on nota.IdTransportadora equals (int?)transportadora.Id
                   where idsEmpresas.Contains(empresa.Id)
                      && ((incluirFretesALiquidar && nota.DataFechamentoFrete == null)
                          || (incluirFretesLiquidados && nota.DataFechamentoFrete != null))
                   orderby nota.DataDeEntrada, nota.Id
                   select new FretesDeComprasDTO.Item
                   {
                       // A null NumeroConhecimento becomes 0. Contabilizado is SIM when any
                       // accounting entry with origin FreteDeCompra has this invoice as IdOrigem,
                       // otherwise NÃO; being a subquery, it is checked per invoice within the
                       // same query.
                       Id = nota.Id,
                       DataDeEntrada = nota.DataDeEntrada,
                       NumeroDoConhecimento = nota.NumeroConhecimento ?? 0,
                       NumeroNotaFiscal = nota.NumeroNotaFiscal,
                       IdEmpresa = empresa.Id,
                       NomeDaEmpresa = empresa.Nome,
                       NomeDoFornecedor = fornecedor.Nome,
                       IdTransportadora = transportadora.Id,
                       NomeDaTransportadora = transportadora.Nome,
                       NomeDoMotorista = nota.NomeDoMotorista,
                       PlacaDoVeiculo1 = nota.PlacaDoVeiculo1,
                       PesoLiquido = nota.PesoLiquido,
                       ValorPorTonelada = nota.FretePorTonelada,
                       ValorTotalBruto = nota.ValorTotalFrete,
                       PesoBaseDesconto = nota.PesoBaseDescontoFrete,
                       PrecoDesconto = nota.PrecoDescontoFrete,
                       ValorDesconto = nota.ValorDescontoFrete,
                       ValorTotalLiquido = nota.ValorTotalLiquidoFrete,
                       Contabilizado = Db.GetTable<LancamentoContabil>().Any(l => l.Origem == "FreteDeCompra" && l.IdOrigem == nota.Id) ? "SIM" : "NÃO",
                       DataFechamento = nota.DataFechamentoFrete,
                       IdAutorizacaoDePagamento = nota.IdAutorizacaoDePagamentoDoFrete
                   };
        }

        /// <summary>
        /// The storage location of each invoice line that has one, by invoice id.
        /// </summary>
        private IQueryable<ItemDeNota> QueryItemDeNota
        {
            get
            {
                // Inner join: lines without a storage location are left out. An invoice with
                // several located lines yields one row per line, so a match on IdNota can return
                // more than one location.
                return from item in Db.GetTable<ItemDeNotaFiscalDeFornecedorEntity>()
                       join local in Db.GetTable<LocalDeArmazenagem>() on item.IdLocalDeArmazenagem equals (int?)local.Id
                       select new ItemDeNota
                       {
                           IdNota = item.IdNota,
                           NomeDoLocalDeArmazenagem = local.Nome
                       };
            }
        }
    }
}
