/*
 * BateladaDeRacao maps a row of the BateladaDeRacao table through LINQ to SQL and adds unmapped
 * in-memory data: the item name, the Destinos list, a summary flag, NomesDasGranjas and stock
 * movements. Setters skip unchanged values and raise OnPropertyChanged. Setters that feed a
 * derived property also raise the derived name. As a result, Caption refreshes when
 * NumeroDaBatelada, QuantidadeAProduzir or NomeDoItemDeEstoque changes, and QuantidadeDestinada
 * refreshes when IsSummary or Destinos is replaced. QuantidadeDestinada returns either a stored
 * number or a live sum over Destinos, chosen by IsSummary.
 */
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using Domain.type;
using System;
using System.Runtime.Serialization;
using RENRAVO.Infra.TypeExtension;
namespace Domain.entity {

	[Table(Name = "BateladaDeRacao")]
    public class BateladaDeRacao : BasicEntity {

        private int numeroDaBatelada;
        private DateTime dataDeProducao;
        private int idBatelada;
        private byte[] timeStamp;
        private int idDoItemDeEstoque;
        private int quantidadeAProduzir;
        private int quantidadeProduzida;
        private bool isAvulsa;
        private string observacoes;
        /// <summary>
        /// Initialized to an empty list, so a new non-summary instance reports a
        /// QuantidadeDestinada of 0 instead of needing a list to be assigned first.
        /// </summary>
        private List<DestinoDeBatelada> destinos = new List<DestinoDeBatelada>();
        private string nomeDoItemDeEstoque;
        private bool isSummary;
        private int quantidadeDestinada;
        private string nomesDasGranjas;
        private List<MovimentoDeEstoque> movimentosDeEstoque;

		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id {
            get {return idBatelada;}
			set {
                if(idBatelada == value) return;
				idBatelada = value; 
                OnPropertyChanged("Id");
                }
        }

		[Column(IsVersion=true)]
		public override byte[] TimeStamp {
            get {return timeStamp;}
			set { 
				timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        } 

        [Column]
        public DateTime DataDeProducao {
            get { return dataDeProducao; }
            set {
                if(dataDeProducao == value) return;
                // The value is relabelled as UTC without moving its clock time. The equality check
                // ignores Kind, so re-setting the same instant with another Kind changes nothing.
                dataDeProducao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataDeProducao");
            }
        }

        [Column]
        public int NumeroDaBatelada {
            get { return numeroDaBatelada; }
            set {
                if(numeroDaBatelada == value) return;
                numeroDaBatelada = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("NumeroDaBatelada");
            }
        }

        /// <summary>
        /// A Column with no Name takes the member name, so the database column is idItemDeEstoque
        /// while the backing field is idDoItemDeEstoque. The notification uses the property's
        /// spelling.
        /// </summary>
        [Column]
        public int idItemDeEstoque {
            get {  return idDoItemDeEstoque; }
            set {
                if(idDoItemDeEstoque == value) return;
                idDoItemDeEstoque = value;
                OnPropertyChanged("idItemDeEstoque");
            }
        }

        [Column]
        public int QuantidadeAProduzir {
            get { return quantidadeAProduzir; }
            set {
                if(quantidadeAProduzir == value) return;
                quantidadeAProduzir = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("QuantidadeAProduzir");
            }
        }

        [Column]
        public int QuantidadeProduzida {
            get { return quantidadeProduzida; }
            set {
                if(quantidadeProduzida == value) return;
                quantidadeProduzida = value;
                OnPropertyChanged("QuantidadeProduzida");
            }
        }

        /// <summary>
        /// DbType int stores this bool in an integer column instead of a bit.
        /// </summary>
        [Column(DbType="int")]
        public bool IsAvulsa {
            get { return isAvulsa; }
            set {
                if(isAvulsa == value) return;
                isAvulsa = value;
                OnPropertyChanged("IsAvulsa");
            }
        }

        [Column]
        public string Observacoes {
            get { return observacoes; }
            set {
                if(observacoes == value) return;
                observacoes = value;
                OnPropertyChanged("Observacoes");
            }
        }

        public override string Caption {
            // Composed on every read from number, item name and planned quantity, using the "{0} -
            // {1} - {2} KG" pattern. The quantity is cast to decimal so that the Formatted
            // extension with "###,###.##" can be applied.
            get {return string.Format("{0} - {1} - {2} KG", NumeroDaBatelada, NomeDoItemDeEstoque, ((decimal)QuantidadeAProduzir).Formatted("###,###.##")); }
        }

        public string NomeDoItemDeEstoque {
            get { return nomeDoItemDeEstoque; }
            set {
                if(nomeDoItemDeEstoque == value) return;
                nomeDoItemDeEstoque = value;
                OnPropertyChanged("Caption");
                OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }

        public bool IsSummary {
            get { return isSummary; }
            set {
                if(isSummary == value) return;
                isSummary = value;
                OnPropertyChanged("QuantidadeDestinada");
                OnPropertyChanged("IsSummary");
            }
        }

        public List<DestinoDeBatelada> Destinos {
            get { return destinos; }
            set {
                if(destinos == value) return;
                destinos = value;
                OnPropertyChanged("QuantidadeDestinada");
                OnPropertyChanged("Destinos");
            }
        }

        public int QuantidadeDestinada {
            // In summary mode the stored number is returned unchanged. Otherwise the getter sums
            // Quantidade over destinations whose State is not DELETED. Example: destinations of
            // 100, 200 marked DELETED, and 50 give 150.
            get {
                return IsSummary
                    ? quantidadeDestinada
                    : (from destino in destinos where destino.State != State.DELETED select destino).Sum(
                        destino => destino.Quantidade);
            }
            // The setter only writes the stored field, which the getter reads just while IsSummary
            // is true. Setting it on a non-summary batch raises a notification but does not change
            // the value read back.
            set {
                if(quantidadeDestinada == value) return;
                quantidadeDestinada = value;
                OnPropertyChanged("QuantidadeDestinada");
            }
        }

        public string NomesDasGranjas {
            get { return nomesDasGranjas; }
            set {
                if(nomesDasGranjas == value) return;
                nomesDasGranjas = value;
                OnPropertyChanged("NomesDasGranjas");
            }
        }

        /// <summary>
        /// IgnoreDataMember leaves this list out of DataContract serialization. It has no Column
        /// either, so it is neither persisted nor sent.
        /// </summary>
        [IgnoreDataMember]
        public List<MovimentoDeEstoque> MovimentosDeEstoque {
            get { return movimentosDeEstoque; }
            set {
                if(movimentosDeEstoque == value) return;
                movimentosDeEstoque = value;
                OnPropertyChanged("MovimentosDeEstoque");
            }
        }
    }
}
