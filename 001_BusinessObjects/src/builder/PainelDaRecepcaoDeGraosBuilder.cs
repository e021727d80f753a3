/*
 * Builds a grain-reception dashboard from the romaneio (load ticket) table, covering a date range
 * and sets of stock items and storage locations. MontaPainel stores the filters in fields, creates
 * a new PainelDaRecepcaoDeGraos and fills its panels in a fixed order. Each montaQuadro method
 * reads those fields, so it only works after MontaPainel has set them. The date, producer and
 * vehicle panels shown here run the same filtered query and differ only in the grouping key. Each
 * one then adds the per-group rows to its panel and calls CalculaTotais.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class PainelDaRecepcaoDeGraosBuilder : BuilderBase
    {
        /// <summary>
        /// Replaced on every MontaPainel call, so rows from an earlier call never reach the next
        /// dashboard.
        /// </summary>
        private PainelDaRecepcaoDeGraos painel;
        private DateTime dataInicial;
        private DateTime dataFinal;
        IEnumerable<int> idsItensDeEstoque;
        IEnumerable<int> idsLocaisDeArmazenagem;

        /// <summary>
        /// Returns the panel only after all five montaQuadro calls have filled it. The filter
        /// fields are assigned first because every montaQuadro query reads them.
        /// </summary>
        public PainelDaRecepcaoDeGraos MontaPainel(DateTime dataInicial, DateTime dataFinal, IEnumerable<int> idsItensDeEstoque, IEnumerable<int> idsLocaisDeArmazenagem)
        {
            painel = new PainelDaRecepcaoDeGraos();
            this.dataInicial = dataInicial;
            this.dataFinal = dataFinal;
            this.idsItensDeEstoque = idsItensDeEstoque;
            this.idsLocaisDeArmazenagem = idsLocaisDeArmazenagem;
            montaQuadroPorData();
            montaQuadroPorProdutor();
            montaQuadroPorFazenda();
            montaQuadroPorTalhao();
            montaQuadroPorVeiculo();

            return painel;
        }

        void montaQuadroPorData()
        {
            // Keeps only storage loads with a farm and a destination location, whose item and
            // destination are in the requested sets. The join with Empresas is an inner join, so a
            // load with no matching producer is dropped even though this panel groups by date.
            // Comparing DataDaEntrada.Date includes the whole final day when dataFinal has no time
            // part.
            var query = from romaneio in Db.GetTable<Romaneio>()
                        join produtor in Db.Empresas on romaneio.IdProdutor equals (int?)produtor.Id
                        where
                               romaneio.DataDaEntrada.Date >= dataInicial
                            && romaneio.DataDaEntrada.Date <= dataFinal
                            && romaneio.Finalidade == "ARMAZENAGEM"
                            && romaneio.IdFazenda != null
                            && romaneio.IdLocalDestino != null
                            && (idsItensDeEstoque.Contains(romaneio.IdItemDeEstoque) && (idsLocaisDeArmazenagem.Contains(romaneio.IdLocalDestino.Value)))
                        group romaneio by romaneio.DataDaEntrada.Date
                            into grupo
                            orderby grupo.Key
                            select new PainelDaRecepcaoDeGraos.Item
                            {
                                // The interval is the span between the first and last entry
                                // divided by the gaps between loads. For example, entries at
                                // 08:00, 09:00 and 10:30 give 150 / 2 = 75 minutes, and the int
                                // cast truncates any fraction. A single load gives 0, which avoids
                                // dividing by zero.
                                Descricao = grupo.Key.ToShortDateString(),
                                NumeroDeCargas = grupo.Count(),
                                IntervaloEntreCargas = grupo.Count() > 1 ? (int)((grupo.Max(r => r.DataDaEntrada) - grupo.Min(r => r.DataDaEntrada)).TotalMinutes / (grupo.Count() - 1)) : 0,
                                Peso = grupo.Sum(r => r.PesoLiquidoFinalDestino)
                            };


            // The list is materialized here, so the database query runs at this point.
            painel.QuadroPorData.Itens.Add(query.ToList());

            // Totals are computed after the rows are added, so they include this query's groups.
            painel.QuadroPorData.CalculaTotais();
        }

        void montaQuadroPorProdutor()
        {
            // Uses the same filter as the date panel, but the join supplies the producer's
            // RazaoSocial as the grouping key.
            var query = from romaneio in Db.GetTable<Romaneio>()
                        join produtor in Db.Empresas on romaneio.IdProdutor equals (int?)produtor.Id
                        where
                               romaneio.DataDaEntrada.Date >= dataInicial
                            && romaneio.DataDaEntrada.Date <= dataFinal
                            && romaneio.Finalidade == "ARMAZENAGEM"
                            && romaneio.IdFazenda != null
                            && romaneio.IdLocalDestino != null
                            && (idsItensDeEstoque.Contains(romaneio.IdItemDeEstoque) && (idsLocaisDeArmazenagem.Contains(romaneio.IdLocalDestino.Value)))
                        group romaneio by produtor.RazaoSocial
                            into grupo
                            orderby grupo.Key
                            select new PainelDaRecepcaoDeGraos.Item
                            {
                                // Producers that share the same RazaoSocial fall into a single
                                // row.
                                Descricao = grupo.Key,
                                NumeroDeCargas = grupo.Count(),
                                IntervaloEntreCargas = grupo.Count() > 1 ? (int)((grupo.Max(r => r.DataDaEntrada) - grupo.Min(r => r.DataDaEntrada)).TotalMinutes / (grupo.Count() - 1)) : 0,
                                Peso = grupo.Sum(r => r.PesoLiquidoFinalDestino)
                            };


            painel.QuadroPorProdutor.Itens.Add(query.ToList());

            painel.QuadroPorProdutor.CalculaTotais();
        }

        void montaQuadroPorVeiculo()
        {
            // Uses the same filter, grouped by the first vehicle plate, so the rows are ordered
            // alphabetically by plate.
            var query = from romaneio in Db.GetTable<Romaneio>()
                        join produtor in Db.Empresas on romaneio.IdProdutor equals (int?)produtor.Id
                        where
                               romaneio.DataDaEntrada.Date >= dataInicial
                            && romaneio.DataDaEntrada.Date <= dataFinal
                            && romaneio.Finalidade == "ARMAZENAGEM"
                            && romaneio.IdFazenda != null
                            && romaneio.IdLocalDestino != null
                            && (idsItensDeEstoque.Contains(romaneio.IdItemDeEstoque) && (idsLocaisDeArmazenagem.Contains(romaneio.IdLocalDestino.Value)))
                        group romaneio by romaneio.PlacaDoVeiculo1
                            into grupo
                            orderby grupo.Key
                            select new PainelDaRecepcaoDeGraos.Item
                            {
                                Descricao = grupo.Key,
                                NumeroDeCargas = grupo.Count(),
                                IntervaloEntreCargas = grupo.Count() > 1 ? (int)((grupo.Max(r => r.DataDaEntrada) - grupo.Min(r => r.DataDaEntrada)).TotalMinutes / (grupo.Count() - 1)) : 0,
                                Peso = grupo.Sum(r => r.PesoLiquidoFinalDestino)
                            };


            painel.QuadroPorVeiculo.Itens.Add(query.ToList());

            // Same sequence as the other panels: add the rows first, then compute totals.
            painel.QuadroPorVeiculo.CalculaTotais();
        }

    }
}
