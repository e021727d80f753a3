using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Monthly inventory of feed at a farm; the consumption of each feed is posted as a stock
    /// withdrawal from the farm's storage location.
    /// </summary>
    [Table]
    public class InventarioDeRacoesEmGranja : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idGranja;
        private int idLocalDeArmazenagem;
        private int idAnoAgricola;
        private int mes;
        private int ano;
        private int idUsuario;
        private string nomeDaGranja;
        private List<InventarioDeRacoesEmGranja.Item> itens;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp; }
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdGranja {
            get { return idGranja; }
            set {
                if (idGranja == value) return;
                idGranja = value;
                OnPropertyChanged("IdGranja");
            }
        }

        [Column]
        public int IdLocalDeArmazenagem {
            get { return idLocalDeArmazenagem; }
            set {
                if (idLocalDeArmazenagem == value) return;
                idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        [Column]
        public int IdAnoAgricola {
            get { return idAnoAgricola; }
            set {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }

        [Column]
        public int Mes {
            get { return mes; }
            set {
                if (mes == value) return;
                mes = value;
                OnPropertyChanged("Mes");
            }
        }

        [Column]
        public int Ano {
            get { return ano; }
            set {
                if (ano == value) return;
                ano = value;
                OnPropertyChanged("Ano");
            }
        }

        [Column]
        public int IdUsuario {
            get { return idUsuario; }
            set {
                if (idUsuario == value) return;
                idUsuario = value;
                OnPropertyChanged("IdUsuario");
            }
        }

        /// <summary>
        /// Not a column: filled from the farm for display.
        /// </summary>
        public string NomeDaGranja {
            get { return nomeDaGranja; }
            set {
                if (nomeDaGranja == value) return;
                nomeDaGranja = value;
                OnPropertyChanged("NomeDaGranja");
            }
        }

        /// <summary>
        /// Not a column: computed from the stock movements of the month, one per feed.
        /// </summary>
        public List<InventarioDeRacoesEmGranja.Item> Itens {
            get { return itens; }
            set {
                if (itens == value) return;
                itens = value;
                OnPropertyChanged("Itens");
            }
        }

        /// <summary>
        /// Zero-padded month/year, for example "07/2020".
        /// </summary>
        public string DescricaoDoMesEAno {
            get { return string.Format("{0}/{1}", Mes.ToString("00"), Ano.ToString("0000")); }
        }

        /// <summary>
        /// Balance of one feed in the month. It is not a table: every value comes from the stock
        /// movements except Consumo, which the user enters.
        /// </summary>
        public class Item {
            public int IdGrupoDeEstoque { get; set; }

            public int IdItemDeEstoque { get; set; }

            public int IdUnidadeDeMedida { get; set; }

            public string NomeDoItemDeEstoque { get; set; }

            public decimal SaldoAnterior { get; set; }

            public decimal Entradas { get; set; }

            public decimal OutrasSaidas { get; set; }

            public decimal Consumo { get; set; }

            public decimal SaldoAtual { get; set; }

            public decimal PercentagemMilhoSeco { get; set; }

            public decimal PercentagemMilhoUmido { get; set; }
        }
    }
}
