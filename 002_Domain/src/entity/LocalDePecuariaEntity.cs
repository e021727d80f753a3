/*
 * Maps the LocalDePecuaria table to an object through LINQ to SQL attributes, pairing each column
 * with a private field and a property. Setters other than TimeStamp store the value and call
 * OnPropertyChanged with the property's name only when the value differs from the current one. The
 * integer Id-prefixed properties hold other rows' keys as plain numbers. No association attributes
 * are declared, so related rows are not loaded through this class.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "LocalDePecuaria")]
    public class LocalDePecuariaEntity : BasicEntity
    {
        private int _Id;
        private byte[] _TimeStamp;
        private int _IdEmpresa;
        private int _IdItemDeEstoque;
        private int _IdUnidadeDeNegocio;
        private int _IdUnidadeDeMedidaDaCapacidade;
        private string _Nome;
        private bool _Ativo;
        private int _Capacidade;

        /// <summary>
        /// IsDbGenerated leaves the value to the database, so a new object holds 0 here until the
        /// insert returns the generated key.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((this._Id != value))
                {
                    this._Id = value;
                    this.OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Version column: LINQ to SQL compares it on update and raises a conflict when the stored
        /// row version no longer matches this value.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            // There is no comparison here, so each assignment notifies, even when the same array
            // is passed again.
            set
            {
                this._TimeStamp = value;
                this.OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdEmpresa
        {
            get
            {
                return this._IdEmpresa;
            }
            set
            {
                if ((this._IdEmpresa != value))
                {
                    this._IdEmpresa = value;
                    this.OnPropertyChanged("IdEmpresa");
                }
            }
        }

        [Column]
        public int IdItemDeEstoque
        {
            get
            {
                return this._IdItemDeEstoque;
            }
            set
            {
                if ((this._IdItemDeEstoque != value))
                {
                    this._IdItemDeEstoque = value;
                    this.OnPropertyChanged("IdItemDeEstoque");
                }
            }
        }

        [Column]
        public int IdUnidadeDeNegocio
        {
            get
            {
                return this._IdUnidadeDeNegocio;
            }
            set
            {
                if ((this._IdUnidadeDeNegocio != value))
                {
                    this._IdUnidadeDeNegocio = value;
                    this.OnPropertyChanged("IdUnidadeDeNegocio");
                }
            }
        }

        [Column]
        public int IdUnidadeDeMedidaDaCapacidade
        {
            get
            {
                return this._IdUnidadeDeMedidaDaCapacidade;
            }
            set
            {
                if ((this._IdUnidadeDeMedidaDaCapacidade != value))
                {
                    this._IdUnidadeDeMedidaDaCapacidade = value;
                    this.OnPropertyChanged("IdUnidadeDeMedidaDaCapacidade");
                }
            }
        }

        /// <summary>
        /// String inequality compares contents, so a different string instance with the same
        /// characters raises nothing, while null and an empty string count as different values.
        /// </summary>
        [Column]
        public string Nome
        {
            get
            {
                return this._Nome;
            }
            set
            {
                if ((this._Nome != value))
                {
                    this._Nome = value;
                    this.OnPropertyChanged("Nome");
                }
            }
        }

        /// <summary>
        /// DbType declares the server column as smallint, while the property exposes it as bool.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Ativo
        {
            get
            {
                return this._Ativo;
            }
            set
            {
                if ((this._Ativo != value))
                {
                    this._Ativo = value;
                    this.OnPropertyChanged("Ativo");
                }
            }
        }

        /// <summary>
        /// Plain int with no range check, so any value, including 0 or a negative number, is stored
        /// and notified as given.
        /// </summary>
        [Column]
        public int Capacidade
        {
            get
            {
                return this._Capacidade;
            }
            set
            {
                if ((this._Capacidade != value))
                {
                    this._Capacidade = value;
                    this.OnPropertyChanged("Capacidade");
                }
            }
        }
    }
}
