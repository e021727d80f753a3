/*
 * Reads and writes scale records and their per-user access permissions through the LINQ to SQL
 * context Db inherited from RepositoryBase. The list methods project scale entities into
 * BalancaProxy rows through MontaBalancasProxy. The single-record lookups go through montaBalancas
 * and then attach the ids of the authorized users. Saving runs in two steps: salvaBalanca submits
 * the scale first so that a new record gets its Id, then salvaPermissoes syncs the permission rows
 * against that Id. Database constraint violations are recognised by the constraint name in the
 * exception message and rethrown as Portuguese messages for the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.proxy;
using Domain.entity;
using System.Data.Linq;
using Domain.adapter;
using Domain.bo;

namespace BusinessObjects.repository
{
	public partial class BalancaRepository : RepositoryBase
	{
		public List<BalancaProxy> ListaBalancas()
		{
            // Lists every scale, active or not, ordered by Id.
            return MontaBalancasProxy(Db.GetTable<BalancaEntity>().OrderBy(b => b.Id));
		}

        public List<BalancaProxy> ListaBalancasAutorizadas(int idUsuario)
        {
            // The composite-key join keeps only the permission rows for this user, and the where
            // clause drops inactive scales, so a scale appears only when it is active and the user
            // holds a permission for it.
            var query = from balanca in Db.GetTable<BalancaEntity>()
                        join permissao in Db.GetTable<PermissaoDeAcessoABalancaEntity>()
                            on new { IdBalanca = balanca.Id, IdUsuario = idUsuario } equals new { IdBalanca = permissao.IdBalanca, IdUsuario = permissao.IdUsuario }
                        where balanca.Ativa
                        select new { balanca, permissao };

            query = query.OrderBy(h => h.balanca.Id);

            // Distinct removes the repeated scale rows that would appear if more than one
            // permission row for the same user and scale matched the join.
            return MontaBalancasProxy(
                    query
                        .Select(h => h.balanca)
                        .Distinct()
                        .AsQueryable()
                    );
        }

		public Balanca ConsultaBalanca(int id)
		{
            var query = from b in Db.GetTable<BalancaEntity>()
						where b.Id == id
						select b;

			// The Id filter yields at most one entity, and FirstOrDefault gives null when none
			// exists.
			Balanca balanca = montaBalancas(query)
                .FirstOrDefault();

			if (null == balanca)
				return null;

            // Loads the authorized user ids from the permission table; the list is empty when no
            // permission exists for the scale.
            balanca.IdsUsuariosAutorizados = Db.GetTable<PermissaoDeAcessoABalancaEntity>()
                .Where(p => p.IdBalanca == balanca.Id)
                .Select(p => p.IdUsuario)
                .ToList();

			return balanca;
		}

        public Balanca ConsultaBalancaVinculadaAComputador(string nomeDoComputador)
        {
            // A null computer name returns null without touching the database.
            if (null == nomeDoComputador)
                return null;

            var query = from b in Db.GetTable<BalancaEntity>()
                        where b.NomeDoComputador == nomeDoComputador
                        select b;

            Balanca balanca = montaBalancas(query)
                .FirstOrDefault();

            if (null == balanca)
                return null;

            balanca.IdsUsuariosAutorizados = Db.GetTable<PermissaoDeAcessoABalancaEntity>()
                .Where(p => p.IdBalanca == balanca.Id)
                .Select(p => p.IdUsuario)
                .ToList();

            return balanca;
        }

		public void SalvaBalanca(Balanca balanca)
		{
			// The order matters because salvaBalanca copies the generated Id back into balanca,
			// and salvaPermissoes uses that Id as IdBalanca. Saving the permissions first would
			// tie a new scale's permissions to Id 0.
			salvaBalanca(balanca);
            salvaPermissoes(balanca);
		}

		public void ExcluiBalanca(int id)
		{
            var query = from b in Db.GetTable<BalancaEntity>()
						where b.Id == id
						select b;

			BalancaEntity entity = query.FirstOrDefault();

			// A missing Id raises an exception instead of being ignored.
			if (null == entity)
				throw new Exception(string.Format("Balança {0} não encontrada!", id));

			Db.GetTable<BalancaEntity>().DeleteOnSubmit(entity);
			
			Db.SubmitChanges();
		}

        private List<BalancaProxy> MontaBalancasProxy(IQueryable<BalancaEntity> queryBase)
        {
            // The group join followed by DefaultIfEmpty makes a left outer join, so scales with no
            // blocking user still appear, with an empty NomeDoUsuarioBloqueador. The cast to int?
            // matches the key type to the nullable IdUsuarioBloqueador.
            var query = from balanca in queryBase
                        join usuario in Db.GetTable<Usuario>()
                            on balanca.IdUsuarioBloqueador equals (int?)usuario.Id
                                into usuarios
                        from usuario in usuarios.DefaultIfEmpty()
                        select new BalancaProxy
                        {
                            Id = balanca.Id,
                            Nome = balanca.Nome,
                            Prefixo = balanca.Prefixo,
                            Situacao = balanca.Ativa ? "Ativa" : "Inativa",
                            Comunicacao = balanca.Comunicacao,
                            NomeDoUsuarioBloqueador = usuario == null ? string.Empty : usuario.Nome,
                            DataEHoraDoBloqueio = balanca.DataEHoraDoBloqueio,
                            IdBalancaAuxiliar = balanca.IdBalancaAuxiliar
                        };

            return query.ToList();
        }
		
		private void salvaBalanca(Balanca balanca)
		{
			try
			{
				BalancaEntity balancaEntity;

				// An Id of 0 marks a new scale, which is adapted into a fresh entity and queued
				// for insert. Any other Id loads the existing entity and overwrites its fields, or
				// throws if that entity is not found.
				if (0 == balanca.Id)
				{
					balancaEntity = new BalancaEntity();
					new BalancaAdapter().Adapta(balanca, balancaEntity);
					Db.GetTable<BalancaEntity>().InsertOnSubmit(balancaEntity);
				}
				else
				{
                    var query = from o in Db.GetTable<BalancaEntity>()
							    where o.Id == balanca.Id
							    select o;

					balancaEntity = query.FirstOrDefault();
					
					if (null == balancaEntity)
						throw new Exception(string.Format("Balança {0} não encontrada!", balanca.Id));

					new BalancaAdapter().Adapta(balanca, balancaEntity);
				}
				
				Db.SubmitChanges();

				// After the submit, the generated Id and TimeStamp are copied back into the
				// caller's object.
				balanca.Id = balancaEntity.Id;
                balanca.TimeStamp = balancaEntity.TimeStamp;
			}
			catch (Exception ex)
			{
				// The message is uppercased so that constraint names match regardless of case.
				// Known constraints become new exceptions without the original as inner exception,
				// and any other error is rethrown with its stack intact.
				if (ex.Message.ToUpper().Contains("BALANCA_UK01"))
				{
					throw new Exception(string.Format("O nome {0} pertence a outra balança!", balanca.Nome));
				}
                else if (ex.Message.ToUpper().Contains("BALANCA_UK02"))
                {
                    throw new Exception(string.Format("O prefixo {0} pertence a outra balança!", balanca.Prefixo));
                }
                else if (ex.Message.ToUpper().Contains("BALANCA_FK01"))
                {
                    throw new Exception("Empresa não cadastrada!");
                }
                else if (ex.Message.ToUpper().Contains("BALANCA_FK02"))
                {
                    throw new Exception("Usuário bloqueador não cadastrado!");
                }
				else
					throw;
			}
		}

        private void salvaPermissoes(Balanca balanca)
        {
            try
            {
                // The current permissions of the scale, keyed by user id, start as candidates for
                // deletion.
                var permissoes = 
                    Db.GetTable<PermissaoDeAcessoABalancaEntity>()
                        .Where(e => e.IdBalanca == balanca.Id)
                        .ToDictionary(e => e.IdUsuario);

                List<PermissaoDeAcessoABalancaEntity> permissoesParaManter = new List<PermissaoDeAcessoABalancaEntity>();
                PermissaoDeAcessoABalancaEntity permissao;
                
                // Each requested user reuses its existing row and is removed from the dictionary,
                // or else gets a new row queued for insert. For example, existing {1, 2} and
                // requested [2, 3] keep 2, insert 3 and leave {1} to be deleted. A user id
                // repeated in the list queues a second insert, which the unique-key handler below
                // reports.
                foreach (var idUsuario in balanca.IdsUsuariosAutorizados)
                {
                    if (permissoes.ContainsKey(idUsuario))
                    {
                        permissao = permissoes[idUsuario];
                        permissoes.Remove(idUsuario);
                    }
                    else
                    {
                        permissao = new PermissaoDeAcessoABalancaEntity();
                        permissao.IdBalanca = balanca.Id;
                        permissao.IdUsuario = idUsuario;
                        Db.GetTable<PermissaoDeAcessoABalancaEntity>()
                            .InsertOnSubmit(permissao);
                    }

                    permissoesParaManter.Add(permissao);
                }

                // The rows left in the dictionary belong to users no longer authorized, so they
                // are queued for deletion.
                if (permissoes.Count > 0)
                {
                    Db.GetTable<PermissaoDeAcessoABalancaEntity>()
                        .DeleteAllOnSubmit(permissoes.Values);
                }

                // A single submit applies the queued inserts and deletes together.
                Db.SubmitChanges();
            }
            catch (Exception ex)
            {
                // Permission constraint names are translated the same way as for the scale, and
                // unrecognised errors are rethrown unchanged.
                if (ex.Message.ToUpper().Contains("PERMISSAODEACESSOABALANCA_UK"))
                {
                    throw new Exception("Permissão já consta no sistema!");
                }
                else if (ex.Message.ToUpper().Contains("PERMISSAODEACESSOABALANCA_FK01"))
                {
                    throw new Exception(string.Format("Balança {0} inexistente!", balanca.Id));
                }
                else if (ex.Message.ToUpper().Contains("PERMISSAODEACESSOABALANCA_FK02"))
                {
                    throw new Exception("Usuário inexistente!");
                }
                else
                    throw;
            }
        }
	}
}
