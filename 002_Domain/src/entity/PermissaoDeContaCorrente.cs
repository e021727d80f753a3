/*
 * Maps a PermissaoDeContaCorrente row for LINQ to SQL: a database-generated Id, a row-version
 * TimeStamp, and a pair of ids linking a conta corrente to a usuario. Setters store and call
 * OnPropertyChanged only on a real change, except TimeStamp, which notifies on every set.
 */
namespace Domain.entity {
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    [Table]
    public class PermissaoDeContaCorrente : BasicEntity {
        // Fields
        private int id;
        private byte[] timeStamp;
        private int idContaCorrente;
        private int idUsuario;

        // Properties
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get {
                return this.id;
            }
            set {
                if (this.id != value) {
                    this.id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get {
                return this.timeStamp;
            }
            set {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Only the two ids are stored; nothing in this class checks that they refer to existing
        /// rows or that a pair appears once, and 0 is accepted.
        /// </summary>
        [Column]
        public int IdContaCorrente {
            get {
                return this.idContaCorrente;
            }
            set {
                if (this.idContaCorrente != value) {
                    this.idContaCorrente = value;
                    this.OnPropertyChanged("IdContaCorrente");
                }
            }
        }

        [Column]
        public int IdUsuario {
            get {
                return this.idUsuario;
            }
            set {
                if (this.idUsuario != value) {
                    this.idUsuario = value;
                    this.OnPropertyChanged("IdUsuario");
                }
            }
        }
    }
}
