using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.bo;
using Domain.constants;
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeResultadoPorUnidadeBuilder
    {
        /// <summary>
        /// Accrual basis: every posted (non-forecast) entry line with its account. Valor is
        /// unsigned and Natureza is "CREDITO" or "DEBITO".
        /// </summary>
        private IQueryable<Partida> QueryPartidasRegimeDeCompetencia
        {
            get
            {
                return from p in Db.GetTable<ViewPartidaContabil>()
                       join conta in Db.GetTable<ContaContabil>() on p.PartidaIdContaContabil equals conta.Id
                       where !p.LancamentoIsPrevisao
                       select new Partida
                       {
                           IdConta = p.PartidaIdContaContabil,
                           NomeDaConta = conta.Nome,
                           ClassificacaoDaConta = conta.Classificacao,
                           CodigoReduzidoDaConta = conta.CodigoReduzido,
                           IdEmpresa = p.LancamentoIdEmpresa,
                           IdAnoAgricola = p.LancamentoIdAnoAgricola,
                           DataReferencia = p.LancamentoDataReferencia,
                           IdUnidadeDeNegocio = p.PartidaIdUnidadeDeNegocio ?? 0,
                           GrupoDoDRE = conta.GrupoDoDRE,
                           Natureza = p.PartidaNatureza,
                           Valor = p.PartidaValor
                       };
            }
        }

        /// <summary>
        /// Cash basis: the cash book lines (money in or out of an account, posted against a
        /// result account). Money in counts as a credit and money out as a debit of the result
        /// account, so both bases share the same sign rule.
        /// </summary>
        private IQueryable<Partida> QueryPartidasRegimeDeCaixa
        {
            get
            {
                return from l in Db.GetTable<ViewLancamentoCaixa>()
                       join conta in Db.GetTable<ContaContabil>() on l.IdContaContabil equals conta.Id
                       select new Partida
                       {
                           IdConta = l.IdContaContabil,
                           NomeDaConta = l.NomeDaContaContabil,
                           ClassificacaoDaConta = l.Classificacao,
                           CodigoReduzidoDaConta = l.CodigoReduzido,
                           IdEmpresa = l.IdEmpresa,
                           IdAnoAgricola = l.IdAnoAgricola,
                           DataReferencia = l.DataReferencia,
                           IdUnidadeDeNegocio = l.IdUnidadeDeNegocio ?? 0,
                           GrupoDoDRE = conta.GrupoDoDRE,
                           Natureza = l.ValorEntrada != null ? "CREDITO" : "DEBITO",
                           Valor = l.ValorEntrada ?? l.ValorSaida ?? 0
                       };
            }
        }

        private void carregaValoresRegimeDeCompetencia(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro, List<DemonstrativoDeResultadoPorUnidadeBO.Unidade> unidades)
        {
            carregaValores(hierarquia, filtro, unidades, QueryPartidasRegimeDeCompetencia);
        }

        /// <summary>
        /// Same as the accrual path, read from the cash book lines.
        /// </summary>
        private void carregaValoresRegimeDeCaixa(Movimento hierarquia, FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro, List<DemonstrativoDeResultadoPorUnidadeBO.Unidade> unidades)
        {
            carregaValores(hierarquia, filtro, unidades, QueryPartidasRegimeDeCaixa);
        }
    }
}
