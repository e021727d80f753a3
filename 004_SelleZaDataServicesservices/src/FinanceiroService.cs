/*
 * Exposes the financial operations (banks, clients and suppliers, current accounts, financial
 * events, transfers, statements, balance reconciliations, accounts payable and their classes,
 * receivable classes, title payments and service payment authorizations) as session-bound calls.
 * Each method first validates the session id, then opens a unit of work with WorkingUnit.Init and
 * hands the real work to a manager, repository, DAO, builder or nested service created for that
 * call. Methods that change data also open a transaction, usually write an audit record through
 * TransacaoRealizadaService inside it, commit, and roll back and rethrow on any exception.
 * WorkingUnit.FinalizeWork runs in a finally block in every method, so the unit of work is closed
 * whether the call returns or throws. Because the audit write shares the transaction with the
 * business write, a failure in either undoes both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.manager;
using BusinessObjects.service;
using BusinessObjects.repository;
using Domain.entity;
using Domain.bo;
using BusinessObjects.builder;
using Domain.dto;
using Domain.factory;
using BusinessObjects.dataContext;
using Domain.proxy;
using System.Data;
using Domain.normalizer;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// The class has no fields: per-call state lives in whatever WorkingUnit.Init sets up for the
    /// session, and in the managers and repositories each method creates afresh, so no object is
    /// shared between calls through this class.
    /// </summary>
    public class FinanceiroService : IFinanceiroService
    {
        #region Banco

        public Banco ConsultaBanco(string sessionId, int id)
        {
            // Validation runs outside the try, so a rejected session throws before Init; neither
            // FinalizeWork nor RollbackTransaction runs for it, because there is nothing yet to
            // close.
            SessionController.ValidateSession(sessionId);
            try
            {
                // Init must run before the manager is created and used, since the manager works
                // inside the unit of work opened here for this session.
                WorkingUnit.Init(sessionId);

                return new BancoManager().Consulta(id);
            }
            catch (Exception)
            {
                // The bare throw rethrows the original exception with its stack intact; there is
                // no rollback because this read never started a transaction.
                throw;
            }
            finally
            {
                // The finally block runs after the return value has been computed and also after
                // any exception, so the unit of work is closed on both paths.
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only listing: no transaction and no audit record, only the session check and unit
        /// of work around the manager call.
        /// </summary>
        public IEnumerable<Banco> ListaBancos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // The sequence from Lista is returned after FinalizeWork has run, so the caller
                // receives whatever BancoManager produced before the unit of work closed.
                return new BancoManager().Lista();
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
        /// Inserts or updates a bank and audits it in one transaction; the returned object is the
        /// one produced by BancoManager.Salva, not the argument.
        /// </summary>
        public Banco SalvaBanco(string sessionId, Banco banco)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction starts only after Init, and both the save and the audit record
                // below run inside it, so a failure in either one rolls back both.
                WorkingUnit.StartTransaction();

                // The operation label is read from the incoming Id before saving: a bank arriving
                // with Id 0 is logged as INCLUSÃO, any other Id as ALTERAÇÃO.
                string operacao = banco.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                banco = new BancoManager().Salva(banco);

                // The audit uses the Id of the object returned by Salva, which is the object the
                // method hands back to the caller.
                new TransacaoRealizadaService().Salva(sessionId, "BANCOS", operacao, banco.Id);

                WorkingUnit.CommitTransaction();

                return banco;
            }
            catch (Exception)
            {
                // Rollback comes before the rethrow so the save and the audit record are discarded
                // together; the caller still receives the original exception.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// The method only returns true; a failed deletion surfaces as an exception after rollback,
        /// never as false.
        /// </summary>
        public bool ExcluiBanco(string sessionId, Banco banco)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new BancoManager().Exclui(banco);

                // The audit record is written after the deletion, using the Id carried by the
                // argument, and inside the same transaction, so it is discarded if the deletion
                // fails.
                new TransacaoRealizadaService().Salva(sessionId, "BANCOS", "EXCLUSÃO", banco.Id);

                WorkingUnit.CommitTransaction();

                return true;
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
        /// Read-only uniqueness check delegated to BancoManager; no transaction is opened, so
        /// nothing is locked or audited.
        /// </summary>
        public bool UnicoCodigoDeBanco(string sessionId, Banco banco)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new BancoManager().UnicoCodigo(banco);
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
        /// Same shape as the code check above, delegating to BancoManager.UnicoNome; the rule for
        /// what counts as a duplicate name lives there.
        /// </summary>
        public bool UnicoNomeDeBanco(string sessionId, Banco banco)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new BancoManager().UnicoNome(banco);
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

        #endregion

        #region Cliente e fornecedor

        /// <summary>
        /// Saves a client or supplier and returns its identifier and timestamp instead of the whole
        /// object.
        /// </summary>
        public IdentificadorDTO SalvaClienteFornecedor(string sessionId, ClienteFornecedorBO clienteFornecedor)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                string operacao = clienteFornecedor.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // The municipality object is reloaded from IdMunicipio inside this unit of work
                // before saving, so the entity saved carries the Municipio found by the repository
                // rather than whatever Municipio the caller sent.
                clienteFornecedor.Municipio = new MunicipioRepository().ConsultaMunicipio(clienteFornecedor.IdMunicipio);

                new ClienteFornecedorRepository().SalvaClienteFornecedor(clienteFornecedor);

                // The identifier is built from Id and TimeStamp as they stand on the object after
                // the repository save, so the caller gets the values left by that save.
                IdentificadorDTO identificador = new IdentificadorDTO(clienteFornecedor.Id, clienteFornecedor.TimeStamp);

                // Operation label and audit Id follow the same rule as the other saves: Id 0 on
                // entry is logged as INCLUSÃO, anything else as ALTERAÇÃO.
                new TransacaoRealizadaService().Salva(sessionId, "CLIENTES E FORNECEDORES", operacao, clienteFornecedor.Id);

                WorkingUnit.CommitTransaction();

                return identificador;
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
        /// Deletes by id and audits with that same id; there is no return value, so success is
        /// signalled only by the absence of an exception.
        /// </summary>
        public void ExcluiClienteFornecedor(string sessionId, int idClienteFornecedor)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ClienteFornecedorRepository().ExcluiClienteFornecedor(idClienteFornecedor);

                new TransacaoRealizadaService().Salva(sessionId, "CLIENTES E FORNECEDORES", "EXCLUSÃO", idClienteFornecedor);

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
        /// Read-only query scoped to one agricultural-year id; no transaction or audit.
        /// </summary>
        public List<ClienteFornecedorProxy> ListaClientesComVendasAFaturar(string sessionId, int idAnoAgricola)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ClienteFornecedorRepository().ListaClientesComVendasAFaturar(idAnoAgricola);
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
        /// Updates e-mail addresses in bulk and writes one audit entry that covers all updated ids.
        /// </summary>
        public void AtualizaEmailsDeClientesFornecedores(string sessionId, List<AtualizacaoDeEmailDTO> atualizacoes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // All updates go through a single repository call inside the transaction, so if
                // any update throws, none of them is committed.
                new ClienteFornecedorRepository().AtualizaEmails(atualizacoes);

                // The ids are taken from the update list itself; an empty list gives an empty
                // array, and the audit call still runs with it.
                var idsDosClientesAtualizados = atualizacoes.Select(a => a.Id).ToArray();

                // One audit call with the array, rather than one call per client, records all of
                // the updated ids.
                new TransacaoRealizadaService().Salva(sessionId, "CLIENTES E FORNECEDORES", "ALTERAÇÃO", idsDosClientesAtualizados);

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

        public List<ClienteFornecedorBO> ListaClientesFornecedores(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ClienteFornecedorRepository().ListaClientesFornecedores();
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
        /// Replaces which clients are linked to a service-invoice model; the audit is filed under
        /// MODELOS DE DOCUMENTOS with the model id, not once per client.
        /// </summary>
        public void AtualizaVinculosDeClientesComModeloDeNFDeServicos(string sessionId, int idModelo, IEnumerable<int> idsClientesVinculados)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The whole list of linked client ids is passed in one call, so any reconciliation
                // between old and new links happens inside the repository.
                new ClienteFornecedorRepository().AtualizaVinculoComModeloDeNFDeServicos(idModelo, idsClientesVinculados);

                new TransacaoRealizadaService().Salva(sessionId, "MODELOS DE DOCUMENTOS", "ALTERAÇÃO", idModelo);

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

        #region Conta Corrente

        public ContaCorrenteBO ConsultaContaCorrente(string sessionId, int idConta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // ConsultaConta returns the business object directly; no audit record is written
                // for this lookup.
                return new ContaCorrenteRepository().ConsultaConta(idConta);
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
        /// Returns true only after the commit; any failure rolls back the deletion and its audit
        /// record and is rethrown.
        /// </summary>
        public bool ExcluiContaCorrente(string sessionId, int idConta)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ContaCorrenteRepository().ExcluiConta(idConta);

                new TransacaoRealizadaService().Salva(sessionId, "CONTAS CORRENTES", "EXCLUSÃO", idConta);

                WorkingUnit.CommitTransaction();

                return true;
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
        /// Saves a current account and returns the same instance it received.
        /// </summary>
        public ContaCorrenteBO SalvaContaCorrente(string sessionId, ContaCorrenteBO contaCorrente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                string operacao = contaCorrente.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // SalvaConta's result is not used; the audit and the return value rely on the
                // contaCorrente instance as it stands after this call, including the Id the audit
                // logs.
                new ContaCorrenteRepository().SalvaConta(contaCorrente);

                // For a new account, the Id logged here is the value SalvaConta left on the
                // object, while the label INCLUSÃO comes from the Id 0 read earlier.
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS CORRENTES", operacao, contaCorrente.Id);

                WorkingUnit.CommitTransaction();

                return contaCorrente;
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

        public List<ContaCorrenteBO> ListaContasCorrentes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ContaCorrenteRepository().ListaContas();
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
        /// Reads the permitted accounts through the repository inside the unit of work; no
        /// transaction is opened.
        /// </summary>
        public List<ContaCorrenteBO> ListaContasCorrentesPermitidas(string sessionId, int idUsuario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ContaCorrenteRepository().ListaContasPermitidas();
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
        /// Read-only: active bank accounts, filtered by the repository.
        /// </summary>
        public List<ContaCorrenteBO> ListaContasCorrentesBancariasAtivas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ContaCorrenteRepository().ListaContasBancariasAtivas();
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
        /// Read-only list of accounts with a collection contract for one company id.
        /// </summary>
        public List<ContaCorrenteBO> ListaContasCorrentesComContratoDeCobranca(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContaCorrenteRepository().ListaContasComContratoDeCobranca(idEmpresa);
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
        /// Read-only list of accounts eligible for deposits for one company id.
        /// </summary>
        public List<ContaCorrenteBO> ListaContasCorrentesParaDeposito(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContaCorrenteRepository().ListaContasParaDeposito(idEmpresa);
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
        /// Returns the collection licence text held by the repository for the given account; no
        /// audit.
        /// </summary>
        public string ConsultaLicencaCobranca(string sessionId, int idContaCorrente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContaCorrenteRepository().ConsultaLicencaCobranca(idContaCorrente);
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

        #endregion

        #region Eventos Financeiros

        /// <summary>
        /// Goes straight to the DAO with no manager layer; no transaction is opened for the read.
        /// </summary>
        public EventoFinanceiro ConsultaEventoFinanceiro(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new EventoFinanceiroDAO().Consulta(id);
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
        /// Read-only listing straight from the DAO.
        /// </summary>
        public IEnumerable<EventoFinanceiro> ListaEventosFinanceiros(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new EventoFinanceiroDAO().Lista();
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
        /// Deletion goes through the static generic DAO&lt;EventoFinanceiro&gt;.Delete, while
        /// saving below uses an EventoFinanceiroDAO instance; both run inside this method's
        /// transaction.
        /// </summary>
        public bool ExcluiEventoFinanceiro(string sessionId, EventoFinanceiro evento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                DAO<EventoFinanceiro>.Delete(evento);

                // The audit Id is read from the argument after deletion, so the caller's object
                // must carry the Id of the stored event.
                new TransacaoRealizadaService().Salva(sessionId, "EVENTOS FINANCEIROS", "EXCLUSÃO", evento.Id);

                WorkingUnit.CommitTransaction();

                return true;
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
        /// The returned event is the one produced by EventoFinanceiroDAO.Salva; the audit records
        /// that object's Id.
        /// </summary>
        public EventoFinanceiro SalvaEventoFinanceiro(string sessionId, EventoFinanceiro evento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                string operacao = evento.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                evento = new EventoFinanceiroDAO().Salva(evento);

                new TransacaoRealizadaService().Salva(sessionId, "EVENTOS FINANCEIROS", operacao, evento.Id);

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

        #endregion

        #region Movimentacao Financeira

        /// <summary>
        /// Read-only list of appropriations for one entry id, built by the manager.
        /// </summary>
        public List<MovimentacaoFinanceiraDTO.ApropriacaoDTO> ListaApropriacoesDeMovimentacao(string sessionId, int idLancamento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentacaoFinanceiraManager().GetApropriacoes(idLancamento);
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
        /// Despite its name, the method labels the audit ALTERAÇÃO when the incoming movement
        /// already has an Id; the save itself is decided by the manager.
        /// </summary>
        public MovimentacaoFinanceira SalvaNovaMovimentacaoFinanceira(string sessionId, MovimentacaoFinanceira movimentacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                string operacao = movimentacao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                movimentacao = new MovimentacaoFinanceiraManager().SalvaNovaMovimentacaoFinanceira(movimentacao);

                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", operacao, movimentacao.Id);

                WorkingUnit.CommitTransaction();

                return movimentacao;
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
        /// Read-only check on whether the account already has an opening-balance movement.
        /// </summary>
        public bool PossuiMovimentacaoFinanceiraDeSaldoInicial(string sessionId, int idContaCorrente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentacaoFinanceiraManager().PossuiMovimentacaoFinanceiraDeSaldoInicial(idContaCorrente);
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

        public TransferenciaEntreContasDTO ConsultaTransferenciaEntreContas(string sessionId, int idTransferencia)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // Returns the DTO form of a stored transfer; the same repository call is used
                // again by the deletion below to rebuild the transfer.
                return new TransferenciaEntreContasRepository().ConsultaTransferenciaDTO(idTransferencia);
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

        public TransferenciaEntreContasDTO ConsultaUltimaTransferenciaEntreContas(string sessionId, int idTipoDeTransferencia, int idEmpresaDeOrigem, int idEmpresaDeDestino)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // Looks up the most recent transfer matching a transfer type and an origin and
                // destination company pair; no audit.
                return new TransferenciaEntreContasRepository().ConsultaUltimaTransferenciaDTO(idTipoDeTransferencia, idEmpresaDeOrigem, idEmpresaDeDestino);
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
        /// A transfer becomes two financial movements, one on the origin account and one on the
        /// destination, so each branch writes two audit entries.
        /// </summary>
        public void SalvaTransferenciaEntreContas(string sessionId, TransferenciaEntreContasDTO transferenciaDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Id 0 means a new transfer: the factory builds the business object and Transfere
                // creates the movements; any other Id goes through Atualiza.
                if (transferenciaDTO.Id == 0)
                {
                    // A new Repositorio is handed to the factory, so the transfer object reads
                    // whatever it needs through that repository inside this unit of work.
                    TransferenciaEntreContasBO transferencia = new TransferenciaEntreContasFactory().CriaTransferencia(transferenciaDTO, new Repositorio());
                    transferencia.Transfere();
                    // The two movement ids are read after Transfere, when the business object
                    // holds the origin and destination movements it created.
                    new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "INCLUSÃO", transferencia.MovimentacaoFinanceiraDeOrigem.Id);
                    new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "INCLUSÃO", transferencia.MovimentacaoFinanceiraDeDestino.Id);
                }
                else
                {
                    TransferenciaEntreContasBO transferencia = new TransferenciaEntreContasFactory().CriaTransferencia(transferenciaDTO, new Repositorio());
                    // Atualiza works on the factory-built object for an existing transfer; the two
                    // ALTERAÇÃO entries use the movement ids it holds afterwards.
                    transferencia.Atualiza();
                    new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "ALTERAÇÃO", transferencia.MovimentacaoFinanceiraDeOrigem.Id);
                    new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "ALTERAÇÃO", transferencia.MovimentacaoFinanceiraDeDestino.Id);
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
        /// The transfer is rebuilt from stored data by id, not from caller data, before Exclui
        /// runs.
        /// </summary>
        public void ExcluiTransferenciaEntreContas(string sessionId, int idTransferencia)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Reloading the DTO makes the deletion work on the stored origin and destination
                // movements, so a caller cannot steer which movements are removed.
                TransferenciaEntreContasDTO transferenciaDTO = new TransferenciaEntreContasRepository().ConsultaTransferenciaDTO(idTransferencia);

                TransferenciaEntreContasBO transferencia = new TransferenciaEntreContasFactory().CriaTransferencia(transferenciaDTO, new Repositorio());

                transferencia.Exclui();
                // The movement ids are read from the business object after Exclui, and each gets
                // its own EXCLUSÃO entry in the same transaction.
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "EXCLUSÃO", transferencia.MovimentacaoFinanceiraDeOrigem.Id);
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "EXCLUSÃO", transferencia.MovimentacaoFinanceiraDeDestino.Id);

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

        #region Extrato de Conta-Corrente

        /// <summary>
        /// Builds a statement from the filter and records a listing audit entry; the transaction
        /// exists only so that the audit write is committed.
        /// </summary>
        public ExtratoDeContaCorrente MontaExtratoDeContaCorrente(string sessionId, FiltroDoExtratoDeContaCorrente filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The builder runs inside the transaction, before the audit record that reports
                // its count.
                ExtratoDeContaCorrente extrato = new ExtratoDeContaCorrenteBuilder().MontaExtrato(filtro);

                // The audit uses Id 0 and a text with the movement count; a statement holding 12
                // movements is logged as "12 registros.".
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "LISTAGEM", 0, string.Format("{0} registros.", extrato.Movimentacoes.Count));

                WorkingUnit.CommitTransaction();

                return extrato;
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

        #endregion

        #region Conciliacao

        /// <summary>
        /// The manager is used through static methods; the user id is passed through to GetDTO.
        /// </summary>
        public ConciliacaoDeSaldoDTO ConsultaConciliacaoDeSaldo(string sessionId, int idContaCorrente, int idUsuario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return ConciliacaoDeSaldoManager.GetDTO(idContaCorrente, idUsuario);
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
        /// Same static manager, keyed by account and a date instead of a user.
        /// </summary>
        public ConciliacaoDeSaldoDTO ConsultaConciliacaoDeSaldoPorData(string sessionId, int idContaCorrente, DateTime data)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return ConciliacaoDeSaldoManager.GetDTOByData(idContaCorrente, data);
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
        /// Saves a reconciliation and audits it under MOVIMENTAÇÃO FINANCEIRA with a dedicated
        /// operation label.
        /// </summary>
        public ConciliacaoDeSaldoDTO SalvaConciliacaoDeSaldo(string sessionId, ConciliacaoDeSaldoDTO conciliacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Save returns a DTO, and the audit takes IdConciliacaoDeSaldo from that returned
                // value, which is also what the caller receives.
                conciliacao = ConciliacaoDeSaldoManager.Save(conciliacao);

                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "CONCILIAÇÃO DE SALDO", conciliacao.IdConciliacaoDeSaldo);

                WorkingUnit.CommitTransaction();

                return conciliacao;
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
        /// Read-only list of the reconciliations recorded for one account.
        /// </summary>
        public List<ConciliacaoDeSaldoProxy> ListaConciliacoesDeSaldoDaConta(string sessionId, int idContaCorrente)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ConciliacaoDeSaldoRepository().ListaConciliacoesDaConta(idContaCorrente);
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

        public void ExcluiConciliacaoDeSaldo(string sessionId, int idConciliacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Deletes by id; the audit uses that same id with its own operation label,
                // distinct from a plain EXCLUSÃO.
                new ConciliacaoDeSaldoRepository().ExcluiConciliacao(idConciliacao);

                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "EXCLUSÃO DE CONCILIAÇÃO", idConciliacao);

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

        #region Contas a Pagar

        /// <summary>
        /// Builds a payables summary for one company and logs a listing with Id 0 and the text
        /// "Resumo".
        /// </summary>
        public ResumoDeContasAPagarDTO ListaResumoDeContasAPagar(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                ResumoDeContasAPagarDTO resumo = new ResumoDeContasAPagarBuilder().MontaResumo(idEmpresa);

                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "LISTAGEM", 0, "Resumo");

                WorkingUnit.CommitTransaction();

                return resumo;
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
        /// Lists payables by filter, post-processes them, and logs the count of items returned.
        /// </summary>
        public ContasAPagarDTO ListaContasAPagar(string sessionId, FiltroContasAPagarDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                ContasAPagarDTO list = new ContaAPagarRepository().ListaContasAPagar(filtro);

                // Normalization runs before counting, and whether notes stay visible comes from
                // the filter's ObservacoesVisiveis flag.
                ContasAPagarNormalizer.Normalize(list, filtro.ObservacoesVisiveis);

                // The count logged is that of Itens after normalization; 30 items would be logged
                // as "30 registros.".
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "LISTAGEM", 0, string.Format("{0} registros.", list.Itens.Count));

                WorkingUnit.CommitTransaction();

                return list;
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
        /// Loads specific payables by id and logs a listing entry with the count of accounts found.
        /// </summary>
        public List<ContaAPagar> ListaContasAPagarIdentificadas(string sessionId, IEnumerable<int> idsContasAPagar)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // ToList turns the caller's sequence into a list before the manager receives it.
                List<ContaAPagar> list = new ContasAPagarManager().Lista(idsContasAPagar.ToList());

                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "LISTAGEM", 0, string.Format("{0} registros. {1} identificadores", list.Count, idsContasAPagar));

                WorkingUnit.CommitTransaction();

                return list;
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
        /// Saves a single payable together with the records that hang off it: reimbursable expense,
        /// forecasts, foreign-currency document, accounting entries, interest provision, exchange
        /// variation and the supplier-invoice record.
        /// </summary>
        public ContaAPagar SalvaContaAPagar(string sessionId, ContaAPagar contaAPagar)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Captured before any step below touches the object; Id 0 means insertion.
                string operacao = contaAPagar.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // For an existing payable the reimbursable expense tied to it is removed first; it
                // is created again further down only if a debit note id remains.
                if (contaAPagar.Id > 0)
                {
                    new NotaDeDebitoManager().ExcluiDespesaAReembolsar("Conta a Pagar", contaAPagar.Id);
                }

                // Forecasts are updated with the session object from SessionController before the
                // payable is saved.
                new AtualizadorDePrevisoesDeContasAPagar().AtualizaPrevisoes(new List<ContaAPagar> { contaAPagar }, SessionController.GetSession(sessionId));

                // For an existing payable with no foreign-currency document, or one with Id 0, the
                // stored document is deleted; a payable with Id 42 and a null document triggers
                // ExcluiDocumento("Conta a Pagar", 42).
                if (contaAPagar.Id > 0 && (contaAPagar.DocumentoEmMoedaEstrangeira == null || contaAPagar.DocumentoEmMoedaEstrangeira.Id == 0))
                {
                    new DocumentoEmMoedaEstrangeiraRepository().ExcluiDocumento("Conta a Pagar", contaAPagar.Id);
                }

                // The stored exchange-variation entry of an existing payable is removed on each
                // save; a new one is created below only when the current values call for it.
                if (contaAPagar.Id > 0)
                {
                    new LancamentoContabilRepository().Exclui("Variação cambial de conta a pagar", contaAPagar.Id);
                }

                // The debit note id and the foreign-currency document are kept aside because both
                // are needed after the manager save, whatever it leaves on those properties.
                int? idNotaDeDebito = contaAPagar.IdNotaDeDebito;

                DocumentoEmMoedaEstrangeira documento = contaAPagar.DocumentoEmMoedaEstrangeira;

                // After this call the object carries the Id used by all following steps, including
                // for a payable that arrived with Id 0.
                new ContasAPagarManager().Salva(contaAPagar);

                // Writes back the debit note id held before the save, overriding whatever Salva
                // left on the property.
                contaAPagar.IdNotaDeDebito = idNotaDeDebito;

                // The accounting entry is linked to the payable through IdOrigem, which can only
                // be set once the payable has its Id.
                contaAPagar.LancamentoContabil.IdOrigem = contaAPagar.Id;

                // An entry with partidas is saved; an entry without partidas but with Id above 0
                // is deleted; with neither, nothing is done.
                if (contaAPagar.LancamentoContabil.Partidas.Any())
                {
                    new LancamentoContabilRepository().Salva(contaAPagar.LancamentoContabil);
                }
                else if (contaAPagar.LancamentoContabil.Id > 0)
                {
                    new LancamentoContabilRepository().Exclui(contaAPagar.LancamentoContabil);
                }

                // Zero provisioned interest while a debit account for the provision is set means
                // any stored interest-provision entry for this payable is removed.
                if (contaAPagar.ValorDosJurosProvisionados == 0 && contaAPagar.CodigoDaContaDeDebitoDaProvisaoDeJuros > 0)
                {
                    new LancamentoContabilRepository().Exclui("ProvisaoDeJuros", contaAPagar.Id);
                }

                // Any positive provisioned interest is booked by the manager, which runs after the
                // payable save so it can use the payable's Id.
                if (contaAPagar.ValorDosJurosProvisionados > 0)
                {
                    new ContasAPagarManager().ContabilizaProvisaoDeJuros(contaAPagar);
                }

                // The unrealized part is the variation minus the part already paid: 150 minus 100
                // leaves 50 and creates an entry, while 100 minus 100 leaves 0 and creates none.
                decimal variacaoCambial = contaAPagar.ValorDaVariacaoCambial - contaAPagar.ValorDaVariacaoCambialPaga;

                // A variation entry is built only when the payable also has accounting partidas;
                // the parametrized accounts are loaded only in that case.
                if (variacaoCambial != 0 && contaAPagar.LancamentoContabil.Partidas.Any())
                {
                    var contasParametrizadas = new ContaContabilRepository().ListaContasParametrizadas();

                    LancamentoContabilBO lancamentoDeVariacaoCambial = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(contaAPagar, contasParametrizadas);

                    new LancamentoContabilRepository().Salva(lancamentoDeVariacaoCambial);
                }

                // When a supplier invoice is linked, a record built by its factory is saved with
                // the unit of work's database handle, inside this transaction.
                if (contaAPagar.IdNotaFiscal > 0)
                {
                    IxverencaoDeNotaFiscalDeFornecedor ixverencao = new IxverencaoDeNotaFiscalDeFornecedorFactory().Cria(contaAPagar);
                    BasicDAO<IxverencaoDeNotaFiscalDeFornecedor>.Save(WorkingUnit.GetDb(), ixverencao);
                }

                // The condition holds only when the debit note id has a value other than zero; for
                // example 7 passes, while null and 0 do not.
                if (contaAPagar.IdNotaDeDebito != null && (contaAPagar.IdNotaDeDebito != 0 || contaAPagar.IdNotaDeDebito == null))
                {
                    new NotaDeDebitoManager().LancaDespesaAReembolsar(contaAPagar);
                }

                // The document kept aside before the save is tied to the payable's Id, which for a
                // new payable exists only after the save, and then stored.
                if (documento != null)
                {
                    documento.IdDocumento = contaAPagar.Id;
                    new DocumentoEmMoedaEstrangeiraRepository().SalvaDocumento(documento);
                }

                // Logged last, after all dependent records, so a failure in any of them rolls back
                // the audit as well.
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", operacao, contaAPagar.Id);

                WorkingUnit.CommitTransaction();

                return contaAPagar;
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
        /// Saves a payable split into installments, or a split of an existing one when
        /// isDesdobramento is true, and returns the payables the manager created.
        /// </summary>
        public List<ContaAPagar> SalvaContaAPagarParcelada(string sessionId, ContaAPagar contaAPagar, List<ParcelaDTO> parcelas, bool isDesdobramento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Every following step works on this returned list, not on the template argument.
                List<ContaAPagar> contas = new ContasAPagarManager().Salva(contaAPagar, parcelas, isDesdobramento);

                // HACK [DESNORMALIZACAO de ID de nota de debito]
                if (contaAPagar.IdNotaDeDebito != null && (contaAPagar.IdNotaDeDebito != 0 || contaAPagar.IdNotaDeDebito == null))
                {
                    // Each installment gets the template's debit note id and description, then its
                    // own reimbursable expense; three installments produce three expense launches.
                    foreach (ContaAPagar conta in contas)
                    {
                        conta.IdNotaDeDebito = contaAPagar.IdNotaDeDebito;
                        conta.DescricaoDaNotaDeDebito = contaAPagar.DescricaoDaNotaDeDebito;
                        new NotaDeDebitoManager().LancaDespesaAReembolsar(conta);
                    }
                }

                // Only installments that carry a foreign-currency document are collected, and they
                // are saved in a single call.
                var documentos = contas.Where(c => c.DocumentoEmMoedaEstrangeira != null).Select(c => c.DocumentoEmMoedaEstrangeira).ToList();

                if (documentos.Any())
                {
                    new DocumentoEmMoedaEstrangeiraRepository().SalvaNovosDocumentos(documentos);
                }

                // Whether variation entries are created is decided once from the template's
                // values, then one entry is built for each installment.
                if (contaAPagar.ValorDaVariacaoCambial != 0 && contaAPagar.LancamentoContabil.Partidas.Any())
                {
                    var lancamentos = new List<LancamentoContabilBO>();

                    var contasParametrizadas = new ContaContabilRepository().ListaContasParametrizadas();

                    foreach (ContaAPagar conta in contas)
                    {
                        LancamentoContabilBO lancamentoDeVariacaoCambial = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(conta, contasParametrizadas);
                        lancamentos.Add(lancamentoDeVariacaoCambial);
                    }

                    // All variation entries are saved together through the list overload.
                    new LancamentoContabilRepository().Salva(lancamentos);
                }

                // The operation label depends only on the flag; all installment ids go into one
                // audit call.
                string operacao = isDesdobramento ? "DESDOBRAMENTO" : "INCLUSÃO";
                int[] ids = contas.Select(c => c.Id).ToArray();
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", operacao, ids);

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
        /// Creates a series of recurring payables from one template according to frequency,
        /// recurrence count and starting installment, and returns the created payables.
        /// </summary>
        public List<ContaAPagar> SalvaContaAPagarRecorrente(string sessionId, ContaAPagar contaAPagar, string frequencia, int recorrencia, int parcelaInicial)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                List<ContaAPagar> contas = new ContasAPagarManager().Salva(contaAPagar, frequencia, recorrencia, parcelaInicial);

                // The template's foreign-currency document is copied once for each created
                // payable, with the factory binding each copy to that payable's Id.
                if (contaAPagar.DocumentoEmMoedaEstrangeira != null)
                {
                    var documentos = new List<DocumentoEmMoedaEstrangeira>();

                    foreach (ContaAPagar conta in contas)
                    {
                        var documento = new DocumentoEmMoedaEstrangeiraFactory().Cria(contaAPagar.DocumentoEmMoedaEstrangeira, conta.Id);
                        documentos.Add(documento);
                    }

                    new DocumentoEmMoedaEstrangeiraRepository().SalvaNovosDocumentos(documentos);
                }

                // One list gathers the regular entries and the variation entries so that they are
                // saved in a single call below.
                List<LancamentoContabilBO> lancamentos = new List<LancamentoContabilBO>();

                if (contaAPagar.LancamentoContabil.Partidas.Any())
                {
                    foreach (ContaAPagar conta in contas)
                    {
                        // Each payable receives its own entry built from the template entry, and
                        // that entry is also added to the list to be saved.
                        conta.LancamentoContabil = new LancamentoContabilFactory().Cria(contaAPagar.LancamentoContabil, conta);
                        lancamentos.Add(conta.LancamentoContabil);
                    }
                }

                // Variation entries require both partidas on the template entry and a non-zero
                // variation; with 4 payables and both conditions met, 8 entries are saved in
                // total.
                if (contaAPagar.LancamentoContabil.Partidas.Any() && contaAPagar.ValorDaVariacaoCambial != 0)
                {
                    var contasParametrizadas = new ContaContabilRepository().ListaContasParametrizadas();

                    foreach (ContaAPagar conta in contas)
                    {
                        LancamentoContabilBO lancamentoDeVariacaoCambial = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(conta, contasParametrizadas);
                        lancamentos.Add(lancamentoDeVariacaoCambial);
                    }
                }

                // With no entries at all the repository is not called.
                if (lancamentos.Any())
                {
                    new LancamentoContabilRepository().Salva(lancamentos);
                }

                int[] ids = contas.Select(c => c.Id).ToArray();
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "INCLUSÃO", ids);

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
        /// Deletes a set of payables after checking that all of them exist and none comes from a
        /// source that must be cancelled elsewhere.
        /// </summary>
        public void ExcluiContasAPagar(string sessionId, IEnumerable<int> idsContasAPagar)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The sequence of ids is enumerated here and again by each later use, including
                // Count, the deletions and the audit.
                List<ContaAPagar> contas = new ContaAPagarRepository().ListaContasAPagarEntity(idsContasAPagar);

                // If ids 5, 6 and 7 are requested but only 5 and 6 are found, 2 differs from 3 and
                // the whole deletion is refused.
                if ( contas.Count != idsContasAPagar.Count() )
                {
                    throw new Exception("Uma ou mais contas a pagar não foram encontradas!");
                }

                // The origin checks run before any deletion; the first origin found decides which
                // message is thrown.
                if (contas.Any(c => c.Origem == "FreteDeCompra"))
                {
                    throw new Exception("Há contas originadas em fretes de compras. Para excluí-las, cancele as respectivas autorizações de pagamento dos fretes!");
                }

                if (contas.Any(c => c.Origem == "FreteDeGraos"))
                {
                    throw new Exception("Há contas originadas em fretes de grãos. Para excluí-las, cancele as respectivas autorizações de pagamento dos fretes!");
                }

                if (contas.Any(c => c.Origem == "Servicos"))
                {
                    throw new Exception("Há contas originadas em ordens de serviços. Para excluí-las, cancele as respectivas autorizações de pagamento de serviços!");
                }

                // Payroll payables block the deletion only when their value is non-zero; a
                // zero-valued payroll payable can be deleted.
                if (contas.Any(c => c.Origem == "Folha Pgto" && c.Valor != 0))
                {
                    throw new Exception("Há contas vinculadas à folha de pagamento!");
                }

                //Deleta os reembolsos originados nas contas caso existam.
                List<int> idsContasPorNotaDeDebito = contas.Where(c => c.IdNotaDeDebito > 0 && c.IdNotaDeDebito != null)
                                                                .Select(c => c.Id)
                                                                .ToList();
                // Only payables whose debit note id is above zero have their reimbursable expenses
                // removed, in a single call.
                if (idsContasPorNotaDeDebito.Any())
                {
                    new NotaDeDebitoManager().ExcluiDespesasAReembolsar("Conta a Pagar", idsContasPorNotaDeDebito);
                }

                List<int> idsContasPorDocumentosEmMoedaEstrangeira = contas.Where(c => c.IdMoeda > 0)
                                                                            .Select(c => c.Id)
                                                                            .ToList();
                // Payables with a currency id above zero have their foreign-currency documents
                // removed first.
                if (idsContasPorDocumentosEmMoedaEstrangeira.Any())
                {
                    new DocumentoEmMoedaEstrangeiraRepository().ExcluiDocumentos("Conta a Pagar", idsContasPorDocumentosEmMoedaEstrangeira);
                }

                // The main accounting entries are removed for every requested id, with no filter.
                new LancamentoContabilRepository().Exclui("ContasAPagar", idsContasAPagar);

                List<int> idsDevidoAProvisaoDeJuros = contas.Where(c => c.ValorDosJurosProvisionados != 0).Select(c => c.Id).ToList();
                // Interest-provision and exchange-variation entries are removed only for payables
                // whose respective values are non-zero.
                if (idsDevidoAProvisaoDeJuros.Any())
                {
                    new LancamentoContabilRepository().Exclui("ProvisaoDeJuros", idsDevidoAProvisaoDeJuros);
                }

                List<int> idsDevidoAVariacaoCambial = contas.Where(c => c.ValorDaVariacaoCambial != 0).Select(c => c.Id).ToList();
                if (idsDevidoAVariacaoCambial.Any())
                {
                    new LancamentoContabilRepository().Exclui("Variação cambial de conta a pagar", idsDevidoAVariacaoCambial);
                }

                // Supplier-invoice records are removed before the payables themselves, so no
                // dependent rows remain when the payables go.
                new ContaAPagarRepository().ExcluiIxverencoesDeContasAPagarComNotasFiscaisDeFornecedores(idsContasAPagar);
                // This step receives the loaded entities, not the ids, so it acts on what was
                // found and checked above.
                new ContaAPagarRepository().ExcluiContasAPagar(contas);

                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "EXCLUSÃO", idsContasAPagar);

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
        /// A plain lookup that still opens a transaction, because it writes a CONSULTA audit entry
        /// with the requested id.
        /// </summary>
        public ContaAPagar ConsultaContaAPagar(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                ContaAPagar conta = new ContasAPagarManager().Consulta(id);

                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "CONSULTA", id);

                WorkingUnit.CommitTransaction();

                return conta;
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
        /// Read-only list for one supplier, delegated to the manager.
        /// </summary>
        public List<ContaAPagar> ListaContasAPagarAIxverenr(string sessionId, int idFornecedor)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ContasAPagarManager().ListaContasAIxverenr(idFornecedor);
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
        /// Read-only: the repository assembles the payables with open balance for one company and
        /// supplier pair.
        /// </summary>
        public ContasAPagarParaIxverencaoDTO ListaContasAPagarComSaldoAIxverenr(string sessionId, int idEmpresa, int idFornecedor)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ContaAPagarRepository().ListaContasAPagarParaIxverencao(idEmpresa, idFornecedor);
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
        /// Changes the due date of the selected payables and audits all of their ids together.
        /// </summary>
        public void AlteraDataDeVencimentoContasAPagar(string sessionId, List<int> idsContasSelecionadas, DateTime dataDeVencimento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ContasAPagarManager().AlteraDataDeVencimento(idsContasSelecionadas, dataDeVencimento);

                // AsEnumerable gives the list the static type IEnumerable<int>, which selects the
                // audit overload that takes a sequence of ids.
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "ALTERAÇÃO", idsContasSelecionadas.AsEnumerable());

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
        /// Lists payables whose origin is "OrdemDeCompra" with the given order id.
        /// </summary>
        public IEnumerable<ContaAPagar> ListaContasAPagarDeOrdemDeCompra(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ContasAPagarManager().Lista("OrdemDeCompra", idOrdem);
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
        /// Merges several payables into one and returns the identifier of the merged result.
        /// </summary>
        public IdentificadorDTO ConsolidaContasAPagar(string sessionId, ContaAPagar contaConsolidada, List<int> idsContasDeOrigem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The manager returns the consolidated payable; its Id and TimeStamp feed both the
                // audit entry and the returned identifier.
                contaConsolidada = new ContasAPagarManager().Consolida(contaConsolidada, idsContasDeOrigem);

                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "CONSOLIDAÇÃO", contaConsolidada.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(contaConsolidada.Id, contaConsolidada.TimeStamp);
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
        /// Read-only: the payables settled by one financial movement, read through the DAO.
        /// </summary>
        public IEnumerable<ContaAPagar> ListaContasPagasDaMovimentacao(string sessionId, int idMovimentacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ContaAPagarDAO().ListaContasPagas(idMovimentacao);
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
        /// Changes the cash-flow date of a single payable and logs it as ALTERAÇÃO.
        /// </summary>
        public void AlteraDataDeFluxoDeCaixaContaAPagar(string sessionId, int idContaAPagar, DateTime dataFluxoDeCaixa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ContasAPagarManager().AlteraDataDeFluxoDeCaixa(idContaAPagar, dataFluxoDeCaixa);

                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "ALTERAÇÃO", idContaAPagar);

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
        /// Read-only list of payable forecasts for one supplier.
        /// </summary>
        public List<PrevisaoDeContaAPagarProxy> ListaPrevisoesDeFornecedor(string sessionId, int idFornecedor)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ContaAPagarRepository().ListaPrevisoesDeFornecedor(idFornecedor);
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
        /// Read-only: the origin of each requested payable, returned as DTOs.
        /// </summary>
        public List<OrigemDeContaAPagarDTO> ListaOrigensDeContasAPagar(string sessionId, IEnumerable<int> idsContasAPagar)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ContaAPagarRepository().ListaOrigensDeContasAPagar(idsContasAPagar);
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
        /// Stores the barcode and logs an ALTERAÇÃO entry whose text states that a barcode was
        /// entered.
        /// </summary>
        public void SalvaCodigoDeBarrasDeContaAPagar(string sessionId, int idContaAPagar, string codigoDeBarras)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ContaAPagarRepository().SalvaCodigoDeBarras(idContaAPagar, codigoDeBarras);

                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "ALTERAÇÃO", idContaAPagar, "Informou código de barras");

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

        public void SalvaTagsDeContasAPagar(string sessionId, Dictionary<int, string> tags1, Dictionary<int, string> tags2)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Both dictionaries are audited separately, and the text logged is the first value
                // of each. An empty dictionary, a tag set left unchanged, is not audited.
                new ContaAPagarRepository().SalvaTags(tags1, tags2);

                // The Any guard keeps First from throwing on an empty dictionary; the keys serve
                // as the payable ids of the audit entry.
                if (tags1.Any())
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "ALTERAÇÃO", tags1.Keys, tags1.First().Value);

                if (tags2.Any())
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "ALTERAÇÃO", tags2.Keys, tags2.First().Value);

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

        #region Classes de Contas a Pagar

        /// <summary>
        /// The form data is built by a static manager method; read-only.
        /// </summary>
        public ClassesDeContasAPagarDTO CarregaFormularioDeClassesDeContasAPagar(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return ClassesDeContasAPagarManager.GetDTO();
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
        /// Returns true only after the commit; the audit uses IdClasse from the argument.
        /// </summary>
        public bool ExcluiClassesDeContasAPagar(string sessionId, ClassesDeContasAPagarDTO.ClasseDTO classeDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                ClassesDeContasAPagarManager.DeleteClasseDeContaAPagar(classeDTO);

                new TransacaoRealizadaService().Salva(sessionId, "CLASSES DE CONTAS A PAGAR", "EXCLUSÃO", classeDTO.IdClasse);

                WorkingUnit.CommitTransaction();

                return true;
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
        /// Read-only uniqueness check on the class name, delegated to the static manager.
        /// </summary>
        public bool UnicoNomeDeClasseDeContaAPagar(string sessionId, ClassesDeContasAPagarDTO.ClasseDTO classeDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return ClassesDeContasAPagarManager.IsUniqueClasseDeContaAPagarNome(classeDTO);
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
        /// IdClasse 0 on entry means insertion; the audit takes IdClasse from the DTO the manager
        /// returns.
        /// </summary>
        public ClassesDeContasAPagarDTO.ClasseDTO SalvaClasseDeContaAPagar(string sessionId, ClassesDeContasAPagarDTO.ClasseDTO classeDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                string operacao = classeDTO.IdClasse == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                classeDTO = ClassesDeContasAPagarManager.SaveClasseDeContaAPagar(classeDTO);

                new TransacaoRealizadaService().Salva(sessionId, "CLASSES DE CONTAS A PAGAR", operacao, classeDTO.IdClasse);

                WorkingUnit.CommitTransaction();

                return classeDTO;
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

        #region Classes de Contas a Receber

        /// <summary>
        /// Mirrors the payable classes: a static manager method builds the form data; read-only.
        /// </summary>
        public ClassesDeContasAReceberDTO CarregaFormularioDeClassesDeContasAReceber(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return ClassesDeContasAReceberManager.GetDTO();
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
        /// Returns true only after the commit; the audit uses IdClasse from the argument.
        /// </summary>
        public bool ExcluiClassesDeContasAReceber(string sessionId, ClassesDeContasAReceberDTO.ClasseDTO classeDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                ClassesDeContasAReceberManager.DeleteClasseDeContaAReceber(classeDTO);

                new TransacaoRealizadaService().Salva(sessionId, "CLASSES DE CONTAS A RECEBER", "EXCLUSÃO", classeDTO.IdClasse);

                WorkingUnit.CommitTransaction();

                return true;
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
        /// Read-only name uniqueness check for receivable classes.
        /// </summary>
        public bool UnicoNomeDeClasseDeContaAReceber(string sessionId, ClassesDeContasAReceberDTO.ClasseDTO classeDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return ClassesDeContasAReceberManager.IsUniqueClasseDeContaAReceberNome(classeDTO);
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
        /// Same insert or update labelling as for payable classes, read from IdClasse before the
        /// save.
        /// </summary>
        public ClassesDeContasAReceberDTO.ClasseDTO SalvaClasseDeContaAReceber(string sessionId, ClassesDeContasAReceberDTO.ClasseDTO classeDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                string operacao = classeDTO.IdClasse == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                classeDTO = ClassesDeContasAReceberManager.SaveClasseDeContaAReceber(classeDTO);

                new TransacaoRealizadaService().Salva(sessionId, "CLASSES DE CONTAS A RECEBER", operacao, classeDTO.IdClasse);

                WorkingUnit.CommitTransaction();

                return classeDTO;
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

        #region Pagamento de Titulos

        /// <summary>
        /// No audit entry is written here; this method only wraps the payment service in a
        /// transaction.
        /// </summary>
        public PagamentoDeTitulosBO SalvaPagamentoDeTitulo(string sessionId, PagamentoDeTitulosBO lote)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The service is built with the session id and the batch; ExecutaPagamento does
                // the work and any auditing, inside this transaction.
                PagamentoDeTitulosService service = new PagamentoDeTitulosService(sessionId, lote);

                service.ExecutaPagamento();

                WorkingUnit.CommitTransaction();

                // The same batch instance is returned, so any changes the service made to it reach
                // the caller.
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
        /// The manager returns the payables affected by the cancellation; the audit uses the
        /// payable id carried by the payment.
        /// </summary>
        public List<ContaAPagar> CancelaPagamentoDeTitulo(string sessionId, PagamentoDeTitulo pagamento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                List<ContaAPagar> contas = new ContasAPagarManager().CancelaPagamento(pagamento);

                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "CANCELAMENTO DE BAIXA", pagamento.IdContaAPagar);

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
        /// Read-only check on whether a financial movement is a consolidated payment.
        /// </summary>
        public bool IsPagamentoConsolidado(string sessionId, int idMovimentacaoFinanceira)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ContasAPagarManager().IsPagamentoConsolidado(idMovimentacaoFinanceira);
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

        #endregion

        #region Baixa de Contas a Pagar Contra Adiantamento

        /// <summary>
        /// Writes no audit entry of its own; the nested service receives the session id and runs
        /// inside this transaction.
        /// </summary>
        public void SalvaBaixaDeContasAPagarContraAdiantamento(string sessionId, BaixaDeContasAPagarContraAdiantamentoBO formulario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new BaixaDeContasAPagarContraAdiantamentoService().ExecutaBaixa(sessionId, formulario);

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
        /// Cancellation is delegated the same way, keyed by the payment id, with rollback on
        /// failure.
        /// </summary>
        public void CancelaBaixaDeContasAPagarContraAdiantamento(string sessionId, int idPagamento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new BaixaDeContasAPagarContraAdiantamentoService().CancelaBaixa(sessionId, idPagamento);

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

        #region Autorizacao De Pagamento de Servicos

        /// <summary>
        /// Saves a service payment authorization and returns its identifier.
        /// </summary>
        public IdentificadorDTO SalvaAutorizacaoDePagamentoDeServicos(string sessionId, AutorizacaoDePagamentoDeServicosBO autorizacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new AutorizacaoDePagamentoDeServicosService().SalvaAutorizacao(autorizacao, sessionId);

                // Only "Frete de Compra" and "Frete de Grãos" get an audit entry here; any other
                // service type is saved without one.
                switch (autorizacao.TipoDeServico)
                {
                    case "Frete de Compra":
                        new TransacaoRealizadaService().Salva(sessionId, "FRETES DE COMPRAS", "AUTORIZAÇÃO DE PGTO", autorizacao.Id);
                        break;

                    case "Frete de Grãos":
                        new TransacaoRealizadaService().Salva(sessionId, "FRETES", "AUTORIZAÇÃO DE PGTO", autorizacao.Id);
                        break;
                }

                WorkingUnit.CommitTransaction();

                // The identifier is built after the commit from the Id and TimeStamp that
                // SalvaAutorizacao left on the object.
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

        /// <summary>
        /// Cancellation writes no audit entry here; the nested service receives the session id and
        /// runs inside this transaction.
        /// </summary>
        public void CancelaAutorizacaoDePagamentoDeServicos(string sessionId, int idAutorizacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new AutorizacaoDePagamentoDeServicosService().CancelaAutorizacao(idAutorizacao, sessionId);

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
