using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Stored file (document) kept in the Arquivo table, filed under a folder (Pasta) and
    /// optionally tied to the record it came from (Origem/IdOrigem).
    /// </summary>
    [Table(Name = "Arquivo")]
    public class ArquivoEntity : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int? idPasta;
        private string nome;
        private int tamanho;
        private string extensao;
        private int idTipoDeDocumento;
        private int idUsuario;
        private DateTime arquivadoEm;
        private string comentarios;
        private byte[] dados;
        private string origem;
        private int? idOrigem;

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
        public int? IdPasta {
            get { return idPasta; }
            set {
                if (idPasta == value) return;
                idPasta = value;
                OnPropertyChanged("IdPasta");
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
        public int Tamanho {
            get { return tamanho; }
            set {
                if (tamanho == value) return;
                tamanho = value;
                OnPropertyChanged("Tamanho");
            }
        }

        [Column]
        public string Extensao {
            get { return extensao; }
            set {
                if (extensao == value) return;
                extensao = value;
                OnPropertyChanged("Extensao");
            }
        }

        [Column]
        public int IdTipoDeDocumento {
            get { return idTipoDeDocumento; }
            set {
                if (idTipoDeDocumento == value) return;
                idTipoDeDocumento = value;
                OnPropertyChanged("IdTipoDeDocumento");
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

        [Column]
        public DateTime ArquivadoEm {
            get { return arquivadoEm; }
            set {
                if (arquivadoEm == value) return;
                arquivadoEm = value;
                OnPropertyChanged("ArquivadoEm");
            }
        }

        [Column]
        public string Comentarios {
            get { return comentarios; }
            set {
                if (comentarios == value) return;
                comentarios = value;
                OnPropertyChanged("Comentarios");
            }
        }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public byte[] Dados {
            get { return dados; }
            set {
                dados = value;
                OnPropertyChanged("Dados");
            }
        }

        [Column]
        public string Origem {
            get { return origem; }
            set {
                if (origem == value) return;
                origem = value;
                OnPropertyChanged("Origem");
            }
        }

        [Column]
        public int? IdOrigem {
            get { return idOrigem; }
            set {
                if (idOrigem == value) return;
                idOrigem = value;
                OnPropertyChanged("IdOrigem");
            }
        }
    }
}
