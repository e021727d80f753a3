using System;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository {
    public partial class LancamentoDeChuvasRepository {
        /// <summary>
        /// One item per rain gauge of the farm that is active or has rainfall recorded on that exact
        /// date; a gauge with nothing recorded gives Id 0 and no value. By gauge name.
        /// </summary>
        private IQueryable<LancamentoDeChuvasBO.Item> recuperaChuvas(int idFazenda, DateTime data) {
            var query = from pluviometro in Db.GetTable<PluviometroEntity>()
                        where pluviometro.IdFazenda == idFazenda
                        join chuva in Db.GetTable<ChuvaEntity>() on new { IdPluviometro = pluviometro.Id, Data = data } equals new { chuva.IdPluviometro, chuva.Data } into chuvas
                        from chuva in chuvas.DefaultIfEmpty()
                        where pluviometro.Ativo || chuva != null
                        orderby pluviometro.Nome
                        select new LancamentoDeChuvasBO.Item {
                            Id = chuva == null ? 0 : chuva.Id,
                            TimeStamp = chuva == null ? null : chuva.TimeStamp,
                            IdPluviometro = pluviometro.Id,
                            Valor = chuva == null ? null : chuva.Valor,
                            NomeDoPluviometro = pluviometro.Nome
                        };
            return query;
        }
    }
}
