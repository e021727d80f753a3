/*
 * Wraps a bindable list of per-supplier balance rows. The Itens setter raises a change
 * notification only when a different list instance is assigned. Item is the serialized row holding
 * company and supplier ids, supplier name, CNPJ and CPF, category, the three balances and the
 * amounts paid over 15 and 30 days.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Domain.dto
{
    public class SaldosPorFornecedorDTO : INotifyPropertyChanged
    {
        #region Members

        private List<Item> _itens;
        #endregion

        public List<Item> Itens
        {
            get { return _itens; }
            set
            {
                // Uses a reference comparison, so changes made inside the same list raise nothing.
                if (_itens == value) return;
                _itens = value;
                OnPropertyChanged("Itens");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy guards against the last handler being removed between the check and
            // the call.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Shares its contract name with the performance row; members serialize under the letters A
        /// through K, so renaming a Name value changes the wire format.
        /// </summary>
        [DataContract(Name = "DC168", Namespace = "")]
        public class Item
        {
            [DataMember(Name = "A")]
            public int IdEmpresa { get; set; }

            [DataMember(Name = "B")]
            public int IdFornecedor { get; set; }

            [DataMember(Name = "C")]
            public string NomeDoFornecedor { get; set; }

            [DataMember(Name = "D")]
            public string CnpjDoFornecedor { get; set; }

            [DataMember(Name = "E")]
            public string CpfDoFornecedor { get; set; }

            [DataMember(Name = "F")]
            public string Categoria { get; set; }

            [DataMember(Name = "G")]
            public decimal SaldoAPagar { get; set; }

            [DataMember(Name = "H")]
            public decimal SaldoVencido { get; set; }

            [DataMember(Name = "I")]
            public decimal SaldoAVencer { get; set; }

            [DataMember(Name = "J")]
            public decimal ValorPago15Dias { get; set; }

            [DataMember(Name = "K")]
            public decimal ValorPago30Dias { get; set; }
        }
    }
}
