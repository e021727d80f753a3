/*
 * Maps a bank row through LINQ to SQL, with a database-generated Id, a row-version TimeStamp, a
 * code and a name. The code and name setters skip equal values and raise PropertyChanged with the
 * property name; the TimeStamp setter always raises it.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity{
  /// <summary>
  /// The explicit table name Banco matches the class name.
  /// </summary>
  [Table(Name="Banco")]
    public class Banco : BasicEntity {
        #region Atributos

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { 
                return id; 
            }
            set {
                if(id == value) {
                    return;
                }
                id = value;
                OnPropertyChanged("Id");
            }
        }

        [Column(IsVersion = true)]
        public override Byte[] TimeStamp {
            get { return timeStamp; }
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// The code is stored as a string, so leading zeros are kept as written.
        /// </summary>
        [Column]
        public string Codigo {
            get { 
                return codigo; 
            }
            set {
                // String equality is by content and two nulls count as equal, so clearing an
                // already null code raises nothing.
                if(Equals(codigo, value)) {
                    return;
                }
                codigo = value;
                OnPropertyChanged("Codigo");
            }
        }

        [Column]
        public string Nome {
            get { 
                return nome; 
            }
            set {
                if(Equals(nome, value)) {
                    return;
                }
                nome = value;
                OnPropertyChanged("Nome");
            }
        }


        /// <summary>
        /// id stays 0 until the database generates it, and the strings stay null until set.
        /// </summary>
        private int id;
        private byte[] timeStamp;
        private string codigo;
        private string nome;



        #endregion

    }
}
