/*
 * Lists PermissaoDeContaCorrente records by account or by user, and saves or deletes them through
 * GenericService. Every call uses the context returned by WorkingUnit.GetDb().
 */
using System.Collections.Generic;
using Domain.entity;
using BusinessObjects.dataContext;
using BusinessObjects.service;
using System.Linq;
using System;
using System.Collections;

namespace BusinessObjects.manager
{
    public class PermissaoDeContaCorrenteManager : Object
    {
        public IEnumerable<PermissaoDeContaCorrente> ListaPermissoesDaConta(int idConta)
        {
            var db = WorkingUnit.GetDb();

            // AsEnumerable does not run the query. The query executes when the caller enumerates
            // the result, still using this data context.
            var ret = from permissaoDeContaCorrente in db.GetTable<PermissaoDeContaCorrente>()
                      where permissaoDeContaCorrente.IdContaCorrente == idConta
                      select permissaoDeContaCorrente;

            return ret.AsEnumerable();
        }

        /// <summary>
        /// Lista as permissões do usuário somente das contas com Situacao = "ATIVA"
        /// </summary>
        public IEnumerable<PermissaoDeContaCorrente> ListaPermissoesDoUsuario(int idUsuario)
        {
            var db = WorkingUnit.GetDb();

            // Besides permissions on accounts whose Situacao is not "ATIVA", the inner join on
            // db.ContasCorrentes also drops any permission whose account row is missing.
            var ret = from p in db.GetTable<PermissaoDeContaCorrente>()
                      join c in db.ContasCorrentes on p.IdContaCorrente equals c.Id
                      where p.IdUsuario == idUsuario && c.Situacao == "ATIVA"
                      select p;
            return ret.AsEnumerable();
        }

        public PermissaoDeContaCorrente Salva(PermissaoDeContaCorrente permissaoDeContaCorrente)
        {
            var db = WorkingUnit.GetDb();

            return GenericService<AppDataContext, PermissaoDeContaCorrente>.Save(db, permissaoDeContaCorrente);
        }

        public void Exclui(PermissaoDeContaCorrente permissaoDeContaCorrente)
        {
            var db = WorkingUnit.GetDb();

            // The result of GenericService.Delete is discarded here, so callers get no success
            // flag, unlike PermissaoDeLocalDeArmazenagemManager.Exclui.
            GenericService<AppDataContext, PermissaoDeContaCorrente>.Delete(db, permissaoDeContaCorrente);
        }
    }
}
