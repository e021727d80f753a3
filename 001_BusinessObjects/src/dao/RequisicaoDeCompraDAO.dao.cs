/*
 * Reads, filters and deletes purchase requisitions through the LINQ to SQL context that
 * WorkingUnit.GetDb() returns. Each reading method builds an IQueryable over RequisicoesDeCompras,
 * sometimes narrowed by an inner join to ViewRequisicaoDeCompra, and passes it to the private join
 * helper. That helper runs the SQL and copies names, item counts and the extended status onto the
 * entities. The filtered Lista then applies, in memory, the attended-status rules that depend on
 * those copied values. A separate method maps purchase orders to the ids of the requisitions
 * linked through their items.
 */
namespace BusinessObjects.dao {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain.entity;
    using BusinessObjects.dataContext;
    using Domain.dto;
    using System.Data.Linq;
    using Domain.view;
    using RENRAVO.Infra.TypeExtension;

    public class RequisicaoDeCompraDAO : GenericDAO<RequisicaoDeCompra> {

        /// <summary>
        /// The inner join with the view drops requisitions that have no view row. Both date bounds
        /// are inclusive, and the view's SituacaoEstendida must be among the situations selected in
        /// the filter.
        /// </summary>
        public List<RequisicaoDeCompra> Lista(FiltroDeRequisicoesDeComprasDTO filtro, int idEmpresa) {
            var Db = WorkingUnit.GetDb();
            IQueryable<RequisicaoDeCompra> requisicoesDeCompraQueryable = Db.RequisicoesDeCompras;
            Table<ViewRequisicaoDeCompra> viewRequisicaoDeCompraTable = Db.GetTable<ViewRequisicaoDeCompra>();

            IQueryable<RequisicaoDeCompra> query = requisicoesDeCompraQueryable.Join(viewRequisicaoDeCompraTable,
                requisicao => requisicao.Id,
                viewRequisicao => viewRequisicao.IdRequisicao,
                (requisicao, viewRequisicao) => new { requisicao, viewRequisicao })
                .Where(h => h.requisicao.IdEmpresa == idEmpresa && h.requisicao.Data >= filtro.DataInicial && h.requisicao.Data <= filtro.DataFinal && 
                    filtro.SelectedSituacoes().Contains(h.viewRequisicao.SituacaoEstendida))
                .Select(h => h.requisicao);

            // The cost-centre filter applies only when at least one centre is selected, and it
            // then excludes requisitions with no centre.
            if (filtro.CentrosDeCustos.SelectedIds().Count > 0) {
                query = query.Where(requisicao => requisicao.IdCentroDeCusto != null && 
                    filtro.CentrosDeCustos.SelectedIds().Contains(requisicao.IdCentroDeCusto.Value));
            }

            // A value of zero or less means no classification filter.
            if (filtro.IdClassificacaoExtraContabil > 0) {
                query = query.Where(requisicao => requisicao.IdClassificacaoExtraContabil == filtro.IdClassificacaoExtraContabil);
            }

            // join already returns a List, so this OrderBy runs in memory rather than in SQL.
            List<RequisicaoDeCompra> requisicoesDeCompra = join(query).OrderBy(requisicao => requisicao.Id).ToList();
            
            // With both attended flags set, no post-filtering is needed.
            if (filtro.CompletamenteAtendidas && filtro.ParcialmenteAtendidas) {
                return requisicoesDeCompra;
            }

            List<RequisicaoDeCompra> requisicoesDeCompraFiltradasPelaSituacaoCompleta = new List<RequisicaoDeCompra>();
            foreach (RequisicaoDeCompra requisicaoDeCompra in requisicoesDeCompra) {
                // SituacaoEstendida here was copied by join, so a requisition without a view row
                // holds null and passes this check.
                if (!filtro.ParcialmenteAtendidas && requisicaoDeCompra.SituacaoEstendida == "Parcialmente atendida") {
                    continue;
                }

                // This check is only reached when ParcialmenteAtendidas is false. Setting only
                // CompletamenteAtendidas keeps only "Completamente atendida" rows, so a null
                // status is dropped. With both flags false, every row except partially attended
                // ones is kept.
                if (filtro.CompletamenteAtendidas && requisicaoDeCompra.SituacaoEstendida != "Completamente atendida") {
                    continue;
                }

                requisicoesDeCompraFiltradasPelaSituacaoCompleta.Add(requisicaoDeCompra);
            }

            return requisicoesDeCompraFiltradasPelaSituacaoCompleta;
        }

