/*
 * Reads the price fixings of a sales contract and checks fixing contract numbers for duplicates.
 * Each public static method creates a new DAO instance and delegates to its private query method.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class FixacaoDePrecoDAO : DAO<FixacaoDePreco>
    {
        public static List<FixacaoDePreco> GetFixacoesDePrecos(int idContrato)
        {
            return new FixacaoDePrecoDAO().listaFixacoes(idContrato);
        }

        /// <summary>
        /// True when no other fixing (a different Id) of the same sales contract has this fixing
        /// contract number.
        /// </summary>
        public static bool IsUnique(FixacaoDePreco fixacaoDePreco)
        {
            return new FixacaoDePrecoDAO().isUnique(fixacaoDePreco);
        }

        private List<FixacaoDePreco> listaFixacoes(int idContrato)
        {
            // Fixings come back oldest date first.
            var query = db.GetTable<FixacaoDePreco>()
                .Where(f => f.IdContrato == idContrato)
                .OrderBy(f => f.Data);
            return query.ToList();
        }

        private bool isUnique(FixacaoDePreco fixacaoDePreco)
        {
            // Excluding the fixing's own Id lets an edited fixing keep its number. A fixing whose
            // Id matches no stored row is compared against every fixing of the contract.
            var query = db.GetTable<FixacaoDePreco>()
                .Where(f => f.IdContrato == fixacaoDePreco.IdContrato
                         && f.NumeroDoContratoDeFixacao == fixacaoDePreco.NumeroDoContratoDeFixacao
                         && f.Id != fixacaoDePreco.Id);
            return !query.Any();
        }
    }
}
