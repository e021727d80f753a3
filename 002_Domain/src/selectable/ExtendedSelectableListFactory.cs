/*
 * Builds an ExtendedSelectableList from a sequence of domain objects, with one Create overload per
 * source type. Every overload follows the same path. A fresh SelectableItemFactory turns each
 * element into an item through its matching Cria overload, and the items are appended in
 * enumeration order. Then, only when selectedIds is not null, ApplySelectedIds marks exactly the
 * items whose Id appears in it. A null selectedIds leaves each item's Selected value as Cria
 * produced it, while an empty one clears every selection.
 */
using System.Collections.Generic;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.selectable
{
    public class ExtendedSelectableListFactory
    {
        /// <summary>
        /// The Cria overload that runs is fixed at compile time by the static element type, here
        /// string.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<string> itens, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var item in itens)
            {
                list.Add(factory.Cria(item));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Example: items with ids 1, 2 and 3 and selectedIds [2, 9] end with only id 2 selected; 9
        /// matches no item and is ignored.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<ItemDeEstoqueBO> itensDeEstoque, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var itemDeEstoque in itensDeEstoque)
            {
                list.Add(factory.Cria(itemDeEstoque));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// A null locaisDeArmazenagem makes the foreach throw NullReferenceException. An empty
        /// sequence yields an empty list, and the selection step then has nothing to mark.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<LocalDeArmazenagemBO> locaisDeArmazenagem, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var localDeArmazenagem in locaisDeArmazenagem)
            {
                list.Add(factory.Cria(localDeArmazenagem));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Repeated ids in selectedIds do no harm, because each item is only tested for membership:
        /// [4, 4] marks the item with id 4 just as [4] does.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<EmpresaBO> empresas, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var empresa in empresas)
            {
                list.Add(factory.Cria(empresa));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// The sequence is enumerated once, here, so a deferred LINQ query passed in runs at
        /// creation time and later changes to its source do not reach the list.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<UnidadeDeNegocioBO> unidadesDeNegocio, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var unidadeDeNegocio in unidadesDeNegocio)
            {
                list.Add(factory.Cria(unidadeDeNegocio));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Cost-centre DTOs.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<CentroDeCustoDTO> centrosDeCustos, List<int> selectedIds)
        {
            // A new factory is made on each call, so no factory instance is shared between Create
            // calls or between the lists they return.
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var centroDeCusto in centrosDeCustos)
            {
                list.Add(factory.Cria(centroDeCusto));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Selection runs after the loop so that it covers every item. List.Contains scans
        /// selectedIds once per item, so 200 items with 50 ids cost up to 10,000 comparisons.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<OrcamentoProxy> orcamentos, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var orcamento in orcamentos)
            {
                list.Add(factory.Cria(orcamento));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Two users that Cria maps to the same Id are selected or cleared together, since matching
        /// is by Id alone.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<Usuario> usuarios, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var usuario in usuarios)
            {
                list.Add(factory.Cria(usuario));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// If selectedIds holds every id present, every item ends selected, and SelectedCaptions
        /// with an allCaption argument then returns that caption.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var unidadeDeMedida in unidadesDeMedida)
            {
                list.Add(factory.Cria(unidadeDeMedida));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// This overload and the ClienteFornecedorBO one below are chosen by the argument's
        /// compile-time element type, so a sequence typed only as a common base type matches
        /// neither.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<ClienteFornecedorProxy> fornecedores, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var fornecedor in fornecedores)
            {
                list.Add(factory.Cria(fornecedor));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Passing the SelectedIds() result of an earlier list carries that list's selection over
        /// to this one, for ids that both lists share.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<ClienteFornecedorBO> clientesFornecedores, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var clienteFornecedor in clientesFornecedores)
            {
                list.Add(factory.Cria(clienteFornecedor));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Each item goes through the single-item Add inherited from BindingList, which raises
        /// ListChanged per item; the list is new here, so nothing is subscribed yet.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<ModeloDeDocumento> modelos, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var modeloDeDocumento in modelos)
            {
                list.Add(factory.Cria(modeloDeDocumento));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// A later Sort on the result reorders the items but keeps their Selected flags, because
        /// reload re-adds the same item objects.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<GrupoDeEstoqueBO> grupos, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var grupoDeEstoque in grupos)
            {
                list.Add(factory.Cria(grupoDeEstoque));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Example: events with ids 10, 20 and 30 and selectedIds [30, 10] end with 10 and 30
        /// selected; SelectedIds() then reports [10, 30] in list order, not in the order given.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<EventoDeFolhaDePagamentoDTO> eventos, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var eventoDeFolhaDePagamento in eventos)
            {
                list.Add(factory.Cria(eventoDeFolhaDePagamento));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// selectedIds is only read and is not kept by the list, so the caller can change or reuse
        /// it afterwards without affecting the selection.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<PesagemProxy> pesagens, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var pesagem in pesagens)
            {
                list.Add(factory.Cria(pesagem));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// An exception thrown by Cria for one element stops the loop, and the partly filled list
        /// is never returned.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<ContaCorrenteBO> contasCorrentes, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var contaCorrente in contasCorrentes)
            {
                list.Add(factory.Cria(contaCorrente));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Example: with two years and selectedIds holding only the first id, a later
        /// ComuteSelection selects both, because one is still unselected.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<AnoAgricolaBO> anosAgricolas, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var anoAgricola in anosAgricolas)
            {
                list.Add(factory.Cria(anoAgricola));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// ApplySelectedCaptions called on the result rewrites every item's flag, so it replaces
        /// whatever selection selectedIds applied here.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<Cultura> culturas, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var cultura in culturas)
            {
                list.Add(factory.Cria(cultura));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// GetItem on the result finds an item by the Id that Cria assigned, and throws if two
        /// determinations share that Id.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<DeterminacaoDeUmidadeBO> determinacoes, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var determinacao in determinacoes)
            {
                list.Add(factory.Cria(determinacao));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Clone on the result gives a second list of new items with the same Id, Caption, Selected
        /// and Tag, so the two selections can then diverge.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<CategoriaDeClienteFornecedorBO> categorias, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var categoria in categorias)
            {
                list.Add(factory.Cria(categoria));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// SynchronizeWith can later copy selections into this list from another list; it matches
        /// by Id, and items whose Id is absent from the other list end unselected.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<TipoDeDocumento> tiposDeDocumentos, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var tipoDeDocumento in tiposDeDocumentos)
            {
                list.Add(factory.Cria(tipoDeDocumento));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }
        
        /// <summary>
        /// The farms keep their enumeration order; calling Sort("Caption") on the result twice
        /// sorts ascending and then descending.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<Fazenda> fazendas, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var fazenda in fazendas)
            {
                list.Add(factory.Cria(fazenda));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// SelectedCaptions(separator) on the result joins the captions of the selected options
        /// only, in list order.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<GenericoVO> opcoes, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var opcao in opcoes)
            {
                list.Add(factory.Cria(opcao));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }

        /// <summary>
        /// Example: two tables with selectedIds holding only the second table's id give a list
        /// whose SelectedItensCount() returns 1.
        /// </summary>
        public ExtendedSelectableList Create(IEnumerable<TabelaDeClassificacaoDeGraosDTO> tabelas, List<int> selectedIds)
        {
            var factory = new SelectableItemFactory();
            var list = new ExtendedSelectableList();

            foreach (var tabela in tabelas)
            {
                list.Add(factory.Cria(tabela));
            }

            if (selectedIds != null)
            {
                list.ApplySelectedIds(selectedIds);
            }

            return list;
        }
    }
}
