/*
 * Maps a farm row to a table through LINQ to SQL attributes and reports edits through
 * OnPropertyChanged, so bound views can follow them. Every setter except TimeStamp's returns early
 * when the value is unchanged. Otherwise it stores the value and raises the event with the
 * property's name.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Farm (livestock unit) supplied by the feed mill; its stock of feed is kept in its storage
    /// location.
    /// </summary>
    [Table]
    public class Granja : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private string nome;
        private bool ativo;
        private int? idLocalDeArmazenagem;
        private BindingList<UsuarioEmGranja> usuariosAutorizados;
        private BindingList<CentroDeCustoEmGranja> centrosDeCustosAssociados;

        /// <summary>
        /// The database generates Id on insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                if (id == value) return;
                id = value;
                // The name passed must match the property's name exactly, or listeners for "Id"
                // miss the change.
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// This is the row-version column LINQ to SQL compares on update; its setter has no
        /// equality check, so every assignment raises the event.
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
        public string Nome {
            get { return nome; }
            set {
                if (nome == value) return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        [Column]
        public bool Ativo {
            get { return ativo; }
            set {
                if (ativo == value) return;
                ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        /// <summary>
        /// Nullable because a farm may have no storage location; for int? the == check treats two
        /// nulls as equal, so null to null raises nothing.
        /// </summary>
        [Column]
        public int? IdLocalDeArmazenagem {
            get { return idLocalDeArmazenagem; }
            set {
                if (idLocalDeArmazenagem == value) return;
                idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        /// <summary>
        /// Not a column: users allowed to work with the farm, loaded and saved apart.
        /// </summary>
        public BindingList<UsuarioEmGranja> UsuariosAutorizados {
            get { return usuariosAutorizados; }
            set {
                // Lists are compared by reference: adding or removing items in the same list
                // raises nothing here.
                if (usuariosAutorizados == value) return;
                usuariosAutorizados = value;
                OnPropertyChanged("UsuariosAutorizados");
            }
        }

        /// <summary>
        /// Not a column: cost centres linked to the farm, loaded and saved apart.
        /// </summary>
        public BindingList<CentroDeCustoEmGranja> CentrosDeCustosAssociados {
            get { return centrosDeCustosAssociados; }
            set {
                if (centrosDeCustosAssociados == value) return;
                centrosDeCustosAssociados = value;
                OnPropertyChanged("CentrosDeCustosAssociados");
            }
        }
    }
}
