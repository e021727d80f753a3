using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    /// <summary>
    /// Stock balances of one item per storage location and lot at a reference date.
    /// </summary>
    public class SaldosEmEstoquePorLocalBuilder : BuilderBase
    {
        /// <summary>
        /// One row per location and lot with a non-zero quantity or value, with the location name,
        /// the item's shelf address in the location (section and shelf) and the average cost.
        /// Ordered by location name and lot.
        /// </summary>
        public List<SaldoEmEstoquePorLocalDTO> ListaSaldos(IEnumerable<int> idsLocaisDeArmazenagem, int idItemDeEstoque, DateTime dataDeReferencia)
        {
            var idsLocais = idsLocaisDeArmazenagem.ToList();
            var saldos = new SaldoDeEstoqueRepository().ListaSaldos(idsLocais, idItemDeEstoque, dataDeReferencia);
            var locais = Db.GetTable<LocalDeArmazenagem>().Where(l => idsLocais.Contains(l.Id)).ToDictionary(l => l.Id, l => l.Nome);
            var enderecos = Db.GetTable<EnderecoDeEstoque>().Where(e => e.IdItem == idItemDeEstoque && idsLocais.Contains(e.IdLocal)).ToList()
                              .GroupBy(e => e.IdLocal).ToDictionary(g => g.Key, g => g.First());

            return saldos.Where(s => s.Quantidade != 0 || s.Valor != 0)
                         .Select(s => new SaldoEmEstoquePorLocalDTO
                         {
                             IdLocal = s.IdLocal,
                             NomeDoLocal = locais.ContainsKey(s.IdLocal) ? locais[s.IdLocal] : null,
                             NumeroDoLote = s.NumeroDoLote,
                             EnderecoDeEstoque = enderecos.ContainsKey(s.IdLocal) ? string.Format("{0} {1}", enderecos[s.IdLocal].Secao, enderecos[s.IdLocal].Prateleira).Trim() : null,
                             Quantidade = s.Quantidade,
                             Valor = s.Valor,
                             CustoMedio = s.Quantidade == 0 ? 0 : Math.Round(s.Valor / s.Quantidade, 4)
                         })
                         .OrderBy(s => s.NomeDoLocal)
                         .ThenBy(s => s.NumeroDoLote)
                         .ToList();
        }
    }
}
