/*
 * Queries feed-loading orders (OrdemDeCarregamentoDeRacao) through the LINQ to SQL tables on the
 * inherited db context. The list and lookup queries select orders by id, by issue date and state,
 * or through matching stock movements. They then pass the orders to the private join, which fills
 * the farm name, the issuing, boarding and delivery user names, and a total quantity taken from a
 * view. Two further queries return distinct non-empty driver names and vehicle plates. Consulta
 * reads from the cache on db whenever that cache is non-null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.entity;
using Domain.view;
namespace BusinessObjects.dao
{
    public class OrdemDeCarregamentoDeRacaoDAO : DAO<OrdemDeCarregamentoDeRacao>
    {
        public OrdemDeCarregamentoDeRacao Consulta(int idOrdem)
        {
            //If the data was already stored in the LinqToSQL Cache we dont need to get it again from external sources.
            if (db.OrdensDeCarregamentoDeRacaoCache != null)
            {
                // With the cache present, the order comes back exactly as cached without passing
                // through join, or null when no cached order has that id.
                return db.OrdensDeCarregamentoDeRacaoCache
                    .Where(ordem => ordem.Id == idOrdem)
                    .FirstOrDefault();
            }

            var query = db.GetTable<OrdemDeCarregamentoDeRacao>()
                .Where(ordem => ordem.Id == idOrdem);

            // The single matching row is materialized before join, so the joins run in memory;
            // null is returned for an unknown id.
            var ordens = this.join(query.ToList());
            
            return ordens.FirstOrDefault();
        }

        public List<OrdemDeCarregamentoDeRacao> Lista(bool aEmbarcar, bool embarcadas, bool entregues, DateTime dataInicial, DateTime dataFinal)
        {
            // Both bounds are truncated to midnight, so an order issued at 10:00 on the day of
            // dataFinal is above dataFinal.Date and falls outside the range.
            var query = db.GetTable<OrdemDeCarregamentoDeRacao>()
                .Where(ordem => ordem.DataDeEmissao >= dataInicial.Date && ordem.DataDeEmissao <= dataFinal.Date);
            
            var ordens = new List<OrdemDeCarregamentoDeRacao>();
            foreach (var ordem in query)
            {
                // State filters run in memory. An order not yet boarded is kept only with
                // aEmbarcar, and a boarded one only with embarcadas. A delivered order must also
                // pass entregues, so a boarded and delivered order needs embarcadas and entregues
                // both true.
                if (!ordem.DataDeEmbarque.HasValue && !aEmbarcar) continue;
                if (ordem.DataDeEmbarque.HasValue && !embarcadas) continue;
                if (ordem.DataDeEntrega.HasValue && !entregues) continue;

                ordens.Add(ordem);
            }

            return this.join(ordens);
        }

        public List<OrdemDeCarregamentoDeRacao> Lista(int idLocalDeArmazenagem, int idItemDeEstoque, DateTime? dataInicial, DateTime? dataFinal)
        {
            var movimentos = db.GetTable<MovimentoDeEstoque>();
            var ordens = db.GetTable<OrdemDeCarregamentoDeRacao>();

            // Inner join of movements to orders on IdOrigem. A null date bound leaves that side
            // open, and only movements whose Origem is the literal order type name count. An order
            // with several matching movements appears once per movement.
            var movimentosOrdens = movimentos.Join(ordens, movimento => movimento.IdOrigem, ordem => ordem.Id,
                (movimento, ordem) => new
                {
                    movimento,
                    ordem
                })
                .Where(movimentoOrdem => (movimentoOrdem.movimento.IdLocal == idLocalDeArmazenagem && movimentoOrdem.movimento.IdItem == idItemDeEstoque)
                    && ((dataInicial == null || movimentoOrdem.movimento.DataReferencia >= dataInicial) && (dataFinal == null || movimentoOrdem.movimento.DataReferencia <= dataFinal))
                        && (movimentoOrdem.movimento.Origem == "OrdemDeCarregamentoDeRacao"));

            var query = movimentosOrdens.Select(movimentoOrdem => movimentoOrdem.ordem);

            return this.join(query.ToList());
        }

        public BindingList<OrdemDeCarregamentoDeRacao> ListaOrdensAEmitir()
        {
            // Orders still waiting to board are those without DataDeEmbarque.
            var query = db.GetTable<OrdemDeCarregamentoDeRacao>().Where(ordem => !ordem.DataDeEmbarque.HasValue);

            var ordens = this.join(query.ToList());

            return new BindingList<OrdemDeCarregamentoDeRacao>(ordens);                    
        }

        public List<string> ListaMotoristas()
        {
            // Null and empty names are excluded before Distinct, which runs in the query itself.
            var query = db.GetTable<OrdemDeCarregamentoDeRacao>()
                .Where(ordem => ordem.NomeDoMotorista != null && ordem.NomeDoMotorista.Length > 0)
                .Select(ordem => ordem.NomeDoMotorista).Distinct();
            return query.ToList();
        }

        public List<string> ListaPlacasDeVeiculos()
        {
            var query = db.GetTable<OrdemDeCarregamentoDeRacao>()
                .Where(ordem => ordem.PlacaDoVeiculo != null && ordem.PlacaDoVeiculo.Length > 0)
                .Select(ordem => ordem.PlacaDoVeiculo).Distinct();
            return query.ToList();
        }

        /// <summary>
        /// Granja and the issuing user are inner joins, so an order whose farm or issuing user has
        /// no row is dropped. The boarding user, the delivery user and the view row are left joins
        /// through GroupJoin and DefaultIfEmpty, on nullable keys. Because the outer sequence is a
        /// List, each table is enumerated in memory.
        /// </summary>
        private List<OrdemDeCarregamentoDeRacao> join(List<OrdemDeCarregamentoDeRacao> ordens)
        {
            var rows = ordens
                .Join(db.GetTable<Granja>(), ordem => ordem.IdGranja, granja => granja.Id,
                    (ordem, granja) => new { ordem, granja })
                .Join(db.GetTable<Usuario>(), a => a.ordem.IdUsuarioDeEmissao, usuarioEmissao => usuarioEmissao.Id,
                    (a, usuarioEmissao) => new { a, usuarioEmissao })
                .GroupJoin(db.GetTable<Usuario>(), a => (int?)a.a.ordem.IdUsuarioDeEmbarque,
                    usuarioEmbarque => (int?)usuarioEmbarque.Id,
                    (a, usuariosEmbarque) => new { a, usuariosEmbarque })
                .GroupJoin(db.GetTable<Usuario>(), a => (int?)a.a.a.ordem.IdUsuarioDeEntrega,
                    usuarioEntrega => (int?)usuarioEntrega.Id,
                    (a, usuariosEntrega) => new { a, usuariosEntrega })
                .GroupJoin(db.GetTable<ViewOrdemDeCarregamentoDeRacao>(), a => a.a.a.a.ordem.Id, viewOrdem => viewOrdem.IdOrdem,
                    (a, viewOrdens) => new { a, viewOrdens })
                .SelectMany(a => a.a.a.usuariosEmbarque.DefaultIfEmpty(), (a, usuarioEmbarque) => new
                {
                    a,
                    usuarioEmbarque
                })
                .SelectMany(a => a.a.a.usuariosEntrega.DefaultIfEmpty(), (a, usuarioEntrega) => new
                {
                    a,
                    usuarioEntrega
                })
                .SelectMany(a => a.a.a.viewOrdens.DefaultIfEmpty(), (a, viewOrdem) => new
                {
                    ordem = a.a.a.a.a.a.a.ordem,
                    granja = a.a.a.a.a.a.a.granja,
                    usuarioEmissao = a.a.a.a.a.a.usuarioEmissao,
                    usuarioEmbarque = a.a.usuarioEmbarque,
                    usuarioEntrega = a.usuarioEntrega,
                    viewOrdem = viewOrdem
                });

            // Each row points at the same order instance held in the input list, so the
            // assignments here stay on that instance.
            foreach(var row in rows)
            {
                row.ordem.NomeDaGranja = row.granja == null ? string.Empty : row.granja.Nome;
                row.ordem.NomeDoUsuarioDeEmissao = row.usuarioEmissao == null ? string.Empty : row.usuarioEmissao.Nome;
                row.ordem.NomeDoUsuarioDeEmbarque = row.usuarioEmbarque == null ? string.Empty : row.usuarioEmbarque.Nome;
                row.ordem.NomeDoUsuarioDeEntrega = row.usuarioEntrega == null ? string.Empty : row.usuarioEntrega.Nome;
                // Without a view row the total is 0. An order matching several view rows appears
                // once per row.
                row.ordem.QuantidadeTotal = row.viewOrdem == null ? 0 : row.viewOrdem.Quantidade;
            }

            // This enumerates rows a second time, rerunning the joins while returning the order
            // instances already filled above.
            return rows.Select(row => row.ordem).ToList();
        }
    }
}
