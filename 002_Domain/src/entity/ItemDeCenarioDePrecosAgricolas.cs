/*
 * Maps a scenario item row for LINQ to SQL with a database-generated key, a version column and
 * IdCenario, an int that points at its scenario. Every setter but TimeStamp returns early on an
 * equal value. Otherwise it stores the value and calls OnPropertyChanged with the property's name.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Price of one product in an agricultural price scenario.
    /// </summary>
    [Table]
    public class ItemDeCenarioDePrecosAgricolas : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idCenario;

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
        public int IdCenario {
            get { return idCenario; }
            set {
                if (idCenario == value) return;
                idCenario = value;
                OnPropertyChanged("IdCenario");
            }
        }
    }
}
