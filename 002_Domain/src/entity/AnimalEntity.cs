/*
 * Maps rows of the LINQ to SQL table Animal. Each property wraps a private field and carries a
 * column attribute. Each setter returns early when the new value equals the old one; otherwise it
 * stores the value and calls the base class's OnPropertyChanged with the property's name.
 * TimeStamp is the exception: it notifies on every assignment.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "Animal")]
    public class AnimalEntity : BasicEntity
    {
        int _Id;
        /// <summary>
        /// The key is generated by the database on insert, so a new instance holds 0 until LINQ to
        /// SQL writes the assigned value back.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value)
                    return;
                _Id = value;
                OnPropertyChanged("Id");
            }
        }
        byte[] _TimeStamp;

        /// <summary>
        /// LINQ to SQL uses this version column to detect concurrent edits. The setter has no
        /// equality test, so every assignment notifies, even the same array.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        string _Codigo;

        [Column]
        public string Codigo
        {
            get { return _Codigo; }
            set
            {
                // Ordinal comparison is case-sensitive, so changing "a1" to "A1" notifies. Going
                // from null to null does not notify.
                if (String.Equals(_Codigo, value, StringComparison.Ordinal))
                    return;
                _Codigo = value;
                OnPropertyChanged("Codigo");
            }
        }
        int _IdRaca;

        [Column]
        public int IdRaca
        {
            get { return _IdRaca; }
            set
            {
                if (_IdRaca == value)
                    return;
                _IdRaca = value;
                OnPropertyChanged("IdRaca");
            }
        }
        string _Categoria;

        [Column]
        public string Categoria
        {
            get { return _Categoria; }
            set
            {
                if (String.Equals(_Categoria, value, StringComparison.Ordinal))
                    return;
                _Categoria = value;
                OnPropertyChanged("Categoria");
            }
        }
        string _Procedencia;

        [Column]
        public string Procedencia
        {
            get { return _Procedencia; }
            set
            {
                if (String.Equals(_Procedencia, value, StringComparison.Ordinal))
                    return;
                _Procedencia = value;
                OnPropertyChanged("Procedencia");
            }
        }

        public AnimalEntity() : base() { }
    }
}
