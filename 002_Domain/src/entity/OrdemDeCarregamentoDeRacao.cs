/*
 * Maps an OrdemDeCarregamentoDeRacao row for LINQ to SQL: a granja id, dates for emission,
 * embarque and entrega each paired with a user id, plus the driver's name and the vehicle plate.
 * Date setters relabel incoming values as UTC before storing, so the stored dates carry Kind Utc.
 * The display names, IsSummary, QuantidadeTotal and the Itens list have no Column attribute, live
 * only in memory and are filled by other code. Setters store and call OnPropertyChanged only on a
 * real change, except TimeStamp.
 */
namespace Domain.entity {
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Runtime.CompilerServices;

    [Table]
    public class OrdemDeCarregamentoDeRacao : BasicEntity {
        // Fields
        private BindingList<ItemDeOrdemDeCarregamentoDeRacao> itens;
    
        private int id;
        private byte[] timeStamp;
        private int idGranja;
        /// <summary>
        /// The P prefix marks backing fields of the date properties; the column names come from the
        /// property names, since the Column attributes sit on the properties and give no Name.
        /// </summary>
        private DateTime PdataDeEmissao;
        private int idUsuarioDeEmissao;
        private DateTime? PdataDeEmbarque;
        /// <summary>
        /// Nullable user ids sit beside the nullable dates; nothing here requires a date and its
        /// user id to be set together or cleared together.
        /// </summary>
        private int? idUsuarioDeEmbarque;
        private DateTime? PdataDeEntrega;
        private int? idUsuarioDeEntrega;
        private string nomeDoMotorista;
        private string placaDoVeiculo;
        private string nomeDaGranja;
        private string nomeDoUsuarioDeEmissao;
        private string nomeDoUsuarioDeEmbarque;
        private string nomeDoUsuarioDeEntrega;
        private bool isSummary;
        private decimal quantidadeTotal;

        // Properties
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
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

