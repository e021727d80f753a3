/*
 * Wraps a bindable list of feed loading orders where removal is soft. Remove only marks an order
 * DELETED. Total skips deleted orders, and deleted items inside live orders, when it sums item
 * quantities.
 */
using Domain.entity;
using Domain.type;
using System.ComponentModel;
using System.Linq;

namespace Domain.dto
{
    public class OrdensDeCarregamentoAEmitirDTO
    {
        private BindingList<OrdemDeCarregamentoDeRacao> ordens = new BindingList<OrdemDeCarregamentoDeRacao>();

        public BindingList<OrdemDeCarregamentoDeRacao> Ordens
        {
            get { return ordens; }
            set
            {
                ordens = value;
            }
        }

        public int Total
        {
            get
            {
                var sum = 0;
                // E.g. a live order with live items of 10 and 5 and a deleted item of 7 gives 15.
                // A deleted order adds nothing, even if its items are live.
                foreach (var ordem in ordens.Where(c => c.State != State.DELETED))
                {
                    foreach (var item in ordem.Itens.Where(c => c.State != State.DELETED))
                    {
                        sum += item.Quantidade;
                    }
                }
                return sum;
            }
        }

        public void Add(OrdemDeCarregamentoDeRacao ordem)
        {
            ordens.Add(ordem);
        }

        public void Insert(int index, OrdemDeCarregamentoDeRacao ordem)
        {
            ordens.Insert(index, ordem);
        }

        /// <summary>
        /// The order stays in the list and still shows in bound views; only Total stops counting
        /// it.
        /// </summary>
        public void Remove(OrdemDeCarregamentoDeRacao ordem)
        {
            ordem.State = State.DELETED;
        }
    }
}
