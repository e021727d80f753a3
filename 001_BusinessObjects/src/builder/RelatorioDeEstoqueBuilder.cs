/*
 * Builds a stock report for a reference date. Movements up to that date are summed per item,
 * restricted to the chosen storage locations and stock groups. When the filter asks for it, the
 * quantities still to be received from purchase orders are also summed per item. MontaRelatorio
 * passes both results, as dictionaries keyed by item id, to carregaRelatorio, which walks the full
 * item list and emits one detail row for each item that passes the balance filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Domain.dto;
using Domain.entity;
using Domain.bo;
using Domain.view;

using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public class RelatorioDeEstoqueBuilder : BuilderBase
    {
        /// <summary>
        /// Per-item aggregate shared by both queries; the purchase-order query sets only
        /// Quantidade, so Valor stays 0 there.
        /// </summary>
        public class Item
        {
            public int IdItemDeEstoque { get; set; }
            public decimal Quantidade { get; set; }
            public decimal Valor { get; set; }
        }

        public RelatorioDeEstoqueDTO MontaRelatorio(FiltroDoRelatorioDeEstoqueDTO filtro)
        {
            var estoques = recuperaEstoques(filtro);
            // An empty dictionary keeps the lookups in carregaRelatorio working when purchases are
            // not included.
            var comprasAReceber = filtro.IsIncluirComprasAReceber ? recuperaComprasAReceber(filtro) : new Dictionary<int, Item>();
            return carregaRelatorio(filtro, estoques, comprasAReceber);
        }

        private Dictionary<int, Item> recuperaEstoques(FiltroDoRelatorioDeEstoqueDTO filtro)
        {
            var movimentos = base.Db.GetTable<MovimentoDeEstoque>();
            var itens = base.Db.GetTable<ItemDeEstoque>();

            // Entries with Natureza "ENTRADA" add and every other nature subtracts, so an entry of
            // 10 and an exit of 4 give a quantity of 6.
            var query = from movimento in movimentos
                        join item in itens on movimento.IdItem equals item.Id
                        //Aqui pode ser compilacao do Visual que esta estranho, mas na procedure original tem esses casts aqui.
                        where movimento.DataReferencia <= (DateTime)filtro.DataReferencia &&
                                filtro.IdsLocaisDeArmazenagem.Contains((int)movimento.IdLocal) &&
                                filtro.IdsGruposDeEstoque.Contains((int)item.IdGrupo)
                        group movimento by movimento.IdItem into grupo
                        select new Item
                        {
                            IdItemDeEstoque = grupo.Key,
                            Quantidade = grupo.Sum(m => m.Natureza == "ENTRADA" ? m.Quantidade : -m.Quantidade),
                            Valor = grupo.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                        };

            // Grouping by IdItem makes the keys unique, so ToDictionary cannot hit a duplicate
            // key.
            return query.ToDictionary(e => e.IdItemDeEstoque);
        }

        private Dictionary<int, Item> recuperaComprasAReceber(FiltroDoRelatorioDeEstoqueDTO filtro)
        {
            // Purchase orders are filtered by the companies that own the selected storage
            // locations, not by the locations themselves.
            var tmp = Db.LocaisDeArmazenagem.Where(l => filtro.IdsLocaisDeArmazenagem.Contains(l.Id));
            var idsEmpresas = tmp.Select(l => l.IdEmpresa).Distinct().ToList();

            var itensDeOrdensDeCompra = base.Db.GetTable<ViewItemDeOrdemDeCompra>();

            // Only lines with a pending quantity count, scaled by Multiplo: ordered 10, received 4
            // and Multiplo 12 give 72.
            var query = from item in itensDeOrdensDeCompra
                        //Aqui pode ser compilacao do Visual que esta estranho, mas na procedure original tem esses casts aqui.
                        where idsEmpresas.Contains((int)item.IdEmpresa) &&
                                item.IdItemDeEstoque != null &&
                                ((decimal)item.QuantidadePedida - (decimal)item.QuantidadeRecebida) > 0
                        group item by item.IdItemDeEstoque.Value into grupo
                        select new Item
                        {
                            IdItemDeEstoque = grupo.Key,
                            Quantidade = grupo.Sum(i => ((decimal)i.QuantidadePedida - (decimal)i.QuantidadeRecebida) * (decimal)i.Multiplo)
                        };

            return query.ToDictionary(c => c.IdItemDeEstoque);
        }

        private RelatorioDeEstoqueDTO carregaRelatorio(FiltroDoRelatorioDeEstoqueDTO filtro, Dictionary<int, Item> estoques, Dictionary<int, Item> comprasAReceber)
        {
            var r = new RelatorioDeEstoqueDTO();
            List<ItemDeEstoqueBO> itens = new ItemDeEstoqueRepository().ListaItens();

            foreach (ItemDeEstoqueBO o in itens)
            {
                var detalhe = new RelatorioDeEstoqueDTO.Detail();
                // Items with no movements or no open orders get null here and are reported with
                // zeros.
                var e = estoques.ContainsKey(o.Id) ? estoques[o.Id] : null;
                var c = comprasAReceber.ContainsKey(o.Id) ? comprasAReceber[o.Id] : null;

                detalhe.IdItemDeEstoque = o.Id;
                detalhe.Quantidade = e == null ? 0 : e.Quantidade;
                detalhe.Valor = e == null ? 0 : e.Valor;
                if (filtro.IsIncluirComprasAReceber)
                {
                    // The pending quantity is rounded to 4 decimal places.
                    detalhe.QuantidadeAReceber = c == null ? 0 : Math.Round(comprasAReceber[o.Id].Quantidade, 4);
                }

                //Inclusão as vezes depende dos filtros
                if (!(detalhe.Quantidade == 0 && detalhe.Valor == 0 && detalhe.QuantidadeAReceber == 0 && (!o.Ativo || !filtro.IsListarItensSemSaldo)))
                {
                    // A row is reached here unless quantity, value and quantity to receive are all
                    // zero and the item is either inactive or IsListarItensSemSaldo is off.
                    // Average cost is value divided by quantity, so a value of 50 over a quantity
                    // of 4 gives 12.5, and a zero quantity yields 0 instead of dividing by zero.
                    detalhe.CustoMedio = detalhe.Quantidade == 0 ? 0 : Math.Round(detalhe.Valor / detalhe.Quantidade, 4);
                    r.Details.Add(detalhe);
                }
            }

            return r;
        }
    }
}
