/*
 * Records one entry tied to an IdNotaFiscal: its id, a type text, a date, an object id and amount,
 * an optional due date, and the object's value and amount paid, from which an outstanding balance
 * is derived. Setters notify only on real change. Both date setters stamp the value as UTC without
 * shifting its clock time. The two amount setters also announce the computed balance so bound
 * views refresh it.
 */
using System;
using Domain.bo;

namespace Domain.bo
{
    public class IxverencaoDeNotaFiscalDeFornecedorBO : BusinessObjectBase
    {
        private int _id;
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        private int _idNotaFiscal;
        public int IdNotaFiscal
        {
            get { return _idNotaFiscal; }
            set
            {
                if (_idNotaFiscal == value)
                    return;
                _idNotaFiscal = value;
                OnPropertyChanged("IdNotaFiscal");
            }
        }

        private string _tipoDeIxverencao;
        public string TipoDeIxverencao
        {
            get { return _tipoDeIxverencao; }
            set
            {
                if (String.Equals(_tipoDeIxverencao, value, StringComparison.Ordinal))
                    return;
                _tipoDeIxverencao = value;
                OnPropertyChanged("TipoDeIxverencao");
            }
        }

        private DateTime _data;
        public DateTime Data
        {
            get { return _data; }
            set
            {
                // The check runs before the kind is set, and DateTime == compares ticks only, so
                // the same clock time arriving with Local kind is treated as unchanged and the
                // stored value keeps its kind.
                if (_data == value)
                    return;
                // SpecifyKind relabels without converting: 10:00 Local is stored as 10:00 UTC.
                _data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("Data");
            }
        }

        private int _idObjeto;
        public int IdObjeto
        {
            get { return _idObjeto; }
            set
            {
                if (_idObjeto == value)
                    return;
                _idObjeto = value;
                OnPropertyChanged("IdObjeto");
            }
        }

        private decimal _valor;
        public decimal Valor
        {
            get { return _valor; }
            set
            {
                if (_valor == value)
                    return;
                _valor = value;
                OnPropertyChanged("Valor");
            }
        }

        private DateTime? _dataVencimento;
        public DateTime? DataVencimento
        {
            get { return _dataVencimento; }
            set
            {
                if (_dataVencimento == value)
                    return;
                // Null is stored as null; a value gets the same UTC relabelling as Data.
                _dataVencimento = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : (DateTime?)null;
                OnPropertyChanged("DataVencimento");
            }
        }

        private decimal _valorDoObjeto;
        public decimal ValorDoObjeto
        {
            get { return _valorDoObjeto; }
            set
            {
                if (_valorDoObjeto == value)
                    return;
                _valorDoObjeto = value;
                // SaldoAPagar depends on this field, so it is announced before the property
                // itself.
                OnPropertyChanged("SaldoAPagar");
                OnPropertyChanged("ValorDoObjeto");
            }
        }

        private decimal _valorPago;
        public decimal ValorPago
        {
            get { return _valorPago; }
            set
            {
                if (_valorPago == value)
                    return;
                _valorPago = value;
                OnPropertyChanged("SaldoAPagar");
                OnPropertyChanged("ValorPago");
            }
        }
        
        /// <summary>
        /// Computed on each read rather than stored: an object value of 1000 with 250 paid gives
        /// 750, and paying 1200 gives -200, because nothing clamps the result at zero.
        /// </summary>
        public decimal SaldoAPagar => ValorDoObjeto - ValorPago;
    }
}
