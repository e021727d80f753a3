/*
 * Maps a LINQ to SQL table row for a delivery that links a purchase order item to a supplier
 * invoice item by id, with the delivered quantity and unit price. Every setter except TimeStamp
 * returns early on an unchanged value and otherwise stores it and calls OnPropertyChanged with its
 * name.
 */
using System;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace Domain.entity
{
    [Table]
    public class EntregaDeCompra : BasicEntity
    {
        int id;
        /// <summary>
        /// The database assigns this key on insert; new objects hold 0.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;

                id = value;
                OnPropertyChanged("Id");
            }
        }

        byte[] timeStamp;
        /// <summary>
        /// Row version for LINQ to SQL conflict checks; it notifies on every assignment.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        int idItemDeOrdemDeCompra;
        [Column]
        public int IdItemDeOrdemDeCompra
        {
            get { return idItemDeOrdemDeCompra; }
            set
            {
                if (idItemDeOrdemDeCompra == value)
                    return;

                idItemDeOrdemDeCompra = value;
                OnPropertyChanged("IdItemDeOrdemDeCompra");
            }
        }

        int idItemDeNotaFiscalDeFornecedor;
        [Column]
        public int IdItemDeNotaFiscalDeFornecedor
        {
            get { return idItemDeNotaFiscalDeFornecedor; }
            set
            {
                if (idItemDeNotaFiscalDeFornecedor == value)
                    return;

                idItemDeNotaFiscalDeFornecedor = value;
                OnPropertyChanged("IdItemDeNotaFiscalDeFornecedor");
            }
        }

        decimal quantidade;
        [Column]
        public decimal Quantidade
        {
            get { return quantidade; }
            set
            {
                // Decimal equality ignores trailing zeros, so replacing 2.5 with 2.50 counts as
                // unchanged and keeps the old representation. The same holds for PrecoUnitario.
                if (decimal.Equals(quantidade, value))
                    return;

                quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        decimal precoUnitario;
        [Column]
        public decimal PrecoUnitario
        {
            get { return precoUnitario; }
            set
            {
                if (decimal.Equals(precoUnitario, value))
                    return;

                precoUnitario = value;
                OnPropertyChanged("PrecoUnitario");
            }
        }

    }
}
