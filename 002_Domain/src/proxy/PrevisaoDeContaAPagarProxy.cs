/*
 * Carries one payable forecast as plain auto-properties that store whatever is assigned, with no
 * equality check and no notification from the setters. A subclass can raise PropertyChanged
 * through the protected virtual OnPropertyChanged, which reads the delegate into a local before
 * invoking it.
 */
using System;
using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// A supplier's payable forecast (ContaAPagar of Tipo "Previsao") for lists, filled by
    /// ContaAPagarRepository.montaPrevisoesProxy.
    /// </summary>
    public class PrevisaoDeContaAPagarProxy : INotifyPropertyChanged
    {
        public int Id { get; set; }
        public DateTime DataVencimento { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroParcela { get; set; }
        public decimal Valor { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
