using System;
using System.Collections.Generic;
using System.Linq;
using Domain.adapter;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    /// <summary>
    /// The quotes of a currency, one per date.
    /// </summary>
    public class ValorDeMoedaRepository : RepositoryBase
    {
        private IQueryable<ValorDeMoeda> QueryValores
        {
            get
            {
                return from valor in Db.GetTable<ValorDeMoedaEntity>()
                       select new ValorDeMoeda
                       {
                           Id = valor.Id,
                           TimeStamp = valor.TimeStamp,
                           IdMoeda = valor.IdMoeda,
                           Data = valor.Data,
                           ValorCompra = valor.ValorCompra,
                           ValorVenda = valor.ValorVenda
                       };
            }
        }

        /// <summary>
        /// The quotes of the currency in the month, by date.
        /// </summary>
        public List<ValorDeMoeda> ListaValores(int idMoeda, int ano, int mes)
        {
            return QueryValores
                .Where(v => v.IdMoeda == idMoeda && v.Data.Year == ano && v.Data.Month == mes)
                .OrderBy(v => v.Data)
                .ToList();
        }

        /// <summary>
        /// The quote in force on the date: the latest one on or before it; null when there is none.
        /// </summary>
        public ValorDeMoeda ConsultaValor(int idMoeda, DateTime data)
        {
            return QueryValores
                .Where(v => v.IdMoeda == idMoeda && v.Data <= data.Date)
                .OrderByDescending(v => v.Data)
                .FirstOrDefault();
        }

        /// <summary>
        /// The quote of exactly that date; null when there is none.
        /// </summary>
        public ValorDeMoeda ConsultaValorDataExata(int idMoeda, DateTime data)
        {
            return QueryValores
                .Where(v => v.IdMoeda == idMoeda && v.Data == data.Date)
                .FirstOrDefault();
        }

        public ValorDeMoeda ConsultaValor(int id)
        {
            return QueryValores.Where(v => v.Id == id).FirstOrDefault();
        }

        public void SalvaValor(ValorDeMoeda valor)
        {
            ValorDeMoedaEntity entity;

            if (valor.Id == 0)
            {
                entity = new ValorDeMoedaEntity();
                new ValorDeMoedaAdapter().Adapta(valor, entity);
                Db.GetTable<ValorDeMoedaEntity>().InsertOnSubmit(entity);
            }
            else
            {
                entity = Db.GetTable<ValorDeMoedaEntity>().Where(v => v.Id == valor.Id).FirstOrDefault();

                if (entity == null)
                    throw new Exception(String.Format("Valor de moeda {0} não encontrado!", valor.Id));

                new ValorDeMoedaAdapter().Adapta(valor, entity);
            }

            Db.SubmitChanges();

            // The generated key and row version go back to the caller.
            valor.Id = entity.Id;
            valor.TimeStamp = entity.TimeStamp;
        }

        public void ExcluiValor(int id)
        {
            var entity = Db.GetTable<ValorDeMoedaEntity>().Where(v => v.Id == id).FirstOrDefault();

            if (entity == null)
                throw new Exception(String.Format("Valor de moeda {0} não encontrado!", id));

            Db.GetTable<ValorDeMoedaEntity>().DeleteOnSubmit(entity);
            Db.SubmitChanges();
        }
    }
}
