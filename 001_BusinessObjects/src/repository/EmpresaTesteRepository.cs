/*
 * Opens a MySQL connection, loads every row of the Empresa table into an in-memory DataSet and
 * then walks those rows, reading each row's id and nome columns into local variables; nothing is
 * returned.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Domain.bo;

namespace BusinessObjects.repository
{
    public class EmpresaTesteRepository
    {
        public void Consulta()
        {
            DataSet ds = new DataSet();

            // conexão mysql
            MySqlConnection conn = new MySqlConnection("server=localhost;database=Teste;uid=root;pwd=YOUR_PASSWORD");
            conn.Open();

            // Checks the state right after Open, so any state other than Open stops the method
            // before a query is sent.
            if (conn.State != ConnectionState.Open)
                throw new Exception("Erro ao abrir conexão!");

            // montagem do dataset
            MySqlDataAdapter daEmpresa = new MySqlDataAdapter("SELECT * FROM Empresa", conn);
            // Naming the filled table "Empresa" is what lets the loop below find it through
            // ds.Tables["Empresa"].
            daEmpresa.Fill(ds, "Empresa");

            // percorrimento do dataset
            foreach (DataRow drEmpresa in ds.Tables["Empresa"].Rows)
            {
                // The direct casts need non-null columns of exactly these types; a DBNull value or
                // a different numeric type throws InvalidCastException.
                int codigo = (int)drEmpresa["id"];
                String nome = (String)drEmpresa["nome"];
            }
        }
    }
}
