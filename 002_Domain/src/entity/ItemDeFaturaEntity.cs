/*
 * Maps a row of the ItemDeFatura table through LINQ to SQL. It holds the invoice number the item
 * belongs to, an origin type with its id, an optional contract id, and quantity, unit, unit price
 * and three money values. The class only stores and reports values; no property is computed from
 * another. So ValorBruto and ValorLiquido do not follow changes in Quantidade, PrecoUnitario or
 * ValorAcrescimosEDescontos. Each setter except TimeStamp skips an unchanged value before calling
 * OnPropertyChanged.
 */
namespace Domain.entity
{
    using System;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Name maps the class to the ItemDeFatura table, since the default would use the class name
    /// with its Entity suffix.
    /// </summary>
    [Table(Name = "ItemDeFatura")]
    public class ItemDeFaturaEntity : BasicEntity
    {
        private int _id;
        private byte[] _timeStamp;
        private int _idFatura;
        private string _tipoDeOrigem;
        private int _idOrigem;
        private int? _idContrato;
        private string _especificacao;
        private decimal _quantidade;
        private string _unidadeDeMedida;
        private decimal _precoUnitario;
        private decimal _valorAcrescimosEDescontos;
        private decimal _valorBruto;
        private decimal _valorLiquido;

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// IsVersion lets LINQ to SQL detect that the row was changed since it was read and report
        /// a conflict on SubmitChanges instead of overwriting.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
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
        public int IdFatura
        {
            get
            {
                return _idFatura;
            }
            set
            {
                if (_idFatura == value) return;
                _idFatura = value;
                OnPropertyChanged("IdFatura");
            }
        }

        [Column]
        public string TipoDeOrigem
        {
            get
            {
                return _tipoDeOrigem;
            }
            set
            {
                if (string.Equals(_tipoDeOrigem, value, StringComparison.Ordinal)) return;
                _tipoDeOrigem = value;
                OnPropertyChanged("TipoDeOrigem");
            }
        }

        /// <summary>
        /// A plain int column with no association attribute, so LINQ to SQL joins nothing through
        /// it and an unset value stays 0.
        /// </summary>
        [Column]
        public int IdOrigem
        {
            get
            {
                return _idOrigem;
            }
            set
            {
                if (_idOrigem == value) return;
                _idOrigem = value;
                OnPropertyChanged("IdOrigem");
            }
        }

        [Column]
        public int? IdContrato
        {
            get
            {
                return _idContrato;
            }
            set
            {
                // Nullable comparison through object.Equals: null to null is no change, while null
                // to 0 or a set value to null is a change and raises the event.
                if (int.Equals(_idContrato, value)) return;
                _idContrato = value;
                OnPropertyChanged("IdContrato");
            }
        }

        [Column]
        public string Especificacao
        {
            get
            {
                return _especificacao;
            }
            set
            {
                if (string.Equals(_especificacao, value, StringComparison.Ordinal)) return;
                _especificacao = value;
                OnPropertyChanged("Especificacao");
            }
        }

        /// <summary>
        /// Unlike PrecoUnitario, no DbType is given here, so the column size is not fixed by this
        /// class.
        /// </summary>
        [Column]
        public decimal Quantidade
        {
            get
            {
                return _quantidade;
            }
            set
            {
                // decimal.Equals ignores scale, so changing 2.0 to 2.00 raises nothing and keeps
                // 2.0.
                if (decimal.Equals(_quantidade, value)) return;
                _quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        [Column]
        public string UnidadeDeMedida
        {
            get
            {
                return _unidadeDeMedida;
            }
            set
            {
                if (string.Equals(_unidadeDeMedida, value, StringComparison.Ordinal)) return;
                _unidadeDeMedida = value;
                OnPropertyChanged("UnidadeDeMedida");
            }
        }

        /// <summary>
        /// decimal(17,6) keeps six decimal places and eleven digits before the point, so 123.45 is
        /// held as 123.450000 and a seventh decimal place does not fit.
        /// </summary>
        [Column(DbType = "decimal(17,6)")]
        public decimal PrecoUnitario
        {
            get
            {
                return _precoUnitario;
            }
            set
            {
                if (decimal.Equals(_precoUnitario, value)) return;
                _precoUnitario = value;
                OnPropertyChanged("PrecoUnitario");
            }
        }

        [Column]
        public decimal ValorAcrescimosEDescontos
        {
            get
            {
                return _valorAcrescimosEDescontos;
            }
            set
            {
                if (decimal.Equals(_valorAcrescimosEDescontos, value)) return;
                _valorAcrescimosEDescontos = value;
                OnPropertyChanged("ValorAcrescimosEDescontos");
            }
        }

        [Column]
        public decimal ValorBruto
        {
            get
            {
                return _valorBruto;
            }
            set
            {
                if (decimal.Equals(_valorBruto, value)) return;
                _valorBruto = value;
                OnPropertyChanged("ValorBruto");
            }
        }

        [Column]
        public decimal ValorLiquido
        {
            get
            {
                return _valorLiquido;
            }
            set
            {
                if (decimal.Equals(_valorLiquido, value)) return;
                _valorLiquido = value;
                OnPropertyChanged("ValorLiquido");
            }
        }
    }
}
