/*
 * Serves checking accounts from a cache kept per database, filters them by company and by the
 * current user's permissions, and writes changes back through the data context. Reads go through
 * the lazily built cache property, and listaContasPermitidas is the shared filter that most list
 * methods start from. A save first stores the account row and refreshes the cache, then brings the
 * permission rows in line with IdsUsuariosAutorizados. Constraint errors are recognized by
 * constraint names in the exception message and rethrown as user-facing messages.
 */
using Domain.adapter;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;
using BusinessObjects.cache;
using System.Collections.Generic;
using System.Linq;

namespace BusinessObjects.repository
{
	public partial class ContaCorrenteRepository : RepositoryBase, IContaCorrenteRepository
	{
		/// <summary>
		/// Each access looks up the cache context by database name and builds the account cache
		/// with montaCache only the first time, so all repositories on the same database share one
		/// copy.
		/// </summary>
		private ContaCorrenteCache cache
		{
			get
			{
				CacheContext context = CacheProvider.RecuperaCache(Db.Connection.Database);
				if (context.ContasCorrentes == null)
				{
					context.ContasCorrentes = montaCache();
				}
				return context.ContasCorrentes;
			}
		}

		public List<ContaCorrenteBO> ListaContas()
		{
            // The inner join drops accounts whose IdEmpresa matches no listed company, and unlike
            // the other lists it applies no user-permission filter.
            var join =
                from conta in cache.Contas
                join empresa in new EmpresaRepository().ListaEmpresas() on conta.IdEmpresa equals empresa.Id
                select conta;
            return join.ToList();
		}

		public List<ContaCorrenteBO> ListaContasPermitidas()
		{
			return listaContasPermitidas();
		}

		public List<ContaCorrenteBO> ListaContasBancariasAtivas()
		{
            var query =
                from conta in listaContasPermitidas()
                where conta.Situacao == "ATIVA" && conta.TipoDeConta == "BANCO CONTA MOVIMENTO"
                orderby conta.Id
                select conta;
            return query.ToList();
		}

		public List<ContaCorrenteBO> ListaContasComContratoDeCobranca(int idEmpresa)
		{
			// Activity is checked through the IsAtiva flag here, while the other filters compare
			// the Situacao string.
			var query =
				from conta in listaContasPermitidas()
				where conta.IsAtiva
					&& conta.IdEmpresa == idEmpresa
					&& (
						conta.PossuiCobranca
						)
				orderby conta.Id
				select conta;
			return query.ToList();
		}

		public List<ContaCorrenteBO> ListaContasParaDeposito(int idEmpresa)
		{
			// The composite key pairs the idEmpresa argument with the account Id, so an account is
			// kept only when a deposit row exists for exactly that pair, e.g. idEmpresa 3 and
			// account 10 need the row (3, 10); the account's own IdEmpresa is not compared.
			var query =
				from conta in listaContasPermitidas()
				join contaParaDeposito in Db.GetTable<ContaCorrenteParaDepositoEntity>()
					on new { idEmpresa, conta.Id } equals new { idEmpresa = contaParaDeposito.IdEmpresa, Id = contaParaDeposito.IdContaCorrente }
				where conta.Situacao == "ATIVA" && conta.TipoDeConta == "BANCO CONTA MOVIMENTO"
				orderby conta.Id
				select conta;
			return query.ToList();
		}

		public List<ContaCorrenteBO> ListaContas(List<int> idsContas, List<int> idsUnidadesDeNegocio)
		{
			// An empty idsUnidadesDeNegocio disables the unit filter; otherwise accounts with no
			// unit are excluded. An empty idsContas always yields an empty list.
			var query =
				from conta in listaContasPermitidas()
				where idsContas.Contains(conta.Id) &&
					(
						idsUnidadesDeNegocio.Count == 0 ||
						(
							conta.IdUnidadeDeNegocio != null && idsUnidadesDeNegocio.Contains(conta.IdUnidadeDeNegocio.Value)
						)
					)
				select conta;
			return query.ToList();
		}

		public List<int> ListaIdsDasContasPermitidas()
		{
			return listaContasPermitidas().Select(c => c.Id).ToList();
		}

		public ContaCorrenteBO ConsultaConta(int idConta)
		{
			// Reads the cache directly, with no company or permission filter, and returns null for
			// an unknown id.
			if (cache.ContasPorId.ContainsKey(idConta))
			{
				return cache.ContasPorId[idConta];
			}
			return null;
		}

		public string ConsultaLicencaCobranca(int idContaCorrente)
		{
            var licencas = Db.GetTable<LicencaCobranca>().Where(l => l.IdContaCorrente == idContaCorrente).Select(l => l.Licenca);
			return licencas.FirstOrDefault();
		}

		public void SalvaConta(ContaCorrenteBO conta)
		{
			// The account is saved first so a new account has its generated Id before permission
			// rows use conta.Id; the two steps submit separately, so a permission failure leaves
			// the account saved and cached.
			salvaConta(conta);
			salvaPermissoes(conta);
		}

		public void ExcluiConta(int idConta)
		{
			try
			{
                var conta = Db.GetTable<ContaCorrente>().Cast<ContaCorrente>().Where(c => c.Id == idConta).FirstOrDefault();
				if (conta == null)
				{
					throw new System.Exception("Conta corrente não encontrada!");
				}
				Db.GetTable<ContaCorrente>().DeleteOnSubmit(conta);
				Db.SubmitChanges();
				// The cache entry is removed only after the delete was submitted successfully.
				cache.Exclui(idConta);

			}
			catch (System.Exception exc)
			{
				// Any foreign-key violation is reported as existing movement; the not-found
				// exception above has no "_FK" and is rethrown unchanged.
				if (exc.Message.ToUpper().Contains("_FK"))
				{
					throw new System.Exception("Conta corrente possui movimentação!");
				}
				else
				{
					throw;
				}
			}
		}

