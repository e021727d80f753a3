/*
 * Holds one currency's record as a serializable data contract, including the dates and the buying
 * and selling values of its latest quote. Each property stores its value and calls
 * OnPropertyChanged with its own name. Every setter except TimeStamp's first compares the new
 * value with the current one and returns early when they are equal, so assigning the same value
 * again produces no call.
 */
using System;
using System.Runtime.Serialization;

namespace Domain.bo
{
    /// <summary>
    /// A currency with the dates of its first and latest quotes and the latest buying and selling
    /// values.
    /// </summary>
    [DataContract]
    public class Moeda : BusinessObjectBase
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
            // There is no equality check here, so every assignment calls OnPropertyChanged, even
            // when the same array is assigned again.
            set { _timeStamp = value; OnPropertyChanged("TimeStamp"); }
        }

        private string _nome;
        [DataMember]
        public string Nome
        {
            get { return _nome; }
            set { if (_nome == value) return; _nome = value; OnPropertyChanged("Nome"); }
        }

        private string _simbolo;
        [DataMember]
        public string Simbolo
        {
            get { return _simbolo; }
            set { if (_simbolo == value) return; _simbolo = value; OnPropertyChanged("Simbolo"); }
        }

        /// <summary>
        /// Null means no date is recorded. Lifted == on DateTime? treats two nulls as equal, so
        /// assigning null to an already null date returns early.
        /// </summary>
        private DateTime? _dataDaPrimeiraCotacao;
        [DataMember]
        public DateTime? DataDaPrimeiraCotacao
        {
            get { return _dataDaPrimeiraCotacao; }
            set { if (_dataDaPrimeiraCotacao == value) return; _dataDaPrimeiraCotacao = value; OnPropertyChanged("DataDaPrimeiraCotacao"); }
        }

        private DateTime? _dataDaUltimaCotacao;
        [DataMember]
        public DateTime? DataDaUltimaCotacao
        {
            get { return _dataDaUltimaCotacao; }
            set { if (_dataDaUltimaCotacao == value) return; _dataDaUltimaCotacao = value; OnPropertyChanged("DataDaUltimaCotacao"); }
        }

        /// <summary>
        /// Decimal == ignores scale, so assigning 1.00 over a stored 1.0 returns early. The stored
        /// value keeps its old scale, and no call to OnPropertyChanged is made.
        /// </summary>
        private decimal? _valorDaUltimaCotacaoCompra;
        [DataMember]
        public decimal? ValorDaUltimaCotacaoCompra
        {
            get { return _valorDaUltimaCotacaoCompra; }
            set { if (_valorDaUltimaCotacaoCompra == value) return; _valorDaUltimaCotacaoCompra = value; OnPropertyChanged("ValorDaUltimaCotacaoCompra"); }
        }

        private decimal? _valorDaUltimaCotacaoVenda;
        [DataMember]
        public decimal? ValorDaUltimaCotacaoVenda
        {
            get { return _valorDaUltimaCotacaoVenda; }
            set { if (_valorDaUltimaCotacaoVenda == value) return; _valorDaUltimaCotacaoVenda = value; OnPropertyChanged("ValorDaUltimaCotacaoVenda"); }
        }
    }
}
