/*
 * Exposes the service-invoice operations of the data service: service invoices (notas fiscais de
 * serviços) and their RPS batches, the service catalogue, debit-note descriptions, service
 * contracts, invoice exports to an accounting system, and the municipal tax lookup tables. Every
 * public method follows the same frame: it validates the session outside the try, calls
 * WorkingUnit.Init with that session, does its work, and calls WorkingUnit.FinalizeWork in finally
 * so the unit is closed on success and on error alike. Methods that write open a transaction after
 * Init and commit only after the data change and its TransacaoRealizadaService audit entry have
 * both succeeded. Most of them roll back in catch before rethrowing, so a failed audit write also
 * undoes the data change. Read-only methods open no transaction and just return what a repository,
 * manager or DAO yields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using BusinessObjects.dao;
using BusinessObjects.manager;
using System.ServiceModel;
using Domain.factory;
using Domain.view;
using BusinessObjects.repository;
using BusinessObjects.service;
using BusinessObjects.dataContext;
using BusinessObjects.exportador;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Holds no fields, so all state between calls lives in the WorkingUnit opened per call. Each
    /// helper is created with new at the point of use and used once.
    /// </summary>
    public class ServicosService : IServicosService
    {
        /// <summary>
        /// Returns the invoice summaries built by NotaFiscalDeServicosManager.ListaResumo. Its only
        /// argument is the session, so any scoping of the result comes from the unit opened by
        /// Init.
        /// </summary>
        public List<ResumoDeNotasFiscaisDeServicosDTO> ListaResumoDeNotasFiscaisDeServicos(string sessionId)
        {
            // Validation runs before the try, so an invalid session throws without Init having run
            // and without FinalizeWork being called.
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new NotaFiscalDeServicosManager().ListaResumo();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Runs after the return value has been computed and also after any exception,
                // closing the unit Init opened for this call.
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// A read, yet it opens a transaction because it also writes an audit entry recording how
        /// many invoices the listing returned for the given company, year and month.
        /// </summary>
        public List<NotaFiscalDeServicosProxy> ListaNotasDaEmpresaNoMes(string sessionId, int idEmpresa, int ano, int mes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var notas = new NotaFiscalDeServicosRepository().ListaNotas(idEmpresa, ano, mes);
                // The audit row uses id 0 and a count text. For example, 12 invoices give "12
                // registros.", and an empty month gives "0 registros.".
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SERVIÇOS", "LISTAGEM", 0, string.Format("{0} registros.", notas.Count));
                // The list is returned only after the commit, so a caller never gets data whose
                // listing audit failed to save.
                WorkingUnit.CommitTransaction();
                return notas;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Loads full invoice entities for the given ids through the manager, which takes a List
        /// rather than an array.
        /// </summary>
        public List<NotaFiscalDeServicos> ListaNotasIdentificadas(string sessionId, int[] idsNotas)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // A null idsNotas makes ToList throw ArgumentNullException inside the try, so
                // FinalizeWork still runs.
                return new NotaFiscalDeServicosManager().Lista(idsNotas.ToList());
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the invoices linked to the given bills (faturas) and passes the id array
        /// straight to the manager.
        /// </summary>
        public List<NotaFiscalDeServicos> ListaNotasVinculadasAFaturas(string sessionId, int[] idsFaturas)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new NotaFiscalDeServicosManager().ListaNotasVinculadasAFaturas(idsFaturas);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Loads one invoice by id with no transaction and no audit entry.
        /// </summary>
        public NotaFiscalDeServicos ConsultaNota(string sessionId, int idNota)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new NotaFiscalDeServicosManager().Consulta(idNota);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Saves an RPS as a service invoice, links its billable items and audits the issue, all in
        /// one transaction.
        /// </summary>
        public NotaFiscalDeServicos SalvaRPS(string sessionId, NotaFiscalDeServicos nota)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // An IdAnoAgricola of 0 means none was chosen. The agricultural year is then
                // found, or created, from the issue date, so the creation also belongs to this
                // transaction.
                if (nota.IdAnoAgricola == 0)
                {
                    nota.IdAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(nota.DataDeEmissao).Id;
                }
                // The saved invoice replaces the one passed in, so the linking and the audit below
                // use the instance the manager returns, including its Id.
                nota = new NotaFiscalDeServicosManager().SalvaRPS(nota);
                // Linking happens after the save so the billable items can refer to the stored
                // invoice.
                new FaturavelRepository().VinculaFaturaveis(nota);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SERVIÇOS", "EMISSÃO", nota.Id);
                WorkingUnit.CommitTransaction();
                return nota;
            }
            catch (Exception)
            {
                // Rolls back the agricultural year creation, the invoice save and the linking
                // together when any step fails.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Runs the same checks CancelaNota makes before cancelling, but with no transaction, so a
        /// client can warn the user before asking to cancel. It returns normally when the invoice
        /// may be cancelled and throws with a user-facing message otherwise.
        /// </summary>
        public void VerificaCondicoesParaCancelamentoDeNota(string sessionId, NotaFiscalDeServicos nota)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                var fatura = new FaturaRepository().ConsultaFatura(nota);
                // An invoice that is on no bill has nothing to block its cancellation.
                if (fatura == null)
                {
                    return;
                }
                // Any instalment (duplicata) with ValorRecebido above 0 counts as received. One
                // partly paid instalment among several is enough to block cancellation.
                var duplicatasRecebidas = fatura.Duplicatas.Where(duplicata => duplicata.ValorRecebido > 0);
                if (duplicatasRecebidas.Any())
                {
                    throw new Exception(string.Format("Nota Fiscal já recebida ou parcialmente recebida. É necessário substituí-la na fatura {0} antes do cancelamento!", fatura.Id));
                }
                // The bill counts as multiple when it has more than one item. A bill holding only
                // this invoice passes this check.
                if (fatura.Itens.Count > 1)
                {
                    throw new Exception("Nota Fiscal contida em uma fatura múltipla. É necessário removê-la da fatura antes do cancelamento!");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }
        
        /// <summary>
        /// Cancels an invoice in one transaction: it checks and deletes its bill, cancels the
        /// stored invoice, unlinks its billable items and writes an audit entry.
        /// </summary>
        public NotaFiscalDeServicos CancelaNota(string sessionId, NotaFiscalDeServicos nota)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Only the Id of the incoming invoice matters from here on, together with whatever
                // FaturaRepository.ConsultaFatura reads from it.
                var fatura = new FaturaRepository().ConsultaFatura(nota);
                if (fatura != null)
                {
                    var duplicatasRecebidas = fatura.Duplicatas.Where(duplicata => duplicata.ValorRecebido > 0);
                    if (duplicatasRecebidas.Any())
                    {
                        // These two checks match VerificaCondicoesParaCancelamentoDeNota. A change
                        // to one set of rules needs the same change in the other.
                        throw new Exception(string.Format("Nota Fiscal já recebida ou parcialmente recebida. É necessário substituí-la na fatura {0} antes do cancelamento!", fatura.Id));
                    }
                    if (fatura.Itens.Count > 1)
                    {
                        throw new Exception("Nota Fiscal contida em uma fatura múltipla. É necessário removê-la da fatura antes do cancelamento!");
                    }
                    // The bill is deleted only after both checks pass. It holds just this invoice
                    // at this point, and the delete is undone by the rollback if a later step
                    // fails.
                    new FaturaRepository().ExcluiFatura(fatura.Id);
                }
                // Reloads the invoice by Id so that the cancellation works on the stored state
                // rather than on the object the client sent.
                nota = new NotaFiscalDeServicosManager().Consulta(nota.Id);
                nota = new NotaFiscalDeServicosManager().CancelaNota(nota);
                // Unlinks billable items after the cancellation, using the cancelled invoice
                // returned by the manager.
                new FaturavelRepository().DesvinculaFaturaveis(nota);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SERVIÇOS", "CANCELAMENTO", nota.Id);
                WorkingUnit.CommitTransaction();
                return nota;
            }
            catch (Exception)
            {
                // Rolling back here also restores the bill deleted above, so a failed cancellation
                // leaves both the bill and the invoice as they were.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Records e-mail sends of invoices and, for requests that ask for it, stores the
        /// recipients as the client's e-mail. It is all one transaction.
        /// </summary>
        public void RegistraEnvioDeNFesPorEmail(string sessionId, List<SolicitacaoDeEnvioDeNFePorEmailDTO> solicitacoes, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Writes one audit entry per request, keyed by invoice id, with the recipients
                // text as the detail.
                foreach (var solicitacao in solicitacoes)
                {
                    new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SERVIÇOS", "ENVIO POR E-MAIL", solicitacao.IdNota, solicitacao.Destinatarios);
                }
                // Only requests with AtualizarCadastroDoCliente set produce an update, and
                // Destinatarios becomes the client's Email unchanged. For example, 3 requests with
                // one flagged give a list of one entry.
                var novosEmails = solicitacoes.Where(s => s.AtualizarCadastroDoCliente).Select(s => new AtualizacaoDeEmailDTO { Id = s.IdCliente, Email = s.Destinatarios }).ToList();
                // Called even when no request is flagged, in which case it receives an empty list.
                new ClienteFornecedorRepository().AtualizaEmails(novosEmails);
                // A second pass writes the client audit entries after the e-mail update, so they
                // are only written once AtualizaEmails has returned without error.
                foreach (var solicitacao in solicitacoes)
                {
                    if (solicitacao.AtualizarCadastroDoCliente)
                    {
                        new TransacaoRealizadaService().Salva(sessionId, "CLIENTES E FORNECEDORES", "ALTERAÇÃO", solicitacao.IdCliente, "Atualizou email");
                    }
                }
                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Sets, or with null clears, the reference date of several invoices in one call and writes
        /// a single audit entry that carries all their ids.
        /// </summary>
        public void AlteraDataDeReferenciaDeNotaFiscalDeServicos(string sessionId, IEnumerable<int> idsNotas, DateTime? dataDeReferencia)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new NotaFiscalDeServicosRepository().AlteraDataDeReferencia(idsNotas, dataDeReferencia);
                // idsNotas is enumerated twice, once by the repository and once here. A lazily
                // built sequence would be evaluated again.
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SERVIÇOS", "ALTERAÇÃO DE DATA REFERÊNCIA", idsNotas.ToArray());
                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the number of the company's last RPS batch as the manager computes it, with no
        /// transaction.
        /// </summary>
        public int ConsultaNumeroDoUltimoLote(String sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new LoteDeRPSManager().ConsultaNumeroDoUltimoLote(idEmpresa);
            }
            catch (Exception)
            {
                throw;
            }
            finally 
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Records the sending of an RPS batch and returns the same instance passed in, with
        /// whatever changes RegistraEnvio made to it.
        /// </summary>
        public LoteDeRPS RegistraEnvioDeLoteDeRPS(string sessionId, LoteDeRPS lote)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new LoteDeRPSManager().RegistraEnvio(lote);
                // The audit entry is keyed by the batch number, not by its database Id.
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SERVIÇOS", "ENVIO POR E-MAIL", lote.NumeroDoLote);
                WorkingUnit.CommitTransaction();
                return lote;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lists RPS batches between the two dates through the DAO. How the bounds are applied is
        /// left to LoteDeRPSDAO.Lista.
        /// </summary>
        public List<LoteDeRPS> ListaLotesDeRPSDoPeriodo(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new LoteDeRPSDAO().Lista(dataInicial, dataFinal);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Loads one RPS batch by id through the manager.
        /// </summary>
        public LoteDeRPS ConsultaLoteDeRPS(string sessionId, int idLote)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new LoteDeRPSManager().Consulta(idLote);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Updates an RPS batch. When the reloaded batch has Situacao 4, it also generates
        /// accounting entries and bills for its invoices in the same transaction.
        /// </summary>
        public LoteDeRPS AtualizaLoteDeRPS(string sessionId, LoteDeRPS lote)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new LoteDeRPSManager().Atualiza(lote);
                // Reloads after Atualiza so the Situacao check and the invoice loop below see the
                // stored batch and its invoices rather than the client copy.
                lote = new LoteDeRPSManager().Consulta(lote.Id);
                // Taxes of the batch's company are indexed by Id for the factory lookups. The
                // Select is an identity projection, and a repeated Id would make ToDictionary
                // throw and roll everything back.
                var impostos = new ImpostoDAO().Lista(lote.IdEmpresa).Select(imposto => imposto).ToDictionary(i => i.Id);
                // All accounting accounts are indexed by Id once, rather than looked up per
                // invoice.
                var contasContabeis = new ContaContabilRepository().ListaContas().ToDictionary(c => c.Id);
                // A system parameter decides whether tax entries are posted. It is read once for
                // the whole batch.
                bool contabilizarImpostos = new ParametroDeSistemaRepository().ValorDeParametroAsBool("CONTABILIZAR_IMPOSTOS_NFSE");
                var lancamentos = new List<LancamentoContabilBO>();
                var faturas = new List<FaturaBO>();
                // For any other Situacao value both lists stay empty, so only the update and the
                // audit entry take effect.
                if (lote.Situacao == 4)
                {
                    foreach (var nota in lote.Notas)
                    {
                        // The client is loaded once per invoice because the revenue entry is built
                        // from it.
                        var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(nota.IdCliente);
                        // Every invoice in the batch gets one revenue entry.
                        var lancamentoDeReceita = new LancamentoContabilFactory().CriaLancamentoDeReceita(nota, cliente, impostos, contasContabeis);
                        lancamentos.Add(lancamentoDeReceita);
                        // A tax entry is added only when the invoice has taxes due above 0 and the
                        // parameter is on. Two such invoices with the parameter off yield two
                        // revenue entries and no tax entries.
                        if (nota.ValorImpostosDevidos > 0)
                        {
                            if (contabilizarImpostos)
                            {
                                var lancamentoImpostosRetidos = new LancamentoContabilFactory().CriaLancamentoDeImpostos(nota, impostos, contasContabeis);
                                lancamentos.Add(lancamentoImpostosRetidos);
                            }
                        }
                        // A bill is created only for invoices that have a due date. Invoices
                        // without one are posted to accounting but not billed.
                        if (nota.DataDeVencimento != null)
                        {
                            var fatura = new FaturaFactory().Cria(nota);
                            faturas.Add(fatura);
                        }
                    }
                }
                // The lists are saved in bulk after the loop, entries first and then bills. Both
                // are called even when the lists are empty.
                new LancamentoContabilRepository().Salva(lancamentos);
                new FaturaRepository().SalvaNovasFaturas(faturas);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SERVIÇOS", "ATUALIZAÇÃO", lote.NumeroDoLote);
                WorkingUnit.CommitTransaction();
                // Returns the batch as reloaded after Atualiza.
                return lote;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// A null idCliente lists the services to bill for all clients, and a value limits the list
        /// to that client.
        /// </summary>
        public List<ViewServicoAFaturar> ListaServicosAFaturar(string sessionId, int? idCliente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The cast runs only on the non-null branch, so it cannot throw
                // InvalidOperationException.
                return (idCliente == null) ? new ViewServicoAFaturarDAO().Lista() : new ViewServicoAFaturarDAO().Lista((int)idCliente);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns every service record from ServicoDAO with no filter.
        /// </summary>
        public List<Servico> ListaServicos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ServicoDAO().Lista();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Loads one service by id.
        /// </summary>
        public Servico ConsultaServico(string sessionId, int idServico)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ServicoDAO().Consulta(idServico);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Inserts or updates a service and returns it reloaded from storage, with an audit entry
        /// labelled by the operation.
        /// </summary>
        public Servico SalvaServico(string sessionId, Servico servico)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The label is chosen before the save because it depends on the Id as received. An
                // Id of 0 is a new record, so it is logged as INCLUSÃO.
                var operacao = (servico.Id == 0) ? "INCLUSÃO" : "ALTERAÇÃO";
                servico = new ServicoDAO().Salva(servico);
                // Reloads by the Id returned from Salva, so the caller gets the stored state, and
                // the audit entry uses that Id.
                servico = new ServicoDAO().Consulta(servico.Id);
                new TransacaoRealizadaService().Salva(sessionId, "SERVIÇOS", operacao, servico.Id);
                WorkingUnit.CommitTransaction();
                return servico;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes a service through the generic DAO and writes an audit entry with its Id.
        /// </summary>
        public void ExcluiServico(string sessionId, Servico servico)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                DAO<Servico>.Delete(servico);
                new TransacaoRealizadaService().Salva(sessionId, "SERVIÇOS", "EXCLUSÃO", servico.Id);
                WorkingUnit.CommitTransaction();
            }
            catch (Exception erro)
            {
                WorkingUnit.RollbackTransaction();
                // A delete rejected by the foreign key from invoice items is turned into a
                // user-facing message that suggests making the service inactive. The match ignores
                // case because the message is upper-cased first.
                if (erro.Message.ToUpper().Contains("ITEMDENOTAFISCALDESERVICOS_FK02"))
                {
                    throw new Exception("Serviço já foi utilizado em notas fiscais. Não é possível excluí-lo, mas você pode deixá-lo inativo!");
                }
                // Any other failure is rethrown unchanged, after the rollback above.
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns all descriptions available for debit notes.
        /// </summary>
        public List<DescricaoParaNotaDeDebito> ListaDescricoesParaNotasDeDebito(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new DescricaoParaNotaDeDebitoDAO().Lista();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Loads one debit-note description by id.
        /// </summary>
        public DescricaoParaNotaDeDebito ConsultaDescricaoParaNotaDeDebito(string sessionId, int idDescricao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new DescricaoParaNotaDeDebitoDAO().Consulta(idDescricao);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Inserts or updates a debit-note description and returns whatever
        /// DescricaoParaNotaDeDebitoDAO.Salva returns, without reloading it.
        /// </summary>
        public DescricaoParaNotaDeDebito SalvaDescricaoParaNotaDeDebito(string sessionId, DescricaoParaNotaDeDebito descricao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Decided from the Id before saving. An Id of 0 is logged as INCLUSÃO.
                var operacao = (descricao.Id == 0) ? "INCLUSÃO" : "ALTERAÇÃO";
                var result = new DescricaoParaNotaDeDebitoDAO().Salva(descricao);
                // The audit entry takes its Id from the descricao argument, not from the returned
                // result.
                new TransacaoRealizadaService().Salva(sessionId, "DESCRICOES PARA NOTAS DE DÉBITO", operacao, descricao.Id);
                WorkingUnit.CommitTransaction();
                return result;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes one debit-note description through the generic DAO, then writes the audit entry.
        /// </summary>
        public void ExcluiDescricaoParaNotaDeDebito(string sessionId, DescricaoParaNotaDeDebito descricao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                DAO<DescricaoParaNotaDeDebito>.Delete(descricao);
                new TransacaoRealizadaService().Salva(sessionId, "DESCRICOES PARA NOTAS DE DÉBITO", "EXCLUSÃO", descricao.Id);
                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns contract entities filtered by the two flags. How the repository treats both
        /// flags being false is left to ListaContratos.
        /// </summary>
        public List<ContratoDeServicos> ListaContratos(string sessionId, bool incluirContratosAtivos, bool incluirContratosInativos)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContratoDeServicosRepository().ListaContratos(incluirContratosAtivos, incluirContratosInativos);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Same filters as ListaContratos, but the repository returns DTOs instead of entities.
        /// </summary>
        public List<ContratoDeServicosDTO> ListaContratosDeServicos(string sessionId, bool incluirContratosAtivos, bool incluirContratosInativos)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContratoDeServicosRepository().ListaContratosDTO(incluirContratosAtivos, incluirContratosInativos);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the active contracts as proxy objects.
        /// </summary>
        public List<ContratoDeServicosProxy> ListaContratosAtivos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContratoDeServicosRepository().ListaContratosAtivosProxy();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns billing totals per contract for the period, computed by the repository.
        /// </summary>
        public List<FaturamentoPorContratoDTO> ListaFaturamentoPorContrato(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContratoDeServicosRepository().ListaFaturamentoPorContrato(dataInicial, dataFinal);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Loads one service contract by id.
        /// </summary>
        public ContratoDeServicos ConsultaContrato(string sessionId, int idContrato)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContratoDeServicosRepository().Consulta(idContrato);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Saves a contract and, before that, deletes the billable items of the items the client
        /// removed. Both happen in one transaction.
        /// </summary>
        public ContratoDeServicos SalvaContrato(string sessionId, ContratoDeServicos contrato)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Decided before the save from the incoming Id, where 0 means a new contract.
                var operacao = (contrato.Id == 0) ? "INCLUSÃO" : "ALTERAÇÃO";
                // Runs only when the client listed removed items, so ExcluiFaturaveis never gets
                // an empty list from here. It must come before Salva so those billable items are
                // gone when the contract is stored.
                if (contrato.ItensExcluidos.Any())
                {
                    new FaturavelRepository().ExcluiFaturaveis(contrato.ItensExcluidos);
                }
                new ContratoDeServicosRepository().Salva(contrato);
                new TransacaoRealizadaService().Salva(sessionId, "CONTRATOS DE SERVIÇOS", operacao, contrato.Id);
                WorkingUnit.CommitTransaction();
                // Returns the argument object itself, not a reloaded copy, so it carries whatever
                // Salva set on it.
                return contrato;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes a contract through its repository and writes an audit entry with the contract's
        /// Id.
        /// </summary>
        public void ExcluiContrato(string sessionId, ContratoDeServicos contrato)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new ContratoDeServicosRepository().Exclui(contrato);
                new TransacaoRealizadaService().Salva(sessionId, "CONTRATOS DE SERVIÇOS", "EXCLUSÃO", contrato.Id);
                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the client's contract items that have variable pay, for use when billing that
        /// client.
        /// </summary>
        public List<ContratoDeServicos.Item> ListaItensDeContratosComRemuneracaoVariavel(string sessionId, int idCliente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContratoDeServicosRepository().ListaItensComRemuneracaoVariavel(idCliente);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the names of the price adjustment indexes used by contracts, as plain strings.
        /// </summary>
        public List<string> ListaIndicesDeReajustesDeContratos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContratoDeServicosRepository().ListaIndicesDeReajustesDeContratos();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the project status names kept with contracts, as plain strings.
        /// </summary>
        public List<string> ListaSituacoesDeProjetos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContratoDeServicosRepository().ListaSituacoesDeProjetos();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Builds an export of service invoices for the chosen accounting system and saves it, in
        /// one transaction.
        /// </summary>
        public ExportacaoDeNotasFiscaisDeServicos ExportaNotasFiscaisDeServicos(string sessionId, ExportacaoDeNotasFiscaisDeServicos exportacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The system name is trimmed and upper-cased before the comparison, so "
                // cordilheira " is accepted. A null name makes Trim throw, which is caught and
                // rolled back.
                var sistema = exportacao.SistemaDeContabilidade.Trim().ToUpper();
                if (sistema != "CORDILHEIRA")
                {
                    // Any other system is refused before anything is generated, and the refusal
                    // message names the system in its normalised form.
                    throw new Exception(string.Format("Atualmente não há suporte a exportação de notas fiscais de serviços para o sistema {0}. O suporte existente cobre apenas os lançamentos contábeis!", sistema));
                }
                // The exporter fills in the export object, and its result replaces the argument
                // before it is saved.
                exportacao = new ExportadorDeNotasFiscaisDeServicosCordilheira().Exporta(exportacao);
                // Saves the generated export and returns the stored instance. Unlike
                // SalvaExportacaoDeNotasFiscaisDeServicos, this path writes no audit entry.
                exportacao = DAO<ExportacaoDeNotasFiscaisDeServicos>.Save(exportacao);
                WorkingUnit.CommitTransaction();
                return exportacao;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the exports of one company through its DAO.
        /// </summary>
        public IEnumerable<ExportacaoDeNotasFiscaisDeServicos> ListaExportacoesDeNotasFiscaisDeServicos(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ExportacaoDeNotasFiscaisDeServicosDAO().Lista(idEmpresa);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Saves an export as received, reloads it by Id so the caller gets the stored state, and
        /// audits it under that Id.
        /// </summary>
        public ExportacaoDeNotasFiscaisDeServicos SalvaExportacaoDeNotasFiscaisDeServicos(string sessionId, ExportacaoDeNotasFiscaisDeServicos exportacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                exportacao = DAO<ExportacaoDeNotasFiscaisDeServicos>.Save(exportacao);
                exportacao = new ExportacaoDeNotasFiscaisDeServicosDAO().Consulta(exportacao.Id);
                new TransacaoRealizadaService().Salva(sessionId, "EXPORTAÇÃO DE NFS DE SERVIÇOS", "EXPORTAÇÃO", exportacao.Id);
                WorkingUnit.CommitTransaction();
                return exportacao;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes several exports in one generic DAO call and then writes one audit entry with the
        /// whole list as its reference.
        /// </summary>
        public void ExcluiExportacaoDeNotasFiscaisDeServicos(string sessionId, List<ExportacaoDeNotasFiscaisDeServicos> exportacoes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                DAO<ExportacaoDeNotasFiscaisDeServicos>.Delete(exportacoes);
                // If writing the audit entry fails, the deletes are undone as well, because both
                // are in the same transaction.
                new TransacaoRealizadaService().Salva(sessionId, "EXPORTAÇÃO DE NFS DE SERVIÇOS", "EXCLUSÃO", exportacoes);
                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the municipal tax regime records.
        /// </summary>
        public List<RegimeTributacaoMunicipal> ListaRegimesDeTributacaoMunicipal(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new RegimeTributacaoMunicipalDAO().Lista();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Loads one municipal tax regime by id.
        /// </summary>
        public RegimeTributacaoMunicipal ConsultaRegimeTributacaoMunicipal(string sessionId, int idRegimeTributacaoMunicipal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new RegimeTributacaoMunicipalDAO().Consulta(idRegimeTributacaoMunicipal);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the municipal tax nature records.
        /// </summary>
        public List<NaturezaTributacaoMunicipal> ListaNaturezasTributacaoMunicipal(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new NaturezaTributacaoMunicipalDAO().Lista();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Loads one municipal tax nature by id.
        /// </summary>
        public NaturezaTributacaoMunicipal ConsultaNaturezaTributacaoMunicipal(string sessionId, int idNaturezaTributacaoMunicipal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new NaturezaTributacaoMunicipalDAO().Consulta(idNaturezaTributacaoMunicipal);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the ISS service records.
        /// </summary>
        public List<ServicoISS> ListaServicosISS(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ServicoISSDAO().Lista();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }
    }
}
