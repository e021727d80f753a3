using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.repository
{
    public partial class LancamentoContabilRepository
    {
        /// <summary>
        /// Entry headers with the names of their year and company, in the order of the query.
        /// Lines are attached apart (anexaPartidas, carregaPartidas).
        /// </summary>
        private List<LancamentoContabilBO> montaLancamentos(IQueryable<LancamentoContabil> lancamentos)
        {
            return queryLancamentosBO(lancamentos).ToList();
        }

        private IQueryable<LancamentoContabilBO> queryLancamentosBO(IQueryable<LancamentoContabil> lancamentos)
        {
            return from lancamento in lancamentos
                   select new LancamentoContabilBO
                   {
                       Id = lancamento.Id,
                       TimeStamp = lancamento.TimeStamp,
                       DataReferencia = lancamento.DataReferencia,
                       IdAnoAgricola = lancamento.IdAnoAgricola,
                       NomeDoAnoAgricola = Db.GetTable<AnoAgricola>().Where(a => a.Id == lancamento.IdAnoAgricola).Select(a => a.AnoFormatado).FirstOrDefault(),
                       IdEmpresa = lancamento.IdEmpresa,
                       NomeDaEmpresa = Db.Empresas.Where(e => e.Id == lancamento.IdEmpresa).Select(e => e.Nome).FirstOrDefault(),
                       Historico = lancamento.Historico,
                       NumeroDocumento = lancamento.NumeroDocumento,
                       Valor = lancamento.Valor,
                       Origem = lancamento.Origem,
                       IdOrigem = lancamento.IdOrigem,
                       IsPrevisao = lancamento.IsPrevisao,
                       IsTransferenciaDeSaldo = lancamento.IsTransferenciaDeSaldo
                   };
        }

        /// <summary>
        /// The lines, built from the journal view the same way as whole entries are
        /// (LancamentoContabilFactory), ordered by line id within each entry.
        /// </summary>
        private IEnumerable<LancamentoContabilBO.Partida> montaPartidas(IQueryable<PartidaContabil> partidas)
        {
            var linhas = from linha in QueryViewPartida
                         join partida in partidas on linha.PartidaId equals partida.Id
                         orderby linha.LancamentoId, linha.PartidaId
                         select linha;

            return criaPartidas(linhas);
        }

        /// <summary>
        /// The entries of the feed batches (origin "BateladaDeRacao") whose production moved the
        /// item at the storage location in the period; a missing bound leaves that side open.
        /// </summary>
        private IQueryable<LancamentoContabilBO> recuperaLancamentosDeBateladasDeRacao(int idLocalDeArmazenagem, int idItemDeEstoque, DateTime? dataInicial, DateTime? dataFinal)
        {
            var idsBateladas = Db.GetTable<MovimentoDeEstoque>()
                .Where(m => m.Origem == "ProducaoDeRacao" && m.IdLocal == idLocalDeArmazenagem && m.IdItem == idItemDeEstoque)
                .Select(m => m.IdOrigem)
                .Distinct();

            var lancamentos = Db.LancamentosContabeis
                .Where(l => l.Origem == "BateladaDeRacao" && idsBateladas.Contains(l.IdOrigem)
                            && (dataInicial == null || l.DataReferencia >= dataInicial.Value)
                            && (dataFinal == null || l.DataReferencia <= dataFinal.Value))
                .OrderBy(l => l.DataReferencia).ThenBy(l => l.Id);

            return queryLancamentosBO(lancamentos);
        }

        /// <summary>
        /// The lines of the entries of the header query.
        /// </summary>
        private IQueryable<LancamentoContabilBO.Partida> recuperaPartidas(IQueryable<LancamentoContabilBO> lancamentos)
        {
            var idsLancamentos = lancamentos.Select(l => l.Id).ToList();

            var linhas = QueryViewPartida
                .Where(linha => idsLancamentos.Contains(linha.LancamentoId))
                .OrderBy(linha => linha.LancamentoId).ThenBy(linha => linha.PartidaId);

            return criaPartidas(linhas).AsQueryable();
        }

        private List<LancamentoContabilBO.Partida> criaPartidas(IQueryable<ViewPartidaContabil> linhas)
        {
            var factory = new Domain.factory.LancamentoContabilFactory();

            return linhas.ToLookup(linha => linha.LancamentoId)
                .SelectMany(grupo => factory.Cria(grupo).Partidas)
                .ToList();
        }
    }
}
