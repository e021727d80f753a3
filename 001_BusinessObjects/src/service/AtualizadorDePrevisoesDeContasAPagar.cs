/*
 * Uses actual payables to reconcile the forecast payables they point to, but only when the system
 * parameter for forecasts is on. Depending on each payable's chosen settlement option, a forecast
 * is reduced by the paid principal or removed, and its accounting entry follows. Removals are
 * queued on the shared data context and applied by SubmitChanges. After that, entries with no
 * value left are deleted and the rest are saved again, and every loaded forecast is logged.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using Domain.service;
using System;
using BusinessObjects.dataContext;

namespace BusinessObjects.service
{
    public class AtualizadorDePrevisoesDeContasAPagar
    {
        public void AtualizaPrevisoes(IEnumerable<ContaAPagar> contasAPagar, Session session)
        {
            var utilizarPrevisoesParaPagamentoDeContasAPagar = new ParametroDeSistemaRepository().ValorDeParametroAsBool("UTILIZAR_PREVISOES_DE_CONTAS_A_PAGAR");
            if (!utilizarPrevisoesParaPagamentoDeContasAPagar)
                return;
            
            // A base forecast id of zero means the payable has no forecast.
            var idPrevisoes = contasAPagar.Where(c => c.IdPrevisaoBase != 0).Select(c => c.IdPrevisaoBase).Distinct().ToList();
            if (!idPrevisoes.Any())
                return;

            var previsoesPorId = new ContaAPagarDAO().Lista(idPrevisoes).ToDictionary(p => p.Id);
            // Entries are keyed by origin id, so there is at most one entry per forecast; a
            // duplicate would make ToDictionary throw.
            var lancamentosPorId = new LancamentoContabilRepository().Lista("ContasAPagar", idPrevisoes).ToDictionary(l => l.IdOrigem);

            foreach (var contaAPagar in contasAPagar)
            {
                if (contaAPagar.IdPrevisaoBase == 0)
                    continue;

                if (string.IsNullOrEmpty(contaAPagar.FormaDeBaixaDaPrevisao) || contaAPagar.FormaDeBaixaDaPrevisao == "Manter como está")
                    continue;

                if (!previsoesPorId.ContainsKey(contaAPagar.IdPrevisaoBase))
                    continue;

                var previsao = previsoesPorId[contaAPagar.IdPrevisaoBase];
                var lancamentoContabil = lancamentosPorId.ContainsKey(previsao.Id) ? lancamentosPorId[previsao.Id] : null;

                switch (contaAPagar.FormaDeBaixaDaPrevisao)
                {
                    // For example, a forecast of 1000 with a payable of 400 drops to 600, and its
                    // entry is set to 600. A payable of 1000 or more removes the forecast instead.
                    // The continue here moves on to the next payable.
                    case "Atualizar o valor":
                        if (previsao.ValorPrincipal > contaAPagar.ValorPrincipal)
                        {
                            deduzValor(previsao, contaAPagar.ValorPrincipal, lancamentoContabil);
                            continue;
                        }
                        exclui(previsao, lancamentoContabil);
                        break;
                    case "Excluir":
                        exclui(previsao, lancamentoContabil);
                        break;
                }
            }

            db.SubmitChanges();

            // Entries zeroed by exclui are deleted. All others, including entries whose forecasts
            // were not touched, are saved again.
            var lancamentosExcluidos = lancamentosPorId.Values.Where(l => l.Valor <= 0).ToList();
            new LancamentoContabilRepository().Exclui(lancamentosExcluidos);

            var lancamentosAdicionados = lancamentosPorId.Values.Where(l => l.Valor > 0).ToList();
            new LancamentoContabilRepository().Salva(lancamentosAdicionados);

            registraNoLog(previsoesPorId.Values, session);
        }

        private void deduzValor(ContaAPagar previsao, decimal valorADeduzir, LancamentoContabilBO lancamentoContabil)
        {
            previsao.ValorPrincipal -= valorADeduzir;
            // Principal and total are both reduced by the same amount, and the entry then takes
            // the new total before its split parts are recalculated.
            previsao.Valor -= valorADeduzir;

            if (lancamentoContabil == null)
                return;

            lancamentoContabil.Valor = previsao.Valor;

            new LancamentoContabilFacilities().RecalculaPartidas(lancamentoContabil);
        }

        private readonly AppDataContext db = WorkingUnit.GetDb();

        private void exclui(ContaAPagar previsao, LancamentoContabilBO lancamentoContabil)
        {
            // The value is zeroed so the log records this forecast as an EXCLUSÃO.
            previsao.Valor = 0;
            db.GetTable<ContaAPagar>().DeleteOnSubmit(previsao);

            if (lancamentoContabil == null)
                return;

            lancamentoContabil.Valor = 0;
        }

        private void registraNoLog(IEnumerable<ContaAPagar> previsoes, Session session)
        {
            var transacoesRealizadas = new List<TransacaoRealizadaBO>();
            var transacaoRealizadaFactory = new TransacaoRealizadaFactory();

            foreach (var previsao in previsoes)
            {
                var operacao = previsao.Valor > 0 ? "ALTERAÇÃO" : "EXCLUSÃO";
                // The elapsed time since the connection opened is passed to the log factory.
                var inicioDaConexao = db == null ? DateTime.Now : WorkingUnit.GetDb().InicioDaConexao;
                var transacaoRealizada = transacaoRealizadaFactory.Cria(session, "CONTAS A PAGAR", operacao, previsao.Id, DateTime.Now.Subtract(inicioDaConexao));
                transacoesRealizadas.Add(transacaoRealizada);
            }

            new TransacaoRealizadaRepository().Salva(transacoesRealizadas);
        }
    }
}
