/*
 * Plain mutable holder of a user id and name, compared by reference.
 */
namespace Domain.vo
{
	public class UsuarioVO
	{
		public int Id { get; set; }

		public string Nome { get; set; }

		public UsuarioVO() { }

		public UsuarioVO(int id, string nome)
		{
			Id = id;
			Nome = nome;
		}
	}
}
