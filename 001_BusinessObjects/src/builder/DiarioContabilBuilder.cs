/*
 * Reads the accounting journal for a date range from the ViewPartidaContabil view through the
 * inherited Db connection. It keeps only the companies EmpresaRepository reports as permitted.
 * Consulta builds one LINQ query and loads it into a DiarioContabilDTO in a single call.
 */
using System;
using System.Linq;
using Domain;
using Domain.dto;
using Domain.view;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    /// <summary>
    /// The accounting journal: every posted entry line of a period.
    /// </summary>
    public class DiarioContabilBuilder : BuilderBase
    {
        /// <summary>
        /// The entry lines (forecasts left out) of the permitted companies dated in the period
        /// (both days inclusive); allocation entries (origin "Rateio") only when incluirRateios is
        /// set. In date, entry and line order.
        /// </summary>
        public DiarioContabilDTO Consulta(DateTime dataInicial, DateTime dataFinal, bool incluirRateios)
        {
            // A line qualifies only if its company id is in this list, so an empty list yields an
            // empty journal.
            var idsEmpresas = new EmpresaRepository().ListaIdsDasEmpresasPermitidas();
            // The time parts are dropped and the end moves to the next midnight, giving a
            // half-open range: a start at 14:30 on day A and an end at 09:00 on day B become
            // midnight of A up to, but not including, midnight after B, so all of day B is kept.
            var inicio = dataInicial.Date;
            var fim = dataFinal.Date.AddDays(1);
            // Sorting by entry id and then line id keeps each entry's lines together and in order
            // within a day.
            var query = from p in Db.GetTable<ViewPartidaContabil>()
                        where idsEmpresas.Contains(p.LancamentoIdEmpresa)
                           && p.LancamentoDataReferencia >= inicio
                           && p.LancamentoDataReferencia < fim
                           && !p.LancamentoIsPrevisao
                           && (incluirRateios || p.LancamentoOrigem != "Rateio")
                        orderby p.LancamentoDataReferencia, p.LancamentoId, p.PartidaId
                        select new DiarioContabilDTO.Partida
                        {
                            // Each row is flattened into one Partida, so entry-level fields (the
                            // Lancamento ones) repeat on every line of that entry.
                            DataReferencia = p.LancamentoDataReferencia,
                            IdLancamento = p.LancamentoId,
                            IdEmpresa = p.LancamentoIdEmpresa,
                            IdAnoAgricola = p.LancamentoIdAnoAgricola,
                            IdContaContabil = p.PartidaIdContaContabil,
                            IdUnidadeDeNegocio = p.PartidaIdUnidadeDeNegocio,
                            NomeDoCentroDeCusto = p.CentroDeCustoNome,
                            NomeDoClienteFornecedor = p.CliforNome,
                            Historico = p.LancamentoHistorico,
                            ComplementoDoHistorico = p.PartidaHistorico,
                            NumeroDoDocumento = p.LancamentoNumeroDocumento,
                            Origem = p.LancamentoOrigem,
                            NumeroDoContrato = p.ContratoDeServicosNumero,
                            Natureza = p.PartidaNatureza,
                            Valor = p.PartidaValor
                        };

            // ToList runs the query here, so the DTO holds a fully loaded list rather than a
            // deferred query.
            var diario = new DiarioContabilDTO();
            diario.Partidas = query.ToList();
            return diario;
        }
    }
}
