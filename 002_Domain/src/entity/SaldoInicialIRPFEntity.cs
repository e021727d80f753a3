/*
 * Maps one SaldoInicialIRPF row through LINQ to SQL. It holds IdEmpresa, a reference date, IdConta
 * and two nullable decimal amounts for debit and credit, under a database-generated Id and a
 * version stamp. Setters other than TimeStamp return early on an unchanged value. Otherwise they
 * store the value and then call OnPropertyChanged from BasicEntity.
 */
using System;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Domain.entity {
    /// <summary>
    /// Classe que representa uma linha da Tabela SaldoInicialIRPF
    /// </summary>
    [Table(Name = "SaldoInicialIRPF")]
    public class SaldoInicialIRPFEntity : BasicEntity {
        private int idField;
        private byte[] timeStampField;
        private int idEmpresaField;
        private System.DateTime dataDeReferenciaField;
        private int idContaField;
        private Nullable<decimal> valorDebitoField;
        private Nullable<decimal> valorCreditoField;

        /// <summary>
        /// The database assigns Id on insert, and LINQ to SQL writes it back after submitting. A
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
        /// This setter never compares values, so every assignment notifies. LINQ to SQL checks this
        /// version column when updating.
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
        public System.DateTime DataDeReferencia {
            get {
                return this.dataDeReferenciaField;
            }
            set {
                // The DateTime == operator compares ticks only, so a value differing just in Kind
                // is treated as unchanged.
                if ((this.dataDeReferenciaField == value)) {
                    return;
                }

                this.dataDeReferenciaField = value;
                this.OnPropertyChanged("DataDeReferencia");
            }
        }

        [Column]
        public int IdConta {
            get {
                return this.idContaField;
            }
            set {
                if ((this.idContaField == value)) {
                    return;
                }

                this.idContaField = value;
                this.OnPropertyChanged("IdConta");
            }
        }

        /// <summary>
        /// ValorDebito and ValorCredito are nullable and independent. The class does not require
        /// exactly one of them, so both may be null or both filled.
        /// </summary>
        [Column]
        public Nullable<decimal> ValorDebito {
            get {
                return this.valorDebitoField;
            }
            set {
                // The lifted == operator on nullable decimals counts null and null as equal and
                // returns. Null against 0 differs and notifies, while 0 against 0.00 counts as
                // equal.
                if ((this.valorDebitoField == value)) {
                    return;
                }

                this.valorDebitoField = value;
                this.OnPropertyChanged("ValorDebito");
            }
        }

        [Column]
        public Nullable<decimal> ValorCredito {
            get {
                return this.valorCreditoField;
            }
            set {
                if ((this.valorCreditoField == value)) {
                    return;
                }

                this.valorCreditoField = value;
                this.OnPropertyChanged("ValorCredito");
            }
        }
    }
}
