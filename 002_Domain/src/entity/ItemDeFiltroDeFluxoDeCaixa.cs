/*
 * Maps one element of a cash-flow filter's item list to a LINQ to SQL table, with a generated key,
 * a version stamp and three value columns. Its setters skip equal values and call
 * OnPropertyChanged only on a change.
 */
using System.Data.Linq.Mapping;
using System;

namespace Domain.entity {
    [Table]
    public class ItemDeFiltroDeFluxoDeCaixa : BasicEntity {
        /// <summary>
        /// The Classe setter does not check against these constants. It stores any string and
        /// compares ordinally, so "empresa" and "EMPRESA" count as different values.
        /// </summary>
        public const string CLASSE_EMPRESA = "EMPRESA";
        public const string CLASSE_UNIDADE_DE_NEGOCIO = "UNIDADE_DE_NEGOCIO";
        public const string CLASSE_CONTA_CORRENTE = "CONTA_CORRENTE";
        private int id;
        private byte[] timeStamp;
        private int idFiltro;
        private string classe;
        private int idObjeto;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                if (id == value)
                    return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check and raises a notification on
        /// every assignment.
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
        public int IdFiltro {
            get { return idFiltro; }
            set {
                if (idFiltro == value)
                    return;
                idFiltro = value;
                OnPropertyChanged("IdFiltro");
            }
        }

        [Column]
        public string Classe {
            get { return classe; }
            set {
                if (String.Equals(classe, value, StringComparison.Ordinal))
                    return;
                classe = value;
                OnPropertyChanged("Classe");
            }
        }

        [Column]
        public int IdObjeto {
            get { return idObjeto; }
            set {
                if (idObjeto == value)
                    return;
                idObjeto = value;
                OnPropertyChanged("IdObjeto");
            }
        }
    }
}
