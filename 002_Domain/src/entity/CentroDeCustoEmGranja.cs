/*
 * CentroDeCustoEmGranja persists a link between an IdGranja and an IdCentroDeCusto through LINQ to
 * SQL, with a database-generated Id and a row-version TimeStamp. It also carries two display names
 * and an IdUnidadeDeNegocio that are not mapped to columns. Setters follow the same
 * guard-then-notify pattern: an unchanged value returns early, and otherwise the field is stored
 * and OnPropertyChanged is raised.
 */
using System.Data.Linq.Mapping;  
namespace Domain.entity {
    /// <summary>
    /// Tabela associativa entre a granja e os seus respectivos centros de custo.
    /// </summary>
	[Table(Name="CentroDeCustoEmGranja")]
	public class CentroDeCustoEmGranja : BasicEntity {
        private int idCentroDeCustoEmGranja;
        private byte[] timeStamp;
        private int idGranja;
        private int idCentroDeCusto;
        private string nomeDaGranja;
        private string nomeDoCentroDeCusto;
        private int? idUnidadeDeNegocio;

		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id {
            get { return idCentroDeCustoEmGranja; }
			set { 
                if(idCentroDeCustoEmGranja == value) return;
				idCentroDeCustoEmGranja = value; 
                OnPropertyChanged("Id");
                }
		}

		[Column(IsVersion=true)]
		public override byte[] TimeStamp {
            get { return timeStamp;}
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
        public int IdCentroDeCusto {
            get { return idCentroDeCusto; }
            set {
                if(idCentroDeCusto == value) return;
                idCentroDeCusto = value;
                OnPropertyChanged("IdCentroDeCusto");
            }
        }

        /// <summary>
        /// Unmapped, as is NomeDoCentroDeCusto, so both stay null after a load until a caller fills
        /// them.
        /// </summary>
        public string NomeDaGranja {
            get { return nomeDaGranja; }
            set {
                if(nomeDaGranja == value) return;
                nomeDaGranja = value;
                OnPropertyChanged("NomeDaGranja");
            }
        }

        public string NomeDoCentroDeCusto {
            get { return nomeDoCentroDeCusto; }
            set {
                if(nomeDoCentroDeCusto == value) return;
                nomeDoCentroDeCusto = value;
                OnPropertyChanged("NomeDoCentroDeCusto");
            }
        }

        /// <summary>
        /// Not a column here, so this value is never read from or saved to this table and stays
        /// null unless a caller sets it.
        /// </summary>
        public int? IdUnidadeDeNegocio {
            get { return idUnidadeDeNegocio; }
            set {
                if(idUnidadeDeNegocio == value) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }
	}
}
