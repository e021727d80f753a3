/*
 * Reads and writes notes through the Db tables. One shared projection backs both the list and the
 * single lookup, while saving and deleting work on the entity rows and commit each call with its
 * own SubmitChanges. A save with Id 0 inserts, any other Id updates the existing row or throws,
 * and the caller's object then gets the stored key and timestamp back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Notes attached to any object: IdVinculo says what kind of object, IdObjeto which one.
    /// </summary>
    public class AnotacaoRepository : RepositoryBase
    {
        /// <summary>
        /// This is still an unexecuted query, so the filters and ordering that callers add are
        /// composed into the same SQL.
        /// </summary>
        private IQueryable<AnotacaoBO> QueryAnotacoesBO
        {
            get
            {
                // Left join on the user: a note whose user row is absent still comes back, with
                // NomeDoUsuario null.
                return from anotacao in Db.GetTable<AnotacaoEntity>()
                       join usuario in Db.GetTable<Usuario>() on anotacao.IdUsuario equals usuario.Id into usuarios
                       from usuario in usuarios.DefaultIfEmpty()
                       select new AnotacaoBO
                       {
                           Id = anotacao.Id,
                           Timestamp = anotacao.TimeStamp,
                           IdMotivo = anotacao.IdMotivo,
                           IdVinculo = anotacao.IdVinculo,
                           IdObjeto = anotacao.IdObjeto,
                           DataDeCriacao = anotacao.DataDeCriacao,
                           IdUsuario = anotacao.IdUsuario,
                           Texto = anotacao.Texto,
                           DataDeAlteracao = anotacao.DataDeAlteracao,
                           NomeDoUsuario = usuario == null ? null : usuario.Nome
                       };
            }
        }

        /// <summary>
        /// The notes of the object, oldest first.
        /// </summary>
        public List<AnotacaoBO> ListaAnotacoes(int idVinculo, int idObjeto)
        {
            // Notes created at the same moment are ordered by Id, so the order stays the same
            // between calls.
            return QueryAnotacoesBO
                .Where(a => a.IdVinculo == idVinculo && a.IdObjeto == idObjeto)
                .OrderBy(a => a.DataDeCriacao).ThenBy(a => a.Id)
                .ToList();
        }

        /// <summary>
        /// Null when no note has this id.
        /// </summary>
        public AnotacaoBO ConsultaAnotacao(int idAnotacao)
        {
            return QueryAnotacoesBO.Where(a => a.Id == idAnotacao).FirstOrDefault();
        }

        public void SalvaAnotacao(AnotacaoBO anotacao)
        {
            AnotacaoEntity entity;

            // Id 0 marks a note never stored; the insert gets its key from the database on submit.
            if (anotacao.Id == 0)
            {
                entity = new AnotacaoEntity();
                new AnotacaoAdapter().Adapta(anotacao, entity);
                Db.GetTable<AnotacaoEntity>().InsertOnSubmit(entity);
            }
            else
            {
                entity = Db.GetTable<AnotacaoEntity>().Where(a => a.Id == anotacao.Id).FirstOrDefault();

                // An Id with no row is an error rather than a silent insert.
                if (entity == null)
                    throw new Exception(String.Format("Anotação {0} não encontrada!", anotacao.Id));

                new AnotacaoAdapter().Adapta(anotacao, entity);
            }

            Db.SubmitChanges();

            // The service returns the generated key and row version from the note.
            anotacao.Id = entity.Id;
            anotacao.Timestamp = entity.TimeStamp;
        }

        public void ExcluiAnotacao(int idAnotacao)
        {
            var entity = Db.GetTable<AnotacaoEntity>().Where(a => a.Id == idAnotacao).FirstOrDefault();

            if (entity == null)
                throw new Exception(String.Format("Anotação {0} não encontrada!", idAnotacao));

            // The deletion is committed right away, in its own submit.
            Db.GetTable<AnotacaoEntity>().DeleteOnSubmit(entity);
            Db.SubmitChanges();
        }
    }
}
