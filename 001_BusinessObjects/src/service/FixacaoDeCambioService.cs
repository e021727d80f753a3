/*
 * Applies a currency-rate fixing to payables, receivables or purchase orders, each method loading
 * the documents by the fixing's ids and failing if any is missing. For payables and receivables it
 * sets each document's exchange variation and either queues the existing variation entry for
 * deletion when nothing remains to realize, or builds a new entry that takes over an existing
 * entry's ids. It then deletes, saves and submits. The two queues are instance fields filled
 * during a call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.factory;
using BusinessObjects.repository;
using BusinessObjects.dao;
using BusinessObjects.manager;
namespace BusinessObjects.service
{
	public class FixacaoDeCambioService
	{
		private readonly List<LancamentoContabilBO> lancamentosAExcluir = new List<LancamentoContabilBO>();
		private readonly List<LancamentoContabilBO> lancamentosASalvar = new List<LancamentoContabilBO>();
		public void AtualizaContasAPagar(FixacaoDeCambioBO fixacao)
		{
			var contasDeCambialCambio = new ContaContabilRepository().ListaContasParametrizadas();
			// ToDictionary throws if two documents share an IdDocumento.
			var documentos = fixacao.Documentos.ToDictionary(d => d.IdDocumento);
			var ids = fixacao.Documentos.Select(d => d.IdDocumento).ToList();
			var contasAPagar = new ContaAPagarDAO().Lista(ids);
			// A count mismatch means some id was not found, so the method stops before changing
			// anything.
			if (contasAPagar.Count != fixacao.Documentos.Count())
			{
				throw new Exception("Uma ou mais contas a pagar não foram localizadas!");
			}
			new ContasAPagarManager().CarregaLancamentosContabeis(contasAPagar, false);
			// Keyed by IdOrigem, so an existing variation entry is found by the payable's Id; two
			// entries with the same origin make this throw.
			var lancamentosCambialExistentes = new LancamentoContabilRepository().Lista("Variação cambial de conta a pagar", ids).ToDictionary(l => l.IdOrigem);
			foreach (var contaAPagar in contasAPagar)
			{
				if (documentos.ContainsKey(contaAPagar.Id))
				{
					var documento = documentos[contaAPagar.Id];
					contaAPagar.ValorDaVariacaoCambial = documento.ValorDaVariacaoCambialTotal;
					// E.g. principal 1000, fine 10, paid interest 5, provisioned 0, other 0,
					// discount 15 and variation 20 give 1020.
					contaAPagar.Valor = contaAPagar.ValorPrincipal + contaAPagar.ValorDaMulta + contaAPagar.ValorDosJurosPagos + contaAPagar.ValorDosJurosProvisionados + contaAPagar.ValorDeOutrosAcrescimos - contaAPagar.ValorDosDescontos + contaAPagar.ValorDaVariacaoCambial;
					// Zero when the whole variation is already paid, e.g. 20 minus 20; then any
					// existing variation entry is queued for removal.
					if (contaAPagar.ValorDaVariacaoCambial - contaAPagar.ValorDaVariacaoCambialPaga == 0)
					{
						if (lancamentosCambialExistentes.ContainsKey(contaAPagar.Id))
						{
							lancamentosAExcluir.Add(lancamentosCambialExistentes[contaAPagar.Id]);
						}
					}
					else if (contaAPagar.LancamentoContabil != null)
					{
						// Only reached with a nonzero remaining variation and a loaded accounting
						// entry; with no entry nothing is queued for this payable.
						var lancamentoCambial = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(contaAPagar, contasDeCambialCambio);
						lancamentosASalvar.Add(lancamentoCambial);
						if (lancamentosCambialExistentes.ContainsKey(contaAPagar.Id))
						{
							reaproveitaIds(lancamentosCambialExistentes[contaAPagar.Id], lancamentoCambial);
						}
					}
				}
			}
			if (lancamentosAExcluir.Any())
			{
				new LancamentoContabilRepository().Exclui(lancamentosAExcluir);
			}
			if (lancamentosASalvar.Any())
			{
				new LancamentoContabilRepository().Salva(lancamentosASalvar);
			}
			// Deletions and saves are submitted together at the end.
			dataContext.WorkingUnit.GetDb().SubmitChanges();
		}
		public void AtualizaContasAReceber(FixacaoDeCambioBO fixacao)
		{
			var contasDeCambialCambio = new ContaContabilRepository().ListaContasParametrizadas();
			var documentos = fixacao.Documentos.ToDictionary(d => d.IdDocumento);
			var ids = fixacao.Documentos.Select(d => d.IdDocumento).ToList();
			var contasAReceber = new ContaAReceberDAO().Lista(ids);
			if (contasAReceber.Count != fixacao.Documentos.Count())
			{
				throw new Exception("Uma ou mais contas a receber não foram localizadas!");
			}
			new ContasAReceberManager().CarregaLancamentosContabeis(contasAReceber, false);
			var lancamentosCambialExistentes = new LancamentoContabilRepository().Lista("Variação cambial de conta a receber", ids).ToDictionary(l => l.IdOrigem);
			foreach (var contaAReceber in contasAReceber)
			{
				if (documentos.ContainsKey(contaAReceber.Id))
				{
					var documento = documentos[contaAReceber.Id];
					contaAReceber.ValorDaVariacaoCambial = documento.ValorDaVariacaoCambialTotal;
					// Same rule as for payables, but the remaining amount comes from
					// ValorDaVariacaoCambialAReceber and Valor is not recomputed.
					if (contaAReceber.ValorDaVariacaoCambialAReceber == 0)
					{
						if (lancamentosCambialExistentes.ContainsKey(contaAReceber.Id))
						{
							lancamentosAExcluir.Add(lancamentosCambialExistentes[contaAReceber.Id]);
						}
					}
					else if (contaAReceber.LancamentoContabil != null)
					{
						var lancamentoCambial = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(contaAReceber, contasDeCambialCambio);
						lancamentosASalvar.Add(lancamentoCambial);
						if (lancamentosCambialExistentes.ContainsKey(contaAReceber.Id))
						{
							reaproveitaIds(lancamentosCambialExistentes[contaAReceber.Id], lancamentoCambial);
						}
					}
				}
			}
			if (lancamentosAExcluir.Any())
			{
				new LancamentoContabilRepository().Exclui(lancamentosAExcluir);
			}
			if (lancamentosASalvar.Any())
			{
				new LancamentoContabilRepository().Salva(lancamentosASalvar);
			}
			dataContext.WorkingUnit.GetDb().SubmitChanges();
		}
		/// <summary>
		/// Only updates value fields on the purchase orders; no accounting entries are created or
		/// removed.
		/// </summary>
		public void AtualizaOrdensDeCompra(FixacaoDeCambioBO fixacao)
		{
			var documentos = fixacao.Documentos.ToDictionary(d => d.IdDocumento);
			var ids = fixacao.Documentos.Select(d => d.IdDocumento).ToList();
			var ordensDeCompra = new OrdemDeCompraDAO().Lista(ids);
			if (ordensDeCompra.Count != fixacao.Documentos.Count())
			{
				throw new Exception("Uma ou mais ordens de compra não foram localizadas!");
			}
			foreach (var ordemDeCompra in ordensDeCompra)
			{
				if (documentos.ContainsKey(ordemDeCompra.Id))
				{
					var documento = documentos[ordemDeCompra.Id];
					ordemDeCompra.ValorAtualEmMoedaCorrente = documento.ValorTotalAoCambioFinal;
					ordemDeCompra.ValorDaVariacaoCambial = documento.ValorDaVariacaoCambialTotal;
				}
			}
			dataContext.WorkingUnit.GetDb().SubmitChanges();
		}
		/// <summary>
		/// Copies Id and TimeStamp from the existing entry and from up to its first two partidas
		/// onto the new one, so the saved entry carries the existing record's identity; any further
		/// partidas keep their own values.
		/// </summary>
		private void reaproveitaIds(LancamentoContabilBO lancamentoAnterior, LancamentoContabilBO lancamento)
		{
			lancamento.Id = lancamentoAnterior.Id;
			lancamento.TimeStamp = lancamentoAnterior.TimeStamp;
			// Each partida is copied only when both entries have it, so a shorter list on either
			// side is not indexed past its end.
			if (lancamento.Partidas.Count >= 1 && lancamentoAnterior.Partidas.Count >= 1)
			{
				lancamento.Partidas[0].Id = lancamentoAnterior.Partidas[0].Id;
				lancamento.Partidas[0].TimeStamp = lancamentoAnterior.Partidas[0].TimeStamp;
				lancamento.Partidas[0].IdLancamento = lancamentoAnterior.Partidas[0].IdLancamento;
			}
			if (lancamento.Partidas.Count >= 2 && lancamentoAnterior.Partidas.Count >= 2)
			{
				lancamento.Partidas[1].Id = lancamentoAnterior.Partidas[1].Id;
				lancamento.Partidas[1].TimeStamp = lancamentoAnterior.Partidas[1].TimeStamp;
				lancamento.Partidas[1].IdLancamento = lancamentoAnterior.Partidas[1].IdLancamento;
			}
		}
	}
}
