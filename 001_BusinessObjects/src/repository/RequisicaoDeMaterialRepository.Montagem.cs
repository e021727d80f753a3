/*
 * Assembles material requisitions from already filtered queries passed in by callers. Headers come
 * with location, cost-centre and approver names. Requested items come with what was withdrawn of
 * them, and stock movements with their weighing. Linked service orders come with the fields and
 * crops of their plantings. For list rows, the headers are materialized first and their ids drive
 * follow-up queries to a pending-quantity view and to the service-order links. The results are
 * grouped in memory by requisition through lookups and merged row by row. montaOrdens follows the
 * same pattern: it loads the orders, then fetches their plantings in one query keyed by the order
 * ids.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.proxy;
using Domain.view;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.repository
{
    public partial class RequisicaoDeMaterialRepository
    {
        /// <summary>
        /// Requisition headers with the names of location, cost centre and approver, by date.
        /// </summary>
        private List<RequisicaoDeMaterialBO> montaRequisicoes(IQueryable<RequisicaoDeMaterial> requisicoes)
        {
            // All three joins are left joins, so a requisition keeps its row when location, cost
            // centre or approver is missing. The int? casts let the nullable keys be compared with
            // the tables' int ids.
            var query = from requisicao in requisicoes
                        join local in Db.LocaisDeArmazenagem on requisicao.IdLocalDeArmazenagem equals local.Id into locais
                        from local in locais.DefaultIfEmpty()
                        join centro in Db.GetTable<CentroDeCusto>() on requisicao.IdCentroDeCusto equals (int?)centro.Id into centros
                        from centro in centros.DefaultIfEmpty()
                        join aprovador in Db.GetTable<Usuario>() on requisicao.IdAprovador equals (int?)aprovador.Id into aprovadores
                        from aprovador in aprovadores.DefaultIfEmpty()
                        orderby requisicao.DataDeEmissao, requisicao.Id
                        select new RequisicaoDeMaterialBO
                        {
                            // The business unit is taken from the cost centre, not stored on the
                            // requisition, so it is null when there is no cost centre.
                            Id = requisicao.Id,
                            TimeStamp = requisicao.TimeStamp,
                            IdLocalDeArmazenagem = requisicao.IdLocalDeArmazenagem,
                            IdCentroDeCusto = requisicao.IdCentroDeCusto,
                            IdUnidadeDeNegocio = centro == null ? null : centro.IdUnidade,
                            NomeRequisitante = requisicao.NomeRequisitante,
                            IdAprovador = requisicao.IdAprovador,
                            IdAnoAgricola = requisicao.IdAnoAgricola,
                            DataDeEmissao = requisicao.DataDeEmissao,
                            Situacao = requisicao.Situacao,
                            Observacao = requisicao.Observacao,
                            Origem = requisicao.Origem,
                            NomeDoAprovador = aprovador == null ? null : aprovador.Nome,
                            NomeDoLocalDeArmazenagem = local == null ? null : local.Nome,
                            NomeDoCentroDeCusto = centro == null ? null : centro.Nome
                        };

            return query.ToList();
        }

        /// <summary>
        /// List rows: the header, whether anything is still to be withdrawn, and the orders, fields
        /// and crops of the requisitions made for service orders.
        /// </summary>
        private List<RequisicaoDeMaterialProxy> montaRequisicoesProxy(IQueryable<RequisicaoDeMaterial> requisicoes)
        {
            // The headers are read first so that their ids can drive the follow-up queries below.
            // With no requisitions, those queries find nothing and the result is empty.
            var lista = montaRequisicoes(requisicoes);
            var ids = lista.Select(r => r.Id).ToList();

            // A lookup gives an empty sequence for a missing key, so a requisition absent from the
            // view reads "Não" instead of failing. Several view rows per requisition are fine,
            // because Any checks each of them.
            var saldos = Db.GetTable<ViewQuantidadeARetirarPorRequisicao>().Where(v => ids.Contains(v.IdRequisicao))
                .ToLookup(v => v.IdRequisicao, v => v.QuantidadeARetirar);

            // This is left as a query so that montaOrdens can compose it with its own joins.
            var ordensDaRequisicao = Db.GetTable<OrdemDeServicoDeRequisicaoDeMaterial>().Where(o => ids.Contains(o.IdRequisicaoDeMaterial));
            // Grouped by requisition so that each row below reads only its own orders. montaOrdens
            // has already filled each order's field and crop texts.
            var ordens = montaOrdens(ordensDaRequisicao).ToLookup(o => o.IdRequisicaoDeMaterial);

            // Distinct drops repeats before joining, so two links to the same order list its
            // number once. Field and crop texts already arrive comma-joined per order from
            // montaOrdens, so repeats are removed only as whole texts: "A1, B2" and "A1" are both
            // kept.
            return lista.Select(r => new RequisicaoDeMaterialProxy
            {
                Id = r.Id,
                DataDeEmissao = r.DataDeEmissao,
                Situacao = r.Situacao,
                NomeDoLocalDeArmazenagem = r.NomeDoLocalDeArmazenagem,
                PossuiSaldoARetirar = saldos[r.Id].Any(q => q > 0) ? "Sim" : "Não",
                NomeRequisitante = r.NomeRequisitante,
                NomeDoAprovador = r.NomeDoAprovador,
                NumerosDasOrdens = MyString.FromList(ordens[r.Id].Select(o => o.IdOrdemDeServico.ToString()).Distinct().ToList(), ", "),
                NomeDosTalhoes = MyString.FromList(ordens[r.Id].Where(o => o.CodigoDoTalhao != null).Select(o => o.CodigoDoTalhao).Distinct().ToList(), ", "),
                NomeDasCulturas = MyString.FromList(ordens[r.Id].Where(o => o.NomeDaCultura != null).Select(o => o.NomeDaCultura).Distinct().ToList(), ", ")
            }).ToList();
        }

        /// <summary>
        /// Requested items with their item, unit, destination asset, debit account and what has
        /// been withdrawn of them (quantity and value, from view_itemDeRequisicaoDeMaterial).
        /// </summary>
        private List<RequisicaoDeMaterialBO.Item> montaItens(IQueryable<ItemDeRequisicaoDeMaterial> itens)
        {
            // The stock item is an inner join, so a requested item whose stock item row is missing
            // is not returned. Unit, asset, debit account and the withdrawal view are left joins,
            // so those values may be null or zero.
            var query = from item in itens
                        join itemDeEstoque in Db.GetTable<ItemDeEstoque>() on item.IdItemDeEstoque equals itemDeEstoque.Id
                        join unidade in Db.GetTable<UnidadeDeMedida>() on item.IdUnidadeDeMedida equals unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join imobilizado in Db.ItensDeImobilizado on item.IdItemDeImobilizado equals (int?)imobilizado.Id into imobilizados
                        from imobilizado in imobilizados.DefaultIfEmpty()
                        join conta in Db.GetTable<ContaContabil>() on item.IdContaDebito equals (int?)conta.Id into contas
                        from conta in contas.DefaultIfEmpty()
                        join retirado in Db.GetTable<ItemDeRequisicaoDeMaterialView>() on item.Id equals retirado.IdItemDeRequisicao into retirados
                        from retirado in retirados.DefaultIfEmpty()
                        select new RequisicaoDeMaterialBO.Item
                        {
                            // Without a withdrawal row, quantity, value and cost are all 0. Custo
                            // is the average unit cost, ValorRetiradas divided by
                            // QuantidadeRetirada, guarded against a zero quantity; for example, 30
                            // withdrawn for a value of 450 gives a cost of 15.
                            Id = item.Id,
                            TimeStamp = item.TimeStamp,
                            IdRequisicaoDeMaterial = item.IdRequisicaoDeMaterial,
                            IdItemDeEstoque = item.IdItemDeEstoque,
                            IdUnidadeDeMedida = item.IdUnidadeDeMedida,
                            Quantidade = item.Quantidade,
                            Destino = item.Destino,
                            IdItemDeImobilizado = item.IdItemDeImobilizado,
                            LeituraHorimetro = item.LeituraHorimetro,
                            Especialidade = item.Especialidade,
                            IdContaDebito = item.IdContaDebito,
                            QuantidadeRetirada = retirado == null ? 0 : retirado.QuantidadeRetirada,
                            ValorTotal = retirado == null ? 0 : retirado.ValorRetiradas,
                            Custo = retirado == null || retirado.QuantidadeRetirada == 0 ? 0 : retirado.ValorRetiradas / retirado.QuantidadeRetirada,
                            NomeDoItemDeEstoque = itemDeEstoque.Nome,
                            Referencia = itemDeEstoque.ReferenciaAlternativa,
                            AbreviaturaDaUnidadeDeMedida = unidade == null ? null : unidade.Abreviatura,
                            CodigoDeFrota = imobilizado == null ? null : imobilizado.CodigoDeFrota,
                            DescricaoDeItemDeImobilizado = imobilizado == null ? null : imobilizado.Descricao,
                            UnidadeDeTrabalho = imobilizado == null ? null : imobilizado.UnidadeDeTrabalho,
                            NomeDaContaDebito = conta == null ? null : conta.Nome
                        };

            return query.ToList();
        }

        /// <summary>
        /// The stock movements of the requisition with item, unit, user and weighing, by date.
        /// </summary>
        private List<RequisicaoDeMaterialBO.Movimento> montaMovimentos(IQueryable<MovimentoDeEstoque> movimentos)
        {
            // The item join is inner; unit, user and weighing are left joins. Ordering by
            // reference date, then recorded time, then id puts movements of the same moment in id
            // order.
            var query = from movimento in movimentos
                        join item in Db.GetTable<ItemDeEstoque>() on movimento.IdItem equals item.Id
                        join unidade in Db.GetTable<UnidadeDeMedida>() on movimento.IdUnidadeDeMedida equals unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join usuario in Db.GetTable<Usuario>() on movimento.IdUsuario equals usuario.Id into usuarios
                        from usuario in usuarios.DefaultIfEmpty()
                        join pesagem in Db.GetTable<PesagemEntity>() on movimento.IdPesagem equals (int?)pesagem.Id into pesagens
                        from pesagem in pesagens.DefaultIfEmpty()
                        orderby movimento.DataReferencia, movimento.DataEHora, movimento.Id
                        select new RequisicaoDeMaterialBO.Movimento
                        {
                            // PesoLiquido is cast to decimal? so that both branches share one
                            // nullable type. It is null when there is no weighing and also when
                            // the weighing has no net weight yet.
                            IdMovimento = movimento.Id,
                            IdItem = movimento.IdItem,
                            IdUsuario = movimento.IdUsuario,
                            DataReferencia = movimento.DataReferencia,
                            DataEHora = movimento.DataEHora,
                            NomeDoItem = item.Nome,
                            NomeDaUnidade = unidade == null ? null : unidade.Abreviatura,
                            NomeDoUsuario = usuario == null ? null : usuario.Nome,
                            Natureza = movimento.Natureza,
                            Quantidade = movimento.Quantidade,
                            Valor = movimento.Valor,
                            CustoMedio = movimento.CustoMedio,
                            NumeroDoTicketDePesagem = pesagem == null ? (int?)null : pesagem.NumeroDoTicket,
                            PesoLiquido = pesagem == null ? null : (decimal?)pesagem.PesoLiquido
                        };

            return query.ToList();
        }

        /// <summary>
        /// The service orders of the requisitions, with their dates, state, area and the fields
        /// and crops of their plantings.
        /// </summary>
        private List<RequisicaoDeMaterialBO.Ordem> montaOrdens(IQueryable<OrdemDeServicoDeRequisicaoDeMaterial> ordensDaRequisicao)
        {
            // The first query reads each link row with its service order's header data, in link id
            // order. The inner join drops links whose order row is missing.
            var ordens = (from vinculo in ordensDaRequisicao
                          join ordem in Db.GetTable<OrdemDeServico>() on vinculo.IdOrdemDeServico equals ordem.Id
                          orderby vinculo.Id
                          select new RequisicaoDeMaterialBO.Ordem
                          {
                              // Id is the id of the link row, not of the order; the order number
                              // is IdOrdemDeServico.
                              Id = vinculo.Id,
                              TimeStamp = vinculo.TimeStamp,
                              IdRequisicaoDeMaterial = vinculo.IdRequisicaoDeMaterial,
                              IdOrdemDeServico = vinculo.IdOrdemDeServico,
                              DataDeEmissao = ordem.DataDeEmissao,
                              DataDeExecucaoInicial = ordem.DataExecucaoInicial,
                              DataDeExecucaoFinal = ordem.DataExecucaoFinal,
                              Situacao = ordem.Situacao,
                              NumeroDeLavouras = ordem.QuantidadeDeLavouras,
                              AreaTotal = ordem.AreaTotal
                          }).ToList();

            // The distinct order ids feed a single second query, so an order linked to several
            // requisitions has its plantings read once.
            var idsOrdens = ordens.Select(o => o.IdOrdemDeServico).Distinct().ToList();
            // All joins are inner, so a planting without a field or crop adds nothing to its
            // order's texts. The lookup is keyed by order id and gives an empty group for an order
            // with no plantings.
            var lavouras = (from lavouraDaOrdem in Db.GetTable<LavouraDeOrdemDeServico>()
                            join lavoura in Db.GetTable<Lavoura>() on lavouraDaOrdem.IdLavoura equals lavoura.Id
                            join talhao in Db.GetTable<Talhao>() on lavoura.IdTalhao equals talhao.Id
                            join cultura in Db.GetTable<Cultura>() on lavoura.IdCultura equals cultura.Id
                            where idsOrdens.Contains(lavouraDaOrdem.IdOrdemDeServico)
                            select new { lavouraDaOrdem.IdOrdemDeServico, talhao.Codigo, cultura.Nome }).ToLookup(l => l.IdOrdemDeServico);

            // These are the objects of the materialized list, so setting their properties here
            // changes what is returned.
            foreach (var ordem in ordens)
            {
                // Distinct removes a repeated field code when two plantings share a field: T1, T1
                // and T2 pass only T1 and T2.
                ordem.CodigoDoTalhao = MyString.FromList(lavouras[ordem.IdOrdemDeServico].Select(l => l.Codigo).Distinct().ToList(), ", ");
                // Crops are deduplicated on their own, apart from the fields, so the nth crop in
                // the text need not belong to the nth field.
                ordem.NomeDaCultura = MyString.FromList(lavouras[ordem.IdOrdemDeServico].Select(l => l.Nome).Distinct().ToList(), ", ");
            }

            return ordens;
        }

        /// <summary>
        /// The plantings of the service orders of the requisition, with the area of each in the
        /// order, its cost centre and the business unit of its farm.
        /// </summary>
        private List<RequisicaoDeMaterialBO.Lavoura> montaLavouras(IQueryable<OrdemDeServicoDeRequisicaoDeMaterial> ordensDaRequisicao)
        {
            // All joins are inner, so a planting missing its planting, field or farm row is left
            // out. A service order linked to the requisition twice lists its plantings twice, once
            // per link.
            var query = from vinculo in ordensDaRequisicao
                        join lavouraDaOrdem in Db.GetTable<LavouraDeOrdemDeServico>() on vinculo.IdOrdemDeServico equals lavouraDaOrdem.IdOrdemDeServico
                        join lavoura in Db.GetTable<Lavoura>() on lavouraDaOrdem.IdLavoura equals lavoura.Id
                        join talhao in Db.GetTable<Talhao>() on lavoura.IdTalhao equals talhao.Id
                        join fazenda in Db.Fazendas on lavoura.IdFazenda equals fazenda.Id
                        orderby lavouraDaOrdem.IdOrdemDeServico, lavouraDaOrdem.Sequencia
                        select new RequisicaoDeMaterialBO.Lavoura
                        {
                            // Area and cost centre come from the order's planting row, not from
                            // the planting itself, so the same planting can carry different areas
                            // in different orders. The business unit comes from the farm.
                            IdOrdemDeServico = lavouraDaOrdem.IdOrdemDeServico,
                            CodigoDoTalhao = talhao.Codigo,
                            Area = lavouraDaOrdem.Area,
                            IdCentroDeCusto = lavouraDaOrdem.IdCentroDeCusto,
                            IdUnidadeDeNegocio = fazenda.IdUnidadeDeNegocio
                        };

            return query.ToList();
        }
    }
}
