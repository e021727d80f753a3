/*
 * Maps a folder row of the Pasta table for LINQ to SQL. Each property setter stores its field and
 * raises OnPropertyChanged with the property's name. Most setters skip the notice when the value
 * is unchanged; TimeStamp always notifies.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Folder of the file archive; a null IdPastaMae marks a root folder.
    /// </summary>
    [Table(Name = "Pasta")]
    public class PastaEntity : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int? idPastaMae;
        private string nome;

        /// <summary>
        /// Database-generated primary key. It stays 0 on a new folder until LINQ to SQL inserts the
        /// row and reads the key back.
        /// </summary>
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
        /// Row version that LINQ to SQL compares on update and delete to detect concurrent changes.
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
        public int? IdPastaMae {
            get { return idPastaMae; }
            set {
                // Lifted nullable comparison, so setting null on a root folder again raises no
                // notice.
                if (idPastaMae == value) return;
                idPastaMae = value;
                OnPropertyChanged("IdPastaMae");
            }
        }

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