		private void salvaConta(ContaCorrenteBO conta)
		{
			try
			{
				// Id 0 marks a new account; SubmitChanges fills the generated Id and TimeStamp,
				// which are copied back to the object before it is cached.
				if (conta.Id == 0)
				{
					ContaCorrente newConta = new ContaCorrente();
					new ContaCorrenteAdapter().Adapta(conta, newConta);
					Db.GetTable<ContaCorrente>().InsertOnSubmit(newConta);
					Db.SubmitChanges();
					conta.Id = newConta.Id;
					conta.TimeStamp = newConta.TimeStamp;
					cache.Atualiza(conta);
				}
				else
				{
					var contaEntidade = Db.GetTable<ContaCorrente>().Cast<ContaCorrente>().Where(c => c.Id == conta.Id).FirstOrDefault();
					if (contaEntidade == null)
					{
						throw new System.Exception("Conta corrente não cadastrada!");
					}
					new ContaCorrenteAdapter().Adapta(conta, contaEntidade);
					Db.SubmitChanges();
					// Keeps the object's TimeStamp equal to the row's value after the update.
					conta.TimeStamp = contaEntidade.TimeStamp;
					cache.Atualiza(conta);
				}
			}
			catch (System.Exception exc)
			{
				if (exc.Message.ToUpper().Contains("CONTACORRENTE_FK01"))
				{
					throw new System.Exception("Empresa não cadastrada!");
				}
				else if (exc.Message.ToUpper().Contains("CONTACORRENTE_FK02"))
				{
					throw new System.Exception("Conta contábil não cadastrada!");
				}
				else if (exc.Message.ToUpper().Contains("CONTACORRENTE_FK03"))
				{
					throw new System.Exception("Unidade de negócio não cadastrada!");
				}
				else
				{
					throw;
				}
			}
		}

		private void salvaPermissoes(ContaCorrenteBO conta)
		{
			try
			{
				// Existing permissions are keyed by user id; ToDictionary throws if one account
				// has two rows for the same user.
				var permissoes = Db.GetTable<PermissaoDeContaCorrente>().Where(e => e.IdContaCorrente == conta.Id).ToDictionary(e => e.IdUsuario);
				List<PermissaoDeContaCorrente> permissoesAtualizadas = new List<PermissaoDeContaCorrente>();
				// Each kept user is removed from the dictionary, so whatever remains is deleted:
				// existing {1,2} with desired [2,3] keeps 2, inserts 3 and deletes 1. A repeated
				// id finds no entry the second time and queues another insert.
				foreach (int idUsuario in conta.IdsUsuariosAutorizados)
				{
					PermissaoDeContaCorrente novaPermissao;
					if (permissoes.ContainsKey(idUsuario))
					{
						novaPermissao = permissoes[idUsuario];
						permissoes.Remove(idUsuario);
					}
					else
					{
						novaPermissao = new PermissaoDeContaCorrente();
						novaPermissao.IdContaCorrente = conta.Id;
						novaPermissao.IdUsuario = idUsuario;
						Db.GetTable<PermissaoDeContaCorrente>().InsertOnSubmit(novaPermissao);
					}
					permissoesAtualizadas.Add(novaPermissao);
				}
				if (permissoes.Count > 0)
				{
					Db.GetTable<PermissaoDeContaCorrente>().DeleteAllOnSubmit(permissoes.Values);
				}
				Db.SubmitChanges();
			}
			catch (System.Exception exc)
			{
				if (exc.Message.ToUpper().Contains("PERMISSAODECONTACORRENTE_UK01"))
				{
					throw new System.Exception("Permissão já consta no sistema!");
				}
				else if (exc.Message.ToUpper().Contains("PERMISSAODECONTACORRENTE_FK01"))
				{
					throw new System.Exception("Conta corrente inexistente!");
				}
				else if (exc.Message.ToUpper().Contains("PERMISSAODECONTACORRENTE_FK02"))
				{
					throw new System.Exception("Usuário inexistente!");
				}
				else
				{
					throw;
				}
			}
		}

		private ContaCorrenteCache montaCache()
		{
			var contas = montaContas(Db.GetTable<ContaCorrente>().Select(conta => conta));

			// Permissions are loaded in one query; the lookup gives an empty sequence for accounts
			// without rows, so their list is empty, not null.
			var permissoesPorConta = Db.GetTable<PermissaoDeContaCorrente>().Select(p => p).ToLookup(p => p.IdContaCorrente);
			foreach (ContaCorrenteBO conta in contas)
			{
				conta.IdsUsuariosAutorizados = permissoesPorConta[conta.Id].Select(p => p.IdUsuario).ToList();
			}

			return new ContaCorrenteCache(contas);
		}

		private List<ContaCorrenteBO> listaContasPermitidas()
		{
            var join =
                from conta in cache.Contas
                join empresa in new EmpresaRepository().ListaEmpresas() on conta.IdEmpresa equals empresa.Id
                select new
                {
                    conta = conta,
                    empresa = empresa
                };
            var result =
                from a in @join
                where a.conta.IdsUsuariosAutorizados == null || a.conta.IdsUsuariosAutorizados.Contains(Db.IdUsuario)
                select a.conta;
            return result.ToList();
		}
	}
}
