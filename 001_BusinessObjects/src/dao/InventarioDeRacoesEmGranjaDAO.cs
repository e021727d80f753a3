using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class InventarioDeRacoesEmGranjaDAO : DAO<InventarioDeRacoesEmGranja>
    {
        public InventarioDeRacoesEmGranja Salva(InventarioDeRacoesEmGranja inventario)
        {
            try
            {
                return Save(inventario);
            }
            catch (Exception e)
            {
                // A unique-key violation on farm and month becomes a readable message; the match
                // is case-insensitive on the constraint name.
                if (e.Message.ToUpper().Contains("INVENTARIODERACOESEMGRANJA_UK01"))
                {
                    throw new Exception("O inventário desta granja e mês já consta em outro documento!");
                }
                // Any other failure is rethrown with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Lists each month and year that has an inventory once, oldest first.
        /// </summary>
        public List<MesEAno> ListaMeses()
        {
            var query = from inventario in db.GetTable<InventarioDeRacoesEmGranja>()
                        select new MesEAno {Mes = inventario.Mes, Ano = inventario.Ano};
            query = query.Distinct();
            query = query.OrderBy(inventario => inventario.Ano).ThenBy(inventario => inventario.Mes);
            return query.ToList();
        }
    }
}
