/*
 * Maps a row of the RelacaoOrcamentoUnidadeDeNegocio table through LINQ to SQL, pairing an
 * IdOrcamento with an IdUnidade under its own generated Id and row version. The pair is held in
 * plain integer columns with no Association attribute, so this class neither navigates to other
 * rows nor prevents duplicate pairs.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table(Name = "RelacaoOrcamentoUnidadeDeNegocio")]
    public class RelacaoOrcamentoUnidadeDeNegocioEntity : BasicEntity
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
        /// LINQ to SQL uses this version on update and delete to detect that the row changed after
        /// it was read. Unlike the id setters, it notifies on every assignment.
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
                if (_idOrcamento != value)
                {
                    _idOrcamento = value;
                    OnPropertyChanged("IdOrcamento");
                }
            }
        }
        
        [Column]
        public Int32 IdUnidade
        {
            get
            {
                return _idUnidade;
            }
            set
            {
                // A repeated value is ignored, and only a change is stored and reported through
                // OnPropertyChanged.
                if (_idUnidade != value)
                {
                    _idUnidade = value;
                    OnPropertyChanged("IdUnidade");
                }
            }
        }
        
        private Int32 _id;
        private Byte[] _timeStamp;
        private Int32 _idOrcamento;
        private Int32 _idUnidade;
    }
}
