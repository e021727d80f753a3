/*
 * Maps one row of the AssociacaoDeTag table to an object through LINQ to SQL attributes. The row
 * holds a tag id, a screen text, a label text and a required flag. Each setter stores the value
 * and calls the inherited OnPropertyChanged. All setters except TimeStamp first compare with the
 * current value, so assigning an unchanged value raises nothing. Id and TimeStamp override members
 * of BasicEntity, so code that works with the base type reads the key and the row version from
 * here.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;


namespace Domain.entity
{
    [Table(Name = "AssociacaoDeTag")]
    public class AssociacaoDeTagEntity : BasicEntity
    {
        int _Id;
        byte[] _timeStamp;
        int _IdTag;
        string _Tela;
        string _Rotulo;
        bool _Obrigatorio;

        /// <summary>
        /// The database generates the key, so LINQ to SQL fills Id in after an insert, and a new
        /// instance holds 0 until then.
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

        /// <summary>
        /// LINQ to SQL uses this version column for optimistic concurrency checks on update. The
        /// setter has no equality check, so every assignment raises the notification, even one with
        /// the same array.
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
        public string Tela
        {
            get { return this._Tela; }
            set
            {
                // Ordinal comparison is case sensitive and treats null and empty as different.
                // Changing "a" to "A" or null to "" notifies, while null to null does not.
                if (!String.Equals(this._Tela, value, StringComparison.Ordinal))
                {
                    this._Tela = value;
                    OnPropertyChanged("Tela");
                }
            }
        }

        [Column]
        public string Rotulo
        {
            get { return this._Rotulo; }
            set
            {
                if (!String.Equals(this._Rotulo, value, StringComparison.Ordinal))
                {
                    this._Rotulo = value;
                    OnPropertyChanged("Rotulo");
                }
            }
        }

        /// <summary>
        /// The bool is stored in a smallint column, so LINQ to SQL converts between bool and the
        /// column's numeric value.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Obrigatorio
        {
            get { return this._Obrigatorio; }
            set
            {
                if (this._Obrigatorio != value)
                {
                    this._Obrigatorio = value;
                    OnPropertyChanged("Obrigatorio");
                }
            }
        }
    }
}
