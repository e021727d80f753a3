/*
 * Builds user credentials from either request parameters or explicit strings. Both overloads
 * normalize the same way: the user name is trimmed and uppercased, and the password is trimmed and
 * lowercased. The client IP, machine name and Windows user fields are left as empty strings.
 */
namespace Domain.factory
{
    using System.Collections.Specialized;

    using Domain.dto;

    public class CredenciaisDeUsuarioFactory
    {
        /// <summary>
        /// NameValueCollection.Get returns null for a missing key. A missing "nomeDoUsuario" or
        /// "senha" therefore throws NullReferenceException at Trim, while a missing "databaseName"
        /// just leaves the name null.
        /// </summary>
        public CredenciaisDeUsuario Cria(NameValueCollection parametros)
        {
            return new CredenciaisDeUsuario
            {
                EnderecoIpDoComputadorCliente = string.Empty,
                NomeDoBancoDeDados = parametros.Get("databaseName"),
                NomeDoComputadorCliente = string.Empty,
                NomeDoUsuario = parametros.Get("nomeDoUsuario").Trim().ToUpper(),
                NomeDoUsuarioNoWindows = string.Empty,
                SenhaDoUsuario = parametros.Get("senha").Trim().ToLower()
            };
        }

        public CredenciaisDeUsuario Cria(string nomeDoBancoDeDados, string nomeDoUsuario, string senha)
        {
            return new CredenciaisDeUsuario
            {
                EnderecoIpDoComputadorCliente = string.Empty,
                NomeDoBancoDeDados = nomeDoBancoDeDados,
                NomeDoComputadorCliente = string.Empty,
                NomeDoUsuario = nomeDoUsuario.Trim().ToUpper(),
                NomeDoUsuarioNoWindows = string.Empty,
                SenhaDoUsuario = senha.Trim().ToLower()
            };
        }
    }
}
