/*
 * Carries per-item totals of area, quantity and cost, and tells bound listeners through
 * INotifyPropertyChanged whenever a property actually changes value.
 */
using System.ComponentModel;
using Domain.type;

namespace Domain.dto
{
    public class DemandaConsolidadaDeInsumoDTO : INotifyPropertyChanged
    {
        private int _idItemDeEstoque;
        private decimal _area;
        private decimal _quantidade;
        private decimal _custoTotal;

        public int IdItemDeEstoque
        {
            get { return _idItemDeEstoque; }
            set
            {
                // The equality guard stops a reassignment of the same value from raising an event;
                // every setter below follows the same pattern.
                if (_idItemDeEstoque == value) return;
                _idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        public decimal Area
        {
            get { return _area; }
            set
            {
                if (_area == value) return;
                _area = value;
                OnPropertyChanged("Area");
            }
        }

        public decimal Quantidade
        {
            get { return _quantidade; }
            set
            {
                if (_quantidade == value) return;
                _quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }

        public decimal CustoTotal
        {
            get { return _custoTotal; }
            set
            {
                if (_custoTotal == value) return;
                _custoTotal = value;
                OnPropertyChanged("CustoTotal");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed between
        /// the check and the call cannot cause a null invocation. With no subscribers, nothing
        /// happens.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
