/*
 * Maps one LancamentoIRPF row through LINQ to SQL. It holds the integer links IdOrigem and
 * IdEmpresa, a reference date, a document number, a history text and a decimal amount, under a
 * database-generated Id and a version stamp. Every setter except TimeStamp compares the old and
 * new values. When they differ, it stores the new value and then calls OnPropertyChanged from
 * BasicEntity.
 */
using System;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Domain.entity {
    /// <summary>
    /// Classe que representa uma linha da Tabela LancamentoIRPF
    /// </summary>
    [Table(Name = "LancamentoIRPF")]
    public class LancamentoIRPFEntity : BasicEntity {
        private int idField;
        private byte[] timeStampField;
        private int idOrigemField;
        private int idEmpresaField;
        private System.DateTime dataReferenciaField;
        private string numeroDocumentoField;
        private string historicoField;
        private decimal valorField;

        /// <summary>
        /// The database generates Id on insert, so a new row reads 0 until LINQ to SQL writes the
        /// assigned key back after submitting.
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
        /// There is no equality check, so every set notifies. LINQ to SQL compares this version
        /// column on update to catch concurrent changes.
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

        /// <summary>
        /// IdOrigem and IdEmpresa are non-nullable, so an unset row carries 0 for each.
        /// </summary>
        [Column]
        public int IdOrigem {
            get {
                return this.idOrigemField;
            }
            set {
                if ((this.idOrigemField == value)) {
                    return;
                }

                this.idOrigemField = value;
                this.OnPropertyChanged("IdOrigem");
            }
        }

        [Column]
        public int IdEmpresa {
            get {
                return this.idEmpresaField;
            }
            set {
                if ((this.idEmpresaField == value)) {
                    return;
                }

                this.idEmpresaField = value;
                this.OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public System.DateTime DataReferencia {
            get {
                return this.dataReferenciaField;
            }
            set {
                // The DateTime == operator compares ticks and ignores Kind. A UTC value and a
                // local value with equal ticks count as the same, and the old Kind is kept.
                if ((this.dataReferenciaField == value)) {
                    return;
                }

                this.dataReferenciaField = value;
                this.OnPropertyChanged("DataReferencia");
            }
        }

        [Column]
        public string NumeroDocumento {
            get {
                return this.numeroDocumentoField;
            }
            set {
                // The static ordinal comparison is null-safe: two nulls are equal, while null and
                // "" differ and notify.
                if (string.Equals(this.numeroDocumentoField, value, StringComparison.Ordinal)) {
                    return;
                }

                this.numeroDocumentoField = value;
                this.OnPropertyChanged("NumeroDocumento");
            }
        }

        [Column]
        public string Historico {
            get {
                return this.historicoField;
            }
            set {
                if (String.Equals(this.historicoField, value, StringComparison.Ordinal)) {
                    return;
                }

                this.historicoField = value;
                this.OnPropertyChanged("Historico");
            }
        }

        [Column]
        public decimal Valor {
            get {
                return this.valorField;
            }
            set {
                // The decimal == operator ignores trailing zeros. Replacing 150.0 with 150.00
                // returns here, keeps 150.0 and raises nothing.
                if ((this.valorField == value)) {
                    return;
                }

                this.valorField = value;
                this.OnPropertyChanged("Valor");
            }
        }
    }
}
