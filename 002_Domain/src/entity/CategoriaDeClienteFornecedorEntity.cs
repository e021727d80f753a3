/*
 * Maps a row of CategoriaDeClienteFornecedor, a named category with an active flag, onto LINQ to
 * SQL column properties. A setter updates its backing field and calls OnPropertyChanged only when
 * the value really differs. TimeStamp is the one property that notifies on every set.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "CategoriaDeClienteFornecedor")]
    public class CategoriaDeClienteFornecedorEntity : BasicEntity
    {
        int _Id;
        byte[] _timeStamp;
        string _Nome;
        bool _Ativa;

        /// <summary>
        /// The database assigns this key on insert, and setting the same id again raises no
        /// notification.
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
        public string Nome
        {
            get { return this._Nome; }
            set
            {
                // The name is compared ordinally, so a change of case alone counts as a change and
                // notifies.
                if (!String.Equals(this._Nome, value, StringComparison.Ordinal))
                {
                    this._Nome = value;
                    OnPropertyChanged("Nome");
                }
            }
        }

        /// <summary>
        /// The value lives in a smallint column but is exposed as a bool.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Ativa
        {
            get { return this._Ativa; }
            set
            {
                if (this._Ativa != value)
                {
                    this._Ativa = value;
                    OnPropertyChanged("Ativa");
                }
            }
        }
    }
}
