/*
 * Carries three strings for a file, set either through the properties after the parameterless
 * constructor or all at once by the three-argument constructor.
 */
namespace Domain.dto
{
    public class PrototipoDeArquivoDTO
    {
        public string Tipo { get; set; }

        public string Nome { get; set; }

        public string Conteudo { get; set; }

        public PrototipoDeArquivoDTO()
        {
        }

        public PrototipoDeArquivoDTO(string tipo, string nome, string conteudo)
        {
            Tipo = tipo;
            Nome = nome;
            Conteudo = conteudo;
        }
    }
}
