/*
 * Reads records that link supplier invoices to other objects, found by invoice id, by
 * payable-account ids or by advance id. The invoice lookup projects rows of a view into
 * IxverencaoDeNotaFiscalDeFornecedorBO objects sorted by Data. The other lookups filter the entity
 * table on the TipoDeIxverencao text plus IdObjeto, sort by Id and hand the query to join. join
 * pairs each row with its invoice and fills NotaFiscal. Queries stay deferred until ToList or
 * foreach runs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using System.Data.Linq.SqlClient;
using BusinessObjects.dataContext;

namespace BusinessObjects.repository
{
    public class IxverencaoDeNotaFiscalDeFornecedorRepository: RepositoryBase
    {

        #region PRIVATE PROPERTIES

        /// <summary>
        /// Built anew on each get and kept as an IQueryable, so callers can add Where and OrderBy
        /// to the same query before it runs instead of filtering loaded objects.
        /// </summary>
        private IQueryable<IxverencaoDeNotaFiscalDeFornecedorBO> QueryIxverencaoBO
        {

            get
            {
                var Ixverencoes = Db.GetTable<Domain.view.ViewIxverencaoDeNotaFiscalDeFornecedor>();

                var query = from ixverencao in Ixverencoes
                            select new IxverencaoDeNotaFiscalDeFornecedorBO
                            {
                                Data = ixverencao.Data,
                                DataVencimento = ixverencao.DataVencimento,
                                Id = ixverencao.Id,
                                IdNotaFiscal = ixverencao.IdNotaFiscal,
                                IdObjeto = ixverencao.IdObjeto,
                                TipoDeIxverencao = ixverencao.TipoDeIxverencao,
                                Valor = ixverencao.Valor,
                                ValorDoObjeto = ixverencao.ValorDoObjeto,
                                ValorPago = ixverencao.ValorPago,
                            };

                return query;
            }
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Returns an empty list when the invoice has no rows.
        /// </summary>
        public List<IxverencaoDeNotaFiscalDeFornecedorBO> ListaIxverencoesDaNota(int idNota)
        {
            var query = QueryIxverencaoBO;
            
            query = query.Where(i => i.IdNotaFiscal == idNota);

            query = query.OrderBy(i => i.Data);

            return query.ToList();
        }

        /// <summary>
        /// IdObjeto counts as a payable-account id only when TipoDeIxverencao is exactly "CONTA A
        /// PAGAR"; rows of other types with the same IdObjeto are ignored.
        /// </summary>
        public List<IxverencaoDeNotaFiscalDeFornecedor> ListaIxverencoesDaContaAPagar(int idContaAPagar)
        {
            var db = WorkingUnit.GetDb();

            var query = from ixverencao in db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>()
                        where ixverencao.TipoDeIxverencao == "CONTA A PAGAR" && ixverencao.IdObjeto == idContaAPagar
                        orderby ixverencao.Id
                        select ixverencao;

            return this.join(query);
        }

        /// <summary>
        /// Contains on the id list becomes part of the query condition; an empty list matches
        /// nothing, so the result is empty.
        /// </summary>
        public List<IxverencaoDeNotaFiscalDeFornecedor> ListaIxverencoesDasContasAPagar(List<int> idsContasAPagar)
        {
            var db = WorkingUnit.GetDb();

            var query = from ixverencao in db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>()
                        where ixverencao.TipoDeIxverencao == "CONTA A PAGAR" &&
                              idsContasAPagar.Contains(ixverencao.IdObjeto)
                        orderby ixverencao.Id
                        select ixverencao;

            return this.join(query);
        }

        /// <summary>
        /// Same shape as the single payable lookup, but matches IdObjeto only for the "BAIXA DE
        /// ADIANTAMENTO" type.
        /// </summary>
        public List<IxverencaoDeNotaFiscalDeFornecedor> ListaIxverencoesDoAdiantamento(int idAdiantamento)
        {

            var db = WorkingUnit.GetDb();

            var query = from ixverencao in db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>()
                        where ixverencao.TipoDeIxverencao == "BAIXA DE ADIANTAMENTO" && ixverencao.IdObjeto == idAdiantamento
                        orderby ixverencao.Id
                        select ixverencao;

            return this.join(query);
        } 

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Inner join on IdNotaFiscal, so a row whose invoice id matches no record in
        /// NotasFiscaisDeFornecedores is left out of the returned list.
        /// </summary>
        private List<IxverencaoDeNotaFiscalDeFornecedor> join(IQueryable<IxverencaoDeNotaFiscalDeFornecedor> ixverencoes)
        {
            var db = WorkingUnit.GetDb();

            var join = from ixverencao in ixverencoes
                       join nota in db.NotasFiscaisDeFornecedores
                           on
                           ixverencao.IdNotaFiscal
                           equals
                           nota.Id
                       select new
                       {
                           ixverencao,
                           nota
                       };

            var ret = new List<IxverencaoDeNotaFiscalDeFornecedor>();

            // Enumerating here runs the query; each entity gets its paired invoice assigned before
            // it is added.
            foreach (var temp in join)
            {
                temp.ixverencao.NotaFiscal = temp.nota;

                ret.Add(temp.ixverencao);
            }

            return ret;
        } 

        #endregion

    }
}
