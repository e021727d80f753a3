/*
 * Filter holding a date range, an IdContaContabil, a ContaDoDRE text and company ids; each setter
 * skips equal values and otherwise calls the inherited OnPropertyChanged.
 */
using System;
using System.Collections.Generic;

namespace Domain.dto {
    public class FiltroDoRazaoIRPFDTO : DTOBase{
        /// <summary>
        /// Starts IdsEmpresas as an empty list so it is not null at first, though the setter still
        /// accepts null later; going through the setter also triggers a notification.
        /// </summary>
        public FiltroDoRazaoIRPFDTO(){
            IdsEmpresas = new List<int>();
        }

        private DateTime   _dataInicial;
        private DateTime   _dataFinal;
        private int        _idContaContabil;
        private string     _contaDoDRE;
        private List<int>  _idsEmpresas;

        public DateTime DataInicial{
            get { return _dataInicial; }

            set{
                if (DateTime.Equals(_dataInicial, value)) return;
                // Equality is tested on ticks before relabelling, and the stored value keeps its
                // clock time with Kind set to Utc, so 23:00 Unspecified becomes 23:00 Utc.
                _dataInicial = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataInicial");
            }
        }

        public DateTime DataFinal{
            get { return _dataFinal; }

            set{
                if (DateTime.Equals(_dataFinal, value)) return;
                _dataFinal = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataFinal");
            }
        }

        public int IdContaContabil {
            get { return _idContaContabil; }
            set {
                if (_idContaContabil == value) return;
                _idContaContabil = value;
                OnPropertyChanged("IdContaContabil");
            }
        }

        public string ContaDoDRE {
            get { return _contaDoDRE; }
            set {
                if (string.Equals(_contaDoDRE, value, StringComparison.Ordinal)) return;
                _contaDoDRE = value;
                OnPropertyChanged("ContaDoDRE");
            }
        }

        public List<int> IdsEmpresas {
            get { return _idsEmpresas; }
            set {
                if (_idsEmpresas == value) return;
                _idsEmpresas = value;
                OnPropertyChanged("IdsEmpresas");
            }
        }
    }
}
