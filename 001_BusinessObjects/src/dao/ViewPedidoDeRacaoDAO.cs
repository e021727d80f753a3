/*
 * Lists ViewPedidoDeRacao rows in an emission-date range, limited to granjas the given user is
 * linked to through UsuarioEmGranja and ordered by IdPedidoDeRacao; the static GetAll builds a
 * throwaway instance to run the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.view;
using BusinessObjects.dataContext;
using Domain.entity;
using System.Data.Linq;

namespace BusinessObjects.dao
{
    public class ViewPedidoDeRacaoDAO
    {
        public static List<ViewPedidoDeRacao> GetAll(int idUsuario, DateTime dataInicial, DateTime dataFinal)
        {
           return new ViewPedidoDeRacaoDAO().getAll(idUsuario, dataInicial, dataFinal);
        }

        private List<ViewPedidoDeRacao> getAll(int idUsuario, DateTime dataInicial, DateTime dataFinal)
        {
            AppDataContext db = WorkingUnit.GetDb();
            Table<ViewPedidoDeRacao> viewPedidoDeRacaos = db.GetTable<ViewPedidoDeRacao>();
            Table<UsuarioEmGranja> usuarioAutorizados = db.GetTable<UsuarioEmGranja>();
            // Both bounds drop their time part, so a DataDeEmissao later than midnight on
            // dataFinal's day is excluded; a row also repeats once for each UsuarioEmGranja row
            // that matches its granja and the user.
            var query = from viewPedidoDeRacao in viewPedidoDeRacaos
                       join usuarioAutorizado in usuarioAutorizados on viewPedidoDeRacao.IdGranja equals usuarioAutorizado.IdGranja
                       where viewPedidoDeRacao.DataDeEmissao >= dataInicial.Date && viewPedidoDeRacao.DataDeEmissao <= dataFinal.Date &&
                             usuarioAutorizado.IdUsuario == idUsuario
                       orderby viewPedidoDeRacao.IdPedidoDeRacao
                       select viewPedidoDeRacao;
            return query.ToList();
        }
    }
}
