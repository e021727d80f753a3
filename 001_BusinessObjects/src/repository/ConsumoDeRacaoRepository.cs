/*
 * Reads, saves and deletes feed consumption records. Reads filter the shared QueryConsumosBO query
 * and then run it. Writes go through Db: ConsumoDeRacaoAdapter copies the business object onto a
 * table entity before SubmitChanges. The stored Id and TimeStamp are then copied back, so the
 * caller's object matches the row.
 */
using System;
using System.Collections.Generic;
using Domain.bo;
using Domain.entity;
using Domain.adapter;
using System.Linq;

namespace BusinessObjects.repository
{
    public partial class ConsumoDeRacaoRepository : RepositoryBase
    {
        /// <summary>
        /// Both filters are added to one query, which ToList runs once; DataDeReferencia must equal
        /// the given value exactly, time of day included.
        /// </summary>
        public List<ConsumoDeRacaoBO> ListaConsumos(int idCentroDeCusto, DateTime dataDeReferencia)
        {
            IQueryable<ConsumoDeRacaoBO> query = QueryConsumosBO;

            query = query.Where(c => c.IdCentroDeCusto == idCentroDeCusto);
            query = query.Where(c => c.DataDeReferencia == dataDeReferencia);

            List<ConsumoDeRacaoBO> consumos = query.ToList();

            return consumos;
        }

        public List<ConsumoDeRacaoBO> ListaConsumos(IEnumerable<Int32> idsConsumos)
        {
            // An empty idsConsumos yields an empty list, since Contains is false for every record.
            return QueryConsumosBO.Where(c => idsConsumos.Contains(c.Id)).ToList();
        }

        public ConsumoDeRacaoBO ConsultaConsumo(Int32 idConsumo)
        {
            return QueryConsumosBO.FirstOrDefault(c => c.Id == idConsumo);
        }

        public void SalvaConsumo(ConsumoDeRacaoBO consumo)
        {
            try
            {
                // An Id of 0 marks a record not yet stored, so it is inserted; any other Id must
                // match an existing row, otherwise the update branch throws.
                if (consumo.Id == 0)
                {
                    ConsumoDeRacaoEntity entity = new ConsumoDeRacaoEntity();
                    new ConsumoDeRacaoAdapter().Adapta(consumo, entity);

                    Db.GetTable<ConsumoDeRacaoEntity>().InsertOnSubmit(entity);
                    Db.SubmitChanges();

                    // Id and TimeStamp are read only after SubmitChanges, once the insert has
                    // given the entity its stored values.
                    consumo.Id = entity.Id;
                    consumo.TimeStamp = entity.TimeStamp;
                }
                else
                {
                    ConsumoDeRacaoEntity entity = Db.GetTable<ConsumoDeRacaoEntity>().Cast<ConsumoDeRacaoEntity>().Where(t => t.Id == consumo.Id).FirstOrDefault();

                    if (entity == null)
                        throw new Exception("Consumo não encontrado!");

                    new ConsumoDeRacaoAdapter().Adapta(consumo, entity);

                    Db.SubmitChanges();
                    consumo.TimeStamp = entity.TimeStamp;
                }
            }
            catch (Exception ex)
            {
                // An error whose message names a foreign key from _FK01 to _FK04 is replaced by a
                // message naming the missing referenced record. Anything else, including the
                // not-found error above, is rethrown unchanged.
                if (ex.Message.ToUpper().Contains("_FK01"))
                    throw new Exception("Centro de custos não cadastrado!");

                if (ex.Message.ToUpper().Contains("_FK02"))
                    throw new Exception("Ano agrícola não cadastrado!");

                if (ex.Message.ToUpper().Contains("_FK03"))
                    throw new Exception("Item de estoque não cadastrado!");

                if (ex.Message.ToUpper().Contains("_FK04"))
                    throw new Exception("Local de armazenagem não cadastrado!");

                throw;
            }
        }

        public void ExcluiConsumos(List<Int32> idsConsumos)
        {
            List<ConsumoDeRacaoEntity> consumos = Db.GetTable<ConsumoDeRacaoEntity>().Cast<ConsumoDeRacaoEntity>().Where(c => idsConsumos.Contains(c.Id)).ToList();

            if (consumos == null)
                throw new Exception("Consumos não encontrados!");

            Db.GetTable<ConsumoDeRacaoEntity>().DeleteAllOnSubmit(consumos);
            Db.SubmitChanges();
        }
    }
}
