/*
 * Builds material requisitions and the withdrawal and return documents that follow from them. A
 * requisition either starts empty for one storage location, awaiting approval with origin direct,
 * or is assembled from service orders. In that case each order adds an order entry and its plots,
 * and its inputs merge into one item per stock item. From an existing requisition, CriaRetirada
 * proposes one outgoing movement per item and CriaDevolucao one incoming movement per item already
 * withdrawn. Every document is dated today and gets fresh empty lists instead of null ones.
 */
namespace Domain.bo {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class RequisicaoDeMaterialFactory {

        /// <summary>
        /// Null arguments are tolerated: a missing season or location leaves id 0 and an empty
        /// location name, to be filled in later.
        /// </summary>
        public RequisicaoDeMaterialBO CriaRequisicao(AnoAgricolaBO anoAgricola, LocalDeArmazenagemBO localDeArmazenagem) {
            return new RequisicaoDeMaterialBO() {
                DataDeEmissao = DateTime.Today,
                IdAnoAgricola = anoAgricola == null ? 0 : anoAgricola.Id,
                IdLocalDeArmazenagem = localDeArmazenagem == null ? 0 : localDeArmazenagem.Id,
                NomeDoLocalDeArmazenagem = localDeArmazenagem == null ? string.Empty : localDeArmazenagem.Nome,
                Situacao = "Aguardando aprovação",
                Itens = new List<RequisicaoDeMaterialBO.Item>(),
                Lavouras = new List<RequisicaoDeMaterialBO.Lavoura>(),
                Movimentos = new List<RequisicaoDeMaterialBO.Movimento>(),
                Ordens = new List<RequisicaoDeMaterialBO.Ordem>(),
                Origem = "Direta"
            };
        }

        public RequisicaoDeMaterialBO CriaRequisicao(IEnumerable<OrdemDeServicoBO> ordensDeServico, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida) {
            var requisicao = new RequisicaoDeMaterialBO();
            requisicao.DataDeEmissao = DateTime.Today;
            // First throws on an empty sequence, so at least one service order is required, and
            // the season comes from the first order only.
            requisicao.IdAnoAgricola = ordensDeServico.First().IdAnoAgricola;
            requisicao.Situacao = "Aguardando aprovação";
            requisicao.Origem = "Ordem de Serviço";
            requisicao.Itens = new List<RequisicaoDeMaterialBO.Item>();
            requisicao.Lavouras = new List<RequisicaoDeMaterialBO.Lavoura>();
            requisicao.Movimentos = new List<RequisicaoDeMaterialBO.Movimento>();
            requisicao.Ordens = new List<RequisicaoDeMaterialBO.Ordem>();

            var requisitantes = ordensDeServico.Select(o => o.NomeDoOperador).Distinct();
            // The requester name is set only when every order has the same operator; two distinct
            // operators, for example, leave it empty.
            requisicao.NomeRequisitante = requisitantes.Count() != 1 ? string.Empty : requisitantes.First();
            foreach (var ordemDeServico in ordensDeServico) {
                // The order and item links take the Id the new requisition holds at this point.
                var ordem = new RequisicaoDeMaterialFactory().CriaOrdem(requisicao.Id, ordemDeServico);
                requisicao.Ordens.Add(ordem);

                var lavouras = CriaLavouras(ordemDeServico);
                requisicao.Lavouras.AddRange(lavouras);
                foreach (var insumo in ordemDeServico.Insumos) {                    
                    // Inputs merge by stock item across all orders: if one order needs 10 of item
                    // 5 and another needs 4, the requisition ends with a single item 5 of 14,
                    // keeping the unit and account of the first occurrence.
                    var item = requisicao.Itens.FirstOrDefault(i => i.IdItemDeEstoque == insumo.IdItemDeEstoque);
                    if (item != null)
                        item.Quantidade += insumo.QuantidadeTotal;
                    else {
                        // The unit is found by comparing its abbreviation with the input's unit
                        // name; when none matches, CriaItem throws and the whole build fails.
                        var unidadeDeMedida = unidadesDeMedida.Where(u => u.Abreviatura == insumo.NomeDaUnidade).FirstOrDefault();
                        item = new RequisicaoDeMaterialFactory().CriaItem(requisicao.Id, insumo, unidadeDeMedida);
                        requisicao.Itens.Add(item);
                    }
                }
            }
            return requisicao;
        }

        /// <summary>
        /// The item starts with the input's total quantity and the general-use destination; the
        /// unit must be resolved beforehand, as a null one is rejected.
        /// </summary>
        public RequisicaoDeMaterialBO.Item CriaItem(int idRequisicao, OrdemDeServicoBO.Insumo insumo, UnidadeDeMedidaBO unidadeDeMedida) {
            if (unidadeDeMedida == null) {
                throw new Exception("Unidade de medida não encontrada!");
            }
            return new RequisicaoDeMaterialBO.Item() {
                IdItemDeEstoque = insumo.IdItemDeEstoque,
                IdRequisicaoDeMaterial = idRequisicao,
                IdUnidadeDeMedida = unidadeDeMedida.Id,
                AbreviaturaDaUnidadeDeMedida = insumo.NomeDaUnidade,
                NomeDoItemDeEstoque = insumo.NomeDoItem,
                Quantidade = insumo.QuantidadeTotal,
                Destino = "Uso geral",
                IdContaDebito = insumo.IdContaDebito,
                NomeDaContaDebito = insumo.NomeDaContaDebito
            };
        }

