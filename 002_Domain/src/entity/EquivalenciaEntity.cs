/*
 * Maps one Equivalencia row through LINQ to SQL: four string columns (Dominio, Variavel,
 * ValorOriginal and ValorEquivalente) plus a database-generated Id and a version stamp. Each
 * string setter compares ordinally and returns early on a match. OnPropertyChanged from
 * BasicEntity therefore runs only when the text actually differs, and only after the field is
 * written.
 */
using System;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Domain.entity {
    /// <summary>
    /// Classe que representa uma linha da Tabela Equivalencia
    /// </summary>
    [Table(Name = "Equivalencia")]
    public class EquivalenciaEntity : BasicEntity {
        private int idField;
        private byte[] timeStampField;
        private string dominioField;
        private string variavelField;
        private string valorOriginalField;
        private string valorEquivalenteField;

        /// <summary>
        /// The database assigns Id on insert, and LINQ to SQL reads it back after the submit,
        /// replacing any value set here beforehand.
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
        /// Byte arrays are not compared here, so every assignment notifies. LINQ to SQL uses this
        /// version value to check for conflicting updates.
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
        public string Dominio {
            get {
                return this.dominioField;
            }
            set {
                // The comparison is ordinal and case-sensitive: "Abc" and "abc" differ, and so do
                // null and the empty string, so each of these assignments notifies.
                if (string.Equals(this.dominioField, value, StringComparison.Ordinal)) {
                    return;
                }

                this.dominioField = value;
                this.OnPropertyChanged("Dominio");
            }
        }

        [Column]
        public string Variavel {
            get {
                return this.variavelField;
            }
            set {
                if (string.Equals(this.variavelField, value, StringComparison.Ordinal)) {
                    return;
                }

                this.variavelField = value;
                this.OnPropertyChanged("Variavel");
            }
        }

        [Column]
        public string ValorOriginal {
            get {
                return this.valorOriginalField;
            }
            set {
                // Ordinal comparison does no trimming, so a value that differs only by a trailing
                // space counts as changed and notifies.
                if (string.Equals(this.valorOriginalField, value, StringComparison.Ordinal)) {
                    return;
                }

                this.valorOriginalField = value;
                this.OnPropertyChanged("ValorOriginal");
            }
        }

        [Column]
        public string ValorEquivalente {
            get {
                return this.valorEquivalenteField;
            }
            set {
                if (String.Equals(this.valorEquivalenteField, value, StringComparison.Ordinal)) {
                    return;
                }

                this.valorEquivalenteField = value;
                this.OnPropertyChanged("ValorEquivalente");
            }
        }
    }
}
