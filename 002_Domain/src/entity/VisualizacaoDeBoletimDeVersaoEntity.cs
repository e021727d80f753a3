/*
 * Maps a row of the VisualizacaoDeBoletimDeVersao table through LINQ to SQL, pairing an IdBoletim
 * with an IdUsuario under its own generated Id and row version. Both ids are plain integer columns
 * with no Association attribute, so this class does not stop the same pair from being stored twice
 * or check that either id exists.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table(Name = "VisualizacaoDeBoletimDeVersao")]
    public class VisualizacaoDeBoletimDeVersaoEntity : BasicEntity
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
        /// The row version lets LINQ to SQL detect a concurrent change on update or delete. Its
        /// setter notifies on every assignment.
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
        public Int32 IdBoletim
        {
            get
            {
                return _idBoletim;
            }
            set
            {
                // Only a value different from the stored one is kept and reported. A new entity's
                // ids remain 0 until they are set.
                if (_idBoletim != value)
                {
                    _idBoletim = value;
                    OnPropertyChanged("IdBoletim");
                }
            }
        }
        
        [Column]
        public Int32 IdUsuario
        {
            get
            {
                return _idUsuario;
            }
            set
            {
                if (_idUsuario != value)
                {
                    _idUsuario = value;
                    OnPropertyChanged("IdUsuario");
                }
            }
        }
        
        private Int32 _id;
        private Byte[] _timeStamp;
        private Int32 _idBoletim;
        private Int32 _idUsuario;
    }
}
