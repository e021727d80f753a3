/*
 * Holds an id, a name and IdFazenda with its name; Ativo is stored as text, not bool.
 */
namespace Domain.dto
{
    public class OperadorDTO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public int IdFazenda { get; set; }
        public string NomeDaFazenda { get; set; }
        public string Ativo { get; set; }
    }
}
