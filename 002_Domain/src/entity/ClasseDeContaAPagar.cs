using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Age class of accounts payable (a range of days, DiasInicial to DiasFinal) used to group the
    /// payables summary.
    /// </summary>
    [Table]
    public class ClasseDeContaAPagar : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private string nome;
        private int? diasInicial;
        private int? diasFinal;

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
        public string Nome {
            get { return nome; }
            set {
                if (nome == value) return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        [Column]
        public int? DiasInicial {
            get { return diasInicial; }
            set {
                if (diasInicial == value) return;
                diasInicial = value;
                OnPropertyChanged("DiasInicial");
            }
        }

        [Column]
        public int? DiasFinal {
            get { return diasFinal; }
            set {
                if (diasFinal == value) return;
                diasFinal = value;
                OnPropertyChanged("DiasFinal");
            }
        }
    }
}
