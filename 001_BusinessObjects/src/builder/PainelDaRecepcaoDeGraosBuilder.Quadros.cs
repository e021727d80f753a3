/*
 * Fills two grain-receipt panels from the weigh tickets (Romaneio) of storage loads: one grouped
 * by farm and one by farm and field. Both methods read the period, stock items and storage
 * locations from the builder's fields. Each runs its query in the database, adds the rows to its
 * panel and then calls the panel's CalculaTotais. The inner join with the producer keeps only
 * loads whose producer id matches a company.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class PainelDaRecepcaoDeGraosBuilder
    {
        void montaQuadroPorFazenda()
        {
            // Same filter as montaQuadroPorData, so every grouping totals the same loads.
            var query = from romaneio in Db.GetTable<Romaneio>()
                        join produtor in Db.Empresas on romaneio.IdProdutor equals (int?)produtor.Id
                        join fazenda in Db.GetTable<Fazenda>() on romaneio.IdFazenda equals (int?)fazenda.Id
                        where
                               romaneio.DataDaEntrada.Date >= dataInicial
                            && romaneio.DataDaEntrada.Date <= dataFinal
                            && romaneio.Finalidade == "ARMAZENAGEM"
                            && romaneio.IdFazenda != null
                            && romaneio.IdLocalDestino != null
                            && (idsItensDeEstoque.Contains(romaneio.IdItemDeEstoque) && (idsLocaisDeArmazenagem.Contains(romaneio.IdLocalDestino.Value)))
                        group romaneio by fazenda.Nome
                            into grupo
                            orderby grupo.Key
                            select new PainelDaRecepcaoDeGraos.Item
                            {
                                // IntervaloEntreCargas is the mean gap in whole minutes between
                                // the first and last load. Four loads from 08:00 to 11:00 give 180
                                // / 3 = 60. A span of 100 minutes over three gaps truncates to 33.
                                // A single load gives 0 instead of dividing by zero.
                                Descricao = grupo.Key,
                                NumeroDeCargas = grupo.Count(),
                                IntervaloEntreCargas = grupo.Count() > 1 ? (int)((grupo.Max(r => r.DataDaEntrada) - grupo.Min(r => r.DataDaEntrada)).TotalMinutes / (grupo.Count() - 1)) : 0,
                                Peso = grupo.Sum(r => r.PesoLiquidoFinalDestino)
                            };

            // ToList runs the query here, once; the panel receives the loaded rows, not the query.
            painel.QuadroPorFazenda.Itens.Add(query.ToList());

            painel.QuadroPorFazenda.CalculaTotais();
        }

        /// <summary>
        /// The farm in this grouping is the field's own farm, reached through the crop and the
        /// field. The load's IdFazenda is only tested for null.
        /// </summary>
        void montaQuadroPorTalhao()
        {
            // The field is reached through the load's crop (Lavoura); loads without a crop are
            // left out of this grouping.
            var query = from romaneio in Db.GetTable<Romaneio>()
                        join produtor in Db.Empresas on romaneio.IdProdutor equals (int?)produtor.Id
                        join lavoura in Db.GetTable<Lavoura>() on romaneio.IdLavoura equals (int?)lavoura.Id
                        join talhao in Db.GetTable<Talhao>() on lavoura.IdTalhao equals talhao.Id
                        join fazenda in Db.GetTable<Fazenda>() on talhao.IdFazenda equals fazenda.Id
                        where
                               romaneio.DataDaEntrada.Date >= dataInicial
                            && romaneio.DataDaEntrada.Date <= dataFinal
                            && romaneio.Finalidade == "ARMAZENAGEM"
                            && romaneio.IdFazenda != null
                            && romaneio.IdLocalDestino != null
                            && (idsItensDeEstoque.Contains(romaneio.IdItemDeEstoque) && (idsLocaisDeArmazenagem.Contains(romaneio.IdLocalDestino.Value)))
                        group romaneio by new { NomeDaFazenda = fazenda.Nome, talhao.Codigo }
                            into grupo
                            orderby grupo.Key.NomeDaFazenda, grupo.Key.Codigo
                            select new PainelDaRecepcaoDeGraos.Item
                            {
                                // Two fields with the same code on different farms stay apart
                                // because the farm name is part of the key. A farm "Sede" with
                                // field "T01" shows as "Sede - T01".
                                Descricao = grupo.Key.NomeDaFazenda + " - " + grupo.Key.Codigo,
                                NumeroDeCargas = grupo.Count(),
                                IntervaloEntreCargas = grupo.Count() > 1 ? (int)((grupo.Max(r => r.DataDaEntrada) - grupo.Min(r => r.DataDaEntrada)).TotalMinutes / (grupo.Count() - 1)) : 0,
                                Peso = grupo.Sum(r => r.PesoLiquidoFinalDestino)
                            };

            // The rows arrive sorted by farm name and then field code, in the order set by the
            // query.
            painel.QuadroPorTalhao.Itens.Add(query.ToList());

            painel.QuadroPorTalhao.CalculaTotais();
        }
    }
}
