#pragma warning disable 1591

namespace BusinessObjects.dao {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using BusinessObjects.dataContext;
	using Domain.entity;
	using Domain.type;

	public class ContaAPagarDAO : GenericDAO<ContaAPagar> {
		/// <summary>
		/// The data context comes from WorkingUnit when the DAO is constructed, so the bills it
		/// returns are tracked by that context.
		/// </summary>
		private readonly AppDataContext db = WorkingUnit.GetDb();

		/// <summary>
		/// Null when no bill has this id.
		/// </summary>
		public ContaAPagar Consulta(int id) {
			var query = db.GetTable<ContaAPagar>().Where(conta => conta.Id == id);
			return montaContasAPagar(query).FirstOrDefault();
		}

		public List<ContaAPagar> Lista(IEnumerable<int> idsContasAPagar) {
			List<int> ids = idsContasAPagar.ToList();
			var query = db.GetTable<ContaAPagar>().Where(conta => ids.Contains(conta.Id));
			return montaContasAPagar(query);
		}

		public List<ContaAPagar> Lista(string origem, int idOrigem) {
			var query = db.GetTable<ContaAPagar>()
				.Where(conta => conta.Origem == origem && conta.IdOrigem == idOrigem)
				.OrderBy(conta => conta.DataVencimento);
			return montaContasAPagar(query);
		}

		public List<ContaAPagar> Lista(List<string> origens, int idOrigem) {
			var query = db.GetTable<ContaAPagar>()
				.Where(conta => origens.Contains(conta.Origem) && conta.IdOrigem == idOrigem)
				.OrderBy(conta => conta.DataVencimento);
			return montaContasAPagar(query);
		}

		/// <summary>
		/// The supplier's bills whose principal is not yet fully linked to supplier invoices, with
		/// the linked value and the balance left to link.
		/// </summary>
		public List<ContaAPagar> ListaContasAIxverenr(AppDataContext db, int idFornecedor) {
			var query = from conta in db.GetTable<ContaAPagar>()
						where conta.IdFornecedor == idFornecedor && conta.Tipo == "Titulo"
						let valorIxverendo = db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>()
							.Where(ixverencao => ixverencao.TipoDeIxverencao == "CONTA A PAGAR" && ixverencao.IdObjeto == conta.Id)
							.Sum(ixverencao => (decimal?)ixverencao.Valor) ?? 0
						where valorIxverendo < conta.ValorPrincipal
						orderby conta.DataVencimento, conta.Id
						select new { conta, valorIxverendo };
			var valores = query.ToList();
			var contas = montaContasAPagar(db, valores.Select(v => v.conta.Id).ToList());
			var valoresPorId = valores.ToDictionary(v => v.conta.Id, v => v.valorIxverendo);
			foreach (var conta in contas) {
				conta.ValorIxverendo = valoresPorId[conta.Id];
				conta.SaldoAIxverenr = conta.ValorPrincipal - conta.ValorIxverendo;
			}
			return contas;
		}

		/// <summary>
		/// Bills in a currency whose principal is not fully paid; their value follows the exchange
		/// rate.
		/// </summary>
		public List<ContaAPagar> ListaContasEmAbertoDaMoeda(int idMoeda) {
			var query = db.GetTable<ContaAPagar>()
				.Where(conta => conta.IdMoeda == idMoeda && conta.ValorPrincipalPago < conta.ValorPrincipal)
				.OrderBy(conta => conta.DataVencimento);
			return montaContasAPagar(query);
		}

		/// <summary>
		/// The bills settled by the payments of one financial movement, each once.
		/// </summary>
		public List<ContaAPagar> ListaContasPagas(int idMovimentacaoFinanceira) {
			var idsContas = db.GetTable<PagamentoDeTitulo>()
				.Where(pagamento => pagamento.IdMovimentacaoFinanceira == idMovimentacaoFinanceira)
				.Select(pagamento => pagamento.IdContaAPagar);
			var query = db.GetTable<ContaAPagar>().Where(conta => idsContas.Contains(conta.Id));
			return montaContasAPagar(query);
		}

