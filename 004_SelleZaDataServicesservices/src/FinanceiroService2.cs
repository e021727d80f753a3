    /*
     * Serves the finance operations of the service contract: receivables, their receipts and
     * write-offs, collection return files, financial reports and advance accounts. Every method
     * calls SessionController.ValidateSession first, then WorkingUnit.Init with the session id,
     * and hands the work to a manager, repository, DAO or builder created for that call.
     * WorkingUnit.FinalizeWork runs in finally. Methods that change data open a transaction after
     * Init, commit at the end and roll back in their catch before rethrowing. Most of them also
     * record an audit entry through TransacaoRealizadaService before the commit. Receivable saves
     * also keep foreign-currency documents and exchange-variation accounting entries in step with
     * each account.
     */
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.ServiceModel.Web;
    using System.ServiceModel;
    using Domain.dto;
    using Domain.entity;
    using BusinessObjects.builder;
    using BusinessObjects.service;
    using BusinessObjects.manager;
    using BusinessObjects.dataContext;
    using Domain.proxy;
    using BusinessObjects.dao;
    using Domain.bo;
    using BusinessObjects.repository;
    using Domain.factory;
    
    namespace SelleZaDataServices.services
    {
        /// <summary>
        /// The class has no fields, so no state is shared between calls inside it. The only common
        /// steps are the session check and the WorkingUnit.Init and FinalizeWork pair, both driven
        /// by the session id each method receives.
        /// </summary>
        public class FinanceiroService2 : IFinanceiroService2
        {
            /// <summary>
            /// Builds the receivables summary of one company with ResumoDeContasAReceberBuilder.
            /// ValidateSession sits outside the try, so if it throws, Init has not run and
            /// FinalizeWork is not reached either. The catch only rethrows, leaving cleanup to
            /// finally, and no transaction is opened here.
            /// </summary>
            public ResumoDeContasAReceberDTO ListaResumoDeContasAReceber(string sessionId, int idEmpresa)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new ResumoDeContasAReceberBuilder().MontaResumo(idEmpresa);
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
            /// Returns the filtered receivables from ContasAReceberManager. The shape is the same
            /// as the summary: validate, Init, delegate, then FinalizeWork in finally whether the
            /// call returns or throws.
            /// </summary>
            public List<ContaAReceber> ListaContasAReceber(string sessionId, FiltroContasAReceberDTO filtro)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new ContasAReceberManager().Lista(filtro);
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
            /// Takes the same filter as ListaContasAReceber, but ContaAReceberRepository answers it
            /// with ContaAReceberProxy objects instead of ContaAReceber entities.
            /// </summary>
            public List<ContaAReceberProxy> ListaContasAReceberProxy(string sessionId, FiltroContasAReceberDTO filtro)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new ContaAReceberRepository().ListaContasAReceberProxy(filtro);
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
            /// Looks up the receivables tied to one origin, given by the origem text and idOrigem,
            /// and returns them packed in a single DTO from ContaAReceberRepository.
            /// </summary>
            public ContasAReceberDeOrigemIdentificadaDTO ConsultaContasAReceberDeOrigemIdentificada(string sessionId, string origem, int idOrigem)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new ContaAReceberRepository().ConsultaContasAReceberDeOrigemIdentificada(origem, idOrigem);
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
            /// Loads specific receivables by id. ToList materialises the sequence before the
            /// manager sees it. A null idsContasAReceber throws ArgumentNullException there, inside
            /// the try, so FinalizeWork still runs. An empty sequence is passed on as an empty
            /// list.
            /// </summary>
            public List<ContaAReceber> ListaContasAReceberIdentificadas(string sessionId, IEnumerable<int> idsContasAReceber)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new ContasAReceberManager().Lista(idsContasAReceber.ToList());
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
            /// Reads the open receivables of one company straight from ContaAReceberDAO, with no
            /// manager in between.
            /// </summary>
            public List<ContaAReceber> ListaContasAReceberEmAberto(string sessionId, int idEmpresa)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new ContaAReceberDAO().ListaContasEmAberto(idEmpresa);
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
            /// Reads the receivables generated from the given invoices through the DAO. The id list
            /// is passed on as received, without copying or filtering.
            /// </summary>
            public List<ContaAReceber> ListaContasAReceberDeFaturas(string sessionId, List<int> idsFaturas)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new ContaAReceberDAO().ListaContasDasFaturas(idsFaturas);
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
            /// Saves one receivable, new or existing, inside one transaction. Its foreign-currency
            /// document, its accounting entry, its exchange-variation entry and an audit record are
            /// saved or removed together with the account.
            /// </summary>
            public ContaAReceber SalvaContaAReceber(string sessionId, ContaAReceber contaAReceber)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);                    
                    WorkingUnit.StartTransaction();
                    
                    // The action label is taken before saving, while Id still shows whether the
                    // account is new. The later steps read contaAReceber.Id as the saved id. For
                    // example, Id 0 gives "INCLUSÃO" and Id 57 gives "ALTERAÇÃO".
                    var acao = contaAReceber.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                    // For an existing account whose request carries no foreign-currency document,
                    // or one with Id 0, the stored document keyed by this account is deleted
                    // first. This way the old document does not remain after it was dropped, or
                    // next to a replacement that is saved below as a new one.
                    if (contaAReceber.Id > 0)
                    {
                        if (contaAReceber.DocumentoEmMoedaEstrangeira == null || contaAReceber.DocumentoEmMoedaEstrangeira.Id == 0)
                        {
                            new DocumentoEmMoedaEstrangeiraRepository().ExcluiDocumento("Conta a Receber", contaAReceber.Id);
                        }
                    }

                    // For an existing account, its previous exchange-variation entries are
                    // removed. The block further down creates a new one only when a variation
                    // amount is present, so a variation that went back to zero leaves no entry
                    // behind.
                    if (contaAReceber.Id > 0)
                    {
                        new LancamentoContabilRepository().Exclui("Variação cambial de conta a receber", contaAReceber.Id);
                    }

                    // The document reference is kept in a local before the save, and its
                    // IdDocumento is set after it. This links a new account's document to the Id
                    // the save produced. For example, a new account saved as Id 57 gives
                    // IdDocumento 57.
                    var documentoMoedaEstrangeira = contaAReceber.DocumentoEmMoedaEstrangeira;
                    new ContasAReceberManager().Salva(contaAReceber);

                    if (documentoMoedaEstrangeira != null)
                    {
                        documentoMoedaEstrangeira.IdDocumento = contaAReceber.Id;
                        new DocumentoEmMoedaEstrangeiraRepository().SalvaDocumento(documentoMoedaEstrangeira);
                    }

                    // LancamentoContabil is dereferenced without a null check, so callers must
                    // send one, even when it has no Partidas. Its IdOrigem is pointed at the saved
                    // account Id before the entry is saved or deleted.
                    contaAReceber.LancamentoContabil.IdOrigem = contaAReceber.Id;

                    // An entry with Partidas is saved. An empty entry that already exists (Id > 0)
                    // is deleted, so clearing every line of the entry removes it. An empty new
                    // entry is simply skipped.
                    if (contaAReceber.LancamentoContabil.Partidas.Any())
                    {
                        new LancamentoContabilRepository().Salva(contaAReceber.LancamentoContabil);
                    }
                    else if (contaAReceber.LancamentoContabil.Id > 0)
                    {
                        new LancamentoContabilRepository().Exclui(contaAReceber.LancamentoContabil);
                    }

                    // Any nonzero ValorDaVariacaoCambialAReceber, positive or negative, produces a
                    // new variation entry. The factory builds it from the account and the
                    // parametrised ledger accounts. A zero amount skips both the ledger-account
                    // query and the entry.
                    if (contaAReceber.ValorDaVariacaoCambialAReceber != 0)
                    {
                        var contasParametrizadas = new ContaContabilRepository().ListaContasParametrizadas();
                        var lancamentoDeVariacao = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(contaAReceber, contasParametrizadas);
                        new LancamentoContabilRepository().Salva(lancamentoDeVariacao);
                    }

                    // The audit record is written inside the transaction, before the commit, so it
                    // is undone together with the account changes if anything above throws.
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", acao, contaAReceber.Id);
                    
                    WorkingUnit.CommitTransaction();
                   
                    return contaAReceber;
                }
                catch (Exception)
                {
                    // Rollback runs before the rethrow, so none of the deletes or saves above
                    // persist after a failure. FinalizeWork still runs afterwards in finally.
                    WorkingUnit.RollbackTransaction();
                    throw;
                }
                finally
                {
                    WorkingUnit.FinalizeWork();
                }
            }
    
            /// <summary>
            /// Saves a receivable split into installments, or a split of an existing one when
            /// isDesdobramento is true. ContasAReceberManager returns the resulting accounts, and
            /// the later steps work on that list rather than on the input account.
            /// </summary>
            public List<ContaAReceber> SalvaContaAReceberParcelada(string sessionId, ContaAReceber contaAReceber, List<ParcelaDTO> parcelas, bool isDesdobramento)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    var contas = new ContasAReceberManager().Salva(contaAReceber, parcelas, isDesdobramento);
                    
                    // Foreign-currency documents are collected from the returned accounts, not
                    // from the input, and saved as new documents in one call. Accounts without a
                    // document are skipped, and when none has one the repository is not called at
                    // all.
                    var documentosEmMoedaEstrangeira = contas.Where(c => c.DocumentoEmMoedaEstrangeira != null).Select(c => c.DocumentoEmMoedaEstrangeira).ToList();
                    
                    if (documentosEmMoedaEstrangeira.Any())
                    {
                        new DocumentoEmMoedaEstrangeiraRepository().SalvaNovosDocumentos(documentosEmMoedaEstrangeira);
                    }

                    // Variation entries depend on the input account: its ValorDaVariacaoCambial
                    // must be nonzero and its accounting entry must have Partidas. When both hold,
                    // one entry is built per returned account and all are saved in a single batch.
                    // For example, three installments give three entries.
                    if (contaAReceber.ValorDaVariacaoCambial != 0 && contaAReceber.LancamentoContabil.Partidas.Any())
                    {
                        var lancamentosContabeis = new List<LancamentoContabilBO>();
                        var contasParametrizadas = new ContaContabilRepository().ListaContasParametrizadas();

                        foreach (var conta in contas)
                        {
                            var lancamentoDeVariacao = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(conta, contasParametrizadas);
                            lancamentosContabeis.Add(lancamentoDeVariacao);
                        }

                        new LancamentoContabilRepository().Salva(lancamentosContabeis);
                    }
    
                    // The audit action tells a split apart from a new inclusion. Every returned
                    // account id is passed in one call to TransacaoRealizadaService.
                    var acao = isDesdobramento ? "DESDOBRAMENTO" : "INCLUSÃO";
                    var idsContaAReceber = contas.Select(c => c.Id).ToArray();
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", acao, idsContaAReceber);
    
                    WorkingUnit.CommitTransaction();
    
                    return contas;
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
            /// Saves a recurring receivable. The manager expands the input into several accounts
            /// from frequencia, recorrencia and parcelaInicial. The rest of the method copies the
            /// input's document and accounting entry onto each of those accounts.
            /// </summary>
            public List<ContaAReceber> SalvaContaAReceberRecorrente(string sessionId, ContaAReceber contaAReceber, string frequencia, int recorrencia, int parcelaInicial)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    var contas = new ContasAReceberManager().Salva(contaAReceber, frequencia, recorrencia, parcelaInicial);

                    // The input's foreign-currency document is cloned once per account. Each copy
                    // gets Id 0 and TimeStamp null, so it is saved as new instead of reusing the
                    // source's identity, and IdDocumento points it at its own account.
                    if (contaAReceber.DocumentoEmMoedaEstrangeira != null)
                    {
                        var documentos = new List<DocumentoEmMoedaEstrangeira>();

                        foreach (var conta in contas)
                        {
                            var documento = contaAReceber.DocumentoEmMoedaEstrangeira.Clone();
                            documento.Id = 0;
                            documento.TimeStamp = null;
                            documento.IdDocumento = conta.Id;
                            documentos.Add(documento);
                            // The returned account also receives the document's total, so the
                            // caller sees the foreign-currency value on each account without
                            // reloading it.
                            conta.ValorTotalEmMoedaEstrangeira = documento.ValorTotal;
                        }

                        new DocumentoEmMoedaEstrangeiraRepository().SalvaNovosDocumentos(documentos);
                    }

                    // Every accounting entry produced below, regular or variation, is collected
                    // into this list and saved in one call at the end.
                    var lancamentosContabeis = new List<LancamentoContabilBO>();

                    // The input's entry serves as a template: the factory builds one entry per
                    // account from the template and that account. The result is also set on the
                    // account's LancamentoContabil, so the caller gets it back with the account.
                    if (contaAReceber.LancamentoContabil.Partidas.Any())
                    {
                        foreach (var conta in contas)
                        {
                            conta.LancamentoContabil = new LancamentoContabilFactory().Cria(contaAReceber.LancamentoContabil, conta);
                            lancamentosContabeis.Add(conta.LancamentoContabil);
                        }
                    }

                    // Variation entries are added only when the template has Partidas and
                    // ValorDaVariacaoCambial is nonzero. With three accounts this puts six entries
                    // in the list: three regular and three variation.
                    if (contaAReceber.LancamentoContabil.Partidas.Any() && contaAReceber.ValorDaVariacaoCambial != 0)
                    {
                        var contasParametrizadas = new ContaContabilRepository().ListaContasParametrizadas();

                        foreach (var conta in contas)
                        {
                            var lancamentoDeVariacao = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(conta, contasParametrizadas);
                            lancamentosContabeis.Add(lancamentoDeVariacao);
                        }
                    }

                    // When the template has no Partidas the list stays empty and the repository is
                    // not called.
                    if (lancamentosContabeis.Any())
                    {
                        new LancamentoContabilRepository().Salva(lancamentosContabeis);
                    }

                    // All generated accounts are audited as "INCLUSÃO", since this path has no
                    // split case like the installment save.
                    var idsContaAReceber = contas.Select(c => c.Id).ToArray();
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "INCLUSÃO", idsContaAReceber);
    
                    WorkingUnit.CommitTransaction();
    
                    return contas;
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
            /// Deletes a receivable inside one transaction. The foreign-currency document and
            /// exchange-variation entries keyed by its id go first, then the account through the
            /// manager, then the audit record is written. A failure at any step rolls all of them
            /// back.
            /// </summary>
            public void ExcluiContaAReceber(string sessionId, int idContaAReceber)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    new DocumentoEmMoedaEstrangeiraRepository().ExcluiDocumento("Conta a Receber", idContaAReceber);
                    new LancamentoContabilRepository().Exclui("Variação cambial de conta a receber", idContaAReceber);
                    new ContasAReceberManager().Exclui(idContaAReceber);

                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "EXCLUSÃO", idContaAReceber);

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
            /// Loads one receivable by id through ContasAReceberManager. No transaction is opened.
            /// </summary>
            public ContaAReceber ConsultaContaAReceber(string sessionId, int id)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    
                    return new ContasAReceberManager().Consulta(id);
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
            /// Returns the receivables settled by one financial movement, read from
            /// ContaAReceberDAO. The declared type is IEnumerable, but the value is whatever the
            /// DAO returns.
            /// </summary>
            public IEnumerable<ContaAReceber> ListaContasRecebidasDaMovimentacao(string sessionId, int idMovimentacao)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    
                    return new ContaAReceberDAO().ListaContasRecebidas(idMovimentacao);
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
            /// Records the receipt of one or more titles. It then rebuilds their exchange-variation
            /// entries and writes audit records for the titles and for the financial movements
            /// involved, all in one transaction.
            /// </summary>
            public RecebimentoDeTitulosBO SalvaRecebimentoDeTitulo(string sessionId, RecebimentoDeTitulosBO formulario)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
    
                    // The manager's result is what gets returned. The accounting and audit steps
                    // below read from formulario, not from retorno.
                    RecebimentoDeTitulosBO retorno = new ContasAReceberManager().SalvaRecebimento(formulario);
    
                    // The variation entries of every received title are deleted here. They are
                    // recreated below only for titles whose ValorDaVariacaoCambialAReceber is
                    // still nonzero, so a title settled with zero variation ends up with none.
                    var idsTitulos = formulario.TitulosRecebidos.Select(t => t.Id).ToArray();
                    new LancamentoContabilRepository().Exclui("Variação cambial de conta a receber", idsTitulos);

                    var titulosComVariacaoCambial = formulario.TitulosRecebidos.Where(t => t.ValorDaVariacaoCambialAReceber != 0).ToList();

                    if (titulosComVariacaoCambial.Any())
                    {
                        // The parametrised ledger accounts are fetched once and shared by every
                        // entry built in the loop. The entries are then saved in one batch.
                        var contasParametrizadas = new ContaContabilRepository().ListaContasParametrizadas();

                        var lancamentosContabeis = new List<LancamentoContabilBO>();

                        foreach (var titulo in titulosComVariacaoCambial)
                        {
                            var lancamentoDeVariacao = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(titulo, contasParametrizadas);
                            lancamentosContabeis.Add(lancamentoDeVariacao);
                        }

                        new LancamentoContabilRepository().Salva(lancamentosContabeis);
                    }

                    // Movement ids come from the receipts that carry one, without duplicates. For
                    // example, receipts with 10, 10, none and 12 give [10, 12]. An empty array is
                    // still passed to the audit call.
                    var idsMovimentacao = formulario.Recebimentos.Where(p => p.IdMovimentacaoFinanceira.HasValue).Select(p => p.IdMovimentacaoFinanceira.Value).Distinct().ToArray();
                    
                    // Two audit calls are made: one under "CONTAS A RECEBER" with the title ids,
                    // and one under "MOVIMENTAÇÃO FINANCEIRA" with the movement ids.
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "RECEBIMENTO", idsTitulos);
                    new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "INCLUSÃO", idsMovimentacao);

                    WorkingUnit.CommitTransaction();
                    
                    return retorno;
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
            /// Reverses a receipt. The manager returns the affected accounts, and the audit record
            /// is keyed by the receipt's IdContaAReceber with the action "CANCELAMENTO DE BAIXA".
            /// </summary>
            public List<ContaAReceber> CancelaRecebimentoDeTitulo(string sessionId, RecebimentoDeTitulo recebimento)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
    
                    List<ContaAReceber> retorno = new ContasAReceberManager().CancelaRecebimento(recebimento);
    
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "CANCELAMENTO DE BAIXA", recebimento.IdContaAReceber);

                    WorkingUnit.CommitTransaction();
                    return retorno;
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
            /// Asks the manager whether the receipt tied to a financial movement is consolidated.
            /// No transaction is opened for this check.
            /// </summary>
            public bool IsRecebimentoConsolidado(string sessionId, int idMovimentacaoFinanceira)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    
                    return new ContasAReceberManager().IsRecebimentoConsolidado(idMovimentacaoFinanceira);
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
            /// Settles receivables against an advance account. The manager also gets the id of the
            /// current session's user, looked up with SessionController.GetSession after validation
            /// has passed.
            /// </summary>
            public List<ContaAReceber> SalvaBaixaDeContasAReceberPorContaDeAdiantamento(string sessionId, BaixaDeContaAReceberPorContaDeAdiantamentoDTO baixa)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();

                    List<ContaAReceber> contas = new ContasAReceberManager().SalvaBaixaPorContaDeAdiantamento(baixa, SessionController.GetSession(sessionId).Usuario.Id);
                    
                    // The account ids come from the request's receipts, not from the returned
                    // list. They drive both the deletion of exchange-variation entries and the
                    // audit record. Unlike SalvaRecebimentoDeTitulo, this path recreates no
                    // variation entries.
                    var ids = baixa.Recebimentos.Select(recebimento => recebimento.IdContaAReceber).ToArray();

                    new LancamentoContabilRepository().Exclui("Variação cambial de conta a receber", ids);

                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "BAIXA POR CONTA DE ADIANTAMENTO", ids);
    
                    WorkingUnit.CommitTransaction();
                    return contas;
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
            /// Cancels a settlement made against an advance account. Only idPagamento reaches the
            /// manager; idContaAReceber is used only to key the audit record, so the caller must
            /// send ids that belong together.
            /// </summary>
            public void CancelaBaixaDeContasAReceberPorContaDeAdiantamento(string sessionId, int idPagamento, int idContaAReceber)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    new ContasAReceberManager().CancelaBaixaPorContaDeAdiantamento(idPagamento);

                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "CANCELAMENTO DE BAIXA", idContaAReceber);
    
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
            /// Changes the cash-flow date of one receivable and audits it as "ALTERAÇÃO". Both
            /// happen in one transaction, so a failed audit also undoes the date change.
            /// </summary>
            public void AlteraDataDeFluxoDeCaixaContaAReceber(string sessionId, int idContaAReceber, DateTime dataFluxoDeCaixa)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    new ContasAReceberManager().AlteraDataDeFluxoDeCaixa(idContaAReceber, dataFluxoDeCaixa);
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "ALTERAÇÃO", idContaAReceber);
    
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
            /// Changes the due dates of a set of receivables. In the same transaction it stores the
            /// request's fine and interest percentages as the system parameters
            /// "MULTA_CONTAS_A_RECEBER" and "JUROS_CONTAS_A_RECEBER". Every due-date change
            /// therefore replaces the stored percentages with the ones sent.
            /// </summary>
            public void AlteraDataDeVencimentoContasAReceber(string sessionId, AlteracaoDeVencimentoDeContasAReceber alteracao)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    new ContasAReceberManager().AlteraVencimento(alteracao);
                    
                    new ParametroDeSistemaRepository().AtualizaParametro("MULTA_CONTAS_A_RECEBER", alteracao.PercMulta, true);
                    new ParametroDeSistemaRepository().AtualizaParametro("JUROS_CONTAS_A_RECEBER", alteracao.PercJuros, true);
    
                    // The audit ids are taken from the request's ContasAReceber list, one per
                    // account whose due date was sent for change.
                    int[] ids = alteracao.ContasAReceber.Select(c => c.Id).ToArray();
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "ALTERAÇÃO", ids);
                    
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
            /// Lists the collection occurrences between two optional dates. Both bounds are
            /// nullable and passed through unchanged, so the repository decides how a missing bound
            /// is treated.
            /// </summary>
            public List<OcorrenciaDeCobrancaBO> ListaOcorrenciasDeCobranca(string sessionId, DateTime? dataInicial, DateTime? dataFinal)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new OcorrenciaDeCobrancaRepository().ListaOcorrencias(dataInicial, dataFinal);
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
            /// Loads one collection occurrence by id through OcorrenciaDeCobrancaRepository,
            /// without a transaction.
            /// </summary>
            public OcorrenciaDeCobrancaBO ConsultaOcorrenciaDeCobranca(string sessionId, int idOcorrencia)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new OcorrenciaDeCobrancaRepository().ConsultaOcorrencia(idOcorrencia);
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
            /// Processes a collection return file inside one transaction. The session id is passed
            /// on to ArquivoDeRetornoDeCobrancaService, and this method writes no audit record of
            /// its own. If processing throws, the rollback runs before the exception is rethrown.
            /// </summary>
            public void SalvaArquivoDeRetornoDeCobranca(string sessionId, ArquivoDeRetornoDeCobrancaDTO arquivo)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
    
                    new ArquivoDeRetornoDeCobrancaService().ProcessaArquivo(sessionId, arquivo);
    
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
            /// Checks whether a return file with this name is already recorded for the given
            /// idContaCorrente. The next method makes the same check by sequence number.
            /// </summary>
            public bool ExisteNomeDeArquivoDeRetornoDeCobranca(string sessionId, int idContaCorrente, string nome)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new OcorrenciaDeCobrancaRepository().ExisteArquivo(idContaCorrente, nome);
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
            /// Makes the same existence check as the method above, by sequence number instead of
            /// name, through the int overload of ExisteArquivo.
            /// </summary>
            public bool ExisteSequenciaDeArquivoDeRetornoDeCobranca(string sessionId, int idContaCorrente, int sequencia)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new OcorrenciaDeCobrancaRepository().ExisteArquivo(idContaCorrente, sequencia);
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
            /// Builds the payables and receivables report for the listed companies with
            /// RelatorioDeContasAPagarEReceberBuilder.
            /// </summary>
            public RelatorioDeContasAPagareReceberDTO MontaRelatorioDeContasAPagarEReceber(string sessionId, List<int> idsEmpresas)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new RelatorioDeContasAPagarEReceberBuilder().MontaRelatorio(idsEmpresas);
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
            /// Returns the default filter for the payables-by-due-date report. Its DTO type is the
            /// one ConsultaContasAPagarPorVencimento accepts, and both methods use
            /// ContasAPagarPorVencimentoBuilder.
            /// </summary>
            public FiltroDeContasAPagarPorVencimentoDTO ConsultaFiltroDefaultContasAPagarPorVencimento(string sessionId)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new ContasAPagarPorVencimentoBuilder().MontaFiltroDefault();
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
            /// Builds the payables-by-due-date report from a filter of the type returned by the
            /// default-filter method above.
            /// </summary>
            public ContasAPagarPorVencimentoDTO ConsultaContasAPagarPorVencimento(string sessionId, FiltroDeContasAPagarPorVencimentoDTO filtro)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new ContasAPagarPorVencimentoBuilder().MontaRelatorio(filtro);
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
            /// Returns the default filter for the consolidated financial-movement report. It is
            /// paired with the next method, which uses the same builder class.
            /// </summary>
            public FiltroRelatorioConsolidadoMovimentacaoFinanceiraDTO ConsultaFiltroDefaultRelatorioConsolidadoMovimentacaoFinanceiraDTO(string sessionId)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new RelatorioConsolidadoMovimentacaoFinanceiraBuilder().MontaFiltroDefault();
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
            /// Builds the consolidated financial-movement report from the given filter with
            /// RelatorioConsolidadoMovimentacaoFinanceiraBuilder.
            /// </summary>
            public RelatorioConsolidadoMovimentacaoFinanceiraDTO ConsultaRelatorioConsolidadoMovimentacaoFinanceiraDTO(string sessionId, FiltroRelatorioConsolidadoMovimentacaoFinanceiraDTO filtro)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new RelatorioConsolidadoMovimentacaoFinanceiraBuilder().MontaRelatorio(filtro);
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
            /// Returns the default filter for the customer/supplier ledger report, which
            /// ConsultaRazaoClienteFornecedor accepts as input.
            /// </summary>
            public FiltroDoRazaoDeClienteFornecedor ConsultaFiltroDefaultRazaoClienteFornecedor(string sessionId)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new RazaoDeClienteFornecedorBuilder().MontaFiltroDefault();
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
            /// Builds the customer/supplier ledger report from the filter with
            /// RazaoDeClienteFornecedorBuilder.
            /// </summary>
            public RazaoDeClienteFornecedor ConsultaRazaoClienteFornecedor(string sessionId, FiltroDoRazaoDeClienteFornecedor filtro)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new RazaoDeClienteFornecedorBuilder().MontaRelatorio(filtro);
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
            /// Reads one financial movement. Unlike the other queries, it records the read as a
            /// "CONSULTA" audit entry, passing "FinanceiroService2" as an extra argument, and it
            /// opens a transaction so that entry is committed.
            /// </summary>
            public MovimentacaoFinanceiraDTO.ItemDTO ConsultaMovimentacaoFinanceira(string sessionId, int idMovimentacao)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    MovimentacaoFinanceiraDTO.ItemDTO retorno = new MovimentacaoFinanceiraManager().GetMovimentacaoFinanceira(idMovimentacao);
                    
                    new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "CONSULTA", idMovimentacao, "FinanceiroService2");
                    WorkingUnit.CommitTransaction();
                    
                    return retorno;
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
            /// Lists the advance accounts through AdiantamentosManager. No transaction is opened.
            /// </summary>
            public List<ContaDeAdiantamento> ListaContasDeAdiantamento(string sessionId)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new AdiantamentosManager().ListaContas();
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
            /// Lists advance balances as of the given reference date, as computed by
            /// AdiantamentosManager.ListaSaldos.
            /// </summary>
            public List<SaldoDeAdiantamentoDTO> ListaSaldosDeAdiantamentos(string sessionId, DateTime dataDeReferencia)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new AdiantamentosManager().ListaSaldos(dataDeReferencia);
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
            /// Lists the advances recorded under one advance account.
            /// </summary>
            public List<Adiantamento> ListaAdiantamentos(string sessionId, int idContaDeAdiantamento)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new AdiantamentosManager().ListaAdiantamentos(idContaDeAdiantamento);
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
            /// Loads one advance account by its id. The overload at the end of the class finds one
            /// by company and holder instead.
            /// </summary>
            public ContaDeAdiantamento ConsultaContaDeAdiantamento(string sessionId, int id)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new AdiantamentosManager().ConsultaConta(id);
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
            /// Saves an advance account. The action label is taken from the incoming Id before
            /// saving. The object the manager returns replaces the parameter, so the audit record
            /// and the return value both use its Id.
            /// </summary>
            public ContaDeAdiantamento SalvaContaDeAdiantamento(string sessionId, ContaDeAdiantamento conta)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    var acao = conta.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                    conta = new AdiantamentosManager().SalvaConta(conta);

                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS DE ADIANTAMENTO", acao, conta.Id);
                    
                    WorkingUnit.CommitTransaction();
                    return conta;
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
            /// Deletes an advance account and audits it as "EXCLUSÃO" under "CONTAS DE
            /// ADIANTAMENTO" in the same transaction.
            /// </summary>
            public void ExcluiContaDeAdiantamento(string sessionId, int idConta)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    new AdiantamentosManager().ExcluiConta(idConta);

                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS DE ADIANTAMENTO", "EXCLUSÃO", idConta);
                    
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
            /// Saves an advance the same way as SalvaContaDeAdiantamento. The label is set from the
            /// incoming Id, the manager's returned object replaces the parameter, and the audit
            /// goes under "ADIANTAMENTOS".
            /// </summary>
            public Adiantamento SalvaAdiantamento(string sessionId, Adiantamento adiantamento)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    var acao = adiantamento.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                    adiantamento = new AdiantamentosManager().SalvaAdiantamento(adiantamento);

                    new TransacaoRealizadaService().Salva(sessionId, "ADIANTAMENTOS", acao, adiantamento.Id);
                    
                    WorkingUnit.CommitTransaction();
                    return adiantamento;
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
            /// Loads one advance by id through AdiantamentosManager, without a transaction.
            /// </summary>
            public Adiantamento ConsultaAdiantamento(string sessionId, int idAdiantamento)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new AdiantamentosManager().ConsultaAdiantamento(idAdiantamento);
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
            /// Deletes an advance. The manager receives the whole object, and the audit record uses
            /// its Id.
            /// </summary>
            public void ExcluiAdiantamento(string sessionId, Adiantamento adiantamento)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    new AdiantamentosManager().ExcluiAdiantamento(adiantamento);

                    new TransacaoRealizadaService().Salva(sessionId, "ADIANTAMENTOS", "EXCLUSÃO", adiantamento.Id);
                    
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
            /// Settles advances. The manager returns a financial movement id, and that id, not the
            /// advance ids, keys the "BAIXA" audit record.
            /// </summary>
            public void BaixaAdiantamentos(string sessionId, BaixaDeAdiantamentos baixa)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    WorkingUnit.StartTransaction();
                    
                    int idMovimentacaoFinanceira = new AdiantamentosManager().BaixaAdiantamentos(baixa);

                    new TransacaoRealizadaService().Salva(sessionId, "ADIANTAMENTOS", "BAIXA", idMovimentacaoFinanceira);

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
            /// Finds the advance account for a company and holder pair through the two-argument
            /// overload of ConsultaConta.
            /// </summary>
            public ContaDeAdiantamento ConsultaContaDeAdiantamentoPorEmpresaETitular(string sessionId, int idEmpresa, int idTitular)
            {
                SessionController.ValidateSession(sessionId);
                try
                {
                    WorkingUnit.Init(sessionId);
                    return new AdiantamentosManager().ConsultaConta(idEmpresa, idTitular);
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
