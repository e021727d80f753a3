/*
 * Holds one payroll parameter as a data contract, linking a ledger account and a supplier by id.
 * Each setter stores the value and calls the inherited OnPropertyChanged with the property's name.
 * All setters except TimeStamp's first return early when the new value equals the stored one, so
 * unchanged assignments raise nothing.
 */
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// Payroll parameter: a ledger account whose balance becomes a payable to the given supplier,
    /// with the account's code and name and the supplier's name for display.
    /// </summary>
    [DataContract]
    public class ParametroDeFolhaDePagamento : BusinessObjectBase
    {
        private int _id;
        [DataMember]
        public int Id
        {
            get { return _id; }
            set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
        }

        private byte[] _timeStamp;
        [DataMember]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            // With no equality check, every assignment calls OnPropertyChanged, even one passing
            // the same array. A == check here would compare array references, not contents.
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private int _idContaContabil;
        [DataMember]
        public int IdContaContabil
        {
            get { return _idContaContabil; }
            set { if (_idContaContabil == value) return; _idContaContabil = value; OnPropertyChanged("IdContaContabil"); }
        }

        /// <summary>
        /// Setting this or NomeDaContaContabil never touches IdContaContabil, nor the reverse, so
        /// whoever assigns them must keep them in step.
        /// </summary>
        private int _codigoReduzidoDaContaContabil;
        [DataMember]
        public int CodigoReduzidoDaContaContabil
        {
            get { return _codigoReduzidoDaContaContabil; }
            set { if (_codigoReduzidoDaContaContabil == value) return; _codigoReduzidoDaContaContabil = value; OnPropertyChanged("CodigoReduzidoDaContaContabil"); }
        }

        private string _nomeDaContaContabil;
        [DataMember]
        public string NomeDaContaContabil
        {
            get { return _nomeDaContaContabil; }
            set { if (_nomeDaContaContabil == value) return; _nomeDaContaContabil = value; OnPropertyChanged("NomeDaContaContabil"); }
        }

        private int _idFornecedor;
        [DataMember]
        public int IdFornecedor
        {
            get { return _idFornecedor; }
            set { if (_idFornecedor == value) return; _idFornecedor = value; OnPropertyChanged("IdFornecedor"); }
        }

        private string _nomeDoFornecedor;
        [DataMember]
        public string NomeDoFornecedor
        {
            get { return _nomeDoFornecedor; }
            set { if (_nomeDoFornecedor == value) return; _nomeDoFornecedor = value; OnPropertyChanged("NomeDoFornecedor"); }
        }
    }
}
