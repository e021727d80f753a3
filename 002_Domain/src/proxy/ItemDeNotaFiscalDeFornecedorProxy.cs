/*
 * Holds one line item tied to a note, a supplier and a company: ids, optional references, two
 * dates, a number, texts, a quantity and several decimal amounts, plus a set of names and
 * descriptions for display. Every setter follows one pattern. It compares the new value with its
 * backing field using a comparison suited to its type, returns if they are equal, and otherwise
 * stores the value and raises PropertyChanged through OnPropertyChanged with the property name.
 * Properties marked DataMember go over the wire under one-letter names inside the contract named
 * DC056, while the strings marked IgnoreDataMember stay in memory only. No property computes or
 * checks another, so amounts are stored exactly as assigned.
 */
#region Using Directives;

using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System;
using System.Security.Permissions;

#endregion

namespace Domain.proxy
{
    /// <summary>
    /// The contract name and the one-letter member names are what appear in serialized data;
    /// changing any of them, even without touching the C# names, makes old and new payloads stop
    /// matching.
    /// </summary>
    [DataContract(Name = "DC056")]
    public class ItemDeNotaFiscalDeFornecedorProxy : INotifyPropertyChanged
    {
        #region Private Fields

        private Int32 _IdItem;

        private Int32 _IdNota;

        private Int32 _IdFornecedor;

        private Int32 _IdEmpresa;

        /// <summary>
        /// The nullable ids use null for no reference; with EmitDefaultValue false, a null one is
        /// left out of the serialized output entirely and comes back as null.
        /// </summary>
        private Int32? _IdItemDeEstoque;

        private Int32? _IdUnidadeDeMedida;

        private Int32? _IdLocalDeArmazenagem;

        private Int32? _IdUnidadeDeNegocio;

        private Int32? _IdItemDeImobilizado;

        /// <summary>
        /// The two dates hold DateTime.MinValue until set, so assigning MinValue to a fresh object
        /// raises nothing.
        /// </summary>
        private System.DateTime _DataDeEmissao;

        private System.DateTime _DataDeEntrada;

        private Int32 _NumeroNotaFiscal;

        private String _Destino;

        private String _Especificacoes;

        private Int32? _IdOrdemDeCompra;

        /// <summary>
        /// Quantity and amounts use decimal, so sums of currency-like values stay exact in base ten
        /// rather than picking up binary floating-point error.
        /// </summary>
        private Decimal _Quantidade;

        private Decimal _ValorUnitario;

        private Decimal _ValorBruto;

        private Decimal _ValorAcrescimosEDescontos;

        private Decimal _ValorRateioFrete;

        private Decimal _ValorFinalLiquido;

        private Int32? _IdContaDebito;

        private Int32? _IdCentroDeCusto;

        private String _NaturezaDaOperacao;

        /// <summary>
        /// These fields back display-only properties and are never serialized.
        /// </summary>
        private string _NomeDaEmpresa;

        private string _NomeDoFornecedor;

        private string _NomeDoItemDeEstoque;

        private string _NomeDoGrupoDeEstoque;

        private string _AbreviaturaDaUnidadeDeMedida;

        private string _NomeDoLocalDeArmazenagem;

        private string _NomeDaUnidadeDeNegocio;

        private string _CodigoDeFrota;

        private string _DescricaoDoImobilizado;

        private string _NomeDaContaDeDebito;

        private string _NomeDoCentroDeCusto;

        #endregion

        #region Public Properties

        /// <summary>
        /// IdItem is serialized as member A and, being a plain Int32, is always written, with 0
        /// when unset.
        /// </summary>
        [DataMember(Name = "A")]
        public Int32 IdItem
        {
            get
            {
                return _IdItem;
            }

            set
            {
                // Returning on an equal value keeps listeners from hearing about non-changes, and
                // it stops a two-way binding that writes back the value it just read from looping.
                if (_IdItem == value)
                {
                    return;
                }

                _IdItem = value;
                // The literal must equal the property name; binding looks properties up by this
                // string, so a rename that misses it leaves the UI stale without any error.
                OnPropertyChanged("IdItem");
            }
        }

        /// <summary>
        /// IdNota, IdFornecedor and IdEmpresa are likewise plain Int32 values that are always
        /// serialized, so an unset one travels as 0 rather than being omitted.
        /// </summary>
        [DataMember(Name = "B")]
        public Int32 IdNota
        {
            get
            {
                return _IdNota;
            }

            set
            {
                if (_IdNota == value)
                {
                    return;
                }

                _IdNota = value;
                OnPropertyChanged("IdNota");
            }
        }

