/*
 * A serializable reconciliation record with change notifications. Each setter returns early on an
 * equal value; otherwise it stores the value and calls OnPropertyChanged with the property name.
 * Nothing here computes or checks values: the balance, names and ids are stored as given.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// A balance reconciliation of a bank account, with the account's name, type, company and
    /// business unit.
    /// </summary>
    [DataContract]
    public class ConciliacaoDeSaldoBO : BusinessObjectBase
    {
        private int _id;
        [DataMember]
        public int Id
        {
            get { return _id; }
            set { if (_id == value) return; _id = value; OnPropertyChanged("Id"); }
        }

        /// <summary>
        /// TimeStamp is the one setter in this class without an equality check, so any assignment
        /// notifies.
        /// </summary>
        private byte[] _timeStamp;
        [DataMember]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        /// <summary>
        /// For nullable values == is lifted: null equals null, so clearing an already empty date
        /// raises nothing, while null against a date counts as a change.
        /// </summary>
        private DateTime? _data;
        [DataMember]
        public DateTime? Data
        {
            get { return _data; }
            set { if (_data == value) return; _data = value; OnPropertyChanged("Data"); }
        }

        private int _idContaCorrente;
        [DataMember]
        public int IdContaCorrente
        {
            get { return _idContaCorrente; }
            set { if (_idContaCorrente == value) return; _idContaCorrente = value; OnPropertyChanged("IdContaCorrente"); }
        }

        /// <summary>
        /// The account's name and type are stored next to IdContaCorrente but are not tied to it
        /// here; changing the id leaves them as they were.
        /// </summary>
        private string _nomeDaContaCorrente;
        [DataMember]
        public string NomeDaContaCorrente
        {
            get { return _nomeDaContaCorrente; }
            set { if (_nomeDaContaCorrente == value) return; _nomeDaContaCorrente = value; OnPropertyChanged("NomeDaContaCorrente"); }
        }

        private string _tipoDeConta;
        [DataMember]
        public string TipoDeConta
        {
            get { return _tipoDeConta; }
            set { if (_tipoDeConta == value) return; _tipoDeConta = value; OnPropertyChanged("TipoDeConta"); }
        }

        private int _idEmpresa;
        [DataMember]
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set { if (_idEmpresa == value) return; _idEmpresa = value; OnPropertyChanged("IdEmpresa"); }
        }

        /// <summary>
        /// Nullable, with the same lifted comparison as Data, so leaving it null and assigning null
        /// again raises nothing.
        /// </summary>
        private int? _idUnidadeDeNegocio;
        [DataMember]
        public int? IdUnidadeDeNegocio
        {
            get { return _idUnidadeDeNegocio; }
            set { if (_idUnidadeDeNegocio == value) return; _idUnidadeDeNegocio = value; OnPropertyChanged("IdUnidadeDeNegocio"); }
        }

        private int _idUsuario;
        [DataMember]
        public int IdUsuario
        {
            get { return _idUsuario; }
            set { if (_idUsuario == value) return; _idUsuario = value; OnPropertyChanged("IdUsuario"); }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros, so replacing 100.0 with 100.00 raises nothing.
        /// </summary>
        private decimal _saldo;
        [DataMember]
        public decimal Saldo
        {
            get { return _saldo; }
            set { if (_saldo == value) return; _saldo = value; OnPropertyChanged("Saldo"); }
        }
    }
}
