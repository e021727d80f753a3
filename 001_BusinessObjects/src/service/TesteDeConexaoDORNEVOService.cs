using System;
using Domain.bo;
using MySql.Data.MySqlClient;

namespace BusinessObjects.service
{
    /// <summary>
    /// Checks that the MySQL database of a DORNEVO origin can be opened with the parameters given,
    /// the same way the integration services connect to it.
    /// </summary>
    public class TesteDeConexaoDORNEVOService
    {
        /// <summary>
        /// Throws with the reason when the connection cannot be opened; returns quietly otherwise.
        /// </summary>
        public void TestaConexaoComBancoDeDadosDeOrigem(ParametrosDeIxverencaoJMKBO.Origem origem)
        {
            string connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);

            using (var conn = new MySqlConnection(connectionString))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Não foi possível conectar ao banco de dados {0} em {1}: {2}", origem.NomeDoBancoDeDados, origem.NomeDoServidor, ex.Message), ex);
                }

                if (conn.State != System.Data.ConnectionState.Open)
                    throw new Exception("Erro ao abrir conexão MySql!");
            }
        }
    }
}
