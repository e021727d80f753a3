/*
 * Maps one row of the ConciliacaoDeSaldo table with LINQ to SQL, recording a current account, a
 * date, a balance and the user for one reconciliation. Setters other than TimeStamp's notify
 * through OnPropertyChanged only when the value changes.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Balance of a current account confirmed (reconciled) by a user on a date.
    /// </summary>
    [Table]
    public class ConciliacaoDeSaldo : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idContaCorrente;
        /// <summary>
        /// Data is the only nullable field. The ids and Saldo default to 0, while a row may have no
        /// date.
        /// </summary>
        private DateTime? data;
        private decimal saldo;
        private int idUsuario;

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
        public int IdContaCorrente {
            get { return idContaCorrente; }
            set {
                if (idContaCorrente == value) return;
                idContaCorrente = value;
                OnPropertyChanged("IdContaCorrente");
            }
        }

        /// <summary>
        /// Nullable comparison: null to null is no change and null to a date is a change. Two
        /// DateTime values are equal when their ticks match, whatever their Kind.
        /// </summary>
        [Column]
        public DateTime? Data {
            get { return data; }
            set {
                if (data == value) return;
                data = value;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Decimal comparison ignores trailing zeros, so 10.0m replacing 10.00m notifies nothing.
        /// </summary>
        [Column]
        public decimal Saldo {
            get { return saldo; }
            set {
                if (saldo == value) return;
                saldo = value;
                OnPropertyChanged("Saldo");
            }
        }

        [Column]
        public int IdUsuario {
            get { return idUsuario; }
            set {
                if (idUsuario == value) return;
                idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }
    }
}
