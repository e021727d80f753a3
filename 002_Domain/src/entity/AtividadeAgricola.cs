using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Activity of a crop plot's schedule; activities form a tree through IdAtividadeMae and are
    /// kept in Ordem among siblings.
    /// </summary>
    [Table]
    public class AtividadeAgricola : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idLavoura;
        private int? idAtividadeMae;
        private string nome;
        private int ordem;
        private DateTime? dataInicio;
        private DateTime? dataTermino;
        private int duracao;
        private bool recursoProprio;
        private int? idOperador;
        private int? idItemDeImobilizado;
        private int? idItemDeImobilizado2;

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
        public int IdLavoura {
            get { return idLavoura; }
            set {
                if (idLavoura == value) return;
                idLavoura = value;
                OnPropertyChanged("IdLavoura");
            }
        }

        [Column]
        public int? IdAtividadeMae {
            get { return idAtividadeMae; }
            set {
                if (idAtividadeMae == value) return;
                idAtividadeMae = value;
                OnPropertyChanged("IdAtividadeMae");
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
        public int Ordem {
            get { return ordem; }
            set {
                if (ordem == value) return;
                ordem = value;
                OnPropertyChanged("Ordem");
            }
        }

        [Column]
        public DateTime? DataInicio {
            get { return dataInicio; }
            set {
                if (dataInicio == value) return;
                dataInicio = value;
                OnPropertyChanged("DataInicio");
            }
        }

        [Column]
        public DateTime? DataTermino {
            get { return dataTermino; }
            set {
                if (dataTermino == value) return;
                dataTermino = value;
                OnPropertyChanged("DataTermino");
            }
        }

        [Column]
        public int Duracao {
            get { return duracao; }
            set {
                if (duracao == value) return;
                duracao = value;
                OnPropertyChanged("Duracao");
            }
        }

        [Column]
        public bool RecursoProprio {
            get { return recursoProprio; }
            set {
                if (recursoProprio == value) return;
                recursoProprio = value;
                OnPropertyChanged("RecursoProprio");
            }
        }

        [Column]
        public int? IdOperador {
            get { return idOperador; }
            set {
                if (idOperador == value) return;
                idOperador = value;
                OnPropertyChanged("IdOperador");
            }
        }

        [Column]
        public int? IdItemDeImobilizado {
            get { return idItemDeImobilizado; }
            set {
                if (idItemDeImobilizado == value) return;
                idItemDeImobilizado = value;
                OnPropertyChanged("IdItemDeImobilizado");
            }
        }

        [Column]
        public int? IdItemDeImobilizado2 {
            get { return idItemDeImobilizado2; }
            set {
                if (idItemDeImobilizado2 == value) return;
                idItemDeImobilizado2 = value;
                OnPropertyChanged("IdItemDeImobilizado2");
            }
        }
    }
}
