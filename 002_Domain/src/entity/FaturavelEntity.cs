/*
 * Holds one billable row for LINQ to SQL, mapped column by column through attributes, so a data
 * context can read it, track it and write it back. Every setter but TimeStamp returns early when
 * the new value equals the stored one. Otherwise it stores the value and calls OnPropertyChanged
 * with the property's name, so that string must follow any rename. No property computes another:
 * quantity, unit price, total, adjustment and the materials and services split are each stored as
 * given.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
    /// <summary>
    /// Billable item (an instalment of a service contract, a sale, a receipt item...) waiting to be
    /// invoiced. The class name differs from its table, so the table name is set explicitly.
    /// </summary>
    [Table(Name = "Faturavel")]
    public class FaturavelEntity : BasicEntity {

        private int id;
        private byte[] timeStamp;
        private int idEmpresa;
        private int idCliente;
        private int idSacado;
        private string origem;
        private int idOrigem;
        private string descricao;
        private decimal quantidade;
        private string unidadeDeMedida;
        private decimal valorUnitario;
        private decimal valorTotal;
        private DateTime dataDeVencimento;
        private int? idItemDeNotaFiscal;
        private int? idItemDeRecibo;
        private string situacao;
        private decimal? valorMateriais;
        private decimal? valorServicos;
        private string numeroDaNotaDeEmpenho;
        private string numeroDaDotacao;
        private string nomeDoDepartamento;
        private string nomeDaUnidade;
        private string nomeDoCentroDeCustos;
        private string placaOuIdentificacao;
        private DateTime? dataDeCriacao;
        private decimal valorAjuste;
        private string observacoes;

        /// <summary>
        /// The database assigns this key on insert, so a new row keeps 0 here until the data
        /// context submits it and writes the generated value back.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id {
            get { return id; }
            set {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// LINQ to SQL uses this version column for optimistic concurrency: an update fails with a
        /// change conflict when the stored version no longer matches. There is no equality guard,
        /// and arrays would compare by reference anyway, so each assignment raises the
        /// notification.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp {
            get { return timeStamp; }
            set {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdEmpresa {
            get { return idEmpresa; }
            set {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public int IdCliente {
            get { return idCliente; }
            set {
                if (idCliente == value) return;
                idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        [Column]
        public int IdSacado {
            get { return idSacado; }
            set {
                if (idSacado == value) return;
                idSacado = value;
                OnPropertyChanged("IdSacado");
            }
        }

        /// <summary>
        /// Origem is free text and IdOrigem a plain int, and nothing in this class checks that the
        /// pair names an existing record. The string guard compares ordinally, so "A" and "a" count
        /// as different values and the change is stored.
        /// </summary>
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
        public int IdOrigem {
            get { return idOrigem; }
            set {
                if (idOrigem == value) return;
                idOrigem = value;
                OnPropertyChanged("IdOrigem");
            }
        }

        [Column]
        public string Descricao {
            get { return descricao; }
            set {
                if (descricao == value) return;
                descricao = value;
                OnPropertyChanged("Descricao");
            }
        }

        /// <summary>
        /// The decimal guard compares value, not scale: with 1.0 stored, assigning 1.00 returns
        /// early, keeps the old scale and raises nothing.
        /// </summary>
        [Column]
        public decimal Quantidade {
            get { return quantidade; }
            set {
                if (quantidade == value) return;
                quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        [Column]
        public string UnidadeDeMedida {
            get { return unidadeDeMedida; }
            set {
                if (unidadeDeMedida == value) return;
                unidadeDeMedida = value;
                OnPropertyChanged("UnidadeDeMedida");
            }
        }

        [Column]
        public decimal ValorUnitario {
            get { return valorUnitario; }
            set {
                if (valorUnitario == value) return;
                valorUnitario = value;
                OnPropertyChanged("ValorUnitario");
            }
        }

        /// <summary>
        /// ValorTotal is not derived here. Setting Quantidade to 2 and ValorUnitario to 5 leaves
        /// ValorTotal at whatever was last assigned, so callers must set it to 10 themselves.
        /// </summary>
        [Column]
        public decimal ValorTotal {
            get { return valorTotal; }
            set {
                if (valorTotal == value) return;
                valorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a value that differs just in Kind (local
        /// versus UTC) counts as unchanged and is not stored.
        /// </summary>
        [Column]
        public DateTime DataDeVencimento {
            get { return dataDeVencimento; }
            set {
                if (dataDeVencimento == value) return;
                dataDeVencimento = value;
                OnPropertyChanged("DataDeVencimento");
            }
        }

        /// <summary>
        /// A null here is written as NULL. Lifted == treats two nulls as equal and null against any
        /// number as different, so clearing an id that was set raises the notification once.
        /// </summary>
        [Column]
        public int? IdItemDeNotaFiscal {
            get { return idItemDeNotaFiscal; }
            set {
                if (idItemDeNotaFiscal == value) return;
                idItemDeNotaFiscal = value;
                OnPropertyChanged("IdItemDeNotaFiscal");
            }
        }

        [Column]
        public int? IdItemDeRecibo {
            get { return idItemDeRecibo; }
            set {
                if (idItemDeRecibo == value) return;
                idItemDeRecibo = value;
                OnPropertyChanged("IdItemDeRecibo");
            }
        }

        [Column]
        public string Situacao {
            get { return situacao; }
            set {
                if (situacao == value) return;
                situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        /// <summary>
        /// Both parts are nullable and independent of ValorTotal. With 30 in materials and 70 in
        /// services, nothing here checks that the total is 100.
        /// </summary>
        [Column]
        public decimal? ValorMateriais {
            get { return valorMateriais; }
            set {
                if (valorMateriais == value) return;
                valorMateriais = value;
                OnPropertyChanged("ValorMateriais");
            }
        }

        [Column]
        public decimal? ValorServicos {
            get { return valorServicos; }
            set {
                if (valorServicos == value) return;
                valorServicos = value;
                OnPropertyChanged("ValorServicos");
            }
        }

        [Column]
        public string NumeroDaNotaDeEmpenho {
            get { return numeroDaNotaDeEmpenho; }
            set {
                if (numeroDaNotaDeEmpenho == value) return;
                numeroDaNotaDeEmpenho = value;
                OnPropertyChanged("NumeroDaNotaDeEmpenho");
            }
        }

        [Column]
        public string NumeroDaDotacao {
            get { return numeroDaDotacao; }
            set {
                if (numeroDaDotacao == value) return;
                numeroDaDotacao = value;
                OnPropertyChanged("NumeroDaDotacao");
            }
        }

        [Column]
        public string NomeDoDepartamento {
            get { return nomeDoDepartamento; }
            set {
                if (nomeDoDepartamento == value) return;
                nomeDoDepartamento = value;
                OnPropertyChanged("NomeDoDepartamento");
            }
        }

        [Column]
        public string NomeDaUnidade {
            get { return nomeDaUnidade; }
            set {
                if (nomeDaUnidade == value) return;
                nomeDaUnidade = value;
                OnPropertyChanged("NomeDaUnidade");
            }
        }

        [Column]
        public string NomeDoCentroDeCustos {
            get { return nomeDoCentroDeCustos; }
            set {
                if (nomeDoCentroDeCustos == value) return;
                nomeDoCentroDeCustos = value;
                OnPropertyChanged("NomeDoCentroDeCustos");
            }
        }

        [Column]
        public string PlacaOuIdentificacao {
            get { return placaOuIdentificacao; }
            set {
                if (placaOuIdentificacao == value) return;
                placaOuIdentificacao = value;
                OnPropertyChanged("PlacaOuIdentificacao");
            }
        }

        /// <summary>
        /// This class never fills it, so a row built in code keeps it null unless the caller sets
        /// it.
        /// </summary>
        [Column]
        public DateTime? DataDeCriacao {
            get { return dataDeCriacao; }
            set {
                if (dataDeCriacao == value) return;
                dataDeCriacao = value;
                OnPropertyChanged("DataDeCriacao");
            }
        }

        /// <summary>
        /// Non-nullable, so a new instance starts at 0 and the column is always written with a
        /// number.
        /// </summary>
        [Column]
        public decimal ValorAjuste {
            get { return valorAjuste; }
            set {
                if (valorAjuste == value) return;
                valorAjuste = value;
                OnPropertyChanged("ValorAjuste");
            }
        }

        [Column]
        public string Observacoes {
            get { return observacoes; }
            set {
                if (observacoes == value) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        /// <summary>
        /// One text column. The class imposes no separator or format on its contents, so any
        /// splitting is up to the code that reads and writes the value.
        /// </summary>
        private string numerosNFsCanceladas;
        [Column]
        public string NumerosNFsCanceladas {
            get { return numerosNFsCanceladas; }
            set {
                if (numerosNFsCanceladas == value) return;
                numerosNFsCanceladas = value;
                OnPropertyChanged("NumerosNFsCanceladas");
            }
        }
    }
}
