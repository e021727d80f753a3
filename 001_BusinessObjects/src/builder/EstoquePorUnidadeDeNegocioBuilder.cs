using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using RENRAVO.Infra.TypeExtension;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Stock value by business unit, ledger account (of the item's stock group) and item.
    /// </summary>
    public class EstoquePorUnidadeDeNegocioBuilder : BuilderBase
    {
        /// <summary>
        /// Current stock balances (all movements) of the locations of the chosen companies and
        /// business units, grouped by the location's unit, then by the stock group's ledger
        /// account, one item per stock item, location and lot with a non-zero value. The item id
        /// goes in IdItemDeImobilizado, the only item id the DTO has.
        /// </summary>
        public EstoquePorUnidadeDeNegocioDTO MontaRelatorio(IEnumerable<int> idsEmpresas, IEnumerable<int> idsUnidadesDeNegocio)
        {
            var empresas = idsEmpresas.ToList();
            var unidades = idsUnidadesDeNegocio.ToList();
            var saldos = (from movimento in Db.GetTable<MovimentoDeEstoque>()
                          join local in Db.GetTable<LocalDeArmazenagem>() on movimento.IdLocal equals local.Id
                          join item in Db.GetTable<ItemDeEstoque>() on movimento.IdItem equals item.Id
                          join grupo in Db.GetTable<GrupoDeEstoque>() on item.IdGrupo equals grupo.Id
                          where empresas.Contains(local.IdEmpresa)
                             && local.IdUnidadeDeNegocio != null
                             && unidades.Contains(local.IdUnidadeDeNegocio.Value)
                          group movimento by new { IdUnidadeDeNegocio = local.IdUnidadeDeNegocio.Value, grupo.IdContaContabil, movimento.IdItem, movimento.IdLocal, movimento.NumeroDoLote } into g
                          select new
                          {
                              g.Key.IdUnidadeDeNegocio,
                              g.Key.IdContaContabil,
                              g.Key.IdItem,
                              g.Key.IdLocal,
                              g.Key.NumeroDoLote,
                              Valor = g.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : -m.Valor)
                          }).ToList();

            var relatorio = new EstoquePorUnidadeDeNegocioDTO();
            relatorio.Grupos = new Dictionary<int, EstoquePorUnidadeDeNegocioDTO.Grupo>();
            foreach (var saldo in saldos.Where(s => s.Valor != 0))
            {
                if (!relatorio.Grupos.ContainsKey(saldo.IdUnidadeDeNegocio))
                {
                    relatorio.Grupos.Add(saldo.IdUnidadeDeNegocio, new EstoquePorUnidadeDeNegocioDTO.Grupo { IdUnidadeDeNegocio = saldo.IdUnidadeDeNegocio, Subgrupos = new Dictionary<int, EstoquePorUnidadeDeNegocioDTO.Subgrupo>() });
                }
                var grupo = relatorio.Grupos[saldo.IdUnidadeDeNegocio];
                if (!grupo.Subgrupos.ContainsKey(saldo.IdContaContabil))
                {
                    grupo.Subgrupos.Add(saldo.IdContaContabil, new EstoquePorUnidadeDeNegocioDTO.Subgrupo { IdContaContabil = saldo.IdContaContabil, Itens = new List<EstoquePorUnidadeDeNegocioDTO.Item>() });
                }
                grupo.Subgrupos[saldo.IdContaContabil].Itens.Add(new EstoquePorUnidadeDeNegocioDTO.Item
                {
                    IdItemDeImobilizado = saldo.IdItem,
                    IdLocalDeArmazenagem = saldo.IdLocal,
                    NumeroDoLote = saldo.NumeroDoLote,
                    Valor = saldo.Valor
                });
            }
            return relatorio;
        }
    }
}
