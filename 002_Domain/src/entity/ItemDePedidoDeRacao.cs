/*
 * Maps a stored line with keys, a Numero and a Quantidade, and adds in-memory figures that come
 * from related entities and a view row. SetTransientProperties copies names and the programmed,
 * shipped and delivered quantities onto the line. SaldoAProduzir is derived on each read as
 * Quantidade minus QuantidadeProgramada. Because SaldoAProduzir has no field or setter, the
 * setters of its two inputs raise its notification themselves so bound displays refresh. Every
 * setter except TimeStamp ignores an equal value.
 */
using System;
using RENRAVO.Infra;
using Domain.view;

namespace Domain.entity
{
    [global::System.Data.Linq.Mapping.Table]
    public class ItemDePedidoDeRacao : BasicEntity
    {
        private int id;
        /// <summary>
        /// The key is generated by the database and written back after insert; it is 0 until then.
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
        /// This row version lets LINQ to SQL reject an update or delete when the row changed since
        /// it was read.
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
        private int idPedidoDeRacao;
        [global::System.Data.Linq.Mapping.Column]
        public int IdPedidoDeRacao
        {
            get { return idPedidoDeRacao; }
            set
            {
                if (idPedidoDeRacao == value) return;
                idPedidoDeRacao = value;
                OnPropertyChanged("IdPedidoDeRacao");
            }
        }
        private int idItemDeEstoque;
        [global::System.Data.Linq.Mapping.Column]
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
        private int numero;
        [global::System.Data.Linq.Mapping.Column]
        public int Numero
        {
            get { return numero; }
            set
            {
                if (numero == value) return;
                numero = value;
                OnPropertyChanged("Numero");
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
                // SaldoAProduzir depends on this value, so its notification is raised too; without
                // it, bound balance displays would stay stale after the quantity changes. Both
                // notifications fire only when the value really changed.
                OnPropertyChanged("SaldoAProduzir");
                OnPropertyChanged("Quantidade");
            }
        }
        /// <summary>
        /// From here down, the properties carry no Column attribute. SetTransientProperties or
        /// other callers fill them, not the table, so a freshly loaded line has 0 or null in each.
        /// </summary>
        private int idGranja;
        public int IdGranja
        {
            get { return idGranja; }
            set
            {
                if (idGranja == value) return;
                idGranja = value;
                OnPropertyChanged("IdGranja");
            }
        }
        private string nomeDaGranja;
        public string NomeDaGranja
        {
            get { return nomeDaGranja; }
            set
            {
                if (string.Equals(nomeDaGranja, value, StringComparison.Ordinal)) return;
                nomeDaGranja = value;
                OnPropertyChanged("NomeDaGranja");
            }
        }
        private string nomeDoItemDeEstoque;
        public string NomeDoItemDeEstoque
        {
            get { return nomeDoItemDeEstoque; }
            set
            {
                if (string.Equals(nomeDoItemDeEstoque, value, StringComparison.Ordinal)) return;
                nomeDoItemDeEstoque = value;
                OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }
        private int quantidadeProgramada;
        public int QuantidadeProgramada
        {
            get { return quantidadeProgramada; }
            set
            {
                if (quantidadeProgramada == value) return;
                quantidadeProgramada = value;
                // This is the second input of SaldoAProduzir, so the balance notification is
                // raised alongside this one.
                OnPropertyChanged("SaldoAProduzir");
                OnPropertyChanged("QuantidadeProgramada");
            }
        }
        /// <summary>
        /// Unlike QuantidadeProgramada, this value and QuantidadeEntregue do not enter
        /// SaldoAProduzir, and each raises only its own notification.
        /// </summary>
        private int quantidadeEmbarcada;
        public int QuantidadeEmbarcada
        {
            get { return quantidadeEmbarcada; }
            set
            {
                if (quantidadeEmbarcada == value) return;
                quantidadeEmbarcada = value;
                OnPropertyChanged("QuantidadeEmbarcada");
            }
        }
        private int quantidadeEntregue;
        public int QuantidadeEntregue
        {
            get { return quantidadeEntregue; }
            set
            {
                if (quantidadeEntregue == value) return;
                quantidadeEntregue = value;
                OnPropertyChanged("QuantidadeEntregue");
            }
        }
        /// <summary>
        /// The balance is computed on every read and never stored. Example: Quantidade 100 and
        /// QuantidadeProgramada 30 give 70. If 120 were programmed, the result would be -20, since
        /// nothing clamps it at zero.
        /// </summary>
        public int SaldoAProduzir
        {
            get { return Quantidade - QuantidadeProgramada; }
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
        /// Copies display data from already-loaded related objects. Any argument may be null, which
        /// gives 0 or string.Empty for the fields it would supply. Setting QuantidadeProgramada
        /// here also refreshes SaldoAProduzir. Example: granja null and a view with
        /// QuantidadeProgramada 40, on a line of 100, give IdGranja 0, an empty NomeDaGranja and
        /// SaldoAProduzir 60.
        /// </summary>
        public void SetTransientProperties(ItemDeEstoque itemDeEstoque, Granja granja, ViewItemDePedidoDeRacao viewItemDePedido)
        {
            NomeDoItemDeEstoque = itemDeEstoque != null ? itemDeEstoque.Nome : string.Empty;
            IdGranja = granja != null ? granja.Id : 0;
            NomeDaGranja = granja != null ? granja.Nome : string.Empty;
            QuantidadeProgramada = viewItemDePedido != null ? viewItemDePedido.QuantidadeProgramada : 0;
            QuantidadeEmbarcada = viewItemDePedido != null ? viewItemDePedido.QuantidadeEmbarcada : 0;
            QuantidadeEntregue = viewItemDePedido != null ? viewItemDePedido.QuantidadeEntregue : 0;
        }
    }
}
