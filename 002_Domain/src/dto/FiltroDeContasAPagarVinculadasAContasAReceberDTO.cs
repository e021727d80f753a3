using System.Collections.Generic;
using System.ComponentModel;

namespace Domain.dto
{
    /// <summary>
    /// Filter for the linked payables query. It raises PropertyChanged itself instead of inheriting
    /// DTOBase. The list and period setters skip the event when given the same object, so editing
    /// an assigned list notifies nobody.
    /// </summary>
    public class FiltroDeContasAPagarVinculadasAContasAReceberDTO : INotifyPropertyChanged
    {
        #region Propriedades

        private System.Collections.Generic.List<int> _IdsEmpresas;
        /// <summary>
        /// Sequência dos ids das empresas que serão usadas para filtrar as contas a pagar.
        /// 
        /// Ignorado quando vazio.
        /// </summary>
        public System.Collections.Generic.List<int> IdsEmpresas
        {
            get
            {
                return _IdsEmpresas;
            }
            set
            {
                if (_IdsEmpresas == value)
                {
                    return;
                }

                _IdsEmpresas = value;
                OnPropertyChanged("IdsEmpresas");
            }
        }

        private List<int> _IdsClientes;
        /// <summary>
        /// Sequência dos ids dos clientes que serão usadas para filtrar as contas a pagar.
        /// 
        /// Ignorado quando vazio.
        /// </summary>
        public List<int> IdsClientes
        {
            get
            {
                return _IdsClientes;
            }
            set
            {
                if (_IdsClientes == value)
                {
                    return;
                }

                _IdsClientes = value;
                OnPropertyChanged("IdsClientes");
            }
        }

        private PeriodoDTO _PeriodoDeEmissao;
        /// <summary>
        /// Período das datas de emissão das contas a pagar que serão usadas para filtrar as contas a pagar.
        /// 
        /// Ignorado quando nulo.
        /// </summary>
        public PeriodoDTO PeriodoDeEmissao
        {
            get
            {
                return _PeriodoDeEmissao;
            }
            set
            {
                if (_PeriodoDeEmissao == value)
                {
                    return;
                }

                _PeriodoDeEmissao = value;
                OnPropertyChanged("PeriodoDeEmissao");
            }
        }

        private PeriodoDTO _PeriodoDeVencimento;
        /// <summary>
        /// Período das datas de vencimento das contas a pagar que serão usadas para filtrar as contas a pagar.
        /// 
        /// Ignorado quando nulo.
        /// </summary>
        public PeriodoDTO PeriodoDeVencimento
        {
            get
            {
                return _PeriodoDeVencimento;
            }
            set
            {
                if (_PeriodoDeVencimento == value)
                {
                    return;
                }

                _PeriodoDeVencimento = value;
                OnPropertyChanged("PeriodoDeVencimento");
            }
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Ocorre quando o valor de uma propriedade é alterada.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Método que dispara o evento PropertyChanged.
        /// </summary>
        /// <param name="propertyName">nome da propriedade que foi alterada</param>
        virtual public void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first. A subscriber detaching on another thread
            // between the null check and the call then cannot cause a NullReferenceException.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            // The event is raised only here, so an override that skips the base call silences
            // every subscriber.
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
