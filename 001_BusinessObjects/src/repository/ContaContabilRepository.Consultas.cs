/*
 * Reads accounting accounts as DTOs and ranks the accounts most used in past entries.
 * QueryContasDTO is the deferred base query, self-joined so each account carries its parent's
 * classification and name. The two frequency methods count entry lines per account in the database
 * and pass the counts to ordenaPorFrequencia. That method loads those accounts through
 * QueryContasDTO and sorts them in memory: most used first, ties broken by classification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class ContaContabilRepository
    {
        /// <summary>
        /// Accounts with the digits of their grade and their parent account, by classification.
        /// </summary>
        private IQueryable<ContaContabilDTO> QueryContasDTO
        {
            get
            {
                return from conta in Db.GetTable<ContaContabil>()
                       join mae in Db.GetTable<ContaContabil>() on conta.IdContaMae equals (int?)mae.Id into maes
                       from mae in maes.DefaultIfEmpty()
                       orderby conta.SequenciaClassificacao, conta.Classificacao
                       select new ContaContabilDTO
                       {
                           Id = conta.Id,
                           TimeStamp = conta.TimeStamp,
                           CodigoReduzido = conta.CodigoReduzido,
                           Nome = conta.Nome,
                           Natureza = conta.Natureza,
                           Classificacao = conta.Classificacao,
                           ClassificacaoDestino = conta.ClassificacaoDestino,
                           SequenciaClassificacao = conta.SequenciaClassificacao,
                           Grau = conta.Grau,
                           DigitosDoGrau = Db.GetTable<GrauDeContaContabil>().Where(g => g.Grau == conta.Grau).Select(g => g.Digitos).FirstOrDefault(),
                           Ativa = conta.Ativa,
                           GrupoDoDRE = conta.GrupoDoDRE,
                           GrupoDeOrcamentoAgricola = conta.GrupoDeOrcamentoAgricola,
                           TipoDeCustoVariavel = conta.TipoDeCustoVariavel,
                           IdContaMae = conta.IdContaMae,
                           ClassificacaoDaContaMae = mae == null ? null : mae.Classificacao,
                           NomeDaContaMae = mae == null ? null : mae.Nome,
                           IdContaIRPF = conta.IdContaIRPF
                       };
            }
        }

        /// <summary>
        /// The accounts used on the given side (DEBITO or CREDITO) by entries of the origin since
        /// the date, most used first.
        /// </summary>
        private List<ContaContabilDTO> listaContasFrequentes(string natureza, string origem, DateTime dataInicial)
        {
            // Counts entry lines, not entries, so an entry that debits the same account twice
            // counts 2 for it.
            var frequencias = from partida in Db.GetTable<PartidaContabil>()
                              join lancamento in Db.GetTable<LancamentoContabil>() on partida.IdLancamento equals lancamento.Id
                              where lancamento.Origem == origem && lancamento.DataReferencia >= dataInicial && partida.Natureza == natureza
                              group partida by partida.IdContaContabil into g
                              select new { IdConta = g.Key, Quantidade = g.Count() };

            // Only accounts used at least once in the period get a key, so unused accounts never
            // appear.
            return ordenaPorFrequencia(frequencias.ToDictionary(f => f.IdConta, f => f.Quantidade));
        }

        /// <summary>
        /// The counter accounts of the financial movements of the nature (ENTRADA or SAIDA) since
        /// the date, most used first: the credited accounts of money coming in, the debited ones
        /// of money going out.
        /// </summary>
        private List<ContaContabilDTO> listaContasFrequentesDaMovimentacaoFinanceira(string natureza, DateTime dataInicial)
        {
            // Any value other than ENTRADA is treated like SAIDA and looks at debits.
            var naturezaDaPartida = natureza == "ENTRADA" ? "CREDITO" : "DEBITO";

            // lancamento.IdOrigem is matched to the movement id, together with the
            // MovimentacaoFinanceira origin filter below.
            var frequencias = from partida in Db.GetTable<PartidaContabil>()
                              join lancamento in Db.GetTable<LancamentoContabil>() on partida.IdLancamento equals lancamento.Id
                              join movimentacao in Db.GetTable<MovimentacaoFinanceira>() on lancamento.IdOrigem equals movimentacao.Id
                              where lancamento.Origem == "MovimentacaoFinanceira" && lancamento.DataReferencia >= dataInicial
                                    && movimentacao.Natureza == natureza && partida.Natureza == naturezaDaPartida
                              group partida by partida.IdContaContabil into g
                              select new { IdConta = g.Key, Quantidade = g.Count() };

            return ordenaPorFrequencia(frequencias.ToDictionary(f => f.IdConta, f => f.Quantidade));
        }

        /// <summary>
        /// Counts {7: 3, 9: 5, 4: 3}, for example, give account 9 first, then 4 and 7 in the order
        /// of their classifications. An id with no account row is dropped.
        /// </summary>
        private List<ContaContabilDTO> ordenaPorFrequencia(Dictionary<int, int> frequencias)
        {
            var ids = frequencias.Keys.ToList();

            // The ToList before OrderByDescending is needed because the ordering reads the
            // in-memory dictionary, which cannot be translated to SQL.
            return QueryContasDTO
                .Where(c => ids.Contains(c.Id))
                .ToList()
                .OrderByDescending(c => frequencias[c.Id])
                .ThenBy(c => c.Classificacao)
                .ToList();
        }
    }
}
