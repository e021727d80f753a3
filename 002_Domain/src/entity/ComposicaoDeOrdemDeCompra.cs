/*
 * Maps one row of the ComposicaoDeOrdemDeCompra table with LINQ to SQL, linking it to a
 * purchase-order item through IdItemDeOrdem. Setters notify through OnPropertyChanged only on a
 * real change, except TimeStamp, which notifies on every assignment.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Composition of an item of a purchase order from the requisition items it supplies.
    /// </summary>
    [Table]
    public class ComposicaoDeOrdemDeCompra : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idItemDeOrdem;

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

        /// <summary>
        /// Non-nullable, so a composition created in code points at item 0 until this is set.
        /// </summary>
        [Column]
        public int IdItemDeOrdem {
            get { return idItemDeOrdem; }
            set {
                if (idItemDeOrdem == value) return;
                idItemDeOrdem = value;
                OnPropertyChanged("IdItemDeOrdem");
            }
        }
    }
}
