/*
 * Loads, lists and saves purchase requisitions with their items. The listing and lookup methods
 * fetch the requisitions first, then fetch the items for all their ids in one call and join them
 * in memory by requisition id. Lista and Consulta also build TituloComImobilizado: the title
 * followed by one line for each distinct fixed-asset code and description among the requisition's
 * items. Salva saves the header before the items because each item needs the header's id.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dao;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.manager
{
    public class RequisicaoDeCompraManager
    {
        public List<RequisicaoDeCompra> Lista(FiltroDeRequisicoesDeComprasDTO filtro, int idEmpresa)
        {
            List<RequisicaoDeCompra> requisicoes = new RequisicaoDeCompraDAO().Lista(filtro, idEmpresa);
            List<int> ids = requisicoes.Select(requisicao => requisicao.Id).ToList();

            List<ItemDeRequisicaoDeCompra> itens = new ItemDeRequisicaoDeCompraDAO().Lista(ids);
            // Only items linked to a fixed-asset item contribute lines to the titles.
            itens = itens.Where(item => item.IdItemDeImobilizado.HasValue).ToList();

            foreach (RequisicaoDeCompra requisicao in requisicoes)
            {
                List<string> codigoEDescricaoDeimobilizados = itens.Where(item => item.IdRequisicaoDeCompra == requisicao.Id).Select(item => item.CodigoEDescricaoDeItemDeImobilizado).Distinct().ToList();

                requisicao.TituloComImobilizado = requisicao.Titulo;
                foreach (string codigoEDescricaoDeimobilizado in codigoEDescricaoDeimobilizados)
                {
                    // A newline is added only when text already exists, so an empty title starts
                    // directly with the first asset. A title "Peças" with assets A and B becomes
                    // "Peças\nA\nB".
                    if (!string.IsNullOrEmpty(requisicao.TituloComImobilizado)) requisicao.TituloComImobilizado += "\n";
                    requisicao.TituloComImobilizado += codigoEDescricaoDeimobilizado;
                }
            }

            return requisicoes;
        }

        public List<RequisicaoDeCompra> ListaRequisicoesEmAberto(int idEmpresa)
        {
            List<RequisicaoDeCompra> requisicoes = new RequisicaoDeCompraDAO().ListaRequisicoesEmAberto(idEmpresa);
            List<int> ids = requisicoes.Select(requisicao => requisicao.Id).ToList();

            List<ItemDeRequisicaoDeCompra> itens = new ItemDeRequisicaoDeCompraDAO().ListaItensEmAberto(ids);
            // Grouping by requisition id lets each requisition take its items without rescanning
            // the list. A requisition with no open items gets an empty list.
            var itensAgrupados = itens.ToLookup(item => item.IdRequisicaoDeCompra);

            foreach (RequisicaoDeCompra requisicao in requisicoes)
            {
                requisicao.Itens = new BindingList<ItemDeRequisicaoDeCompra>(itensAgrupados[requisicao.Id].ToList());
            }

            return requisicoes;
        }

        public RequisicaoDeCompra Salva(RequisicaoDeCompra requisicao)
        {
            // The header is saved first so that its id, which may be newly assigned, can be set on
            // every item before the items are saved.
            requisicao = GenericDAO<RequisicaoDeCompra>.Save(requisicao);
            foreach (ItemDeRequisicaoDeCompra item in requisicao.Itens)
            {
                item.IdRequisicaoDeCompra = requisicao.Id;
            }

            new ItemDeRequisicaoDeCompraDAO().Salva(requisicao.Itens);
            return requisicao;
        }

        public RequisicaoDeCompra Consulta(int idRequisicao)
        {
            RequisicaoDeCompra requisicao = new RequisicaoDeCompraDAO().Consulta(idRequisicao);
            if (requisicao == null) return null;

            // Unlike Lista, this keeps all items on the requisition. Only the title is limited to
            // the asset-linked ones.
            var todosOsItensDaRequisicao = new ItemDeRequisicaoDeCompraDAO().Lista(requisicao.Id);
            requisicao.Itens = new BindingList<ItemDeRequisicaoDeCompra>(todosOsItensDaRequisicao);

            var codigoEDescricaoDeimobilizados = requisicao.Itens.Where(item => item.IdItemDeImobilizado != null).Select(item => item.CodigoEDescricaoDeItemDeImobilizado).Distinct().ToList();
            requisicao.TituloComImobilizado = requisicao.Titulo;
            foreach (string codigoEDescricaoDeimobilizado in codigoEDescricaoDeimobilizados)
            {
                if (!string.IsNullOrEmpty(requisicao.TituloComImobilizado)) requisicao.TituloComImobilizado += "\n";
                requisicao.TituloComImobilizado += codigoEDescricaoDeimobilizado;
            }

            return requisicao;
        }
    }
}
