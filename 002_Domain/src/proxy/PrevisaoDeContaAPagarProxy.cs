using System.ComponentModel;

namespace Domain.proxy
{
    /// <summary>
    /// A supplier's payable forecast (ContaAPagar of Tipo "Previsao") for lists. No file reads its
    /// fields yet; they come with ContaAPagarRepository.montaPrevisoesProxy, which fills it.
    /// </summary>
    public class PrevisaoDeContaAPagarProxy : INotifyPropertyChanged
    {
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
