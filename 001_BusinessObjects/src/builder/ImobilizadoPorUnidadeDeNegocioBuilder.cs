/*
 * Reports fixed-asset book values per business unit and ledger account. One query reads the
 * matching items with their book value; the loop then nests them into dictionaries keyed by unit,
 * then by account.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Fixed assets by business unit and ledger account.
    /// </summary>
    public class ImobilizadoPorUnidadeDeNegocioBuilder : BuilderBase
    {
        /// <summary>
        /// The active fixed-asset items of the chosen companies and business units, grouped by
        /// unit and by the item's ledger account, each with its book value: acquisition value less
        /// the depreciation accumulated in its movements.
        /// </summary>
        public ImobilizadoPorUnidadeDeNegocioDTO MontaRelatorio(IEnumerable<int> idsEmpresas, IEnumerable<int> idsUnidadesDeNegocio)
        {
            // The ids are copied to lists so Contains can be used in the query's filter.
            var empresas = idsEmpresas.ToList();
            var unidades = idsUnidadesDeNegocio.ToList();
            // Items with no business unit are dropped, even when their company is chosen.
            var itens = (from item in Db.GetTable<ItemDeImobilizado>()
                         where item.Ativo
                            && empresas.Contains(item.IdEmpresa)
                            && item.IdUnidadeDeNegocio != null
                            && unidades.Contains(item.IdUnidadeDeNegocio.Value)
                         orderby item.Codigo
                         select new
                         {
                             item.Id,
                             IdUnidadeDeNegocio = item.IdUnidadeDeNegocio.Value,
                             item.IdContaContabil,
                             Valor = item.ValorDeAquisicao - (Db.GetTable<MovimentoDeImobilizadoEntity>().Where(m => m.IdItem == item.Id).Sum(m => (decimal?)m.Valor) ?? 0)
                         }).ToList();

            var relatorio = new ImobilizadoPorUnidadeDeNegocioDTO();
            relatorio.Grupos = new Dictionary<int, ImobilizadoPorUnidadeDeNegocioDTO.Grupo>();
            // Unlike the stock report, items whose value is zero are kept.
            foreach (var item in itens)
            {
                // The first item of a unit creates its group, and the first of an account within
                // that unit creates its subgroup.
                if (!relatorio.Grupos.ContainsKey(item.IdUnidadeDeNegocio))
                {
                    relatorio.Grupos.Add(item.IdUnidadeDeNegocio, new ImobilizadoPorUnidadeDeNegocioDTO.Grupo { IdUnidadeDeNegocio = item.IdUnidadeDeNegocio, Subgrupos = new Dictionary<int, ImobilizadoPorUnidadeDeNegocioDTO.Subgrupo>() });
                }
                var grupo = relatorio.Grupos[item.IdUnidadeDeNegocio];
                if (!grupo.Subgrupos.ContainsKey(item.IdContaContabil))
                {
                    grupo.Subgrupos.Add(item.IdContaContabil, new ImobilizadoPorUnidadeDeNegocioDTO.Subgrupo { IdContaContabil = item.IdContaContabil, Itens = new List<ImobilizadoPorUnidadeDeNegocioDTO.Item>() });
                }
                // Items are appended in query order, so each subgroup's list stays sorted by
                // Codigo.
                grupo.Subgrupos[item.IdContaContabil].Itens.Add(new ImobilizadoPorUnidadeDeNegocioDTO.Item { IdItemDeImobilizado = item.Id, Valor = item.Valor });
            }
            return relatorio;
        }
    }
}
