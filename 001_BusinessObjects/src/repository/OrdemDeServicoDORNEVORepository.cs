/*
 * Moves OrdemDeServicoJMKBO orders and their Orcamento items between a client's MySQL database and
 * the local tables reached through Db. ListaOrdens reads new rows from ixverencao_os and
 * ixverencao_orcamentos past the Sequencia watermarks held in origem, attaches budgets to orders
 * by OS number and advances those watermarks on origem. SalvaOrdens then inserts the orders not
 * yet stored for the client, and inserts their budgets once the order Ids exist. ConsultaOrdem and
 * ConsultaOrcamento read back through two projection queries. The Registra methods write returned
 * invoice numbers, dates and their reversals into ixverencao_os_relatorio, each with its own
 * connection and transaction and values bound as numbered parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using BusinessObjects.service;
using Domain.bo;
using Domain.entity;
using Domain.dto;
using MySql.Data.MySqlClient;

using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.repository {

    /// <summary>
    /// Local reads and writes go through Db, while each MySQL method opens its own connection from
    /// the origem fields and closes it in finally, so no connection is held between calls.
    /// </summary>
    public class OrdemDeServicoDORNEVORepository : RepositoryBase {

        /// <summary>
        /// Projects each OrdemDeServicoJMKBO from an OrdemDeServicoDORNEVOEntity row; because it
        /// stays IQueryable, a caller's filter such as FirstOrDefault is composed onto the query
        /// before it runs. Only the listed fields are filled: NomeOrgao, NomeDepartamento,
        /// NomeUnidade, NomeCentroDeCusto, PlacaOuIdentificacao, Sequencia and Orcamentos stay at
        /// their defaults in objects from here.
        /// </summary>
        private IQueryable<OrdemDeServicoJMKBO> QueryOrdens {
            get {
                return from ordem in Db.GetTable<OrdemDeServicoDORNEVOEntity>()
                       select new OrdemDeServicoJMKBO {                           
                           CnpjDaUnidade = ordem.CnpjDaUnidade,
                           CnpjDoCentroDeCustos = ordem.CnpjDoCentroDeCustos,
                           CnpjDoCliente = ordem.CnpjDoCliente,
                           CnpjDoDepartamento = ordem.CnpjDoDepartamento,
                           CnpjDoOrgaoDoEmpenho = ordem.CnpjDoOrgaoDoEmpenho,
                           CnpjDoOrgaoUsuario = ordem.CnpjDoOrgaoUsuario,
                           DataDeFaturamento = ordem.DataDeFaturamento,
                           Id = ordem.Id,
                           NumeroDaDotacao = ordem.NumeroDaDotacao,
                           NumeroDaNotaDeEmpenho = ordem.NumeroDaNotaDeEmpenho,
                           NumeroDaOS = ordem.NumeroDaOS,
                           ValorDasPecas = ordem.ValorDasPecas,
                           ValorDosServicos = ordem.ValorDosServicos,
                           ValorTotal = ordem.ValorTotal,
                           SituacaoOS = ordem.SituacaoOS,
                           ValorDescontoContratualPecas = ordem.ValorDescontoContratualPecas,
                           ValorDescontoContratualServicos = ordem.ValorDescontoContratualServicos
                       };
            }
        }

        /// <summary>
        /// Same pattern for budgets; IdOrdem links each row to its order's local Id, which is how
        /// both ConsultaOrdem overloads gather them. Sequencia is not projected.
        /// </summary>
        private IQueryable<OrdemDeServicoJMKBO.Orcamento> QueryOrcamentos
        {
            get
            {
                return from orcamento in Db.GetTable<OrcamentoDORNEVOEntity>()
                       select new OrdemDeServicoJMKBO.Orcamento
                       {
                           CnpjDoFornecedor = orcamento.CnpjDoFornecedor,
                           Id = orcamento.Id,
                           IdOrdem = orcamento.IdOrdem,
                           NumeroDaOS = orcamento.NumeroDaOS,
                           NumeroDoOrcamento = orcamento.NumeroDoOrcamento,
                           ValorTotal = orcamento.ValorTotal,
                           ValorDasPecas = orcamento.ValorDasPecas,
                           ValorDosServicos = orcamento.ValorDosServicos
                       };
            }
        }

        /// <summary>
        /// Reads orders and budgets newer than origem's two Sequencia watermarks, fills part and
        /// service values for budgets that came without them, moves the watermarks forward on
        /// origem and returns the orders. Budgets are attached only to orders read in the same
        /// call, matched by NumeroDaOS.
        /// </summary>
        public List<OrdemDeServicoJMKBO> ListaOrdens(ParametrosDeIxverencaoJMKBO.Origem origem) {
            MySqlConnection conn = null;

            try {

                // Built from origem's server, port, database, user and password fields; every
                // MySQL method here builds it the same way.
                string connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);
                conn = new MySqlConnection(connectionString);
                conn.Open();

                // Stops before querying unless the connection reports Open; the message reaches
                // the caller through the catch below.
                if (conn.State != System.Data.ConnectionState.Open) {
                    throw new Exception("Erro ao abrir conexão MySql!");
                }

                var ds = new System.Data.DataSet();
                // Incremental read: only rows with Sequencia above the stored watermark, in
                // ascending order, so the last row read holds the new watermark. Example:
                // watermark 120 and rows 121, 125 and 130 give a new watermark of 130.
                var commandText = string.Format("select * from ixverencao_os where Sequencia > {0} order by Sequencia", origem.NumeroDeOrdensDeServico);
                var da = new MySqlDataAdapter(commandText, conn);
                da.Fill(ds, "ixverencao_os");

                var ordens = new List<OrdemDeServicoJMKBO>();                
                var data = ds.Tables["ixverencao_os"];

                // The two discount columns are optional in the source table; their presence is
                // checked once for the whole table, and when a column is absent that discount is 0
                // for every order.
                var containsDecontoDasPecas = data.Columns.Contains("ValorPrejuizo");
                var containsDescontoDasDosServicos = data.Columns.Contains("ValorPrejuizoServico");

                // Each column is cast straight to its expected type; a database NULL or a
                // differently typed value makes the cast throw, which aborts the whole read, so no
                // partial list is returned and the watermarks are not moved.
                foreach(System.Data.DataRow row in data.Rows) {
                    var ordem = new OrdemDeServicoJMKBO();

                    ordem.CnpjDaUnidade = (string)row["CnpjDaUnidade"];
                    ordem.CnpjDoCentroDeCustos = (string)row["CnpjDoCentroDeCustos"];
                    ordem.CnpjDoCliente = (string)row["cnpjDoCliente"];
                    ordem.CnpjDoDepartamento = (string)row["CnpjDoDepartamento"];
                    ordem.CnpjDoOrgaoDoEmpenho = (string)row["CnpjDoOrgaoDoEmpenho"];
                    ordem.CnpjDoOrgaoUsuario = (string)row["CnpjDoOrgaoUsuario"];
                    // Going through ToString and DateTime.Parse accepts whatever type the driver
                    // returns for the column, as long as its text parses under the current
                    // culture; .Date drops the time of day.
                    ordem.DataDeFaturamento = DateTime.Parse(row["DataDeFaturamento"].ToString()).Date;
                    ordem.NumeroDaDotacao = (string)row["NumeroDaDotacao"];
                    ordem.NumeroDaNotaDeEmpenho = (string)row["NumeroDaNotaDeEmpenho"];
                    ordem.NumeroDaOS = (int)row["NumeroDaOS"];
                    ordem.ValorDasPecas = (decimal)row["ValorDasPecas"];
                    ordem.ValorDosServicos = (decimal)row["ValorDosServicos"];
                    ordem.ValorTotal = (decimal)row["ValorTotal"];
                    // Source column names differ from property names here: SituacaoDaOS feeds
                    // SituacaoOS.
                    ordem.SituacaoOS = (string)row["SituacaoDaOS"];
                    ordem.NomeOrgao = (string)row["NomeOrgao"];
                    ordem.NomeDepartamento = (string)row["NomeDepartamento"];
                    ordem.NomeUnidade = (string)row["NomeUnidade"];
                    ordem.NomeCentroDeCusto = (string)row["NomeCentroDeCusto"];
                    ordem.PlacaOuIdentificacao = (string)row["PlacaOuIdentificacao"];
                    // Kept on each order so the watermark can be taken from the last one.
                    ordem.Sequencia = (int)row["Sequencia"];

                    ordem.ValorDescontoContratualPecas = containsDecontoDasPecas
                        ? (decimal)row["ValorPrejuizo"]
                        : 0M;
                    ordem.ValorDescontoContratualServicos = containsDescontoDasDosServicos
                        ? (decimal)row["ValorPrejuizoServico"]
                        : 0M;

                    ordens.Add(ordem);
                }

                // A fresh DataSet and adapter for the second query, filtered by the separate
                // budget watermark NumeroDeOrcamentos.
                ds = new System.Data.DataSet();
                commandText = string.Format("select * from ixverencao_orcamentos where Sequencia > {0} order by Sequencia", origem.NumeroDeOrcamentos);
                da = new MySqlDataAdapter(commandText, conn);
                da.Fill(ds, "ixverencao_orcamentos");

                var orcamentos = new List<OrdemDeServicoJMKBO.Orcamento>();                
                // ValorPecas feeds ValorDasPecas and ValorMaodeObra feeds ValorDosServicos. Id and
                // IdOrdem are left unset; IdOrdem is assigned in SalvaOrdens once the order has a
                // local Id.
                foreach(System.Data.DataRow row in ds.Tables["ixverencao_orcamentos"].Rows) {                    
                    var orcamento = new OrdemDeServicoJMKBO.Orcamento();

                    orcamento.CnpjDoFornecedor = (string)row["CnpjDoFornecedor"];
                    orcamento.NumeroDaOS = (int)row["NumeroDaOS"];
                    orcamento.NumeroDoOrcamento = (int)row["NumeroDoOrcamento"];
                    orcamento.ValorDasPecas = (decimal)row["ValorPecas"];
                    orcamento.ValorDosServicos = (decimal)row["ValorMaodeObra"];
                    orcamento.ValorTotal = (decimal)row["ValorTotal"];
                    orcamento.Sequencia = (int)row["Sequencia"];

                    orcamentos.Add(orcamento);
                }

                // Indexing a lookup with a key it lacks yields an empty sequence, so an order
                // without budgets gets an empty list, not null.
                var orcamentosPorOs = orcamentos.ToLookup(o => o.NumeroDaOS);

                foreach (var ordem in ordens) {
                    ordem.Orcamentos = orcamentosPorOs[ordem.NumeroDaOS].ToList();

                    //Se algum orçamento vier sem valor, utilizar o valor total / proporção conforme a O.S.
                    foreach(var orcamento in ordem.Orcamentos) {
                        // "Sem valor" means neither the part value nor the service value is above
                        // zero; one positive value keeps the budget as read.
                        if (orcamento.ValorDasPecas > 0M || orcamento.ValorDosServicos > 0M)
                            continue;

                        // The budget's share of the order total splits the order's part and
                        // service values. Example: order total 1000.00 with parts 600.00 and
                        // services 400.00, and a budget total of 250.00, give proportion 0.25, so
                        // parts 150.00 and services 100.00. A zero order total gives proportion 0
                        // and both values 0 instead of a division by zero.
                        var proporcao = ordem.ValorTotal == 0M ? 0M : orcamento.ValorTotal / ordem.ValorTotal;
                        // Decimal.Round to two places uses banker's rounding by default, so 12.345
                        // becomes 12.34 and 12.355 becomes 12.36. The two rounded parts need not
                        // add up exactly to the budget total.
                        orcamento.ValorDasPecas = Decimal.Round((ordem.ValorDasPecas * proporcao), 2);
                        orcamento.ValorDosServicos = Decimal.Round((ordem.ValorDosServicos * proporcao), 2);
                    }
                }

                // The watermarks are written back onto the origem object passed in, and only when
                // rows were read; an empty result keeps the old value, so the next call asks for
                // the same range again.
                origem.NumeroDeOrdensDeServico = ordens.Any() ? ordens.Last().Sequencia : origem.NumeroDeOrdensDeServico;
                origem.NumeroDeOrcamentos = orcamentos.Any() ? orcamentos.Last().Sequencia : origem.NumeroDeOrcamentos;

                return ordens;

            } catch (Exception ex) {
                // The caller gets a plain Exception carrying the inner exception's message when
                // there is one, otherwise the original message; the original type and stack trace
                // are not kept.
                throw new Exception(ex.InnerException == null ? ex.Message : ex.InnerException.Message);
            } finally {
                // Close runs on every path. It sits in its own try because conn is still null if
                // building the connection threw, and any error it raises is discarded.
                try {
                    conn.Close();
                } catch { }
            }

        }

        /// <summary>
        /// Finds the order by local Id and, when found, loads its budgets with a second query on
        /// IdOrdem; an unknown Id returns null.
        /// </summary>
        public OrdemDeServicoJMKBO ConsultaOrdem(int idOrdem) {

            var ordem = QueryOrdens.FirstOrDefault(o => o.Id == idOrdem);

            if (ordem == null)
                return null;

            ordem.Orcamentos = (from orcamento in QueryOrcamentos
                                where orcamento.IdOrdem == idOrdem
                                select orcamento).ToList();

            return ordem;
        }

        /// <summary>
        /// Finds the order by client CNPJ and OS number, the same pair SalvaOrdens uses to detect
        /// stored orders, then loads budgets by the found order's Id; with several matches
        /// FirstOrDefault takes one and only its budgets are loaded.
        /// </summary>
        public OrdemDeServicoJMKBO ConsultaOrdem(string cnpjDoCliente, int numeroDaOS) {
            var ordem = QueryOrdens.FirstOrDefault(o => o.CnpjDoCliente == cnpjDoCliente && o.NumeroDaOS == numeroDaOS);

            if (ordem == null)
                return null;

            ordem.Orcamentos = (from orcamento in QueryOrcamentos
                                where orcamento.IdOrdem == ordem.Id
                                select orcamento).ToList();

            return ordem;
        }

        /// <summary>
        /// Returns null when no budget has that Id.
        /// </summary>
        public OrdemDeServicoJMKBO.Orcamento ConsultaOrcamento(int idOrcamento) {
            return QueryOrcamentos.FirstOrDefault(o => o.Id == idOrcamento);
        }

        /// <summary>
        /// Inserts into Db the orders not yet stored for cnpjDoCliente, together with their
        /// budgets, and writes the generated Ids back onto the passed objects. An empty ordens
        /// sequence throws in recuperaNumerosDasOrdens, whose Min and Max need at least one number.
        /// </summary>
        public void SalvaOrdens(string cnpjDoCliente, IEnumerable<OrdemDeServicoJMKBO> ordens) {

            var ordemAdapter = new Domain.adapter.OrdemDeServicoDORNEVOAdapter();
            // Each Par links a business object to the entity inserted for it, so generated Ids can
            // be copied back after SubmitChanges; the list is cleared and reused for the budget
            // pass.
            var pares = new List<Par>();

            //Primeiro salva todas as ordens.
            var numerosDasOrdens = ordens.Select(o => o.NumeroDaOS).Distinct().ToList();
            // Intersect in the helper returns distinct numbers, so ToDictionary cannot meet a
            // duplicate key.
            var numerosDasOrdensSalvas = recuperaNumerosDasOrdens(cnpjDoCliente, numerosDasOrdens);
            var dic = numerosDasOrdensSalvas.ToDictionary(o => o);

            foreach (var ordem in ordens) {
                // An order already stored is skipped together with its budgets, because it gets no
                // Id here and the budget pass only takes orders with an Id.
                if (dic.ContainsKey(ordem.NumeroDaOS))
                    continue;

                var entity = new OrdemDeServicoDORNEVOEntity();
                ordemAdapter.Adapta(ordem, entity);
                Db.GetTable<OrdemDeServicoDORNEVOEntity>().InsertOnSubmit(entity);
                pares.Add(new Par(ordem, entity));
            }
            // A single submit for all new orders; the loop below reads entity.Id, relying on the
            // database-generated key having been filled in on each inserted entity.
            Db.SubmitChanges();

            // Copies each new order's Id onto the business object and stamps it as IdOrdem on
            // every budget of that order before those budgets are adapted.
            foreach (var par in pares) {
                var ordem = par.Objeto1 as OrdemDeServicoJMKBO;
                var entity = par.Objeto2 as OrdemDeServicoDORNEVOEntity;
                ordem.Id = entity.Id;

                foreach (var orcamento in ordem.Orcamentos) {
                    orcamento.IdOrdem = ordem.Id;
                }
            }
            pares.Clear();

            //Salva os orcamentos numa segunda volta pois o id da ordem foi obtido no loop anterior.
            var ordensComId = ordens.Where(o => o.Id > 0).ToList();
            foreach (var ordem in ordensComId) {
                foreach(var orcamento in ordem.Orcamentos) {
                    var entity = new OrcamentoDORNEVOEntity();
                    // The adapter gets the order's own CnpjDoCliente, not the cnpjDoCliente
                    // argument used for the duplicate check.
                    ordemAdapter.Adapta(orcamento, entity, ordem.CnpjDoCliente);
                    Db.GetTable<OrcamentoDORNEVOEntity>().InsertOnSubmit(entity);
                    pares.Add(new Par(orcamento, entity));
                }
            }

            // Inserts every budget in one submit; the loop below then copies each generated Id
            // onto its Orcamento object.
            Db.SubmitChanges();

            foreach (var par in pares) {
                var orcamento = par.Objeto1 as OrdemDeServicoJMKBO.Orcamento;
                var entity = par.Objeto2 as OrcamentoDORNEVOEntity;
                orcamento.Id = entity.Id;
            }
        }

        /// <summary>
        /// Registra retorno do DORNEVO com as notas fiscais do fornecedor referentes aos orçamentos e ordens de serviço.
        /// </summary>
        public void RegistraNotasFiscaisDeFornecedores(ParametrosDeIxverencaoJMKBO.Origem origem, string cnpjDoCliente, IEnumerable<RetornoFornecedorJMKDTO> notas) {
            // Writes supplier invoice numbers into the parts or services invoice column of
            // ixverencao_os_relatorio rows for this client, at most one UPDATE per column and both
            // inside one transaction. Failures are logged and not rethrown, so the call gives the
            // caller no sign of whether anything was written.
            MySqlConnection conn = null;
            MySqlTransaction transaction = null;

            try {
                //Abre conexão MySql.
                var connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);
                conn = new MySqlConnection(connectionString);
                conn.Open();

                if (conn.State != System.Data.ConnectionState.Open) {
                    throw new Exception("Erro ao abrir conexão MySql!");
                }

                transaction = conn.BeginTransaction();

                var cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = transaction;
                // The first name is the parts column and the second the services column; the loop
                // tells them apart by comparing with campos[0].
                var campos = new List<string> { "NroNotaFiscalOficinaPecas", "NroNotaFiscalOficinaServicos" };

                //Atualiza campos "NroNotaFiscalOficinaPecas" e "NroNotaFiscalOficinaServicos" na base do cliente.
                foreach (var campo in campos) {
                    // Notes flagged IsPecas feed the parts column and IsServicos the services
                    // column; a note with both flags goes into both updates.
                    var notasDoCampo = campo == campos[0]
                        ? notas.Where(n => n.IsPecas).ToList()
                        : notas.Where(n => n.IsServicos).ToList();

                    // A column with no notes is skipped, so no statement with an empty CASE or IN
                    // list is built.
                    if (!notasDoCampo.Any())
                        continue;

                    // The command is reused for both columns, so the previous pass's parameters
                    // are cleared before the client CNPJ and the new numbered invoice parameters
                    // are added.
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@cnpjDoCliente", cnpjDoCliente);

                    var commandText = new StringBuilder();
                    // For OS 15 and 22 this builds: set NroNotaFiscalOficinaPecas = case
                    // numeroDaOs when 15 then @notaFiscal0 when 22 then @notaFiscal1 end. If one
                    // OS appears twice, CASE takes the first matching WHEN, so the earlier note
                    // wins.
                    commandText.AppendLine(string.Format("update ixverencao_os_relatorio set {0} = case numeroDaOs ", campo));

                    var indice = 0;
                    foreach (var nota in notasDoCampo) {
                        // OS numbers go into the SQL text and invoice numbers go in as parameters;
                        // indice keeps each WHEN aligned with its @notaFiscal parameter.
                        commandText.AppendLine(string.Format("when {0} then @notaFiscal{1}", nota.NumeroDaOS, indice));
                        cmd.Parameters.AddWithValue("@notaFiscal" + indice, nota.NumeroNotaFiscal);
                        indice++;
                    }

                    commandText.AppendLine("end");
                    
                    var numerosDasOS = notasDoCampo.Select(n => n.NumeroDaOS.ToString()).Distinct().ToList();
                    var numerosDasOSString = MyString.FromList(numerosDasOS, ",");
                    // The IN list holds exactly the OS numbers in the CASE, so no selected row
                    // falls through to NULL. The "is null" condition leaves rows that already hold
                    // an invoice number unchanged, so sending the same notes again changes
                    // nothing.
                    var where = string.Format("where cnpjDoCliente = @cnpjDoCliente and numeroDaOS in ({0}) and {1} is null;", numerosDasOSString, campo);

                    commandText.AppendLine(where);

                    cmd.CommandText = commandText.ToString();
                    cmd.ExecuteNonQuery();
                }

                // Both column updates commit together; if either fails, the catch logs it and the
                // finally rolls back, so neither is kept.
                transaction.Commit();
                cmd.Dispose();
                
            } catch (Exception ex) {
                // The error is logged with the inner message when present and swallowed, so the
                // caller carries on as if the call had succeeded.
                LoggerWriter.Write(string.Format("Falha no retorno DORNEVO - {0}", ex.InnerException == null ? ex.Message : ex.InnerException.Message));
            } finally {
                // Rollback runs on every path inside its own try: on failure it discards the
                // uncommitted updates, and any exception it raises, including when transaction was
                // never created, is ignored.
                try {
                    transaction.Rollback();
                } catch { }
                try {
                    conn.Close();
                } catch { }
            }
        }

        /// <summary>
        /// Registra retorno do DORNEVO de pagamentos de notas fiscais por parte do fornecedor (usa os campos NroNotaFiscalOficinaPecas/NroNotaFiscalOficinaServicos para atualizar os campos DataPagamentoOficinaPecas/DataPagamentoOficinaServicos).
        /// </summary>
        public void RegistraPagamentosAFornecedores(ParametrosDeIxverencaoJMKBO.Origem origem, string cnpjDoCliente, IEnumerable<RetornoFornecedorJMKDTO> pagamentos) {
            // Sets payment dates in DataPagamentoOficinaPecas or DataPagamentoOficinaServicos only
            // on rows whose matching invoice column holds the invoice being paid; errors are
            // logged and not rethrown.
            MySqlConnection conn = null;
            MySqlTransaction transaction = null;

            try {
                //Abre conexão MySql.
                var connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);
                conn = new MySqlConnection(connectionString);
                conn.Open();

                if (conn.State != System.Data.ConnectionState.Open) {
                    throw new Exception("Erro ao abrir conexão MySql!");
                }

                transaction = conn.BeginTransaction();

                var cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = transaction;
                var camposDataPagamento = new List<string> { "DataPagamentoOficinaPecas", "DataPagamentoOficinaServicos" };
                var camposNotaFiscal = new List<string> { "NroNotaFiscalOficinaPecas", "NroNotaFiscalOficinaServicos" };

                //Atualiza campos "DataPagamentoOficinaPecas" e "DataPagamentoOficinaServicos" (relacionado a suas respectivas NF) na base do cliente.
                for (var i = 0; i < 2; i++) {
                    var campoDataPagameno = camposDataPagamento[i];
                    var campoNotaFiscal = camposNotaFiscal[i];

                    var pagamentosDoCampo = campoDataPagameno == camposDataPagamento[0]
                        ? pagamentos.Where(n => n.IsPecas).ToList()
                        : pagamentos.Where(n => n.IsServicos).ToList();

                    if (!pagamentosDoCampo.Any())
                        continue;

                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@cnpjDoCliente", cnpjDoCliente);

                    var commandText = new StringBuilder();
                    // This CASE has no base value: each WHEN tests the OS number and the invoice
                    // column together and yields that payment date.
                    commandText.AppendLine(string.Format("update ixverencao_os_relatorio set {0} = case ", campoDataPagameno));

                    var indice = 0;
                    foreach (var nota in pagamentosDoCampo) {
                        // The payment date goes into the text as a quoted yyyy-MM-dd literal; the
                        // invoice number is a parameter.
                        commandText.AppendLine(string.Format("when numeroDaOS = {0} and {1} = @notaFiscal{2} then '{3}'", nota.NumeroDaOS, campoNotaFiscal, indice, nota.DataPagamento.ToString("yyyy-MM-dd")));
                        cmd.Parameters.AddWithValue("@notaFiscal" + indice, nota.NumeroNotaFiscal);
                        indice++;
                    }

                    commandText.AppendLine("end");

                    var numerosDasOS = pagamentosDoCampo.Select(n => n.NumeroDaOS.ToString()).Distinct().ToList();
                    var numerosDasOSString = MyString.FromList(numerosDasOS, ",");
                    // A row in the IN list whose invoice matches no WHEN gets NULL from the CASE,
                    // and since only rows with a null payment date and a non-null invoice are
                    // selected, that row stays as it was. Rows already paid are never overwritten.
                    var where = string.Format("where cnpjDoCliente = @cnpjDoCliente and numeroDaOS in ({0}) and {1} is not null and {2} is null;", numerosDasOSString, campoNotaFiscal, campoDataPagameno);

                    commandText.AppendLine(where);

                    cmd.CommandText = commandText.ToString();
                    cmd.ExecuteNonQuery();
                }

                transaction.Commit();
                cmd.Dispose();

            } catch (Exception ex) {
                LoggerWriter.Write(string.Format("Falha no retorno DORNEVO - {0}", ex.InnerException == null ? ex.Message : ex.InnerException.Message));
            } finally {
                try {
                    transaction.Rollback();
                } catch { }
                try {
                    conn.Close();
                } catch { }
            }
        }

        /// <summary>
        /// Clears parts or services payment dates for each OS and invoice pair inside one
        /// transaction. Unlike the other Registra methods, a failure here is rethrown to the caller
        /// as a plain Exception carrying the inner message when there is one.
        /// </summary>
        public void RegistraCancelamentosDePagamentosAFornecedores(ParametrosDeIxverencaoJMKBO.Origem origem, string cnpjDoCliente, IEnumerable<RetornoFornecedorJMKDTO> cancelamentos) {
            MySqlConnection conn = null;
            MySqlTransaction transaction = null;

            try {
                //Abre conexão MySql.
                var connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);
                conn = new MySqlConnection(connectionString);
                conn.Open();

                if (conn.State != System.Data.ConnectionState.Open) {
                    throw new Exception("Erro ao abrir conexão MySql!");
                }

                transaction = conn.BeginTransaction();

                var cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = transaction;
                var camposDataPagamento = new List<string> { "DataPagamentoOficinaPecas", "DataPagamentoOficinaServicos" };
                var camposNotaFiscal = new List<string> { "NroNotaFiscalOficinaPecas", "NroNotaFiscalOficinaServicos" };

                for (var i = 0; i < 2; i++) {
                    var campoDataPagameno = camposDataPagamento[i];
                    var campoNotaFiscal = camposNotaFiscal[i];

                    var cancelamentosDoCampo = campoDataPagameno == camposDataPagamento[0]
                        ? cancelamentos.Where(n => n.IsPecas).ToList()
                        : cancelamentos.Where(n => n.IsServicos).ToList();

                    if (!cancelamentosDoCampo.Any())
                        continue;

                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@cnpjDoCliente", cnpjDoCliente);

                    var commandText = string.Empty;
                    var indice = 0;
                    foreach (var nota in cancelamentosDoCampo) {
                        // Builds an OR chain such as (numeroDaOS = 15 and
                        // NroNotaFiscalOficinaPecas = @notaFiscal0) or (numeroDaOS = 22 and
                        // NroNotaFiscalOficinaPecas = @notaFiscal1). The separator is added only
                        // after the first item, and the Any check above keeps the chain from being
                        // empty.
                        commandText += commandText.Length > 0 ? " or " : string.Empty;
                        commandText += string.Format(" (numeroDaOS = {0} and {1} = @notaFiscal{2}) ", nota.NumeroDaOS, campoNotaFiscal, indice);
                        cmd.Parameters.AddWithValue("@notaFiscal" + indice, nota.NumeroNotaFiscal);
                        indice++;
                    }

                    // Placeholders are filled by plain text replacement: _dataPagamento becomes
                    // the date column everywhere it appears, then _numerosOSeNF becomes the OR
                    // chain. The "is not null" condition limits the update to rows that had a
                    // date.
                    cmd.CommandText = @"update ixverencao_os_relatorio set _dataPagamento = null where cnpjDoCliente = @cnpjDoCliente and (_numerosOSeNF) and _dataPagamento is not null;";
                    cmd.CommandText = cmd.CommandText.Replace("_dataPagamento", campoDataPagameno);
                    cmd.CommandText = cmd.CommandText.Replace("_numerosOSeNF", commandText);
                    cmd.ExecuteNonQuery();
                }

                transaction.Commit();
                cmd.Dispose();

            } catch (Exception ex) {
                throw new Exception(ex.InnerException == null ? ex.Message : ex.InnerException.Message);
            } finally {
                try {
                    transaction.Rollback();
                } catch { }
                try {
                    conn.Close();
                } catch { }
            }
        }

        /// <summary>
        /// Registra retorno do DORNEVO de registro de notas geradas na base do cliente.
        /// </summary>
        public void RegistraNotasFiscaisDeServicos(ParametrosDeIxverencaoJMKBO.Origem origem, string cnpjDoCliente, IEnumerable<RetornoClienteJMKDTO> notas) {
            // Writes each OS's issued invoice number, issue date, RPS number and URL with one
            // UPDATE holding four CASE blocks, logging the connection, SQL text, affected row
            // count and commit. It needs at least one nota: with none, the CASE blocks have no
            // WHEN and the IN list is empty, MySQL rejects the statement and the catch only logs
            // it.
            MySqlConnection conn = null;
            MySqlTransaction transaction = null;

            try {
                //Abre conexão MySql.
                var connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);
                conn = new MySqlConnection(connectionString);
                conn.Open();

                if (conn.State != System.Data.ConnectionState.Open) {
                    throw new Exception("Erro ao abrir conexão MySql!");
                }

                LoggerWriter.Write(string.Format("[TRACE] Conexão aberta: {0}", origem.NomeDoBancoDeDados));

                transaction = conn.BeginTransaction();

                var cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = transaction;
                cmd.Parameters.AddWithValue("@cnpjDoCliente", cnpjDoCliente);
                                
                // notas is enumerated once per CASE block and again for the IN list, so every
                // enumeration must yield the same items in the same order for the blocks to cover
                // the same OS numbers.
                var commandText = new StringBuilder();
                commandText.AppendLine("update ixverencao_os_relatorio set ");

                commandText.AppendLine("NroNotaFiscal = case numeroDaOs ");
                // Each parameter family has its own prefix, so resetting indice for each block
                // still gives unique names; OS 15 in the first position gets @notaFiscal0,
                // @numeroDoRPS0 and @urlNotaFiscal0.
                var indice = 0;
                foreach (var nota in notas) {
                    commandText.AppendLine(string.Format("when {0} then @notaFiscal{1}", nota.NumeroDaOS, indice));
                    cmd.Parameters.AddWithValue("@notaFiscal" + indice, nota.NumeroNotaFiscal);
                    indice++;
                }
                commandText.AppendLine("end,");

                // The issue date is a quoted yyyy-MM-dd literal rather than a parameter, so this
                // block uses no index.
                commandText.AppendLine("DataEmissaoNFJMK = case numeroDaOs ");
                foreach (var nota in notas) {
                    commandText.AppendLine(string.Format("when {0} then '{1}'", nota.NumeroDaOS, nota.DataDeEmissao.ToString("yyyy-MM-dd")));
                }
                commandText.AppendLine("end,");

                commandText.AppendLine("NumeroDoRPS = case numeroDaOs ");
                indice = 0;
                foreach (var nota in notas) {
                    commandText.AppendLine(string.Format("when {0} then @numeroDoRPS{1}", nota.NumeroDaOS, indice));
                    cmd.Parameters.AddWithValue("@numeroDoRPS" + indice, nota.NumeroDoRPS);
                    indice++;
                }
                commandText.AppendLine("end,");

                commandText.AppendLine("UrlNFe = case numeroDaOs ");
                indice = 0;
                foreach (var nota in notas) {
                    commandText.AppendLine(string.Format("when {0} then @urlNotaFiscal{1}", nota.NumeroDaOS, indice));
                    cmd.Parameters.AddWithValue("@urlNotaFiscal" + indice, nota.UrlNotaFiscal);
                    indice++;
                }
                commandText.AppendLine("end");
                
                var numerosDasOS = notas.Select(n => n.NumeroDaOS.ToString()).Distinct().ToList();
                var numerosDasOSString = MyString.FromList(numerosDasOS, ",");
                // This WHERE has no "is null" condition, so values already stored for these OS
                // numbers are overwritten.
                var where = string.Format("where cnpjDoCliente = @cnpjDoCliente and numeroDaOS in ({0});", numerosDasOSString);

                commandText.AppendLine(where);

                cmd.CommandText = commandText.ToString();

                // The logged text shows parameter names, not their values, which are bound
                // separately.
                LoggerWriter.Write(string.Format("[TRACE] Comando: {0}", cmd.CommandText));

                var rows = cmd.ExecuteNonQuery();
                LoggerWriter.Write(string.Format("[TRACE] Linhas atualizadas: {0}", rows));

                transaction.Commit();
                LoggerWriter.Write(string.Format("[TRACE] Commit: {0}", origem.NomeDoBancoDeDados));

                cmd.Dispose();

            } catch (Exception ex) {
                LoggerWriter.Write(string.Format("Falha no retorno DORNEVO - {0}", ex.InnerException == null ? ex.Message : ex.InnerException.Message));
            } finally {
                try {
                    transaction.Rollback();
                } catch { }
                try {
                    conn.Close();
                } catch { }
            }
        }

        /// <summary>
        /// Registra retorno do DORNEVO de recebimentos de notas fiscais pelos clientes.
        /// </summary>
        public void RegistraRecebimentosDeClientes(ParametrosDeIxverencaoJMKBO.Origem origem, string cnpjDoCliente, IEnumerable<RetornoClienteJMKDTO> recebimentos) {
            // Records client receipts: sets Flag to 'S' and DataPagamentoNotaFiscal, the date
            // chosen by OS number and invoice, on rows that have an invoice and no payment date
            // yet. Like the service-invoice method it needs at least one item, and failures are
            // logged and swallowed.
            MySqlConnection conn = null;
            MySqlTransaction transaction = null;

            try {
                //Abre conexão MySql.
                var connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);
                conn = new MySqlConnection(connectionString);
                conn.Open();

                if (conn.State != System.Data.ConnectionState.Open) {
                    throw new Exception("Erro ao abrir conexão MySql!");
                }

                transaction = conn.BeginTransaction();

                var cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = transaction;
                cmd.Parameters.AddWithValue("@cnpjDoCliente", cnpjDoCliente);

                var commandText = new StringBuilder();
                commandText.AppendLine("update ixverencao_os_relatorio set Flag = 'S', DataPagamentoNotaFiscal = case ");
                var indice = 0;
                foreach (var nota in recebimentos) {
                    // The date applies only when the stored NroNotaFiscal equals the number given
                    // for that OS.
                    commandText.AppendLine(string.Format("when numeroDaOS = {0} and NroNotaFiscal = @notaFiscal{1} then '{2}'", nota.NumeroDaOS, indice, nota.DataRecebimento.ToString("yyyy-MM-dd")));
                    cmd.Parameters.AddWithValue("@notaFiscal" + indice, nota.NumeroNotaFiscal);
                    indice++;
                }
                commandText.AppendLine("end");

                var numerosDasOS = recebimentos.Select(n => n.NumeroDaOS.ToString()).Distinct().ToList();
                var numerosDasOSString = MyString.FromList(numerosDasOS, ",");
                var where = string.Format("where cnpjDoCliente = @cnpjDoCliente and numeroDaOS in ({0}) and NroNotaFiscal is not null and DataPagamentoNotaFiscal is null;", numerosDasOSString);

                commandText.AppendLine(where);

                cmd.CommandText = commandText.ToString();
                cmd.ExecuteNonQuery();

                transaction.Commit();
                cmd.Dispose();

            } catch (Exception ex) {
                LoggerWriter.Write(string.Format("Falha no retorno DORNEVO - {0}", ex.InnerException == null ? ex.Message : ex.InnerException.Message));
            } finally {
                try {
                    transaction.Rollback();
                } catch { }
                try {
                    conn.Close();
                } catch { }
            }
        }

        /// <summary>
        /// Registra cancelamento do recebimento de uma nota fiscal do DORNEVO.
        /// </summary>
        public void RegistraCancelamentosDeNotasFiscais(ParametrosDeIxverencaoJMKBO.Origem origem, string cnpjDoCliente, List<string> numerosDasNotas) {
            // Clears NroNotaFiscal, DataEmissaoNFJMK and DataPagamentoNotaFiscal and sets Flag to
            // 'N' on every row of this client that holds one of the given invoice numbers,
            // whatever its OS. NumeroDoRPS and UrlNFe are not touched.
            MySqlConnection conn = null;
            MySqlTransaction transaction = null;

            try {

                // An empty list returns before any connection opens; the finally still runs, and
                // its Rollback and Close calls on the null fields fail inside their own try blocks
                // and are ignored.
                if (!numerosDasNotas.Any())
                    return;

                //Abre conexão MySql.
                var connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);
                conn = new MySqlConnection(connectionString);
                conn.Open();

                if (conn.State != System.Data.ConnectionState.Open) {
                    throw new Exception("Erro ao abrir conexão MySql!");
                }

                transaction = conn.BeginTransaction();

                var cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = transaction;
                cmd.Parameters.AddWithValue("@cnpjDoCliente", cnpjDoCliente);

                var parametrosDasNotas = new List<string>();
                // Each invoice number gets its own parameter, and the IN list is built from the
                // parameter names joined with ",", so three numbers give in
                // (@notaFiscal0,@notaFiscal1,@notaFiscal2).
                for (var i = 0; i < numerosDasNotas.Count; i++) {
                    parametrosDasNotas.Add("@notaFiscal" + i);
                    cmd.Parameters.AddWithValue("@notaFiscal" + i, numerosDasNotas[i]);
                }

                cmd.CommandText = @"update ixverencao_os_relatorio set NroNotaFiscal = null, DataEmissaoNFJMK = null, DataPagamentoNotaFiscal = null, Flag = 'N' where cnpjDoCliente = @cnpjDoCliente and NroNotaFiscal in (_NroNotaFiscal);";
                cmd.CommandText = cmd.CommandText.Replace("_NroNotaFiscal", MyString.FromList(parametrosDasNotas, ","));
                cmd.ExecuteNonQuery();

                transaction.Commit();
                cmd.Dispose();

            } catch (Exception ex) {
                LoggerWriter.Write(string.Format("Falha no retorno DORNEVO - {0}", ex.InnerException == null ? ex.Message : ex.InnerException.Message));
            } finally {
                try {
                    transaction.Rollback();
                } catch { }
                try {
                    conn.Close();
                } catch { }
            }
        }

        /// <summary>
        /// Reverses client receipts: for each OS and invoice pair, sets Flag back to 'N' and clears
        /// DataPagamentoNotaFiscal where a payment date is present. With no cancelamentos the
        /// condition becomes an empty "()" that MySQL rejects, and the error is only logged.
        /// </summary>
        public void RegistraCancelamentosDeRecebimentosDeClientes(ParametrosDeIxverencaoJMKBO.Origem origem, string cnpjDoCliente, IEnumerable<RetornoClienteJMKDTO> cancelamentos) {
            MySqlConnection conn = null;
            MySqlTransaction transaction = null;

            try {
                //Abre conexão MySql.
                var connectionString = string.Format("server={0}; port={1}; database={2}; uid={3}; pwd={4}", origem.NomeDoServidor, origem.Porta, origem.NomeDoBancoDeDados, origem.NomeDoUsuario, origem.Senha);
                conn = new MySqlConnection(connectionString);
                conn.Open();

                if (conn.State != System.Data.ConnectionState.Open) {
                    throw new Exception("Erro ao abrir conexão MySql!");
                }

                transaction = conn.BeginTransaction();

                var cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Transaction = transaction;
                cmd.Parameters.AddWithValue("@cnpjDoCliente", cnpjDoCliente);
                
                var commandText = string.Empty;
                var indice = 0;
                // Same OR chain as in RegistraCancelamentosDePagamentosAFornecedores, with
                // NroNotaFiscal as the invoice column.
                foreach (var nota in cancelamentos) {                    
                    commandText += commandText.Length > 0 ? " or " : string.Empty;
                    commandText += string.Format(" (numeroDaOS = {0} and NroNotaFiscal = @notaFiscal{1}) ", nota.NumeroDaOS, indice);
                    cmd.Parameters.AddWithValue("@notaFiscal" + indice, nota.NumeroNotaFiscal);
                    indice++;
                }

                cmd.CommandText = @"update ixverencao_os_relatorio set Flag = 'N', DataPagamentoNotaFiscal = null where cnpjDoCliente = @cnpjDoCliente and (_numerosOSeNF) and DataPagamentoNotaFiscal is not null;";
                cmd.CommandText = cmd.CommandText.Replace("_numerosOSeNF", commandText);
                cmd.ExecuteNonQuery();

                transaction.Commit();
                cmd.Dispose();

            } catch (Exception ex) {
                LoggerWriter.Write(string.Format("Falha no retorno DORNEVO - {0}", ex.InnerException == null ? ex.Message : ex.InnerException.Message));
            } finally {
                try {
                    transaction.Rollback();
                } catch { }
                try {
                    conn.Close();
                } catch { }
            }
        }

        /// <summary>
        /// Returns which of the requested OS numbers are already stored for this client. The query
        /// narrows only by client and the min to max range; Intersect then drops stored numbers in
        /// that range that were not requested and removes duplicates. Example: requesting 5 and 9
        /// with 5, 6 and 7 stored queries 5 to 9, gets 5, 6, 7 and returns 5. An empty list makes
        /// Min throw InvalidOperationException.
        /// </summary>
        private List<int> recuperaNumerosDasOrdens(string cnpjDoCliente, List<int> numerosDasOS) {
            var min = numerosDasOS.Min();
            var max = numerosDasOS.Max();

            IQueryable<int> query = from ordem in Db.GetTable<OrdemDeServicoDORNEVOEntity>()
                                    where ordem.CnpjDoCliente == cnpjDoCliente
                                    && ordem.NumeroDaOS >= min && ordem.NumeroDaOS <= max
                                    select ordem.NumeroDaOS;

            return query.ToList().Intersect(numerosDasOS).ToList();
        }

    }
}
