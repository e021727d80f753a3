/*
 * Reads the item versions of a purchase order, where an item may have several version rows and the
 * one with the highest Id counts as current. Lista takes the current version of every item of the
 * order, and Consulta takes that of one item. Both hand their query to join, which adds the user
 * name and the unit abbreviation and copies them onto the version entities.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class VersaoDeItemDeOrdemDeCompraDAO : DAO<VersaoDeItemDeOrdemDeCompra>
    {
        /// <summary>
        /// The latest version of each item of the order, with user and unit names.
        /// </summary>
        public static List<VersaoDeItemDeOrdemDeCompra> Lista(int idOrdem)
        {
            return new VersaoDeItemDeOrdemDeCompraDAO().lista(idOrdem);
        }

        /// <summary>
        /// The latest version of one item of the order; null when the item has none yet.
        /// </summary>
        public static VersaoDeItemDeOrdemDeCompra Consulta(int idOrdem, int idItemOrdem)
        {
            return new VersaoDeItemDeOrdemDeCompraDAO().consulta(idOrdem, idItemOrdem);
        }

        private List<VersaoDeItemDeOrdemDeCompra> lista(int idOrdem)
        {
            var tabela = db.GetTable<VersaoDeItemDeOrdemDeCompra>();
            // The correlated subquery keeps a row only when its Id is the largest among rows with
            // the same order and item. For example, versions 5, 9 and 12 of item 3 yield only 12.
            var versoes = from versao in tabela
                          where versao.IdOrdem == idOrdem
                                && versao.Id == tabela.Where(v => v.IdOrdem == versao.IdOrdem && v.IdItemOrdem == versao.IdItemOrdem).Max(v => v.Id)
                          orderby versao.IdItemOrdem
                          select versao;
            return join(versoes);
        }

        private VersaoDeItemDeOrdemDeCompra consulta(int idOrdem, int idItemOrdem)
        {
            // Sorting by Id descending and taking one row gives the newest version. Take(1) is
            // applied before join, so only that row is joined.
            var versoes = from versao in db.GetTable<VersaoDeItemDeOrdemDeCompra>()
                          where versao.IdOrdem == idOrdem && versao.IdItemOrdem == idItemOrdem
                          orderby versao.Id descending
                          select versao;
            return join(versoes.Take(1)).FirstOrDefault();
        }

        /// <summary>
        /// Left joins: a version whose user or unit is gone still comes back, with empty names.
        /// </summary>
        private List<VersaoDeItemDeOrdemDeCompra> join(IQueryable<VersaoDeItemDeOrdemDeCompra> versoes)
        {
            // The join ... into ... DefaultIfEmpty pairs are the LINQ form of a left outer join.
            // Reading usuario.Nome or unidade.Abreviatura in the projection is translated to SQL,
            // where it yields null instead of throwing.
            var query = from versao in versoes
                        join usuario in db.GetTable<Usuario>() on versao.IdUsuario equals usuario.Id into usuarios
                        from usuario in usuarios.DefaultIfEmpty()
                        join unidade in db.GetTable<UnidadeDeMedida>() on versao.IdUnidadeDeMedida equals unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        select new { versao, nomeDoUsuario = usuario.Nome, nomeDaUnidade = unidade.Abreviatura };
            var lista = new List<VersaoDeItemDeOrdemDeCompra>();
            // Enumerating runs the SQL. Each row's names are copied onto its version entity, so
            // callers get entities and not anonymous rows.
            foreach (var row in query)
            {
                row.versao.NomeDoUsuario = row.nomeDoUsuario ?? string.Empty;
                row.versao.NomeDaUnidadeDeMedida = row.nomeDaUnidade ?? string.Empty;
                lista.Add(row.versao);
            }
            return lista;
        }
    }
}
