/*
 * Holds one purchase order line for data-contract serialization and data binding, with a stored
 * amount for each money figure plus two computed read-only values. Every setter first compares the
 * new value with the stored one and returns without storing or notifying when they are equal.
 * Otherwise it stores the value and calls the inherited OnPropertyChanged with its own property
 * name. The setters of amounts that feed the computed values also call it with the computed names,
 * so anything watching ValorAFaturar or PercentagemDeDesconto hears about changes to their inputs.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.dto
{
    /// <summary>
    /// Contract and member names are short codes, so the serialized form depends on these strings
    /// and not on the C# names: renaming a property is harmless, but changing a Name here or on a
    /// member changes the wire format.
    /// </summary>
    [DataContract(Name = "DC026", Namespace = "")]
    public class OrdemDeCompraJMKDTO : DTOBase
    {
        /// <summary>
        /// Backs the IdItemDeOrdem property, so the field name and the property name differ.
        /// </summary>
        private int _idItemRequisicao;
        private int _idOrdem;
        private int _idFornecedor;
        private int? _idItemDeEstoque;
        private string _numeroDaOS;
        private string _placaOuIdentificacao;
        private DateTime _dataDeElaboracao;
        private decimal _valorBruto;
        private decimal _valorDosDescontos;
        private decimal _valorLiquido;
        private decimal _valorFaturado;
        private int? _idCliente;
        private decimal _valorNaoReembolsavel;
        private decimal _valorDoRebateAFaturar;
        private int _situacao;

        /// <summary>
        /// EmitDefaultValue true means a zero id is still written out rather than omitted.
        /// </summary>
        [DataMember(Name = "A", EmitDefaultValue = true)]
        public int IdItemDeOrdem { get { return _idItemRequisicao; } set { if (_idItemRequisicao == value) return;  _idItemRequisicao = value; OnPropertyChanged("IdItemDeOrdem"); } }

        [DataMember(Name = "B", EmitDefaultValue = true)]
        public int IdOrdem { get { return _idOrdem; } set { if (_idOrdem == value) return;  _idOrdem = value; OnPropertyChanged("IdOrdem"); } }

        [DataMember(Name = "C", EmitDefaultValue = true)]
        public int IdFornecedor { get { return _idFornecedor; } set { if (_idFornecedor == value) return;  _idFornecedor = value; OnPropertyChanged("IdFornecedor"); } }

        [DataMember(Name = "D", EmitDefaultValue = true)]
        public int? IdItemDeEstoque { get { return _idItemDeEstoque; } set { if (Nullable.Equals(_idItemDeEstoque, value)) return;  _idItemDeEstoque = value; OnPropertyChanged("IdItemDeEstoque"); } }

        [DataMember(Name = "E", EmitDefaultValue = true)]
        public string NumeroDaOS { get { return _numeroDaOS; } set { if (String.Equals(_numeroDaOS, value, StringComparison.Ordinal)) return;  _numeroDaOS = value; OnPropertyChanged("NumeroDaOS"); } }

        /// <summary>
        /// Unlike the other members, a null plate or identification is left out of the serialized
        /// output instead of being written as null.
        /// </summary>
        [DataMember(Name = "F", EmitDefaultValue = false)]
        public string PlacaOuIdentificacao { get { return _placaOuIdentificacao; } set { if (String.Equals(_placaOuIdentificacao, value, StringComparison.Ordinal)) return;  _placaOuIdentificacao = value; OnPropertyChanged("PlacaOuIdentificacao"); } }

        /// <summary>
        /// DateTime.Equals compares ticks only, so a value that differs just in Kind counts as
        /// unchanged and is neither stored nor notified.
        /// </summary>
        [DataMember(Name = "G", EmitDefaultValue = true)]
        public DateTime DataDeElaboracao { get { return _dataDeElaboracao; } set { if (DateTime.Equals(_dataDeElaboracao, value)) return; _dataDeElaboracao = value; OnPropertyChanged("DataDeElaboracao"); } }

        [DataMember(Name = "H", EmitDefaultValue = true)]
        public decimal ValorBruto
        {
            get { return _valorBruto; }
            set
            {
                // Decimal.Equals compares numeric value, so setting 1.00 over 1.0 returns early
                // and keeps the old scale.
                if (Decimal.Equals(_valorBruto, value)) return;
                _valorBruto = value;
                // ValorBruto is an input to both computed properties, so their names are raised
                // along with its own.
                OnPropertyChanged("ValorAFaturar");
                OnPropertyChanged("PercentagemDeDesconto");
                OnPropertyChanged("ValorBruto");
            }
        }

        [DataMember(Name = "I", EmitDefaultValue = true)]
        public decimal ValorDosDescontos
        {
            get { return _valorDosDescontos; }
            set
            {
                if (Decimal.Equals(_valorDosDescontos, value)) return;
                _valorDosDescontos = value;
                // The discount is the numerator of PercentagemDeDesconto, so that name is raised
                // too.
                OnPropertyChanged("PercentagemDeDesconto");
                OnPropertyChanged("ValorDosDescontos");
            }
        }

        /// <summary>
        /// The net value feeds neither computed property, so only its own name is raised.
        /// </summary>
        [DataMember(Name = "J", EmitDefaultValue = true)]
        public decimal ValorLiquido { get { return _valorLiquido; } set { if (Decimal.Equals(_valorLiquido, value)) return; _valorLiquido = value; OnPropertyChanged("ValorLiquido"); } }

        [DataMember(Name = "K", EmitDefaultValue = true)]
        public decimal ValorFaturado
        {
            get { return _valorFaturado; }
            set
            {
                if (Decimal.Equals(_valorFaturado, value)) return;
                _valorFaturado = value;
                // ValorAFaturar subtracts this amount, so its name is raised too.
                OnPropertyChanged("ValorAFaturar");
                OnPropertyChanged("ValorFaturado");
            }
        }

        [DataMember(Name = "L", EmitDefaultValue = true)]
        public int? IdCliente { get { return _idCliente; } set { if (Nullable.Equals(_idCliente, value)) return;  _idCliente = value; OnPropertyChanged("IdCliente"); } }

        [DataMember(Name = "M", EmitDefaultValue = true)]
        public decimal ValorNaoReembolsavel
        {
            get { return _valorNaoReembolsavel; }
            set
            {
                if (Decimal.Equals(_valorNaoReembolsavel, value)) return;
                _valorNaoReembolsavel = value; 
                // This amount is part of the denominator of PercentagemDeDesconto.
                OnPropertyChanged("PercentagemDeDesconto");
                OnPropertyChanged("ValorNaoReembolsavel");
            }
        }

        [DataMember(Name = "N", EmitDefaultValue = true)]
        public decimal ValorDoRebateAFaturar
        {
            get { return _valorDoRebateAFaturar; }
            // The rebate feeds no computed property.
            set { if (Decimal.Equals(_valorDoRebateAFaturar, value)) return; _valorDoRebateAFaturar = value; OnPropertyChanged("ValorDoRebateAFaturar"); }
        }

        /// <summary>
        /// Excluded from the data contract, so this value is not carried across serialization and
        /// keeps its default on the receiving side.
        /// </summary>
        [IgnoreDataMember]
        public int Situacao { get { return _situacao; } set { if (_situacao == value) return; _situacao = value; OnPropertyChanged("Situacao"); } }

        /// <summary>
        /// Example: ValorBruto 1000 and ValorFaturado 400 give 600; the result is negative when
        /// more has been billed than the gross value.
        /// </summary>
        public decimal ValorAFaturar { get { return ValorBruto - ValorFaturado; } }

        /// <summary>
        /// Returns 0 only when ValorBruto is 0; otherwise it divides the discounts by gross plus
        /// non-reimbursable and rounds to six places. Example: gross 900, non-reimbursable 100,
        /// discounts 50 gives 50 / 1000 * 100 = 5.000000.
        /// </summary>
        public decimal PercentagemDeDesconto { get { return ValorBruto == 0 ? 0 : Decimal.Round((ValorDosDescontos / (ValorBruto + ValorNaoReembolsavel)) * 100, 6); } }
    }
}
