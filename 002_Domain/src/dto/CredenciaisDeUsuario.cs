using System;

namespace Domain.dto
{
    /// <summary>
    /// What a client sends to log in: database, user name and password, and the client machine's
    /// address and names for the activity log.
    /// </summary>
    public class CredenciaisDeUsuario
    {
        public string NomeDoBancoDeDados { get; set; }
        public string NomeDoUsuario { get; set; }
        public string SenhaDoUsuario { get; set; }
        public string NomeDoUsuarioNoWindows { get; set; }
        public string NomeDoComputadorCliente { get; set; }
        public string EnderecoIpDoComputadorCliente { get; set; }

        /// <summary>
        /// User name and password must be filled in.
        /// </summary>
        public void Valida()
        {
            if (string.IsNullOrWhiteSpace(NomeDoUsuario))
                throw new Exception("Informe o nome do usuário!");

            if (string.IsNullOrWhiteSpace(SenhaDoUsuario))
                throw new Exception("Informe a senha do usuário!");
        }
    }
}
