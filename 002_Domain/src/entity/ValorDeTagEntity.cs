/*
 * Maps a ValorDeTag row that stores a text value against an IdTag, along with the
 * database-generated key and the row version. Setters store and notify only when the value
 * differs. Valor is kept as a string, so the change check compares text: "1" and "01" count as
 * different.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "ValorDeTag")]
    public class ValorDeTagEntity : BasicEntity
    {
        int _Id;
        byte[] _timeStamp;
        int _IdTag;
        string _Valor;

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
        /// A plain int reference, and nothing here checks that a Tag row with this id exists.
        /// </summary>
        [Column]
        public int IdTag
        {
            get { return this._IdTag; }
            set
            {
                if (this._IdTag != value)
                {
                    this._IdTag = value;
                    OnPropertyChanged("IdTag");
                }
            }
        }

        [Column]
        public string Valor
        {
            get { return this._Valor; }
            set
            {
                // Null and empty are distinct here, so clearing a value from null to "" notifies.
                if (!String.Equals(this._Valor, value, StringComparison.Ordinal))
                {
                    this._Valor = value;
                    OnPropertyChanged("Valor");
                }
            }
        }
    }
}
