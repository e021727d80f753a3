/*
 * Maps one row of the BoletoBancario table through LINQ to SQL. The row holds three integer ids,
 * bank, agency and account codes, two NossoNumero strings, the Sacado name, CNPJ, CPF and address
 * strings, two dates, seven decimal amounts and free text fields. Every setter except TimeStamp's
 * compares the new value with the stored one, and only on a difference stores it and calls the
 * inherited OnPropertyChanged with the property's name. No Column attribute names a Storage field,
 * so LINQ to SQL reads and writes these public properties, and loading a row also runs the
 * setters. Nothing in the class computes or validates a value.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Table binds the class to the BoletoBancario table, and each Column without a Name maps to
    /// the column with the same name as its property.
    /// </summary>
    [Table(Name = "BoletoBancario")]
    public class BoletoBancarioEntity : BasicEntity
    {
        /// <summary>
        /// IsDbGenerated leaves the key to the database. A new entity keeps Id 0 until it is
        /// inserted, and LINQ to SQL then writes the generated value back through this setter.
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
        /// IsVersion marks this as the row version that LINQ to SQL compares on update and delete
        /// to detect a row changed by someone else since it was read.
        /// </summary>
        [Column(IsVersion = true)]
        public override Byte[] TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            // This setter has no equality test, so every assignment raises the notification, even
            // one that assigns the same array again.
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        
        /// <summary>
        /// IdContaCorrente, IdEmpresa and IdContaAReceber are plain integer columns with no
        /// Association attribute, so this mapping gives no navigation to other entities. An id that
        /// is never set stays 0.
        /// </summary>
        [Column]
        public Int32 IdContaCorrente
        {
            get
            {
                return _idContaCorrente;
            }
            set
            {
                if (_idContaCorrente != value)
                {
                    _idContaCorrente = value;
                    OnPropertyChanged("IdContaCorrente");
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
        
        /// <summary>
        /// String setters use the string != operator, which compares content ordinally. Assigning
        /// "A" over a stored "A" raises nothing, while assigning null over "" counts as a change
        /// and is stored.
        /// </summary>
        [Column]
        public String CodigoDoBanco
        {
            get
            {
                return _codigoDoBanco;
            }
            set
            {
                if (_codigoDoBanco != value)
                {
                    _codigoDoBanco = value;
                    OnPropertyChanged("CodigoDoBanco");
                }
            }
        }
        
        [Column]
        public String CodigoDaAgencia
        {
            get
            {
                return _codigoDaAgencia;
            }
            set
            {
                if (_codigoDaAgencia != value)
                {
                    _codigoDaAgencia = value;
                    OnPropertyChanged("CodigoDaAgencia");
                }
            }
        }
        
        [Column]
        public String NumeroDaContaCorrente
        {
            get
            {
                return _numeroDaContaCorrente;
            }
            set
            {
                if (_numeroDaContaCorrente != value)
                {
                    _numeroDaContaCorrente = value;
                    OnPropertyChanged("NumeroDaContaCorrente");
                }
            }
        }
        
        [Column]
        public String CodigoDoCedente
        {
            get
            {
                return _codigoDoCedente;
            }
            set
            {
                if (_codigoDoCedente != value)
                {
                    _codigoDoCedente = value;
                    OnPropertyChanged("CodigoDoCedente");
                }
            }
        }
        
        /// <summary>
        /// NossoNumero and NossoNumeroCompleto are separate columns. Nothing here derives one from
        /// the other, so changing one leaves the other as it was.
        /// </summary>
        [Column]
        public String NossoNumero
        {
            get
            {
                return _nossoNumero;
            }
            set
            {
                if (_nossoNumero != value)
                {
                    _nossoNumero = value;
                    OnPropertyChanged("NossoNumero");
                }
            }
        }
        
        [Column]
        public String NossoNumeroCompleto
        {
            get
            {
                return _nossoNumeroCompleto;
            }
            set
            {
                if (_nossoNumeroCompleto != value)
                {
                    _nossoNumeroCompleto = value;
                    OnPropertyChanged("NossoNumeroCompleto");
                }
            }
        }
        
        [Column]
        public Int32 IdContaAReceber
        {
            get
            {
                return _idContaAReceber;
            }
            set
            {
                if (_idContaAReceber != value)
                {
                    _idContaAReceber = value;
                    OnPropertyChanged("IdContaAReceber");
                }
            }
        }
        
        [Column]
        public String Demonstrativo
        {
            get
            {
                return _demonstrativo;
            }
            set
            {
                if (_demonstrativo != value)
                {
                    _demonstrativo = value;
                    OnPropertyChanged("Demonstrativo");
                }
            }
        }
        
        [Column]
        public String NomeDoSacado
        {
            get
            {
                return _nomeDoSacado;
            }
            set
            {
                if (_nomeDoSacado != value)
                {
                    _nomeDoSacado = value;
                    OnPropertyChanged("NomeDoSacado");
                }
            }
        }
        
        /// <summary>
        /// CNPJDoSacado and CPFDoSacado are both kept as strings with no format or length check
        /// here, and setting one does not clear the other.
        /// </summary>
        [Column]
        public String CNPJDoSacado
        {
            get
            {
                return _cnpjdoSacado;
            }
            set
            {
                if (_cnpjdoSacado != value)
                {
                    _cnpjdoSacado = value;
                    OnPropertyChanged("CNPJDoSacado");
                }
            }
        }
        
        [Column]
        public String CPFDoSacado
        {
            get
            {
                return _cpfdoSacado;
            }
            set
            {
                if (_cpfdoSacado != value)
                {
                    _cpfdoSacado = value;
                    OnPropertyChanged("CPFDoSacado");
                }
            }
        }
        
        /// <summary>
        /// The address fields, down to CepDoSacado, accept any string including null and are stored
        /// exactly as given.
        /// </summary>
        [Column]
        public String EnderecoDoSacado
        {
            get
            {
                return _enderecoDoSacado;
            }
            set
            {
                if (_enderecoDoSacado != value)
                {
                    _enderecoDoSacado = value;
                    OnPropertyChanged("EnderecoDoSacado");
                }
            }
        }
        
        [Column]
        public String BairroDoSacado
        {
            get
            {
                return _bairroDoSacado;
            }
            set
            {
                if (_bairroDoSacado != value)
                {
                    _bairroDoSacado = value;
                    OnPropertyChanged("BairroDoSacado");
                }
            }
        }
        
        [Column]
        public String CidadeDoSacado
        {
            get
            {
                return _cidadeDoSacado;
            }
            set
            {
                if (_cidadeDoSacado != value)
                {
                    _cidadeDoSacado = value;
                    OnPropertyChanged("CidadeDoSacado");
                }
            }
        }
        
        [Column]
        public String EstadoDoSacado
        {
            get
            {
                return _estadoDoSacado;
            }
            set
            {
                if (_estadoDoSacado != value)
                {
                    _estadoDoSacado = value;
                    OnPropertyChanged("EstadoDoSacado");
                }
            }
        }
        
        [Column]
        public String CepDoSacado
        {
            get
            {
                return _cepDoSacado;
            }
            set
            {
                if (_cepDoSacado != value)
                {
                    _cepDoSacado = value;
                    OnPropertyChanged("CepDoSacado");
                }
            }
        }
        
        [Column]
        public DateTime DataDoDocumento
        {
            get
            {
                return _dataDoDocumento;
            }
            set
            {
                if (_dataDoDocumento != value)
                {
                    // The value is relabelled as Utc without converting its clock time, so 09:00
                    // Local is stored as 09:00 Utc. DateTime != compares ticks only, so a value
                    // that differs only in Kind counts as unchanged and keeps the stored Kind.
                    // Assigning DateTime.MinValue to a fresh entity therefore leaves the field at
                    // its default Unspecified kind.
                    _dataDoDocumento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDoDocumento");
                }
            }
        }
        
        [Column]
        public DateTime DataDeVencimento
        {
            get
            {
                return _dataDeVencimento;
            }
            set
            {
                if (_dataDeVencimento != value)
                {
                    // This uses the same Utc relabelling as DataDoDocumento. The two dates are
                    // never compared, so a due date earlier than the document date is stored as
                    // given.
                    _dataDeVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataDeVencimento");
                }
            }
        }
        
        [Column]
        public Decimal Valor
        {
            get
            {
                return _valor;
            }
            set
            {
                // Decimal != compares numeric value, not scale. With 10.5 stored, assigning 10.50
                // counts as no change, so the stored value keeps one decimal digit and no
                // notification fires.
                if (_valor != value)
                {
                    _valor = value;
                    OnPropertyChanged("Valor");
                }
            }
        }
        
        [Column]
        public Decimal ValorAbatimento
        {
            get
            {
                return _valorAbatimento;
            }
            set
            {
                if (_valorAbatimento != value)
                {
                    _valorAbatimento = value;
                    OnPropertyChanged("ValorAbatimento");
                }
            }
        }
        
        [Column]
        public Decimal ValorDesconto
        {
            get
            {
                return _valorDesconto;
            }
            set
            {
                if (_valorDesconto != value)
                {
                    _valorDesconto = value;
                    OnPropertyChanged("ValorDesconto");
                }
            }
        }
        
        [Column]
        public Decimal ValorJuros
        {
            get
            {
                return _valorJuros;
            }
            set
            {
                if (_valorJuros != value)
                {
                    _valorJuros = value;
                    OnPropertyChanged("ValorJuros");
                }
            }
        }
        
        [Column]
        public Decimal ValorMulta
        {
            get
            {
                return _valorMulta;
            }
            set
            {
                if (_valorMulta != value)
                {
                    _valorMulta = value;
                    OnPropertyChanged("ValorMulta");
                }
            }
        }
        
        [Column]
        public Decimal ValorOutrosAcrescimos
        {
            get
            {
                return _valorOutrosAcrescimos;
            }
            set
            {
                if (_valorOutrosAcrescimos != value)
                {
                    _valorOutrosAcrescimos = value;
                    OnPropertyChanged("ValorOutrosAcrescimos");
                }
            }
        }
        
        /// <summary>
        /// ValorFinal is its own column and is not computed from the other six amounts, so it
        /// changes only when it is assigned directly or loaded.
        /// </summary>
        [Column]
        public Decimal ValorFinal
        {
            get
            {
                return _valorFinal;
            }
            set
            {
                if (_valorFinal != value)
                {
                    _valorFinal = value;
                    OnPropertyChanged("ValorFinal");
                }
            }
        }
        
        /// <summary>
        /// Aceite, TipoDeDocumento and InstrucoesCaixa take any string, including null or empty,
        /// with no length check in this class.
        /// </summary>
        [Column]
        public String Aceite
        {
            get
            {
                return _aceite;
            }
            set
            {
                if (_aceite != value)
                {
                    _aceite = value;
                    OnPropertyChanged("Aceite");
                }
            }
        }
        
        [Column]
        public String TipoDeDocumento
        {
            get
            {
                return _tipoDeDocumento;
            }
            set
            {
                if (_tipoDeDocumento != value)
                {
                    _tipoDeDocumento = value;
                    OnPropertyChanged("TipoDeDocumento");
                }
            }
        }
        
        [Column]
        public String InstrucoesCaixa
        {
            get
            {
                return _instrucoesCaixa;
            }
            set
            {
                if (_instrucoesCaixa != value)
                {
                    _instrucoesCaixa = value;
                    OnPropertyChanged("InstrucoesCaixa");
                }
            }
        }
        
        /// <summary>
        /// The backing fields start at CLR defaults until a setter or LINQ to SQL loading fills
        /// them: 0 for ids and amounts, null for strings and the version array, and
        /// DateTime.MinValue for both dates.
        /// </summary>
        private Int32 _id;
        private Byte[] _timeStamp;
        private Int32 _idContaCorrente;
        private Int32 _idEmpresa;
        private String _codigoDoBanco;
        private String _codigoDaAgencia;
        private String _numeroDaContaCorrente;
        private String _codigoDoCedente;
        private String _nossoNumero;
        private String _nossoNumeroCompleto;
        private Int32 _idContaAReceber;
        private String _demonstrativo;
        private String _nomeDoSacado;
        private String _cnpjdoSacado;
        private String _cpfdoSacado;
        private String _enderecoDoSacado;
        private String _bairroDoSacado;
        private String _cidadeDoSacado;
        private String _estadoDoSacado;
        private String _cepDoSacado;
        private DateTime _dataDoDocumento;
        private DateTime _dataDeVencimento;
        private Decimal _valor;
        private Decimal _valorAbatimento;
        private Decimal _valorDesconto;
        private Decimal _valorJuros;
        private Decimal _valorMulta;
        private Decimal _valorOutrosAcrescimos;
        private Decimal _valorFinal;
        private String _aceite;
        private String _tipoDeDocumento;
        private String _instrucoesCaixa;
    }
}
