using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Ingredient of a feed formula, in quantity per 1000 kg of feed.
    /// </summary>
    [Table]
    public class ItemDeFormulaDeRacao : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idFormulaDeRacao;
        private int idProduto;
        private decimal quantidade;
        private string nomeDoProduto;
        private decimal custoUnitario;
        private decimal custoDoIngrediente;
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
        public int IdFormulaDeRacao {
            get { return idFormulaDeRacao; }
            set {
                if (idFormulaDeRacao == value) return;
                idFormulaDeRacao = value;
                OnPropertyChanged("IdFormulaDeRacao");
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
        /// Not a column: name of the stock item, filled from joined data.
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
        /// Not a column: average cost of the product at the mill's storage location.
        /// </summary>
        public decimal CustoUnitario {
            get { return custoUnitario; }
            set {
                if (custoUnitario == value) return;
                custoUnitario = value;
                OnPropertyChanged("CustoUnitario");
            }
        }

        /// <summary>
        /// Not a column: Quantidade times CustoUnitario, rounded to cents.
        /// </summary>
        public decimal CustoDoIngrediente {
            get { return custoDoIngrediente; }
            set {
                if (custoDoIngrediente == value) return;
                custoDoIngrediente = value;
                OnPropertyChanged("CustoDoIngrediente");
            }
        }

        /// <summary>
        /// Not a column: marks the totals row shown with the items, which is never saved.
        /// </summary>
        public bool IsSummary {
            get { return isSummary; }
            set {
                if (isSummary == value) return;
                isSummary = value;
                OnPropertyChanged("IsSummary");
            }
        }
    }
}
