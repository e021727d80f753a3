/*
 * Reads and saves stock addresses, each tied to a storage location and a stock item. Lista and
 * Consulta filter addresses and hand them to join, which fills in the location and item names.
 * ListaSecoes and ListaPrateleiras return the distinct section or shelf values for one location.
 * Consulta reads from db.EnderecosDeEstoqueCache when it is set and from the table otherwise.
 * Salva inserts or updates depending on Id and commits immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;

namespace BusinessObjects.dao
{
    public class EnderecoDeEstoqueDAO : DAO<EnderecoDeEstoque>
    {
        public IEnumerable<EnderecoDeEstoque> Lista(int idLocalDeArmazenagem)
        {
            var enderecos = from endereco in db.GetTable<EnderecoDeEstoque>().Cast<EnderecoDeEstoque>() where endereco.IdLocal == idLocalDeArmazenagem select endereco;
            // join returns a materialized list, so callers get results that are already loaded
            // rather than a deferred query.
            return join(enderecos);
        }

        public IEnumerable<string> ListaSecoes(int idLocalDeArmazenagem)
        {
           // Distinct is part of the query, so each section value appears once. The list is built
           // before the method returns.
           var secoes = (from endereco in db.GetTable<EnderecoDeEstoque>().Cast<EnderecoDeEstoque>() where endereco.IdLocal == idLocalDeArmazenagem select endereco.Secao).Distinct();
           return secoes.ToList();
        }
        
        public IEnumerable<string> ListaPrateleiras(int idLocalDeArmazenagem)
        {
            // Same as ListaSecoes, but it projects Prateleira. The variable name is reused.
            var secoes = (from endereco in db.GetTable<EnderecoDeEstoque>().Cast<EnderecoDeEstoque>() where endereco.IdLocal == idLocalDeArmazenagem select endereco.Prateleira).Distinct();
            return secoes.ToList();
        }
        
        public EnderecoDeEstoque Salva(EnderecoDeEstoque enderecoDeEstoque)
        {
            try
            {
                // Id 0 marks a new address. Any other Id is attached as modified, and the whole
                // row is written.
                if (enderecoDeEstoque.Id == 0)
                {
                    db.GetTable<EnderecoDeEstoque>().InsertOnSubmit(enderecoDeEstoque);
                }
                else
                {
                    db.GetTable<EnderecoDeEstoque>().Attach(enderecoDeEstoque, true);
                }
                db.SubmitChanges();
            }
            catch (Exception)
            {
                throw;
            }
            return enderecoDeEstoque;
        }
        
        
        public EnderecoDeEstoque Consulta(int idItemDeEstoque, int idLocalDeArmazenagem)
        {
            IQueryable<EnderecoDeEstoque> enderecos;
            // When the cache is set, filtering happens in memory over the cached items.
            // AsQueryable only wraps that sequence so that both branches can feed the same join.
            if (db.EnderecosDeEstoqueCache != null)
            {
                enderecos = ((System.Collections.IEnumerable)db.EnderecosDeEstoqueCache).Cast<EnderecoDeEstoque>().
                    Where(endereco => endereco.IdItem == idItemDeEstoque && endereco.IdLocal == idLocalDeArmazenagem).
                    AsQueryable();
            }
            else
            {
                enderecos = from endereco in db.GetTable<EnderecoDeEstoque>().Cast<EnderecoDeEstoque>()
                            where endereco.IdItem == idItemDeEstoque && endereco.IdLocal == idLocalDeArmazenagem
                            select endereco;
            }
            // Returns null when no address matches. It also returns null when the match lacks a
            // location or item row, because join uses inner joins.
            return join(enderecos).FirstOrDefault();
        }

        /// <summary>
        /// Both joins are inner joins, so addresses without a matching location or item are left
        /// out. The query is enumerated twice, once to set the names and once to build the list.
        /// </summary>
        private List<EnderecoDeEstoque> join(IQueryable<EnderecoDeEstoque> enderecos)
        {
            var result = from endereco in enderecos
                         join localDeArmazenagem in db.LocaisDeArmazenagem on endereco.IdLocal equals localDeArmazenagem.Id
                         join itemDeEstoque in db.GetTable<ItemDeEstoque>() on endereco.IdItem equals itemDeEstoque.Id
                         select new { endereco, localDeArmazenagem, itemDeEstoque };

            foreach (var row in result)
            {
                row.endereco.NomeDoLocalDeArmazenagem = row.localDeArmazenagem.Nome;
                row.endereco.NomeDoItemDeEstoque = row.itemDeEstoque.Nome;
            }

            return result.Select(row => row.endereco).ToList();
        }
    }
}
