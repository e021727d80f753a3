/*
 * Maps one PartidaIRPF row through LINQ to SQL. It holds four integer links (IdLancamento,
 * IdLancamentoProvisao, IdPartidaProvisao and IdContaIRPF), a Natureza string, a history text and
 * a decimal Valor, under a database-generated Id and a version stamp. Setters other than TimeStamp
 * skip unchanged values. Otherwise they store the value and then call OnPropertyChanged from
 * BasicEntity.
 */
using System;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Domain.entity {
    /// <summary>
    /// Classe que representa uma linha da Tabela PartidaIRPF
    /// </summary>
    [Table(Name = "PartidaIRPF")]
    public class PartidaIRPFEntity : BasicEntity {
        private int idField;
        private byte[] timeStampField;
        private int idLancamentoField;
        private int idLancamentoProvisaoField;
        private int idPartidaProvisaoField;
        private int idContaIRPFField;
        private string naturezaField;
        private string historicoField;
        private decimal valorField;

        /// <summary>
        /// Id is generated by the database on insert and written back by LINQ to SQL after
        /// submitting. Until then it reads 0.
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
        /// version column for its concurrency check on update.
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
        public int IdLancamento {
            get {
                return this.idLancamentoField;
            }
            set {
                if ((this.idLancamentoField == value)) {
                    return;
                }

                this.idLancamentoField = value;
                this.OnPropertyChanged("IdLancamento");
            }
        }

        /// <summary>
        /// IdLancamentoProvisao and IdPartidaProvisao are plain ints, not nullable, so a row
        /// without such a link holds 0 rather than null. The class does not check them against
        /// IdLancamento.
        /// </summary>
        [Column]
        public int IdLancamentoProvisao {
            get {
                return this.idLancamentoProvisaoField;
            }
            set {
                if ((this.idLancamentoProvisaoField == value)) {
                    return;
                }

                this.idLancamentoProvisaoField = value;
                this.OnPropertyChanged("IdLancamentoProvisao");
            }
        }

        [Column]
        public int IdPartidaProvisao {
            get {
                return this.idPartidaProvisaoField;
            }
            set {
                if ((this.idPartidaProvisaoField == value)) {
                    return;
                }

                this.idPartidaProvisaoField = value;
                this.OnPropertyChanged("IdPartidaProvisao");
            }
        }

        [Column]
        public int IdContaIRPF {
            get {
                return this.idContaIRPFField;
            }
            set {
                if ((this.idContaIRPFField == value)) {
                    return;
                }

                this.idContaIRPFField = value;
                this.OnPropertyChanged("IdContaIRPF");
            }
        }

        /// <summary>
        /// This class treats Natureza as free text and accepts any string, including null. Because
        /// the comparison is ordinal, "d" and "D" are different values.
        /// </summary>
        [Column]
        public string Natureza {
            get {
                return this.naturezaField;
            }
            set {
                if (string.Equals(this.naturezaField, value, StringComparison.Ordinal)) {
                    return;
                }

                this.naturezaField = value;
                this.OnPropertyChanged("Natureza");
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
                // The decimal == operator ignores scale. Assigning 2.5 over 2.50 returns here,
                // keeping 2.50 and raising nothing. The sign is not checked, so negative amounts
                // are stored as given.
                if ((this.valorField == value)) {
                    return;
                }

                this.valorField = value;
                this.OnPropertyChanged("Valor");
            }
        }
    }
}
