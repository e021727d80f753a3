/*
 * Maps one row of the BoletimDeVersao table through LINQ to SQL attributes, holding a version
 * string and a date. Each setter stores its value and calls the inherited OnPropertyChanged with
 * the property's own name as a literal, so renaming a property means renaming that literal too.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table(Name = "BoletimDeVersao")]
    public class BoletimDeVersaoEntity : BasicEntity
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// IsVersion makes LINQ to SQL check this value on update and delete, so a row changed
        /// since it was read gives a change conflict instead of being overwritten.
        /// </summary>
        [Column(IsVersion = true)]
        public override Byte[] TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        
        [Column]
        public String Versao
        {
            get
            {
                return _versao;
            }
            set
            {
                if (_versao != value)
                {
                    _versao = value;
                    OnPropertyChanged("Versao");
                }
            }
        }
        
        [Column]
        public DateTime Data
        {
            get
            {
                return _data;
            }
            set
            {
                if (_data != value)
                {
                    // SpecifyKind only relabels the value, so 14:00 with Local kind is stored as
                    // 14:00 Utc and is not shifted by the offset.
                    _data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("Data");
                }
            }
        }
        
        private Int32 _id;
        private Byte[] _timeStamp;
        private String _versao;
        private DateTime _data;
    }
}
