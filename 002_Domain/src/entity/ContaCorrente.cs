/*
 * Maps a row of a LINQ to SQL table onto a BasicEntity subclass made up only of column properties.
 * Every property follows one pattern: a private backing field, a [Column] attribute, and a setter
 * that stores the value and passes the property's name to OnPropertyChanged only when the value
 * differs; TimeStamp is the exception and always raises the notice. No property is computed and no
 * setter touches another field, so members can be assigned in any order and each change raises
 * exactly one notice.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// Only members marked [Column] are loaded and saved, and the table name comes from the class
    /// name because [Table] sets none.
    /// </summary>
    [Table]
    public class ContaCorrente : BasicEntity
    {
        private int _Id;

        /// <summary>
        /// IsDbGenerated leaves the value to the database on insert; LINQ to SQL then sets it here,
        /// which raises the Id notice when the generated key differs from 0, the field's default.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        private byte[] _TimeStamp;

        /// <summary>
        /// As the version column, LINQ to SQL compares it on update and delete to detect concurrent
        /// changes and reloads it after each submit.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                // There is no equality check here, because arrays compare by reference; each
                // assignment raises the TimeStamp notice even when the bytes are identical.
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// This is a plain int, so an owner that was never set reads as 0 rather than null; IdBanco
        /// behaves the same way.
        /// </summary>
        private int _IdEmpresa;

        [Column]
        public int IdEmpresa
        {
            get
            {
                return _IdEmpresa;
            }
            set
            {
                if (_IdEmpresa != value)
                {
                    _IdEmpresa = value;
                    OnPropertyChanged("IdEmpresa");
                }
            }
        }

        private string _TipoDeConta;

        [Column]
        public string TipoDeConta
        {
            get
            {
                return _TipoDeConta;
            }
            set
            {
                // String.Equals(string, string) is ordinal and accepts null: null over null
                // returns early, while "abc" over "ABC" counts as a change and is announced.
                if (String.Equals(_TipoDeConta, value)) return;

                _TipoDeConta = value;
                OnPropertyChanged("TipoDeConta");
            }
        }

        private string _Nome;

        [Column]
        public string Nome
        {
            get
            {
                return _Nome;
            }
            set
            {
                if (String.Equals(_Nome, value)) return;

                _Nome = value;
                OnPropertyChanged("Nome");
            }
        }

        private int _IdBanco;

        [Column]
        public int IdBanco
        {
            get
            {
                return _IdBanco;
            }
            set
            {
                if (_IdBanco != value)
                {
                    _IdBanco = value;
                    OnPropertyChanged("IdBanco");
                }
            }
        }

        private string _Numero;

        [Column]
        public string Numero
        {
            get
            {
                return _Numero;
            }
            set
            {
                if (String.Equals(_Numero, value)) return;

                _Numero = value;
                OnPropertyChanged("Numero");
            }
        }

        private string _CodigoAgencia;

        [Column]
        public string CodigoAgencia
        {
            get
            {
                return _CodigoAgencia;
            }
            set
            {
                if (String.Equals(_CodigoAgencia, value)) return;

                _CodigoAgencia = value;
                OnPropertyChanged("CodigoAgencia");
            }
        }

        private string _Situacao;

        [Column]
        public string Situacao
        {
            get
            {
                return _Situacao;
            }
            set
            {
                if (String.Equals(_Situacao, value)) return;

                _Situacao = value;
                OnPropertyChanged("Situacao");
            }
        }

        /// <summary>
        /// This link is nullable, and Nullable.Equals makes null over null, or an equal value over
        /// itself, return early, so only real changes are announced.
        /// </summary>
        private int? _IdContaContabil;

        [Column]
        public int? IdContaContabil
        {
            get
            {
                return _IdContaContabil;
            }
            set
            {
                if (Nullable.Equals(_IdContaContabil, value)) return;

                _IdContaContabil = value;
                OnPropertyChanged("IdContaContabil");
            }
        }

        private int? _IdUnidadeDeNegocio;

        [Column]
        public int? IdUnidadeDeNegocio
        {
            get
            {
                return _IdUnidadeDeNegocio;
            }
            set
            {
                if (Nullable.Equals(_IdUnidadeDeNegocio, value)) return;

                _IdUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        /// <summary>
        /// The setter stores any int or null as given, and only a change of value raises the
        /// notice.
        /// </summary>
        private int? _DiaDeVencimento;

        [Column]
        public int? DiaDeVencimento
        {
            get
            {
                return _DiaDeVencimento;
            }
            set
            {
                if (Nullable.Equals(_DiaDeVencimento, value)) return;

                _DiaDeVencimento = value;
                OnPropertyChanged("DiaDeVencimento");
            }
        }

        private Boolean _PossuiCobranca;

        /// <summary>
        /// The smallint DbType makes LINQ to SQL write true and false as small integers and convert
        /// them back on load; the other Boolean columns below use the same mapping.
        /// </summary>
        [Column(DbType = "smallint")]
        public Boolean PossuiCobranca
        {
            get
            {
                return _PossuiCobranca;
            }
            set
            {
                if (_PossuiCobranca != value)
                {
                    _PossuiCobranca = value;
                    OnPropertyChanged("PossuiCobranca");
                }
            }
        }

        private string _CodigoDoCedente;

        [Column]
        public string CodigoDoCedente
        {
            get
            {
                return _CodigoDoCedente;
            }
            set
            {
                if (String.Equals(_CodigoDoCedente, value)) return;

                _CodigoDoCedente = value;
                OnPropertyChanged("CodigoDoCedente");
            }
        }

        /// <summary>
        /// Kept as a string, so any formatting such as leading zeros is preserved; the setter only
        /// compares and stores the value and never advances it.
        /// </summary>
        private string _ProximoNossoNumero;

        [Column]
        public string ProximoNossoNumero
        {
            get
            {
                return _ProximoNossoNumero;
            }
            set
            {
                if (String.Equals(_ProximoNossoNumero, value)) return;

                _ProximoNossoNumero = value;
                OnPropertyChanged("ProximoNossoNumero");
            }
        }

        private Boolean _Aceite;

        [Column(DbType = "smallint")]
        public Boolean Aceite
        {
            get
            {
                return _Aceite;
            }
            set
            {
                if (_Aceite != value)
                {
                    _Aceite = value;
                    OnPropertyChanged("Aceite");
                }
            }
        }

        private string _InstrucoesCaixa;

        [Column]
        public string InstrucoesCaixa
        {
            get
            {
                return _InstrucoesCaixa;
            }
            set
            {
                if (String.Equals(_InstrucoesCaixa, value)) return;

                _InstrucoesCaixa = value;
                OnPropertyChanged("InstrucoesCaixa");
            }
        }

        private string _NomeLogotipoBoleto;

        [Column]
        public string NomeLogotipoBoleto
        {
            get
            {
                return _NomeLogotipoBoleto;
            }
            set
            {
                if (String.Equals(_NomeLogotipoBoleto, value)) return;

                _NomeLogotipoBoleto = value;
                OnPropertyChanged("NomeLogotipoBoleto");
            }
        }

        /// <summary>
        /// Like every Boolean field, this is false for a new object until it is set or loaded from
        /// the row.
        /// </summary>
        private Boolean _AceitarRepeticaoDeSequenciaDeRetorno;

        [Column(DbType = "smallint")]
        public Boolean AceitarRepeticaoDeSequenciaDeRetorno
        {
            get
            {
                return _AceitarRepeticaoDeSequenciaDeRetorno;
            }
            set
            {
                if (_AceitarRepeticaoDeSequenciaDeRetorno != value)
                {
                    _AceitarRepeticaoDeSequenciaDeRetorno = value;
                    OnPropertyChanged("AceitarRepeticaoDeSequenciaDeRetorno");
                }
            }
        }

        private Boolean _AceitarRepeticaoDeNomeDeRetorno;

        [Column(DbType = "smallint")]
        public Boolean AceitarRepeticaoDeNomeDeRetorno
        {
            get
            {
                return _AceitarRepeticaoDeNomeDeRetorno;
            }
            set
            {
                if (_AceitarRepeticaoDeNomeDeRetorno != value)
                {
                    _AceitarRepeticaoDeNomeDeRetorno = value;
                    OnPropertyChanged("AceitarRepeticaoDeNomeDeRetorno");
                }
            }
        }

        /// <summary>
        /// This is the last mapped column, and like the other smallint flags its notice fires only
        /// when the value flips between true and false.
        /// </summary>
        private Boolean _CobrancaRegistrada;

        [Column(DbType = "smallint")]
        public Boolean CobrancaRegistrada
        {
            get
            {
                return _CobrancaRegistrada;
            }
            set
            {
                if (_CobrancaRegistrada != value)
                {
                    _CobrancaRegistrada = value;
                    OnPropertyChanged("CobrancaRegistrada");
                }
            }
        }
    }
}
