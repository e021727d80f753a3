/*
 * Lists the receivables tied to one origin and origin id, ordered by due date then id, and works
 * out each one's remaining principal from the receipt view. Receipts are fetched in a second query
 * for just the listed ids and joined in memory. A separate count returns the overdue "Previsao"
 * entries.
 */
using System;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class ContaAReceberRepository : RepositoryBase
    {
        public ContasAReceberDeOrigemIdentificadaDTO ConsultaContasAReceberDeOrigemIdentificada(string origem, int idOrigem)
        {
            var consulta = new ContasAReceberDeOrigemIdentificadaDTO();
            var itens = Db.ContasAReceber
                .Where(contaAReceber =>
                       contaAReceber.Origem == origem &&
                       contaAReceber.IdOrigem == idOrigem)
                .OrderBy(contaAReceber => contaAReceber.DataVencimento).ThenBy(contaAReceber => contaAReceber.Id)
                .Select(contaAReceber => new ContasAReceberDeOrigemIdentificadaDTO.Item
                {
                    DataDeVencimento = contaAReceber.DataVencimento,
                    IdContaAReceber = contaAReceber.Id,
                    Tipo = contaAReceber.Tipo,
                    ValorPrincipal = contaAReceber.ValorPrincipal
                });
            // The list is materialized first so its ids can feed the receipt query and its items
            // can be updated in place.
            consulta.Itens = itens.ToList();
            var idsContasAReceber = consulta.Itens.Select(c => c.IdContaAReceber).AsEnumerable();
            // Each receivable id may appear only once in this result, since ToDictionary throws on
            // a repeated key.
            var recebimentos = Db.GetTable<ViewRecebimentoDeTitulo>()
                .Where(recebimento => idsContasAReceber.Contains(recebimento.IdContaAReceber))
                .Select(recebimento => new
                {
                    recebimento.IdContaAReceber,
                    recebimento.ValorPrincipal
                }).ToDictionary(r => r.IdContaAReceber);

            foreach (var item in consulta.Itens)
            {
                var saldoPrincipalAReceber = recebimentos.ContainsKey(item.IdContaAReceber)
                                                 ? recebimentos[item.IdContaAReceber].ValorPrincipal
                                                 : 0;
                // A receivable with principal 500 and 200 received gets 300; with no receipt row
                // it keeps 500.
                item.SaldoPrincipalAReceber = item.ValorPrincipal - saldoPrincipalAReceber;
            }
            return consulta;
        }

        public int ConsultaQuantidadeDePrevisoesVencidas()
        {
            // Entries due today are not counted, because the comparison is strictly before
            // DateTime.Today.
            var consulta = Db.ContasAReceber
                .Where(contaAReceber => contaAReceber.Tipo == "Previsao" && contaAReceber.DataVencimento < DateTime.Today)
                .Select(contaAReceber => contaAReceber.Id);

            return consulta.Count();
        }
    }
}
