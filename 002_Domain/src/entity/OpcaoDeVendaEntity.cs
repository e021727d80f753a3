/*
 * Maps one row of the OpcaoDeVenda table to an object for LINQ to SQL, holding several foreign-key
 * ids, the option date, quantity, price, a discount rate and two optional dates. Each mapped
 * setter compares the new value with the stored one and, only when they differ, stores it and
 * calls OnPropertyChanged with the property's name, so listeners hear only real changes. TimeStamp
 * is the one setter that notifies on every assignment. The database assigns Id on insert and keeps
 * TimeStamp as the row version.
 */
namespace Domain.entity {
    using System;
    using System.Data;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// The explicit Name binds this class to the OpcaoDeVenda table instead of a table named after
    /// the class, so renaming the class leaves the mapping unchanged.
    /// </summary>
    [Table(Name="OpcaoDeVenda")]
    public class OpcaoDeVendaEntity : BasicEntity {
        // Fields
        private int id;
        /// <summary>
        /// Row version read back from the database; LINQ to SQL compares it on update and delete to
        /// detect that the row was changed by another writer since it was loaded.
        /// </summary>
        private byte[] timeStamp;
        /// <summary>
        /// The Id fields hold foreign-key values only: this class loads no related objects, nothing
        /// here checks that an id exists, and an id that was never set stays 0.
        /// </summary>
        private int idProduto;
        private int idVendedor;
        private int idComprador;
        private int idAnoAgricola;
        private DateTime dataDaOpcao;
        private decimal quantidade;
        private decimal preco;
        private decimal taxaDeDescontos;
        private DateTime? dataDoExercicio;
        private DateTime? dataDoCancelamento;
        private int idUnidadeDeNegocio;
        private int idMoeda;

        // Properties
        [Column(IsPrimaryKey=true, IsDbGenerated=true)]
        public override int Id {
            // Filled by the database on insert; with no Storage given on the Column, LINQ to SQL
            // writes the generated key back through this setter, which then raises the Id
            // notification.
            get {
                return this.id;
            }
            set {
                if (this.id != value) {
                    this.id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        [Column(IsVersion=true)]
        public override byte[] TimeStamp {
            get {
                return this.timeStamp;
            }
            set {
                // No equality check here: byte arrays compare by reference, so every assignment,
                // even of the same array, stores it and raises the notification.
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdProduto {
            get {
                return this.idProduto;
            }
            set {
                if (this.idProduto != value) {
                    this.idProduto = value;
                    this.OnPropertyChanged("IdProduto");
                }
            }
        }

        [Column]
        public int IdVendedor {
            get {
                return this.idVendedor;
            }
            set {
                if (this.idVendedor != value) {
                    this.idVendedor = value;
                    this.OnPropertyChanged("IdVendedor");
                }
            }
        }

        [Column]
        public int IdComprador {
            get {
                return this.idComprador;
            }
            set {
                if (this.idComprador != value) {
                    this.idComprador = value;
                    this.OnPropertyChanged("IdComprador");
                }
            }
        }

        [Column]
        public int IdAnoAgricola {
            get {
                return this.idAnoAgricola;
            }
            set {
                if (this.idAnoAgricola != value) {
                    this.idAnoAgricola = value;
                    this.OnPropertyChanged("IdAnoAgricola");
                }
            }
        }

        [Column]
        public DateTime DataDaOpcao {
            get {
                return this.dataDaOpcao;
            }
            set {
                // DateTime.Equals compares ticks only and ignores Kind, so setting the same clock
                // time with a different Kind counts as no change and keeps the stored Kind.
                if (!DateTime.Equals(this.dataDaOpcao, value)) {
                    this.dataDaOpcao = value;
                    this.OnPropertyChanged("DataDaOpcao");
                }
            }
        }

        [Column]
        public decimal Quantidade {
            get {
                return this.quantidade;
            }
            set {
                // Decimal equality is by numeric value, so replacing 5.0 with 5.00 raises nothing
                // and the stored scale stays as it was.
                if (!Decimal.Equals(this.quantidade, value)) {
                    this.quantidade = value;
                    this.OnPropertyChanged("Quantidade");
                }
            }
        }

        /// <summary>
        /// decimal(17,6) gives Preco six places after the point and up to eleven before it; the
        /// setter does no rounding, so any extra places reach the database as passed in.
        /// </summary>
        [Column(DbType="decimal(17,6)")]
        public decimal Preco {
            get {
                return this.preco;
            }
            set {
                if (!Decimal.Equals(this.preco, value)) {
                    this.preco = value;
                    this.OnPropertyChanged("Preco");
                }
            }
        }

        [Column]
        public decimal TaxaDeDescontos {
            get {
                return this.taxaDeDescontos;
            }
            set {
                if (!Decimal.Equals(this.taxaDeDescontos, value)) {
                    this.taxaDeDescontos = value;
                    this.OnPropertyChanged("TaxaDeDescontos");
                }
            }
        }

        [Column]
        public DateTime? DataDoExercicio {
            get {
                return this.dataDoExercicio;
            }
            set {
                // Nullable.Equals treats two nulls as equal and null against a date as different,
                // so clearing a set date notifies once and clearing it again does nothing.
                if (!Nullable.Equals<DateTime>(this.dataDoExercicio, value)) {
                    this.dataDoExercicio = value;
                    this.OnPropertyChanged("DataDoExercicio");
                }
            }
        }

        [Column]
        public DateTime? DataDoCancelamento {
            get {
                return this.dataDoCancelamento;
            }
            set {
                // No code here ties this date to DataDoExercicio or DataDaOpcao, so their order is
                // not checked.
                if (!Nullable.Equals<DateTime>(this.dataDoCancelamento, value)) {
                    this.dataDoCancelamento = value;
                    this.OnPropertyChanged("DataDoCancelamento");
                }
            }
        }

        [Column]
        public int IdUnidadeDeNegocio {
            get {
                return this.idUnidadeDeNegocio;
            }
            set {
                if (this.idUnidadeDeNegocio != value) {
                    this.idUnidadeDeNegocio = value;
                    this.OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
        }
        
        [Column]
        public int IdMoeda {
            get {
                return this.idMoeda;
            }
            set {
                if (this.idMoeda != value) {
                    this.idMoeda = value;
                    this.OnPropertyChanged("IdMoeda");
                }
            }
        }
    }
}
