/*
 * Holds the criteria for building a current-account statement: the account id, a date range with a
 * switch to apply it, and flags for including reconciled entries and grouping by reconciliation.
 * Each property raises PropertyChanged only on a real change, so listeners get one notification
 * per edit.
 */
using System;
using System.ComponentModel;

namespace Domain.dto
{
    public class FiltroDoExtratoDeContaCorrente : System.ComponentModel.INotifyPropertyChanged
    {
        private int idConta;
        public int IdConta {
            get { return this.idConta; }
            set
            {
                if (idConta != value)
                {
                    idConta = value;
                    OnPropertyChanged("IdConta");
                }
            }
        }

        private DateTime dataInicial;
        public DateTime DataInicial {
            get { return this.dataInicial; }
            set
            {
                // DateTime.Equals compares ticks and ignores Kind, so a value with the same ticks
                // but Local or Unspecified kind counts as unchanged and is not re-stamped.
                if (!DateTime.Equals(dataInicial, value))
                {
                    // SpecifyKind only relabels the value as UTC without shifting its ticks, so a
                    // local time is stored as the same clock reading marked UTC.
                    dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataInicial");
                }
            }
        }

        private DateTime dataFinal;
        public DateTime DataFinal {
            get { return this.dataFinal; }
            set
            {
                if (!DateTime.Equals(dataFinal, value))
                {
                    dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                    OnPropertyChanged("DataFinal");
                }
            }
        }

        private bool incluirReconciliados;
        public bool IncluirReconciliados
        {
            get { return this.incluirReconciliados; }
            set
            {
                if (incluirReconciliados != value)
                {
                    incluirReconciliados = value;
                    OnPropertyChanged("IncluirReconciliados");
                }
            }
        }

        private bool agruparPorConciliacao;
        public bool AgruparPorConciliacao
        {
            get { return this.agruparPorConciliacao; }
            set
            {
                if (agruparPorConciliacao != value)
                {
                    agruparPorConciliacao = value;
                    OnPropertyChanged("AgruparPorConciliacao");
                }
            }
        }

        private bool filtrarPorData;
        public bool FiltrarPorData
        {
            get { return this.filtrarPorData; }
            set
            {
                // FiltrarPorData only records whether the range applies; the dates keep their
                // values when it is false.
                if (filtrarPorData != value)
                {
                    filtrarPorData = value;
                    OnPropertyChanged("FiltrarPorData");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            // The local copy keeps a handler removed between the check and the call from leaving a
            // null delegate to invoke.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
