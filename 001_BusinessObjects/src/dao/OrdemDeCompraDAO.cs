/*
 * Reads purchase orders for several screens: by a list of ids, by one id, the latest order of a
 * company, orders with quantity still to receive (by supplier or by foreign currency) and orders
 * fed by a purchase requisition. Most readers build a query on the data context from
 * WorkingUnit.GetDb() and hand it to the private join method. join runs the query, fills the
 * company, crop, business unit and currency names, and attaches the supplier. An order has a
 * balance to receive once any of its View_SaldoDeOrdemDeCompra rows shows less received than
 * ordered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.view;
using BusinessObjects.dataContext;

namespace BusinessObjects.dao
{
    public class OrdemDeCompraDAO : GenericDAO<OrdemDeCompra>
    {
        /// <summary>
        /// Lista as OrdensDeCompra com os ids informados.
        /// </summary>
        public List<OrdemDeCompra> Lista(IEnumerable<int> idsOrdens)
        {
            var db = WorkingUnit.GetDb();

            // The query is only composed here and join runs it. Duplicate ids in idsOrdens still
            // return each order once, and an empty set gives an empty list.
            var query = (from ordem in db.OrdensDeCompra
                         where idsOrdens.Contains(ordem.Id)
                         orderby ordem.Id
                         select ordem);

            return join(query);
        }

        /// <summary>
        /// Lista todas as Ordens com saldo a receber em moeda estrangeira.
        /// </summary>
        /// <param name="idMoeda">Id de Moeda Estrangeira.</param>
        public List<OrdemDeCompra> ListaOrdensEmMoedaEstrangeiraComSaldoAReceber(int idMoeda)
        {
            var db = WorkingUnit.GetDb();

            var saldos = db.GetTable<View_SaldoDeOrdemDeCompra>();

            // An order is open when at least one of its view rows has QuantidadeRecebida below
            // QuantidadeOrdem. For example, an order with rows 10/10 and 5/8 is open.
            var ordensComSaldo = from saldo in saldos
                                 where saldo.QuantidadeRecebida < saldo.QuantidadeOrdem
                                 select saldo.IdOrdem;

            // Without Distinct, the join below would repeat an order once per open row: order 7
            // with two open rows yields 7 twice. AsQueryable keeps the variable's IQueryable type
            // so it can be reassigned.
            ordensComSaldo = ordensComSaldo.Distinct().AsQueryable();

            var result = from ordem in db.OrdensDeCompra
                         join ordemComSaldo in ordensComSaldo
                         on ordem.Id equals ordemComSaldo
                         where ordem.IdMoeda == idMoeda
                         select ordem;

            // Unlike the other readers, this one skips join. The display names and Fornecedor stay
            // unset, and the result is not sorted by Id.
            return result.ToList();
        }

        /// <summary>
        /// Consulta a ultima ordem da empresa.
        /// </summary>
        public OrdemDeCompra ConsultaUltimaOrdem(int idEmpresa)
        {
            var db = WorkingUnit.GetDb();

            var query = from ordem in db.OrdensDeCompra
                        where ordem.IdEmpresa == idEmpresa
                        orderby ordem.Id descending
                        select ordem;

            // The largest Id is taken as the latest order. If the company has no order, the result
            // is null.
            return query.Take(1).FirstOrDefault();
        }

        /// <summary>
        /// Null when no order has this id.
        /// </summary>
        public OrdemDeCompra Consulta(int idOrdem)
        {
            var db = WorkingUnit.GetDb();

            var query = from ordem in db.OrdensDeCompra
                        where ordem.Id == idOrdem
                        select ordem;

            // join already returns a list, so FirstOrDefault works in memory and gives null on an
            // empty result.
            return join(query).FirstOrDefault();
        }

        /// <summary>
        /// The supplier's orders with a quantity still to receive.
        /// </summary>
        public List<OrdemDeCompra> ListaOrdensComSaldoAReceber(int idFornecedor)
        {
            var db = WorkingUnit.GetDb();

            var ordensComSaldo = (from saldo in db.GetTable<View_SaldoDeOrdemDeCompra>()
                                  where saldo.QuantidadeRecebida < saldo.QuantidadeOrdem
                                  select saldo.IdOrdem).Distinct();

            // This uses the same open-balance rule as the foreign currency reader, limited here to
            // one supplier and sorted by Id before join fills the names.
            var query = from ordem in db.OrdensDeCompra
                        join ordemComSaldo in ordensComSaldo on ordem.Id equals ordemComSaldo
                        where ordem.IdFornecedor == idFornecedor
                        orderby ordem.Id
                        select ordem;

            return join(query);
        }

        /// <summary>
        /// Left joins fill the company, crop, business unit and currency names; the supplier comes
        /// from the supplier cache, so NomeDoFornecedor can be read.
        /// </summary>
        private List<OrdemDeCompra> join(IQueryable<OrdemDeCompra> ordens)
        {
            var db = WorkingUnit.GetDb();

            // Each into/DefaultIfEmpty pair is a left join, so an order with no matching company,
            // crop, unit or currency row is still returned. The int? casts match the keys to the
            // nullable IdCultura and IdUnidadeDeNegocio.
            var query = from ordem in ordens
                        join empresa in db.GetTable<Empresa>() on ordem.IdEmpresa equals empresa.Id into empresas
                        from empresa in empresas.DefaultIfEmpty()
                        join cultura in db.GetTable<Cultura>() on ordem.IdCultura equals (int?)cultura.Id into culturas
                        from cultura in culturas.DefaultIfEmpty()
                        join unidade in db.GetTable<UnidadeDeNegocio>() on ordem.IdUnidadeDeNegocio equals (int?)unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join moeda in db.GetTable<MoedaEntity>() on ordem.IdMoeda equals moeda.Id into moedas
                        from moeda in moedas.DefaultIfEmpty()
                        select new
                        {
                            ordem,
                            nomeDaEmpresa = empresa.Nome,
                            razaoSocialDaEmpresa = empresa.RazaoSocial,
                            cnpjCpfDaEmpresa = empresa.CnpjCpf,
                            nomeDaCultura = cultura.Nome,
                            nomeDaUnidade = unidade.Nome,
                            nomeDaMoeda = moeda.Nome,
                            simboloDaMoeda = moeda.Simbolo
                        };

            // The supplier lookup runs once per order inside the loop, not as part of the query.
            var fornecedores = new repository.ClienteFornecedorRepository();
            var lista = new List<OrdemDeCompra>();
            // Enumerating here executes the query. The entity objects it yields are filled in
            // place and returned.
            foreach (var row in query)
            {
                var ordem = row.ordem;
                ordem.Fornecedor = fornecedores.ConsultaClienteFornecedor(ordem.IdFornecedor);
                ordem.NomeDaEmpresa = row.nomeDaEmpresa;
                ordem.RazaoSocialDaEmpresa = row.razaoSocialDaEmpresa;
                ordem.CnpjCpfDaEmpresa = row.cnpjCpfDaEmpresa;
                ordem.NomeDaCultura = row.nomeDaCultura;
                ordem.NomeDaUnidadeDeNegocio = row.nomeDaUnidade;
                ordem.NomeDaMoeda = row.nomeDaMoeda;
                ordem.SimboloDaMoeda = row.simboloDaMoeda;
                lista.Add(ordem);
            }
            return lista;
        }

        /// <summary>
        /// The orders holding lines that came from the items of a purchase requisition.
        /// </summary>
        public List<OrdemDeCompra> ListaOrdensDaRequisicao(int idRequisicao)
        {
            var db = WorkingUnit.GetDb();

            // The inner join drops requisition items whose IdItemDeOrdem matches no order item,
            // which includes items not yet placed on an order. Distinct keeps one id when several
            // items share an order.
            var idsOrdens = (from itemDeRequisicao in db.GetTable<ItemDeRequisicaoDeCompra>()
                             join itemDeOrdem in db.GetTable<ItemDeOrdemDeCompra>() on itemDeRequisicao.IdItemDeOrdem equals (int?)itemDeOrdem.Id
                             where itemDeRequisicao.IdRequisicaoDeCompra == idRequisicao
                             select itemDeOrdem.IdOrdem).Distinct();

            var query = from ordem in db.OrdensDeCompra
                        where idsOrdens.Contains(ordem.Id)
                        orderby ordem.Id
                        select ordem;

            return join(query);
        }
    }
}
