/*
 * Maps rows of the LINQ to SQL table MovimentoDeRebanho, following the same property pattern as
 * the other entities. Each column has a backing field, and its setter returns on an equal value or
 * otherwise stores it and calls OnPropertyChanged with the property's name. Besides the key and
 * version column, the class holds a date, ids for the local and movement type, document and GTA
 * strings, a unit price with its unit, and three nullable ids. All three nullable ids may be null
 * at once, since nothing here requires any of them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table(Name = "MovimentoDeRebanho")]
    public class MovimentoDeRebanhoEntity : BasicEntity
    {
        int _Id;
        /// <summary>
        /// The key is generated by the database. A new instance keeps 0 until the insert returns
        /// the real value.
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
        /// This is the version column used in LINQ to SQL concurrency checks. It notifies on every
        /// set, because the setter makes no equality test.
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
        DateTime _Data;

        [Column]
        public DateTime Data
        {
            get { return _Data; }
            set
            {
                // DateTime.Equals ignores Kind, so only a change in ticks triggers a notification.
                if (DateTime.Equals(_Data, value))
                    return;
                _Data = value;
                OnPropertyChanged("Data");
            }
        }
        int _IdLocal;

        [Column]
        public int IdLocal
        {
            get { return _IdLocal; }
            set
            {
                if (_IdLocal == value)
                    return;
                _IdLocal = value;
                OnPropertyChanged("IdLocal");
            }

        }
        int _IdTipoDeMovimento;

        [Column]
        public int IdTipoDeMovimento
        {
            get { return _IdTipoDeMovimento; }
            set
            {
                if (_IdTipoDeMovimento == value)
                    return;
                _IdTipoDeMovimento = value;
                OnPropertyChanged("IdTipoDeMovimento");
            }
        }
        string _NumeroDocumento;

        [Column]
        public string NumeroDocumento
        {
            get { return _NumeroDocumento; }
            set
            {
                // Ordinal comparison counts null and "" as different, so switching between them
                // notifies. So does a change in letter case.
                if (String.Equals(_NumeroDocumento, value, StringComparison.Ordinal))
                    return;
                _NumeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }
        decimal _PrecoUnitario;

        [Column]
        public decimal PrecoUnitario
        {
            get { return _PrecoUnitario; }
            set
            {
                // decimal.Equals compares numeric value, so changing 10.5 to 10.50 is treated as
                // no change.
                if (decimal.Equals(_PrecoUnitario, value))
                    return;
                _PrecoUnitario = value;
                OnPropertyChanged("PrecoUnitario");
            }
        }
        string _UnidadeDoPreco;

        [Column]
        public string UnidadeDoPreco
        {
            get { return _UnidadeDoPreco; }
            set
            {
                // The unit is free text stored apart from PrecoUnitario. Neither setter checks one
                // against the other.
                if (String.Equals(_UnidadeDoPreco, value, StringComparison.Ordinal))
                    return;
                _UnidadeDoPreco = value;
                OnPropertyChanged("UnidadeDoPreco");
            }
        }
        string _NumeroDaGTA;

        [Column]
        public string NumeroDaGTA
        {
            get { return _NumeroDaGTA; }
            set
            {
                if (String.Equals(_NumeroDaGTA, value, StringComparison.Ordinal))
                    return;
                _NumeroDaGTA = value;
                OnPropertyChanged("NumeroDaGTA");
            }
        }
        int? _IdEmpresaGTA;

        [Column]
        public int? IdEmpresaGTA
        {
            get { return _IdEmpresaGTA; }
            set
            {
                // Nullable.Equals treats two nulls as equal, so clearing an already null id raises
                // nothing. Null to 0 does notify.
                if (Nullable.Equals(_IdEmpresaGTA, value))
                    return;
                _IdEmpresaGTA = value;
                OnPropertyChanged("IdEmpresaGTA");
            }
        }
        int? _IdNotaDeFornecedor;

        [Column]
        public int? IdNotaDeFornecedor
        {
            get { return _IdNotaDeFornecedor; }
            set
            {
                if (Nullable.Equals(_IdNotaDeFornecedor, value))
                    return;
                _IdNotaDeFornecedor = value;
                OnPropertyChanged("IdNotaDeFornecedor");
            }
        }
        int? _IdNotaDeSaida;

        [Column]
        public int? IdNotaDeSaida
        {
            get { return _IdNotaDeSaida; }
            set
            {
                if (Nullable.Equals(_IdNotaDeSaida, value))
                    return;
                _IdNotaDeSaida = value;
                OnPropertyChanged("IdNotaDeSaida");
            }
        }

        /// <summary>
        /// LINQ to SQL builds entities through this parameterless constructor when it materializes
        /// query results.
        /// </summary>
        public MovimentoDeRebanhoEntity() : base() { }
    }
}
