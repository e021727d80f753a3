/*
 * Loads and saves the rain readings for one farm on one date. ConsultaLancamento checks the farm
 * exists and wraps its readings in a LancamentoDeChuvasBO, while SalvaLancamento updates matching
 * stored rows, inserts the rest, submits them together and copies generated ids and timestamps
 * back onto the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using Domain.bo;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.repository {
    public partial class LancamentoDeChuvasRepository : RepositoryBase {
        public LancamentoDeChuvasBO ConsultaLancamento(int idFazenda, DateTime data) {
            // A missing farm stops the call before any readings are queried.
            var fazenda = new FazendaDAO().Consulta(idFazenda);
            if(fazenda == null) {
                throw new Exception("Fazenda não cadastrada!");
            }

            var dao = new LancamentoDeChuvasBO{
                Itens = recuperaChuvas(idFazenda, data).ToList(),
                Data = data,
                IdFazenda = idFazenda,
                NomeDaFazenda = fazenda.Nome
            };

            return dao;
        }

        public void SalvaLancamento(LancamentoDeChuvasBO lancamento) {
            try {
                var ops = new List<Par>();
                var entities = Db.GetTable<ChuvaEntity>();

                // Keyed by Id so each incoming item can find its stored row.
                var tMapEntities = recuperaEntities(lancamento.IdFazenda, lancamento.Data).ToDictionary(c => c.Id);

                foreach (var item in lancamento.Itens) {
                    if(item.Id > 0 || tMapEntities.ContainsKey(item.Id)) {
                        // Changes the tracked entity in place, so SubmitChanges writes it as an
                        // update.
                        var i = tMapEntities[item.Id];
                        new Domain.adapter.LancamentoDeChuvasAdapter().Adapta(item, i, lancamento.Data);
                        ops.Add(new Par(item, i));
                    } else {
                        var en = new ChuvaEntity();
                        new Domain.adapter.LancamentoDeChuvasAdapter().Adapta(item, en, lancamento.Data);
                        // Id and TimeStamp are reset after adapting so the store generates them
                        // for the new row.
                        en.Id = 0;
                        en.TimeStamp = null;
                        entities.InsertOnSubmit(en);
                        ops.Add(new Par(item, en));
                    }
                }

                // New entities carry their generated Id and TimeStamp only after this submit.
                Db.SubmitChanges();

                // The recorded pairs let generated values flow back to the matching items.
                foreach (var p in ops) {
                    var item = p.Objeto1 as LancamentoDeChuvasBO.Item;
                    var en = p.Objeto2 as ChuvaEntity;
                    item.Id = en.Id;
                    item.TimeStamp = en.TimeStamp;
                }
            } catch (Exception e) {
                // Known constraint names in the message become user messages; any other failure is
                // rethrown unchanged.
                if(e.Message.ToUpper().Contains("_UK01"))
                    throw new Exception("Leitura já lançada!");

                if(e.Message.ToUpper().Contains("_FK01"))
                    throw new Exception("Pluviômetro não cadastrado!");

                throw;
            }
        }

        private IQueryable<ChuvaEntity> recuperaEntities(int idFazenda, DateTime data) {
            // Readings reach a farm only through its pluviometers, so the join keeps rows whose
            // pluviometer belongs to idFazenda and whose Data equals the given date.
            var query = (from pluviometro in Db.GetTable<PluviometroEntity>()
                         join chuva in Db.GetTable<ChuvaEntity>() on new { IdPluviometro = pluviometro.Id, Data = data } equals new { chuva.IdPluviometro, chuva.Data }
                         where pluviometro.IdFazenda == idFazenda
                         select chuva);
            return query;
        }
    }
}
