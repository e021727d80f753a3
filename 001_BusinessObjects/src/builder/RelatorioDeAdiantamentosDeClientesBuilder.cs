/*
 * Computes customer advance balances. MontaRelatorio looks up the parametrized ledger account and
 * throws if it is missing. It then runs one grouped query over PartidaContabil, joined to Empresa
 * and ClienteFornecedorEntity, through BuilderBase's Db. Dropping zero balances, ordering and
 * mapping to DTOs happen in memory after the query has run. ConsultaSaldo reads
 * ViewSaldoDeAdiantamentosPorCliente rather than the ledger entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.entity;
using Domain.dto;
using Domain.view;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Customer advances, read from the entries on the customer-advances ledger account
    /// (parameter CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES): credits raise an advance, debits use
    /// it up.
    /// </summary>
    public class RelatorioDeAdiantamentosDeClientesBuilder : BuilderBase
    {
        public RelatorioDeAdiantamentosDeClientesBuilder() { }

        /// <summary>
        /// One row per company and client with a non-zero advance balance at the reference date
        /// (entries up to that day), with the date of the last advance received.
        /// </summary>
        public List<SaldoDeAdiantamentoDTO> MontaRelatorio(DateTime dataDeReferencia)
        {
            var conta = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES");
            if (conta == null) throw new Exception("A conta contábil de adiantamentos de clientes não foi encontrada. Verifique se o seu código reduzido foi informado na tela de parâmetros e se a mesma existe no plano de contas!");

            var idConta = conta.Id;
            // This is midnight of the day after the reference date, used with "<". Example: a
            // reference of day 10 at 15:30 gives a limit of day 11 at 00:00, so every entry on day
            // 10 counts whatever its time.
            var fim = dataDeReferencia.Date.AddDays(1);
            // These are inner joins, so an entry with no matching company or client row is left
            // out. Entries flagged IsPrevisao are excluded.
            var saldos = (from partida in Db.GetTable<PartidaContabil>()
                          join empresa in Db.GetTable<Empresa>() on partida.IdEmpresa equals empresa.Id
                          join cliente in Db.GetTable<ClienteFornecedorEntity>() on partida.IdClienteFornecedor equals cliente.Id
                          where partida.IdContaContabil == idConta
                             && partida.DataReferencia < fim
                             && !partida.IsPrevisao
                          group partida by new { partida.IdEmpresa, NomeDaEmpresa = empresa.Nome, partida.IdClienteFornecedor, NomeDoCliente = cliente.Nome } into grupo
                          select new
                          {
                              grupo.Key.IdEmpresa,
                              grupo.Key.NomeDaEmpresa,
                              grupo.Key.IdClienteFornecedor,
                              grupo.Key.NomeDoCliente,
                              Saldo = grupo.Sum(p => p.Natureza == "CREDITO" ? p.Valor : -p.Valor),
                              DataDoUltimoAdiantamento = grupo.Max(p => p.Natureza == "CREDITO" ? (DateTime?)p.DataReferencia : null)
                          }).ToList();

            // The caption is built once from the account and is the same on every row.
            var caption = string.Format("{0} - {1} ({2})", conta.Classificacao, conta.Nome, conta.CodigoReduzido);
            // The zero filter runs in memory after ToList. A negative balance, where debits exceed
            // credits, is kept.
            return saldos.Where(s => s.Saldo != 0)
                         .OrderBy(s => s.NomeDaEmpresa).ThenBy(s => s.NomeDoCliente)
                         .Select(s => new SaldoDeAdiantamentoDTO
                         {
                             NomeDaConta = s.NomeDoCliente,
                             NomeDaEmpresa = s.NomeDaEmpresa,
                             Saldo = s.Saldo,
                             DataDoUltimoAdiantamento = s.DataDoUltimoAdiantamento,
                             CaptionDaContaContabil = caption,
                             IdEmpresa = s.IdEmpresa,
                             IdClienteFornecedor = s.IdClienteFornecedor,
                             SaldoFluxoDeCaixa = s.Saldo
                         })
                         .ToList();
        }

        /// <summary>
        /// The client's current advance balance in the company; zero when it has none.
        /// </summary>
        public decimal ConsultaSaldo(int idEmpresa, int idCliente)
        {
            // The cast to decimal? lets a query that matches no rows produce null, which ?? then
            // turns into 0.
            return Db.GetTable<ViewSaldoDeAdiantamentosPorCliente>()
                     .Where(s => s.IdEmpresa == idEmpresa && s.IdCliente == idCliente)
                     .Sum(s => (decimal?)s.Valor) ?? 0;
        }
    }
}
