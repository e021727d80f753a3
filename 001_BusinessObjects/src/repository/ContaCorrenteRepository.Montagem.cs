/*
 * Builds current-account business objects from any query of accounts that a caller passes in. One
 * database query left-joins each account to its company, bank, business unit and ledger account
 * and orders the rows by account name. The rows are then copied in memory into ContaCorrenteBO.
 * Because every lookup is an outer join, an account whose related row is missing still appears,
 * with that name left null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class ContaCorrenteRepository
    {
        /// <summary>
        /// Current accounts with the names of their company, bank, business unit and ledger
        /// account. Authorised users are not filled.
        /// </summary>
        private List<ContaCorrenteBO> montaContas(IQueryable<ContaCorrente> queryBase)
        {
            // Each join ... into ... DefaultIfEmpty pair is a left outer join, so accounts with no
            // business unit or ledger account are kept rather than dropped. The (int?) casts let
            // the nullable IdUnidadeDeNegocio and IdContaContabil be compared with the
            // non-nullable Id of the joined table.
            var query = from conta in queryBase
                        join empresa in Db.Empresas on conta.IdEmpresa equals empresa.Id into empresas
                        from empresa in empresas.DefaultIfEmpty()
                        join banco in Db.GetTable<Banco>() on conta.IdBanco equals banco.Id into bancos
                        from banco in bancos.DefaultIfEmpty()
                        join unidade in Db.GetTable<UnidadeDeNegocio>() on conta.IdUnidadeDeNegocio equals (int?)unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join contaContabil in Db.GetTable<ContaContabil>() on conta.IdContaContabil equals (int?)contaContabil.Id into contasContabeis
                        from contaContabil in contasContabeis.DefaultIfEmpty()
                        orderby conta.Nome
                        select new { conta, empresa, banco, unidade, contaContabil };

            // ToList runs the query first, so the null checks and String.Format below run in
            // memory on the fetched rows. For example, a ledger account with CodigoReduzido 15 and
            // Nome Caixa gives DescricaoDaContaContabil "15 - Caixa".
            return query.ToList().Select(h => new ContaCorrenteBO
            {
                Id = h.conta.Id,
                TimeStamp = h.conta.TimeStamp,
                IdEmpresa = h.conta.IdEmpresa,
                TipoDeConta = h.conta.TipoDeConta,
                Nome = h.conta.Nome,
                IdBanco = h.conta.IdBanco,
                Numero = h.conta.Numero,
                CodigoAgencia = h.conta.CodigoAgencia,
                Situacao = h.conta.Situacao,
                IdContaContabil = h.conta.IdContaContabil,
                IdUnidadeDeNegocio = h.conta.IdUnidadeDeNegocio,
                DiaDeVencimento = h.conta.DiaDeVencimento,
                NomeDaEmpresa = h.empresa == null ? null : h.empresa.Nome,
                CodigoDoBanco = h.banco == null ? null : h.banco.Codigo,
                NomeDoBanco = h.banco == null ? null : h.banco.Nome,
                NomeDaUnidadeDeNegocio = h.unidade == null ? null : h.unidade.Nome,
                DescricaoDaContaContabil = h.contaContabil == null ? null : String.Format("{0} - {1}", h.contaContabil.CodigoReduzido, h.contaContabil.Nome),
                PossuiCobranca = h.conta.PossuiCobranca,
                CodigoDoCedente = h.conta.CodigoDoCedente,
                ProximoNossoNumero = h.conta.ProximoNossoNumero,
                CobrancaRegistrada = h.conta.CobrancaRegistrada,
                Aceite = h.conta.Aceite,
                InstrucoesCaixa = h.conta.InstrucoesCaixa,
                NomeLogotipoBoleto = h.conta.NomeLogotipoBoleto,
                AceitarRepeticaoDeSequenciaDeRetorno = h.conta.AceitarRepeticaoDeSequenciaDeRetorno,
                AceitarRepeticaoDeNomeDeRetorno = h.conta.AceitarRepeticaoDeNomeDeRetorno
            }).ToList();
        }
    }
}
