/*
 * Maps one row of the Orcamento table through LINQ to SQL. The row holds an integer Numero and
 * Versao, a Titulo, a date range and an Abrangencia string. Setters store a value and raise the
 * inherited OnPropertyChanged only when it differs from the current one. The exception is
 * TimeStamp, which raises on every assignment. Loading a row runs these same setters, because the
 * Column attributes name no Storage field.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    [Table(Name = "Orcamento")]
    public class OrcamentoEntity : BasicEntity
    {
        /// <summary>
        /// The key is generated by the database, so an entity not yet inserted has Id 0.
        /// </summary>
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
        /// The row version lets LINQ to SQL detect, on update or delete, that another writer
        /// changed the row after it was read.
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
        public Int32 Numero
        {
            get
            {
                return _numero;
            }
            set
            {
                if (_numero != value)
                {
                    _numero = value;
                    OnPropertyChanged("Numero");
                }
            }
        }
        
        /// <summary>
        /// Versao here is an Int32 column, not the string Versao of BoletimDeVersaoEntity. Numero
        /// and Versao are independent, and this class increments neither.
        /// </summary>
        [Column]
        public Int32 Versao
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
        public String Titulo
        {
            get
            {
                return _titulo;
            }
            set
            {
                if (_titulo != value)
                {
                    _titulo = value;
                    OnPropertyChanged("Titulo");
                }
            }
        }
        
        [Column]
        public DateTime DataInicial
        {
            get
            {
                return _dataInicial;
            }
            set
            {
                if (_dataInicial != value)
                {
                    // Both ends of the range are relabelled as Utc without shifting, so 00:00
                    // Local is stored as 00:00 Utc. A value that differs only in Kind counts as
                    // unchanged.
                    _dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataInicial");
                }
            }
        }
        
        [Column]
        public DateTime DataFinal
        {
            get
            {
                return _dataFinal;
            }
            set
            {
                // No check ties DataFinal to DataInicial, so a range whose end comes before its
                // start is stored as set.
                if (_dataFinal != value)
                {
                    _dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataFinal");
                }
            }
        }
        
        [Column]
        public String Abrangencia
        {
            get
            {
                return _abrangencia;
            }
            set
            {
                if (_abrangencia != value)
                {
                    _abrangencia = value;
                    OnPropertyChanged("Abrangencia");
                }
            }
        }
        
        private Int32 _id;
        private Byte[] _timeStamp;
        private Int32 _numero;
        private Int32 _versao;
        private String _titulo;
        private DateTime _dataInicial;
        private DateTime _dataFinal;
        private String _abrangencia;
    }
}
