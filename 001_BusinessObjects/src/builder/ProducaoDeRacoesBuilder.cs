/*
 * Summarizes feed batch production per stock item over an inclusive date range: batches are
 * filtered by DataDeProducao, grouped by idItemDeEstoque, and each group becomes one DTO with its
 * summed quantity and batch count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;
using System.Linq.Expressions;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public class ProducaoDeRacoesBuilder : BuilderBase
    {
        public List<ProducaoDeRacaoDTO> ListaProducao(DateTime dataInicial, DateTime dataFinal)
        {
            IQueryable<BateladaDeRacao> query = Db.GetTable<BateladaDeRacao>();
            query = query.Where(batelada => batelada.DataDeProducao >= dataInicial && batelada.DataDeProducao <= dataFinal);
            // Items without a batch in the range get no row; e.g. batches of 100, 120 and 80 for
            // one item give QuantidadeProduzida 300 and NumeroDeBateladas 3.
            var grupos = query.GroupBy(batelada => batelada.idItemDeEstoque);
            var dtoQuery = 
                from grupo in grupos
                select new ProducaoDeRacaoDTO
                           {
                                IdItemDeEstoque = grupo.Key,
                                QuantidadeProduzida = grupo.Sum( b => b.QuantidadeProduzida ),
                                NumeroDeBateladas = grupo.Count()
                           };
            return dtoQuery.ToList();
        }
    }
}
