/*
 * Reads and saves batch destinations through the inherited db context. ListaDestinos joins
 * destinations to their batches by production date and passes the query to montaDestinos.
 * ConsultaQuantidadeProgramada totals the quantity already assigned to one order item.
 * SalvaDestinos sorts each destination by State and Id into a delete, an update or an insert, and
 * then commits all of them with one SubmitChanges.
 */
using System.Linq;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using Domain.entity;
using System.Data.Linq;
using Domain.type;
namespace BusinessObjects.dao
{
    public partial class DestinoDeBateladaDAO : DAO<DestinoDeBatelada>
    {
        public List<DestinoDeBatelada> ListaDestinos(DateTime data)
        {
            var queryDestinos = db.GetTable<DestinoDeBatelada>();
            var queryBateladas = db.GetTable<BateladaDeRacao>();
            // The join drops destinations that have no batch row. DataDeProducao is compared as a
            // full DateTime, so any time part in data must match the stored value exactly.
            var result = from destino in queryDestinos
                         join batelada in queryBateladas
                             on destino.IdBatelada equals batelada.Id
                         where batelada.DataDeProducao == data
                         select destino;

            return montaDestinos(result);
        }
        public int ConsultaQuantidadeProgramada(int idItemPedidoDeRacao)
        {
            var table = db.GetTable<DestinoDeBatelada>()
                .Where(destino => destino.IdItemDePedido == idItemPedidoDeRacao);

            // In LINQ to SQL, Sum over no rows becomes SQL SUM returning NULL, which cannot map to
            // int, so the empty case returns 0 first.
            if (!table.Any()) return 0;

            return table.Select(c => c.Quantidade).Sum();
        }
        /// <summary>
        /// Apenas altera os destinos. Não os remove de batelada
        /// </summary>
        public void SalvaDestinos(IEnumerable<DestinoDeBatelada> destinos){
            foreach (var destino in destinos){
                if(destino.State == State.DELETED){
                    // A deleted destination with Id 0 was never stored, so it is only skipped.
                    if(destino.Id != 0){
                        // Attach is called only when the context is not already tracking the
                        // entity, because attaching a tracked entity again throws.
                        if (db.GetTable<DestinoDeBatelada>().GetOriginalEntityState(destino) == null) 
                        {
                            db.GetTable<DestinoDeBatelada>().Attach(destino);
                        }
                        db.GetTable<DestinoDeBatelada>().DeleteOnSubmit(destino);
                    }
                    continue;
                }
                // Attach without original values does not mark the entity modified, so the stored
                // values are reloaded as originals while the current values are kept.
                if(destino.Id > 0){  //alterado, já foi salvo
                    if (db.GetTable<DestinoDeBatelada>().GetOriginalEntityState(destino) == null) 
                    {
                        db.GetTable<DestinoDeBatelada>().Attach(destino);
                        db.Refresh(RefreshMode.KeepCurrentValues, destino);
                    }
                    continue;
                }
                //novo, não foi salvo
                db.GetTable<DestinoDeBatelada>().InsertOnSubmit(destino);
            }
            // A single SubmitChanges sends every delete, update and insert in one transaction.
            db.SubmitChanges();
        }
    }
}
