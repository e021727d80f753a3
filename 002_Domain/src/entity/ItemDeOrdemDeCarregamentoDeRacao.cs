/*
 * Maps a stored row that links an IdOrdem to an IdItemDePedido with an integer Quantidade, plus
 * display fields held only in memory. Only the five Column-marked properties are stored. IdPedido,
 * IdItemDeEstoque, NomeDoItem and IsSummary are transient, and SetTransientProperties fills the
 * first three from related objects the caller has already loaded. Setters raise a notification
 * only when the value actually changes, except TimeStamp, which always does.
 */
using System;
using RENRAVO.Infra;

namespace Domain.entity
{
    [global::System.Data.Linq.Mapping.Table]
    public class ItemDeOrdemDeCarregamentoDeRacao : BasicEntity
    {
        private int id;
        /// <summary>
        /// The key is generated by the database on insert and written back here; it is 0 before
        /// that.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }
        private byte[] timeStamp;
        /// <summary>
        /// LINQ to SQL uses this row version to detect concurrent changes on update and delete.
        /// </summary>
        [global::System.Data.Linq.Mapping.Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }		
        private int idOrdem;
        [global::System.Data.Linq.Mapping.Column]
        public int IdOrdem
        {
            get { return idOrdem; }
            set
            {
                if (idOrdem == value) return;
                idOrdem = value;
                OnPropertyChanged("IdOrdem");
            }
        }
        private int idItemDePedido;
        [global::System.Data.Linq.Mapping.Column]
        public int IdItemDePedido
        {
            get { return idItemDePedido; }
            set
            {
                if (idItemDePedido == value) return;
                idItemDePedido = value;
                OnPropertyChanged("IdItemDePedido");
            }
        }
        private int quantidade;
        [global::System.Data.Linq.Mapping.Column]
        public int Quantidade
        {
            get { return quantidade; }
            set
            {
                if (quantidade == value) return;
                quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }
        private int idPedido;
        /// <summary>
        /// This is a transient copy of the order key, taken from the linked item's IdPedidoDeRacao
        /// rather than stored on this row.
        /// </summary>
        public int IdPedido
        {
            get { return idPedido; }
            set
            {
                if (idPedido == value) return;
                idPedido = value;
                OnPropertyChanged("IdPedido");
            }
        }
        private int idItemDeEstoque;
        public int IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if (idItemDeEstoque == value) return;
                idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }
        private string nomeDoItem;
        public string NomeDoItem
        {
            get { return nomeDoItem; }
            set
            {
                if (string.Equals(nomeDoItem, value, StringComparison.Ordinal)) return;
                nomeDoItem = value;
                OnPropertyChanged("NomeDoItem");
            }
        }
        private bool isSummary;
        public bool IsSummary
        {
            get { return isSummary; }
            set
            {
                if (isSummary == value) return;
                isSummary = value;
                OnPropertyChanged("IsSummary");
            }
        }
        /// <summary>
        /// Fills the three transient display properties from related entities, and either argument
        /// may be null. Example: itemDePedido null and an itemDeEstoque with Id 7 give IdPedido 0,
        /// IdItemDeEstoque 7 and NomeDoItem set to that item's Nome. Calling it again with the same
        /// values raises no notifications, because each setter skips equal values.
        /// </summary>
        public void SetTransientProperties(ItemDePedidoDeRacao itemDePedido, ItemDeEstoque itemDeEstoque)
        {
            IdPedido = itemDePedido != null ? itemDePedido.IdPedidoDeRacao : 0;
            IdItemDeEstoque = itemDeEstoque != null ? itemDeEstoque.Id : 0;
            // This gives an empty string rather than null when there is no stock item. A non-null
            // item whose Nome is null still yields null.
            NomeDoItem = itemDeEstoque != null ? itemDeEstoque.Nome : string.Empty;
        }
    }
}
