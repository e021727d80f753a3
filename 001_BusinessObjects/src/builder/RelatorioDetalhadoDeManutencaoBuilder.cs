/*
 * Returns the maintenance entries of one fixed-asset item within a date range, ordered by date, by
 * querying a maintenance view joined to the asset items table and materializing the result.
 */
namespace BusinessObjects.builder {
    using Domain.view;
    using System.Collections.Generic;
    using Domain.entity;
    using System.Linq;
    using System;
    using BusinessObjects.dataContext;

    public class RelatorioDetalhadoDeManutencaoBuilder {
        public List<ViewManutencaoDeAtivoFixo> MontaRelatorio(int idItemDeImobilizado, DateTime dataInicial, DateTime dataFinal) {

            AppDataContext db = WorkingUnit.GetDb();
            // The join matches the view's nullable item id against the cast item key, and both
            // date bounds are inclusive.
            IQueryable<ViewManutencaoDeAtivoFixo> listRelatorio = from manutencao in db.GetTable<ViewManutencaoDeAtivoFixo>()
                                                                  join item in db.ItensDeImobilizado on manutencao.IdItemDeImobilizado equals (int?)item.Id
                                                                  where manutencao.Data >= dataInicial && manutencao.Data <= dataFinal && manutencao.IdItemDeImobilizado == idItemDeImobilizado
                                                                  orderby manutencao.Data
                                                                  select manutencao;

            // ToList runs the query against the database here, so the caller receives an in-memory
            // list.
            return listRelatorio.ToList<ViewManutencaoDeAtivoFixo>();
        }
    }
}
