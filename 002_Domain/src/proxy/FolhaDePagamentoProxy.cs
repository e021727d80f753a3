/*
 * Holds an id, a company id, a reference date, a cost-centre name, a text, a decimal total and a
 * company name as a bindable object. Each setter compares the incoming value with its backing
 * field, returns early on equality, and otherwise stores it and calls OnPropertyChanged with the
 * property's name. The class has no DataContract attribute, so a DataContractSerializer takes its
 * public properties under their own names, while IgnoreDataMember keeps NomeDaEmpresa out of that
 * output.
 */
#region Using Directives

using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System;
using System.Security.Permissions;

#endregion

namespace Domain.proxy
{
    public class FolhaDePagamentoProxy : INotifyPropertyChanged
    {
        #region Private Fields

        private Int32 _Id;

        private Int32 _IdEmpresa;

        private System.DateTime _DataDeReferencia;

        private String _NomeDoCentroDeCusto;

        private String _Historico;

        private Decimal _ValorTotalLiquido;

        private string _NomeDaEmpresa;

        #endregion

        #region Public Properties

        public Int32 Id
        {
            get
            {
                return _Id;
            }

            set
            {
                // Returning early on an equal value means handlers see only real changes, so a
                // two-way binding that writes the same value back does not set off another
                // notification.
                if (_Id == value)
                {
                    return;
                }

                _Id = value;
                // The string passed must match the property name exactly, because data binding
                // looks the property up by this name; renaming the property without changing the
                // literal silently stops its updates.
                OnPropertyChanged("Id");
            }
        }

        public Int32 IdEmpresa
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

        public System.DateTime DataDeReferencia
        {
            get
            {
                return _DataDeReferencia;
            }

            set
            {
                // DateTime.Equals compares ticks only, so a value that differs from the stored one
                // only in Kind counts as equal and is not stored.
                if (System.DateTime.Equals(_DataDeReferencia, value))
                {
                    return;
                }

                _DataDeReferencia = value;
                OnPropertyChanged("DataDeReferencia");
            }
        }

        public String NomeDoCentroDeCusto
        {
            get
            {
                return _NomeDoCentroDeCusto;
            }

            set
            {
                // Ordinal comparison is case-sensitive and treats two nulls as equal; null and an
                // empty string differ, so changing one to the other raises the event.
                if (System.String.Equals(_NomeDoCentroDeCusto, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDoCentroDeCusto = value;
                OnPropertyChanged("NomeDoCentroDeCusto");
            }
        }

        public String Historico
        {
            get
            {
                return _Historico;
            }

            set
            {
                if (System.String.Equals(_Historico, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _Historico = value;
                OnPropertyChanged("Historico");
            }
        }

        public Decimal ValorTotalLiquido
        {
            get
            {
                return _ValorTotalLiquido;
            }

            set
            {
                // Decimal equality ignores scale: with 1.0 stored, assigning 1.00 returns here, so
                // 1.0 is kept and nothing is raised.
                if (Decimal.Equals(_ValorTotalLiquido, value))
                {
                    return;
                }

                _ValorTotalLiquido = value;
                OnPropertyChanged("ValorTotalLiquido");
            }
        }

        /// <summary>
        /// Excluded from data-contract serialization, so after a round trip this property is null
        /// until code sets it again.
        /// </summary>
        [IgnoreDataMember]
        public string NomeDaEmpresa
        {
            get
            {
                return _NomeDaEmpresa;
            }

            set
            {
                if (System.String.Equals(_NomeDaEmpresa, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _NomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Public and virtual, so subclasses can override how notifications are raised and outside
        /// code can raise one for any name.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a handler list emptied on another thread
            // between the null check and the call cannot make the call throw.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
