/*
 * Reads advances as AdiantamentoBO projections and changes their date. A caller may first run
 * CarregaPool to load all advances from a date into memory, after which Consulta looks only there.
 * Without a pool, each Consulta queries the database and gives the result a new Repositorio.
 * AlteraData writes directly with SQL on the context's connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public class AdiantamentoRepository : RepositoryBase, IAdiantamentoRepository
    {
        /// <summary>
        /// Null until CarregaPool runs; once set, Consulta does lookups in memory only.
        /// </summary>
        private Dictionary<int, AdiantamentoBO> Pool { get; set; }

        /// <summary>
        /// Each access builds a new deferred query; nothing runs until a caller filters and
        /// enumerates it.
        /// </summary>
        private IQueryable<AdiantamentoBO> QueryAdiantamentosBO
        {
            get
            {
                return from a in Db.GetTable<Adiantamento>()
                       select new AdiantamentoBO
                       {
                           Id = a.Id,
                           TimeStamp = a.TimeStamp,
                           IdContaDeAdiantamento = a.IdContaDeAdiantamento,
                           Natureza = a.Natureza,
                           Data = a.Data,
                           Historico = a.Historico,
                           Valor = a.Valor,
                           NumeroDocumento = a.NumeroDocumento,
                           Tipo = a.Tipo,
                           IdLocalArmazenagem = a.IdLocalArmazenagem,
                           IdItemDeEstoque = a.IdItemDeEstoque,
                           Quantidade = a.Quantidade,
                           PrecoUnitario = a.PrecoUnitario,
                           IdContaCorrente = a.IdContaCorrente,
                           IdAnoAgricola = a.IdAnoAgricola,
                           IdMovimentacaoFinanceira = a.IdMovimentacaoFinanceira,
                           CustoMedio = a.CustoMedio,
                           IdUsuario = a.IdUsuario,
                           DataEHora = a.DataEHora,
                           OrigemDaBaixa = a.OrigemDaBaixa,
                           IdOrigemDaBaixa = a.IdOrigemDaBaixa,
                           IdUnidadeDeNegocio = a.IdUnidadeDeNegocio
                       };
            }
        }

        /// <summary>
        /// After loading, Consulta answers only from this pool (advances dated from dataInicial on)
        /// and returns null for any id not loaded.
        /// </summary>
        public void CarregaPool(DateTime dataInicial)
        {
            // ToDictionary keys the pool by Id, and calling this again replaces the whole pool.
            Pool = QueryAdiantamentosBO.Where(a => a.Data >= dataInicial).ToDictionary(a => a.Id);
        }

        public AdiantamentoBO Consulta(int idAdiantamento)
        {
            if (Pool != null)
                return Pool.ContainsKey(idAdiantamento) ? Pool[idAdiantamento] : null;

            var adiantamento = QueryAdiantamentosBO.Where(a => a.Id == idAdiantamento).FirstOrDefault();

            // Only advances read from the database get a Repositorio here.
            if (adiantamento != null)
                adiantamento.Repositorio = new Repositorio();

            return adiantamento;
        }

        public void AlteraData(int idAdiantamento, DateTime novaData)
        {
            var cmdUpdate = Db.Connection.CreateCommand();
            // Setting the context's current transaction keeps the update inside whatever unit of
            // work is open; the parameters carry the id and the new date.
            cmdUpdate.Transaction = Db.Transaction;
            cmdUpdate.CommandText = "update Adiantamento set data = @data where id = @id;";

            cmdUpdate.AddParameter("@id", idAdiantamento);
            cmdUpdate.AddParameter("@data", novaData);
            cmdUpdate.ExecuteNonQuery();
        }
    }
}
