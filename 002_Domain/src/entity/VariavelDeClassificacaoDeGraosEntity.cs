/*
 * Maps one VariavelDeClassificacaoDeGraos row through LINQ to SQL. It holds an IdTabela link, an
 * integer Sequencia and a Nome string, under a database-generated Id and a version stamp. Setters
 * other than TimeStamp skip unchanged values. Otherwise they store the value and then call
 * OnPropertyChanged from BasicEntity.
 */
using System;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Domain.entity {
    /// <summary>
    /// Classe que representa uma linha da Tabela VariavelDeClassificacaoDeGraos
    /// </summary>
    [Table(Name = "VariavelDeClassificacaoDeGraos")]
    public class VariavelDeClassificacaoDeGraosEntity : BasicEntity {
        private int idField;
        private byte[] timeStampField;
        private int idTabelaField;
        private int sequenciaField;
        private string nomeField;

        /// <summary>
        /// The database generates Id on insert, and LINQ to SQL writes it back after submitting. A
        /// new row reads 0 until then.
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
        /// The setter has no equality check, so every assignment notifies. LINQ to SQL uses this
        /// version column to detect conflicting updates.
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
        public int IdTabela {
            get {
                return this.idTabelaField;
            }
            set {
                if ((this.idTabelaField == value)) {
                    return;
                }

                this.idTabelaField = value;
                this.OnPropertyChanged("IdTabela");
            }
        }

        /// <summary>
        /// Sequencia is a plain int with no range or uniqueness check here. This class accepts
        /// duplicates, gaps or negatives within the same IdTabela.
        /// </summary>
        [Column]
        public int Sequencia {
            get {
                return this.sequenciaField;
            }
            set {
                if ((this.sequenciaField == value)) {
                    return;
                }

                this.sequenciaField = value;
                this.OnPropertyChanged("Sequencia");
            }
        }

        [Column]
        public string Nome {
            get {
                return this.nomeField;
            }
            set {
                if (string.Equals(this.nomeField, value, StringComparison.Ordinal)) {
                    return;
                }

                this.nomeField = value;
                this.OnPropertyChanged("Nome");
            }
        }
    }
}
