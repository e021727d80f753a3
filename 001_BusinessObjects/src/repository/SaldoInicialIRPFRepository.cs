/*
 * Loads and saves the opening income-tax balances of companies, packaged as container DTOs. The
 * read methods join each saldo to its conta, group the result by company and hand the accounts and
 * balances to SaldosIniciaisIRPFFactory to build each container. SalvaSaldos treats the container
 * as the complete set for one company: it inserts or updates qualifying rows, deletes all other
 * stored rows and commits once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.dto;
using Domain.entity;
using Domain.factory;

namespace BusinessObjects.repository
{
	public class SaldoInicialIRPFRepository : RepositoryBase
	{
		/// <summary>
		/// Inner join, so a saldo whose IdConta has no matching conta is left out. No conta column
		/// is projected; the join only filters.
		/// </summary>
		private IQueryable<SaldoIRPFDTO> QuerySaldos
		{
			get
			{
				var tabelaSaldos = Db.GetTable<SaldoInicialIRPFEntity>();
				var tabelaDeContas = Db.GetTable<ContaIRPFEntity>();

				var query = tabelaSaldos.Join(tabelaDeContas, saldo => saldo.IdConta, conta => conta.Id,
				                              (saldo, conta) => new SaldoIRPFDTO()
				                                                {
				                                                    DataDeReferencia = saldo.DataDeReferencia,
				                                                    IdConta = saldo.IdConta,
				                                                    IdEmpresa = saldo.IdEmpresa,
				                                                    ValorCredito = saldo.ValorCredito,
				                                                    ValorDebito = saldo.ValorDebito
				                                                });
				return query;
			}
		}

		public SaldosIniciaisIRPFContainerDTO ListaSaldos(int idEmpresa)
		{
			var contas = new ContaIRPFRepository()
				.ListaContas().OrderBy(c => c.Classificacao);

			var saldos = QuerySaldos
				.Where(s => s.IdEmpresa == idEmpresa).ToList();

			var empresa = new EmpresaRepository().ConsultaEmpresa(idEmpresa);
			if (empresa == null) throw new Exception("Empresa não encontrada!");
			// The reference date comes from the first balance returned. With no balances, today's
			// date is used.
			var dataDeReferencia = saldos.Any() ? saldos.First().DataDeReferencia : DateTime.Today;

			return new SaldosIniciaisIRPFFactory().CriaContainer(idEmpresa, empresa.Nome, dataDeReferencia, contas, saldos);
		}

		public List<SaldosIniciaisIRPFContainerDTO> ListaSaldos(List<int> idsEmpresas)
		{
			var contas = new ContaIRPFRepository()
				.ListaContas().OrderBy(c => c.Classificacao);

			// A lookup has keys only for companies with at least one balance. Requested ids with
			// no balances get no container, and an empty list returns an empty result.
			var agrupadoPorEmpresa = QuerySaldos
				.Where(s => idsEmpresas.Contains(s.IdEmpresa))
				.ToLookup(s => s.IdEmpresa);

			var containers = new List<SaldosIniciaisIRPFContainerDTO>();

			foreach (var saldosDaEmpresa in agrupadoPorEmpresa)
			{
				var dataDeReferencia = agrupadoPorEmpresa.Any() ? saldosDaEmpresa.First().DataDeReferencia : DateTime.Today;
				var empresa = new EmpresaRepository().ConsultaEmpresa(saldosDaEmpresa.Key);
				// A balance pointing to a missing company aborts the whole call, and no containers
				// are returned.
				if (empresa == null) throw new Exception("Empresa não encontrada!");

				containers.Add(
					new SaldosIniciaisIRPFFactory()
						.CriaContainer(empresa.Id, empresa.Nome, dataDeReferencia, contas, saldosDaEmpresa));
			}
			return containers;
		}

		public void SalvaSaldos(SaldosIniciaisIRPFContainerDTO container)
		{
			int grauMaximo = new ContaIRPFRepository().ConsultaMaiorGrau();
			var tabela = Db.GetTable<SaldoInicialIRPFEntity>();
			// ToDictionary throws if the company has two stored balances for the same conta.
			var saldos = tabela.Where(s => s.IdEmpresa == container.IdEmpresa).ToDictionary(s => s.IdConta);
			var adaptador = new SaldoInicialIRPFAdapter();
			foreach (var saldoDto in container.SaldosSemHierarquia)
			{
				// Only accounts at the deepest level or below are stored, and only when debit or
				// credit is non-null and non-zero.
				if (saldoDto.Grau >= grauMaximo && ((saldoDto.ValorDebito.HasValue && saldoDto.ValorDebito != 0) 
						|| (saldoDto.ValorCredito.HasValue && saldoDto.ValorCredito != 0)))
				{
					var entity = saldos.ContainsKey(saldoDto.IdConta) ? saldos[saldoDto.IdConta] : new SaldoInicialIRPFEntity();
					adaptador.Adapta(container.IdEmpresa, container.DataDeReferencia, saldoDto, entity);
					// Id 0 marks a new entity, which is inserted. An existing one is updated in
					// place and removed from the dictionary so it is kept.
					if (entity.Id == 0)
						tabela.InsertOnSubmit(entity);
					else
						saldos.Remove(entity.IdConta);
				}
			}
			// The rows still in the dictionary were not matched by any qualifying DTO and are
			// deleted. For example, stored contas 5 and 7 with a DTO debit of 100 for 5 and zeros
			// for 7: conta 5 is updated and conta 7 is deleted.
			if (saldos.Values.Any()) tabela.DeleteAllOnSubmit(saldos.Values);
			Db.SubmitChanges();
		}
	}
}
