/*
 * Maps one row of the ClassificacaoExtraContabil table with LINQ to SQL, holding only a
 * database-generated Id, a version stamp and a name. Setters notify through OnPropertyChanged only
 * on a real change, except TimeStamp, which notifies on every assignment.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Classification of purchases outside the chart of accounts, chosen on purchase requisitions
    /// and orders.
    /// </summary>
    [Table]
    public class ClassificacaoExtraContabil : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private string nome;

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
        /// Nome is compared with string ==, which tests content, so assigning an equal string taken
        /// from elsewhere raises no notification.
        /// </summary>
        [Column]
        public string Nome {
            get { return nome; }
            set {
                if (nome == value) return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }
    }
}
