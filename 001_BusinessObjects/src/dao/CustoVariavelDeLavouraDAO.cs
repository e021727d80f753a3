using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class CustoVariavelDeLavouraDAO : GenericDAO<CustoVariavelDeLavoura>
    {
        public static IEnumerable<CustoVariavelDeLavoura> GetCustos(int idVersao, int idContaContabil)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from custo in db.GetTable<CustoVariavelDeLavoura>()
                        where custo.IdVersao == idVersao && custo.IdContaContabil == idContaContabil
                        select custo;
            return query.AsEnumerable();
        }

        /// <summary>
        /// The variable costs of the version whose field belongs to the filter's farms and crops
        /// and, unless the filter says "Todas", to its season.
        /// </summary>
        public static IEnumerable<CustoVariavelDeLavoura> GetCustos(int idVersao, FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var query = from custo in db.GetTable<CustoVariavelDeLavoura>()
                        join lavoura in db.GetTable<Lavoura>() on custo.IdLavoura equals lavoura.Id
                        where custo.IdVersao == idVersao
                              && filtro.IdsFazendas.Contains(lavoura.IdFazenda)
                              && filtro.IdsCulturas.Contains(lavoura.IdCultura)
                        select new { custo, lavoura };
            if (filtro.Safra != "Todas")
            {
                query = query.Where(c => c.lavoura.Safra == filtro.Safra);
            }
            return query.Select(c => c.custo).AsEnumerable();
        }

        public static IEnumerable<CustoVariavelDeLavoura> GetCustos(AppDataContext db, int idVersao)
        {
            var query = from custo in db.GetTable<CustoVariavelDeLavoura>()
                        where custo.IdVersao == idVersao
                        select custo;
            return query.AsEnumerable();
        }

        /// <summary>
        /// Deletes the variable costs of a stock item in every budget version of the crop year.
        /// False when the delete fails.
        /// </summary>
        public static bool Delete(int idAnoAgricola, ItemDeEstoqueBO item)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var custos = from custo in db.GetTable<CustoVariavelDeLavoura>()
                         join versao in db.GetTable<VersaoDeOrcamentoAgricola>() on custo.IdVersao equals versao.Id
                         where versao.IdAnoAgricola == idAnoAgricola && custo.IdItemDeEstoque == item.Id
                         select custo;
            return delete(db, custos);
        }

        /// <summary>
        /// Deletes the variable costs of an operation (kept in IdServico) in every budget version
        /// of the crop year. False when the delete fails.
        /// </summary>
        public static bool Delete(int idAnoAgricola, OperacaoAgricola operacao)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var custos = from custo in db.GetTable<CustoVariavelDeLavoura>()
                         join versao in db.GetTable<VersaoDeOrcamentoAgricola>() on custo.IdVersao equals versao.Id
                         where versao.IdAnoAgricola == idAnoAgricola && custo.IdServico == operacao.Id
                         select custo;
            return delete(db, custos);
        }

        private static bool delete(AppDataContext db, IQueryable<CustoVariavelDeLavoura> custos)
        {
            try
            {
                db.GetTable<CustoVariavelDeLavoura>().DeleteAllOnSubmit(custos.ToList());
                db.SubmitChanges();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
