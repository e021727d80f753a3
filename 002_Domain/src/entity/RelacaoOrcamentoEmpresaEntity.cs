/*
 * Maps a row of the RelacaoOrcamentoEmpresa table through LINQ to SQL, pairing an IdOrcamento with
 * an IdEmpresa under its own generated Id and row version. The two ids are plain integer columns
 * with no Association attribute, so duplicate pairs and ids with no matching row are not rejected
 * by this class.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table(Name = "RelacaoOrcamentoEmpresa")]
    public class RelacaoOrcamentoEmpresaEntity : BasicEntity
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
        /// This is the row version that LINQ to SQL checks when updating or deleting the row. Its
        /// setter raises a notification on every assignment.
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
                // Only a value different from the stored one is kept and reported, and an unset id
                // stays 0.
                if (_idOrcamento != value)
                {
                    _idOrcamento = value;
                    OnPropertyChanged("IdOrcamento");
                }
            }
        }
        
        [Column]
        public Int32 IdEmpresa
        {
            get
            {
                return _idEmpresa;
            }
            set
            {
                if (_idEmpresa != value)
                {
                    _idEmpresa = value;
                    OnPropertyChanged("IdEmpresa");
                }
            }
        }
        
        private Int32 _id;
        private Byte[] _timeStamp;
        private Int32 _idOrcamento;
        private Int32 _idEmpresa;
    }
}
