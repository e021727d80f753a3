/*
 * Holds an item id with the IdItemDeOrdem, QuantidadePedida and QuantidadeEntregue values; each
 * setter returns early on an unchanged value, otherwise stores it and calls OnPropertyChanged with
 * the property's name.
 */
namespace Domain.dto
{
    public class TotalEntreguePorItemDeOrdemDeCompraDTO : DTOBase
    {
        int _idItemDeOrdem;
        decimal _quantidadePedida;
        decimal _quantidadeEntregue;

        public int IdItemDeOrdem
        {
            get { return _idItemDeOrdem; }
            set
            {
                // Equal values return here, so assigning 7 over 7 raises no notification.
                if (_idItemDeOrdem == value)
                    return;
                _idItemDeOrdem = value;
                // The name is a literal string, so renaming the property leaves this string
                // unchanged.
                OnPropertyChanged("IdItemDeOrdem");
            }
        }

        public decimal QuantidadePedida
        {
            get => _quantidadePedida;
            set
            {
                // Decimal equality ignores scale, so assigning 2.50 over 2.5 returns here and the
                // stored value keeps its old scale.
                if (_quantidadePedida == value)
                    return;
                _quantidadePedida = value;
                OnPropertyChanged("QuantidadePedida");
            }
        }

        public decimal QuantidadeEntregue
        {
            get => _quantidadeEntregue;
            set
            {
                if (_quantidadeEntregue == value)
                    return;
                _quantidadeEntregue = value;
                OnPropertyChanged("QuantidadeEntregue");
            }
        }
    }
}