        /// <summary>
        /// Contains becomes a SQL IN over the given ids, and ids with no matching row are simply
        /// absent from the result.
        /// </summary>
        public List<RequisicaoDeCompra> Lista(List<int> idsRequisicoes) {
            var Db = WorkingUnit.GetDb();
            IQueryable<RequisicaoDeCompra> requisicoesDeCompraQueryable = Db.RequisicoesDeCompras;
            IQueryable<RequisicaoDeCompra> query = requisicoesDeCompraQueryable.Where(requisicao => idsRequisicoes.Contains(requisicao.Id));
            return join(query).OrderBy(requisicao => requisicao.Id).ToList();
        }

        /// <summary>
        /// This tests the stored Situacao, not the view's extended one, and also requires at least
        /// one open item in the view. The result is not ordered.
        /// </summary>
        public List<RequisicaoDeCompra> ListaRequisicoesEmAberto(int idEmpresa) {
            var Db = WorkingUnit.GetDb();
            IQueryable<RequisicaoDeCompra> requisicoesDeCompraQueryable = Db.RequisicoesDeCompras;
            Table<ViewRequisicaoDeCompra> viewRequisicaoDeCompraTable = Db.GetTable<ViewRequisicaoDeCompra>();

            IQueryable<RequisicaoDeCompra> query = requisicoesDeCompraQueryable.Join(viewRequisicaoDeCompraTable,
                    requisicao => requisicao.Id,
                    viewRequisicao => viewRequisicao.IdRequisicao,
                    (requisicao, viewRequisicao) => new { requisicao, viewRequisicao })
                .Where(h => h.requisicao.IdEmpresa == idEmpresa && (h.requisicao.Situacao == "Aprovada" || 
                            h.requisicao.Situacao == "Parcialmente atendida") && h.viewRequisicao.NumeroDeItensEmAberto > 0)
                .Select(h => h.requisicao);
            return join(query);
        }

        /// <summary>
        /// Returns null when no requisition has this id.
        /// </summary>
        public RequisicaoDeCompra Consulta(int idRequisicao) {
            var Db = WorkingUnit.GetDb();
            IQueryable<RequisicaoDeCompra> requisicoesDeCompraQueryable = Db.RequisicoesDeCompras;
            IQueryable<RequisicaoDeCompra> query = requisicoesDeCompraQueryable.Where(requisicao => requisicao.Id == idRequisicao);
            return join(query).FirstOrDefault();
        }

        /// <summary>
        /// DeleteOnSubmit needs the entity to belong to this context, so a detached instance is
        /// attached first. SubmitChanges writes the delete at once.
        /// </summary>
        public void Exclui(RequisicaoDeCompra requisicao) {
            var Db = WorkingUnit.GetDb();

            if (!IsAttached(requisicao)) {
                Db.GetTable<RequisicaoDeCompra>().Attach(requisicao);
            }

            Db.GetTable<RequisicaoDeCompra>().DeleteOnSubmit(requisicao);
            Db.SubmitChanges();
        }

        /// <summary>
        /// The lookup is built from every linked item pair in the database, not only from the
        /// requested orders. Orders with no linked requisition get no entry. A repeated id in
        /// idsOrdensDeCompra makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<int, string> ListaNumerosDasRequisicoesVinculadas(List<int> idsOrdensDeCompra, string delimitador) {
            var Db = WorkingUnit.GetDb();
            Table<ItemDeRequisicaoDeCompra> entityTableItensDeRequisicao = Db.GetTable<ItemDeRequisicaoDeCompra>();
            Table<ItemDeOrdemDeCompra> entityTableItensDeOrdem = Db.GetTable<ItemDeOrdemDeCompra>();

