#pragma warning disable 1591

namespace BusinessObjects.dao {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Domain.entity;

	public partial class ContaAReceberDAO {

		/// <summary>
		/// Open receivables of a company: principal not fully received, or a pending discount,
		/// fine, interest or other surcharge.
		/// </summary>
		public List<ContaAReceber> ListaContasEmAberto(int idEmpresa) {
			var query = db.GetTable<ContaAReceber>()
				.Where(conta => conta.IdEmpresa == idEmpresa)
				.Where(contaEmAberto)
				.OrderBy(conta => conta.DataVencimento);
			return montaContasAReceber(query);
		}

		/// <summary>
		/// Open receivables in a currency, whose value follows its exchange rate.
		/// </summary>
		public List<ContaAReceber> ListaContasEmAbertoDaMoeda(int idMoeda) {
			var query = db.GetTable<ContaAReceber>()
				.Where(conta => conta.IdMoeda == idMoeda)
				.Where(contaEmAberto)
				.OrderBy(conta => conta.DataVencimento);
			return montaContasAReceber(query);
		}

		/// <summary>
		/// The receivables settled by the receipts of one financial movement, each once.
		/// </summary>
		public List<ContaAReceber> ListaContasRecebidas(int idMovimentacaoFinanceira) {
			var idsContas = db.GetTable<RecebimentoDeTitulo>()
				.Where(recebimento => recebimento.IdMovimentacaoFinanceira == idMovimentacaoFinanceira)
				.Select(recebimento => recebimento.IdContaAReceber);
			var query = db.GetTable<ContaAReceber>().Where(conta => idsContas.Contains(conta.Id));
			return montaContasAReceber(query);
		}

		/// <summary>
		/// The receivables created by the given outgoing invoices (origin "NF Saída").
		/// </summary>
		public List<ContaAReceber> ListaContasDasNotasFiscais(List<int> idsNotasFiscais) {
			var query = db.GetTable<ContaAReceber>()
				.Where(conta => conta.Origem == "NF Saída" && conta.IdOrigem != null && idsNotasFiscais.Contains(conta.IdOrigem.Value))
				.OrderBy(conta => conta.DataVencimento);
			return montaContasAReceber(query);
		}

		private static readonly System.Linq.Expressions.Expression<Func<ContaAReceber, bool>> contaEmAberto =
			conta => conta.ValorPrincipalRecebido < conta.ValorPrincipal
				|| conta.ValorDosDescontosAAplicar != 0
				|| conta.ValorDaMultaAReceber != 0
				|| conta.ValorDosJurosAReceber != 0
				|| conta.ValorDeOutrosAcrescimosAReceber != 0;

		/// <summary>
		/// Fills company, currency, business unit and client data from left joins, so a
		/// receivable whose related rows are missing still comes back, with those names empty.
		/// </summary>
		private List<ContaAReceber> montaContasAReceber(IQueryable<ContaAReceber> contas) {
			var query = from conta in contas
						join empresa in db.GetTable<Empresa>() on conta.IdEmpresa equals empresa.Id into empresas
						from empresa in empresas.DefaultIfEmpty()
						join moeda in db.GetTable<MoedaEntity>() on conta.IdMoeda equals moeda.Id into moedas
						from moeda in moedas.DefaultIfEmpty()
						join unidade in db.GetTable<UnidadeDeNegocio>() on conta.IdUnidadeDeNegocio equals (int?)unidade.Id into unidades
						from unidade in unidades.DefaultIfEmpty()
						join cliente in db.GetTable<ClienteFornecedorEntity>() on conta.IdCliente equals cliente.Id into clientes
						from cliente in clientes.DefaultIfEmpty()
						select new {
							conta,
							nomeDaEmpresa = empresa.Nome,
							nomeDaMoeda = moeda.Nome,
							simboloDaMoeda = moeda.Simbolo,
							nomeDaUnidade = unidade == null ? null : unidade.Nome,
							nomeDoCliente = cliente.Nome,
							nomeFantasiaDoCliente = cliente.NomeFantasia,
							emailDoCliente = cliente.Email,
							idContaCliente = cliente.IdContaCliente
						};
			var lista = new List<ContaAReceber>();
			foreach (var row in query) {
				var conta = row.conta;
				conta.NomeDaEmpresa = row.nomeDaEmpresa;
				conta.NomeDaMoeda = row.nomeDaMoeda;
				conta.SimboloDaMoeda = row.simboloDaMoeda;
				conta.NomeDaUnidadeDeNegocio = row.nomeDaUnidade;
				conta.NomeDoCliente = row.nomeDoCliente;
				conta.NomeFantasiaDoCliente = row.nomeFantasiaDoCliente;
				conta.RazaoSocialENomeFantasiaDoCliente = string.Format("{0} - {1}", row.nomeDoCliente, row.nomeFantasiaDoCliente);
				conta.EmailDoCliente = row.emailDoCliente;
				conta.IdContaContabilCliente = row.idContaCliente;
				lista.Add(conta);
			}
			return lista;
		}

		/// <summary>
		/// Fills NumerosDosContratos with the distinct numbers of the service contracts billed in
		/// each receivable's invoice, separated by commas. Receivables without an invoice keep it
		/// empty.
		/// </summary>
		private void anexaNumerosDosContratos(List<ContaAReceber> contas) {
			var idsFaturas = contas.Where(conta => conta.IdFatura.HasValue).Select(conta => conta.IdFatura.Value).Distinct().ToList();
			if (!idsFaturas.Any()) {
				return;
			}
			var numeros = (from item in db.GetTable<ItemDeFaturaEntity>()
						   join contrato in db.GetTable<ContratoDeServicosEntity>() on item.IdContrato equals (int?)contrato.Id
						   where idsFaturas.Contains(item.IdFatura)
						   select new { item.IdFatura, contrato.NumeroContrato })
						  .Distinct()
						  .ToList()
						  .ToLookup(n => n.IdFatura, n => n.NumeroContrato);
			foreach (var conta in contas) {
				if (!conta.IdFatura.HasValue || !numeros.Contains(conta.IdFatura.Value)) {
					continue;
				}
				conta.NumerosDosContratos = string.Join(", ", numeros[conta.IdFatura.Value].OrderBy(numero => numero));
			}
		}
	}
}

#pragma warning restore 1591
