using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Ingredient used in a batch of feed, in quantity per 1000 kg of feed.
    /// </summary>
    [Table]
    public class IngredienteDeBatelada : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idBatelada;
        private int idProduto;
        private decimal quantidade;
        private string nomeDoProduto;
        private decimal estoqueAtual;
        private bool isSummary;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp; }
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdBatelada {
            get { return idBatelada; }
            set {
                if (idBatelada == value) return;
                idBatelada = value;
                OnPropertyChanged("IdBatelada");
            }
        }

        [Column]
        public int IdProduto {
            get { return idProduto; }
            set {
                if (idProduto == value) return;
                idProduto = value;
                OnPropertyChanged("IdProduto");
            }
        }

        [Column]
        public decimal Quantidade {
            get { return quantidade; }
            set {
                if (quantidade == value) return;
                quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        /// <summary>
        /// Not a column: name of the stock item, set by SetTransientProperties.
        /// </summary>
        public string NomeDoProduto {
            get { return nomeDoProduto; }
            set {
                if (nomeDoProduto == value) return;
                nomeDoProduto = value;
                OnPropertyChanged("NomeDoProduto");
            }
        }

        /// <summary>
        /// Not a column: current balance of the product at the mill's storage location.
        /// </summary>
        public decimal EstoqueAtual {
            get { return estoqueAtual; }
            set {
                if (estoqueAtual == value) return;
                estoqueAtual = value;
                OnPropertyChanged("EstoqueAtual");
            }
        }

        /// <summary>
        /// Not a column: marks the totals row shown with the ingredients, which is never saved.
        /// </summary>
        public bool IsSummary {
            get { return isSummary; }
            set {
                if (isSummary == value) return;
                isSummary = value;
                OnPropertyChanged("IsSummary");
            }
        }

        public void SetTransientProperties(ItemDeEstoque itemDeEstoque) {
            NomeDoProduto = itemDeEstoque != null ? itemDeEstoque.Nome : string.Empty;
        }
    }
}