        /// <summary>
        /// Row version used for optimistic concurrency; the setter skips the equality check and
        /// notifies on every assignment.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get {
                return this.timeStamp;
            }
            set {
                this.timeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdGranja {
            get {
                return this.idGranja;
            }
            set {
                if (this.idGranja != value) {
                    this.idGranja = value;
                    this.OnPropertyChanged("IdGranja");
                }
            }
        }

        [Column]
        public DateTime DataDeEmissao {
            get {
                return this.PdataDeEmissao;
            }
            set {
                // The comparison runs before the UTC relabel and DateTime.Equals ignores Kind:
                // with 08:00 Utc stored, setting 08:00 Local is treated as unchanged, and nothing
                // is stored or raised.
                if (!DateTime.Equals(this.PdataDeEmissao, value)) {
                    // SpecifyKind relabels without converting, so 08:00 Local is stored as 08:00
                    // Utc with the same clock time; a local time passed in keeps its numbers and
                    // is read back as UTC.
                    this.PdataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    this.OnPropertyChanged("DataDeEmissao");
                }
            }
        }

        [Column]
        public int IdUsuarioDeEmissao {
            get {
                return this.idUsuarioDeEmissao;
            }
            set {
                if (this.idUsuarioDeEmissao != value) {
                    this.idUsuarioDeEmissao = value;
                    this.OnPropertyChanged("IdUsuarioDeEmissao");
                }
            }
        }

        [Column]
        public DateTime? DataDeEmbarque {
            get {
                return this.PdataDeEmbarque;
            }
            set {
                if (!Nullable.Equals<DateTime>(this.PdataDeEmbarque, value)) {
                    // A null is stored as null; only a present date is relabelled, because
                    // SpecifyKind needs a non-null DateTime. DataDeEntrega below follows the same
                    // rule.
                    this.PdataDeEmbarque = (value == null) ? value : new DateTime?(DateTime.SpecifyKind(value.Value, DateTimeKind.Utc));
                    this.OnPropertyChanged("DataDeEmbarque");
                }
            }
        }

        [Column]
        public int? IdUsuarioDeEmbarque {
            get {
                return this.idUsuarioDeEmbarque;
            }
            set {
                // Nullable.Equals treats null as equal only to null, so changing 5 to null, or
                // null to 5, stores the new value and notifies.
                if (!Nullable.Equals<int>(this.idUsuarioDeEmbarque, value)) {
                    this.idUsuarioDeEmbarque = value;
                    this.OnPropertyChanged("IdUsuarioDeEmbarque");
                }
            }
        }
        
        [Column]
        public DateTime? DataDeEntrega {
            get {
                return this.PdataDeEntrega;
            }
            set {
                if (!Nullable.Equals<DateTime>(this.PdataDeEntrega, value)) {
                    this.PdataDeEntrega = (value == null) ? value : new DateTime?(DateTime.SpecifyKind(value.Value, DateTimeKind.Utc));
                    this.OnPropertyChanged("DataDeEntrega");
                }
            }
        }

        [Column]
        public int? IdUsuarioDeEntrega {
            get {
                return this.idUsuarioDeEntrega;
            }
            set {
                if (!Nullable.Equals<int>(this.idUsuarioDeEntrega, value)) {
                    this.idUsuarioDeEntrega = value;
                    this.OnPropertyChanged("IdUsuarioDeEntrega");
                }
            }
        }

        [Column]
        public string NomeDoMotorista {
            get {
                return this.nomeDoMotorista;
            }
            set {
                // Ordinal comparison is case-sensitive, so changing only the letter case, as from
                // abc to ABC, counts as a change and notifies, while null to null does not.
                if (!string.Equals(this.nomeDoMotorista, value, StringComparison.Ordinal)) {
                    this.nomeDoMotorista = value;
                    this.OnPropertyChanged("NomeDoMotorista");
                }
            }
        }

        [Column]
        public string PlacaDoVeiculo {
            get {
                return this.placaDoVeiculo;
            }
            set {
                if (!string.Equals(this.placaDoVeiculo, value, StringComparison.Ordinal)) {
                    this.placaDoVeiculo = value;
                    this.OnPropertyChanged("PlacaDoVeiculo");
                }
            }
        }

        /// <summary>
        /// Not a mapped column: this and the three user-name strings below are display values set
        /// from outside the class and are not saved with the row.
        /// </summary>
        public string NomeDaGranja {
            get {
                return this.nomeDaGranja;
            }
            set {
                if (!string.Equals(this.nomeDaGranja, value, StringComparison.Ordinal)) {
                    this.nomeDaGranja = value;
                    this.OnPropertyChanged("NomeDaGranja");
                }
            }
        }

        public string NomeDoUsuarioDeEmissao {
            get {
                return this.nomeDoUsuarioDeEmissao;
            }
            set {
                if (!string.Equals(this.nomeDoUsuarioDeEmissao, value, StringComparison.Ordinal)) {
                    this.nomeDoUsuarioDeEmissao = value;
                    this.OnPropertyChanged("NomeDoUsuarioDeEmissao");
                }
            }
        }

        public string NomeDoUsuarioDeEmbarque {
            get {
                return this.nomeDoUsuarioDeEmbarque;
            }
            set {
                if (!string.Equals(this.nomeDoUsuarioDeEmbarque, value, StringComparison.Ordinal)) {
                    this.nomeDoUsuarioDeEmbarque = value;
                    this.OnPropertyChanged("NomeDoUsuarioDeEmbarque");
                }
            }
        }

        public string NomeDoUsuarioDeEntrega {
            get {
                return this.nomeDoUsuarioDeEntrega;
            }
            set {
                if (!string.Equals(this.nomeDoUsuarioDeEntrega, value, StringComparison.Ordinal)) {
                    this.nomeDoUsuarioDeEntrega = value;
                    this.OnPropertyChanged("NomeDoUsuarioDeEntrega");
                }
            }
        }

        /// <summary>
        /// IsSummary and QuantidadeTotal are unmapped in-memory values as well; no code here
        /// derives QuantidadeTotal from Itens or keeps the two in step.
        /// </summary>
        public bool IsSummary {
            get {
                return this.isSummary;
            }
            set {
                if (this.isSummary != value) {
                    this.isSummary = value;
                    this.OnPropertyChanged("IsSummary");
                }
            }
        }

        public decimal QuantidadeTotal {
            get {
                return this.quantidadeTotal;
            }
            set {
                if (!Decimal.Equals(this.quantidadeTotal, value)) {
                    this.quantidadeTotal = value;
                    this.OnPropertyChanged("QuantidadeTotal");
                }
            }
        }

        public BindingList<ItemDeOrdemDeCarregamentoDeRacao> Itens {
            get {
                return this.itens;
            }
            set {
                // Compares by reference: assigning a different list notifies even if it holds the
                // same items, and adding or removing items in the current list does not pass
                // through this setter.
                if (this.itens != value) {
                    this.itens = value;
                    this.OnPropertyChanged("Itens");
                }
            }
        }
    }
}
