/*
 * Recalculates cost activation for one crop year and crop. It first deletes the activations,
 * accounting entries and stock movements a previous run left. It then creates one activation and
 * one activation entry per company that has values to activate. Each company's resulting
 * crops-in-formation balance is split in proportion to quantity sold and quantity in stock: the
 * sold share becomes a COGS adjustment entry, and the stock shares become a financial stock
 * adjustment entry plus one stock movement per stock balance. Entries and movements are collected
 * in memory and saved together at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;

using BusinessObjects.dao;
using BusinessObjects.repository;
using BusinessObjects.dataContext;

using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.service
{
	public partial class CustosAgricolasService
	{
		/// <summary>
		/// Data context shared by this service's queries; its IdUsuario is stamped on each stock
		/// movement created here.
		/// </summary>
		private readonly AppDataContext Db = WorkingUnit.GetDb();

		/// <summary>
		/// One account's value to activate for one company; AtivaCustos groups these by IdEmpresa,
		/// so a company can have several rows.
		/// </summary>
		class ValorAAtivar
		{
			public int IdEmpresa { get; set; }
			public int IdContaContabil { get; set; }
			public decimal Valor { get; set; }
		}

		public void AtivaCustos(int idAnoAgricola, int idCultura)
		{
			// Deleting earlier results first makes the method repeatable: a rerun replaces the
			// previous activation instead of adding a second one.
			ExcluiAtivacaoDeCustos(idAnoAgricola, idCultura);

			var dataDeReferencia = recuperaDataDeReferencia(idAnoAgricola, idCultura);
			// Companies with no values to activate have no key in this lookup, so no activation or
			// entries are created for them.
			var totaisDasEmpresas = recuperaValoresAAtivar(idAnoAgricola, idCultura).ToLookup(c => c.IdEmpresa);
			var saldos = new SaldoDeEstoqueRepository().ListaSaldosDaCultura(idCultura, dataDeReferencia);
			var ativacoes = criaAtivacoes(totaisDasEmpresas, idAnoAgricola, idCultura);
			new AtivacaoDeCustosRepository().SalvaAtivacoes(ativacoes.Values);
			var anoAgricola = new AnoAgricolaRepository().ConsultaAno(idAnoAgricola);
			var cultura = CulturaDAO.Get(Db, idCultura);
			var lancamentos = criaLancamentosDeAtivacao(totaisDasEmpresas, ativacoes, dataDeReferencia, anoAgricola, cultura);

			var saldosDaContaAntesDeAtivar = recuperaSaldosDaContaCulturasEmFormacao(cultura, dataDeReferencia);
			var vendasPorEmpresa = new FaturaRepository().ListaVendas(idAnoAgricola, idCultura).ToLookup(c => c.IdEmpresa);
			var locaisPorEmpresa = new LocalDeArmazenagemRepository().ListaLocais().ToLookup(l => l.IdEmpresa);
			var itensDeEstoque = new ItemDeEstoqueRepository().ListaItensRelacionadosACultura(idCultura).ToDictionary(i => i.Id);
			var idsGrupoDeEstoque = itensDeEstoque.Values.Select(i => i.IdGrupo).Distinct().ToList();
			var gruposDeEstoque = new GrupoDeEstoqueRepository().ListaGrupos(idsGrupoDeEstoque).ToDictionary(g => g.Id);

			var movimentos = new List<MovimentoDeEstoqueBO>();
			var empresas = new EmpresaRepository().ListaEmpresas();
			foreach (var empresa in empresas)
			{
				// Companies without an activation are skipped, as are companies without values in
				// the following check.
				if (!ativacoes.ContainsKey(empresa.Id))
					continue;
				var ativacao = ativacoes[empresa.Id];
				if (!totaisDasEmpresas.Contains(empresa.Id))
					continue;
				var valoresAAtivar = totaisDasEmpresas[empresa.Id].Select(t => new ValorContabilDTO { IdContaContabil = t.IdContaContabil, Valor = t.Valor }).ToList();
				var totalAAtivar = valoresAAtivar.Select(t => t.Valor).Sum();
				var saldoDaContaAntesDeAtivar = saldosDaContaAntesDeAtivar.ContainsKey(empresa.Id) ? saldosDaContaAntesDeAtivar[empresa.Id] : 0M;
				var saldoDaContaAposAtivar = saldoDaContaAntesDeAtivar + totalAAtivar;

				// A zero balance after activation leaves nothing to distribute between sales and
				// stock.
				if (saldoDaContaAposAtivar == 0M)
					continue;

				var idsLocaisDaEmpresa = locaisPorEmpresa[empresa.Id].Select(l => l.Id).ToList();
				// Only positive stock balances held at this company's storage locations take part
				// in the split.
				var saldosEmEstoque = saldos.Where(s => idsLocaisDaEmpresa.Contains(s.IdLocal) && s.Quantidade > 0).ToList();
				var totalEmEstoque = saldosEmEstoque.Sum(s => s.Quantidade);

				var vendasDaCultura = vendasPorEmpresa.Contains(empresa.Id) ? vendasPorEmpresa[empresa.Id].Sum(v => v.Quantidade) : 0M;
				var totalDeVendasEEstoqueDaCultura = totalEmEstoque + vendasDaCultura;

				// Guards the divisions below, which all use this total as divisor.
				if (totalDeVendasEEstoqueDaCultura == 0M)
					continue;

				// Example: balance 1000, sold 30, in stock 70 gives 1000 × 30/100 = 300.00 for the
				// COGS adjustment. With sales but no stock, the whole balance goes here.
				var parteDoTotalParaAjusteDeCmv = vendasDaCultura == 0M ? 0M : Math.Round(saldoDaContaAposAtivar * (vendasDaCultura / totalDeVendasEEstoqueDaCultura), 2);
				if (parteDoTotalParaAjusteDeCmv != 0M)
				{
					var lancamentoDeAjuste = new LancamentoContabilFactory().CriaAjusteDeCmv(dataDeReferencia, anoAgricola, cultura, parteDoTotalParaAjusteDeCmv, vendasPorEmpresa[empresa.Id], ativacao.Id);
					lancamentos.Add(lancamentoDeAjuste);
				}

				if (totalEmEstoque == 0M)
					continue;

				// Each stock balance gets its share rounded to two decimals, in the same order as
				// saldosEmEstoque; the later loop relies on that index match.
				var partesDoTotalDeEstoque = new List<decimal>();
				foreach (var saldo in saldosEmEstoque)
					partesDoTotalDeEstoque.Add(Math.Round(saldoDaContaAposAtivar * (saldo.Quantidade / totalDeVendasEEstoqueDaCultura), 2));

				// Rounding can leave a residue: balance 100, no sales, three stocks of 1 unit give
				// 33.33 each, summing to 99.99, so the last share becomes 33.34 and all parts add
				// up exactly to the balance.
				var ajuste = partesDoTotalDeEstoque.Sum() + parteDoTotalParaAjusteDeCmv;
				var diferencaParaCompletarTotal = saldoDaContaAposAtivar - ajuste;
				if (diferencaParaCompletarTotal != 0M)
					partesDoTotalDeEstoque[partesDoTotalDeEstoque.Count - 1] += diferencaParaCompletarTotal;

				var lancamentoDeAjusteFinanceiro = new LancamentoContabilFactory().CriaAjusteFinanceiroDeEstoque(empresa.Id, dataDeReferencia, anoAgricola, cultura, saldosEmEstoque, partesDoTotalDeEstoque, ativacao.Id, itensDeEstoque, gruposDeEstoque);
				lancamentos.Add(lancamentoDeAjusteFinanceiro);

				for (int i = 0; i < saldosEmEstoque.Count; i++)
				{
					var saldo = saldosEmEstoque[i];
					var valorAAdicionarNoSaldo = partesDoTotalDeEstoque[i];
					// A zero or negative share is recorded as an outbound movement.
					var tipo = valorAAdicionarNoSaldo > 0 ? "ENTRADA" : "SAIDA";
					var item = new ItemDeEstoqueRepository().ConsultaItem(saldo.IdItem);
					var movimento = new MovimentoDeEstoqueFactory().Cria(saldo, lancamentoDeAjusteFinanceiro, item.IdUnidade, Db.IdUsuario, tipo, valorAAdicionarNoSaldo);
					movimentos.Add(movimento);
				}
			}
			// All entries, including activation entries for companies skipped in the loop, are
			// saved before the movements.
			new LancamentoContabilRepository().Salva(lancamentos);
			new MovimentoDeEstoqueRepository().Salva(movimentos);
		}

		public void ExcluiAtivacaoDeCustos(int idAnoAgricola, int idCultura)
		{
			var ativacoes = new AtivacaoDeCustosRepository().ListaAtivacoes(idAnoAgricola, idCultura);
			var idsDasAtivacoes = ativacoes.Select(a => a.Id).ToList();
			var movimentos = new MovimentoDeEstoqueRepository().Lista("Ativação de custos", idsDasAtivacoes);
			var idsMovimentos = movimentos.Select(m => m.Id).ToList();
			new MovimentoDeEstoqueRepository().ExcluiMovimentos("Ativação de custos", idsDasAtivacoes);
			new LancamentoContabilRepository().Exclui("Ativação de custos", idsDasAtivacoes);
			new LancamentoContabilRepository().Exclui("MovimentoDeEstoque", idsMovimentos);
			new AtivacaoDeCustosRepository().ExcluiAtivacoes(ativacoes);
		}

		DateTime recuperaDataDeReferencia(int idAnoAgricola, int idCultura)
		{
			var dataDaUltimaVenda = new FaturaRepository().ConsultaDataDaUltimaVenda(idAnoAgricola, idCultura);
			var dataDaUltimaColheita = new RomaneioRepository().ConsultaDataDaUltimaColheita(idAnoAgricola, idCultura);
			// Uses the later of the last sale and the last harvest dates; when neither exists,
			// today's date is used.
			var dataMaxima = dataDaUltimaVenda.Max(dataDaUltimaColheita);
			return dataMaxima ?? DateTime.Today;
		}

		/// <summary>
		/// Builds one new activation per listed company that has values in the lookup, keyed by
		/// company id.
		/// </summary>
		Dictionary<int, AtivacaoDeCustos> criaAtivacoes(ILookup<int, ValorAAtivar> totaisDasEmpresas, int idAnoAgricola, int idCultura)
		{
			var empresas = new EmpresaRepository().ListaEmpresas();
			var dict = new Dictionary<int, AtivacaoDeCustos>();
			foreach (var empresa in empresas)
			{
				if (totaisDasEmpresas.Contains(empresa.Id))
				{
					var ativacao = new AtivacaoDeCustos();
					ativacao.IdEmpresa = empresa.Id;
					ativacao.IdAnoAgricola = idAnoAgricola;
					ativacao.IdCultura = idCultura;
					dict.Add(empresa.Id, ativacao);
				}
			}
			return dict;
		}

		/// <summary>
		/// Builds one activation entry per company with values, turning each account row into a
		/// ValorContabilDTO. It expects ativacoes to hold every company present in valoresAAtivar,
		/// which criaAtivacoes produces from the same lookup.
		/// </summary>
		List<LancamentoContabilBO> criaLancamentosDeAtivacao(ILookup<int, ValorAAtivar> valoresAAtivar, Dictionary<int, AtivacaoDeCustos> ativacoes, DateTime dataDeReferencia, AnoAgricolaBO anoAgricola, Cultura cultura)
		{
			var lancamentosDeAtivacao = new List<LancamentoContabilBO>();
			var empresas = new EmpresaRepository().ListaEmpresas();
			foreach (var empresa in empresas)
			{
				if (!valoresAAtivar.Contains(empresa.Id))
					continue;
				var valores = valoresAAtivar[empresa.Id].Select(t => new ValorContabilDTO { IdContaContabil = t.IdContaContabil, Valor = t.Valor }).ToList();
				var ativacao = ativacoes[empresa.Id];
				var lancamento = new LancamentoContabilFactory().CriaAtivacaoDeCustos(dataDeReferencia, ativacao, anoAgricola, cultura, valores);
				lancamentosDeAtivacao.Add(lancamento);
			}
			return lancamentosDeAtivacao;
		}

		/// <summary>
		/// Computes each company's balance on the crop's crops-in-formation account up to and
		/// including the reference date, with DEBITO added and any other nature subtracted.
		/// Companies without postings get no key; the caller treats them as 0.
		/// </summary>
		Dictionary<int, decimal> recuperaSaldosDaContaCulturasEmFormacao(Cultura cultura, DateTime dataDeReferencia)
		{
			var saldosPorEmpresaQuery = (
							            from partida in Db.GetTable<PartidaContabil>()
							            join lancamento in Db.LancamentosContabeis on partida.IdLancamento equals lancamento.Id
							            where
							                partida.IdContaContabil == cultura.IdContaCulturasEmFormacao
							                && partida.DataReferencia <= dataDeReferencia
							            group partida by partida.IdEmpresa into grupo
							            select new
							                       {
							                           IdEmpresa = grupo.Key,
							                           Valor = grupo.Sum(partida => partida.Natureza == "DEBITO" ? partida.Valor : -partida.Valor)
							                       }
							            );
			var saldosPorEmpresa = saldosPorEmpresaQuery.ToList();
			var dict = new Dictionary<int, decimal>();
			foreach (var saldo in saldosPorEmpresa)
				dict.Add(saldo.IdEmpresa, saldo.Valor);
			return dict;
		}

	}
}
