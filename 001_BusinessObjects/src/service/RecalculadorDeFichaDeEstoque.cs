/*
 * Recomputes the values on stock cards (fichas de estoque) and rebuilds the accounting entries
 * that depend on them. The four list-driven Recalcula overloads differ only in which unprocessed
 * stock logs they fetch. Each overload is guarded by a per-database registry so that only one
 * recalculation runs per database at a time. For each log it loads the ficha from the log's start
 * date, reprices it through Recalcula(ficha), marks the covered log rows as recalculated and
 * commits. Recalcula(ficha) must reprice before recontabilizing, because recontabiliza and the
 * ration step both compare ValorSaida with the ValorOriginalSaida captured during repricing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.manager;
using BusinessObjects.repository;
using BusinessObjects.dataContext;
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.factory;


namespace BusinessObjects.service {
    public partial class RecalculadorDeFichaDeEstoque {
        #region [ métodos públicos ]

        /// <summary>
        /// Recalculates every pending stock log. The overloads that follow repeat this body and
        /// change only the repository filter.
        /// </summary>
        public void Recalcula() {
            // The switch is read from the system parameters on every call, so turning it off takes
            // effect without a restart.
            if (!RecalculoHabilitado)
                return;

            // The registry is keyed by the connection's database name. A second call against the
            // same database, whether concurrent or re-entrant, returns at once instead of waiting.
            if (Domain.singleton.RegistroRecalculoEstoque.Contem(WorkingUnit.GetDb().Connection.Database))
                return;

            // Registration happens before the try so that the finally block always removes it,
            // even when a log fails. Without that, later calls on this database would be skipped.
            Domain.singleton.RegistroRecalculoEstoque.Registra(WorkingUnit.GetDb().Connection.Database);
            try {
                
				List<Domain.dto.LogEstoqueDTO> logsNaoRecalculados = new LogEstoqueRepository().ListaLogsNaoRecalculados();
				foreach (Domain.dto.LogEstoqueDTO log in logsNaoRecalculados) {
					// Each log gets its own transaction. A failure rolls back only the current
					// log, and logs processed earlier in the loop stay committed and marked.
					WorkingUnit.StartTransaction();
					// The ficha is loaded from the log's start date, with no end date passed, for
					// the log's local, item and lote.
					FichaDeEstoque ficha = new FichaDeEstoqueRepository().ConsultaFicha(log.DataInicial, null, log.IdLocal, log.IdItem, log.NumeroDoLote, true);
					// A fresh instance reprices the ficha. Recalcula(ficha) does not check the
					// registry, so the guard above does not block it.
					new RecalculadorDeFichaDeEstoque().Recalcula(ficha);
					// The update filters only by local, item and the MenorId..MaiorId range, and
					// it touches only rows whose dataRecalculo is still null. For example, a log
					// with MenorId 120 and MaiorId 135 marks pending rows 120 through 135 of that
					// local and item.
					string query = "update LogEstoque set dataRecalculo = getDate() where dataRecalculo is null and idLocal = {0} and idItem = {1} and id >= {2} and  id <= {3}";
					WorkingUnit.GetDb().ExecuteCommand(query, log.IdLocal, log.IdItem, log.MenorId, log.MaiorId);
					WorkingUnit.CommitTransaction();
					// The connection is closed after each commit, so the next iteration's
					// StartTransaction works on a connection that is no longer open.
					WorkingUnit.GetDb().Connection.Close();
				}


            } catch (Exception) {
                // Rolls back only the transaction of the log that failed, then rethrows the
                // original exception unchanged.
                WorkingUnit.RollbackTransaction();
                throw;
            } finally {
                Domain.singleton.RegistroRecalculoEstoque.Remove(WorkingUnit.GetDb().Connection.Database);
            }
        }

        /// <summary>
        /// Same flow as the parameterless overload, restricted to pending logs of the given item in
        /// any of the given locais.
        /// </summary>
        public void Recalcula(IEnumerable<int> idsLocais, int idItem) {
            if (!RecalculoHabilitado)
                return;

            if (Domain.singleton.RegistroRecalculoEstoque.Contem(WorkingUnit.GetDb().Connection.Database))
                return;

            Domain.singleton.RegistroRecalculoEstoque.Registra(WorkingUnit.GetDb().Connection.Database);
            try {

                List<Domain.dto.LogEstoqueDTO> logsNaoRecalculados = new LogEstoqueRepository().ListaLogsNaoRecalculados(idsLocais, idItem);
                foreach (Domain.dto.LogEstoqueDTO log in logsNaoRecalculados) {
                    WorkingUnit.StartTransaction();
                    FichaDeEstoque ficha = new FichaDeEstoqueRepository().ConsultaFicha(log.DataInicial, null, log.IdLocal, log.IdItem, log.NumeroDoLote, true);
                    new RecalculadorDeFichaDeEstoque().Recalcula(ficha);
                    string query = "update LogEstoque set dataRecalculo = getDate() where dataRecalculo is null and idLocal = {0} and idItem = {1} and id >= {2} and  id <= {3}";
                    WorkingUnit.GetDb().ExecuteCommand(query, log.IdLocal, log.IdItem, log.MenorId, log.MaiorId);
                    WorkingUnit.CommitTransaction();
                    WorkingUnit.GetDb().Connection.Close();
                } 

            } catch (Exception) {
                WorkingUnit.RollbackTransaction();
                throw;
            } finally {
                Domain.singleton.RegistroRecalculoEstoque.Remove(WorkingUnit.GetDb().Connection.Database);
            }
        }

		/// <summary>
		/// Same flow, restricted to pending logs of one local and one item.
		/// </summary>
		public void Recalcula(int idLocal, int idItem) {
			if (!RecalculoHabilitado)
				return;

			if (Domain.singleton.RegistroRecalculoEstoque.Contem(WorkingUnit.GetDb().Connection.Database))
				return;

			Domain.singleton.RegistroRecalculoEstoque.Registra(WorkingUnit.GetDb().Connection.Database);
			try {

				List<Domain.dto.LogEstoqueDTO> logsNaoRecalculados = new LogEstoqueRepository().ListaLogsNaoRecalculados(idLocal, idItem);
				foreach (Domain.dto.LogEstoqueDTO log in logsNaoRecalculados) {
					WorkingUnit.StartTransaction();
					FichaDeEstoque ficha = new FichaDeEstoqueRepository().ConsultaFicha(log.DataInicial, null, log.IdLocal, log.IdItem, log.NumeroDoLote, true);
					new RecalculadorDeFichaDeEstoque().Recalcula(ficha);
					string query = "update LogEstoque set dataRecalculo = getDate() where dataRecalculo is null and idLocal = {0} and idItem = {1} and id >= {2} and  id <= {3}";
					WorkingUnit.GetDb().ExecuteCommand(query, log.IdLocal, log.IdItem, log.MenorId, log.MaiorId);
					WorkingUnit.CommitTransaction();
					WorkingUnit.GetDb().Connection.Close();
				}
			} catch (Exception) {
				WorkingUnit.RollbackTransaction();
				throw;
			} finally {
				Domain.singleton.RegistroRecalculoEstoque.Remove(WorkingUnit.GetDb().Connection.Database);
			}
		}

        /// <summary>
        /// Same flow, restricted to pending logs of one item across all locais.
        /// </summary>
        public void Recalcula(int idItem) {
            if (!RecalculoHabilitado)
                return;

            if (Domain.singleton.RegistroRecalculoEstoque.Contem(WorkingUnit.GetDb().Connection.Database))
                return;

            Domain.singleton.RegistroRecalculoEstoque.Registra(WorkingUnit.GetDb().Connection.Database);
            try {

                List<Domain.dto.LogEstoqueDTO> logsNaoRecalculados = new LogEstoqueRepository().ListaLogsNaoRecalculados(idItem);
                foreach (Domain.dto.LogEstoqueDTO log in logsNaoRecalculados) {
                    WorkingUnit.StartTransaction();
                    FichaDeEstoque ficha = new FichaDeEstoqueRepository().ConsultaFicha(log.DataInicial, null, log.IdLocal, log.IdItem, log.NumeroDoLote, true);
                    new RecalculadorDeFichaDeEstoque().Recalcula(ficha);
                    string query = "update LogEstoque set dataRecalculo = getDate() where dataRecalculo is null and idLocal = {0} and idItem = {1} and id >= {2} and  id <= {3}";
                    WorkingUnit.GetDb().ExecuteCommand(query, log.IdLocal, log.IdItem, log.MenorId, log.MaiorId);
                    WorkingUnit.CommitTransaction();
                    WorkingUnit.GetDb().Connection.Close();
                }

            } catch (Exception) {
                WorkingUnit.RollbackTransaction();
                throw;
            } finally {
                Domain.singleton.RegistroRecalculoEstoque.Remove(WorkingUnit.GetDb().Connection.Database);
            }
        }

        /// <summary>
        /// The steps run in this order: reprice the rows, save the ficha, recontabilize the
        /// movements whose values changed, push changed ration production costs into the produced
        /// rations' fichas, and finally save any entries collected in the list.
        /// </summary>
        public void Recalcula(FichaDeEstoque ficha) {
            recalculaValorDasSaidasEDevolucoes(ficha);

            FichaDeEstoqueRepository repositorio = new FichaDeEstoqueRepository();
            repositorio.SalvaFicha(ficha);

            // Only the OrdemDeCarregamentoDeRacao path inside recontabiliza receives this list.
            // The other origins persist their own entries, so this final save covers only load
            // orders.
            var lancamentosContabeis = new List<LancamentoContabil>();
            recontabiliza(ficha, lancamentosContabeis);
            if (contemProducaoDeRacoes(ficha))
                recalculaValorDasRacoesProduzidas(ficha);
            
			new LancamentoContabilManager().Salva(lancamentosContabeis);
        }

        #endregion

        #region [ métodos privados ]

	    /// <summary>
	    /// Walks adjacent row pairs. Each row is repriced from the running balance of the row
	    /// before it, and then CalculaSaldo carries the balance forward, so a change in one row
	    /// flows into every later row.
	    /// </summary>
	    private void recalculaValorDasSaidasEDevolucoes(FichaDeEstoque ficha) {
            for (int i = 1; i < ficha.Detalhes.Count; i++) {
                Domain.bo.FichaDeEstoque.Detalhe detalhePai = ficha.Detalhes[i - 1];
                Domain.bo.FichaDeEstoque.Detalhe detalheFilho = ficha.Detalhes[i];

				// Summary rows, and rows with no outgoing quantity that are not returns, only
				// carry the balance forward.
				if (detalheFilho.IsSaldoFinal || ((detalheFilho.QuantidadeSaida ?? 0) == 0 && !detalheFilho.IsDevolucao)) {
					ficha.CalculaSaldo(detalheFilho, detalhePai);
					continue;
				}

				// Movements from origins outside this list keep their recorded values and only
				// update the running balance.
				if (
					detalheFilho.Movimento.Origem != "OrdemDeCarregamentoDeRacao" &&
					detalheFilho.Movimento.Origem != "RequisicaoDeMateriais" &&
					detalheFilho.Movimento.Origem != "RetiradaSemRequisicao" &&
					detalheFilho.Movimento.Origem != "AplicacaoDeInsumos" &&
					detalheFilho.Movimento.Origem != "AbastecimentoDeCombustivel" &&
					detalheFilho.Movimento.Origem != "ProducaoDeRacao" &&
					detalheFilho.Movimento.Origem != "ConsumoDeRacao" &&
					detalheFilho.Movimento.Origem != "ConsumoDiarioDeRacao" &&
					detalheFilho.Movimento.Origem != "Nota Fiscal de Saída" &&
					detalheFilho.Movimento.Origem != "Romaneio"
				)
				{
					ficha.CalculaSaldo(detalheFilho, detalhePai);
					continue;
				}
				else if (detalheFilho.Movimento.IdOrigem == 0 && detalheFilho.Movimento.Origem != "RetiradaSemRequisicao")
				{
					// Rows with no source document keep their values, except
					// RetiradaSemRequisicao, which is repriced even without one.
					ficha.CalculaSaldo(detalheFilho, detalhePai);
					continue;
				}
				else if (detalheFilho.IsDevolucao)
				{
					// A return re-enters at the preceding average cost. For example, 4 units at a
					// CustoMedio of 2.5 give a ValorEntrada of 10.00.
					detalheFilho.ValorEntrada = Math.Round(detalheFilho.QuantidadeEntrada.Value * detalhePai.CustoMedio.Value, 2);
					ficha.CalculaSaldo(detalheFilho, detalhePai);
					continue;
            	}

				// The previous value is kept so that recontabiliza and
				// recalculaValorDasRacoesProduzidas can tell which outgoing movements changed and
				// by how much.
				detalheFilho.ValorOriginalSaida = detalheFilho.ValorSaida;
				// An outflow that takes the whole balance takes the exact remaining ValorSaldo,
				// which leaves no rounding residue. Otherwise it is quantity times average cost,
				// rounded to 2 places. For example, 2 units at 1.333 give 2.67.
				detalheFilho.ValorSaida = detalheFilho.QuantidadeSaida == detalhePai.QuantidadeSaldo ? detalhePai.ValorSaldo : Math.Round(detalheFilho.QuantidadeSaida.Value * detalhePai.CustoMedio.Value, 2);
				// A linked fuel record is updated whenever its total no longer matches the
				// repriced outflow.
				if (detalheFilho.Abastecimento != null && (detalheFilho.Abastecimento.ValorTotal != detalheFilho.ValorSaida || !detalheFilho.ValorSaida.HasValue)) {
					detalheFilho.Abastecimento.ValorTotal = detalheFilho.ValorSaida.Value;
					// The unit cost uses 4 decimals and is 0 when the quantity is 0. For example,
					// 150.00 over 50 litres gives 3.0000.
					detalheFilho.Abastecimento.CustoMedio = detalheFilho.Abastecimento.Quantidade == 0 ? 0 : Math.Round(detalheFilho.Abastecimento.ValorTotal / detalheFilho.Abastecimento.Quantidade, 4);
				}
				ficha.CalculaSaldo(detalheFilho, detalhePai);
			}

			// The last row is dropped and replaced by a freshly summed TOTAL row, so the totals
			// reflect the repriced values.
			ficha.Detalhes.Remove(ficha.Detalhes.Last());

			montaLinhaDeSumario(ficha);
		}

	    /// <summary>
	    /// Collects source documents whose stock values changed and regenerates their accounting
	    /// entries. Most origins are gathered into id lists and reprocessed in batches after the
	    /// loop.
	    /// </summary>
	    private void recontabiliza(FichaDeEstoque ficha, List<LancamentoContabil> lancamentosContabeis) {
	        criaCache(ficha);

	        var idsDeInventariosParaRecontabilizar = new List<int>();
	        var idsDeConsumosDiariosParaRecontabilizar = new List<int>();
	        var idsDeAplicacoesParaRecontabilizar = new List<int>();
	        var idsDeNotasFiscaisDeSaidaParaRecontabilizar = new List<int>();
		    var idRomaneiosDeSaidaParaRecontabilizar = new List<int>();

			// With fewer than three rows nothing is recontabilized, and SubmitChanges is not
			// reached either.
			if (ficha.Detalhes.Count < 3)
				return;
            
			// Batch entries are keyed by IdOrigem, so ToDictionary throws if two entries share
			// one. When the ficha has no ration batches, an empty map is used.
			var lancamentosDeBateladasDeRacao = ficha.ContemBateladasDeRacao
				? new LancamentoContabilRepository().ListaLancamentosDeBateladasDeRacao(ficha.LocalDeArmazenagem.Id, ficha.ItemDeEstoque.Id,
				                                                                        ficha.Periodo.DataInicial,
				                                                                        ficha.Periodo.DataFinal).ToDictionary(l => l.IdOrigem)
				: new Dictionary<int, LancamentoContabilBO>();
			var lancamentosContabeisModificados = new List<LancamentoContabilBO>();

			foreach (FichaDeEstoque.Detalhe detalhe in ficha.Detalhes) {
				if (detalhe.Movimento == null)
					continue;

				// Outflows whose value did not change keep their existing entries.
				if (detalhe.Movimento.Natureza == "SAIDA" && detalhe.ValorSaida == detalhe.ValorOriginalSaida)
					continue;

				// Inflows are skipped, except those from RequisicaoDeMateriais.
				if (detalhe.Movimento.Natureza == "ENTRADA" && detalhe.Movimento.Origem != "RequisicaoDeMateriais")
					continue;

				if (detalhe.Movimento.Origem == "OrdemDeCarregamentoDeRacao")
					new OrdemDeCarregamentoDeRacaoManager().RefazLancamentoContabil(detalhe.Movimento.IdOrigem, lancamentosContabeis);
				else if (detalhe.Movimento.Origem == "RequisicaoDeMateriais" || detalhe.Movimento.Origem == "RetiradaSemRequisicao" || detalhe.Movimento.Origem == "AbastecimentoDeCombustivel")
					new MovimentoDeEstoqueManager().RefazLancamentoContabil(detalhe.Movimento);
				else if (detalhe.Movimento.Origem == "ProducaoDeRacao" && detalhe.Movimento.IdOrigem > 0) {
					// A changed production batch must already have an accounting entry. The lookup
					// key here is the row's IdOrigem.
					if (!lancamentosDeBateladasDeRacao.ContainsKey(detalhe.IdOrigem))
						throw new Exception(string.Format("Lançamento contábil da batelada de ração {0} de {1} não encontrado!", detalhe.IdOrigem, detalhe.DataReferencia.Value.ToString("dd/MM/yyyy")));
					var lancamento = lancamentosDeBateladasDeRacao[detalhe.IdOrigem];
					// When no previous value was captured, 0 is passed as the original value for
					// the adjustment.
					var valorOriginal = detalhe.ValorOriginalSaida ?? 0;
					new ContabilizadorDeBateladasDeRacao().AjustaLancamento(lancamento, detalhe.Movimento, valorOriginal);
					lancamentosContabeisModificados.Add(lancamento);
				} else if (detalhe.Movimento.Origem == "ConsumoDeRacao" && detalhe.Movimento.IdOrigem > 0)
					idsDeInventariosParaRecontabilizar.Add(detalhe.Movimento.IdOrigem);
				else if (detalhe.Movimento.Origem == "ConsumoDiarioDeRacao" && detalhe.Movimento.IdOrigem > 0)
					idsDeConsumosDiariosParaRecontabilizar.Add(detalhe.Movimento.IdOrigem);
				else if (detalhe.Movimento.Origem == "AplicacaoDeInsumos")
					idsDeAplicacoesParaRecontabilizar.Add(detalhe.Movimento.IdOrigem);
				else if (detalhe.Movimento.Origem == "Nota Fiscal de Saída")
					idsDeNotasFiscaisDeSaidaParaRecontabilizar.Add(detalhe.Movimento.IdOrigem);
				else if (detalhe.Movimento.Origem == "Romaneio" && detalhe.Movimento.IdOrigem > 0)
					idRomaneiosDeSaidaParaRecontabilizar.Add(detalhe.Movimento.IdOrigem);
			}

			// Each batch runs only when it has ids. Several of the helpers below call First or
			// query with the id list.
			if (idsDeInventariosParaRecontabilizar.Any())
				recontabilizaInventariosDeRacoes(idsDeInventariosParaRecontabilizar);

			if (idsDeConsumosDiariosParaRecontabilizar.Any())
				recontabilizaConsumosDiariosDeRacoes(idsDeConsumosDiariosParaRecontabilizar);

			if (idsDeAplicacoesParaRecontabilizar.Any())
				recontabilizaAplicacoesDeInsumos(idsDeAplicacoesParaRecontabilizar);
			
			if (idsDeNotasFiscaisDeSaidaParaRecontabilizar.Any())
				recontabilizaNotasFiscaisDeSaida(idsDeNotasFiscaisDeSaidaParaRecontabilizar, ficha);

			if (idRomaneiosDeSaidaParaRecontabilizar.Any())
				recontabilizaRomaneiosDeSaida(idRomaneiosDeSaidaParaRecontabilizar, ficha);

			if (lancamentosContabeisModificados.Any())
				new LancamentoContabilRepository().Salva(lancamentosContabeisModificados);

			// Flushes pending changes from the shared data context, including those made through
			// the managers called above.
			WorkingUnit.GetDb().SubmitChanges();
		}

        /// <summary>
        /// True when at least one row is an outflow consumed by ration production.
        /// </summary>
        bool contemProducaoDeRacoes(FichaDeEstoque ficha) {
            var saidasPorProducaoDeRacao = ficha.Detalhes.Where(detalhe => detalhe.Movimento != null && detalhe.Movimento.Natureza == "SAIDA" && detalhe.Movimento.Origem == "ProducaoDeRacao");
            return saidasPorProducaoDeRacao.Any();
        }

        /// <summary>
        /// Pushes each changed ingredient cost into the inflow of the ration batch that consumed
        /// it. The produced ration's ficha then has its balances recomputed and is saved.
        /// </summary>
        void recalculaValorDasRacoesProduzidas(FichaDeEstoque ficha) {
            var cacheDeFichas = new Dictionary<int, FichaDeEstoque>();
            var detalhesComAlteracaoDeCusto = ficha.Detalhes.Where(detalhe => detalhe.Movimento != null && detalhe.Movimento.Natureza == "SAIDA" && detalhe.Movimento.Origem == "ProducaoDeRacao" && detalhe.ValorOriginalSaida.HasValue && detalhe.ValorSaida != detalhe.ValorOriginalSaida);
            foreach (var saida in detalhesComAlteracaoDeCusto.ToList()) {
                var batelada = new BusinessObjects.dao.BateladaDeRacaoDAO().Consulta(saida.Movimento.IdOrigem);
                FichaDeEstoque ficha2;
                // Fichas are cached per produced item, so several batches of the same ration
                // adjust one ficha, and that ficha is recomputed and saved once.
                if (cacheDeFichas.ContainsKey(batelada.idItemDeEstoque)) {
                    ficha2 = cacheDeFichas[batelada.idItemDeEstoque];
                } else {
                    // The ration ficha covers the same period and local as the ingredient ficha,
                    // with no lote filter.
                    ficha2 = new FichaDeEstoqueRepository().ConsultaFicha(ficha.Periodo.DataInicial, ficha.Periodo.DataFinal, ficha.LocalDeArmazenagem.Id, batelada.idItemDeEstoque, null, true);
                    cacheDeFichas.Add(batelada.idItemDeEstoque, ficha2);
                }

                var detalhesDeEntradaDeRacao = ficha2.Detalhes.Where(detalhe => detalhe.Movimento != null && detalhe.Movimento.Natureza == "ENTRADA" && detalhe.Movimento.Origem == "ProducaoDeRacao" && detalhe.Movimento.IdOrigem == saida.Movimento.IdOrigem);
	            var detalheDeEntradaDeRacao = detalhesDeEntradaDeRacao.FirstOrDefault();
				if (detalheDeEntradaDeRacao == null)
					throw new Exception(String.Format("O movimento de entrada de ração referente à batelada {0} não foi encontrado para reprocessamento!", saida.Movimento.IdOrigem));

				// Applies the cost difference. For example, an ingredient outflow that rose from
				// 100.00 to 104.50 lifts a 500.00 batch inflow to 504.50, and the movement value
				// gets the same change.
				detalheDeEntradaDeRacao.ValorEntrada = detalheDeEntradaDeRacao.ValorEntrada - saida.ValorOriginalSaida.Value + saida.ValorSaida.Value;
				detalheDeEntradaDeRacao.Movimento.Valor = detalheDeEntradaDeRacao.Movimento.Valor - saida.ValorOriginalSaida.Value + saida.ValorSaida.Value;
			}

			// The ration fichas receive only CalculaSaldos, not the full outflow repricing applied
			// to the ingredient ficha.
			foreach (var fichaDeRacao in cacheDeFichas.Values) {
				fichaDeRacao.CalculaSaldos();
				new FichaDeEstoqueRepository().SalvaFicha(fichaDeRacao);
			}
		}

	    /// <summary>
	    /// Builds the TOTAL row. It sums inflows and outflows and takes the closing balance from
	    /// the last row.
	    /// </summary>
	    private void montaLinhaDeSumario(FichaDeEstoque ficha) {
			var saldoFinal = new FichaDeEstoque.Detalhe {
	            IsSaldoFinal = true,
	            Historico = "TOTAL",
	            QuantidadeEntrada = 0,
	            QuantidadeSaida = 0,
	            QuantidadeSaldo = 0,
	            ValorEntrada = 0,
				ValorSaida = 0,
				ValorSaldo = 0,
				CustoMedio = 0
	        };

			// Starts at the second row, so the first row's movements do not enter the sums,
			// although its balance is used if it is the only row.
			for (int i = 1; i < ficha.Detalhes.Count; i++) {
	            FichaDeEstoque.Detalhe detalheAtual = ficha.Detalhes[i];

				if (detalheAtual.QuantidadeEntrada != null)
					saldoFinal.QuantidadeEntrada = saldoFinal.QuantidadeEntrada + detalheAtual.QuantidadeEntrada;
				if (detalheAtual.ValorEntrada != null)
					saldoFinal.ValorEntrada = saldoFinal.ValorEntrada + detalheAtual.ValorEntrada;
				if (detalheAtual.QuantidadeSaida != null)
					saldoFinal.QuantidadeSaida = saldoFinal.QuantidadeSaida + detalheAtual.QuantidadeSaida;
				if (detalheAtual.ValorSaida != null)
					saldoFinal.ValorSaida = saldoFinal.ValorSaida + detalheAtual.ValorSaida;
				
				// The balance is overwritten on each pass, so the last row's balance becomes the
				// total's balance.
				saldoFinal.QuantidadeSaldo = detalheAtual.QuantidadeSaldo;
				saldoFinal.ValorSaldo = detalheAtual.ValorSaldo;
			}
			
			// The average cost stays 0 when the closing quantity is zero or negative. For example,
			// 40 units worth 200.00 give 5.
			if (saldoFinal.QuantidadeSaldo > 0 && saldoFinal.QuantidadeSaldo != null)
				saldoFinal.CustoMedio = saldoFinal.ValorSaldo / saldoFinal.QuantidadeSaldo;

			ficha.Detalhes.Add(saldoFinal);
		}

		/// <summary>
		/// Rebuilds the feed-consumption entries of each distinct inventory. Existing entries are
		/// deleted and new ones are generated from the recomputed consumption.
		/// </summary>
		private void recontabilizaInventariosDeRacoes(List<int> idsDeInventarios) {
			// Duplicates are removed because several rows can point to the same inventory.
			idsDeInventarios = idsDeInventarios.Select(id => id).Distinct().ToList();
			int idEmpresaRacoes = 0;
			if (idsDeInventarios.Any()) {
				// The company id is required whenever there is anything to process. A value of 0
				// aborts before any entry is deleted.
				idEmpresaRacoes = new ParametroDeSistemaRepository().ValorDeParametroAsInt("RACOES_ID_EMPRESA");
				if (idEmpresaRacoes == 0)
					throw new Exception("É necessário informar o código da empresa responsável pela fábrica de rações na tela de parâmetros do sistema do menu de administração!");
			}

			foreach (var idDeInventario in idsDeInventarios) {
				var inventario = new InventarioDeRacoesEmGranjaManager().Consulta(idDeInventario);
				// exclui os lançamentos existentes
				new LancamentoContabilRepository().Exclui("ConsumoDeRacao", new List<int> { inventario.Id });
				// obtém os consumos identificados
				var consumos = new InventarioDeRacoesEmGranjaManager().ListaConsumos(inventario);
				// contabiliza
				var granja = new GranjaManager().Consulta(inventario.IdGranja);
				new InventarioDeRacoesEmGranjaManager().Contabiliza(inventario, consumos, granja, idEmpresaRacoes);
			}
		}

		/// <summary>
		/// Recreates one entry per distinct daily consumption. The local, item, group and cost
		/// centre are all taken from the first consumption and reused for every other one.
		/// </summary>
		private void recontabilizaConsumosDiariosDeRacoes(List<int> idsConsumos) {
			idsConsumos = idsConsumos.Distinct().ToList();
			var consumos = new ConsumoDeRacaoRepository().ListaConsumos(idsConsumos).ToDictionary(c => c.Id);
			// First requires at least one consumption to be returned. An id that ListaConsumos
			// does not return makes the indexer below throw KeyNotFoundException.
			var primeiroConsumo = consumos.Values.First();
			var localDeArmazenagemConsumo = new LocalDeArmazenagemRepository().ConsultaLocal(primeiroConsumo.IdLocalDeArmazenagem);
			var itemDeEstoque = new ItemDeEstoqueRepository().ConsultaItem(primeiroConsumo.IdItemDeEstoque);
			var grupoDeEstoque = new GrupoDeEstoqueRepository().ConsultaGrupo(itemDeEstoque.IdGrupo);
			var centroDeCusto = new CentroDeCustoRepository().ConsultaCentro(primeiroConsumo.IdCentroDeCusto);
			var lancamentos = new List<Domain.bo.LancamentoContabilBO>();
			foreach (var idConsumo in idsConsumos) {
				var consumo = consumos[idConsumo];
				// The old entry is deleted before the new one is built, and all new entries are
				// saved together after the loop.
				new LancamentoContabilRepository().Exclui("ConsumoDiarioDeRacao", idConsumo);
				var movimento = new MovimentoDeEstoqueRepository().Lista("ConsumoDiarioDeRacao", idConsumo).FirstOrDefault();
				var lancamento = new LancamentoContabilFactory().Cria(consumo, localDeArmazenagemConsumo, movimento, itemDeEstoque, grupoDeEstoque, centroDeCusto);
				lancamentos.Add(lancamento);
			}
			new LancamentoContabilRepository().Salva(lancamentos);
		}

		/// <summary>
		/// Recontabilizes at the level of the parent ficha de aplicação, so other aplicações on the
		/// same fichas are also regenerated.
		/// </summary>
		private void recontabilizaAplicacoesDeInsumos(List<int> idsAplicacoes) {
			var wu = WorkingUnit.GetDb();
			var aplicacoesSelecionadas = wu.GetTable<AplicacaoDeInsumo>().Where(aplicacao => idsAplicacoes.Contains(aplicacao.Id)).ToList();
			var idsFichas = aplicacoesSelecionadas.Select(aplicacao => aplicacao.IdFicha).Distinct().ToList();
			var fichasSelecionadas = new FichaDeAplicacaoDeInsumosRepository().Lista(idsFichas);
			var fichaAplicacaoDeInsumosRepository = new FichaDeAplicacaoDeInsumosRepository();

			// Existing entries must be removed first, otherwise Contabiliza would add entries
			// alongside them.
			fichaAplicacaoDeInsumosRepository.ExcluiLancamentosContabeis(fichasSelecionadas);
			fichaAplicacaoDeInsumosRepository.Contabiliza(fichasSelecionadas);
		}

		/// <summary>
		/// Rebuilds the cost-of-goods entries of the given invoices. Each invoice item is first
		/// matched back to the ficha's repriced movement so that the new entry reflects the new
		/// value.
		/// </summary>
		private void recontabilizaNotasFiscaisDeSaida(List<int> idsNotasFiscaisDeSaida, FichaDeEstoque ficha) {
			var notasFiscais = new NotaFiscalDeSaidaRepository().ListaNotasIdentificadas(idsNotasFiscaisDeSaida);
			new LancamentoContabilRepository().Exclui("Baixa de Estoque NF Saída", idsNotasFiscaisDeSaida);
			
			var contaContabilCMV = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_CMV");

			var vertical = new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL");
			var lancamentosContabeis = new List<LancamentoContabil>();

			// Groups the ficha's invoice movements by invoice id. Indexing a lookup with a missing
			// key yields an empty sequence, not an error.
			var detalhesDeMovimentoSaidaNF = ficha.Detalhes.Where(d => d.Movimento != null && d.Movimento.Origem == "Nota Fiscal de Saída").Select(d => d.Movimento).ToLookup(m => m.IdOrigem);
			foreach (var nota in notasFiscais) {
				var movimentos = detalhesDeMovimentoSaidaNF[nota.Id];
				foreach (var item in nota.Itens) {
					// An item is matched on item, unit and quantity. Items without a match keep
					// whatever BaixaDeEstoque they already had.
					var movimento = movimentos.Where(m => m.IdItem == item.IdItem && m.IdUnidadeDeVolume == item.IdUnidadeDeMedida && m.NumeroDeVolumes == item.Quantidade).FirstOrDefault();
					if (movimento != null)
						item.BaixaDeEstoque = new MovimentoDeEstoqueFactory().Cria(movimento);
				}
				// In the Agrícola vertical the invoice's own agricultural year is required.
				// Otherwise the year is derived from the emission year.
				var idAnoAgricola = vertical == "Agrícola" ? nota.IdAnoAgricola.Value : new AnoAgricolaRepository().ConsultaAnoInicial(nota.DataDeEmissao.Year).Id;
				lancamentosContabeis.Add(new LancamentoContabilFactory().Cria(nota, idAnoAgricola, contaContabilCMV));
			}

			new LancamentoContabilManager().Salva(lancamentosContabeis);
		}

		/// <summary>
		/// Rebuilds the entries of the given romaneios. All of their existing entries are deleted,
		/// but new ones are created only for ARMAZÉM romaneios with finalidade ARMAZENAGEM or
		/// ENTREGA.
		/// </summary>
		private void recontabilizaRomaneiosDeSaida(List<int> idsRomaneiosDeSaida, FichaDeEstoque ficha) {
			var romaneios = new RomaneioRepository().ListaRomaneiosIdentificados(idsRomaneiosDeSaida);
			new LancamentoContabilRepository().Exclui("Romaneio", idsRomaneiosDeSaida);

			var lancamentosContabeis = new List<LancamentoContabilBO>();

			var detalhesDeMovimentoSaidaRomaneio = ficha.Detalhes.Where(d => d.Movimento != null && d.Movimento.Origem == "Romaneio").Select(d => d.Movimento).ToLookup(m => m.IdOrigem);
			// Storage romaneios need their separately recorded inflow movement, so those movements
			// are fetched in a single query.
			var idsDeRomaneiosDeArmazenagem = romaneios.Where(r => r.TipoDeOrigem == "ARMAZÉM" && r.Finalidade == "ARMAZENAGEM").Select(r => r.Id).Distinct().ToList();
			var movimentosDeEntradaRomaneioDeArmazenagem = idsDeRomaneiosDeArmazenagem.Any() ? new MovimentoDeEstoqueRepository().Lista("Romaneio", idsDeRomaneiosDeArmazenagem) : new List<MovimentoDeEstoqueBO>();
			var movimentosDeRetirada = movimentosDeEntradaRomaneioDeArmazenagem.Where(m => m.Natureza == "ENTRADA").ToLookup(m => m.IdOrigem);

			// Cultures are indexed by id so that an ENTREGA romaneio can find the lote of its
			// item.
			var lotes = BusinessObjects.manager.CulturasManager.GetCulturas(WorkingUnit.GetDb()).ToDictionary(c => c.Id);
			foreach (var romaneio in romaneios) {
				var detalhesDeMovSaida = detalhesDeMovimentoSaidaRomaneio[romaneio.Id];
				var itemOrigem = new ItemDeEstoqueRepository().ConsultaItem(romaneio.IdItemDeEstoque);
				// For storage, an entry is produced only when an inflow movement exists for the
				// romaneio. The inflow is copied from the ficha's outflow and tied to that stored
				// inflow.
				if (romaneio.TipoDeOrigem == "ARMAZÉM" && romaneio.Finalidade == "ARMAZENAGEM") {
					var movimentoSaida = detalhesDeMovSaida.Where(m => m.Natureza == "SAIDA").FirstOrDefault();
					if (movimentosDeRetirada.Contains(romaneio.Id)) {
						var movEntradaRomaneioDeArmazenagem = movimentosDeRetirada[romaneio.Id].FirstOrDefault();
						var movimentoEntrada = new MovimentoDeEstoqueBO();
						new MovimentoDeEstoqueAdapter().Adapta(movimentoSaida, movimentoEntrada);
						// o item/histórico contábil do lançamento de entrada é o mesmo do romaneio de saída da armazenagem pai
						var grupoEntrada = new GrupoDeEstoqueRepository().ConsultaGrupo(itemOrigem.IdGrupo);
						var localEntrada = new LocalDeArmazenagemRepository().ConsultaLocal(romaneio.IdLocalOrigem.Value);
						var lancamentoEntrada = new LancamentoContabilFactory().Cria(romaneio, movimentoEntrada, movEntradaRomaneioDeArmazenagem, itemOrigem, grupoEntrada, localEntrada);
						lancamentosContabeis.Add(lancamentoEntrada);
					}

				} else if (romaneio.TipoDeOrigem == "ARMAZÉM" && romaneio.Finalidade == "ENTREGA") {
					// For delivery, the inflow entry is built from the outflow. It uses the origin
					// local and the culture of the item, and both must be present for the lookups
					// to succeed.
					var movimentoSaida = detalhesDeMovSaida.Where(m => m.Natureza == "SAIDA").FirstOrDefault();
					var movimentoEntrada = new MovimentoDeEstoqueBO();
					new MovimentoDeEstoqueAdapter().Adapta(movimentoSaida, movimentoEntrada);

					var grupoEntrada = new GrupoDeEstoqueRepository().ConsultaGrupo(itemOrigem.IdGrupo);
					var localEntrada = new LocalDeArmazenagemRepository().ConsultaLocal(romaneio.IdLocalOrigem.Value);
					var loteDeEntrada = lotes[itemOrigem.IdCultura.Value];
					var lancamentoEntrada = new LancamentoContabilFactory().Cria(romaneio, movimentoEntrada, grupoEntrada, localEntrada, loteDeEntrada);
					lancamentosContabeis.Add(lancamentoEntrada);
				}
			}

			// All rebuilt romaneio entries are saved in one call after the loop.
			new LancamentoContabilRepository().Salva(lancamentosContabeis);
		}
        #endregion

		#region [ propriedades privadas ]
		/// <summary>
		/// Reads the on/off switch for automatic average-cost recalculation. A new repository is
		/// used on each read, so there is no caching.
		/// </summary>
		bool RecalculoHabilitado {
			get {
				var parametroDeSistemaRepository = new ParametroDeSistemaRepository();
				var recalculo = parametroDeSistemaRepository.ValorDeParametroAsBool("RECALCULO_AUTOMATICO_CUSTO_MEDIO_ESTOQUES");
				return recalculo;
			}
		}
		#endregion
	}
}
