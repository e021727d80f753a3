/*
 * Holds the result of an accounts-payable query. It carries a list of Item rows and four lists of
 * GenericoVO values, described as the companies, clients, supplier names and supplier CNPJs of
 * those rows. Every setter, in the outer class and in Item, compares the incoming value with the
 * stored one. Only when they differ does it store the value and call OnPropertyChanged with the
 * property's name. No member reads another, so the properties can be filled in any order. Item is
 * a data contract whose members travel under one-letter names, and its date setters mark every
 * stored date as UTC.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Domain.vo;

namespace Domain.dto
{
    /// <summary>
    /// The outer class has no DataContract attribute of its own. Only the nested Item declares
    /// explicit serialized names.
    /// </summary>
    public class ContasAPagarVinculadasAContasAReceberDTO : DTOBase
    {
        #region Propriedades

        /// <summary>
        /// Reference field, so it is null until a list is assigned.
        /// </summary>
        private System.Collections.Generic.List<Item> _Itens;
        /// <summary> 
        /// Sequência de contas a pagar encontradas de acordo com o filtro.
        /// 
        /// Essa propriedade não pode ser nula.
        /// </summary>
        public System.Collections.Generic.List<Item> Itens
        {
            get
            {
                return _Itens;
            }
            set
            {
                // Lists are compared by reference. Assigning a different list with the same
                // contents still raises the notification, while adding or removing elements in the
                // current list raises none.
                if (_Itens == value)
                {
                    return;
                }

                _Itens = value;
                // The name is passed as a literal string, so renaming the property without
                // changing this text would report a name that no longer matches.
                OnPropertyChanged("Itens");
            }
        }

        /// <summary>
        /// Same reference comparison as Itens: only assigning another list instance, or null over a
        /// list, counts as a change.
        /// </summary>
        private System.Collections.Generic.List<GenericoVO> _Empresas;
        /// <summary> 
        /// Sequência das empresas das contas a pagar encontradas de acordo com o filtro.
        /// 
        /// Essa propriedade não pode ser nula.
        /// </summary>
        public System.Collections.Generic.List<GenericoVO> Empresas
        {
            get
            {
                return _Empresas;
            }
            set
            {
                if (_Empresas == value)
                {
                    return;
                }

                _Empresas = value;
                OnPropertyChanged("Empresas");
            }
        }

        /// <summary>
        /// The list is kept by reference, not copied, so whoever assigned it can still change its
        /// contents behind this object without any notification.
        /// </summary>
        private List<GenericoVO> _Clientes;
        /// <summary> 
        /// Sequência dos clientes das contas a pagar encontradas de acordo com o filtro.
        /// 
        /// Essa propriedade não pode ser nula.
        /// </summary>
        public List<GenericoVO> Clientes
        {
            get
            {
                return _Clientes;
            }
            set
            {
                if (_Clientes == value)
                {
                    return;
                }

                _Clientes = value;
                OnPropertyChanged("Clientes");
            }
        }

        /// <summary>
        /// Supplier names arrive here as GenericoVO entries, while each Item also keeps its own
        /// NomeDoFornecedor string. Nothing in this class keeps the two in step.
        /// </summary>
        private List<GenericoVO> _NomesDeFornecedores;
        /// <summary> 
        /// Sequência dos nomes dos fornecedores das contas a pagar encontradas de acordo com o filtro.
        /// 
        /// Essa propriedade não pode ser nula.
        /// </summary>
        public List<GenericoVO> NomesDeFornecedores
        {
            get
            {
                return _NomesDeFornecedores;
            }
            set
            {
                if (_NomesDeFornecedores == value)
                {
                    return;
                }

                _NomesDeFornecedores = value;
                OnPropertyChanged("NomesDeFornecedores");
            }
        }

        /// <summary>
        /// As with the other lists, assigning the same instance again is a no-op and raises
        /// nothing.
        /// </summary>
        private List<GenericoVO> _CnpjsDeFornecedores;
        /// <summary> 
        /// Sequência dos cnpjs dos fornecedores das contas a pagar encontradas de acordo com o filtro.
        /// 
        /// Essa propriedade não pode ser nula.
        /// </summary>
        public List<GenericoVO> CnpjsDeFornecedores
        {
            get
            {
                return _CnpjsDeFornecedores;
            }
            set
            {
                if (_CnpjsDeFornecedores == value)
                {
                    return;
                }

                _CnpjsDeFornecedores = value;
                OnPropertyChanged("CnpjsDeFornecedores");
            }
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// The contract name and an empty namespace fix the serialized element name. Each member
        /// below is written under its one-letter Name, so renaming a property keeps the wire
        /// format, while changing a letter or the contract name breaks readers that expect the old
        /// form.
        /// </summary>
        [DataContract(Name = "DC180", Namespace = "")]
        public class Item : DTOBase
        {
            #region Propriedades

            /// <summary>
            /// Uppercase members A to V, except O, have EmitDefaultValue true and are always
            /// written. O and the lowercase members a to d are nullable and are written only when
            /// they hold a value.
            /// </summary>
            private int _IdContaAPagar;
            /// <summary>
            /// Essa propriedade é chave única de TContaAPagar.
            /// </summary>
            [DataMember(Name = "A", EmitDefaultValue = true)]
            public int IdContaAPagar
            {
                get
                {
                    return _IdContaAPagar;
                }
                set
                {
                    // Value comparison means assigning the same id twice raises the notification
                    // only once.
                    if (_IdContaAPagar == value)
                    {
                        return;
                    }

                    _IdContaAPagar = value;
                    OnPropertyChanged("IdContaAPagar");
                }
            }

            private int _IdEmpresa;
            [DataMember(Name = "B", EmitDefaultValue = true)]
            public int IdEmpresa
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

            private String _NomeDaEmpresa;
            /// <summary>
            /// A string member with EmitDefaultValue true is written even when null, so a reader
            /// receives an explicit null rather than a missing member.
            /// </summary>
            [DataMember(Name = "C", EmitDefaultValue = true)]
            public String NomeDaEmpresa
            {
                get
                {
                    return _NomeDaEmpresa;
                }
                set
                {
                    // Ordinal comparison: names that differ only in case count as different and
                    // raise a notification. Null against null counts as equal, so clearing an
                    // already null name does nothing.
                    if (String.Equals(_NomeDaEmpresa, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    // The reference is stored as given, with no trimming, so a value with trailing
                    // spaces compares unequal to the trimmed one.
                    _NomeDaEmpresa = value;
                    OnPropertyChanged("NomeDaEmpresa");
                }
            }

            private int _IdCliente;
            [DataMember(Name = "D", EmitDefaultValue = true)]
            public int IdCliente
            {
                get
                {
                    return _IdCliente;
                }
                set
                {
                    if (_IdCliente == value)
                    {
                        return;
                    }

                    _IdCliente = value;
                    OnPropertyChanged("IdCliente");
                }
            }

            private String _NomeDoCliente;
            [DataMember(Name = "E", EmitDefaultValue = true)]
            public String NomeDoCliente
            {
                get
                {
                    return _NomeDoCliente;
                }
                set
                {
                    if (String.Equals(_NomeDoCliente, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    _NomeDoCliente = value;
                    OnPropertyChanged("NomeDoCliente");
                }
            }

            private String _NomeDoFornecedor;
            [DataMember(Name = "F", EmitDefaultValue = true)]
            public String NomeDoFornecedor
            {
                get
                {
                    return _NomeDoFornecedor;
                }
                set
                {
                    if (String.Equals(_NomeDoFornecedor, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    _NomeDoFornecedor = value;
                    OnPropertyChanged("NomeDoFornecedor");
                }
            }

            private String _CnpjDoFornecedor;
            [DataMember(Name = "G", EmitDefaultValue = true)]
            public String CnpjDoFornecedor
            {
                get
                {
                    return _CnpjDoFornecedor;
                }
                set
                {
                    if (String.Equals(_CnpjDoFornecedor, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    _CnpjDoFornecedor = value;
                    OnPropertyChanged("CnpjDoFornecedor");
                }
            }

            private String _NumeroDocumento;
            [DataMember(Name = "H", EmitDefaultValue = true)]
            public String NumeroDocumento
            {
                get
                {
                    return _NumeroDocumento;
                }
                set
                {
                    // The document number is text, so leading zeros matter: "001" and "1" are
                    // different values and switching between them raises a notification.
                    if (String.Equals(_NumeroDocumento, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    _NumeroDocumento = value;
                    OnPropertyChanged("NumeroDocumento");
                }
            }

            private String _NumeroDoPedido;
            [DataMember(Name = "I", EmitDefaultValue = true)]
            public String NumeroDoPedido
            {
                get
                {
                    return _NumeroDoPedido;
                }
                set
                {
                    if (String.Equals(_NumeroDoPedido, value, StringComparison.Ordinal))
                    {
                        return;
                    }

                    _NumeroDoPedido = value;
                    OnPropertyChanged("NumeroDoPedido");
                }
            }

            private DateTime _DataEmissao;
            [DataMember(Name = "J", EmitDefaultValue = true)]
            public DateTime DataEmissao
            {
                get
                {
                    return _DataEmissao;
                }
                set
                {
                    // DateTime.Equals compares ticks and ignores Kind. A value equal in ticks to
                    // the stored one is skipped even if it is marked Local, and the stored Kind
                    // stays as it was. Before any real assignment the field holds
                    // default(DateTime) with Kind Unspecified, so assigning DateTime.MinValue
                    // first leaves it Unspecified.
                    if (DateTime.Equals(_DataEmissao, value))
                    {
                        return;
                    }

                    // SpecifyKind relabels without converting. A Local value reading 10:00 is
                    // stored as 10:00 marked UTC, not shifted by the local offset.
                    _DataEmissao = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataEmissao");
                }
            }

            private DateTime _DataVencimento;
            [DataMember(Name = "K", EmitDefaultValue = true)]
            public DateTime DataVencimento
            {
                get
                {
                    return _DataVencimento;
                }
                set
                {
                    // Same tick-only comparison as DataEmissao, so the same initial-value case
                    // applies here.
                    if (DateTime.Equals(_DataVencimento, value))
                    {
                        return;
                    }

                    // Relabelled as UTC without converting the clock time, exactly as in
                    // DataEmissao.
                    _DataVencimento = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataVencimento");
                }
            }

            private string _NumeroParcela;
            [DataMember(Name = "L", EmitDefaultValue = true)]
            public string NumeroParcela
            {
                get
                {
                    return _NumeroParcela;
                }
                set
                {
                    // string.Equals with two string arguments is ordinal and null-safe, matching
                    // the explicit ordinal comparison in the other text properties.
                    if (string.Equals(_NumeroParcela, value))
                    {
                        return;
                    }

                    _NumeroParcela = value;
                    OnPropertyChanged("NumeroParcela");
                }
            }

            private decimal _ValorPrincipal;
            [DataMember(Name = "M", EmitDefaultValue = true)]
            public decimal ValorPrincipal
            {
                get
                {
                    return _ValorPrincipal;
                }
                set
                {
                    // decimal.Equals compares numeric value and ignores scale. With 1.0 stored,
                    // assigning 1.00 is skipped and the stored value keeps one decimal place.
                    if (decimal.Equals(_ValorPrincipal, value))
                    {
                        return;
                    }

                    _ValorPrincipal = value;
                    OnPropertyChanged("ValorPrincipal");
                }
            }

            private decimal _ValorPago;
            [DataMember(Name = "N", EmitDefaultValue = true)]
            public decimal ValorPago
            {
                get
                {
                    return _ValorPago;
                }
                set
                {
                    // Amounts are not checked for sign or against one another; any decimal is
                    // stored.
                    if (decimal.Equals(_ValorPago, value))
                    {
                        return;
                    }

                    _ValorPago = value;
                    OnPropertyChanged("ValorPago");
                }
            }

            private DateTime? _DataDoUltimoPagamento;
            /// <summary>
            /// EmitDefaultValue false: while the date is null this member is left out of the
            /// serialized output instead of being written as null.
            /// </summary>
            [DataMember(Name = "O", EmitDefaultValue = false)]
            public DateTime? DataDoUltimoPagamento
            {
                get
                {
                    return _DataDoUltimoPagamento;
                }
                set
                {
                    // Nullable.Equals treats two nulls as equal and null against a date as
                    // different. Clearing a stored date therefore raises a notification, while
                    // clearing an empty one does not.
                    if (System.Nullable.Equals(_DataDoUltimoPagamento, value))
                    {
                        return;
                    }

                    // Only a non-null value is relabelled as UTC, keeping its clock time; null is
                    // stored as null.
                    _DataDoUltimoPagamento = (value != null ? DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : (DateTime?)null);
                    OnPropertyChanged("DataDoUltimoPagamento");
                }
            }

            private decimal _ValorFaturado;
            [DataMember(Name = "P", EmitDefaultValue = true)]
            public decimal ValorFaturado
            {
                get
                {
                    return _ValorFaturado;
                }
                set
                {
                    if (decimal.Equals(_ValorFaturado, value))
                    {
                        return;
                    }

                    _ValorFaturado = value;
                    OnPropertyChanged("ValorFaturado");
                }
            }

            private decimal _ValorRecebidoPorAdiantamento;
            [DataMember(Name = "Q", EmitDefaultValue = true)]
            public decimal ValorRecebidoPorAdiantamento
            {
                get
                {
                    return _ValorRecebidoPorAdiantamento;
                }
                set
                {
                    if (decimal.Equals(_ValorRecebidoPorAdiantamento, value))
                    {
                        return;
                    }

                    _ValorRecebidoPorAdiantamento = value;
                    OnPropertyChanged("ValorRecebidoPorAdiantamento");
                }
            }

            private decimal _ValorFaturamentoAutorizado;
            [DataMember(Name = "R", EmitDefaultValue = true)]
            public decimal ValorFaturamentoAutorizado
            {
                get
                {
                    return _ValorFaturamentoAutorizado;
                }
                set
                {
                    if (decimal.Equals(_ValorFaturamentoAutorizado, value))
                    {
                        return;
                    }

                    _ValorFaturamentoAutorizado = value;
                    OnPropertyChanged("ValorFaturamentoAutorizado");
                }
            }

            private decimal _ValorAguardandoAutorizacao;
            [DataMember(Name = "S", EmitDefaultValue = true)]
            public decimal ValorAguardandoAutorizacao
            {
                get
                {
                    return _ValorAguardandoAutorizacao;
                }
                set
                {
                    if (decimal.Equals(_ValorAguardandoAutorizacao, value))
                    {
                        return;
                    }

                    _ValorAguardandoAutorizacao = value;
                    OnPropertyChanged("ValorAguardandoAutorizacao");
                }
            }

            private decimal _ValorAguardandoEncaminhamento;
            [DataMember(Name = "T", EmitDefaultValue = true)]
            public decimal ValorAguardandoEncaminhamento
            {
                get
                {
                    return _ValorAguardandoEncaminhamento;
                }
                set
                {
                    if (decimal.Equals(_ValorAguardandoEncaminhamento, value))
                    {
                        return;
                    }

                    _ValorAguardandoEncaminhamento = value;
                    OnPropertyChanged("ValorAguardandoEncaminhamento");
                }
            }

            private decimal _ValorBrutoNotasFiscais;
            [DataMember(Name = "U", EmitDefaultValue = true)]
            public decimal ValorBrutoNotasFiscais
            {
                get
                {
                    return _ValorBrutoNotasFiscais;
                }
                set
                {
                    if (decimal.Equals(_ValorBrutoNotasFiscais, value))
                    {
                        return;
                    }

                    _ValorBrutoNotasFiscais = value;
                    OnPropertyChanged("ValorBrutoNotasFiscais");
                }
            }

            private decimal _ValorLiquidoNotasFiscais;
            [DataMember(Name = "V", EmitDefaultValue = true)]
            public decimal ValorLiquidoNotasFiscais
            {
                get
                {
                    return _ValorLiquidoNotasFiscais;
                }
                set
                {
                    if (decimal.Equals(_ValorLiquidoNotasFiscais, value))
                    {
                        return;
                    }

                    _ValorLiquidoNotasFiscais = value;
                    OnPropertyChanged("ValorLiquidoNotasFiscais");
                }
            }

            /// <summary>
            /// The four nullable keys share one pattern: stored as given, compared with
            /// Nullable.Equals, and omitted from serialized output while null. A key of 0 is a
            /// value, not null, so it is written out.
            /// </summary>
            private int? _NomeDaEmpresaKey;
            [DataMember(Name = "a", EmitDefaultValue = false)]
            public int? NomeDaEmpresaKey
            {
                get
                {
                    return _NomeDaEmpresaKey;
                }
                set
                {
                    // Setting null over a stored key counts as a change and notifies; setting null
                    // over null does not.
                    if (System.Nullable.Equals(_NomeDaEmpresaKey, value))
                    {
                        return;
                    }

                    _NomeDaEmpresaKey = value;
                    OnPropertyChanged("NomeDaEmpresaKey");
                }
            }

            private int? _NomeDoClienteKey;
            [DataMember(Name = "b", EmitDefaultValue = false)]
            public int? NomeDoClienteKey
            {
                get
                {
                    return _NomeDoClienteKey;
                }
                set
                {
                    if (System.Nullable.Equals(_NomeDoClienteKey, value))
                    {
                        return;
                    }

                    _NomeDoClienteKey = value;
                    OnPropertyChanged("NomeDoClienteKey");
                }
            }

            private int? _NomeDoFornecedorKey;
            [DataMember(Name = "c", EmitDefaultValue = false)]
            public int? NomeDoFornecedorKey
            {
                get
                {
                    return _NomeDoFornecedorKey;
                }
                set
                {
                    if (System.Nullable.Equals(_NomeDoFornecedorKey, value))
                    {
                        return;
                    }

                    _NomeDoFornecedorKey = value;
                    OnPropertyChanged("NomeDoFornecedorKey");
                }
            }

            private int? _CnpjDoFornecedorKey;
            [DataMember(Name = "d", EmitDefaultValue = false)]
            public int? CnpjDoFornecedorKey
            {
                get
                {
                    return _CnpjDoFornecedorKey;
                }
                set
                {
                    if (System.Nullable.Equals(_CnpjDoFornecedorKey, value))
                    {
                        return;
                    }

                    _CnpjDoFornecedorKey = value;
                    OnPropertyChanged("CnpjDoFornecedorKey");
                }
            }

            #endregion
        }

        #endregion
    }
}
