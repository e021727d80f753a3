/*
 * Saves and reads monthly feed inventories per farm (granja). Salva turns a violation of the
 * INVENTARIODERACOESEMGRANJA_UK01 unique key into a readable message. Lista and Consulta send a
 * filtered query through join, which left-joins the farm, orders by farm name and sets
 * NomeDaGranja. ListaMeses returns every month and year that has at least one inventory.
 */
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
                // The constraint name is searched in the upper-cased message, so the letter case
                // of the database text does not matter. Any other error is rethrown unchanged by
                // throw.
                if (e.Message.ToUpper().Contains("INVENTARIODERACOESEMGRANJA_UK01"))
                {
                    throw new Exception("O inventário desta granja e mês já consta em outro documento!");
                }
                throw;
            }
        }

        public List<MesEAno> ListaMeses()
        {
            var query = from inventario in db.GetTable<InventarioDeRacoesEmGranja>()
                        select new MesEAno {Mes = inventario.Mes, Ano = inventario.Ano};
            // Duplicates are removed before sorting, and the order is year then month, so for
            // example 12/2022 comes before 1/2023.
            query = query.Distinct();
            query = query.OrderBy(inventario => inventario.Ano).ThenBy(inventario => inventario.Mes);
            return query.ToList();
        }

        /// <summary>
        /// The inventories of one month, with the farm names.
        /// </summary>
        public List<InventarioDeRacoesEmGranja> Lista(int ano, int mes)
        {
            return join(db.GetTable<InventarioDeRacoesEmGranja>().Where(inventario => inventario.Ano == ano && inventario.Mes == mes));
        }

        /// <summary>
        /// Null when no inventory has this id.
        /// </summary>
        public InventarioDeRacoesEmGranja Consulta(int idInventario)
        {
            // join builds the whole list first, and FirstOrDefault then takes its first element.
            return join(db.GetTable<InventarioDeRacoesEmGranja>().Where(inventario => inventario.Id == idInventario)).FirstOrDefault();
        }

        private List<InventarioDeRacoesEmGranja> join(IQueryable<InventarioDeRacoesEmGranja> inventarios)
        {
            // Because of the left join, an inventory whose farm is missing is still returned, with
            // a null NomeDaGranja.
            var query = from inventario in inventarios
                        join granja in db.GetTable<Granja>() on inventario.IdGranja equals granja.Id into granjas
                        from granja in granjas.DefaultIfEmpty()
                        orderby granja.Nome
                        select new { inventario, nomeDaGranja = granja.Nome };
            var lista = new List<InventarioDeRacoesEmGranja>();
            foreach (var row in query)
            {
                row.inventario.NomeDaGranja = row.nomeDaGranja;
                lista.Add(row.inventario);
            }
            return lista;
        }
    }
}
