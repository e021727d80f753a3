using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public partial class ItemDeRequisicaoDeCompraDAO
    {
        /// <summary>
        /// Left joins with the unit of measure, the fixed asset and the purchase order line. The
        /// joined rows are selected whole and read in memory, because the Lista overload also
        /// passes an in-memory list here.
        /// </summary>
        private List<ItemDeRequisicaoDeCompra> join(IQueryable<ItemDeRequisicaoDeCompra> itens)
        {
            var db = WorkingUnit.GetDb();

            var query = from item in itens
                        join unidade in db.GetTable<UnidadeDeMedida>() on item.IdUnidadeDeMedida equals unidade.Id into unidades
                        from unidade in unidades.DefaultIfEmpty()
                        join imobilizado in db.GetTable<ItemDeImobilizado>() on item.IdItemDeImobilizado equals (int?)imobilizado.Id into imobilizados
                        from imobilizado in imobilizados.DefaultIfEmpty()
                        join itemDeOrdem in db.GetTable<ItemDeOrdemDeCompra>() on item.IdItemDeOrdem equals (int?)itemDeOrdem.Id into itensDeOrdem
                        from itemDeOrdem in itensDeOrdem.DefaultIfEmpty()
                        select new { item, unidade, imobilizado, itemDeOrdem };

            var lista = new List<ItemDeRequisicaoDeCompra>();
            foreach (var row in query)
            {
                row.item.AbreviaturaDaUnidade = row.unidade == null ? null : row.unidade.Abreviatura;
                row.item.CodigoDeFrota = row.imobilizado == null ? null : row.imobilizado.CodigoDeFrota;
                row.item.DescricaoDeItemDeImobilizado = row.imobilizado == null ? null : row.imobilizado.Descricao;
                row.item.IdOrdemDeCompra = row.itemDeOrdem == null ? (int?)null : row.itemDeOrdem.IdOrdem;
                lista.Add(row.item);
            }
            return lista;
        }

        /// <summary>
        /// The balance of a requisition line is its quantity less what was already received on
        /// the purchase order line it was turned into; a line not yet ordered keeps its whole
        /// quantity.
        /// </summary>
        private void carregaSaldosDeItemDeRequisicao(List<ItemDeRequisicaoDeCompra> itens)
        {
            var db = WorkingUnit.GetDb();

            var idsItensDeOrdem = itens.Where(item => item.IdItemDeOrdem.HasValue).Select(item => item.IdItemDeOrdem.Value).Distinct().ToList();
            var recebidos = idsItensDeOrdem.Any()
                ? db.GetTable<EntregaDeCompra>()
                    .Where(entrega => idsItensDeOrdem.Contains(entrega.IdItemDeOrdemDeCompra))
                    .GroupBy(entrega => entrega.IdItemDeOrdemDeCompra)
                    .Select(grupo => new { IdItemDeOrdem = grupo.Key, Quantidade = grupo.Sum(entrega => entrega.Quantidade) })
                    .ToDictionary(r => r.IdItemDeOrdem, r => r.Quantidade)
                : new Dictionary<int, decimal>();

            foreach (var item in itens)
            {
                decimal recebido = 0;
                if (item.IdItemDeOrdem.HasValue && recebidos.ContainsKey(item.IdItemDeOrdem.Value))
                {
                    recebido = recebidos[item.IdItemDeOrdem.Value];
                }
                item.Saldo = item.Quantidade - recebido;
            }
        }
    }
}
