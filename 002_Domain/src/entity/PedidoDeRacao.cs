/*
 * Maps a PedidoDeRacao row for LINQ to SQL with an emission date, an optional cancellation date, a
 * granja id and free-text Observacao, plus an unmapped granja name and item list kept only in
 * memory. Date setters relabel incoming values as UTC, and every setter except TimeStamp stores
 * and notifies only when the value changes.
 */
namespace Domain.entity {
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [Table]
    public class PedidoDeRacao : BasicEntity {
        // Fields
        private int id;
        private byte[] timeStamp;
        private DateTime PdataDeEmissao;
        private DateTime? PdataDeCancelamento;

        private int idGranja;
        private string observacao;
        private string nomeDaGranja;

        /// <summary>
        /// The item list is not a column and nothing in this class creates it, so it is null until
        /// assigned; its setter compares lists by reference, not by content.
        /// </summary>
        private BindingList<ItemDePedidoDeRacao> itens;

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
        public DateTime DataDeEmissao {
            get {
                return this.PdataDeEmissao;
            }
            set {
                // DateTime.Equals ignores Kind, so a value with the same ticks as the stored date
                // is skipped and the stored value keeps Kind Utc.
                if (!DateTime.Equals(this.PdataDeEmissao, value)) {
                    this.PdataDeEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    this.OnPropertyChanged("DataDeEmissao");
                }
            }
        }

        [Column]
        public DateTime? DataDeCancelamento {
            get {
                return this.PdataDeCancelamento;
            }
            set {
                if (!Nullable.Equals<DateTime>(this.PdataDeCancelamento, value)) {
                    // A null clears the cancellation date as given; a present date is relabelled
                    // UTC without shifting its clock time, so 14:30 Local becomes 14:30 Utc.
                    this.PdataDeCancelamento = (value == null) ? value : new DateTime?(DateTime.SpecifyKind(value.Value, DateTimeKind.Utc));
                    this.OnPropertyChanged("DataDeCancelamento");
                }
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
        public string Observacao {
            get {
                return this.observacao;
            }
            set {
                // Ordinal, case-sensitive comparison; null and an empty string are different
                // values here, so switching between them stores the new value and notifies.
                if (!string.Equals(this.observacao, value, StringComparison.Ordinal)) {
                    this.observacao = value;
                    this.OnPropertyChanged("Observacao");
                }
            }
        }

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

        public BindingList<ItemDePedidoDeRacao> Itens {
            get {
                return this.itens;
            }
            set {
                if (this.itens != value) {
                    this.itens = value;
                    this.OnPropertyChanged("Itens");
                }
            }
        }
    }
}
