/*
 * Maps a ClienteFornecedorCategoria row that pairs an IdClienteFornecedor with an IdCategoria, one
 * row per pairing, as LINQ to SQL columns. Both id setters notify through OnPropertyChanged only
 * on a real change, while TimeStamp notifies on every assignment. Nothing here checks that the ids
 * point to existing rows or that a pairing is not stored twice.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ClienteFornecedorCategoria")]
    public class ClienteFornecedorCategoriaEntity : BasicEntity
    {
        int _Id;
        byte[] _timeStamp;
        int _IdClienteFornecedor;
        int _IdCategoria;

        /// <summary>
        /// The database generates this key, which is separate from the two ids the row links.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this._Id; }
            set
            {
                if (this._Id != value)
                {
                    this._Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return this._timeStamp; }
            set
            {
                this._timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public int IdClienteFornecedor
        {
            get { return this._IdClienteFornecedor; }
            set
            {
                if (this._IdClienteFornecedor != value)
                {
                    this._IdClienteFornecedor = value;
                    OnPropertyChanged("IdClienteFornecedor");
                }
            }
        }

        /// <summary>
        /// This is the category side of the pairing, and a new instance carries 0 until it is set.
        /// </summary>
        [Column]
        public int IdCategoria
        {
            get { return this._IdCategoria; }
            set
            {
                if (this._IdCategoria != value)
                {
                    this._IdCategoria = value;
                    OnPropertyChanged("IdCategoria");
                }
            }
        }
    }
}
