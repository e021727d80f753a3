/*
 * Builds stock balance histories per location, item and lot from stock movements. The query keeps
 * movements whose location and item are among the given ids, groups them by location, item, lot
 * and reference date, and sums entries as positive and other natures as negative. Each grouped row
 * goes under a ChaveLocalItem key; location and item names are looked up when a key first appears,
 * then the row's dated balance is added. Calcula runs on each history once all rows are in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using Domain.entity;
using Domain.bo;
using System.Linq.Expressions;
using Domain.interfaces;

namespace BusinessObjects.repository
{
    public partial class SaldoDeEstoqueRepository : RepositoryBase, ISaldoDeEstoqueRepository
    {
        /// <summary>
        /// Sums are per day. For example, an ENTRADA of 10 and a SAIDA of 3 on one date for one lot
        /// give quantity 7 for that date. The dictionary uses the key's own EqualityComparer.
        /// </summary>
        public Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, HistoricoDeSaldosDeEstoque> ListaHistoricos(IEnumerable<int> idsLocais, IEnumerable<int> idsItens)
        {
            // query base
            var queryMovimentos = Db.GetTable<MovimentoDeEstoque>().Where(m => idsLocais.Contains(m.IdLocal) && idsItens.Contains(m.IdItem));

            // soma da quantidade agrupada por chave local/item/lote/data
            var queryAgrupada = queryMovimentos.GroupBy(m => new { m.IdLocal, m.IdItem, m.NumeroDoLote, DataReferencia = m.DataReferencia.Value }).Select(g => 
                new SaldoDeEstoqueBO
                {
                    IdLocal = g.Key.IdLocal,
                    IdItem = g.Key.IdItem,
                    NumeroDoLote = g.Key.NumeroDoLote,
                    DataReferencia = g.Key.DataReferencia,
                    Quantidade = g.Sum(m => (m.Natureza == "ENTRADA" ? m.Quantidade : -m.Quantidade)),
                    Valor = g.Sum(m => (m.Natureza == "ENTRADA" ? m.Valor : -m.Valor))
                }
            );

            // Items are loaded once into a map so the loop needs no per-row item query, unlike
            // locations, which are queried once per new key.
            Dictionary<int, ItemDeEstoqueBO> itensPorId = new ItemDeEstoqueRepository().ListaItens(idsItens).ToDictionary(i => i.Id);

            // retorno
            var retorno = new Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, HistoricoDeSaldosDeEstoque>(new SaldoDeEstoqueBO.ChaveLocalItem.EqualityComparer());

            // varre saldos e monta retorno
            foreach (var s in queryAgrupada.ToList())
            {
                // monta saldo de cada local e item
                SaldoDeEstoqueBO.ChaveLocalItem chave = new SaldoDeEstoqueBO.ChaveLocalItem(s.IdLocal, s.IdItem, s.NumeroDoLote);

                // cria retorno caso não exista
                if (!retorno.ContainsKey(chave))
                {
                    // localizacao do item
                    LocalDeArmazenagemBO local = new LocalDeArmazenagemRepository().ConsultaLocal(s.IdLocal) ?? new LocalDeArmazenagemBO();

                    // nome do item
                    ItemDeEstoqueBO item = itensPorId.ContainsKey(s.IdItem) ? itensPorId[s.IdItem] : new ItemDeEstoqueBO();

                    // monta historico do item
                    HistoricoDeSaldosDeEstoque historico = new HistoricoDeSaldosDeEstoque();
                    // A location that is not found falls back to a new LocalDeArmazenagemBO, so
                    // this takes that object's default Nome.
                    historico.NomeDoLocal = local.Nome;
                    // An item id missing from the map likewise takes the Nome of a new
                    // ItemDeEstoqueBO.
                    historico.NomeDoItem = item.Nome;

                    // adiciona item de retorno
                    retorno.Add(chave, historico);
                }

                // criar o saldo
                HistoricoDeSaldosDeEstoque.Saldo saldo = new HistoricoDeSaldosDeEstoque.Saldo(s.DataReferencia, s.Quantidade, s.Valor);

                // atualiza saldo para cada item
                retorno[chave].Saldos.Add(s.DataReferencia, saldo);
            }

            // This runs only after the loop, so Calcula sees every dated balance for its key.
            foreach (HistoricoDeSaldosDeEstoque hde in retorno.Values)
            {
                hde.Calcula();
            }

            // Pairs with no matching movements get no entry, and empty id lists give an empty
            // dictionary.
            return retorno;
        }
    }
}
