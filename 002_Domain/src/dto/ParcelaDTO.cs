/*
 * A single installment that reports each real change to listeners through PropertyChanged. The due
 * date is exposed twice, as DataVencimento and as the dd/MM/yyyy text Vencimento, and each setter
 * keeps the other in step. Copia and Clona build copies that start with no listeners.
 */
using System;
using System.ComponentModel;
using RENRAVO.Infra.TypeExtension;

namespace Domain.dto
{
    public class ParcelaDTO : INotifyPropertyChanged
    {
        private int numeroParcelaField;

        public int NumeroParcela
        {
            get { return this.numeroParcelaField; }
            set
            {
                // The event is raised only when the value differs, so no-op writes don't refresh
                // bound views. The other numeric setters follow the same rule.
                if (this.numeroParcelaField != value)
                {
                    this.numeroParcelaField = value;
                    this.OnPropertyChanged("NumeroParcela");
                }
            }
        }

        private DateTime dataVencimento;

        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set
            {
                // DateTime.Equals compares ticks only. A value with the same clock time but
                // another Kind therefore returns early, and the stored Kind is kept.
                if (DateTime.Equals(dataVencimento, value))
                    return;
                dataVencimento = DateTime.SpecifyKind(value, 
                    DateTimeKind.Utc);
                // Vencimento is derived from this date, so its listeners are notified too.
                this.OnPropertyChanged("Vencimento");
                this.OnPropertyChanged("DataVencimento");
            }
        }

        public string Vencimento
        {
            get { return DataVencimento.ToString("dd/MM/yyyy"); }
            set
            {
                // Text equal to the current formatting is ignored, which makes Copia's second date
                // assignment a no-op.
                if (string.Equals(this.Vencimento , value)) return;
                // Assigning through DataVencimento applies its Utc and notification rules. That
                // setter already raises Vencimento when the date changes, and the next line raises
                // it again in every case.
                DataVencimento = value.FormatAndParse();
                this.OnPropertyChanged("Vencimento");
            }
        }

        private decimal valorPrincipalField;

        public decimal ValorPrincipal
        {
            get { return this.valorPrincipalField; }
            set
            {
                if (this.valorPrincipalField != value)
                {
                    this.valorPrincipalField = value;
                    this.OnPropertyChanged("ValorPrincipal");
                }
            }
        }

        private decimal valorDosJurosProvisionadosField;

        public decimal ValorDosJurosProvisionados
        {
            get { return this.valorDosJurosProvisionadosField; }
            set
            {
                if (this.valorDosJurosProvisionadosField != value)
                {
                    this.valorDosJurosProvisionadosField = value;
                    this.OnPropertyChanged("ValorDosJurosProvisionados");
                }
            }
        }

        private decimal valorField;

        public decimal Valor
        {
            get { return this.valorField; }
            set
            {
                if (this.valorField != value)
                {
                    this.valorField = value;
                    this.OnPropertyChanged("Valor");
                }
            }
        }

        public static void Copia(ParcelaDTO origem, ParcelaDTO destino)
        {
            // DataVencimento is copied before Vencimento, so by the time the text arrives it
            // already matches and nothing is parsed.
            destino.DataVencimento= origem.DataVencimento;
            destino.NumeroParcela= origem.NumeroParcela;
            destino.Valor= origem.Valor;
            destino.ValorDosJurosProvisionados= origem.ValorDosJurosProvisionados;
            destino.ValorPrincipal= origem.ValorPrincipal;
            destino.Vencimento = origem.Vencimento;
        }

        public ParcelaDTO Clona()
        {
            // A fresh instance has no PropertyChanged subscribers; only the values are carried
            // over.
            var c = new ParcelaDTO();
            Copia(this,c);
            return c;
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
        		this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
