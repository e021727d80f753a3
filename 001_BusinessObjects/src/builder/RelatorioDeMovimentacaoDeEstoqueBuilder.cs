/*
 * Lists the stock movements of a date range for one user. A single LINQ query over BuilderBase's
 * Db does the work. It restricts movements to the storage locations the user has permission on.
 * Left joins bring in the user's name and, for input applications, the field's farm, plot, crop
 * and applied area. The query runs only at ToList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
namespace BusinessObjects.builder
{
    /// <summary>
    /// Stock movements of a period in the storage locations the user may see.
    /// </summary>
    public class RelatorioDeMovimentacaoDeEstoqueBuilder : BuilderBase
    {
        /// <summary>
        /// The movements dated in the period (both days inclusive) of the locations the user has
        /// permission on, with the user who made them as requester and, for input applications,
        /// the field's farm, plot, crop and applied area. In date and Id order.
        /// </summary>
        public List<MovimentoDeEstoqueProxy> MontaRelatorio(int idUsuario, DateTime dataInicial, DateTime dataFinal)
        {
            var inicio = dataInicial.Date;
            // This makes a half-open range. Example: dates 1 to 31 cover 1 at 00:00 up to, but not
            // including, the next day 1 at 00:00, so any time on the final day is included.
            var fim = dataFinal.Date.AddDays(1);
            // This is only composed here and is evaluated inside the main query's Contains. A user
            // with no permission rows gets an empty result.
            var idsLocaisPermitidos = Db.GetTable<PermissaoDeLocalDeArmazenagem>().Where(p => p.IdUsuario == idUsuario).Select(p => p.IdLocalDeArmazenagem);

            // Every join below uses into with DefaultIfEmpty, so a movement with no user, or one
            // that is not an input application, is still returned, with nulls in those columns.
            var query = from movimento in Db.GetTable<MovimentoDeEstoque>()
                        join u in Db.GetTable<Usuario>() on movimento.IdUsuario equals u.Id into usuarios
                        from usuario in usuarios.DefaultIfEmpty()
                        join a in Db.GetTable<AplicacaoDeInsumo>() on new { movimento.Origem, movimento.IdOrigem } equals new { Origem = "AplicacaoDeInsumos", IdOrigem = a.Id } into aplicacoes
                        from aplicacao in aplicacoes.DefaultIfEmpty()
                        join l in Db.GetTable<Lavoura>() on (int?)aplicacao.IdLavoura equals (int?)l.Id into lavouras
                        from lavoura in lavouras.DefaultIfEmpty()
                        join f in Db.GetTable<Fazenda>() on (int?)lavoura.IdFazenda equals (int?)f.Id into fazendas
                        from fazenda in fazendas.DefaultIfEmpty()
                        join t in Db.GetTable<Talhao>() on (int?)lavoura.IdTalhao equals (int?)t.Id into talhoes
                        from talhao in talhoes.DefaultIfEmpty()
                        join c in Db.GetTable<Cultura>() on (int?)lavoura.IdCultura equals (int?)c.Id into culturas
                        from cultura in culturas.DefaultIfEmpty()
                        where idsLocaisPermitidos.Contains(movimento.IdLocal)
                           && movimento.DataReferencia >= inicio
                           && movimento.DataReferencia < fim
                        orderby movimento.DataReferencia, movimento.Id
                        select new MovimentoDeEstoqueProxy
                        {
                            DataReferencia = movimento.DataReferencia,
                            Id = movimento.Id,
                            Natureza = movimento.Natureza,
                            IdItem = movimento.IdItem,
                            NumeroDoLote = movimento.NumeroDoLote,
                            IdLocal = movimento.IdLocal,
                            Origem = movimento.Origem,
                            IdOrigem = movimento.IdOrigem,
                            NumeroDocumento = movimento.NumeroDocumento,
                            NomeDoRequisitante = usuario == null ? null : usuario.Nome,
                            Historico = movimento.Historico,
                            Quantidade = movimento.Quantidade,
                            CustoMedio = movimento.CustoMedio,
                            Valor = movimento.Valor,
                            NomeDaCultura = cultura == null ? null : cultura.Nome,
                            NomeDaFazenda = fazenda == null ? null : fazenda.Nome,
                            CodigoDoTalhao = talhao == null ? null : talhao.Codigo,
                            AreaDeAplicacao = aplicacao == null ? (decimal?)null : aplicacao.Area,
                            IdUnidadeDeMedida = movimento.IdUnidadeDeMedida
                        };

            return query.ToList();
        }
    }
}