		public bool IsPagamentoConsolidado(int idMovimentacaoFinanceira) {
			var query = db.GetTable<PagamentoDeTitulo>().Where(pagamento => pagamento.IdMovimentacaoFinanceira == idMovimentacaoFinanceira);
			// Consolidated means more than one payment shares the same financial movement.
			return query.Count() > 1;
		}

		/// <summary>
		/// True when no other bill (a different id) of the supplier has this document number.
		/// Empty and null document numbers count as the same value.
		/// </summary>
		public bool Unica(AppDataContext db, int idContaAPagar, int idFornecedor, string numeroDocumento) {
			if (numeroDocumento == string.Empty) numeroDocumento = null;
			var query = db.GetTable<ContaAPagar>().Where(
					c => c.IdFornecedor == idFornecedor &&
						(c.NumeroDocumento == numeroDocumento || (c.NumeroDocumento == null && numeroDocumento == null) || (c.NumeroDocumento == string.Empty && numeroDocumento == null)) &&
						c.Id != idContaAPagar);
			return !query.Any();
		}

		/// <summary>
		/// Same rule as the overload above, applied to document number and installment number.
		/// </summary>
		public bool Unica(AppDataContext db, int idContaAPagar, int idFornecedor, string numeroDocumento, string numeroParcela) {
			if (numeroDocumento == string.Empty) numeroDocumento = null;
			if (numeroParcela == string.Empty) numeroParcela = null;
			var query = db.GetTable<ContaAPagar>().Where(
					c => c.IdFornecedor == idFornecedor &&
						(c.NumeroDocumento == numeroDocumento || (c.NumeroDocumento == null && numeroDocumento == null) || (c.NumeroDocumento == string.Empty && numeroDocumento == null)) &&
						(c.NumeroParcela == numeroParcela || (c.NumeroParcela == null && numeroParcela == null) || (c.NumeroParcela == string.Empty && numeroParcela == null)) &&
						c.Id != idContaAPagar);
			return !query.Any();
		}

		/// <summary>
		/// Id 0 marks a new bill, so it is inserted. Any other id is updated.
		/// </summary>
		public ContaAPagar Salva(ContaAPagar contaAPagar) {
			if (contaAPagar.Id == 0) {
				db.GetTable<ContaAPagar>().InsertOnSubmit(contaAPagar);
			}
			else if (!isAttached(contaAPagar)) {
				db.GetTable<ContaAPagar>().Attach(contaAPagar, true);
			}
			db.SubmitChanges();
			contaAPagar.State = State.Persisted;
			return contaAPagar;
		}

		/// <summary>
		/// Inserts the new bills in a single SubmitChanges, so they all get their ids together.
		/// </summary>
		public void SalvaNovasContasAPagar(IEnumerable<ContaAPagar> contasAPagar) {
			foreach (var conta in contasAPagar) {
				db.GetTable<ContaAPagar>().InsertOnSubmit(conta);
			}
			db.SubmitChanges();
			foreach (var conta in contasAPagar) {
				conta.State = State.Persisted;
			}
		}

		/// <summary>
		/// Writes the changed bills (paid values, dates) in a single SubmitChanges.
		/// </summary>
		public void AtualizaContasAPagar(IEnumerable<ContaAPagar> contasAPagar) {
			foreach (var conta in contasAPagar) {
				if (!isAttached(conta)) {
					db.GetTable<ContaAPagar>().Attach(conta, true);
				}
			}
			db.SubmitChanges();
		}

		private bool isAttached(ContaAPagar contaAPagar) {
			return db.GetTable<ContaAPagar>().GetOriginalEntityState(contaAPagar) != null;
		}

		private List<ContaAPagar> montaContasAPagar(AppDataContext db, List<int> ids) {
			return montaContasAPagar(db, db.GetTable<ContaAPagar>().Where(conta => ids.Contains(conta.Id)).OrderBy(conta => conta.DataVencimento).ThenBy(conta => conta.Id));
		}

		private List<ContaAPagar> montaContasAPagar(IQueryable<ContaAPagar> contas) {
			return montaContasAPagar(db, contas);
		}

