/*
 * Lists operators by name, filling in the name of each one's farm from a left join on the farm
 * table.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class OperadorDAO : DAO<Operador>
    {
        /// <summary>
        /// Every operator by name, with the name of its farm (empty when it has none).
        /// </summary>
        public List<Operador> Lista()
        {
            var query = from operador in db.GetTable<Operador>()
                        join fazenda in db.GetTable<Fazenda>() on operador.IdFazenda equals (int?)fazenda.Id into fazendas
                        from fazenda in fazendas.DefaultIfEmpty()
                        orderby operador.Nome
                        select new { operador, nomeDaFazenda = fazenda.Nome };
            var lista = new List<Operador>();
            foreach (var row in query)
            {
                // The coalescing covers both a null farm id and a farm id with no matching row.
                row.operador.NomeDaFazenda = row.nomeDaFazenda ?? string.Empty;
                lista.Add(row.operador);
            }
            return lista;
        }
    }
}
