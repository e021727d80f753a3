/*
 * Lists advance movements dated on or before the reference date, ordered by advance account. The
 * inner join drops movements whose account id has no matching advance account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;
using Domain.view;
using MySql.Data.MySqlClient;

namespace BusinessObjects.dao
{
	public class MovimentoDeAdiantamentoDAO
	{
		public List<MovimentoDeAdiantamentoView> Lista(DateTime dataDeReferencia)
		{
			AppDataContext db = WorkingUnit.GetDb();

            var query =
                from movimento in db.GetTable<MovimentoDeAdiantamentoView>()
                join conta in db.ContasDeAdiantamento on movimento.IdContaDeAdiantamento
                    equals conta.Id
                where movimento.Data <= dataDeReferencia
                orderby movimento.IdContaDeAdiantamento
                select movimento;

		    return query.ToList();
		}
	}
}
