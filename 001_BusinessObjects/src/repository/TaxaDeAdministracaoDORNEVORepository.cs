/*
 * Copies administration-fee rows from a source MySQL database and stores them through the
 * inherited Db context. ListaTaxas opens a connection described by origem and reads only rows
 * whose SequenciaRegistro is above origem.NumeroDeTaxasAdm. It then moves that value forward to
 * the last row read, so a later call with the same origem object returns only newer rows.
 * ConsultaTaxa and IncluiTaxas read and insert entities through Db.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dao;
using MySql.Data.MySqlClient;
using Domain.bo;

namespace BusinessObjects.repository
{
    public class TaxaDeAdministracaoDORNEVORepository : RepositoryBase
    {
        public List<TaxaDeAdministracaoDORNEVOEntity> ListaTaxas(ParametrosDeIxverencaoJMKBO.Origem origem)
        {
            MySqlConnection connection = null;
            try
            {
                string connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);
                connection = new MySqlConnection(connectionString);
                connection.Open();

                if (connection.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro ao abrir conexão!");
                }

                System.Data.DataSet dtSetTaxas = new System.Data.DataSet();
                string query = string.Format("select * from ixverencao_taxa_de_administracao where SequenciaRegistro > {0} order by SequenciaRegistro", origem.NumeroDeTaxasAdm);
                MySqlDataAdapter da = new MySqlDataAdapter(query, connection);
                da.Fill(dtSetTaxas, "ixverencao_taxa_de_administracao");

                List<TaxaDeAdministracaoDORNEVOEntity> taxas = new List<TaxaDeAdministracaoDORNEVOEntity>();
                foreach (System.Data.DataRow row in dtSetTaxas.Tables["ixverencao_taxa_de_administracao"].Rows)
                {
                    // Each cast unboxes the column's exact stored type, so a different column type
                    // throws InvalidCastException. NumeroDeVeiculosEmManutencao is unboxed as long
                    // and then narrowed to int. Only NumeroDaNotaDeEmpenho and NumeroDaDotacao map
                    // a null to an empty string. DataDeFaturamento is parsed from its text form
                    // and its time part is dropped.
                    TaxaDeAdministracaoDORNEVOEntity taxa = new TaxaDeAdministracaoDORNEVOEntity()
                    {
                        CnpjDoCliente = (string)row["CnpjDoCliente"],
                        Sequencia = (int)row["Sequencia"],
                        NomeDoCentroDeCustos = (string)row["NomeDoCentroDeCustos"],
                        CnpjDoOrgaoDoEmpenho = (string)row["CnpjDoOrgaoDoEmpenho"],
                        DataDeFaturamento = DateTime.Parse(row["DataDeFaturamento"].ToString()).Date,
                        MesDeReferencia = (string)row["MesDeReferencia"],
                        NumeroDeVeiculosAtivos = (int)row["NumeroDeVeiculosAtivos"],
                        NumeroDeVeiculosEmManutencao = (int)(long)row["NumeroDeVeiculosEmManutencao"],
                        NumeroDaNotaDeEmpenho = row["NumeroDaNotaDeEmpenho"] == System.DBNull.Value ? string.Empty : (string)row["NumeroDaNotaDeEmpenho"],
                        NumeroDaDotacao = row["NumeroDaDotacao"] == System.DBNull.Value ? string.Empty : (string)row["NumeroDaDotacao"],
                        ValorTotal = (decimal)row["ValorTotal"],
                        SequenciaRegistro = (int)row["SequenciaRegistro"]
                    };
                    taxas.Add(taxa);
                }

                // If no rows come back, the stored sequence stays as it was.
                origem.NumeroDeTaxasAdm = taxas.Any() ? taxas.Last().SequenciaRegistro : origem.NumeroDeTaxasAdm;

                return taxas;
            }
            catch (Exception ex)
            {
                // The caller gets a plain Exception carrying only the inner exception's message,
                // or this exception's own message when there is no inner one.
                throw new Exception(ex.InnerException == null ? ex.Message : ex.InnerException.Message);
            }
            finally
            {
                // Any error from Close is swallowed, including the case where connection was never
                // assigned.
                try
                {
                    connection.Close();
                }
                catch { }
            }
        }

        public TaxaDeAdministracaoDORNEVOEntity ConsultaTaxa(int idTaxa)
        {
            IQueryable<TaxaDeAdministracaoDORNEVOEntity> select =
                    from t in Db.GetTable<TaxaDeAdministracaoDORNEVOEntity>()
                    where t.Id == idTaxa
                    select t;
            // Returns null when no entity has the given Id.
            return select.FirstOrDefault();
        }

        public void IncluiTaxas(IEnumerable<TaxaDeAdministracaoDORNEVOEntity> taxas)
        {
            // All entities are queued first and then written by a single SubmitChanges call.
            Db.GetTable<TaxaDeAdministracaoDORNEVOEntity>().InsertAllOnSubmit(taxas);
            Db.SubmitChanges();
        }
    }
}
