using System;
using System.Configuration;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;

namespace BusinessObjects.service
{
    /// <summary>
    /// Creates the database of a new company on the server of the "SelleZa" connection and loads
    /// the schema script (schema.sql, next to the program or in its db folder) into it.
    /// </summary>
    public class SchemaCreator
    {
        private const string NomeDaConexao = "SelleZa";

        public void Executa(string databaseName)
        {
            // The name becomes an identifier of the CREATE DATABASE statement, which takes no
            // parameters, so only letters, digits and underscores are accepted.
            if (!Regex.IsMatch(databaseName ?? string.Empty, "^[A-Za-z][A-Za-z0-9_]*$"))
            {
                throw new Exception(string.Format("Nome de banco de dados inválido: {0}", databaseName));
            }

            using (var conexao = CriaConexao(null))
            {
                conexao.Open();
                using (var comando = conexao.CreateCommand())
                {
                    comando.CommandText = string.Format("CREATE DATABASE {0}", databaseName.ToLower());
                    comando.ExecuteNonQuery();
                }
            }

            ExecutaScript(databaseName.ToLower(), "schema.sql");
        }

        /// <summary>
        /// A connection of the configured provider; on the named database when one is given, on
        /// the configured one otherwise.
        /// </summary>
        internal static DbConnection CriaConexao(string nomeDoBancoDeDados)
        {
            ConnectionStringSettings configuracao = ConfigurationManager.ConnectionStrings[NomeDaConexao];
            if (configuracao == null)
            {
                throw new Exception(String.Format("Conexão {0} não configurada!", NomeDaConexao));
            }
            DbProviderFactory fabrica = DbProviderFactories.GetFactory(configuracao.ProviderName);
            DbConnectionStringBuilder construtor = fabrica.CreateConnectionStringBuilder() ?? new DbConnectionStringBuilder();
            construtor.ConnectionString = configuracao.ConnectionString;
            if (nomeDoBancoDeDados != null)
            {
                construtor["Database"] = nomeDoBancoDeDados;
            }
            DbConnection conexao = fabrica.CreateConnection();
            conexao.ConnectionString = construtor.ConnectionString;
            return conexao;
        }

        /// <summary>
        /// Runs the whole script file as one command on the named database.
        /// </summary>
        internal static void ExecutaScript(string nomeDoBancoDeDados, string nomeDoArquivo)
        {
            var caminho = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, nomeDoArquivo);
            if (!File.Exists(caminho))
            {
                caminho = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db"), nomeDoArquivo);
            }
            if (!File.Exists(caminho))
            {
                throw new Exception(string.Format("Script {0} não encontrado!", nomeDoArquivo));
            }

            using (var conexao = CriaConexao(nomeDoBancoDeDados))
            {
                conexao.Open();
                using (var comando = conexao.CreateCommand())
                {
                    comando.CommandText = File.ReadAllText(caminho);
                    comando.CommandTimeout = 600;
                    comando.ExecuteNonQuery();
                }
            }
        }
    }
}
