/*
 * Reads, deletes and saves the discounts of one ticket. Lista left joins each discount with its
 * grain classification variable, ExcluiDescontosDoRomaneio removes all of a ticket's discounts,
 * and SalvaDescontos queues a whole batch before one submit.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class DescontoEmRomaneioDAO : DAO<DescontoEmRomaneio>
    {
        /// <summary>
        /// The discounts of a ticket (origin and destination), ordered by variable, with the name
        /// of the classification variable.
        /// </summary>
        public List<DescontoEmRomaneio> Lista(int idRomaneio)
        {
            // The left join keeps a discount whose variable row is missing; its NomeDoParametro
            // then comes back null.
            var query = from desconto in db.GetTable<DescontoEmRomaneio>()
                        join variavel in db.GetTable<VariavelDeClassificacaoDeGraosEntity>() on desconto.IdVariavel equals variavel.Id into variaveis
                        from variavel in variaveis.DefaultIfEmpty()
                        where desconto.IdRomaneio == idRomaneio
                        orderby desconto.IdVariavel
                        select new { desconto, nomeDoParametro = variavel.Nome };
            var lista = new List<DescontoEmRomaneio>();
            foreach (var row in query)
            {
                row.desconto.NomeDoParametro = row.nomeDoParametro;
                lista.Add(row.desconto);
            }
            return lista;
        }

        public void ExcluiDescontosDoRomaneio(int idRomaneio)
        {
            var tabela = db.GetTable<DescontoEmRomaneio>();
            // ToList loads the matching rows first because DeleteAllOnSubmit takes entities;
            // nothing is deleted until SubmitChanges, and a ticket without discounts submits no
            // change.
            tabela.DeleteAllOnSubmit(tabela.Where(desconto => desconto.IdRomaneio == idRomaneio).ToList());
            db.SubmitChanges();
        }

        /// <summary>
        /// Inserts the new discounts and updates the stored ones in a single SubmitChanges.
        /// </summary>
        public void SalvaDescontos(IEnumerable<DescontoEmRomaneio> descontos)
        {
            var tabela = db.GetTable<DescontoEmRomaneio>();
            foreach (var desconto in descontos)
            {
                // Id 0 means a new discount to insert; any other Id goes through attach as a
                // stored row.
                if (desconto.Id == 0)
                {
                    tabela.InsertOnSubmit(desconto);
                }
                else
                {
                    attach(desconto);
                }
            }
            db.SubmitChanges();
        }
    }
}
