/*
 * For each configured database where the reading flag is on, this turns invoiced service orders,
 * their budgets and administration fees from each DORNEVO origin into billable items and purchase
 * orders, and stores a reading that counts what was seen and lists any exceptions.
 * ExecutaIxverencao opens a working unit per database, loads the shared lookups and parameters
 * once, and passes them to ixverenOrigem for each origin. Readings that have exceptions are
 * gathered and, if notification is enabled, sent by notificaUsuarios. The EmExecucao flag blocks
 * overlapping runs. Each database is committed only after all of its origins and the parameter
 * save succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BusinessObjects.service
{
    public class IxverencaoAgendadaDORNEVOService : BaseIxverencaoDORNEVOService
    {
        /// <summary>
        /// The object argument is not read. Databases are processed one after another, each in its
        /// own transaction.
        /// </summary>
        public void ExecutaIxverencao(object stateInfo)
        {
            // If an earlier run is still working, this call returns at once, so the same databases
            // are not processed twice at the same time.
            if (EmExecucao)
            {
                return;
            }
            EmExecucao = true;
            try
            {
                foreach (var databaseName in dataContext.AppDataContext.Parameters.DatabaseNames)
                {
                    // The working unit is set up for one database at a time. Both the skip path
                    // and the normal path finalize it before the loop moves on.
                    dataContext.WorkingUnit.InitWithoutSession(databaseName);
                    // The flag is read inside each database, so each database can turn the reading
                    // off on its own. When it is off, no transaction is started.
                    var leituraEhAtiva = new repository.ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_LEITURA_ATIVA");
                    if (!leituraEhAtiva)
                    {
                        dataContext.WorkingUnit.FinalizeWork();
                        continue;
                    }
                    // The transaction starts before the loads, so every read and write for this
                    // database, including every origin's inserts, belongs to one transaction.
                    dataContext.WorkingUnit.StartTransaction();
                    // The clients, suppliers, ranges, stock items and parameters are loaded once
                    // per database and shared by all origins, which avoids querying them again for
                    // each origin.
                    var clientes = carregaClientes();
                    var fornecedores = carregaFornecedores();
                    var faixasDePrazos = new repository.FaixaDePrazoDePagamentoRepository().ListaFaixas();
                    var itemDeEstoquePecas = recuperaItemDeEstoquePecas();
                    var itemDeEstoqueServicos = recuperaItemDeEstoqueServicos();
                    var parametros = new repository.ParametrosDeIxverencaoDORNEVORepository().ConsultaParametros();
                    // Only readings with at least one exception are kept for notification. Clean
                    // readings are still stored by ixverenOrigem.
                    var possiveisNotificacoes = new List<Domain.bo.LeituraJMKBO>();
                    foreach (var origem in parametros.Origens)
                    {
                        var leitura = ixverenOrigem(origem, clientes, fornecedores, faixasDePrazos, itemDeEstoquePecas, itemDeEstoqueServicos);
                        if (leitura != null && leitura.Excecoes.Any())
                        {
                            possiveisNotificacoes.Add(leitura);
                        }
                    }
                    // The parameters are saved after every origin has been processed, inside the
                    // same transaction. If any origin fails, this save is never reached.
                    new repository.ParametrosDeIxverencaoDORNEVORepository().SalvaParametros(parametros);
                    var usuariosSaoNotificados = new repository.ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_NOTIFICACAO_ATIVA");
                    // The email is sent before the commit. A failed send is swallowed in
                    // notificaUsuarios, so it does not stop the commit.
                    if (usuariosSaoNotificados && possiveisNotificacoes.Any())
                    {
                        notificaUsuarios(possiveisNotificacoes);
                    }
                    dataContext.WorkingUnit.CommitTransaction();
                    dataContext.WorkingUnit.FinalizeWork();
                }
                // On success the flag is cleared here, and the finally block clears it again.
                EmExecucao = false;
            }
            catch (Exception ex)
            {
                // Only the message is logged and the exception is not rethrown. Any databases
                // after the failing one are skipped for this run.
                LoggerWriter.Write(String.Format("{0}: Falha na ixverenção DORNEVO - {1}", DateTime.Now.ToString("dd/MM/yyyy HH:mm"), ex.Message));
            }
            finally
            {
                EmExecucao = false;
                // This rolls back a transaction that is still open, for example after a failure
                // between StartTransaction and CommitTransaction. It does so only if the database,
                // its transaction and that transaction's connection all exist.
                var db = dataContext.WorkingUnit.GetDb();
                if (db != null && db.Transaction != null && db.Transaction.Connection != null)
                {
                    db.Transaction.Rollback();
                }
            }
        }

        /// <summary>
        /// Builds, saves and returns the reading for one origin. Any failure is logged and
        /// rethrown, which skips the caller's commit for the whole database.
        /// </summary>
        private Domain.bo.LeituraJMKBO ixverenOrigem(Domain.bo.ParametrosDeIxverencaoJMKBO.Origem origem, ILookup<String, Domain.bo.ClienteFornecedorBO> clientes, ILookup<String, Domain.bo.ClienteFornecedorBO> fornecedores, List<Domain.bo.FaixaDePrazoDePagamentoBO> faixasDePrazos, Domain.bo.ItemDeEstoqueBO itemDeEstoquePecas, Domain.bo.ItemDeEstoqueBO itemDeEstoqueServicos)
        {
            Domain.bo.LeituraJMKBO leitura = null;
            try
            {
                var faturaveisAdd = new List<Domain.bo.Faturavel>();
                var ordensDeCompraAdd = new List<Domain.bo.OrdemDeCompraBO>();
                var factory = new Domain.factory.LeituraDORNEVOFactory();
                var formatadorCnpj = new Domain.service.FormatadorDeCnpjCpf();
                // Exceptions are numbered in order within this origin, starting at 1 and shared by
                // orders, budgets and fees.
                var contadorExcecoes = 0;
                var cliente = new repository.ClienteFornecedorRepository().ConsultaClienteFornecedor(origem.IdCliente);
                // The reading is created first so its counters and exception list can fill up as
                // the orders and fees are processed.
                leitura = factory.CriaLeitura(origem.IdCliente, cliente);
                var ordensDeServico = new repository.OrdemDeServicoDORNEVORepository().ListaOrdens(origem);
                if (ordensDeServico.Any())
                {
                    new repository.OrdemDeServicoDORNEVORepository().SalvaOrdens(cliente.Cnpj, ordensDeServico);
                    // After saving, only orders with a positive Id go on. For example, if three
                    // orders are listed and one keeps Id 0, two are processed.
                    ordensDeServico = ordensDeServico.Where(o => o.Id > 0).ToList();
                }
                foreach (var ordemDeServico in ordensDeServico)
                {
                    // Orders that are not "Faturada" are neither counted nor turned into anything.
                    if (ordemDeServico.SituacaoOS != "Faturada")
                    {
                        continue;
                    }
                    leitura.NumeroDeOrdensDeServico++;
                    // Indexing an ILookup with a missing CNPJ gives an empty sequence, so
                    // FirstOrDefault returns null. When several clients share a CNPJ, the one with
                    // the lowest Id is used.
                    var orgao = clientes[ordemDeServico.CnpjDoOrgaoDoEmpenho].OrderBy(c => c.Id).FirstOrDefault();
                    // If the organ is unknown, the whole order is skipped, including all its
                    // budgets.
                    if (orgao == null)
                    {
                        contadorExcecoes++;
                        var mensagem = String.Format("Cnpj do órgão do empenho {0} não encontrado", formatadorCnpj.Formata(ordemDeServico.CnpjDoOrgaoDoEmpenho));
                        var excecao = factory.CriaExcecao(contadorExcecoes, "Ordem de serviço", ordemDeServico.Id, ordemDeServico.NumeroDaOS, null, mensagem);
                        leitura.Excecoes.Add(excecao);
                        continue;
                    }
                    if (ordemDeServico.SituacaoOS == "Faturada")
                    {
                        var faturavel = new Domain.factory.FaturavelFactory().Cria(ordemDeServico, origem, origem.IdCliente, orgao.Id);
                        faturaveisAdd.Add(faturavel);
                    }
                    // Each budget is counted before it is checked, so budgets that end in an
                    // exception are counted too.
                    foreach (var orcamento in ordemDeServico.Orcamentos)
                    {
                        leitura.NumeroDeOrcamentos++;
                        // The checks run in order: supplier missing, rebate form missing, then a
                        // form other than NaoSeAplica with both percentages at zero. A supplier
                        // with 0% on materials and 5% on services passes the last check.
                        var fornecedor = fornecedores[orcamento.CnpjDoFornecedor].OrderBy(f => f.Id).FirstOrDefault();
                        if (fornecedor == null)
                        {
                            contadorExcecoes++;
                            var mensagem = String.Format("Cnpj do fornecedor {0} não encontrado", formatadorCnpj.Formata(orcamento.CnpjDoFornecedor));
                            var excecao = factory.CriaExcecao(contadorExcecoes, "Orçamento", orcamento.Id, orcamento.NumeroDaOS, orcamento.NumeroDoOrcamento, mensagem);
                            leitura.Excecoes.Add(excecao);
                        }
                        else if (String.IsNullOrEmpty(fornecedor.FormaDeLancamentoDosRebates))
                        {
                            contadorExcecoes++;
                            var mensagem = String.Format("Forma de lançamento do rebate não informada para o fornecedor {0}", formatadorCnpj.Formata(fornecedor.CpfCnpj));
                            var excecao = factory.CriaExcecao(contadorExcecoes, "Orçamento", orcamento.Id, orcamento.NumeroDaOS, orcamento.NumeroDoOrcamento, mensagem);
                            leitura.Excecoes.Add(excecao);
                        }
                        else if (fornecedor.FormaDeLancamentoDosRebates != Domain.constants.FormasDeLancamentoDeRebates.NaoSeAplica
                                 && fornecedor.PercentagemDeRebateMateriais == 0 && fornecedor.PercentagemDeRebateServicos == 0)
                        {
                            contadorExcecoes++;
                            var mensagem = String.Format("Percentagem de rebate sobre materiais e/ou serviços não definida para o fornecedor {0}", formatadorCnpj.Formata(fornecedor.CpfCnpj));
                            var excecao = factory.CriaExcecao(contadorExcecoes, "Orçamento", orcamento.Id, orcamento.NumeroDaOS, orcamento.NumeroDoOrcamento, mensagem);
                            leitura.Excecoes.Add(excecao);
                        }
                        else
                        {
                            var faixa = enquadraNaFaixaDePrazos(
                                orcamento.ValorDasPecas
                                , orcamento.ValorDosServicos
                                , fornecedor.PercentagemDeRebateMateriais
                                , fornecedor.PercentagemDeRebateServicos
                                , faixasDePrazos
                                );
                            // A null range means none could be matched. The budget gets an
                            // exception and no purchase order.
                            if (faixa == null)
                            {
                                contadorExcecoes++;
                                var mensagem = String.Format("Não foi possível enquadrar a OS {0} em nenhuma faixa de prazo de pagamento", ordemDeServico.NumeroDaOS);
                                var excecao = factory.CriaExcecao(contadorExcecoes, "Orçamento", orcamento.Id, orcamento.NumeroDaOS, orcamento.NumeroDoOrcamento, mensagem);
                                leitura.Excecoes.Add(excecao);
                            }
                            else
                            {
                                // A purchase order is created for every budget that passes all the
                                // checks and gets a range.
                                var ordemDeCompra = new Domain.factory.OrdemDeCompraFactory().Cria(
                                    ordemDeServico
                                    , orcamento
                                    , origem.IdCliente
                                    , fornecedor
                                    , itemDeEstoquePecas
                                    , itemDeEstoqueServicos
                                    , faixa
                                    );
                                ordensDeCompraAdd.Add(ordemDeCompra);
                                // Only suppliers whose rebate form is Faturamento also produce a
                                // rebate billable item, built from both percentages.
                                if (fornecedor.FormaDeLancamentoDosRebates == Domain.constants.FormasDeLancamentoDeRebates.Faturamento)
                                {
                                    var faturavel = new Domain.factory.FaturavelFactory().Cria(
                                        ordemDeServico
                                        , orcamento
                                        , origem.IdCliente
                                        , fornecedor.Id
                                        , fornecedor.PercentagemDeRebateMateriais
                                        , fornecedor.PercentagemDeRebateServicos
                                        );
                                    faturaveisAdd.Add(faturavel);
                                }
                            }
                        }
                    }
                }
                var taxas = new repository.TaxaDeAdministracaoDORNEVORepository().ListaTaxas(origem);
                // The fees are stored before the organ check, so a fee whose organ is missing is
                // still included.
                new repository.TaxaDeAdministracaoDORNEVORepository().IncluiTaxas(taxas);
                foreach (var taxa in taxas)
                {
                    // Fees are counted before the organ check, the same way budgets are.
                    leitura.NumeroDeTaxasDeManutencao++;
                    var orgao = clientes[taxa.CnpjDoOrgaoDoEmpenho].OrderBy(c => c.Id).FirstOrDefault();
                    if (orgao == null)
                    {
                        contadorExcecoes++;
                        var mensagem = String.Format("Cnpj do órgão do empenho {0} não encontrado", formatadorCnpj.Formata(taxa.CnpjDoOrgaoDoEmpenho));
                        // The cast reaches the Id that BasicEntity exposes on the fee.
                        var excecao = factory.CriaExcecao(contadorExcecoes, "Taxa Adm.", ((Domain.entity.BasicEntity)taxa).Id, null, null, mensagem);
                        leitura.Excecoes.Add(excecao);
                        continue;
                    }
                    var faturavelDaTaxaDeAdm = new Domain.factory.FaturavelFactory().Cria(taxa, origem, origem.IdCliente, orgao.Id);
                    faturaveisAdd.Add(faturavelDaTaxaDeAdm);
                }
                // The billable items, purchase orders and reading are stored only after everything
                // is built in memory. They all fall within the caller's transaction.
                new repository.FaturavelRepository().IncluiFaturaveis(faturaveisAdd);
                new repository.OrdemDeCompraRepository().IncluiOrdens(ordensDeCompraAdd);
                new repository.LeituraDORNEVORepository().Inclui(leitura);
                return leitura;
            }
            catch (Exception ex)
            {
                LoggerWriter.Write(String.Format("{0}: Falha na ixverenção DORNEVO - {1}", DateTime.Now.ToString("dd/MM/yyyy HH:mm"), ex.Message));
                // Rethrowing sends control to the caller's catch, so nothing for this database is
                // committed.
                throw;
            }
            // Failures are rethrown above so the caller does not commit this database; the caller
            // still checks for null before collecting notifications.
            return leitura;
        }

        /// <summary>
        /// Sends one email that covers all the given readings.
        /// </summary>
        private void notificaUsuarios(IEnumerable<Domain.bo.LeituraJMKBO> leituras)
        {
            var idConta = new repository.ParametroDeSistemaRepository().ValorDeParametroAsInt("DORNEVO_ID_CONTA_DE_EMAIL");
            var conta = new dao.ContaDeEmailDAO().Consulta(idConta);
            // Without a configured email account, nothing is sent and only a log line is written.
            if (conta == null)
            {
                LoggerWriter.Write(String.Format("{0}: Conta de email não encontrada", DateTime.Now.ToString("dd/MM/yyyy HH:mm")));
                return;
            }
            // The addresses come from a single parameter string that is passed unchanged to the
            // notification factory.
            var emails = new repository.ParametroDeSistemaRepository().ValorDeParametro("DORNEVO_EMAILS_A_NOTIFICAR");
            var notificacao = new Domain.factory.NotificacaoDeExcecaoDORNEVOFactory().CriaNotificacao(emails, leituras);
            // Only building the email and sending it are guarded here. A failure is written to the
            // notification log and not rethrown.
            try
            {
                var parametros = new Domain.factory.ParametrosParaEmailFactory().CriaEmailDeNotificacaoDeExcecaoDORNEVO(conta, notificacao);
                new EmailSender().Envia(parametros, null);
            }
            catch (Exception ex)
            {
                new dao.LogNotificacaoDAO().IncluiLog(String.Format("Falha ao enviar notificação: {0}", ex.Message));
            }
        }
    }
}