		/// <summary>
		/// Fills company, currency, business unit, supplier and debit note data from left joins,
		/// so a bill whose related rows are missing still comes back, with those names empty.
		/// </summary>
		private static List<ContaAPagar> montaContasAPagar(AppDataContext db, IQueryable<ContaAPagar> contas) {
			var query = from conta in contas
						join empresa in db.GetTable<Empresa>() on conta.IdEmpresa equals empresa.Id into empresas
						from empresa in empresas.DefaultIfEmpty()
						join moeda in db.GetTable<MoedaEntity>() on conta.IdMoeda equals moeda.Id into moedas
						from moeda in moedas.DefaultIfEmpty()
						join unidade in db.GetTable<UnidadeDeNegocio>() on conta.IdUnidadeDeNegocio equals (int?)unidade.Id into unidades
						from unidade in unidades.DefaultIfEmpty()
						join fornecedor in db.GetTable<ClienteFornecedorEntity>() on conta.IdFornecedor equals fornecedor.Id into fornecedores
						from fornecedor in fornecedores.DefaultIfEmpty()
						join contaContabil in db.GetTable<ContaContabil>() on fornecedor.IdContaFornecedor equals (int?)contaContabil.Id into contasContabeis
						from contaContabil in contasContabeis.DefaultIfEmpty()
						join notaDeDebito in db.GetTable<NotaDeDebito>() on conta.IdNotaDeDebito equals (int?)notaDeDebito.Id into notasDeDebito
						from notaDeDebito in notasDeDebito.DefaultIfEmpty()
						join clienteDaNota in db.GetTable<ClienteFornecedorEntity>() on notaDeDebito.IdCliente equals clienteDaNota.Id into clientesDaNota
						from clienteDaNota in clientesDaNota.DefaultIfEmpty()
						select new {
							conta,
							nomeDaEmpresa = empresa.Nome,
							nomeDaMoeda = moeda.Nome,
							simboloDaMoeda = moeda.Simbolo,
							nomeDaUnidade = unidade.Nome,
							nomeDoFornecedor = fornecedor.Nome,
							nomeFantasiaDoFornecedor = fornecedor.NomeFantasia,
							emailNotificacaoPagamento = fornecedor.EmailNotificacaoPagamentos,
							idContaFornecedor = fornecedor.IdContaFornecedor,
							nomeDaContaContabil = contaContabil.Nome,
							idNotaDeDebito = (int?)notaDeDebito.Id,
							nomeDoClienteDaNota = clienteDaNota.Nome
						};
			var lista = new List<ContaAPagar>();
			foreach (var row in query) {
				var conta = row.conta;
				conta.NomeDaEmpresa = row.nomeDaEmpresa;
				conta.NomeDaMoeda = row.nomeDaMoeda;
				conta.SimboloDaMoeda = row.simboloDaMoeda;
				conta.NomeDaUnidadeDeNegocio = row.nomeDaUnidade;
				conta.NomeDoFornecedor = row.nomeDoFornecedor;
				conta.NomeFantasiaDoFornecedor = row.nomeFantasiaDoFornecedor;
				conta.NomeECodigoDoFornecedor = string.Format("{0} ({1})", row.nomeDoFornecedor, conta.IdFornecedor);
				conta.RazaoSocialENomeFantasiaDoFornecedor = string.Format("{0} - {1}", row.nomeDoFornecedor, row.nomeFantasiaDoFornecedor);
				conta.EmailNotificacaoPagamento = row.emailNotificacaoPagamento;
				conta.IdContaContabilFornecedor = row.idContaFornecedor;
				conta.NomeDaContaContabilDoFornecedor = row.nomeDaContaContabil;
				// Same text as the supplier invoice shows for its debit note: note number and client.
				conta.DescricaoDaNotaDeDebito = row.idNotaDeDebito == null ? string.Empty : string.Format("{0} - {1}", row.idNotaDeDebito, row.nomeDoClienteDaNota);
				lista.Add(conta);
			}
			return lista;
		}
	}
}

#pragma warning restore 1591
