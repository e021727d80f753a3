/*
 * Maps a Pluviometro row through LINQ to SQL attributes. The row holds a name, an IdFazenda
 * reference and an active flag. Setters compare before storing and notify through
 * OnPropertyChanged only on a change, except TimeStamp, which notifies on every assignment.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "Pluviometro")]
    public class PluviometroEntity : BasicEntity
    {
        int _Id;
        byte[] _timeStamp;
        string _Nome;
        int _IdFazenda;
        bool _Ativo;

        /// <summary>
        /// The database fills in this key after an insert, so 0 marks an instance not yet saved.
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
                // The check is ordinal and case sensitive, so a difference only in case or in
                // surrounding spaces still counts as a change.
                if (!String.Equals(this._Nome, value, StringComparison.Ordinal))
                {
                    this._Nome = value;
                    OnPropertyChanged("Nome");
                }
            }
        }

        [Column]
        public int IdFazenda
        {
            get { return this._IdFazenda; }
            set
            {
                if (this._IdFazenda != value)
                {
                    this._IdFazenda = value;
                    OnPropertyChanged("IdFazenda");
                }
            }
        }

        /// <summary>
        /// A bool property backed by a smallint column.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Ativo
        {
            get { return this._Ativo; }
            set
            {
                if (this._Ativo != value)
                {
                    this._Ativo = value;
                    OnPropertyChanged("Ativo");
                }
            }
        }
    }
}
