/*
 * Holds one stock item's area, quantity and cost, keyed by company, farm and crop ids. It raises
 * PropertyChanged for a property only when the new value differs from the stored one. Its fields
 * match the consolidated demand type's, plus the company, farm and crop ids.
 */
using System.ComponentModel;
using Domain.type;

namespace Domain.dto
{
    public class DemandaDeInsumoDTO : INotifyPropertyChanged
    {
        private int _idEmpresa;
        private int _idFazenda;
        private int _idCultura;
        private int _idItemDeEstoque;
        private decimal _area;
        private decimal _quantidade;
        private decimal _custoTotal;

        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set
            {
                // Zero is the int default, so an unset id reads as 0, and setting 0 on a fresh
                // instance raises no event.
                if (_idEmpresa == value) return;
                _idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        public int IdFazenda
        {
            get { return _idFazenda; }
            set
            {
                if (_idFazenda == value) return;
                _idFazenda = value;
                OnPropertyChanged("IdFazenda");
            }
        }

        public int IdCultura
        {
            get { return _idCultura; }
            set
            {
                if (_idCultura == value) return;
                _idCultura = value;
                OnPropertyChanged("IdCultura");
            }
        }

        public int IdItemDeEstoque
        {
            get { return _idItemDeEstoque; }
            set
            {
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
                // Decimal equality ignores trailing zeros, so assigning 1.0 over 1.00 counts as no
                // change and fires nothing.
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
        /// This method is virtual, so a subclass can react to notices or suppress them. The local
        /// copy of the delegate guards against a handler being removed between the null test and
        /// the call.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
