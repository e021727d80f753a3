/*
 * Enriches purchase order lines with lookup data without a join per line. The lines are
 * materialised first and their distinct foreign keys are gathered. Each related table is then read
 * once into a dictionary keyed by id, and the loop fills every line from those dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.dao
{
    public partial class ItemDeOrdemDeCompraDAO
    {
        /// <summary>
        /// Runs the query (one caller passes orders already in memory) and fills each line's unit,
        /// fixed asset, order currency and order number, and the quantity received so far (sum of
        /// its deliveries).
        /// </summary>
        private List<ItemDeOrdemDeCompra> montaItens(IQueryable<ItemDeOrdemDeCompra> itens)
        {
            AppDataContext db = WorkingUnit.GetDb();
            var lista = itens.ToList();
            // An empty list returns at once, skipping the four lookup queries.
            if (!lista.Any())
            {
                return lista;
            }

            var idsItens = lista.Select(i => i.Id).Distinct().ToList();
            var idsUnidades = lista.Select(i => i.IdUnidadeDeMedida).Distinct().ToList();
            // Only lines tied to a fixed asset contribute ids; lines without one keep their asset
            // fields in the loop.
            var idsImobilizados = lista.Where(i => i.IdItemDeImobilizado.HasValue).Select(i => i.IdItemDeImobilizado.Value).Distinct().ToList();
            var idsOrdens = lista.Select(i => i.IdOrdem).Distinct().ToList();

            var unidades = db.GetTable<UnidadeDeMedida>().Where(u => idsUnidades.Contains(u.Id)).ToDictionary(u => u.Id);
            var imobilizados = db.GetTable<ItemDeImobilizado>().Where(i => idsImobilizados.Contains(i.Id)).ToDictionary(i => i.Id);
            // The currency is a left join, so an order without a currency still yields its order
            // number, with a null currency name.
            var ordens = (from ordem in db.GetTable<OrdemDeCompra>()
                          join moeda in db.GetTable<MoedaEntity>() on ordem.IdMoeda equals moeda.Id into moedas
                          from moeda in moedas.DefaultIfEmpty()
                          where idsOrdens.Contains(ordem.Id)
                          select new { ordem.Id, ordem.IdMoeda, ordem.NumeroDoPedido, nomeDaMoeda = moeda.Nome })
                         .ToDictionary(o => o.Id);
            // Deliveries are summed per line in the database. For example, deliveries of 40 and 60
            // on one line give 100.
            var recebidos = db.GetTable<EntregaDeCompra>()
                .Where(e => idsItens.Contains(e.IdItemDeOrdemDeCompra))
                .GroupBy(e => e.IdItemDeOrdemDeCompra)
                .Select(g => new { IdItem = g.Key, Quantidade = g.Sum(e => e.Quantidade) })
                .ToDictionary(r => r.IdItem, r => r.Quantidade);

            foreach (var item in lista)
            {
                // Each lookup is guarded, so a missing unit, asset or order leaves the line's
                // fields as they were instead of throwing.
                if (unidades.ContainsKey(item.IdUnidadeDeMedida))
                {
                    item.AbreviaturaDaUnidade = unidades[item.IdUnidadeDeMedida].Abreviatura;
                }
                if (item.IdItemDeImobilizado.HasValue && imobilizados.ContainsKey(item.IdItemDeImobilizado.Value))
                {
                    var imobilizado = imobilizados[item.IdItemDeImobilizado.Value];
                    item.CodigoDeFrota = imobilizado.CodigoDeFrota;
                    item.DescricaoDeItemDeImobilizado = imobilizado.Descricao;
                    item.UnidadeDeTrabalho = imobilizado.UnidadeDeTrabalho;
                }
                if (ordens.ContainsKey(item.IdOrdem))
                {
                    var ordem = ordens[item.IdOrdem];
                    item.IdMoeda = ordem.IdMoeda;
                    item.NomeDaMoeda = ordem.nomeDaMoeda;
                    item.NumeroDoPedido = ordem.NumeroDoPedido;
                }
                // A line with no deliveries is set to 0 received rather than keeping its previous
                // value.
                item.QuantidadeRecebida = recebidos.ContainsKey(item.Id) ? recebidos[item.Id] : 0;
            }
            return lista;
        }
    }
}
