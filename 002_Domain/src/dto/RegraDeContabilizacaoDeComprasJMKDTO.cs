/*
 * Holds an accounting rule for one client's purchases: optional debit and credit account ids, a
 * cost center, a business unit, the account and cost center for non-reimbursable values, and a row
 * timestamp. It raises PropertyChanged itself instead of going through a base class. Each setter
 * except TimeStamp skips unchanged values. The static Copia pushes every value from one instance
 * into another through those setters, so the target notifies listeners only of what actually
 * changed.
 */
using System;
using System.ComponentModel;

namespace Domain.dto
{
    public class RegraDeContabilizacaoDeComprasJMKDTO : IRegraDeContabilizacaoDeComprasJMKDTO, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the properties below; the ids declared nullable can hold null, and
        /// their setters treat two nulls as equal.
        /// </summary>
        private int idCliente;
        private Byte[] timeStamp;
        private Int32? idContaDebito;
        private Int32? idContaCreditoFornecedores;
        private Int32? idContaCreditoRebates;
        private Int32? idCentroDeCustos;
        private int? idUnidadeDeNegocio;
        private Int32? idContaDebitoValorNaoReembolsavel;
        private Int32? idCentroDeCustoValorNaoReembolsavel;

        public int IdCliente
        {
            get
            {
                return idCliente;
            }
            set
            {
                if (
                    idCliente == value
                )
                {
                    return;
                }
                idCliente = value;
                OnPropertyChanged("IdCliente");
            }
        }

        public Byte[] TimeStamp
        {
            get
            {
                return timeStamp;
            }
            // Has no equality guard, so every assignment notifies, even of the same array. The
            // array reference is stored as given, so later changes to its contents show through
            // here.
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public Int32? IdContaDebito
        {
            get
            {
                return idContaDebito;
            }
            set
            {
                // Nullable.Equals counts two nulls as equal and a null against a value as
                // different, so both clearing and setting the id notify.
                if (
                    Nullable.Equals(idContaDebito, value)
                )
                {
                    return;
                }
                idContaDebito = value;
                OnPropertyChanged("IdContaDebito");
            }
        }

        public Int32? IdContaCreditoFornecedores
        {
            get
            {
                return idContaCreditoFornecedores;
            }
            set
            {
                if (
                    Nullable.Equals(idContaCreditoFornecedores, value)
                )
                {
                    return;
                }
                idContaCreditoFornecedores = value;
                OnPropertyChanged("IdContaCreditoFornecedores");
            }
        }

        public Int32? IdContaCreditoRebates
        {
            get
            {
                return idContaCreditoRebates;
            }
            set
            {
                if (
                    Nullable.Equals(idContaCreditoRebates, value)
                )
                {
                    return;
                }
                idContaCreditoRebates = value;
                OnPropertyChanged("IdContaCreditoRebates");
            }
        }

        public Int32? IdCentroDeCustos
        {
            get
            {
                return idCentroDeCustos;
            }
            set
            {
                if (
                    Nullable.Equals(idCentroDeCustos, value)
                )
                {
                    return;
                }
                idCentroDeCustos = value;
                OnPropertyChanged("IdCentroDeCustos");
            }
        }

        public int? IdUnidadeDeNegocio
        {
            get
            {
                return idUnidadeDeNegocio;
            }
            set
            {
                if (
                    Nullable.Equals(idUnidadeDeNegocio, value)
                )
                {
                    return;
                }
                idUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        public Int32? IdContaDebitoValorNaoReembolsavel
        {
            get
            {
                return idContaDebitoValorNaoReembolsavel;
            }
            set
            {
                if (
                    Nullable.Equals(idContaDebitoValorNaoReembolsavel, value)
                )
                {
                    return;
                }
                idContaDebitoValorNaoReembolsavel = value;
                OnPropertyChanged("IdContaDebitoValorNaoReembolsavel");
            }
        }

        public Int32? IdCentroDeCustoValorNaoReembolsavel
        {
            get
            {
                return idCentroDeCustoValorNaoReembolsavel;
            }
            set
            {
                if (
                    Nullable.Equals(idCentroDeCustoValorNaoReembolsavel, value)
                )
                {
                    return;
                }
                idCentroDeCustoValorNaoReembolsavel = value;
                OnPropertyChanged("IdCentroDeCustoValorNaoReembolsavel");
            }
        }

        /// <summary>
        /// Every property goes through its setter, so destino raises one notification per changed
        /// value. Both arguments must be non-null, or the first property access throws
        /// NullReferenceException.
        /// </summary>
        public static void Copia(RegraDeContabilizacaoDeComprasJMKDTO origem, RegraDeContabilizacaoDeComprasJMKDTO destino)
        {
            destino.IdCentroDeCustos = origem.IdCentroDeCustos;
            destino.IdCliente = origem.IdCliente;
            destino.IdContaCreditoFornecedores = origem.IdContaCreditoFornecedores;
            destino.IdContaCreditoRebates = origem.IdContaCreditoRebates;
            destino.IdContaDebito = origem.IdContaDebito;
            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.IdContaDebitoValorNaoReembolsavel = origem.IdContaDebitoValorNaoReembolsavel;
            destino.IdCentroDeCustoValorNaoReembolsavel = origem.IdCentroDeCustoValorNaoReembolsavel;
            // Comes last and always notifies, and destino ends up sharing the same array instance
            // as origem rather than holding a copy.
            destino.TimeStamp = origem.TimeStamp;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Being virtual, a subclass may override how notifications are raised; every setter and
        /// Copia route through here.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reads the event into a local first, so a handler removed by another thread between
            // the null check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
