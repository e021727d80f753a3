/*
 * Builds a five-level tree over existing service orders: crop year, season, farm, crop and
 * operation, beneath one root. CarregaArvore first loads the distinct combinations of those keys
 * by joining each order to its year, farm, crop and operation. It then nests GroupBy calls in
 * memory, so each level groups only the rows of its parent group. The value each Add call returns
 * becomes the parent for the next level.
 */
using System.Linq;
using Domain;
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra;

namespace BusinessObjects.builder
{
    /// <summary>
    /// The navigation tree of the service orders: crop year, season, farm, crop and operation,
    /// the criteria ListaOrdensDeServico filters by.
    /// </summary>
    public class OrdensDeServicoTreeBuilder : BuilderBase
    {
        /// <summary>
        /// Only combinations that have service orders appear. Node ids are the crop year, farm,
        /// crop and operation ids; a season node has id 0 and its name as text. Years newest
        /// first, the other levels by name.
        /// </summary>
        public OrdensDeServicoTree CarregaArvore()
        {
            // Inner joins drop orders whose year, farm, crop or operation has no matching row.
            // Distinct collapses orders that share all nine fields, and ToList ends the database
            // work before the grouping.
            var combinacoes = (from os in Db.GetTable<OrdemDeServico>()
                               join ano in Db.GetTable<AnoAgricola>() on os.IdAnoAgricola equals ano.Id
                               join fazenda in Db.GetTable<Fazenda>() on os.IdFazenda equals fazenda.Id
                               join cultura in Db.GetTable<Cultura>() on os.IdCultura equals cultura.Id
                               join operacao in Db.GetTable<OperacaoAgricola>() on os.IdOperacaoAgricola equals operacao.Id
                               select new
                               {
                                   IdAno = ano.Id,
                                   NomeDoAno = ano.AnoFormatado,
                                   os.Safra,
                                   IdFazenda = fazenda.Id,
                                   NomeDaFazenda = fazenda.Nome,
                                   IdCultura = cultura.Id,
                                   NomeDaCultura = cultura.Nome,
                                   IdOperacao = operacao.Id,
                                   NomeDaOperacao = operacao.Nome
                               }).Distinct().ToList();

            // With no orders, the root alone is returned.
            var arvore = new OrdensDeServicoTree();
            arvore.RootNode = new OrdensDeServicoTree.Node(0, "Ordens de serviço");
            // Grouping on id and name together keeps years with equal text apart. The descending
            // sort compares the AnoFormatado text, not the id.
            foreach (var ano in combinacoes.GroupBy(c => new { c.IdAno, c.NomeDoAno }).OrderByDescending(g => g.Key.NomeDoAno))
            {
                var nodeAno = arvore.RootNode.Add(ano.Key.IdAno, ano.Key.NomeDoAno);
                // Seasons group by the Safra text alone and are ordered by that text.
                foreach (var safra in ano.GroupBy(c => c.Safra).OrderBy(g => g.Key))
                {
                    // Season nodes get id 0, so a season is told apart only by its text and its
                    // parent year.
                    var nodeSafra = nodeAno.Add(0, safra.Key);
                    // Farms are regrouped inside each season group, so the same farm can appear
                    // under several seasons and years.
                    foreach (var fazenda in safra.GroupBy(c => new { c.IdFazenda, c.NomeDaFazenda }).OrderBy(g => g.Key.NomeDaFazenda))
                    {
                        var nodeFazenda = nodeSafra.Add(fazenda.Key.IdFazenda, fazenda.Key.NomeDaFazenda);
                        foreach (var cultura in fazenda.GroupBy(c => new { c.IdCultura, c.NomeDaCultura }).OrderBy(g => g.Key.NomeDaCultura))
                        {
                            var nodeCultura = nodeFazenda.Add(cultura.Key.IdCultura, cultura.Key.NomeDaCultura);
                            // Every field is fixed at this depth and the rows were made distinct,
                            // so each operation group holds exactly one row and becomes a leaf.
                            foreach (var operacao in cultura.GroupBy(c => new { c.IdOperacao, c.NomeDaOperacao }).OrderBy(g => g.Key.NomeDaOperacao))
                            {
                                nodeCultura.Add(operacao.Key.IdOperacao, operacao.Key.NomeDaOperacao);
                            }
                        }
                    }
                }
            }
            return arvore;
        }
    }
}
