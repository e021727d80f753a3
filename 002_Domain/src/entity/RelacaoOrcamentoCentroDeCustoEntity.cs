/*
 * Maps a row of the RelacaoOrcamentoCentroDeCusto table through LINQ to SQL. The row holds its own
 * generated Id and row version plus two integer ids, IdOrcamento and IdCentro. Both ids are plain
 * columns with no Association attribute, so nothing in this class stops two rows from holding the
 * same pair, or an id from matching no row.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table(Name = "RelacaoOrcamentoCentroDeCusto")]
    public class RelacaoOrcamentoCentroDeCustoEntity : BasicEntity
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
        /// LINQ to SQL compares this version on update or delete and reports a conflict if the row
        /// changed after it was read.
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
        public Int32 IdOrcamento
        {
            get
            {
                return _idOrcamento;
            }
            set
            {
                // Assigning the same id again raises no notification. Only a different value is
                // stored and reported.
                if (_idOrcamento != value)
                {
                    _idOrcamento = value;
                    OnPropertyChanged("IdOrcamento");
                }
            }
        }
        
        [Column]
        public Int32 IdCentro
        {
            get
            {
                return _idCentro;
            }
            set
            {
                if (_idCentro != value)
                {
                    _idCentro = value;
                    OnPropertyChanged("IdCentro");
                }
            }
        }
        
        private Int32 _id;
        private Byte[] _timeStamp;
        private Int32 _idOrcamento;
        private Int32 _idCentro;
    }
}
