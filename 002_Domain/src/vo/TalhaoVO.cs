/*
 * Plain mutable holder of id, code and name; Clona returns a separate instance with the same three
 * values.
 */
namespace Domain.vo
{
	public class TalhaoVO
	{
		public int Id { get; set; }

		public string Codigo { get; set; }

		public string Nome { get; set; }

		public TalhaoVO() {}

		public TalhaoVO(int id, string codigo, string nome)
		{
			Id = id;
			Codigo = codigo;
			Nome = nome;
		}

		public TalhaoVO Clona() 
		{
			return new TalhaoVO(Id, Codigo, Nome);
		}
	}
}
