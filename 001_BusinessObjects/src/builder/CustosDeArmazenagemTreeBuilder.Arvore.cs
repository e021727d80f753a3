using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class CustosDeArmazenagemTreeBuilder
    {
        /// <summary>
        /// A root with one node per storage location that has calculated storage costs, each with
        /// one node per stock item costed there; both levels by name. Node ids are the location
        /// and item ids.
        /// </summary>
        public CustosDeArmazenagemTree CarregaArvore()
        {
            var pares = (from custo in Db.GetTable<CustoDeArmazenagemEntity>()
                         join local in Db.GetTable<LocalDeArmazenagem>() on custo.IdLocalDeArmazenagem equals local.Id
                         join item in Db.GetTable<ItemDeEstoque>() on custo.IdItemDeEstoque equals item.Id
                         select new { IdLocal = local.Id, NomeDoLocal = local.Nome, IdItem = item.Id, NomeDoItem = item.Nome })
                        .Distinct()
                        .ToList();

            var arvore = new CustosDeArmazenagemTree();
            arvore.RootNode = new CustosDeArmazenagemTree.Node(0, "Locais de armazenagem");
            foreach (var local in pares.GroupBy(p => new { p.IdLocal, p.NomeDoLocal }).OrderBy(g => g.Key.NomeDoLocal))
            {
                var nodeLocal = arvore.RootNode.Add(local.Key.IdLocal, local.Key.NomeDoLocal);
                foreach (var item in local.OrderBy(p => p.NomeDoItem))
                {
                    nodeLocal.Add(item.IdItem, item.NomeDoItem);
                }
            }
            return arvore;
        }
    }
}
