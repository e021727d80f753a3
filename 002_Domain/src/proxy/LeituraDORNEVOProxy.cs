/*
 * Holds an id, a client id with an optional client object, a timestamp and four counts as a
 * bindable object whose setters raise PropertyChanged only when a value actually changes. The
 * timestamp setter also relabels each new value as UTC before storing it. Seven members travel in
 * the DC020 data contract under one-letter names. The Cliente object is kept out of serialization
 * and only IdCliente is sent, and nothing in this class keeps the two in step.
 */
#region Using Directives

using Domain.bo;
using RENRAVO.Infra;

using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System;
using System.Security.Permissions;

#endregion

namespace Domain.proxy
{
    [DataContract(Name = "DC020")]
    public class LeituraDORNEVOProxy : INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// Starts as DateTime.MinValue with Kind Unspecified; assigning MinValue first returns
        /// early, so the Utc relabel never happens for that value.
        /// </summary>
        private DateTime dataEHora;

        private Int32 _Id;

        private Int32 _IdCliente;

        private Int32 _NumeroDeOrdensDeServico;

        private Int32 _NumeroDeOrcamentos;

        private Int32 _NumeroDeTaxasDeManutencao;

        private Int32 _NumeroDeExcecoes;

        private ClienteFornecedorBO _Cliente;

        #endregion

        #region Public Properties

        [DataMember(Name = "A")]
        public Int32 Id
        {
            get
            {
                return _Id;
            }

            set
            {
                if (_Id == value)
                {
                    return;
                }

                _Id = value;
                OnPropertyChanged("Id");
            }
        }

        [DataMember(Name = "B")]
        public DateTime DataEHora
        {
            get
            {
                return dataEHora;
            }

            set
            {
                // The check runs on the incoming value before relabelling; because DateTime.Equals
                // ignores Kind, a value with the stored ticks but Local kind returns here without
                // change.
                if (DateTime.Equals(dataEHora, value))
                {
                    return;
                }

                // SpecifyKind changes only the Kind flag, not the ticks: assigning 10:00 local
                // time stores 10:00 marked Utc with no offset applied, so the stored instant is
                // correct only if the value was already UTC.
                dataEHora = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataEHora");
            }
        }

        [DataMember(Name = "C")]
        public Int32 IdCliente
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

        /// <summary>
        /// The counts are plain Int32 values with no range check, so negative values are stored as
        /// given.
        /// </summary>
        [DataMember(Name = "D")]
        public Int32 NumeroDeOrdensDeServico
        {
            get
            {
                return _NumeroDeOrdensDeServico;
            }

            set
            {
                if (_NumeroDeOrdensDeServico == value)
                {
                    return;
                }

                _NumeroDeOrdensDeServico = value;
                OnPropertyChanged("NumeroDeOrdensDeServico");
            }
        }

        [DataMember(Name = "E")]
        public Int32 NumeroDeOrcamentos
        {
            get
            {
                return _NumeroDeOrcamentos;
            }

            set
            {
                if (_NumeroDeOrcamentos == value)
                {
                    return;
                }

                _NumeroDeOrcamentos = value;
                OnPropertyChanged("NumeroDeOrcamentos");
            }
        }

        [DataMember(Name = "F")]
        public Int32 NumeroDeTaxasDeManutencao
        {
            get
            {
                return _NumeroDeTaxasDeManutencao;
            }

            set
            {
                if (_NumeroDeTaxasDeManutencao == value)
                {
                    return;
                }

                _NumeroDeTaxasDeManutencao = value;
                OnPropertyChanged("NumeroDeTaxasDeManutencao");
            }
        }

        [DataMember(Name = "G")]
        public Int32 NumeroDeExcecoes
        {
            get
            {
                return _NumeroDeExcecoes;
            }

            set
            {
                if (_NumeroDeExcecoes == value)
                {
                    return;
                }

                _NumeroDeExcecoes = value;
                OnPropertyChanged("NumeroDeExcecoes");
            }
        }

        /// <summary>
        /// Not serialized; after a round trip it is null while IdCliente still holds the id, and
        /// setting one does not update the other.
        /// </summary>
        [IgnoreDataMember]
        public ClienteFornecedorBO Cliente
        {
            get
            {
                return _Cliente;
            }

            set
            {
                // Compared with ==, so reassigning an object that == reports as equal raises
                // nothing.
                if (_Cliente == value)
                {
                    return;
                }

                _Cliente = value;
                OnPropertyChanged("Cliente");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected Methods

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first keeps a handler removed on another thread
            // after the check from causing a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
