/*
 * Builds the display objects for input-application records. One join turns a query of record
 * entities into FichaDeAplicacaoDeInsumos carrying the names of their year, farm and storage
 * location. The other turns application entities into Aplicacao rows carrying accounts, cost
 * centre, unit and stock value. Both use inner joins, so a record or application whose year, farm,
 * location, item, stock group, planting, plot or crop row is missing is dropped from the result
 * rather than returned with empty names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class FichaDeAplicacaoDeInsumosRepository
    {
        /// <summary>
        /// Application records with the names of their year, farm and storage location, by date.
        /// The applications are attached apart (listaAplicacoes).
        /// </summary>
        private List<FichaDeAplicacaoDeInsumos> join(IQueryable<FichaDeAplicacaoDeInsumosEntity> fichas)
        {
            // Ordering by date and then by id keeps records of the same day in a stable order
            // between calls.
            var query = from ficha in fichas
                        join ano in Db.GetTable<AnoAgricola>() on ficha.IdAnoAgricola equals ano.Id
                        join fazenda in Db.Fazendas on ficha.IdFazenda equals fazenda.Id
                        join local in Db.LocaisDeArmazenagem on ficha.IdLocalDeArmazenagem equals local.Id
                        orderby ficha.DataDaAplicacao, ficha.Id
                        select new FichaDeAplicacaoDeInsumos
                        {
                            // The names come from the joined rows, and the year is shown in its
                            // formatted form (AnoFormatado) rather than by id.
                            Id = ficha.Id,
                            TimeStamp = ficha.TimeStamp,
                            IdAnoAgricola = ficha.IdAnoAgricola,
                            IdFazenda = ficha.IdFazenda,
                            IdLocalDeArmazenagem = ficha.IdLocalDeArmazenagem,
                            DataDaAplicacao = ficha.DataDaAplicacao,
                            NomeDoAutor = ficha.NomeDoAutor,
                            NomeDoAnoAgricola = ano.AnoFormatado,
                            NomeDaFazenda = fazenda.Nome,
                            NomeDoLocalDeArmazenagem = local.Nome,
                            DataAtualizacao = ficha.DataAtualizacao
                        };

            // ToList runs the query here, so the caller gets a finished list and the applications
            // can be attached to it afterwards.
            return query.ToList();
        }

        /// <summary>
        /// Applications with their item, unit, planting and accounts: the stock account and the
        /// cost account come from the item's stock group, the cost centre and company from the
        /// planting, the business unit from its farm, and the value from the stock withdrawal
        /// (origin "AplicacaoDeInsumos"; 0 while there is none).
        /// </summary>
        private IEnumerable<FichaDeAplicacaoDeInsumos.Aplicacao> join(IQueryable<AplicacaoDeInsumo> aplicacoes)
        {
            // Value and unit abbreviation are correlated subqueries rather than joins, so an
            // application with no stock withdrawal, or an item without a matching unit row, still
            // appears with 0 or a null abbreviation.
            var query = from aplicacao in aplicacoes
                        join item in Db.GetTable<ItemDeEstoque>() on aplicacao.IdItemDeEstoque equals item.Id
                        join grupo in Db.GetTable<GrupoDeEstoque>() on item.IdGrupo equals grupo.Id
                        join lavoura in Db.GetTable<Lavoura>() on aplicacao.IdLavoura equals lavoura.Id
                        join talhao in Db.GetTable<Talhao>() on lavoura.IdTalhao equals talhao.Id
                        join fazenda in Db.Fazendas on lavoura.IdFazenda equals fazenda.Id
                        join cultura in Db.GetTable<Cultura>() on lavoura.IdCultura equals cultura.Id
                        select new FichaDeAplicacaoDeInsumos.Aplicacao
                        {
                            // Valor casts to decimal? so that Sum over no withdrawals gives null
                            // instead of failing, and ?? 0 turns that into zero. Several
                            // withdrawals for one application add up, for example 40.00 and 12.50
                            // give 52.50. DescricaoDaLavoura joins harvest, plot code and crop
                            // name with " - ".
                            Id = aplicacao.Id,
                            TimeStamp = aplicacao.TimeStamp,
                            IdFicha = aplicacao.IdFicha,
                            IdItemDeEstoque = aplicacao.IdItemDeEstoque,
                            IdContaContabilEstoque = grupo.IdContaContabil,
                            IdContaContabilCusto = grupo.IdCustoDespesa,
                            IdLavoura = aplicacao.IdLavoura,
                            Dose = aplicacao.Dose,
                            Area = aplicacao.Area,
                            QuantidadeTotal = aplicacao.QuantidadeTotal,
                            Valor = Db.GetTable<MovimentoDeEstoque>().Where(m => m.Origem == "AplicacaoDeInsumos" && m.IdOrigem == aplicacao.Id).Sum(m => (decimal?)m.Valor) ?? 0,
                            NomeDoItemDeEstoque = item.Nome,
                            IdUnidadeDeMedida = item.IdUnidade,
                            AbreviaturaDaUnidadeDeMedida = Db.GetTable<UnidadeDeMedida>().Where(u => u.Id == item.IdUnidade).Select(u => u.Abreviatura).FirstOrDefault(),
                            CodigoDoTalhao = talhao.Codigo,
                            DescricaoDaLavoura = lavoura.Safra + " - " + talhao.Codigo + " - " + cultura.Nome,
                            IdCentroDeCusto = lavoura.IdCentroDeCusto,
                            IdUnidadeDeNegocio = fazenda.IdUnidadeDeNegocio,
                            IdEmpresa = lavoura.IdEmpresa
                        };

            // The query is materialised here, so the result can be enumerated more than once
            // without querying the database again.
            return query.ToList();
        }
    }
}
