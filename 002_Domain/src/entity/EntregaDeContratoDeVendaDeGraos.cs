/*
 * Maps a row tying a delivery to a sale contract through the int IdContratoDeVenda, using LINQ to
 * SQL attributes, and reports each change by calling OnPropertyChanged with the property's own
 * name, so that string must change with any rename.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Delivery of a grain sale contract.
    /// </summary>
    [Table]
    public class EntregaDeContratoDeVendaDeGraos : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idContratoDeVenda;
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

        /// <summary>
        /// LINQ to SQL uses this version column to check for conflicts on update and refreshes it
        /// afterwards. The setter has no equality guard, so every assignment raises the
        /// notification, even one with the same array.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp; }
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdContratoDeVenda {
            get { return idContratoDeVenda; }
            set {
                if (idContratoDeVenda == value) return;
                idContratoDeVenda = value;
                OnPropertyChanged("IdContratoDeVenda");
            }
        }

        /// <summary>
        /// Not a column: marks the totals row shown with the deliveries, which is never saved.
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
