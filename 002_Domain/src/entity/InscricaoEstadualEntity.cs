/*
 * Maps one row of the InscricaoEstadual table through LINQ to SQL: a generated key, a version
 * column, a Numero text, the IdEmpresa reference, a Nome and an Ativa flag. Every setter except
 * TimeStamp's calls the inherited OnPropertyChanged only on an actual change.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "InscricaoEstadual")]
    public class InscricaoEstadualEntity : BasicEntity
    {
        private int id;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this.id; }
            set
            {
                if (this.id != value)
                {
                    this.id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        private byte[] timeStamp;
        /// <summary>
        /// This is the version column LINQ to SQL uses for concurrency checks. It notifies on every
        /// assignment because comparing byte arrays with != would only compare references.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                this.timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

		private string numero;
        [Column]
        public string Numero
        {
            get { return this.numero; }
            set
            {
				if (this.numero != value)
                {
                    this.numero = value;
                    OnPropertyChanged("Numero");
                }
            }
        }

        private int idEmpresa;
        [Column]
        public int IdEmpresa
        {
            get { return this.idEmpresa; }
            set
            {
                if (this.idEmpresa != value)
                {
                    this.idEmpresa = value;
                    OnPropertyChanged("IdEmpresa");
                }
            }
        }

		private string nome;
        [Column]
        public string Nome
        {
            get { return this.nome; }
            set
            {
				if (this.nome != value)
                {
                    this.nome = value;
                    OnPropertyChanged("Nome");
                }
            }
        }

        private bool ativa;
        /// <summary>
        /// The column is declared smallint rather than bit, while the property exposes a bool, so
        /// LINQ to SQL converts between the two types when it reads and writes this column.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Ativa
        {
            get { return this.ativa; }
            set
            {
                if (this.ativa != value)
                {
                    this.ativa = value;
                    OnPropertyChanged("Ativa");
                }
            }
        }

    }
}
