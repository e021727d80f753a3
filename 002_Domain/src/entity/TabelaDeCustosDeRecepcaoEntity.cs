/*
 * Maps a TabelaDeCustosDeRecepcao row: a name, an active flag and an IdItemDeEstoque, plus the
 * generated key and version. Every setter except TimeStamp returns early when the value is
 * unchanged, so OnPropertyChanged fires only for real edits. TimeStamp fires on each assignment,
 * including when LINQ to SQL refreshes it through the property after a write.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;


namespace Domain.entity
{
    [Table(Name = "TabelaDeCustosDeRecepcao")]
    public class TabelaDeCustosDeRecepcaoEntity : BasicEntity
    {
        int _Id;
        byte[] _timeStamp;
        int _IdItemDeEstoque;
        string _Nome;
        bool _Ativa;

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

        /// <summary>
        /// This is a plain int, so an unset reference reads as 0 rather than null.
        /// </summary>
        [Column]
        public int IdItemDeEstoque
        {
            get { return this._IdItemDeEstoque; }
            set
            {
                if (this._IdItemDeEstoque != value)
                {
                    this._IdItemDeEstoque = value;
                    OnPropertyChanged("IdItemDeEstoque");
                }
            }
        }

        [Column]
        public string Nome
        {
            get { return this._Nome; }
            set
            {
                if (!String.Equals(this._Nome, value, StringComparison.Ordinal))
                {
                    this._Nome = value;
                    OnPropertyChanged("Nome");
                }
            }
        }

        /// <summary>
        /// Stored as smallint and exposed as bool.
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
