/*
 * Finds a product's moisture determinations that no ticket links to. It uses one query in which
 * the linked Ids become a subquery, then hands that query to montaDeterminacoes to build the BOs.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class DeterminacaoDeUmidadeRepository
    {
        /// <summary>
        /// Moisture determinations of the product that no ticket points to yet.
        /// </summary>
        public List<DeterminacaoDeUmidadeBO> ListaDeterminacoesSemVinculo(string nomeDoProduto)
        {
            // Tickets without a determination are filtered out before .Value, so they add nothing
            // to the excluded Ids.
            var idsVinculados = Db.GetTable<Romaneio>().Where(r => r.IdDeterminacaoDeUmidade != null).Select(r => r.IdDeterminacaoDeUmidade.Value);

            var determinacoes = Db.GetTable<DeterminacaoDeUmidadeEntity>()
                .Where(d => d.NomeDoProduto == nomeDoProduto && !idsVinculados.Contains(d.Id));

            return montaDeterminacoes(determinacoes);
        }
    }
}
