namespace Domain.interfaces
{
	/// <summary>
	/// Marks what moves stock: stock movements, stock setups and advances paid in goods.
	/// MovimentoDeEstoqueManager.Salva picks the save path by the exact runtime type.
	/// </summary>
	public interface IMovimentoDeEstoque
	{
	}
}
