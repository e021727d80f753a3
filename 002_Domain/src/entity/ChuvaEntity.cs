/*
 * Maps a Chuva row: a date, an IdPluviometro value and an optional integer value, plus the
 * generated key and the row version. Properties notify through the inherited OnPropertyChanged
 * when their value changes, and TimeStamp notifies on every assignment. Valor is nullable, so a
 * NULL in the column comes back as null rather than 0.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "Chuva")]
    public class ChuvaEntity : BasicEntity
    {
        int _Id;
        byte[] _timeStamp;
        DateTime _Data;
        int _IdPluviometro;
        int? _Valor;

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
        /// LINQ to SQL uses this row version to detect concurrent edits when the row is updated.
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
        public DateTime Data
        {
            get { return this._Data; }
            set
            {
                // DateTime.Equals compares ticks only. Assigning the same instant with a different
                // Kind raises no notification and keeps the stored Kind.
                if (!DateTime.Equals(this._Data, value))
                {
                    this._Data = value;
                    OnPropertyChanged("Data");
                }
            }
        }

        [Column]
        public int IdPluviometro
        {
            get { return this._IdPluviometro; }
            set
            {
                if (this._IdPluviometro != value)
                {
                    this._IdPluviometro = value;
                    OnPropertyChanged("IdPluviometro");
                }
            }
        }

        [Column]
        public int? Valor
        {
            get { return this._Valor; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null versus 0 as different, so
                // clearing a value of 0 to null notifies.
                if (Nullable.Equals(this._Valor, value) == false)
                {
                    this._Valor = value;
                    OnPropertyChanged("Valor");
                }
            }
        }
    }
}
