/*
 * Holds filter criteria as two int id lists, two PeriodoDTO values and seven boolean flags, and
 * implements INotifyPropertyChanged itself rather than through a base class. Every setter compares
 * the new value with the stored one with !=. Only when they differ does it store the value and
 * call OnPropertyChanged with the property name, which forwards to any subscribed handlers.
 * Listeners therefore see one event per effective change and none for reassigning the current
 * value.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Domain.dto
{
    public class FiltroDeFaturaveisDTO : INotifyPropertyChanged
    {
        #region Propriedades

        private List<int> idsEmpresas;
        /// <summary>
        /// For lists the != check is reference equality. Replacing a list with a new one holding
        /// the same ids still raises IdsEmpresas, while editing the existing list in place raises
        /// nothing.
        /// </summary>
        public List<int> IdsEmpresas
        {
            get { return this.idsEmpresas; }
            set
            {
                if (this.idsEmpresas != value)
                {
                    this.idsEmpresas = value;
                    this.OnPropertyChanged("IdsEmpresas");
                }
            }
        }

        private List<int> idsClientes;
        public List<int> IdsClientes
        {
            get { return this.idsClientes; }
            set
            {
                if (this.idsClientes != value)
                {
                    this.idsClientes = value;
                    this.OnPropertyChanged("IdsClientes");
                }
            }
        }

        private PeriodoDTO periodoDeCriacao;
        public PeriodoDTO PeriodoDeCriacao
        {
            get { return this.periodoDeCriacao; }
            set
            {
                if (this.periodoDeCriacao != value)
                {
                    this.periodoDeCriacao = value;
                    this.OnPropertyChanged("PeriodoDeCriacao");
                }
            }
        }

        private PeriodoDTO periodoDeVencimento;
        public PeriodoDTO PeriodoDeVencimento
        {
            get { return this.periodoDeVencimento; }
            set
            {
                if (this.periodoDeVencimento != value)
                {
                    this.periodoDeVencimento = value;
                    this.OnPropertyChanged("PeriodoDeVencimento");
                }
            }
        }

        /// <summary>
        /// Each of the seven flags follows this pattern and notifies only when the value flips. For
        /// example, setting true on a false flag raises ConsiderarAguardandoEncaminhamento once,
        /// and setting true again raises nothing.
        /// </summary>
        private bool considerarAguardandoEncaminhamento;
        public bool ConsiderarAguardandoEncaminhamento
        {
            get { return this.considerarAguardandoEncaminhamento; }
            set
            {
                if (this.considerarAguardandoEncaminhamento != value)
                {
                    this.considerarAguardandoEncaminhamento = value;
                    this.OnPropertyChanged("ConsiderarAguardandoEncaminhamento");
                }
            }
        }

        private bool considerarAguardandoAutorizacao;
        public bool ConsiderarAguardandoAutorizacao
        {
            get { return this.considerarAguardandoAutorizacao; }
            set
            {
                if (this.considerarAguardandoAutorizacao != value)
                {
                    this.considerarAguardandoAutorizacao = value;
                    this.OnPropertyChanged("ConsiderarAguardandoAutorizacao");
                }
            }
        }

        private bool considerarFaturamentoAutorizado;
        public bool ConsiderarFaturamentoAutorizado
        {
            get { return this.considerarFaturamentoAutorizado; }
            set
            {
                if (this.considerarFaturamentoAutorizado != value)
                {
                    this.considerarFaturamentoAutorizado = value;
                    this.OnPropertyChanged("ConsiderarFaturamentoAutorizado");
                }
            }
        }

        private bool considerarFaturado;
        public bool ConsiderarFaturado
        {
            get { return this.considerarFaturado; }
            set
            {
                if (this.considerarFaturado != value)
                {
                    this.considerarFaturado = value;
                    this.OnPropertyChanged("ConsiderarFaturado");
                }
            }
        }

        private bool considerarRecebidoPorAdiantamento;
        public bool ConsiderarRecebidoPorAdiantamento
        {
            get { return this.considerarRecebidoPorAdiantamento; }
            set
            {
                if (this.considerarRecebidoPorAdiantamento != value)
                {
                    this.considerarRecebidoPorAdiantamento = value;
                    this.OnPropertyChanged("ConsiderarRecebidoPorAdiantamento");
                }
            }
        }

        private bool considerarCompensado;
        public bool ConsiderarCompensado
        {
            get { return this.considerarCompensado; }
            set
            {
                if (this.considerarCompensado != value)
                {
                    this.considerarCompensado = value;
                    this.OnPropertyChanged("ConsiderarCompensado");
                }
            }
        }

        private bool considerarCancelado;
        public bool ConsiderarCancelado
        {
            get { return this.considerarCancelado; }
            set
            {
                if (this.considerarCancelado != value)
                {
                    this.considerarCancelado = value;
                    this.OnPropertyChanged("ConsiderarCancelado");
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// Raised by every setter with the property's name as the argument. It stays null while
        /// nobody subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass can extend or replace how notifications are sent. Setters call it
        /// only after the new value is stored, so handlers read the updated value.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a subscriber removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
