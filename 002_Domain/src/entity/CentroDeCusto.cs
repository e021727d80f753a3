using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Cost centre of a business unit (a crop plot, a livestock place, an administrative area...),
    /// with its capacity and production for cost reports.
    /// </summary>
    [Table]
    public class CentroDeCusto : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private string nome;
        private bool ativo;
        private string tipo;
        private int? idUnidade;
        private decimal? capacidade;
        private int? idUnidadeDeMedida;
        private decimal? quantidadeProduzida;
        private int? idItemDeEstoque;
        private string origem;
        private int? idOrigem;
        private string periodo;
        private string nomeDaUnidade;
        private decimal percentagemParaRateio;
        private string nomeDaUnidadeDeMedida;
        private string abreviaturaDaUnidadeDeMedidaDoProduto;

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
        public string Nome {
            get { return nome; }
            set {
                if (nome == value) return;
                nome = value;
                OnPropertyChanged("Nome");
            }
        }

        [Column]
        public bool Ativo {
            get { return ativo; }
            set {
                if (ativo == value) return;
                ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        [Column]
        public string Tipo {
            get { return tipo; }
            set {
                if (tipo == value) return;
                tipo = value;
                OnPropertyChanged("Tipo");
            }
        }

        [Column]
        public int? IdUnidade {
            get { return idUnidade; }
            set {
                if (idUnidade == value) return;
                idUnidade = value;
                OnPropertyChanged("IdUnidade");
            }
        }

        [Column]
        public decimal? Capacidade {
            get { return capacidade; }
            set {
                if (capacidade == value) return;
                capacidade = value;
                OnPropertyChanged("Capacidade");
            }
        }

        [Column]
        public int? IdUnidadeDeMedida {
            get { return idUnidadeDeMedida; }
            set {
                if (idUnidadeDeMedida == value) return;
                idUnidadeDeMedida = value;
                OnPropertyChanged("IdUnidadeDeMedida");
            }
        }

        [Column]
        public decimal? QuantidadeProduzida {
            get { return quantidadeProduzida; }
            set {
                if (quantidadeProduzida == value) return;
                quantidadeProduzida = value;
                OnPropertyChanged("QuantidadeProduzida");
            }
        }

        [Column]
        public int? IdItemDeEstoque {
            get { return idItemDeEstoque; }
            set {
                if (idItemDeEstoque == value) return;
                idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        [Column]
        public string Origem {
            get { return origem; }
            set {
                if (origem == value) return;
                origem = value;
                OnPropertyChanged("Origem");
            }
        }

        [Column]
        public int? IdOrigem {
            get { return idOrigem; }
            set {
                if (idOrigem == value) return;
                idOrigem = value;
                OnPropertyChanged("IdOrigem");
            }
        }

        [Column]
        public string Periodo {
            get { return periodo; }
            set {
                if (periodo == value) return;
                periodo = value;
                OnPropertyChanged("Periodo");
            }
        }

        /// <summary>
        /// Not a column: name of the business unit, filled from joined data for display.
        /// </summary>
        public string NomeDaUnidade {
            get { return nomeDaUnidade; }
            set {
                if (nomeDaUnidade == value) return;
                nomeDaUnidade = value;
                OnPropertyChanged("NomeDaUnidade");
            }
        }

        /// <summary>
        /// Not a column: the share of an apportionment given to this centre, set while the
        /// apportionment is built.
        /// </summary>
        public decimal PercentagemParaRateio {
            get { return percentagemParaRateio; }
            set {
                if (percentagemParaRateio == value) return;
                percentagemParaRateio = value;
                OnPropertyChanged("PercentagemParaRateio");
            }
        }

        /// <summary>
        /// Not a column: name of the capacity unit, filled from joined data for display.
        /// </summary>
        public string NomeDaUnidadeDeMedida {
            get { return nomeDaUnidadeDeMedida; }
            set {
                if (nomeDaUnidadeDeMedida == value) return;
                nomeDaUnidadeDeMedida = value;
                OnPropertyChanged("NomeDaUnidadeDeMedida");
            }
        }

        /// <summary>
        /// Not a column: abbreviation of the unit of the stock item produced, filled from joined
        /// data for display.
        /// </summary>
        public string AbreviaturaDaUnidadeDeMedidaDoProduto {
            get { return abreviaturaDaUnidadeDeMedidaDoProduto; }
            set {
                if (abreviaturaDaUnidadeDeMedidaDoProduto == value) return;
                abreviaturaDaUnidadeDeMedidaDoProduto = value;
                OnPropertyChanged("AbreviaturaDaUnidadeDeMedidaDoProduto");
            }
        }
    }
}
