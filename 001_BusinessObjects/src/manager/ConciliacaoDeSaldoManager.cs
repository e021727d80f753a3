/*
 * Computes and records balance reconciliations for a bank account. GetDTO starts from the
 * account's newest stored reconciliation, adds entries minus exits over movements in situation
 * "C", and proposes the day after that reconciliation as the next date. Save inserts a
 * reconciliation carrying the statement balance, then links every still-unlinked "C" movement of
 * the account to it and moves each to situation "R". GetDTOByData returns the latest
 * reconciliation on or before a given date. Every query goes through the data context returned by
 * WorkingUnit.GetDb.
 */
using System;
using System.Collections.Generic;
using Domain.dto;
using System.Linq;
using Domain.entity;
using BusinessObjects.dataContext;

namespace BusinessObjects.manager
{
    public class ConciliacaoDeSaldoManager
    {
        /// <summary>
        /// Static field shared by all callers; GetDTO and GetDTOByData use their own local instead.
        /// </summary>
        private static ConciliacaoDeSaldo conciliacaoDeSaldo;

        public static ConciliacaoDeSaldoDTO GetDTO(int idContaCorrente, int idUsuario)
        {
            ConciliacaoDeSaldo conciliacaoDeSaldo = GetConciliacao(idContaCorrente);

            List<MovimentacaoFinanceira> entradas = GetMovimentacoes( idContaCorrente, false);
            List<MovimentacaoFinanceira> saidas = GetMovimentacoes(idContaCorrente, true);

            // The user must exist, because its Id and Nome are read below without a null check.
            Usuario usuario = (new UsuarioManager()).Consulta(idUsuario);

            // Net of movements. For example, entries of 500 and 200 and one exit of 150 give 550.
            // Empty lists sum to 0.
            decimal saldoMovimentacoes = entradas.Sum(movimentacao => movimentacao.Valor) - saidas.Sum(movimentacao => movimentacao.Valor);

            // With no earlier reconciliation the base is 0. With a stored balance of 1000, the
            // example above gives 1550.
            decimal saldo = saldoMovimentacoes + (conciliacaoDeSaldo != null ? conciliacaoDeSaldo.Saldo : 0);

            ConciliacaoDeSaldoDTO dto = new ConciliacaoDeSaldoDTO {
                IdContaCorrente = idContaCorrente,
                IdUsuario = usuario.Id,
                NomeDoUsuario = usuario.Nome,
                NumeroDeLancamentos = entradas.Count() + saidas.Count(),
                SaldoConciliado = saldo,
                SaldoExtrato = 0,
                UltimaData = conciliacaoDeSaldo?.Data
            };

            // The next date is the day after the last reconciliation, so a last date of the 10th
            // gives the 11th. With none, it is the current moment, time included.
            dto.Data = dto.UltimaData == null ? DateTime.Now : dto.UltimaData.Value.AddDays(1);

            return dto;
        }

        public static ConciliacaoDeSaldoDTO GetDTOByData(int idContaCorrente, DateTime data)
        {
            ConciliacaoDeSaldo conciliacaoDeSaldo = GetConciliacaoByData(idContaCorrente, data);

            ConciliacaoDeSaldoDTO retorno = new ConciliacaoDeSaldoDTO
            {
                IdContaCorrente = idContaCorrente,
                SaldoConciliado = conciliacaoDeSaldo != null ? conciliacaoDeSaldo.Saldo : 0,
                SaldoExtrato = 0
            };

            // Data is assigned only when a reconciliation was found.
            if (conciliacaoDeSaldo != null)
            {
                retorno.Data = conciliacaoDeSaldo.Data;
            }

            return retorno;
        }

        public static ConciliacaoDeSaldoDTO Save(ConciliacaoDeSaldoDTO dto) {
            AppDataContext db = WorkingUnit.GetDb();

            ConciliacaoDeSaldo conciliacaoDeSaldo = new ConciliacaoDeSaldo();
            // dto.Data must have a value. Dropping the time stores midnight, so
            // GetConciliacaoByData's "Data <= data" finds it for any time on that day.
            conciliacaoDeSaldo.Data = dto.Data.Value.Date;
            conciliacaoDeSaldo.IdContaCorrente = dto.IdContaCorrente;
            conciliacaoDeSaldo.IdUsuario = dto.IdUsuario;
            // The stored balance is the statement balance from the caller, not SaldoConciliado.
            conciliacaoDeSaldo.Saldo = dto.SaldoExtrato;
            db.GetTable<ConciliacaoDeSaldo>().InsertOnSubmit(conciliacaoDeSaldo);
            // This first submit produces the generated Id that is needed to link the movements
            // below.
            db.SubmitChanges();
            dto.IdConciliacaoDeSaldo = conciliacaoDeSaldo.Id;

            var movimentacoes = from movimentacao in db.GetTable<MovimentacaoFinanceira>()
                                where movimentacao.IdContaCorrente == dto.IdContaCorrente
                                      && movimentacao.Situacao.Equals("C")
                                      && movimentacao.IdConciliacaoDeSaldo == null
                                      select movimentacao;

            List<MovimentacaoFinanceira> movimentacoesList = movimentacoes.ToList();

            foreach (MovimentacaoFinanceira movimentacao in movimentacoesList)
            {
                movimentacao.IdConciliacaoDeSaldo = dto.IdConciliacaoDeSaldo;
                // GetMovimentacoes reads only "C", so marking these "R" makes the next GetDTO
                // count only later movements on top of this new balance.
                movimentacao.Situacao = "R";
            }

            db.SubmitChanges();

            return dto;
        }

        private static List<MovimentacaoFinanceira> GetMovimentacoes(int idContaCorrente, bool saida)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var movimentacoes = from movimentacaoFinanceira in db.GetTable<MovimentacaoFinanceira>()
                                where movimentacaoFinanceira.IdContaCorrente == idContaCorrente
                                    && movimentacaoFinanceira.Situacao.Equals("C")
                                    && movimentacaoFinanceira.Natureza.Equals(saida ? "SAIDA" : "ENTRADA") 
                                select movimentacaoFinanceira;

            return movimentacoes.ToList();
        }

        private static ConciliacaoDeSaldo GetConciliacao(int idContaCorrente)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var conciliacoes = from conciliacaoDeSaldo in db.GetTable<ConciliacaoDeSaldo>()
                               where conciliacaoDeSaldo.IdContaCorrente == idContaCorrente
                               orderby conciliacaoDeSaldo.Data descending, conciliacaoDeSaldo.Id descending
                               select conciliacaoDeSaldo;

            // Returns null when the account has no reconciliation, which both callers treat as a
            // balance of 0.
            return conciliacoes.FirstOrDefault();
        }

        private static ConciliacaoDeSaldo GetConciliacaoByData(int idContaCorrente, DateTime data)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var conciliacoes = from conciliacaoDeSaldo in db.GetTable<ConciliacaoDeSaldo>()
                               where conciliacaoDeSaldo.IdContaCorrente == idContaCorrente && conciliacaoDeSaldo.Data <= data
                               orderby conciliacaoDeSaldo.Data descending, conciliacaoDeSaldo.Id descending
                               select conciliacaoDeSaldo;

            return conciliacoes.FirstOrDefault();
        }
    }
}
