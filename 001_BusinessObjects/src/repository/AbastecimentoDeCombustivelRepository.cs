/*
 * Reads and deletes fuel refuelings through the data context supplied by RepositoryBase.
 * ListaAbastecimentos builds one query that filters by period and by the storage locations the
 * user has permission for, then adds display names from related tables. ExcluiAbastecimento
 * removes a single refueling and submits at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public class AbastecimentoDeCombustivelRepository : RepositoryBase
    {
        /// <summary>
        /// Refuelings of the period (both dates inclusive, by day) at the storage locations the
        /// user may access, by date.
        /// </summary>
        public List<AbastecimentoDeCombustivelProxy> ListaAbastecimentos(DateTime dataInicial, DateTime dataFinal, int idUsuario)
        {
            // This stays a query and is not materialized, so it becomes a subquery of the main
            // query; a user with no permissions gets an empty list.
            var idsLocaisPermitidos = Db.GetTable<PermissaoDeLocalDeArmazenagem>().Where(p => p.IdUsuario == idUsuario).Select(p => p.IdLocalDeArmazenagem);

            // Comparing .Date on both sides ignores the time of day: with dataFinal 31 Jan 08:00,
            // a refueling at 31 Jan 22:00 is still included. Ordering by DataReferencia and then
            // Id keeps refuelings of the same moment in a stable order.
            var query = from a in Db.GetTable<AbastecimentoDeCombustivel>()
                        where a.DataReferencia.Date >= dataInicial.Date && a.DataReferencia.Date <= dataFinal.Date
                              && idsLocaisPermitidos.Contains(a.IdLocalDeArmazenagem)
                        join ano in Db.GetTable<AnoAgricola>() on a.IdAnoAgricola equals ano.Id
                        join local in Db.GetTable<LocalDeArmazenagem>() on a.IdLocalDeArmazenagem equals local.Id
                        join item in Db.GetTable<ItemDeEstoque>() on a.IdItemDeEstoque equals item.Id
                        join veiculo in Db.GetTable<ItemDeImobilizado>() on a.IdItemDeImobilizado equals (int?)veiculo.Id into veiculos
                        from veiculo in veiculos.DefaultIfEmpty()
                        join operacao in Db.GetTable<OperacaoAgricola>() on a.IdOperacao equals (int?)operacao.Id into operacoes
                        from operacao in operacoes.DefaultIfEmpty()
                        join operador in Db.GetTable<Operador>() on a.IdOperador equals (int?)operador.Id into operadores
                        from operador in operadores.DefaultIfEmpty()
                        join fazenda in Db.Fazendas on a.IdFazenda equals (int?)fazenda.Id into fazendas
                        from fazenda in fazendas.DefaultIfEmpty()
                        orderby a.DataReferencia, a.Id
                        select new AbastecimentoDeCombustivelProxy
                        {
                            // Year, location and item are inner joins, so a refueling whose row
                            // for any of them is missing drops out of the list. Vehicle,
                            // operation, operator and farm are left joins on nullable ids, hence
                            // the int? casts, and they give null names when absent.
                            Id = a.Id,
                            DataReferencia = a.DataReferencia,
                            IdAnoAgricola = a.IdAnoAgricola,
                            IdLocalDeArmazenagem = a.IdLocalDeArmazenagem,
                            IdItemDeEstoque = a.IdItemDeEstoque,
                            CodigoDeFrotaDoItemDeImobilizado = veiculo == null ? null : veiculo.CodigoDeFrota,
                            NomeDoItemDeImobilizado = veiculo == null ? null : veiculo.Descricao,
                            HorimetroOdometro = a.HorimetroOdometro,
                            NomeDaOperacao = operacao == null ? null : operacao.Nome,
                            NomeDoOperador = operador == null ? null : operador.Nome,
                            NomeDaFazenda = fazenda == null ? null : fazenda.Nome,
                            Quantidade = a.Quantidade,
                            CustoMedio = a.CustoMedio,
                            ValorTotal = a.ValorTotal,
                            NomeDoLocalDeArmazenagem = local.Nome,
                            CaptionDoAnoAgricola = ano.AnoFormatado,
                            NomeDoItemDeEstoque = item.Nome
                        };

            // The whole query runs here, once.
            return query.ToList();
        }

        public void ExcluiAbastecimento(int idAbastecimento)
        {
            // Throws with the id when no refueling exists. DeleteOnSubmit only queues the row;
            // SubmitChanges writes the delete.
            var entity = Db.GetTable<AbastecimentoDeCombustivel>().Where(a => a.Id == idAbastecimento).FirstOrDefault();

            if (entity == null)
                throw new Exception(String.Format("Abastecimento {0} não encontrado!", idAbastecimento));

            Db.GetTable<AbastecimentoDeCombustivel>().DeleteOnSubmit(entity);
            Db.SubmitChanges();
        }
    }
}
