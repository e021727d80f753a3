/*
 * Represents one row of a supplier payment listing for data-contract serialization and data
 * binding. Besides the payment data, it carries flags and a caption for summary and group-summary
 * rows and their collapsed state, and these travel in the contract too. Each setter returns early
 * when the new value equals the stored one. Otherwise it stores the value and calls
 * OnPropertyChanged with the property's name, which raises this class's own PropertyChanged event.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Domain.dto
{
    [DataContract(Name = "DC045", Namespace = "")]
    public class PagamentoAFornecedorDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Backs the IdContaAPagar property, so the field name and the property name differ.
        /// </summary>
        private int? _idContasAPagar;
        private int? _idFornecedor;
        private string _nomeDoFornecedor;
        private DateTime _data;
        private string _nomeDaEmpresa;
        private string _nomeDaContaCorrente;
        private decimal _valor;
        private DateTime? _dataVencimento;
        private string _origem;
        private string _situacao;
        private string _numeroDoDocumento;
        private bool _isSummary;
        private bool _isGroupSummary;
        private bool _isCollapsed;
        private string _caption;
        private string _numeroNotaFiscal;

        /// <summary>
        /// Nullable.Equals treats two nulls as equal, so assigning null over null raises nothing.
        /// </summary>
        [DataMember(Name = "A", EmitDefaultValue = false)]
        public int? IdContaAPagar { get { return _idContasAPagar; } set { if (Nullable.Equals(_idContasAPagar, value)) return;  _idContasAPagar = value; OnPropertyChanged("IdContaAPagar"); } }

        [DataMember(Name = "B", EmitDefaultValue = false)]
        public int? IdFornecedor { get { return _idFornecedor; } set { if (Nullable.Equals(_idFornecedor, value)) return; _idFornecedor = value; OnPropertyChanged("IdFornecedor"); } }

        /// <summary>
        /// Ordinal comparison is case-sensitive, so changing only letter case counts as a change
        /// and is notified.
        /// </summary>
        [DataMember(Name = "C", EmitDefaultValue = false)]
        public string NomeDoFornecedor { get { return _nomeDoFornecedor; } set { if (String.Equals(_nomeDoFornecedor, value, StringComparison.Ordinal)) return; _nomeDoFornecedor = value; OnPropertyChanged("NomeDoFornecedor"); } }

        /// <summary>
        /// DateTime.Equals compares ticks only, so a value differing just in Kind is treated as
        /// unchanged and not stored.
        /// </summary>
        [DataMember(Name = "D", EmitDefaultValue = true)]
        public DateTime Data { get { return _data; } set { if (DateTime.Equals(_data, value)) return; _data = value; OnPropertyChanged("Data"); } }

        [DataMember(Name = "E", EmitDefaultValue = false)]
        public string NomeDaEmpresa { get { return _nomeDaEmpresa; } set { if (String.Equals(_nomeDaEmpresa, value, StringComparison.Ordinal)) return; _nomeDaEmpresa = value; OnPropertyChanged("NomeDaEmpresa"); } }

        [DataMember(Name = "F", EmitDefaultValue = false)]
        public string NomeDaContaCorrente { get { return _nomeDaContaCorrente; } set { if (String.Equals(_nomeDaContaCorrente, value, StringComparison.Ordinal)) return; _nomeDaContaCorrente = value; OnPropertyChanged("NomeDaContaCorrente"); } }

        /// <summary>
        /// Decimal.Equals compares numeric value, so 10.0 and 10.00 are equal and the old scale is
        /// kept.
        /// </summary>
        [DataMember(Name = "G", EmitDefaultValue = true)]
        public decimal Valor { get { return _valor; } set { if (Decimal.Equals(_valor, value)) return;  _valor = value; OnPropertyChanged("Valor"); } }

        [DataMember(Name = "H", EmitDefaultValue = false)]
        public DateTime? DataVencimento { get { return _dataVencimento; } set { if (Nullable.Equals(_dataVencimento, value)) return;  _dataVencimento = value; OnPropertyChanged("DataVencimento"); } }

        [DataMember(Name = "I", EmitDefaultValue = false)]
        public string Origem { get { return _origem; } set { if (String.Equals(_origem, value, StringComparison.Ordinal)) return; _origem = value; OnPropertyChanged("Origem"); } }

        [DataMember(Name = "J", EmitDefaultValue = false)]
        public string Situacao { get { return _situacao; } set { if (String.Equals(_situacao, value, StringComparison.Ordinal)) return;  _situacao = value; OnPropertyChanged("Situacao"); } }

        [DataMember(Name = "K", EmitDefaultValue = false)]
        public string NumeroDoDocumento { get { return _numeroDoDocumento; } set { if (String.Equals(_numeroDoDocumento, value, StringComparison.Ordinal)) return;  _numeroDoDocumento = value; OnPropertyChanged("NumeroDoDocumento"); } }

        /// <summary>
        /// With EmitDefaultValue true, false is still written for the three flags, so a receiver
        /// always sees an explicit value.
        /// </summary>
        [DataMember(Name = "L", EmitDefaultValue = true)]
        public bool IsSummary { get { return _isSummary; } set { if (_isSummary == value) return;  _isSummary = value; OnPropertyChanged("IsSummary"); } }

        [DataMember(Name = "M", EmitDefaultValue = true)]
        public bool IsGroupSummary { get { return _isGroupSummary; } set { if (_isGroupSummary == value) return;  _isGroupSummary = value; OnPropertyChanged("IsGroupSummary"); } }

        [DataMember(Name = "N", EmitDefaultValue = true)]
        public bool IsCollapsed { get { return _isCollapsed; } set { if (_isCollapsed == value) return;  _isCollapsed = value; OnPropertyChanged("IsCollapsed"); } }

        [DataMember(Name = "O", EmitDefaultValue = false)]
        public string Caption { get { return _caption; } set { if (String.Equals(_caption, value, StringComparison.Ordinal)) return; _caption = value; OnPropertyChanged("Caption"); } }

        [DataMember(Name = "P", EmitDefaultValue = false)]
        public string NumeroNotaFiscal { get { return _numeroNotaFiscal; } set { if (String.Equals(_numeroNotaFiscal, value, StringComparison.Ordinal)) return; _numeroNotaFiscal = value; OnPropertyChanged("NumeroNotaFiscal"); } }

        /// <summary>
        /// The handler is copied to a local first so that a subscriber removed between the null
        /// check and the call cannot make the invocation fail. Being virtual, a subclass can
        /// override what happens on each change.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                // The sender is this row, and the argument carries the exact name string passed by
                // the setter.
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Subscribers get one event for each real change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