        [DataMember(Name = "C")]
        public Int32 IdFornecedor
        {
            get
            {
                return _IdFornecedor;
            }

            set
            {
                if (_IdFornecedor == value)
                {
                    return;
                }

                _IdFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        [DataMember(Name = "D")]
        public Int32 IdEmpresa
        {
            get
            {
                return _IdEmpresa;
            }

            set
            {
                if (_IdEmpresa == value)
                {
                    return;
                }

                _IdEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        /// <summary>
        /// EmitDefaultValue false matters here because the type is nullable: when the value is null
        /// the element is omitted, and a reader that gets no element leaves the property at null.
        /// </summary>
        [DataMember(Name = "E", EmitDefaultValue = false)]
        public Int32? IdItemDeEstoque
        {
            get
            {
                return _IdItemDeEstoque;
            }

            set
            {
                // Nullable.Equals treats two nulls as equal and null as different from any value,
                // so changing null to 0 raises the event, while null to null does not.
                if (Nullable.Equals(_IdItemDeEstoque, value))
                {
                    return;
                }

                _IdItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        [DataMember(Name = "F", EmitDefaultValue = false)]
        public Int32? IdUnidadeDeMedida
        {
            get
            {
                return _IdUnidadeDeMedida;
            }

            set
            {
                if (Nullable.Equals(_IdUnidadeDeMedida, value))
                {
                    return;
                }

                _IdUnidadeDeMedida = value;
                OnPropertyChanged("IdUnidadeDeMedida");
            }
        }

        [DataMember(Name = "G", EmitDefaultValue = false)]
        public Int32? IdLocalDeArmazenagem
        {
            get
            {
                return _IdLocalDeArmazenagem;
            }

            set
            {
                if (Nullable.Equals(_IdLocalDeArmazenagem, value))
                {
                    return;
                }

                _IdLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }

        /// <summary>
        /// Like the other optional ids, assigning the same non-null value twice raises the event
        /// only the first time.
        /// </summary>
        [DataMember(Name = "H", EmitDefaultValue = false)]
        public Int32? IdUnidadeDeNegocio
        {
            get
            {
                return _IdUnidadeDeNegocio;
            }

            set
            {
                if (Nullable.Equals(_IdUnidadeDeNegocio, value))
                {
                    return;
                }

                _IdUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        [DataMember(Name = "I", EmitDefaultValue = false)]
        public Int32? IdItemDeImobilizado
        {
            get
            {
                return _IdItemDeImobilizado;
            }

            set
            {
                if (Nullable.Equals(_IdItemDeImobilizado, value))
                {
                    return;
                }

                _IdItemDeImobilizado = value;
                OnPropertyChanged("IdItemDeImobilizado");
            }
        }

        [DataMember(Name = "J")]
        public System.DateTime DataDeEmissao
        {
            get
            {
                return _DataDeEmissao;
            }

            set
            {
                // DateTime.Equals compares ticks and ignores Kind, so assigning the same ticks
                // labelled Utc over ones labelled Local returns here, and the stored Kind stays as
                // it was.
                if (System.DateTime.Equals(_DataDeEmissao, value))
                {
                    return;
                }

                _DataDeEmissao = value;
                OnPropertyChanged("DataDeEmissao");
            }
        }

        /// <summary>
        /// Like DataDeEmissao, this date is stored exactly as given, with no time zone conversion
        /// or Kind adjustment.
        /// </summary>
        [DataMember(Name = "K")]
        public System.DateTime DataDeEntrada
        {
            get
            {
                return _DataDeEntrada;
            }

            set
            {
                if (System.DateTime.Equals(_DataDeEntrada, value))
                {
                    return;
                }

                _DataDeEntrada = value;
                OnPropertyChanged("DataDeEntrada");
            }
        }

        /// <summary>
        /// A plain Int32 with no EmitDefaultValue setting, so a never-set number serializes as 0.
        /// </summary>
        [DataMember(Name = "L")]
        public Int32 NumeroNotaFiscal
        {
            get
            {
                return _NumeroNotaFiscal;
            }

            set
            {
                if (_NumeroNotaFiscal == value)
                {
                    return;
                }

                _NumeroNotaFiscal = value;
                OnPropertyChanged("NumeroNotaFiscal");
            }
        }

        [DataMember(Name = "M")]
        public String Destino
        {
            get
            {
                return _Destino;
            }

            set
            {
                // Ordinal comparison works character by character and is case-sensitive, so
                // changing only letter case raises the event; null to null does not, but null to
                // an empty string does.
                if (System.String.Equals(_Destino, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _Destino = value;
                OnPropertyChanged("Destino");
            }
        }

        /// <summary>
        /// Destino and Especificacoes keep default emission, so a null string is written out as an
        /// explicit null element rather than skipped.
        /// </summary>
        [DataMember(Name = "N")]
        public String Especificacoes
        {
            get
            {
                return _Especificacoes;
            }

            set
            {
                if (System.String.Equals(_Especificacoes, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _Especificacoes = value;
                OnPropertyChanged("Especificacoes");
            }
        }

        /// <summary>
        /// The order reference is optional; null is omitted from the payload like the other
        /// nullable ids.
        /// </summary>
        [DataMember(Name = "O", EmitDefaultValue = false)]
        public Int32? IdOrdemDeCompra
        {
            get
            {
                return _IdOrdemDeCompra;
            }

            set
            {
                if (Nullable.Equals(_IdOrdemDeCompra, value))
                {
                    return;
                }

                _IdOrdemDeCompra = value;
                OnPropertyChanged("IdOrdemDeCompra");
            }
        }

        [DataMember(Name = "P")]
        public Decimal Quantidade
        {
            get
            {
                return _Quantidade;
            }

            set
            {
                // Decimal equality ignores trailing zeros: with 2.5 stored, assigning 2.50 returns
                // here, so the stored scale and any formatting based on it stay at one decimal
                // place.
                if (Decimal.Equals(_Quantidade, value))
                {
                    return;
                }

                _Quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        /// <summary>
        /// ValorBruto is set separately and is not derived here: with Quantidade 3 and
        /// ValorUnitario 10.00, it holds 30.00 only if a caller assigns that.
        /// </summary>
        [DataMember(Name = "Q")]
        public Decimal ValorUnitario
        {
            get
            {
                return _ValorUnitario;
            }

            set
            {
                if (Decimal.Equals(_ValorUnitario, value))
                {
                    return;
                }

                _ValorUnitario = value;
                OnPropertyChanged("ValorUnitario");
            }
        }

        [DataMember(Name = "R")]
        public Decimal ValorBruto
        {
            get
            {
                return _ValorBruto;
            }

            set
            {
                if (Decimal.Equals(_ValorBruto, value))
                {
                    return;
                }

                _ValorBruto = value;
                OnPropertyChanged("ValorBruto");
            }
        }

        /// <summary>
        /// No limit on sign is applied, so negative values are stored as given.
        /// </summary>
        [DataMember(Name = "S")]
        public Decimal ValorAcrescimosEDescontos
        {
            get
            {
                return _ValorAcrescimosEDescontos;
            }

            set
            {
                if (Decimal.Equals(_ValorAcrescimosEDescontos, value))
                {
                    return;
                }

                _ValorAcrescimosEDescontos = value;
                OnPropertyChanged("ValorAcrescimosEDescontos");
            }
        }

        [DataMember(Name = "T")]
        public Decimal ValorRateioFrete
        {
            get
            {
                return _ValorRateioFrete;
            }

            set
            {
                // The freight share is stored as given; nothing here spreads freight across items.
                if (Decimal.Equals(_ValorRateioFrete, value))
                {
                    return;
                }

                _ValorRateioFrete = value;
                OnPropertyChanged("ValorRateioFrete");
            }
        }

        /// <summary>
        /// ValorFinalLiquido is likewise only stored; no arithmetic over ValorBruto,
        /// ValorAcrescimosEDescontos and ValorRateioFrete runs in this class.
        /// </summary>
        [DataMember(Name = "U")]
        public Decimal ValorFinalLiquido
        {
            get
            {
                return _ValorFinalLiquido;
            }

            set
            {
                if (Decimal.Equals(_ValorFinalLiquido, value))
                {
                    return;
                }

                _ValorFinalLiquido = value;
                OnPropertyChanged("ValorFinalLiquido");
            }
        }

        /// <summary>
        /// The debit account and cost centre are optional ids that are omitted from output when
        /// null; their display names further down are not serialized and are not filled by this
        /// class.
        /// </summary>
        [DataMember(Name = "V", EmitDefaultValue = false)]
        public Int32? IdContaDebito
        {
            get
            {
                return _IdContaDebito;
            }

            set
            {
                if (Nullable.Equals(_IdContaDebito, value))
                {
                    return;
                }

                _IdContaDebito = value;
                OnPropertyChanged("IdContaDebito");
            }
        }

        /// <summary>
        /// This member is named X in the contract; readers and writers must agree on that letter,
        /// not on the property name.
        /// </summary>
        [DataMember(Name = "X", EmitDefaultValue = false)]
        public Int32? IdCentroDeCusto
        {
            get
            {
                return _IdCentroDeCusto;
            }

            set
            {
                if (Nullable.Equals(_IdCentroDeCusto, value))
                {
                    return;
                }

                _IdCentroDeCusto = value;
                OnPropertyChanged("IdCentroDeCusto");
            }
        }

        /// <summary>
        /// For a string, EmitDefaultValue false means a null value is left out of the output,
        /// whereas an empty string is still written.
        /// </summary>
        [DataMember(Name = "Y", EmitDefaultValue = false)]
        public String NaturezaDaOperacao
        {
            get
            {
                return _NaturezaDaOperacao;
            }

            set
            {
                if (System.String.Equals(_NaturezaDaOperacao, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NaturezaDaOperacao = value;
                OnPropertyChanged("NaturezaDaOperacao");
            }
        }

        /// <summary>
        /// IgnoreDataMember keeps this property and the following names out of serialization, so
        /// after deserialization each is null until code sets it.
        /// </summary>
        [IgnoreDataMember]
        public string NomeDaEmpresa
        {
            get
            {
                return _NomeDaEmpresa;
            }

            set
            {
                // This uses the same ordinal guard as the serialized strings, so display names
                // also notify on changes of letter case alone.
                if (System.String.Equals(_NomeDaEmpresa, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        [IgnoreDataMember]
        public string NomeDoFornecedor
        {
            get
            {
                return _NomeDoFornecedor;
            }

            set
            {
                if (System.String.Equals(_NomeDoFornecedor, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDoFornecedor = value;
                OnPropertyChanged("NomeDoFornecedor");
            }
        }

        /// <summary>
        /// NomeDoItemDeEstoque and NomeDoGrupoDeEstoque are independent of IdItemDeEstoque;
        /// changing the id does not clear or refresh them.
        /// </summary>
        [IgnoreDataMember]
        public string NomeDoItemDeEstoque
        {
            get
            {
                return _NomeDoItemDeEstoque;
            }

            set
            {
                if (System.String.Equals(_NomeDoItemDeEstoque, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDoItemDeEstoque = value;
                OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }

        [IgnoreDataMember]
        public string NomeDoGrupoDeEstoque
        {
            get
            {
                return _NomeDoGrupoDeEstoque;
            }

            set
            {
                if (System.String.Equals(_NomeDoGrupoDeEstoque, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDoGrupoDeEstoque = value;
                OnPropertyChanged("NomeDoGrupoDeEstoque");
            }
        }

        [IgnoreDataMember]
        public string AbreviaturaDaUnidadeDeMedida
        {
            get
            {
                return _AbreviaturaDaUnidadeDeMedida;
            }

            set
            {
                if (System.String.Equals(_AbreviaturaDaUnidadeDeMedida, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _AbreviaturaDaUnidadeDeMedida = value;
                OnPropertyChanged("AbreviaturaDaUnidadeDeMedida");
            }
        }

        [IgnoreDataMember]
        public string NomeDoLocalDeArmazenagem
        {
            get
            {
                return _NomeDoLocalDeArmazenagem;
            }

            set
            {
                if (System.String.Equals(_NomeDoLocalDeArmazenagem, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDoLocalDeArmazenagem = value;
                OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
        }

        [IgnoreDataMember]
        public string NomeDaUnidadeDeNegocio
        {
            get
            {
                return _NomeDaUnidadeDeNegocio;
            }

            set
            {
                if (System.String.Equals(_NomeDaUnidadeDeNegocio, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDaUnidadeDeNegocio = value;
                OnPropertyChanged("NomeDaUnidadeDeNegocio");
            }
        }

        [IgnoreDataMember]
        public string CodigoDeFrota
        {
            get
            {
                return _CodigoDeFrota;
            }

            set
            {
                if (System.String.Equals(_CodigoDeFrota, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _CodigoDeFrota = value;
                OnPropertyChanged("CodigoDeFrota");
            }
        }

        [IgnoreDataMember]
        public string DescricaoDoImobilizado
        {
            get
            {
                return _DescricaoDoImobilizado;
            }

            set
            {
                if (System.String.Equals(_DescricaoDoImobilizado, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _DescricaoDoImobilizado = value;
                OnPropertyChanged("DescricaoDoImobilizado");
            }
        }

        [IgnoreDataMember]
        public string NomeDaContaDeDebito
        {
            get
            {
                return _NomeDaContaDeDebito;
            }

            set
            {
                if (System.String.Equals(_NomeDaContaDeDebito, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDaContaDeDebito = value;
                OnPropertyChanged("NomeDaContaDeDebito");
            }
        }

        [IgnoreDataMember]
        public string NomeDoCentroDeCusto
        {
            get
            {
                return _NomeDoCentroDeCusto;
            }

            set
            {
                if (System.String.Equals(_NomeDoCentroDeCusto, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDoCentroDeCusto = value;
                OnPropertyChanged("NomeDoCentroDeCusto");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised after a backing field has changed, carrying the property name; subscribers read
        /// the new value from the property itself.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Public and virtual, so a subclass can override it and any caller can raise a
        /// notification for a name.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is read once into a local, so a handler removed on another thread after
            // the null check cannot turn the call into a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // Handlers run synchronously before the setter returns, so an exception in a
                // handler escapes from the property assignment, with the field already changed.
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
