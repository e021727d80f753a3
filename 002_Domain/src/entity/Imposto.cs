/*
 * Maps a tax record to its database table through LINQ to SQL attributes and exposes each value as
 * a property that raises change notification through the base class's OnPropertyChanged.
 * Column-mapped properties are loaded and saved by the data context. The caption, reduced-code and
 * name properties for the accounting accounts have no column and hold only what is assigned in
 * memory. Every setter except TimeStamp first compares the new value with the stored one and
 * returns early on a match, so notifications fire only on real changes. CaptionAtivo is computed
 * from Ativo, which is why the Ativo setter notifies for both.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// With no Name given, LINQ to SQL maps this class to a table named after the class itself.
    /// </summary>
    [Table]
    public class Imposto : BasicEntity
    {
        private int _id;
        private byte[] _TimeStamp;
        private string _Nome;
        private bool _Ativo;
        private decimal _Aliquota;
        private decimal _Retencao;
        private decimal _ValorMinimoRetencao;
        private Nullable<int> _IdContaContabilRetencao;
        private Nullable<int> _IdContaContabilDebito;
        private Nullable<int> _IdContaContabilCredito;
        private bool _Protegido;
        private int _IdEmpresa;
        private decimal _AliquotaFormacaoDePreco;
        private string _captionContaContabilRetencao;
        private string _captionContaContabilDebito;
        private string _captionContaContabilCredito;
        private int _codigoReduzidoContaContabilDebito;
        private string _nomeContaContabilDebito;

        /// <summary>
        /// The database generates this key on insert, so a new instance holds 0 until it is
        /// submitted and the generated value is written back.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Version column: LINQ to SQL uses it in the WHERE clause of updates and deletes for
        /// optimistic concurrency and refreshes it after each write.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get => _TimeStamp;
            set
            {
                // There is no equality check here, so every assignment raises a notification, even
                // when the same array is assigned again.
                _TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [Column]
        public string Nome
        {
            get => _Nome;
            set
            {
                // Ordinal comparison is case-sensitive: changing "abc" to "ABC" notifies, while
                // assigning null over null returns early.
                if (string.Equals(_Nome, value, StringComparison.Ordinal)) return;
                _Nome = value;
                OnPropertyChanged("Nome");
            }
        }

        /// <summary>
        /// The bool is kept in a smallint column rather than a bit column, and LINQ to SQL converts
        /// between the two when reading and writing.
        /// </summary>
        [Column(DbType = "smallint")]
        public bool Ativo
        {
            get => _Ativo;
            set
            {
                if (_Ativo == value) return;
                _Ativo = value;
                // CaptionAtivo has no backing field and is derived from Ativo, so it is announced
                // here so that anything bound to it re-reads the caption.
                OnPropertyChanged("CaptionAtivo");
                OnPropertyChanged("Ativo");
            }
        }

        [Column]
        public decimal Aliquota
        {
            get => _Aliquota;
            set
            {
                // decimal.Equals compares by value and ignores scale: assigning 5.00m over 5.0m
                // returns early, and the field keeps 5.0m.
                if (decimal.Equals(_Aliquota, value)) return;
                _Aliquota = value;
                OnPropertyChanged("Aliquota");
            }
        }

        [Column]
        public decimal Retencao
        {
            get => _Retencao;
            set
            {
                if (decimal.Equals(_Retencao, value)) return;
                _Retencao = value;
                OnPropertyChanged("Retencao");
            }
        }

        [Column]
        public decimal ValorMinimoRetencao
        {
            get => _ValorMinimoRetencao;
            set
            {
                if (decimal.Equals(_ValorMinimoRetencao, value)) return;
                _ValorMinimoRetencao = value;
                OnPropertyChanged("ValorMinimoRetencao");
            }
        }

        [Column]
        public Nullable<int> IdContaContabilRetencao
        {
            get => _IdContaContabilRetencao;
            set
            {
                // Nullable.Equals treats two nulls as equal and null against any number as
                // different, so clearing the value from 10 to null still notifies.
                if (Nullable.Equals(_IdContaContabilRetencao, value)) return;
                _IdContaContabilRetencao = value;
                OnPropertyChanged("IdContaContabilRetencao");
            }
        }

        [Column]
        public Nullable<int> IdContaContabilDebito
        {
            get => _IdContaContabilDebito;
            set
            {
                if (Nullable.Equals(_IdContaContabilDebito, value)) return;
                _IdContaContabilDebito = value;
                OnPropertyChanged("IdContaContabilDebito");
            }
        }

        [Column]
        public Nullable<int> IdContaContabilCredito
        {
            get => _IdContaContabilCredito;
            set
            {
                if (Nullable.Equals(_IdContaContabilCredito, value)) return;
                _IdContaContabilCredito = value;
                OnPropertyChanged("IdContaContabilCredito");
            }
        }

        [Column(DbType = "smallint")]
        public bool Protegido
        {
            get => _Protegido;
            set
            {
                if (_Protegido == value) return;
                _Protegido = value;
                OnPropertyChanged("Protegido");
            }
        }

        [Column]
        public int IdEmpresa
        {
            get => _IdEmpresa;
            set
            {
                if (_IdEmpresa == value) return;
                _IdEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        [Column]
        public decimal AliquotaFormacaoDePreco
        {
            get => _AliquotaFormacaoDePreco;
            set
            {
                if (decimal.Equals(_AliquotaFormacaoDePreco, value)) return;
                _AliquotaFormacaoDePreco = value;
                OnPropertyChanged("AliquotaFormacaoDePreco");
            }
        }

        /// <summary>
        /// This property and the caption, code and name properties after it carry no Column
        /// attribute, so LINQ to SQL neither loads nor saves them; they start as null or 0.
        /// </summary>
        public string CaptionContaContabilRetencao
        {
            get => _captionContaContabilRetencao;
            set
            {
                if (string.Equals(_captionContaContabilRetencao, value, StringComparison.Ordinal)) return;
                _captionContaContabilRetencao = value;
                OnPropertyChanged("CaptionContaContabilRetencao");
            }
        }

        public string CaptionContaContabilDebito
        {
            get => _captionContaContabilDebito;
            set
            {
                if (string.Equals(_captionContaContabilDebito, value, StringComparison.Ordinal)) return;
                _captionContaContabilDebito = value;
                OnPropertyChanged("CaptionContaContabilDebito");
            }
        }

        public string CaptionContaContabilCredito
        {
            get => _captionContaContabilCredito;
            set
            {
                if (string.Equals(_captionContaContabilCredito, value, StringComparison.Ordinal)) return;
                _captionContaContabilCredito = value;
                OnPropertyChanged("CaptionContaContabilCredito");
            }
        }

        /// <summary>
        /// Read-only and recomputed on every get: false yields "Inativo" and true yields "Ativo".
        /// Its notification comes only from the Ativo setter.
        /// </summary>
        public string CaptionAtivo
        {
            get
            {
                if (!Ativo) return "Inativo";
                return "Ativo";
            }
        }

        /// <summary>
        /// This is an int rather than a nullable int, so an unassigned value reads as 0, not null.
        /// </summary>
        public int CodigoReduzidoContaContabilDebito
        {
            get => _codigoReduzidoContaContabilDebito;
            set
            {
                if (_codigoReduzidoContaContabilDebito == value) return;
                _codigoReduzidoContaContabilDebito = value;
                OnPropertyChanged("CodigoReduzidoContaContabilDebito");
            }
        }

        public string NomeContaContabilDebito
        {
            get => _nomeContaContabilDebito;
            set
            {
                if (string.Equals(_nomeContaContabilDebito, value, StringComparison.Ordinal)) return;
                _nomeContaContabilDebito = value;
                OnPropertyChanged("NomeContaContabilDebito");
            }
        }
    }
}
