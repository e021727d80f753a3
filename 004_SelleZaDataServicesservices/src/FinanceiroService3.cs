/*
 * Exposes the financial operations as session-scoped calls: each validates the session id, opens a
 * WorkingUnit bound to it, hands the work to a builder, manager, repository, DAO or factory, and
 * closes the unit in a finally block. Read calls just return what the delegate produces, and their
 * catch blocks only rethrow. Most writes start a transaction after Init, do the work, record an
 * audit entry through TransacaoRealizadaService, commit, and on an exception roll back and
 * rethrow. WorkingUnit and SessionController carry the per-request state, so Init must come before
 * any delegate runs and FinalizeWork must run on every exit. A few calls, above all the
 * financial-movement ones, update several dependent records (title payments, advances, ledger
 * entries, transfers, debit-note expenses) inside one transaction.
 */
using Domain.entity;
using BusinessObjects.service;
using System.Collections.Generic;
using System;
using Domain.proxy;
using BusinessObjects.repository;
using BusinessObjects.builder;
using Domain.dto;
using Domain.bo;
using BusinessObjects.manager;
using BusinessObjects.dao;
using Domain.factory;
using BusinessObjects.dataContext;
using Domain.vo;
using Domain.interfaces;
using BusinessObjects.cache;
using Domain.normalizer;
using System.Linq;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Has no fields, so nothing is kept between calls: every method builds new delegate objects
    /// and relies only on the static WorkingUnit and SessionController for the state of the current
    /// request.
    /// </summary>
    public class FinanceiroService3 : IFinanceiroService3
    {
        #region Relatórios e consultas dentro do contexto de Financeiro
        /// <summary>
        /// Builds the supplier-payment report for one company name over the period from dataInicial
        /// to dataFinal, passing all three arguments to the report builder unchanged.
        /// </summary>
        public List<PagamentoAFornecedorDTO> MontaRelatorioDePagamentosAFornecedores(string sessionId, string nomeEmpresa, DateTime dataInicial, DateTime dataFinal)
        {
            // Validation runs before the try block, so a rejected session throws before Init and
            // never reaches FinalizeWork; no working unit is left open in that case.
            SessionController.ValidateSession(sessionId);
            try
            {
                // Init binds the working unit to this session, and the builder created on the next
                // line runs inside it.
                WorkingUnit.Init(sessionId);
                return new RelatorioDePagamentosAFornecedorBuilder().MontaRelatorio(nomeEmpresa, dataInicial, dataFinal);
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace; this read path started no
                // transaction, so there is nothing to roll back.
                throw;
            }
            finally
            {
                // Runs on both the return path and the exception path, so the unit opened by Init
                // is always closed.
                WorkingUnit.FinalizeWork();
            }
        }

        public FiltroFluxoDeCaixaDTO MontaFiltroFluxoDeCaixa(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Takes its default filter from FluxoDeCaixaLayout2Builder, the same builder
                // MontaFluxoDeCaixaLayout2 uses, and returns the same FiltroFluxoDeCaixaDTO type
                // that method accepts.
                return new FluxoDeCaixaLayout2Builder().MontaFiltroDefault();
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

        public FluxoDeCaixaDTO MontaFluxoDeCaixaProjetado(string sessionId, FiltroDoFluxoDeCaixaProjetadoDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The projected flow takes a FiltroDoFluxoDeCaixaProjetadoDTO, the type
                // SalvaFiltroDoFluxoDeCaixaProjetado stores, not the layout-2 filter type used
                // further down.
                var fluxo = new FluxoDeCaixaProjetadoBuilder().MontaFluxo(filtro);
                return fluxo;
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

        public List<FiltroDeFluxoDeCaixa> ListaFiltrosDeFluxoDeCaixa(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Lists stored filters as entities through the manager, while
                // ListaFiltrosDoFluxoDeCaixaProjetado returns lighter proxy objects from the
                // repository.
                return new BusinessObjects.manager.FiltrosDeFluxoDeCaixaManager().Lista();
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

        public List<FiltroDeFluxoDeCaixaProxy> ListaFiltrosDoFluxoDeCaixaProjetado(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Returns proxies from FiltroDeFluxoDeCaixaRepository, the same repository that
                // both save methods use.
                return new FiltroDeFluxoDeCaixaRepository().ListaFiltrosProxy();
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

        public FiltroDeFluxoDeCaixa ConsultaFiltroDeFluxoDeCaixa(string sessionId, string nome)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Looks a filter up by its name string, not by id; the name is passed to the
                // manager unchanged.
                return new FiltrosDeFluxoDeCaixaManager().Consulta(nome);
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

        public void SalvaFiltroDoFluxoDeCaixa(string sessionId, Domain.dto.FiltroFluxoDeCaixaDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction is started after Init because it belongs to the unit that Init
                // opened; the repository call below then runs inside it.
                WorkingUnit.StartTransaction();
                // The user id comes from the server-side session, not from the filter DTO, and is
                // passed to SalvaFiltro with the filter.
                int idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                // This save writes no TransacaoRealizada audit entry, unlike the filter deletion
                // further down.
                new FiltroDeFluxoDeCaixaRepository().SalvaFiltro(filtro, idUsuario);
                // Committing after the save means a failure in SalvaFiltro reaches the catch with
                // nothing committed.
                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                // Rolls back before rethrowing, so a partial save leaves no rows; FinalizeWork
                // still runs afterwards.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void SalvaFiltroDoFluxoDeCaixaProjetado(string sessionId, FiltroDoFluxoDeCaixaProjetadoDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                int idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                // Same method name as the layout-2 save, but the compiler picks the overload by
                // the parameter type, FiltroDoFluxoDeCaixaProjetadoDTO.
                new FiltroDeFluxoDeCaixaRepository().SalvaFiltro(filtro, idUsuario);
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

        public void ExcluiFiltroDeFluxoDeCaixa(string sessionId, int idFiltro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The filter is deleted by id through the manager, and the audit entry on the next
                // line uses the same id.
                new FiltrosDeFluxoDeCaixaManager().Exclui(idFiltro);
                // The audit entry is written in the same transaction, so if it fails the deletion
                // is rolled back too.
                new TransacaoRealizadaService().Salva(sessionId, "FILTRO DE FLUXO DE CAIXA", "EXCLUSÃO", idFiltro);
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

        public FluxoDeCaixaLayout2DTO MontaFluxoDeCaixaLayout2(string sessionId, Domain.dto.FiltroFluxoDeCaixaDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Builds the layout-2 cash flow from the given filter; a filter returned by
                // MontaFiltroFluxoDeCaixa can be passed here.
                return new FluxoDeCaixaLayout2Builder().MontaFluxo(filtro);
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

        public FluxoDeCaixaRealizadoBO ConsultaFluxoDeCaixaRealizado(string sessionId, FiltroDoFluxoDeCaixaRealizadoDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Returns a business object (FluxoDeCaixaRealizadoBO) built from the realized-flow
                // filter, not a DTO like the other cash-flow methods.
                return new FluxoDeCaixaRealizadoBuilder().MontaFluxo(filtro);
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

        public ContasAPagarPorFornecedorDTO ListaContasAPagarPorFornecedor(string sessionId, bool previsao, bool titulo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The previsao and titulo flags go to the builder unchanged; how they select
                // payables is decided there.
                return new RelatorioDeContasAPagarPorFornecedorBuilder().MontaRelatorio(previsao, titulo);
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

        public ContasAReceberPorClienteDTO ListaContasAReceberPorCliente(string sessionId, bool previsao, bool titulo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Mirror of the payables report: same flags, with the receivables builder.
                return new RelatorioDeContasAReceberPorClienteBuilder().MontaRelatorio(previsao, titulo);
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

        public List<SaldoDeAdiantamentoDTO> MontaRelatorioDeAdiantamentosDeClientes(string sessionId, DateTime dataDeReferencia)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Lists advance balances as of dataDeReferencia through the same builder that
                // ConsultaSaldo uses below.
                return new RelatorioDeAdiantamentosDeClientesBuilder().MontaRelatorio(dataDeReferencia);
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

        public Decimal ConsultaSaldoDeAdiantamentosDeCliente(string sessionId, int idEmpresa, int idCliente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Returns one decimal balance for a single company and client pair, using the
                // builder instead of the full report.
                return new RelatorioDeAdiantamentosDeClientesBuilder().ConsultaSaldo(idEmpresa, idCliente);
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

        public List<UnidadeDaFederacao> ListaUnidadesDaFederacao(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Reads states through the DAO directly, with no repository or manager in between.
                return new UnidadeDaFederacaoDAO().Lista();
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

        public UnidadeDaFederacao ConsultaUnidadeDaFederacao(string sessionId, int idUnidadeDaFederacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Looks a state up by id; what the DAO returns for an unknown id is passed
                // straight to the caller.
                return new UnidadeDaFederacaoDAO().Consulta(idUnidadeDaFederacao);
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

        public UnidadeDaFederacao SalvaUnidadeDaFederacao(string sessionId, UnidadeDaFederacao unidadeDaFederacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The action is chosen before the save, because the save may set the Id: a state
                // with Id 0 is logged as "INCLUSÃO", one with Id 12 as "ALTERAÇÃO".
                string action = unidadeDaFederacao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The object returned by the DAO is what the method returns to the caller.
                var novaUnidade = new UnidadeDaFederacaoDAO().Salva(unidadeDaFederacao);
                new TransacaoRealizadaService().Salva(sessionId, "UNIDADES DA FEDERAÇÃO", action, unidadeDaFederacao.Id);
                WorkingUnit.CommitTransaction();
                return novaUnidade;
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

        public void ExcluiUnidadeDaFederacao(string sessionId, UnidadeDaFederacao unidadeDaFederacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Deletion goes through the static generic DAO with the entity exactly as the
                // caller sent it, not one reloaded from the database.
                DAO<UnidadeDaFederacao>.Delete(unidadeDaFederacao);
                // The audit entry takes its id from the entity that was passed in.
                new TransacaoRealizadaService().Salva(sessionId, "UNIDADES DA FEDERAÇÃO", "EXCLUSÃO", unidadeDaFederacao.Id);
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

        public List<Municipio> ListaMunicipios(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Returns entities from MunicipioDAO, while ListaMunicipiosBO below returns
                // business objects from MunicipioRepository.
                return new MunicipioDAO().Lista();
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

        public List<MunicipioBO> ListaMunicipiosBO(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Business-object list of municipalities, built by the repository and not by the
                // DAO.
                return new MunicipioRepository().ListaMunicipios();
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

        public Municipio ConsultaMunicipio(string sessionId, int idMunicipio)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Looks up by numeric id; ConsultaMunicipioPeloCodigoIBGE below looks up by the
                // IBGE code string.
                return new MunicipioDAO().Consulta(idMunicipio);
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

        public Municipio ConsultaMunicipioPeloCodigoIBGE(string sessionId, string codigoIBGE)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The IBGE code is passed as a string, so codes are compared the way the DAO
                // compares them, not as numbers.
                return new MunicipioDAO().ConsultaPeloCodigoIBGE(codigoIBGE);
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

        public Municipio SalvaMunicipio(string sessionId, Municipio municipio)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // One DAO instance is used for the duplicate check, the save and the reread, all
                // inside this transaction.
                MunicipioDAO dao = new MunicipioDAO();
                // A null IBGE code skips the duplicate check entirely; only non-null codes are
                // checked with ExisteCodigoIBGE against the other municipalities.
                if (municipio.CodigoIBGE != null &&
                    dao.ExisteCodigoIBGE(municipio))
                {
                    // Throwing here lands in the catch, which rolls back the transaction that was
                    // just started, so nothing is saved.
                    throw new Exception("Já existe um município com este código de IBGE!");
                }
                // Computed before the save; a new municipality with Id 0 is logged as "INCLUSÃO".
                string action = municipio.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The DAO result replaces the local reference, and the next line reloads it by its
                // Id, so the returned object and the audit id come from stored data.
                municipio = dao.Salva(municipio);
                municipio = dao.Consulta(municipio.Id);
                // Clears the cache entry keyed by the name of the database the working unit is
                // connected to, so later reads of this database do not get stale municipality
                // data.
                CacheProvider.RemoveCache(WorkingUnit.GetDb().Connection.Database);
                new TransacaoRealizadaService().Salva(sessionId, "MUNICÍPIOS", action, municipio.Id);
                WorkingUnit.CommitTransaction();
                return municipio;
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

        public void ExcluiMunicipio(string sessionId, Municipio municipio)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Deletes through the static generic DAO; if a foreign key blocks the delete, the
                // exception is handled in the catch below.
                DAO<Municipio>.Delete(municipio);
                // Clears the same database-keyed cache as SalvaMunicipio once the row is gone.
                CacheProvider.RemoveCache(WorkingUnit.GetDb().Connection.Database);
                new TransacaoRealizadaService().Salva(sessionId, "MUNICÍPIOS", "EXCLUSÃO", municipio.Id);
                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The rollback happens before the message is translated, so the transaction is
                // closed whichever exception is thrown next.
                WorkingUnit.RollbackTransaction();
                // The message is upper-cased before the search, so the constraint name is found in
                // any letter case; other errors are rethrown unchanged.
                if (ex.Message.ToUpper().Contains("CLIENTEFORNECEDOR_FK04"))
                {
                    // The new exception replaces the database error and does not carry it as an
                    // inner exception, so the constraint details do not reach the caller.
                    throw new Exception("Município referenciado no cadastro de clientes/fornecedores. Não é possível excluir!");
                }
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<MovimentacaoFinanceira> ListaMovimentacoesFinanceirasCorrespondentes(string sessionId, int idContaCorrente, List<LancamentoBancarioDTO> lancamentosBancarios)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Passes the account id and the bank statement entries to the manager, which
                // returns the financial movements it matches to them.
                return new MovimentacaoFinanceiraManager().ListaMovimentacoesCorrespondentes(idContaCorrente, lancamentosBancarios);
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

        public void AlteraSituacaoDeMovimentacaoFinanceira(string sessionId, int idMovimentacao, string situacao, string numeroDoDocumentoBancario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Changes the situation and stores the bank document number in one manager call,
                // then logs under "ALTERAÇÃO DE SITUAÇÃO".
                new MovimentacaoFinanceiraManager().AlteraSituacao(idMovimentacao, situacao, numeroDoDocumentoBancario);
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "ALTERAÇÃO DE SITUAÇÃO", idMovimentacao);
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

        public void AlteraVencimentoDeMovimentacaoFinanceira(string sessionId, int idMovimentacao, DateTime novoVencimento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Only the due date is changed, through the repository; the audit detail records
                // the new date in dd/MM/yyyy form with zero-padded day and month.
                new MovimentacaoFinanceiraRepository().AlteraVencimento(idMovimentacao, novoVencimento);
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", 
                                                      "ALTERAÇÃO",
                                                      idMovimentacao,
                                                      String.Format("Novo vencimento: {0}", novoVencimento.ToString("dd/MM/yyyy")));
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

        public void AlteraDataDeMovimentacaoFinanceira(string sessionId, int idMovimentacao, DateTime novaData)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Consulte a movimentacao financeira e:
                //  a. Altere a data da MovimentacaoFinanceira
                MovimentacaoFinanceira movimentacao = new MovimentacaoFinanceiraManager().Consulta(idMovimentacao);
                // A missing movement stops the method here, before any validation or write, and
                // the catch rolls back the empty transaction.
                if (movimentacao == null) throw new Exception("Movimentação não encontrada!");
                // PARTE 1: Valida se novas datas são válidas
                var validator = new LancamentoContabilValidator();
                // Both the current date and the new date go through
                // LancamentoContabilValidator.Valida before anything changes; if either call
                // throws, nothing has been written yet.
                validator.Valida(movimentacao.Data);
                validator.Valida(novaData);
                movimentacao.Data = novaData;
                // SubmitChanges writes the new movement date through the shared data context
                // before the dependent records are changed, all within the same transaction.
                WorkingUnit.GetDb().SubmitChanges();
                // PARTE 2: Atualiza a datas de Lancamento Contabil E dependências de acordo com origem
                LancamentoContabilBO lancamentoContabil = null;
                LancamentoContabilRepository repoLancamentoContabil = new LancamentoContabilRepository();
                // Origem is compared with exact, case-sensitive string literals; any other value,
                // including null, goes to the default branch.
                switch (movimentacao.Origem)
                {
                    //  b. Se a origem for CONTAS A PAGAR:
                    //      - Altere a data da baixa
                    case "Contas a pagar":
                        // For payables the payment record is re-dated first, keyed by the movement
                        // id, and then the movement's ledger entry.
                        new PagamentoDeTituloRepository().AlteraDataDePagamento(idMovimentacao, novaData);
                        // Atualiza data lançamento contábil
                        lancamentoContabil = repoLancamentoContabil.Consulta("MovimentacaoFinanceira", idMovimentacao);
                        lancamentoContabil.DataReferencia = novaData;
                        repoLancamentoContabil.Salva(lancamentoContabil);
                        break;
                    //  c. Se a origem for CONTAS A RECEBER:
                    //      - Altere a data da recebimento
                    case "Contas a receber":
                        // For receivables the receipt record is re-dated instead of a payment; the
                        // ledger step after it is the same as for payables.
                        new RecebimentoDeTituloRepository().AlteraDataDeRecebimento(idMovimentacao, novaData);
                        // Atualiza data lançamento contábil
                        lancamentoContabil = repoLancamentoContabil.Consulta("MovimentacaoFinanceira", idMovimentacao);
                        lancamentoContabil.DataReferencia = novaData;
                        repoLancamentoContabil.Salva(lancamentoContabil);
                        break;
                    //  d. Se a origem for Adiantamento:
                    //      - Altere a data de emissão do mesmo
                    case "Adiantamento":
                        // The advance is found through its link to the movement, not by an id
                        // stored on the movement.
                        Adiantamento adiantamento = new AdiantamentosManager().ConsultaAdiantamentoVinculadoAMovimentacaoFinanceira(idMovimentacao);
                        // When no advance is linked, neither the advance nor any ledger entry is
                        // re-dated, unlike the default branch, which always updates the movement's
                        // ledger entry.
                        if (adiantamento != null)
                        {
                            new AdiantamentoRepository().AlteraData(adiantamento.Id, novaData);
                            // Atualiza data lançamento contábil
                            lancamentoContabil = repoLancamentoContabil.Consulta("Adiantamento", adiantamento.Id);
                            lancamentoContabil.DataReferencia = novaData;
                            repoLancamentoContabil.Salva(lancamentoContabil);
                        }
                        break;
                    default:
                        // Atualiza data lançamento contábil
                        lancamentoContabil = repoLancamentoContabil.Consulta("MovimentacaoFinanceira", idMovimentacao);
                        lancamentoContabil.DataReferencia = novaData;
                        repoLancamentoContabil.Salva(lancamentoContabil);
                        break;
                }
                //  f. Altere a data da MovimentacaoFinanceiraTransferenciaEntreContas, caso exista
                if (movimentacao.IdTransferencia.HasValue)
                {
                    // A linked transfer is loaded as a DTO, rebuilt as a domain object by the
                    // factory with a new Repositorio, and re-dated through its AlteraData method.
                    TransferenciaEntreContasDTO transferenciaDTO = new TransferenciaEntreContasRepository().ConsultaTransferenciaDTO(movimentacao.IdTransferencia.Value);
                    var transferencia = new TransferenciaEntreContasFactory().CriaTransferencia(transferenciaDTO, new Repositorio());
                    transferencia.AlteraData(novaData);
                }
                // The audit entry is written after all dependent updates, so it is committed only
                // if every one of them succeeded.
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", 
                                                      "ALTERAÇÃO",
                                                      idMovimentacao,
                                                      String.Format("Nova data: {0}", novaData.ToString("dd/MM/yyyy")));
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

        public MovimentacaoFinanceira SalvaMovimentacaoFinanceira(string sessionId, MovimentacaoFinanceira movimentacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Taken from the incoming Id before any save, so a new movement (Id 0) is logged
                // as "INCLUSÃO" even though it has an Id by the time it is logged.
                string action = movimentacao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The system parameter is read only when IdAnoAgricola is non-zero, because ||
                // stops early. With IdAnoAgricola 0, or with 3 and VERTICAL equal to "Serviços",
                // the year is taken from ConsultaOuCriaAno for the movement date; with 3 and any
                // other vertical, 3 is kept.
                if (movimentacao.IdAnoAgricola == 0 ||
                    new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL") == "Serviços")
                {
                    movimentacao.IdAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(movimentacao.Data).Id;
                }
                // The caller must supply LancamentoContabil, because it is used here without a
                // null check; the ledger entry always gets the same agricultural year as the
                // movement.
                movimentacao.LancamentoContabil.IdAnoAgricola = movimentacao.IdAnoAgricola;
                // Se está sendo alterada... Exclui despesas a reembolsar!
                if (movimentacao.Id > 0)
                {
                    // On every edit the existing reimbursable expense is removed first. It is
                    // created again below only if the movement is still an outflow with a non-zero
                    // debit note, so an edit that removes the note leaves no expense.
                    new NotaDeDebitoManager().ExcluiDespesaAReembolsar("Movimentação Financeira", movimentacao.Id);
                }
                if (movimentacao.Parcelamento == null)
                {
                    // se não for parcela, grava normalmente
                    new MovimentacaoFinanceiraDAO().Salva(movimentacao);
                    // Atualiza Id de Origem do Lancamento Contábil
                    movimentacao.LancamentoContabil.IdOrigem = movimentacao.Id;
                    // IdOrigem is set from the Id the movement holds after the DAO save, so the
                    // ledger entry has to be saved after the movement.
                    new LancamentoContabilRepository().Salva(movimentacao.LancamentoContabil);
                    if (movimentacao.IsSaida)
                    {
                        // HasValue and the ?? 0 test together skip a null note and a note id of 0;
                        // only a value such as 7 launches the expense.
                        if ( movimentacao.IdNotaDeDebito.HasValue &&
                            (movimentacao.IdNotaDeDebito ?? 0) != 0)
                        {
                            new NotaDeDebitoManager().LancaDespesaAReembolsar(movimentacao);
                        }
                    }
                    new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA",
                                                         action,
                                                         movimentacao.Id);
                }
                else
                {
                    // se for parcelada, cria movimentacoes de acordo com a regra
                    List<MovimentacaoFinanceira> movimentacoes = new MovimentacaoFinanceiraFactory().CriaMovimentacaoParcelada(movimentacao);
                    // persiste movimentacoes
                    new MovimentacaoFinanceiraDAO().IncluiMovimentacoes(movimentacoes);
                    // Atualiza Id de Origens do Lancamento Contábil
                    foreach(MovimentacaoFinanceira m in movimentacoes)
                    {
                        // Ids exist only after IncluiMovimentacoes has stored the installments, so
                        // each ledger entry's IdOrigem is set in a separate pass afterwards.
                        m.LancamentoContabil.IdOrigem = m.Id;
                    }
                    // The installments' ledger entries are collected in the same order as the
                    // movements and saved in one repository call.
                    List<LancamentoContabilBO> lancamentos = (from m in movimentacoes select m.LancamentoContabil).ToList();
                    new LancamentoContabilRepository().Salva(lancamentos);
                    // The outflow flag and the debit note are read from the original movement, not
                    // from each installment.
                    if (movimentacao.IsSaida)
                    {
                        if (movimentacao.IdNotaDeDebito.HasValue)
                        {
                            if ((movimentacao.IdNotaDeDebito ?? 0) != 0)
                            {
                                foreach (MovimentacaoFinanceira m in movimentacoes)
                                {
                                    // One reimbursable expense is launched per installment, each
                                    // linked to that installment's own movement.
                                    new NotaDeDebitoManager().LancaDespesaAReembolsar(m);
                                }
                            }
                        }
                    }
                    // The audit entry lists the ids of every installment created, not the id of
                    // the original movement.
                    int[] ids = (from m in movimentacoes select m.Id).ToArray();
                    new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", 
                                                          action, 
                                                          ids);
                }
                // After the commit, a single movement is reloaded through the manager by its id;
                // for a split movement the original object is returned, not the installments that
                // were created.
                WorkingUnit.CommitTransaction();
                // retorna a movimentacao criada
                return movimentacao.Parcelamento == null ? new MovimentacaoFinanceiraManager().Consulta(movimentacao.Id) : movimentacao;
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

        public MovimentacaoFinanceira ConsultaMovimentacaoFinanceira(string sessionId, int idMovimentacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // This read opens a transaction only so that the "CONSULTA" audit entry, tagged
                // with this service's name, is committed; the movement is loaded before it is
                // written.
                WorkingUnit.StartTransaction();
                var movimentacao = new MovimentacaoFinanceiraManager().Consulta(idMovimentacao);
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", 
                                                      "CONSULTA",
                                                      idMovimentacao,
                                                      "FinanceiroService3");
                WorkingUnit.CommitTransaction();
                return movimentacao;
            }
            catch (Exception)
            {
                // This path only rethrows and has no RollbackTransaction call; FinalizeWork still
                // runs in the finally block.
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void ExcluiMovimentacaoFinanceira(string sessionId, int idMovimentacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // carrega a movimentacao
                var movimentacao = new MovimentacaoFinanceiraManager().Consulta(idMovimentacao);
                // Exclui despesas a reembolsar!
                if ((movimentacao.IdNotaDeDebito ?? 0) > 0)
                {
                    // Runs only when IdNotaDeDebito is greater than zero; a null id counts as 0
                    // and skips the step.
                    new NotaDeDebitoManager().ExcluiDespesaAReembolsar("Movimentação Financeira",
                                                                       movimentacao.Id);
                }
                // se for adiantamento, exclui tb
                if (movimentacao.Origem == "Adiantamento")
                {
                    // Each origin clears its own dependent record first: advances are deleted,
                    // payables and receivables get their payments or receipts cancelled, and all
                    // of this happens before the movement row itself is deleted.
                    new AdiantamentosManager().ExcluiAdiantamento(movimentacao);
                }
                // se for titulo a pagar, cancela pagamento
                if (movimentacao.Origem == "Contas a pagar")
                {
                    // Payable movements have their title payments cancelled through
                    // ContasAPagarManager, using the loaded movement.
                    new ContasAPagarManager().CancelaPagamentos(movimentacao);

                }
                // se for titulo a receber, cancela recebimento
                if (movimentacao.Origem == "Contas a receber")
                {
                    // Receivable movements have their title receipts cancelled the same way,
                    // through ContasAReceberManager.
                    new ContasAReceberManager().CancelaRecebimentos(movimentacao);
                }
                // exclui movimentacao
                new MovimentacaoFinanceiraDAO().Exclui(movimentacao);
                // exclui lancamento contabil 
                if (movimentacao.Origem != "Adiantamento" &&
                    movimentacao.Origem != "Saldo inicial")
                {
                    // The movement's own ledger entry is removed for every origin except
                    // "Adiantamento" and "Saldo inicial", including origins that none of the
                    // branches above handle.
                    new LancamentoContabilRepository().Exclui(movimentacao.LancamentoContabil);
                }
                // Exclui Lancamentos Contabeis de contas parametrizadas gerados
                // por essa Movimentação Financeira
                new LancamentoContabilRepository().Exclui("BaixaDeProvisaoDeJuros", new List<int> { movimentacao.Id } );
                // salva log
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "EXCLUSÃO", movimentacao.Id);
                // The interest-provision entries, the ledger deletions and the audit entry are all
                // committed together or all rolled back.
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

        public void VinculaConciliacaoFinanceira(string sessionId, int idMovimentacao, int idConciliacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The link is made by the manager from the two ids alone; the audit entry records
                // it under "CONCILIAÇÃO DE SALDO" for the movement.
                new MovimentacaoFinanceiraManager().VinculaConciliacao(idMovimentacao, idConciliacao);
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", 
                                                      "CONCILIAÇÃO DE SALDO",
                                                      idMovimentacao);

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

        public List<DateTime> ListaDatasDeFolhasDePagamento(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Lists the reference dates for which payrolls exist, for use as the argument to
                // ListaFolhasDePagamento.
                return new FolhaDePagamentoRepository().ListaDatasDeReferencia();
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

        public List<FolhaDePagamentoProxy> ListaFolhasDePagamento(string sessionId, DateTime dataDeReferencia)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Returns proxies for the payrolls of one reference date; the full payroll is
                // loaded by ConsultaFolhaDePagamento.
                return new FolhaDePagamentoRepository().Lista(dataDeReferencia);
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

        public FolhaDePagamento ConsultaFolhaDePagamento(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Loads one payroll by id through the same repository used to save and delete it.
                return new FolhaDePagamentoRepository().Consulta(id);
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

        public FolhaDePagamento SalvaFolhaDePagamento(string sessionId, FolhaDePagamento folha)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Decided from the Id before Salva runs, because the string is tested again after
                // the save to decide whether old ledger entries must be removed.
                string action = folha.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                FolhaDePagamentoRepository repoFolha = new FolhaDePagamentoRepository();
                // The payroll is saved first, so it has an Id for the ledger origin key and for
                // the audit entry.
                repoFolha.Salva(folha);
                // Se for alteração, exclui lancamento contabil gerado anteriormente
                if (action == "ALTERAÇÃO")
                {
                    // On an edit, ledger entries with origin "Folha Pgto" for this payroll are
                    // deleted before a new one is built, so editing replaces the entry instead of
                    // adding a second one.
                    new LancamentoContabilRepository().Exclui("Folha Pgto", folha.Id);
                }
                // The payroll's accounting accounts and the parameterized account for employee
                // advances are both passed to the factory, which builds the single ledger entry
                // saved next.
                var contas = new ContaContabilRepository().ListaContas(folha.IdsContasContabeis);
                var contaCreditoAdiantamentoFunc = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_A_FUNCIONARIOS");
                LancamentoContabilBO lancamento = new LancamentoContabilFactory().Cria(folha, contas, contaCreditoAdiantamentoFunc);
                new LancamentoContabilRepository().Salva(lancamento);
                new TransacaoRealizadaService().Salva(sessionId, "FOLHA DE PAGAMENTO", action, folha.Id);
                // The payroll is reloaded after the audit entry and before the commit, so the
                // returned object holds stored data.
                folha = repoFolha.Consulta(folha.Id);
                WorkingUnit.CommitTransaction();
                return folha;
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

        public void ExcluiFolhaDePagamento(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var repo = new FolhaDePagamentoRepository();
                // The payroll is loaded first so that the repository deletes an entity, and its id
                // is then used for the ledger cleanup.
                var folha = repo.Consulta(id);
                repo.Exclui(folha);
                // Removes the ledger entries with origin "Folha Pgto" through the DAO, using the
                // same origin key that SalvaFolhaDePagamento uses.
                new LancamentoContabilDAO().Exclui("Folha Pgto", folha.Id);
                new TransacaoRealizadaService().Salva(sessionId, "FOLHA DE PAGAMENTO", "EXCLUSÃO", id);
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

        public List<EventoDeFolhaDePagamentoDTO> ListaEventosDeFolhaDePagamento(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Returns event DTOs built by the manager; the same manager handles reading,
                // saving and deleting events.
                return new EventoDeFolhaDePagamentoManager().Lista();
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

        public EventoDeFolhaDePagamentoDTO ConsultaEventoDeFolhaDePagamento(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Loads one event DTO by id through the manager.
                return new EventoDeFolhaDePagamentoManager().Consulta(id);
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

        public EventoDeFolhaDePagamentoDTO SalvaEventoDeFolhaDePagamento(string sessionId, EventoDeFolhaDePagamentoDTO evento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var manager = new EventoDeFolhaDePagamentoManager();
                // Decided before Salva; the event is then reloaded by its Id, so the audit entry
                // and the returned DTO use the stored id.
                string action = evento.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                manager.Salva(evento);
                evento = manager.Consulta(evento.Id);
                new TransacaoRealizadaService().Salva(sessionId, "EVENTO DE FOLHA DE PAGAMENTO", action, evento.Id);
                WorkingUnit.CommitTransaction();
                return evento;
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

        public void ExcluiEventoDeFolhaDePagamento(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                EventoDeFolhaDePagamentoManager manager = new EventoDeFolhaDePagamentoManager();
                // Deletes by id only; no event object is loaded beforehand.
                manager.Exclui(id);
                new TransacaoRealizadaService().Salva(sessionId, "EVENTO DE FOLHA DE PAGAMENTO", "EXCLUSÃO", id);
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

        public List<ParametroDeFolhaDePagamento> ListaParametrosDeFolhaDePagamento(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Lists payroll parameters through their repository.
                return new ParametroDeFolhaDePagamentoRepository().Lista();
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

        public ParametroDeFolhaDePagamento ConsultaParametroDeFolhaDePagamento(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Loads one payroll parameter by id through the repository used in the save below.
                return new ParametroDeFolhaDePagamentoRepository().Consulta(id);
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

        public ParametroDeFolhaDePagamento SalvaParametroDeFolhaDePagamento(string sessionId, ParametroDeFolhaDePagamento parametro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var repo = new ParametroDeFolhaDePagamentoRepository();
                // Same pattern as the event save: the action is chosen from the incoming Id, the
                // parameter is saved, then reloaded so the return value comes from storage.
                string action = parametro.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                repo.Salva(parametro);
                parametro = repo.Consulta(parametro.Id);
                new TransacaoRealizadaService().Salva(sessionId, "PARÂMETRO DE FOLHA DE PAGAMENTO", action, parametro.Id);
                WorkingUnit.CommitTransaction();
                return parametro;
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

        public void ExcluiParametroDeFolhaDePagamento(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var repo = new ParametroDeFolhaDePagamentoRepository();
                // Deletes by id, then logs the deletion with that same id.
                repo.Exclui(id);
                new TransacaoRealizadaService().Salva(sessionId, "PARÂMETRO DE FOLHA DE PAGAMENTO", "EXCLUSÃO", id);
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

        public List<BoletoBancario> GeraBoletosBancariosAPartirDeNotasFiscais(string sessionId, List<int> idsNotasFiscais, int idContaCorrente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var repo = new BoletoBancarioRepository();
                // Generates the slips inside a transaction, but writes no audit entry, unlike the
                // receivables variant.
                var lista = repo.GeraBoletosAPartirDeNotasFiscais(idsNotasFiscais, idContaCorrente);
                WorkingUnit.CommitTransaction();
                return lista;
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

        public List<BoletoBancario> GeraBoletosBancariosAPartirDeFaturas(string sessionId, List<int> idsFaturas, int idContaCorrente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var repo = new BoletoBancarioRepository();
                // Invoice-based generation follows the nota-fiscal variant, also without an audit
                // entry.
                var lista = repo.GeraBoletosAPartirDeFaturas(idsFaturas, idContaCorrente);
                WorkingUnit.CommitTransaction();
                return lista;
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

        public List<BoletoBancario> GeraBoletosBancariosAPartirDeContasAReceber(string sessionId, List<int> idsContasAReceber, int idContaCorrente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var repo = new BoletoBancarioRepository();
                // Generates slips for the given receivables, then logs "EMISSÃO DE BOLETO
                // BANCÁRIO" for each receivable id passed in.
                var lista = repo.GeraBoletosAPartirDeContasAReceber(idsContasAReceber, idContaCorrente);
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "EMISSÃO DE BOLETO BANCÁRIO", idsContasAReceber.ToArray());
                WorkingUnit.CommitTransaction();
                return lista;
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

        public List<BoletoBancario> ListaBoletosDeContasAReceber(string sessionId, List<int> idsContasAReceber)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Read-only lookup of the slips linked to the given receivable ids.
                return new BoletoBancarioRepository().ListaBoletos(idsContasAReceber);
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

        public List<BoletoBancario> ListaBoletosBancariosPeloNossoNumero(string sessionId, List<string> nossosNumeros, string numeroDaContaCorrente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Looks slips up by a list of nosso número values together with the account number
                // string.
                return new BoletoBancarioRepository().ListaBoletos(nossosNumeros, numeroDaContaCorrente);
            }
            catch(Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public BoletoBancario ConsultaBoletoBancarioPeloNossoNumero(string sessionId, string nossoNumero, int? idContaAReceber)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // idContaAReceber may be null; it is passed to the repository unchanged together
                // with the nosso número.
                return new BoletoBancarioRepository().ConsultaBoleto(nossoNumero, idContaAReceber);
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

        public void RegistraEnvioDeBoletosBancarios(string sessionId, List<int> idsContasAReceber)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The only write is the audit entry recording that the slips were sent; the
                // transaction ensures that entry is committed or rolled back as a unit.
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "ENVIO DE BOLETO BANCÁRIO", idsContasAReceber.ToArray());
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

        public void AjustaNossoNumeroDosBoletosBancarios(string sessionId, int idContaCorrente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var service = new AjusteDeNossoNumeroService();
                // All adjustment logic is in AjusteDeNossoNumeroService; this method only provides
                // the session, the transaction and the commit or rollback.
                service.Ajusta(idContaCorrente);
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

        // Moeda

        public List<Moeda> ListaMoedas(string sessionId)
        {
            // Lists currencies through MoedaRepository inside the standard working-unit wrapper.
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new MoedaRepository().ListaMoedas();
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

        public List<ValorDeMoeda> ListaValoresDeMoeda(string sessionId, int idMoeda, int ano, int mes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Lists a currency's values for one year and month, given as plain integers.
                return new ValorDeMoedaRepository().ListaValores(idMoeda, ano, mes);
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

        public ValorDeMoeda ConsultaValorDeMoeda(string sessionId, int idMoeda, DateTime data)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Takes the same currency and date arguments as ConsultaValorDeMoedaDataExata; the
                // two differ only in which repository method they call.
                return new ValorDeMoedaRepository().ConsultaValor(idMoeda, data);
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

        public ValorDeMoeda ConsultaValorDeMoedaDataExata(string sessionId, int idMoeda, DateTime data)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ValorDeMoedaRepository().ConsultaValorDataExata(idMoeda, data);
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

        public IdentificadorDTO SalvaMoeda(string sessionId, Moeda moeda)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // A currency with Id 0 is logged as "INCLUSÃO"; the check runs before SalvaMoeda
                // may assign an Id.
                string action = moeda.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                new MoedaRepository().SalvaMoeda(moeda);
                new TransacaoRealizadaService().Salva(sessionId, "MOEDAS", action, moeda.Id);
                WorkingUnit.CommitTransaction();
                // Returns only the id and TimeStamp of the saved currency, not the full entity.
                return new IdentificadorDTO(moeda.Id, moeda.TimeStamp);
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

        public void ExcluiMoeda(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new MoedaRepository().ExcluiMoeda(id);
                new TransacaoRealizadaService().Salva(sessionId, "MOEDAS", "EXCLUSÃO", id);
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

        public IdentificadorDTO SalvaValorDeMoeda(string sessionId, ValorDeMoeda valorDeMoeda)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                string action = valorDeMoeda.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                new ValorDeMoedaRepository().SalvaValor(valorDeMoeda);
                var moeda = new MoedaRepository().ConsultaMoeda(valorDeMoeda.IdMoeda);
                // The currency is read after the value is saved, and recalculation runs only when
                // the value's date is on or after DataDaUltimaCotacao: a quote dated on or after
                // that date triggers Atualiza, an earlier one does not.
                if (valorDeMoeda.Data >= moeda.DataDaUltimaCotacao)
                {
                    new AtualizadorDeValoresEmMoedaEstrangeira().Atualiza(valorDeMoeda.IdMoeda);
                }
                new TransacaoRealizadaService().Salva(sessionId, "COTAÇÕES DE MOEDAS", action, valorDeMoeda.Id);
                WorkingUnit.CommitTransaction();
                return new IdentificadorDTO(valorDeMoeda.Id, valorDeMoeda.TimeStamp);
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

        public void ExcluiValorDeMoeda(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The value is read before it is deleted, because its IdMoeda is needed for the
                // recalculation afterwards.
                var valor = new ValorDeMoedaRepository().ConsultaValor(id);
                new ValorDeMoedaRepository().ExcluiValor(id);
                // Unlike the save, a deletion always recalculates the currency's values, whatever
                // the date of the deleted quote.
                new AtualizadorDeValoresEmMoedaEstrangeira().Atualiza(valor.IdMoeda);
                new TransacaoRealizadaService().Salva(sessionId, "COTAÇÕES DE MOEDAS", "EXCLUSÃO", id);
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

        public DocumentoEmMoedaEstrangeira ConsultaDocumentoEmMoedaEstrangeiraPorTipo(string sessionId, string tipoDeDocumento, int idDocumento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Looks up one foreign-currency document by document type and document id.
                return new DocumentoEmMoedaEstrangeiraRepository().ConsultaDocumento(tipoDeDocumento, idDocumento);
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

        public List<Domain.bo.DocumentoEmMoedaEstrangeira> ListaDocumentosEmMoedaEstrangeira(string sessionId, string tipoDeDocumento, List<int> idsDocumentos)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Same lookup for many ids of one document type; CancelaFixacaoDeCambio uses this
                // call to load what it reopens.
                return new DocumentoEmMoedaEstrangeiraRepository().ListaDocumentos(tipoDeDocumento, idsDocumentos);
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

        public void SalvaFixacaoDeCambio(string sessionId, FixacaoDeCambioBO fixacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Every document in the fixing is marked Fixado in memory first, and all are then
                // saved in one call.
                foreach (var d in fixacao.Documentos)
                {
                    d.SituacaoDoCambio = SituacaoDeCambio.Fixado;
                }
                new DocumentoEmMoedaEstrangeiraRepository().SalvaDocumentos(fixacao.Documentos);
                // The document type chooses which records FixacaoDeCambioService updates; a type
                // other than the three literals updates nothing beyond the documents saved above.
                if (fixacao.TipoDeDocumento == "Conta a Pagar")
                {
                    new FixacaoDeCambioService().AtualizaContasAPagar(fixacao);
                }
                else if (fixacao.TipoDeDocumento == "Conta a Receber")
                {
                    new FixacaoDeCambioService().AtualizaContasAReceber(fixacao);
                }
                else if (fixacao.TipoDeDocumento == "Ordem de Compra")
                {
                    new FixacaoDeCambioService().AtualizaOrdensDeCompra(fixacao);
                }
                // The audit ids come from each document's IdDocumento, not from the
                // foreign-currency document records.
                int[] ids = (from d in fixacao.Documentos select d.IdDocumento).ToArray();
                // The log name follows the same three document types; any other type leaves
                // nomeLog at its initial value.
                string nomeLog = String.Empty;
                if (fixacao.TipoDeDocumento == "Conta a Pagar")
                {
                    nomeLog = "CONTAS A PAGAR";
                }
                else if (fixacao.TipoDeDocumento == "Conta a Receber")
                {
                    nomeLog = "CONTAS A RECEBER";
                }
                else if (fixacao.TipoDeDocumento == "Ordem de Compra")
                {
                    nomeLog = "ORDENS DE COMPRAS";
                }
                new TransacaoRealizadaService().Salva(sessionId, nomeLog, "FIXAÇÃO DE CAMBIO", ids);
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
        public void CancelaFixacaoDeCambio(string sessionId, string tipoDeDocumento, List<int> idsDocumentos)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Cancellation reloads the documents from storage instead of trusting the caller,
                // sets each to EmAberto and saves them back.
                var documentos = new DocumentoEmMoedaEstrangeiraRepository().ListaDocumentos(tipoDeDocumento, idsDocumentos);
                foreach (var d in documentos)
                {
                    d.SituacaoDoCambio = SituacaoDeCambio.EmAberto;
                }
                new DocumentoEmMoedaEstrangeiraRepository().SalvaDocumentos(documentos);
                string nomeLog = String.Empty;
                if (tipoDeDocumento == "Conta a Pagar")
                {
                    nomeLog = "CONTAS A PAGAR";
                }
                else if (tipoDeDocumento == "Conta a Receber")
                {
                    nomeLog = "CONTAS A RECEBER";
                }
                else if (tipoDeDocumento == "Ordem de Compra")
                {
                    nomeLog = "ORDENS DE COMPRAS";
                }
                // No FixacaoDeCambioService call is made when cancelling; the audit entry lists
                // the ids exactly as the caller supplied them.
                new TransacaoRealizadaService().Salva(sessionId, nomeLog, "CANCELAMENTO DA FIXAÇÃO DE CAMBIO", idsDocumentos.ToArray());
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

        public Recibo ConsultaRecibo(string sessionId, string origem, int idOrigem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Looks a receipt up by origin name and origin id, not by the receipt's own id.
                return new ReciboRepository().ConsultaRecibo(origem, idOrigem);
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

        public Recibo SalvaRecibo(string sessionId, Recibo recibo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                string action = recibo.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The receipt passed in is saved and then returned as the same object, with
                // whatever Id the repository gave it.
                new ReciboRepository().SalvaRecibo(recibo);
                new TransacaoRealizadaService().Salva(sessionId, "RECIBOS", action, recibo.Id);
                WorkingUnit.CommitTransaction();
                return recibo;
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

        public void ExcluiRecibo(string sessionId, int idRecibo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Deletes by receipt id and logs the deletion with that id.
                new ReciboRepository().ExcluiRecibo(idRecibo);
                new TransacaoRealizadaService().Salva(sessionId, "RECIBOS", "EXCLUSÃO", idRecibo);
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

        public List<FaixaDePrazoDePagamentoBO> ListaFaixasDePrazosDePagamento(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Lists the payment-term ranges as business objects.
                return new FaixaDePrazoDePagamentoRepository().ListaFaixas();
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

        public FaixaDePrazoDePagamentoBO ConsultaFaixaDePrazoDePagamento(string sessionId, int idFaixa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Loads one range by id.
                return new FaixaDePrazoDePagamentoRepository().ConsultaFaixa(idFaixa);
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

        public FaixaDePrazoDePagamentoBO SalvaFaixaDePrazoDePagamento(string sessionId, FaixaDePrazoDePagamentoBO faixa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                string action = faixa.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The range validates itself before anything is written; if validation throws, the
                // transaction is rolled back.
                faixa.Valida();
                new FaixaDePrazoDePagamentoRepository().SalvaFaixa(faixa);
                new TransacaoRealizadaService().Salva(sessionId, "FAIXAS DE PRAZOS DE PAGAMENTO", action, faixa.Id);
                WorkingUnit.CommitTransaction();
                return faixa;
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

        public void ExcluiFaixaDePrazoDePagamento(string sessionId, int idFaixa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new FaixaDePrazoDePagamentoRepository().ExcluiFaixa(idFaixa);
                new TransacaoRealizadaService().Salva(sessionId, "FAIXAS DE PRAZOS DE PAGAMENTO", "EXCLUSÃO", idFaixa);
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

        public List<ContaAPagarComOrigensDTO> ListaContasAPagarComOrigens(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Builds the payables together with their origins through a builder; no filter is
                // applied here.
                return new ContaAPagarComOrigensBuilder().ListaContasAPagarComOrigens();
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

        public List<ContaAReceberComOrigensDTO> ListaContasAReceberComOrigens(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Receivables counterpart of the payables-with-origins listing.
                return new ContaAReceberComOrigensBuilder().ListaContasAReceberComOrigens();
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

        public SubstituicaoDeBaixasDTO ConsultaSubstituicaoDeBaixas(string sessionId, int idFornecedor)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Three separate queries for the same supplier (open payables, settlements and
                // title payments) are combined into one DTO for the substitution screen.
                return new SubstituicaoDeBaixasDTO()
                {
                    ContasAPagar = new ContaAPagarRepository().ListaContasAPagar(idFornecedor),
                    Baixas = new ContaAPagarRepository().ListaBaixas(idFornecedor),
                    Pagamentos = new MovimentacaoFinanceiraRepository().ListaPagamentosDeTitulos(idFornecedor)
                };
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

        public void SalvaSubstituicaoDeBaixas(string sessionId, 
                                              IEnumerable<SubstituicaoDeBaixasDTO.Baixa> baixasAExcluir,
                                              IEnumerable<SubstituicaoDeBaixasDTO.Baixa> baixasAIncluir)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Exclusions are applied before inclusions; an empty sequence skips its step, so
                // either list may be empty.
                PagamentoDeTitulosRepository repo = new PagamentoDeTitulosRepository();
                if(baixasAExcluir.Any())
                {
                    repo.SalvaSubstituicoesDeBaixasExclusao(baixasAExcluir);
                }
                if(baixasAIncluir.Any())
                {
                    repo.SalvaSubstituicoesDeBaixasInclusao(baixasAIncluir);
                }
                // Writes no audit entry; the commit covers both the exclusions and the inclusions.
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

        public List<CategoriaDeClienteFornecedorBO> ListaCategoriasDeClientesFornecedores(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Lists client and supplier categories.
                return new CategoriaDeClienteFornecedorRepository().ListaCategorias();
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

        public CategoriaDeClienteFornecedorBO ConsultaCategoriaDeClienteFornecedor(string sessionId, int idCategoria)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Loads one category by id.
                return new CategoriaDeClienteFornecedorRepository().ConsultaCategoria(idCategoria);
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

        public IdentificadorDTO SalvaCategoriaDeClienteFornecedor(string sessionId, CategoriaDeClienteFornecedorBO categoria)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                string action = categoria.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // A category with Id 0 is logged as "INCLUSÃO"; the id and TimeStamp returned come
                // from the category after the repository has saved it.
                new CategoriaDeClienteFornecedorRepository().SalvaCategoria(categoria);
                new TransacaoRealizadaService().Salva(sessionId, "CATEGORIAS DE CLIENTES E FORNECEDORES", action, categoria.Id);
                WorkingUnit.CommitTransaction();
                return new IdentificadorDTO(categoria.Id, categoria.TimeStamp);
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

        public void ExcluiCategoriaDeClienteFornecedor(string sessionId, int idCategoria)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Deletes by id and logs the deletion with that id.
                new CategoriaDeClienteFornecedorRepository().ExcluiCategoria(idCategoria);
                new TransacaoRealizadaService().Salva(sessionId, "CATEGORIAS DE CLIENTES E FORNECEDORES", "EXCLUSÃO", idCategoria);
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

        public AutorizacoesDePagamentoTree CarregaArvoreDeAutorizacoesDePagamento(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Loads the tree of dates used to browse payment authorizations; the period chosen
                // from it is what ListaAutorizacoesDePagamento takes.
                return new AutorizacaoDePagamentoRepository().CarregaArvoreDeDatas();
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

        public List<AutorizacaoDePagamentoProxy> ListaAutorizacoesDePagamento(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Lists authorization proxies between two dates, passed to the repository
                // unchanged.
                return new AutorizacaoDePagamentoRepository().ListaAutorizacoes(dataInicial, dataFinal);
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

        public AutorizacaoDePagamentoBO ConsultaAutorizacaoDePagamento(string sessionId, int idAutorizacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Loads one full authorization business object by id.
                return new AutorizacaoDePagamentoRepository().ConsultaAutorizacao(idAutorizacao);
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

        public IdentificadorDTO SalvaAutorizacaoDePagamento(string sessionId, AutorizacaoDePagamentoBO autorizacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                string action = autorizacao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The action is chosen from the incoming Id; the id and TimeStamp are returned
                // after the save.
                new AutorizacaoDePagamentoRepository().SalvaAutorizacao(autorizacao);
                new TransacaoRealizadaService().Salva(sessionId, "AUTORIZAÇÕES DE PAGAMENTO", action, autorizacao.Id);
                WorkingUnit.CommitTransaction();
                return new IdentificadorDTO(autorizacao.Id, autorizacao.TimeStamp);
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

        public void ExcluiAutorizacoesDePagamento(string sessionId, List<int> idsAutorizacoes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Deletes the whole batch in one repository call, and the audit entry covers every
                // id.
                new AutorizacaoDePagamentoRepository().ExcluiAutorizacoes(idsAutorizacoes);
                new TransacaoRealizadaService().Salva(sessionId, "AUTORIZAÇÕES DE PAGAMENTO", "EXCLUSÃO", idsAutorizacoes.ToArray());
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

        public void AutorizaPagamentos(string sessionId, List<int> idsAutorizacoes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Authorizes the whole list in one call; a failure rolls back the batch and its
                // audit entry together.
                new AutorizacaoDePagamentoRepository().AutorizaPagamentos(idsAutorizacoes);
                new TransacaoRealizadaService().Salva(sessionId, "AUTORIZAÇÕES DE PAGAMENTO", "AUTORIZAÇÃO DE PGTO", idsAutorizacoes.ToArray());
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

        public void DesautorizaPagamentos(string sessionId, List<int> idsAutorizacoes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Reverses authorization for the whole list, logged as "CANCELAMENTO AUTORIZAÇÃO
                // PGTO".
                new AutorizacaoDePagamentoRepository().DesautorizaPagamentos(idsAutorizacoes);
                new TransacaoRealizadaService().Salva(sessionId, "AUTORIZAÇÕES DE PAGAMENTO", "CANCELAMENTO AUTORIZAÇÃO PGTO", idsAutorizacoes.ToArray());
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

        public ProjecaoDeSaldoEmContaCorrenteDTO ConsultaProjecaoDeSaldoEmContaCorrente(string sessionId, DateTime dataDeReferencia, int idContaCorrente, int idAutorizacaoADesconsiderar)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Projects an account balance at a reference date while leaving out one
                // authorization, given by idAutorizacaoADesconsiderar.
                return new ProjecaoDeSaldoEmContaCorrenteService().ProjetaSaldo(dataDeReferencia, idContaCorrente, idAutorizacaoADesconsiderar);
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

        public BalancoFinanceiroBO ConsultaBalancoFinanceiro(string sessionId, FiltroDoBalancoFinanceiroDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Builds the financial balance sheet from the filter through
                // BalancoFinanceiroBuilder.
                return new BalancoFinanceiroBuilder().MontaBalanco(filtro);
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

        public ContratosDeMutuoContainerDTO ListaContratosDeMutuo(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Returns a container DTO of loan contracts rather than a plain list.
                return new ContratoDeMutuoRepository().ListaContratosDTO();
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

        public IdentificadorDTO SalvaContratoDeMutuo(string sessionId, ContratoDeMutuoDTO contrato)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var action = contrato.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The contract DTO is saved directly by the repository, and its id and TimeStamp
                // are returned afterwards.
                new ContratoDeMutuoRepository().SalvaContratoDTO(contrato);
                new TransacaoRealizadaService().Salva(sessionId, "AUTORIZAÇÕES DE PAGAMENTO", action, contrato.Id);
                WorkingUnit.CommitTransaction();
                return new IdentificadorDTO(contrato.Id, contrato.TimeStamp);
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

        public void ExcluiContratoDeMutuo(string sessionId, int idContrato)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Deletes by contract id and logs the deletion with that id.
                new ContratoDeMutuoRepository().ExcluiContrato(idContrato);
                new TransacaoRealizadaService().Salva(sessionId, "AUTORIZAÇÕES DE PAGAMENTO", "EXCLUSÃO", idContrato);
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

        public ContasAPagarVinculadasAContasAReceberDTO EmiteRelatorioDeContasAPagarVinculadasAContasAReceber(string sessionId, FiltroDeContasAPagarVinculadasAContasAReceberDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Only the audit entry is written here, but it needs a transaction to be
                // committed.
                WorkingUnit.StartTransaction();
                var relatorio = new ContasAPagarVinculadasAContasAReceberBuilder().EmiteRelatorio(filtro);
                // The normalizer's result is not used, so it works on the report object itself;
                // the count logged below is taken afterwards.
                ContasAPagarVinculadasAContasAReceberNormalizer.Normalize(relatorio);
                // Logged with id 0 because a listing has no single record; the detail text holds
                // the item count, such as "25 registros." for a 25-item report.
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR VINCULADAS A CONTAS A RECEBER", 
                                                      "LISTAGEM",
                                                      0,
                                                      String.Format("{0} registros.", relatorio.Itens.Count));
                WorkingUnit.CommitTransaction();
                return relatorio;
            }
            catch (Exception)
            {
                // This path only rethrows; FinalizeWork in the finally block still closes the
                // unit.
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }
        #endregion

        #region Vinculação de Contratos de Financiamento
        public List<ContratoDeFinanciamentoDTO> ListaContratosDeFinanciamentoDaEmpresaEFornecedor(string sessionId, int idEmpresa, int idFornecedor)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Lists the financing contracts for one company and supplier pair.
                return new ContratoDeFinanciamentoRepository().ListaContratosDaEmpresaEFornecedor(idEmpresa, idFornecedor);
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

        public void CriaContratoDeFinanciamentoEVinculaContasAPagar(string sessionId, ContratoDeFinanciamentoDTO contratoDTO, List<int> idsContasAPagar)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The factory builds the contract from the DTO with a new Repositorio, and the
                // contract is saved before the payables are linked to it.
                var contrato = new ContratoDeFinanciamentoFactory().CriaContrato(contratoDTO, new Repositorio());
                contrato.Salva();
                contrato.VinculaContasAPagar(idsContasAPagar);
                // The audit entry covers every linked payable and carries the contract number as
                // its detail.
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "VINCULAÇÃO COM CONTRATO DE FINANCIAMENTO", idsContasAPagar, contrato.NumeroDoContrato);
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

        public void VinculaContasAPagarAContratoDeFinanciamento(string sessionId, List<int> idsContasAPagar, int idContrato)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // A contract loaded by the repository is given a new Repositorio before
                // VinculaContasAPagar is called, just as the factory path gives one to a newly
                // built contract.
                var contrato = new ContratoDeFinanciamentoRepository().ConsultaContrato(idContrato);
                contrato.Repositorio = new Repositorio();
                contrato.VinculaContasAPagar(idsContasAPagar);
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "VINCULAÇÃO COM CONTRATO DE FINANCIAMENTO", idsContasAPagar, contrato.NumeroDoContrato);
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
        #endregion
    }
}
