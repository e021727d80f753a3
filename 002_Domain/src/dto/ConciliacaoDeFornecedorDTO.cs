/*
 * Holds one supplier's reconciliation figures: accounting provisions and write-offs, and financial
 * payables and payments. It derives an accounting balance, a financial balance and their
 * difference on every read. Each serialized setter notifies its own name plus the derived names
 * that depend on it.
 */
using System.Runtime.Serialization;

namespace Domain.dto
{
    /// <summary>
    /// Namespace "" puts the serialized elements in no XML namespace.
    /// </summary>
    [DataContract(Name = "DC057", Namespace = "")]
    public class ConciliacaoDeFornecedorDTO : DTOBase
    {
        private int idFornecedor;
        private decimal provisoes;
        private decimal baixas;
        private decimal contasAPagar;
        private decimal pagamentos;

        [DataMember(Name = "A")]
        public int IdFornecedor
        {
            get { return idFornecedor; }
            set
            {
                if( idFornecedor == value ) return;
                idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        [DataMember(Name = "B")]
        public decimal Provisoes
        {
            get { return provisoes; }
            set
            {
                if( provisoes == value ) return;
                provisoes = value;
                // SaldoContabil and Diferenca are computed from this field and have no setters of
                // their own. If these notifications are dropped, bound views keep showing stale
                // balances.
                OnPropertyChanged("SaldoContabil");
                OnPropertyChanged("Diferenca");
                OnPropertyChanged("Provisoes");
            }
        }

        [DataMember(Name = "C")]
        public decimal Baixas
        {
            get { return baixas; }
            set
            {
                if( baixas == value ) return;
                baixas = value;
                OnPropertyChanged("SaldoContabil");
                OnPropertyChanged("Diferenca");
                OnPropertyChanged("Baixas");
            }
        }

        [DataMember(Name = "D")]
        public decimal ContasAPagar
        {
            get { return contasAPagar; }
            set
            {
                if( contasAPagar == value ) return;
                contasAPagar = value;
                OnPropertyChanged("SaldoFinanceiro");
                OnPropertyChanged("Diferenca");
                OnPropertyChanged("ContasAPagar");
            }
        }

        [DataMember(Name = "E")]
        public decimal Pagamentos
        {
            get { return pagamentos; }
            set
            {
                if( pagamentos == value ) return;
                pagamentos = value;
                OnPropertyChanged("SaldoFinanceiro");
                OnPropertyChanged("Diferenca");
                OnPropertyChanged("Pagamentos");
            }
        }

        public decimal SaldoContabil
        {
            get { return Provisoes - Baixas; }
        }

        public decimal SaldoFinanceiro
        {
            get { return ContasAPagar - Pagamentos; }
        }

        public decimal Diferenca
        {
            // The derived properties carry no DataMember, so they are never serialized. Example:
            // Provisoes 1000 and Baixas 300 give SaldoContabil 700; ContasAPagar 900 and
            // Pagamentos 250 give SaldoFinanceiro 650; Diferenca is 650 − 700 = −50.
            get { return SaldoFinanceiro - SaldoContabil; }
        }
    }
}
