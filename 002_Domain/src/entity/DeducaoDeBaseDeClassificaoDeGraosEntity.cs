/*
 * Maps one DeducaoDeBaseDeClassificaoDeGraos row through LINQ to SQL attributes. It pairs two
 * integer identifiers, IdVariavel and IdVariavelDeducao, under a database-generated key and a
 * version stamp. Setters store the value and call OnPropertyChanged from BasicEntity, skipping the
 * call when an int is unchanged.
 */
using System.Data.Linq.Mapping;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Domain.entity {
    /// <summary>
    /// Classe que representa uma linha da Tabela DeducaoDeBaseDeClassificaoDeGraos
    /// </summary>
    [Table(Name = "DeducaoDeBaseDeClassificaoDeGraos")]
    public class DeducaoDeBaseDeClassificaoDeGraosEntity : BasicEntity {
        private int idField;
        private byte[] timeStampField;
        private int idVariavelField;
        private int idVariavelDeducaoField;

        /// <summary>
        /// IsDbGenerated means the database assigns Id on insert and LINQ to SQL writes it back
        /// here after submitting. A new object's Id therefore stays 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get {
                return this.idField;
            }
            set {
                if ((this.idField == value)) {
                    return;
                }

                this.idField = value;
                this.OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// LINQ to SQL uses this version column to detect concurrent edits on update. This setter
        /// has no equality check, so every assignment notifies, even one with the same array.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdVariavel {
            get {
                return this.idVariavelField;
            }
            set {
                if ((this.idVariavelField == value)) {
                    return;
                }

                this.idVariavelField = value;
                this.OnPropertyChanged("IdVariavel");
            }
        }

        [Column]
        public int IdVariavelDeducao {
            get {
                return this.idVariavelDeducaoField;
            }
            set {
                if ((this.idVariavelDeducaoField == value)) {
                    return;
                }

                this.idVariavelDeducaoField = value;
                this.OnPropertyChanged("IdVariavelDeducao");
            }
        }
    }
}
