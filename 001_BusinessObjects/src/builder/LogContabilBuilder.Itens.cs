/*
 * Reads the accounting log for a creation-date window and adds names from accounts, companies,
 * entries, cost centres and business units. Account and company are inner joins, so a log row
 * whose account or company is not found is dropped. Entry, cost centre and business unit are left
 * joins, so a missing one only blanks its own fields. Rows sharing the same creation time are kept
 * in a fixed order by their id.
 */
using System;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class LogContabilBuilder
    {
        /// <summary>
        /// The accounting log rows created between the two dates (both days inclusive), with the
        /// account, company, cost centre and business unit names and, when the entry still
        /// exists, its history and origin.
        /// </summary>
        private IQueryable<LogContabilDTO.Item> recuperaItens(DateTime dataInicial, DateTime dataFinal)
        {
            var inicio = dataInicial.Date;
            // The upper bound is midnight after the final day and is tested with <. A row created
            // at 23:59 on the final day is kept, and the next day's rows are not.
            var fim = dataFinal.Date.AddDays(1);
            return from log in Db.GetTable<LogContabilEntity>()
                   join conta in Db.GetTable<ContaContabil>() on log.IdContaContabil equals conta.Id
                   join empresa in Db.GetTable<Empresa>() on log.IdEmpresa equals empresa.Id
                   join l in Db.GetTable<LancamentoContabil>() on log.IdLancamento equals l.Id into lancamentos
                   from lancamento in lancamentos.DefaultIfEmpty()
                   join c in Db.GetTable<CentroDeCusto>() on log.IdCentroDeCusto equals (int?)c.Id into centros
                   from centro in centros.DefaultIfEmpty()
                   join u in Db.GetTable<UnidadeDeNegocio>() on log.IdUnidadeDeNegocio equals (int?)u.Id into unidades
                   from unidade in unidades.DefaultIfEmpty()
                   where log.DataCriacao >= inicio && log.DataCriacao < fim
                   orderby log.DataCriacao, log.Id
                   select new LogContabilDTO.Item
                   {
                       // The id columns come from the log row itself, so they stay filled even
                       // when the matching name is null because the cost centre or business unit
                       // was not found.
                       DataCriacao = log.DataCriacao,
                       DataReferencia = log.DataReferencia,
                       IdLancamento = log.IdLancamento,
                       IdContaContabil = log.IdContaContabil,
                       CodigoReduzido = conta.CodigoReduzido,
                       Classificacao = conta.Classificacao,
                       NomeDaConta = conta.Nome,
                       IdEmpresa = log.IdEmpresa,
                       NomeDaEmpresa = empresa.Nome,
                       IdCentroDeCusto = log.IdCentroDeCusto,
                       NomeDoCentroDeCusto = centro == null ? null : centro.Nome,
                       IdUnidadeDeNegocio = log.IdUnidadeDeNegocio,
                       NomeDaUnidadeDeNegocio = unidade == null ? null : unidade.Nome,
                       Natureza = log.Natureza,
                       Operacao = log.Operacao,
                       Valor = log.Valor,
                       Historico = lancamento == null ? null : lancamento.Historico,
                       Origem = lancamento == null ? null : lancamento.Origem,
                       IdOrigem = lancamento == null ? 0 : lancamento.IdOrigem
                   };
        }
    }
}