        /// <summary>
        /// Blank item for manual entry, preset only with the default destination.
        /// </summary>
        public RequisicaoDeMaterialBO.Item CriaItem() {
            return new RequisicaoDeMaterialBO.Item() {
                Destino = "Uso geral"
            };
        }

        public RequisicaoDeMaterialBO.Ordem CriaOrdem(int idRequisicao, OrdemDeServicoBO ordemDeServico) {
            return new RequisicaoDeMaterialBO.Ordem() {
                IdRequisicaoDeMaterial = idRequisicao,
                IdOrdemDeServico = ordemDeServico.Id,
                NomeDaCultura = ordemDeServico.NomeDaCultura,
                CodigoDoTalhao = ordemDeServico.CodigosDosTalhoes,
                Situacao = ordemDeServico.Situacao,
                AreaTotal = ordemDeServico.AreaTotal,
                DataDeEmissao = ordemDeServico.DataDeEmissao
            };
        }

        /// <summary>
        /// Creates one plot entry per plot of the order, tagged with the order id; plots repeated
        /// across orders are appended again, not merged.
        /// </summary>
        public List<RequisicaoDeMaterialBO.Lavoura> CriaLavouras(OrdemDeServicoBO ordemDeServico) {
            var lavouras = new List<RequisicaoDeMaterialBO.Lavoura>();
            foreach (var item in ordemDeServico.Lavouras) {
                var lavoura = new RequisicaoDeMaterialBO.Lavoura();
                lavoura.Area = item.Area;
                lavoura.CodigoDoTalhao = item.CodigoDoTalhao;
                lavoura.IdCentroDeCusto = item.IdCentroDeCusto;
                lavoura.IdOrdemDeServico = ordemDeServico.Id;
                lavouras.Add(lavoura);
            }
            return lavouras;
        }

        /// <summary>
        /// Proposes withdrawing each item's Saldo in full; an item whose Saldo is zero still yields
        /// a movement, which Valida then rejects for lacking quantity.
        /// </summary>
        public RetiradaDeMaterialBO CriaRetirada(RequisicaoDeMaterialBO requisicao, Domain.entity.Usuario usuario) {
            var BO = new RetiradaDeMaterialBO();

            BO.Data = DateTime.Today;
            BO.IdLocalDeArmazenagem = requisicao.IdLocalDeArmazenagem;
            BO.IdRequisicaoDeMaterial = requisicao.Id;
            BO.TimeStampDaRequisicao = requisicao.TimeStamp;

            BO.Movimentos = new List<RetiradaDeMaterialBO.Movimento>();
            foreach (var item in requisicao.Itens) {
                var movimentoBO = new RetiradaDeMaterialBO.Movimento();
                movimentoBO.DataEHora = DateTime.Today;
                movimentoBO.Natureza = "SAIDA";
                movimentoBO.IdItem = item.IdItemDeEstoque;
                movimentoBO.NomeDoItem = item.NomeDoItemDeEstoque;
                movimentoBO.NomeDoUsuario = usuario.Nome;
                movimentoBO.EnderecoDeEstoque = item.EnderecoDeEstoque;
                movimentoBO.NomeDaUnidade = item.AbreviaturaDaUnidadeDeMedida;
                movimentoBO.Quantidade = item.Saldo;
                // A requisition item without a debit account yields account 0 on the movement.
                movimentoBO.IdContaDebito = item.IdContaDebito.GetValueOrDefault();
                BO.Movimentos.Add(movimentoBO);
            }
            return BO;
        }

        public DevolucaoDeMaterialBO CriaDevolucao(RequisicaoDeMaterialBO requisicao, Domain.entity.Usuario usuario) {
            var BO = new DevolucaoDeMaterialBO();

            BO.Data = DateTime.Today;
            BO.IdLocalDeArmazenagem = requisicao.IdLocalDeArmazenagem;
            BO.IdRequisicaoDeMaterial = requisicao.Id;
            BO.TimeStampDaRequisicao = requisicao.TimeStamp;

            BO.Movimentos = new List<RetiradaDeMaterialBO.Movimento>();
            // Only items with something already withdrawn can be returned, each proposed at its
            // full withdrawn quantity; if none qualify the list is empty and Valida rejects it.
            var itens = requisicao.Itens.Where(i => i.QuantidadeRetirada > 0).ToList();
            foreach (var item in itens) {
                var movimentoBO = new RetiradaDeMaterialBO.Movimento();
                movimentoBO.DataEHora = DateTime.Today;
                // ENTRADA makes the movement report its operation as a return.
                movimentoBO.Natureza = "ENTRADA";
                movimentoBO.IdItem = item.IdItemDeEstoque;
                movimentoBO.NomeDoItem = item.NomeDoItemDeEstoque;
                movimentoBO.NomeDoUsuario = usuario.Nome;
                movimentoBO.EnderecoDeEstoque = item.EnderecoDeEstoque;
                movimentoBO.NomeDaUnidade = item.AbreviaturaDaUnidadeDeMedida;
                movimentoBO.Quantidade = item.QuantidadeRetirada;
                movimentoBO.IdContaDebito = item.IdContaDebito.GetValueOrDefault();
                BO.Movimentos.Add(movimentoBO);
            }
            return BO;
        }
    }
}
