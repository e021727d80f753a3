/*
 * Maps an EnderecoDeEmpresa record to a LINQ to SQL table through attributes, with each property
 * setter passing its own name to the inherited OnPropertyChanged. Values arrive through the
 * setters, either from application code or from LINQ to SQL when it fills the object from a query,
 * since no Column gives a Storage field. Most setters skip the call when the new value equals the
 * old one, while TimeStamp calls it on every assignment. Id and TimeStamp override BasicEntity
 * members, so code holding the base type reads the key and version from here.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// A Table attribute with no Name maps the class to a table named after it, EnderecoDeEmpresa.
    /// </summary>
    [Table]
    public class EnderecoDeEmpresa : BasicEntity {
        private int id;
        private byte[] timeStamp;
        private int idEmpresa;
        private string logradouro;
        private string numero;
        private string complemento;
        private string bairro;
        private string cep;
        private bool isCorrespondencia;
        private bool isEntrega;
        private bool isCobranca;
        private bool isFaturamento;
        private string inscricaoEstadual;
        private string roteiro;
        private bool isSede;
        private int idMunicipio;

        /// <summary>
        /// The database supplies this key on insert, and LINQ to SQL writes it back after
        /// submitting, so a new object moves from 0 to the generated number and raises a
        /// notification then.
        /// </summary>
        [Column(IsPrimaryKey=true, IsDbGenerated=true)]
        public override int Id {
            get {
                return this.id;
            }
            set {
                if ((this.id != value)) {
                    this.id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// LINQ to SQL compares this version column on update and delete to detect concurrent
        /// changes. Arrays compare by reference, so this setter notifies even when the bytes are
        /// unchanged.
        /// </summary>
        [Column(IsVersion=true)]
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
        /// A plain int with no association declared in this class, so nothing here loads or checks
        /// the related row; an unset value stays 0.
        /// </summary>
        [Column]
        public int IdEmpresa {
            get {
                return this.idEmpresa;
            }
            set {
                if ((this.idEmpresa != value)) {
                    this.idEmpresa = value;
                    this.OnPropertyChanged("IdEmpresa");
                }
            }
        }

        [Column]
        public string Logradouro {
            get {
                return this.logradouro;
            }
            set {
                // Ordinal comparison is case-sensitive and accepts null on either side: changing
                // "rua" to "Rua" raises a notification, while assigning null over null raises
                // none.
                if ((string.Equals(this.logradouro, value, System.StringComparison.Ordinal) != true)) {
                    this.logradouro = value;
                    this.OnPropertyChanged("Logradouro");
                }
            }
        }

        [Column]
        public string Numero {
            get {
                return this.numero;
            }
            set {
                if ((string.Equals(this.numero, value, System.StringComparison.Ordinal) != true)) {
                    this.numero = value;
                    this.OnPropertyChanged("Numero");
                }
            }
        }

        [Column]
        public string Complemento {
            get {
                return this.complemento;
            }
            set {
                if ((string.Equals(this.complemento, value, System.StringComparison.Ordinal) != true)) {
                    this.complemento = value;
                    this.OnPropertyChanged("Complemento");
                }
            }
        }

        [Column]
        public string Bairro {
            get {
                return this.bairro;
            }
            set {
                if ((string.Equals(this.bairro, value, System.StringComparison.Ordinal) != true)) {
                    this.bairro = value;
                    this.OnPropertyChanged("Bairro");
                }
            }
        }

        /// <summary>
        /// Held as text and compared ordinally, so "01000-000" and "01000000" count as different
        /// values and replacing one with the other raises a notification.
        /// </summary>
        [Column]
        public string Cep {
            get {
                return this.cep;
            }
            set {
                if ((string.Equals(this.cep, value, System.StringComparison.Ordinal) != true)) {
                    this.cep = value;
                    this.OnPropertyChanged("Cep");
                }
            }
        }

        /// <summary>
        /// DbType int stores this flag in an integer column; LINQ to SQL converts true and false to
        /// 1 and 0 when writing.
        /// </summary>
        [Column(DbType="int")]
        public bool IsCorrespondencia {
            get {
                return this.isCorrespondencia;
            }
            set {
                if ((this.isCorrespondencia != value)) {
                    this.isCorrespondencia = value;
                    this.OnPropertyChanged("IsCorrespondencia");
                }
            }
        }

        [Column(DbType="int")]
        public bool IsEntrega {
            get {
                return this.isEntrega;
            }
            set {
                if ((this.isEntrega != value)) {
                    this.isEntrega = value;
                    this.OnPropertyChanged("IsEntrega");
                }
            }
        }

        [Column(DbType="int")]
        public bool IsCobranca {
            get {
                return this.isCobranca;
            }
            set {
                if ((this.isCobranca != value)) {
                    this.isCobranca = value;
                    this.OnPropertyChanged("IsCobranca");
                }
            }
        }

        [Column(DbType="int")]
        public bool IsFaturamento {
            get {
                return this.isFaturamento;
            }
            set {
                if ((this.isFaturamento != value)) {
                    this.isFaturamento = value;
                    this.OnPropertyChanged("IsFaturamento");
                }
            }
        }

        [Column]
        public string InscricaoEstadual {
            get {
                return this.inscricaoEstadual;
            }
            set {
                if ((string.Equals(this.inscricaoEstadual, value, System.StringComparison.Ordinal) != true)) {
                    this.inscricaoEstadual = value;
                    this.OnPropertyChanged("InscricaoEstadual");
                }
            }
        }

        [Column]
        public string Roteiro {
            get {
                return this.roteiro;
            }
            set {
                if ((string.Equals(this.roteiro, value, System.StringComparison.Ordinal) != true)) {
                    this.roteiro = value;
                    this.OnPropertyChanged("Roteiro");
                }
            }
        }

        /// <summary>
        /// Stored as an int column like the other flags; nothing in this class stops several
        /// addresses with the same IdEmpresa from having this set.
        /// </summary>
        [Column(DbType="int")]
        public bool IsSede {
            get {
                return this.isSede;
            }
            set {
                if ((this.isSede != value)) {
                    this.isSede = value;
                    this.OnPropertyChanged("IsSede");
                }
            }
        }

        /// <summary>
        /// Same pattern as IdEmpresa: a bare foreign value with no association mapped in this
        /// class.
        /// </summary>
        [Column]
        public int IdMunicipio {
            get {
                return this.idMunicipio;
            }
            set {
                if ((this.idMunicipio != value)) {
                    this.idMunicipio = value;
                    this.OnPropertyChanged("IdMunicipio");
                }
            }
        }
    }
}
