/*
 * Carries billing totals for one stock item within one order: gross, discounts and net. Each value
 * notifies through the base type's OnPropertyChanged only when it differs.
 */
using Domain.type;

namespace Domain.dto
{
    public class FaturamentoPorOrdemDeCompraDTO : DTOBase
    {
        private int _idOrdem;
        private int _idItemDeEstoque;
        private decimal _valorTotalBruto;
        private decimal _valorTotalDosDescontos;
        private decimal _valorTotalLiquido;

        public int IdOrdem { get { return _idOrdem; } set { if (_idOrdem == value) return; _idOrdem = value; OnPropertyChanged("IdOrdem"); } }

        public int IdItemDeEstoque { get { return _idItemDeEstoque; } set { if (_idItemDeEstoque == value) return; _idItemDeEstoque = value; OnPropertyChanged("IdItemDeEstoque"); } }

        public decimal ValorTotalBruto { get { return _valorTotalBruto; } set { if (_valorTotalBruto == value) return; _valorTotalBruto = value; OnPropertyChanged("ValorTotalBruto"); } }

        public decimal ValorTotalDosDescontos { get { return _valorTotalDosDescontos; } set { if (_valorTotalDosDescontos == value) return; _valorTotalDosDescontos = value; OnPropertyChanged("ValorTotalDosDescontos"); } }

        /// <summary>
        /// Net is stored as given, not computed from gross minus discounts. A caller that sets 100
        /// gross and 15 discounts must also set 85 here to keep the three consistent.
        /// </summary>
        public decimal ValorTotalLiquido { get { return _valorTotalLiquido; } set { if (_valorTotalLiquido == value) return; _valorTotalLiquido = value; OnPropertyChanged("ValorTotalLiquido"); } }
    }
}
