/*
 * Maps a Tag row that holds only a name besides the generated key and the version column. Change
 * notification goes through the inherited OnPropertyChanged. The Nome setter notifies only when
 * the ordinal comparison finds a difference, and TimeStamp notifies on every set.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;


namespace Domain.entity
{
    [Table(Name = "Tag")]
    public class TagEntity : BasicEntity
    {
        int _Id;
        byte[] _timeStamp;
        string _Nome;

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

        /// <summary>
        /// LINQ to SQL checks this version column when it updates the row.
        /// </summary>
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
                if (!String.Equals(this._Nome, value, StringComparison.Ordinal))
                {
                    this._Nome = value;
                    OnPropertyChanged("Nome");
                }
            }
        }
    }
}