            var pares = entityTableItensDeRequisicao.Join(entityTableItensDeOrdem,
                itemDeRequisicao => itemDeRequisicao.IdItemDeOrdem,
                itemDeOrdem => (int?)itemDeOrdem.Id,
                (itemDeRequisicao, itemDeOrdem) => new { itemDeRequisicao, itemDeOrdem })
                .Where(h => h.itemDeRequisicao.IdItemDeOrdem != null)
                .Select(h => new { h.itemDeOrdem.IdOrdem, h.itemDeRequisicao.IdRequisicaoDeCompra });

            // ToLookup runs the query and groups the pairs by order id on the client.
            var lookup = pares.ToLookup(i => i.IdOrdem);

            Dictionary<int, string> numerosPorOrdemDeCompra = new Dictionary<int, string>();
            foreach (int idOrdemDeCompra in idsOrdensDeCompra) {
                if (lookup.Contains(idOrdemDeCompra)) {
                    // The values listed are requisition ids, deduplicated per order. For example,
                    // order 7 with items from requisitions 3, 3 and 5 yields ["3", "5"] before it
                    // is joined with the delimiter.
                    List<string> numeros = lookup[idOrdemDeCompra].Select(r => r.IdRequisicaoDeCompra.ToString()).Distinct().ToList();
                    string numerosDasRequisicoes = numeros.FromList(delimitador);
                    numerosPorOrdemDeCompra.Add(idOrdemDeCompra, numerosDasRequisicoes);
                }
            }

            return numerosPorOrdemDeCompra;
        }

        /// <summary>
        /// Left joins fill the user, cost centre and company names, and the item counts and extended status from ViewRequisicaoDeCompra.
        /// </summary>
        private List<RequisicaoDeCompra> join(IQueryable<RequisicaoDeCompra> requisicoes) {
            var Db = WorkingUnit.GetDb();
            // Each join ... into / DefaultIfEmpty pair is a left join, so a missing user, centre,
            // company or view row yields nulls rather than dropping the requisition.
            var query = from requisicao in requisicoes
                        join usuario in Db.GetTable<Usuario>() on requisicao.IdUsuario equals usuario.Id into usuarios
                        from usuario in usuarios.DefaultIfEmpty()
                        join centro in Db.GetTable<CentroDeCusto>() on requisicao.IdCentroDeCusto equals (int?)centro.Id into centros
                        from centro in centros.DefaultIfEmpty()
                        join empresa in Db.GetTable<Empresa>() on requisicao.IdEmpresa equals empresa.Id into empresas
                        from empresa in empresas.DefaultIfEmpty()
                        join view in Db.GetTable<ViewRequisicaoDeCompra>() on requisicao.Id equals view.IdRequisicao into views
                        from view in views.DefaultIfEmpty()
                        select new {
                            // The names stay null when the related row is missing. The counts are
                            // cast to int? so that a missing view row can come back as null.
                            requisicao,
                            nomeDoUsuario = usuario.Nome,
                            nomeDoCentroDeCusto = centro.Nome,
                            nomeDaEmpresa = empresa.Nome,
                            numeroDeItens = (int?)view.NumeroDeItens,
                            numeroDeItensEmAberto = (int?)view.NumeroDeItensEmAberto,
                            situacaoEstendida = view.SituacaoEstendida
                        };
            var lista = new List<RequisicaoDeCompra>();
            // Enumerating here executes the SQL. The returned entities are the same instances the
            // query produced, filled in place.
            foreach (var row in query) {
                var requisicao = row.requisicao;
                requisicao.NomeDoUsuario = row.nomeDoUsuario;
                requisicao.NomeDoCentroDeCusto = row.nomeDoCentroDeCusto;
                requisicao.NomeDaEmpresa = row.nomeDaEmpresa;
                // A requisition without a view row gets zero items and zero open items.
                requisicao.NumeroDeItens = row.numeroDeItens ?? 0;
                requisicao.NumeroDeItensEmAberto = row.numeroDeItensEmAberto ?? 0;
                requisicao.SituacaoEstendida = row.situacaoEstendida;
                lista.Add(requisicao);
            }
            return lista;
        }
    }
}
