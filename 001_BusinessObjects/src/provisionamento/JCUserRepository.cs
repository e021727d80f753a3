/*
 * Creates, updates and deactivates Usuario rows from a JCUser. Lookups match Nome against the
 * normalised login name. Each operation catches any exception and maps messages containing the
 * constraint names USUARIO_UK01 and USUARIO_FK01 to a JCException with 400 for a duplicate user or
 * 500 for a missing profile. Any other exception is rethrown unchanged with throw, which keeps the
 * original stack trace. This includes the "no profile" JCException and the plain "user not
 * registered" Exception raised inside the try blocks, since their messages contain neither name.
 */
using System;
using System.Linq;
using Domain.bo;
using Domain.entity;
using BusinessObjects.repository;
using BusinessObjects.service;

namespace BusinessObjects.provisionamento
{
    public class JCUserRepository : RepositoryBase
    {
        public void Create(JCUser user)
        {
            try
            {
                var usuario = new Usuario();
                adapt(user, usuario);
                // The new user gets the profile with the lowest Id; with no profile at all, Create
                // throws 500.
                var perfil = (from p in Db.GetTable<Perfil>()
                              orderby p.Id
                              select p)
                                .FirstOrDefault();
                if (perfil == null)
                {
                    throw new JCException("Nenhum perfil de usuário cadastrado.", 500);
                }
                usuario.IdPerfil = perfil.Id;
                Db.GetTable<Usuario>().InsertOnSubmit(usuario);
                Db.SubmitChanges();
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToUpper().Contains("USUARIO_UK01"))
                {
                    throw new JCException(String.Format("Usuário {0} já cadastrado.", user.LoginName), 400);
                }
                if (ex.Message.ToUpper().Contains("USUARIO_FK01"))
                {
                    throw new JCException("Perfil não cadastrado.", 500);
                }
                throw;
            }
        }

        public void Update(JCUser user)
        {
            try
            {
                // If several rows share the name, FirstOrDefault takes the first one returned.
                var usuarioEntity = (from u in Db.GetTable<Usuario>() 
                                     where u.Nome == user.LoginName 
                                     select u)
                                     .FirstOrDefault();
                if (usuarioEntity == null)
                {
                    throw new Exception("Usuário não cadastrado!");
                }
                // Because adapt also sets Ativo to true, Update reactivates a user that Delete had
                // deactivated, besides replacing the password. The name it writes is the same
                // value used for the lookup.
                adapt(user, usuarioEntity);
                Db.SubmitChanges();
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToUpper().Contains("USUARIO_UK01"))
                {
                    throw new JCException(String.Format("Usuário {0} já cadastrado.", user.LoginName), 400);
                }
                if (ex.Message.ToUpper().Contains("USUARIO_FK01"))
                {
                    throw new JCException("Perfil não cadastrado.", 500);
                }
                throw;
            }
        }

        public void Delete(JCUser user)
        {
            try
            {
                var usuarioEntity = (from u in Db.GetTable<Usuario>() 
                                     where u.Nome == user.LoginName
                                     select u)
                                     .FirstOrDefault();
                if (usuarioEntity == null)
                {
                    throw new Exception("Usuário não cadastrado!");
                }
                // This is a soft delete: the row stays and only Ativo is cleared.
                usuarioEntity.Ativo = false;
                Db.SubmitChanges();
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToUpper().Contains("USUARIO_UK01"))
                {
                    throw new JCException(String.Format("Usuário {0} já cadastrado.", user.LoginName), 400);
                }
                if (ex.Message.ToUpper().Contains("USUARIO_FK01"))
                {
                    throw new JCException("Perfil não cadastrado.", 500);
                }
                throw;
            }
        }

        private void adapt(JCUser user, Usuario usuarioEntity)
        {
            usuarioEntity.Ativo = true;
            usuarioEntity.Nome = user.LoginName;
            usuarioEntity.Senha = user.Password;
        }
    }
}
