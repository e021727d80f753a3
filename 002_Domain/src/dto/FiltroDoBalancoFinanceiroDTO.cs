/*
 * Filter holding company ids and a PeriodoDTO; each setter calls OnPropertyChanged only when a
 * different reference is assigned.
 */
using System.Collections.Generic;

namespace Domain.dto {
    public class FiltroDoBalancoFinanceiroDTO : DTOBase {
        private List<int> _idsEmpresas;
        private PeriodoDTO _periodo;
        /// <summary>
        /// Reference comparison: adding to the same list notifies nothing.
        /// </summary>
        public List<int> IdsEmpresas{ get { return _idsEmpresas; } set{ if (_idsEmpresas == value) return; _idsEmpresas = value; OnPropertyChanged("IdsEmpresas");}}
        public PeriodoDTO Periodo{ get { return _periodo; } set{ if (_periodo == value) return; _periodo = value; OnPropertyChanged("Periodo");}}
    }
}
