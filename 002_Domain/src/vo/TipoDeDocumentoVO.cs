/*
 * Plain mutable id-and-name holder with no equality override, so instances compare by reference.
 */
namespace Domain.vo
{
    public class TipoDeDocumentoVO
    {
        public int Id { get; set; }

        public string Nome { get; set; }

        public TipoDeDocumentoVO() { }

        public TipoDeDocumentoVO(int id, string nome)
        {
            Id = id;
            Nome = nome;
        }
    }
}
