/*
 * Exposes agricultural control operations as methods of one service class, each taking a session
 * id as its first argument. The areas covered are operators, service orders, input applications,
 * service contracts, service payments, reports, input application sheets, field trees and
 * histories, rain gauges and rain records. Every method validates the session, opens a working
 * unit for that session and hands the work to a manager, repository or builder. Each method then
 * calls WorkingUnit.FinalizeWork in a finally block. Methods that write data also start a
 * transaction, record an audit entry through TransacaoRealizadaService (module name, action name
 * and affected ids), and then commit; an exception inside the try rolls back and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.builder;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using Domain.normalizer;
using Domain.proxy;
using Domain.view;


namespace SelleZaDataServices.services
{
    /// <summary>
    /// Holds no fields. Each call creates its own manager, repository or builder instances, so any
    /// state shared between calls lives behind the static SessionController and WorkingUnit calls.
    /// Every public method follows the same order: ValidateSession, Init, the work itself, then
    /// FinalizeWork. Write methods add StartTransaction after Init, CommitTransaction as the last
    /// step of the try, and RollbackTransaction in the catch.
    /// </summary>
    public class ControleAgricolaService:IControleAgricolaService
    {
        #region OPERADORES

        /// <summary>
        /// Returns the option lists used when editing operators, as built by
        /// OperadoresManager.ListaOpcoes. It writes nothing, so it opens no transaction.
        /// </summary>
        public OpcoesDeOperadoresDTO ConsultaOpcoesDeOperadores(string sessionId)
        {
            // Validation sits outside the try block. A rejected session therefore throws before
            // Init is called, and FinalizeWork in the finally block is never reached for it.
            SessionController.ValidateSession(sessionId);

            try
            {
                // Init has to run before the manager is created and used. The finally block pairs
                // it with FinalizeWork, so the working unit is closed both on success and when an
                // exception is rethrown.
                WorkingUnit.Init(sessionId);
                OperadoresManager manager = new OperadoresManager();
                OpcoesDeOperadoresDTO opcoes = manager.ListaOpcoes();
                return opcoes;
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception with its original stack trace, so callers
                // see where it was first raised.
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns operators as DTOs through OperadoresManager.ListaDTO. The sequence is handed
        /// back exactly as the manager produced it.
        /// </summary>
        public IEnumerable<OperadorDTO> ListaOperadoresDTO(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OperadoresManager manager = new OperadoresManager();
                return manager.ListaDTO();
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
        /// Returns operators as Operador entities through OperadoresManager.Lista, unlike
        /// ListaOperadoresDTO above, which returns DTOs.
        /// </summary>
        public IEnumerable<Operador> ListaOperadores(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OperadoresManager manager = new OperadoresManager();
                return manager.Lista();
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
        /// Asks OperadoresManager.IsUnico whether the given operator DTO is unique and returns that
        /// answer unchanged. Nothing is written, so no transaction is opened.
        /// </summary>
        public bool UnicoOperador(string sessionId, OperadorDTO operadorDto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OperadoresManager manager = new OperadoresManager();
                bool isUnico = manager.IsUnico(operadorDto);
                return isUnico;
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
        /// Saves an operator and records the audit entry in one transaction. The action name comes
        /// from the caller through tipoDeTransacao instead of being derived from the id, as some
        /// other save methods here do. The DTO returned by the manager replaces the one passed in,
        /// and its id is the one logged.
        /// </summary>
        public OperadorDTO SalvaOperador(string sessionId, OperadorDTO operadorDto, string tipoDeTransacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction starts only after Init, because it belongs to the working unit
                // that Init opened for this session.
                WorkingUnit.StartTransaction();

                OperadoresManager manager = new OperadoresManager();
                operadorDto = manager.Salva(operadorDto);

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                // The audit entry is written before the commit. If it throws, the catch block
                // rolls back the operator save as well, so a saved operator without its audit
                // record is never committed.
                transacaoRealizadaService.Salva(sessionId, "OPERADORES", tipoDeTransacao, operadorDto.Id);

                // Commit is the last step of the try. A failure anywhere before it reaches
                // RollbackTransaction instead.
                WorkingUnit.CommitTransaction();
                return operadorDto;
            }
            catch (Exception)
            {
                // Rollback happens before the rethrow. The finally block then runs FinalizeWork
                // whether or not the rollback itself succeeded.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes an operator and logs "EXCLUSÃO" under "OPERADORES". The id for the log is read
        /// from the caller's DTO after the manager's Exclui call.
        /// </summary>
        public void ExcluiOperador(string sessionId, OperadorDTO operadorDto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                OperadoresManager manager = new OperadoresManager();
                manager.Exclui(operadorDto);
                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "OPERADORES", "EXCLUSÃO", operadorDto.Id);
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

        #region ORDENS DE SERVIÇO

        /// <summary>
        /// Reads one service order as a DTO through OrdemDeServicoManager. ConsultaOrdemDeServico
        /// further down returns the same order as a business object through the repository instead.
        /// </summary>
        public OrdemDeServicoDTO ConsultaOrdemDeServicoDTO(string sessionId, int idOrdemDeServico)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                OrdemDeServicoManager manager = new OrdemDeServicoManager();
                OrdemDeServicoDTO ordem = manager.Consulta(idOrdemDeServico);
                return ordem;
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
        /// Lists service orders that have no requisition, as proxies built directly by
        /// OrdemDeServicoRepository.
        /// </summary>
        public List<OrdemDeServicoProxy> ListaOrdensDeServicoSemRequisicao(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OrdemDeServicoRepository repo = new OrdemDeServicoRepository();
                var ordens = repo.ListaOrdensSemRequisicao();
                return ordens;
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
        /// Saves a service order DTO through the manager and logs the caller-supplied action. Id is
        /// nullable on this DTO, so the audit receives 0 when the returned DTO still has no id. For
        /// example, a returned Id of null is logged as 0, while an Id of 37 is logged as 37.
        /// </summary>
        public OrdemDeServicoDTO SalvaOrdemDeServico(string sessionId, OrdemDeServicoDTO ordemDeServicoDto, string tipoDeTransacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                OrdemDeServicoManager manager = new OrdemDeServicoManager();
                // The reference is replaced by the manager's result, so both the audit id and the
                // returned object come from what Salva produced.
                ordemDeServicoDto = manager.Salva(ordemDeServicoDto);

                TransacaoRealizadaService service = new TransacaoRealizadaService();
                service.Salva(sessionId, "ORDENS DE SERVIÇO", tipoDeTransacao, ordemDeServicoDto.Id ?? 0);

                WorkingUnit.CommitTransaction();

                return ordemDeServicoDto;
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
        /// Changes the status of a service order through the manager and always logs the action as
        /// "ALTERAÇÃO". The returned DTO, with its id defaulting to 0 when null, is used for the
        /// log.
        /// </summary>
        public OrdemDeServicoDTO AlteraSituacaoDeOrdemDeServico(string sessionId, OrdemDeServicoDTO ordemDeServicoDto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                OrdemDeServicoManager manager = new OrdemDeServicoManager();
                ordemDeServicoDto = manager.AlteraSituacao(ordemDeServicoDto);

                TransacaoRealizadaService service = new TransacaoRealizadaService();
                service.Salva(sessionId, "ORDENS DE SERVIÇO", "ALTERAÇÃO", ordemDeServicoDto.Id ?? 0);

                WorkingUnit.CommitTransaction();

                return ordemDeServicoDto;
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
        /// Deletes a service order through the manager inside a transaction. The id is read from
        /// the caller's DTO for the "EXCLUSÃO" audit entry, with null logged as 0.
        /// </summary>
        public void ExcluiOrdemDeServico(string sessionId, OrdemDeServicoDTO ordemDeServicoDto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                OrdemDeServicoManager manager = new OrdemDeServicoManager();
                manager.Exclui(ordemDeServicoDto);

                TransacaoRealizadaService service = new TransacaoRealizadaService();
                service.Salva(sessionId, "ORDENS DE SERVIÇO", "EXCLUSÃO", ordemDeServicoDto.Id ?? 0);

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
        /// Passes the filter straight to the manager and returns the fields it says can be selected
        /// for a service order.
        /// </summary>
        public IEnumerable<LavouraDeOrdemDeServicoDTO> ListaLavourasSelecionaveis(string sessionId, FiltroDeLavourasDeOrdemDeServicoDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OrdemDeServicoManager manager = new OrdemDeServicoManager();
                var lavouras = manager.ListaLavourasSelecionaveis(filtro);
                return lavouras;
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
        /// Calls OrcamentoAgricolaManager.GetInsumosDoOrcamento statically, unlike the other
        /// methods here, which create a manager instance. The working unit still has to be
        /// initialized first.
        /// </summary>
        public InsumosDoOrcamentoDTO ConsultaInsumosDoOrcamento(string sessionId, FiltroDeInsumosDoOrcamentoDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return OrcamentoAgricolaManager.GetInsumosDoOrcamento(filtro);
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
        /// Returns whether a requisition exists for the given ids, as decided by
        /// OrdemDeServicoManager.ExisteRequisicao.
        /// </summary>
        public bool ExisteRequisicao(string sessionId, List<int> ids)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OrdemDeServicoManager manager = new OrdemDeServicoManager();
                bool existe = manager.ExisteRequisicao(ids);
                return existe;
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
        /// Stores the completion date of one order. The audit entry uses the idOrdem parameter
        /// directly, since no DTO is involved, and is logged as "ALTERAÇÃO".
        /// </summary>
        public void SalvaDataDeRealizacaoDeOrdemDeServico(string sessionId, int idOrdem, DateTime dataRealizacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                OrdemDeServicoManager manager = new OrdemDeServicoManager();
                manager.SalvaDataDeRealizacao(idOrdem, dataRealizacao);

                TransacaoRealizadaService service = new TransacaoRealizadaService();
                service.Salva(sessionId, "ORDENS DE SERVIÇO", "ALTERAÇÃO", idOrdem);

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

        #region ORDENS DE SERVIÇO

        /// <summary>
        /// Builds the navigation tree of service orders through OrdensDeServicoTreeBuilder. The
        /// methods from here to the end of this region work with repositories and OrdemDeServicoBO
        /// instead of the manager and DTOs used above.
        /// </summary>
        public OrdensDeServicoTree CarregaArvoreDeOrdensDeServico(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OrdensDeServicoTreeBuilder builder = new OrdensDeServicoTreeBuilder();
                OrdensDeServicoTree arvore = builder.CarregaArvore();
                return arvore;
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
        /// Lists service-order proxies filtered by agricultural year, crop season, farm, crop and
        /// operation. All five values are passed unchanged to the repository.
        /// </summary>
        public List<OrdemDeServicoProxy> ListaOrdensDeServico(string sessionId, int idAnoAgricola, string safra, int idFazenda, int idCultura, int idOperacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OrdemDeServicoRepository repo = new OrdemDeServicoRepository();
                var ordens = repo.ListaOrdens(idAnoAgricola, safra, idFazenda, idCultura, idOperacao);
                return ordens;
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
        /// Reads one service order as a business object straight from the repository.
        /// </summary>
        public OrdemDeServicoBO ConsultaOrdemDeServico(string sessionId, int idOrdemDeServico)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OrdemDeServicoRepository repo = new OrdemDeServicoRepository();
                var ordem = repo.ConsultaOrdem(idOrdemDeServico);
                return ordem;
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
        /// Returns the business objects for the given list of order ids, using the repository
        /// overload of ListaOrdens that takes ids.
        /// </summary>
        public List<OrdemDeServicoBO> ListaOrdensDeServicoIdentificadas(string sessionId, List<int> idsOrdens)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                OrdemDeServicoRepository repo = new OrdemDeServicoRepository();
                var ordens = repo.ListaOrdens(idsOrdens);
                return ordens;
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
        /// Saves a service order business object and returns its id and timestamp. The user id is
        /// taken from the session, and the action name is derived from the incoming id.
        /// </summary>
        public IdentificadorDTO SalvaOrdemDeServicoBO(string sessionId, OrdemDeServicoBO ordem)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Overwrites any IdUsuario sent by the caller with the user of the validated
                // session.
                ordem.IdUsuario = SessionController.GetSession(sessionId).Usuario.Id;

                // Decided before SalvaOrdem runs, from the id as received. For example, an order
                // arriving with Id 0 is logged as "INCLUSÃO", and one arriving with Id 15 as
                // "ALTERAÇÃO".
                string tipo = ordem.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                OrdemDeServicoRepository repo = new OrdemDeServicoRepository();
                repo.SalvaOrdem(ordem);

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "ORDENS DE SERVIÇO", tipo, ordem.Id);

                WorkingUnit.CommitTransaction();
                // Id and TimeStamp are read from the order object after SalvaOrdem and commit, so
                // the client receives whatever values the save left on it.
                return new IdentificadorDTO(ordem.Id, ordem.TimeStamp);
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
        /// Deletes several orders in one transaction. The ids are converted to an array so that a
        /// single audit call records all of them under "EXCLUSÃO".
        /// </summary>
        public void ExcluiOrdensDeServico(string sessionId, List<int> idsOrdens)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                OrdemDeServicoRepository repo = new OrdemDeServicoRepository();
                repo.ExcluiOrdens(idsOrdens);

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "ORDENS DE SERVIÇO", "EXCLUSÃO", idsOrdens.ToArray());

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
        /// Closes a service order and, for third-party work, posts an accounting entry, all in one
        /// transaction. Looking up the parameterized account and the supplier can fail. When it
        /// does, the thrown exception rolls back the closing as well, so an order is never
        /// committed as closed without its entry when one was required.
        /// </summary>
        public void EncerraOrdemDeServico(string sessionId, EncerramentoDeOrdemDeServicoDTO encerramento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                OrdemDeServicoRepository repo = new OrdemDeServicoRepository();
                repo.EncerraOrdem(encerramento);

                // The order is read again after EncerraOrdem, through a new repository instance,
                // so the checks below see the order as it stands after closing.
                OrdemDeServicoBO ordem = new OrdemDeServicoRepository().ConsultaOrdem(encerramento.IdOrdem);

                // An entry is created only when the order has both a supplier and a value per
                // hectare. Otherwise the method just closes the order and logs "ENCERRAMENTO".
                if (ordem.IdFornecedor != null && ordem.ValorPorHa != null)
                {
                    // Reads the account configured under the
                    // "CONTA_CONTABIL_SERVICOS_DE_TERCEIROS" parameter. A null result aborts the
                    // whole operation with a message pointing to the system parameters.
                    ContaContabilBO conta = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_SERVICOS_DE_TERCEIROS");
                    if (conta == null)
                        throw new Exception("Conta para contabilização de serviços de terceiros não encontrada. Verifique os parâmetros do sistema!");

                    // IdFornecedor has already been checked for null above, so the cast here
                    // cannot fail for lack of a value.
                    ClienteFornecedorBO fornecedor = new ClienteFornecedorRepository().ConsultaClienteFornecedor((int)ordem.IdFornecedor);
                    if (fornecedor == null)
                        throw new Exception("Fornecedor não encontrado!");

                    // The factory builds the entry from the order, the configured account id and
                    // the supplier's own account id. The repository then saves it inside the same
                    // transaction as the closing.
                    LancamentoContabilBO lancamento = new LancamentoContabilFactory().Cria(ordem, conta.Id, (int)fornecedor.IdContaFornecedor);
                    new LancamentoContabilRepository().Salva(lancamento);
                }

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "ORDENS DE SERVIÇO", "ENCERRAMENTO", encerramento.IdOrdem);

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
        /// Reopens a closed order. It deletes the accounting entries stored under the origin text
        /// "Ordem de serviço" for this order id, then logs "REABERTURA", all in one transaction.
        /// </summary>
        public void ReabreOrdemDeServico(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                OrdemDeServicoRepository repo = new OrdemDeServicoRepository();
                repo.ReabreOrdem(idOrdem);

                // Runs after ReabreOrdem and before the audit entry. If the deletion throws, the
                // reopening is rolled back too.
                new LancamentoContabilRepository().Exclui("Ordem de serviço", idOrdem);

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "ORDENS DE SERVIÇO", "REABERTURA", idOrdem);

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
        /// Returns the default filter for the service order follow-up report, as assembled by the
        /// builder.
        /// </summary>
        public FiltroDeAcompanhamentoDeOrdemDeServicoDTO ConsultaFiltroDefaultAcompanhamentoDeOrdensDeServico(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                AcompanhamentoDeOrdensDeServicoBuilder builder = new AcompanhamentoDeOrdensDeServicoBuilder();
                FiltroDeAcompanhamentoDeOrdemDeServicoDTO filtro = builder.MontaFiltroDefault();
                return filtro;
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
        /// Builds the service order follow-up report for the given filter. Call
        /// ConsultaFiltroDefaultAcompanhamentoDeOrdensDeServico first to get a starting filter.
        /// </summary>
        public AcompanhamentoDeOrdemDeServicoDTO ConsultaAcompanhamentoDeOrdensdeServico(string sessionId, FiltroDeAcompanhamentoDeOrdemDeServicoDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                AcompanhamentoDeOrdensDeServicoBuilder builder = new AcompanhamentoDeOrdensDeServicoBuilder();
                AcompanhamentoDeOrdemDeServicoDTO relatorio = builder.MontaRelatorio(filtro);
                return relatorio;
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

        #region APLICAÇÃO DE INSUMOS        

        /// <summary>
        /// Recalculates stock sheets before listing input applications, so the list is built after
        /// the recalculation within the same working unit. Neither step is wrapped in
        /// StartTransaction in this method.
        /// </summary>
        public List<AplicacaoDeInsumoProxy> ListaAplicacoesDeInsumos(string sessionId, int idAnoAgricola, string safra)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // This step runs on every call before the builder, so each request pays for a full
                // recalculation before any data is returned.
                RecalculadorDeFichaDeEstoque recalculador = new RecalculadorDeFichaDeEstoque();
                recalculador.Recalcula();

                AplicacoesDeInsumosBuilder builder = new AplicacoesDeInsumosBuilder();

                return builder.ListaAplicacoes(idAnoAgricola, safra);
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
        /// Builds the report of input use per field plot for one agricultural year and crop season.
        /// As with ListaAplicacoesDeInsumos, the stock sheets are recalculated first.
        /// </summary>
        public List<ViewInsumoUtilizadoPorLavoura> MontaRelatorioDeUtilizacaoDeInsumosPorTalhao(string sessionId, int idAnoAgricola, string safra)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                RecalculadorDeFichaDeEstoque recalculador = new RecalculadorDeFichaDeEstoque();
                recalculador.Recalcula();

                RelatorioDeUtilizacaoDeInsumosPorTalhaoBuilder builder = new RelatorioDeUtilizacaoDeInsumosPorTalhaoBuilder();

                return builder.MontaRelatorio(idAnoAgricola, safra);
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
        /// Builds the input use report per crop for one year and season, after the same stock sheet
        /// recalculation.
        /// </summary>
        public List<InsumoUtilizadoPorCulturaDTO> ConsultaUtilizacaoDeInsumosPorCultura(string sessionId, int idAnoAgricola, string safra)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                RecalculadorDeFichaDeEstoque recalculador = new RecalculadorDeFichaDeEstoque();
                recalculador.Recalcula();

                UtilizacaoDeInsumosPorCulturaBuilder builder = new UtilizacaoDeInsumosPorCulturaBuilder();
                List<InsumoUtilizadoPorCulturaDTO> relatorio = builder.MontaRelatorio(idAnoAgricola, safra);
                return relatorio;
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

        #region CONTRATOS

        /// <summary>
        /// Lists the agricultural service contracts through ContratoDeServicoAgricolaManager.
        /// </summary>
        public List<ContratoDeServicoAgricola> ListaContratosDeServico(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                ContratoDeServicoAgricolaManager manager = new ContratoDeServicoAgricolaManager();
                var contratos = manager.Lista();
                return contratos;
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
        /// Reads one agricultural service contract by id through the manager.
        /// </summary>
        public ContratoDeServicoAgricola ConsultaContratoDeServico(string sessionId, int idContrato)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                ContratoDeServicoAgricolaManager manager = new ContratoDeServicoAgricolaManager();
                var contrato = manager.Consulta(idContrato);
                return contrato;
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
        /// Saves a contract and logs the action under "CONTRATOS DE SERVIÇOS AGRÍCOLAS". The action
        /// name is derived from the id the contract arrived with, not from the caller.
        /// </summary>
        public ContratoDeServicoAgricola SalvaContratoDeServico(string sessionId, ContratoDeServicoAgricola contrato)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Computed before the manager call, so it reflects the incoming id. For example,
                // Id 0 gives "INCLUSÃO", and any other id gives "ALTERAÇÃO".
                string tipoDeTransacao = contrato.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                ContratoDeServicoAgricolaManager manager = new ContratoDeServicoAgricolaManager();
                // The contract returned by the manager replaces the argument. The audit id and the
                // return value both come from it.
                contrato = manager.Salva(contrato);

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "CONTRATOS DE SERVIÇOS AGRÍCOLAS", tipoDeTransacao, contrato.Id);

                WorkingUnit.CommitTransaction();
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
        /// Deletes a contract through the manager and logs "EXCLUSÃO" with the id read from the
        /// caller's object.
        /// </summary>
        public void ExcluiContratoDeServico(string sessionId, ContratoDeServicoAgricola contrato)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                ContratoDeServicoAgricolaManager manager = new ContratoDeServicoAgricolaManager();
                manager.Exclui(contrato);
                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "CONTRATOS DE SERVIÇOS AGRÍCOLAS", "EXCLUSÃO", contrato.Id);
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

        #region PAGAMENTO DE SERVIÇOS

        /// <summary>
        /// Lists service payments from the View_PagamentoDeServicos view. The tipo string is passed
        /// unchanged to the manager as its only filter.
        /// </summary>
        public IEnumerable<View_PagamentoDeServicos> ListaPagamentosDeServicos(string sessionId, string tipo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                PagamentoDeServicosManager manager = new PagamentoDeServicosManager();
                var pagamentos = manager.Lista(tipo);
                return pagamentos;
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
        /// Lists service payments for the given service order ids, using the manager overload of
        /// Lista that takes ids.
        /// </summary>
        public IEnumerable<View_PagamentoDeServicos> ListaPagamentosDeServicosIdentificados(string sessionId, IEnumerable<int> idsOrdensDeServicos)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                PagamentoDeServicosManager manager = new PagamentoDeServicosManager();
                var pagamentos = manager.Lista(idsOrdensDeServicos);
                return pagamentos;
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
        /// Records the settlement date for several service orders in one transaction. The whole id
        /// sequence goes to one audit call under "CONTRATOS DE SERVIÇOS DE TERCEIROS" with the
        /// action "AUTORIZAÇÃO DE PGTO".
        /// </summary>
        public void SalvaLiquidacaoDeServicos(string sessionId, IEnumerable<int> idsOrdens, DateTime dataLiquidacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                PagamentoDeServicosManager manager = new PagamentoDeServicosManager();
                // The same idsOrdens sequence is passed to the manager here and to the audit call
                // below.
                manager.Salva(idsOrdens, dataLiquidacao);

                TransacaoRealizadaService transacaoService = new TransacaoRealizadaService();
                transacaoService.Salva(sessionId, "CONTRATOS DE SERVIÇOS DE TERCEIROS", "AUTORIZAÇÃO DE PGTO", idsOrdens);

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

        #region RELATORIOS

        /// <summary>
        /// Builds the summary report of agricultural operations for one agricultural year and crop
        /// season.
        /// </summary>
        public List<ViewOperacaoAgricola> GetRelatorioSinteticoDeOperacoesAgricolas(string sessionId, int idAnoAgricola, string safra)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                RelatorioSinteticoDeOperacoesAgricolasBuilder builder = new RelatorioSinteticoDeOperacoesAgricolasBuilder();
                return builder.MontaRelatorio(idAnoAgricola, safra);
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
        /// Builds the detailed report of operations per field for one year and season. Unlike the
        /// input-use reports above, it does not recalculate stock sheets first.
        /// </summary>
        public List<ViewOperacaoPorLavoura> MontaRelatorioDetalhadoDeOperacoesAgricolas(string sessionId, int idAnoAgricola, string safra)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                RelatorioDetalhadoDeOperacoesAgricolasBuilder builder = new RelatorioDetalhadoDeOperacoesAgricolasBuilder();
                return builder.MontaRelatorio(idAnoAgricola, safra);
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

        #region FICHAS DE APLICAÇÃO DE INSUMOS

        /// <summary>
        /// Lists sheet proxies for one agricultural year and one farm through the repository.
        /// </summary>
        public List<FichaDeAplicacaoDeInsumosProxy> ListaFichasDeAplicacaoDeInsumosProxy(string sessionId, int idAnoAgricola, int idFazenda)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                FichaDeAplicacaoDeInsumosRepository repo = new FichaDeAplicacaoDeInsumosRepository();
                var fichas = repo.Lista(idAnoAgricola, idFazenda);
                return fichas;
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
        /// Lists full sheet entities for any combination of the given agricultural year ids and
        /// farm ids, using the repository overload that takes arrays.
        /// </summary>
        public List<FichaDeAplicacaoDeInsumos> ListaFichasDeAplicacaoDeInsumos(string sessionId, int[] idsAnosAgricolas, int[] idsFazendas)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                FichaDeAplicacaoDeInsumosRepository repo = new FichaDeAplicacaoDeInsumosRepository();
                var fichas = repo.Lista(idsAnosAgricolas, idsFazendas);
                return fichas;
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
        /// Reads one input application sheet by id. ExcluiFichaDeAplicacaoDeInsumos treats a null
        /// result from the same repository call as "not found".
        /// </summary>
        public FichaDeAplicacaoDeInsumos ConsultaFichaDeAplicacaoDeInsumos(string sessionId, int idFicha)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                FichaDeAplicacaoDeInsumosRepository repo = new FichaDeAplicacaoDeInsumosRepository();
                var ficha = repo.Consulta(idFicha);
                return ficha;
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
        /// Lists the groups of input application sheets as DTOs built by the repository.
        /// </summary>
        public List<GrupoDeFichasDeAplicacaoDeInsumosDTO> ListaGruposDeFichasDeAplicacaoDeInsumos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                FichaDeAplicacaoDeInsumosRepository repo = new FichaDeAplicacaoDeInsumosRepository();
                List<GrupoDeFichasDeAplicacaoDeInsumosDTO> grupos = repo.ListaGrupos();
                return grupos;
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
        /// Saves one sheet through the batch Salva of the repository and returns the same object
        /// that was passed in. The action name comes from the id the sheet arrived with.
        /// </summary>
        public FichaDeAplicacaoDeInsumos SalvaFichaDeAplicacaoDeInsumos(string sessionId, FichaDeAplicacaoDeInsumos ficha)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Taken before the save, so a sheet arriving with Id 0 is logged as "INCLUSÃO" and
                // one with any other id as "ALTERAÇÃO".
                string tipoDeTransacao = ficha.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                FichaDeAplicacaoDeInsumosRepository repo = new FichaDeAplicacaoDeInsumosRepository();
                // The single sheet is wrapped in a one-item list to reuse the batch save. The user
                // id passed along comes from the validated session.
                repo.Salva(new List<FichaDeAplicacaoDeInsumos>() { ficha }, SessionController.GetSession(sessionId).Usuario.Id);

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "FICHAS DE APLICAÇÃO DE INSUMOS", tipoDeTransacao, ficha.Id);

                WorkingUnit.CommitTransaction();
                // The caller's own object is returned, so any id or other value the repository set
                // on it during the save is visible to the caller.
                return ficha;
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
        /// Applies a batch of sheets in one transaction. Sheets with DataExclusao set are deleted,
        /// and the rest are saved. Deleted, changed and new ids are then logged in three separate
        /// audit calls, and the commit happens only after all of them.
        /// </summary>
        public void SalvaFichasDeAplicacaoDeInsumos(string sessionId, List<FichaDeAplicacaoDeInsumos> fichas)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                int idUsuario = SessionController.GetSession(sessionId).Usuario.Id;

                // Records the highest id among the sheets to keep, before anything is saved, so
                // the save below cannot change it. With an empty or all-deleted batch, Any is
                // false and the value becomes 0.
                List<FichaDeAplicacaoDeInsumos> fichasNovas = fichas.Where(f => !f.DataExclusao.HasValue).ToList();
                int maiorId = fichasNovas.Any() ? fichasNovas.Max(f => f.Id) : 0;

                List<FichaDeAplicacaoDeInsumos> fichasParaExcluir = fichas.Where(f => f.DataExclusao.HasValue).ToList();

                // Deletion runs only when at least one sheet is marked. It runs before the save,
                // so removals take effect before any inserts or updates in the same transaction.
                if (fichasParaExcluir.Any())
                {
                    FichaDeAplicacaoDeInsumosRepository repo = new FichaDeAplicacaoDeInsumosRepository();
                    repo.Exclui(fichasParaExcluir);
                }

                // This uses the same condition as fichasNovas above, so this list holds the same
                // sheets and is passed to Salva together with the session user's id.
                List<FichaDeAplicacaoDeInsumos> fichasParaSalvar = fichas.Where(f => !f.DataExclusao.HasValue).ToList();

                FichaDeAplicacaoDeInsumosRepository repository = new FichaDeAplicacaoDeInsumosRepository();
                repository.Salva(fichasParaSalvar, idUsuario);

                // The three id sets are read after Salva, so they use whatever ids the saved
                // sheets carry at that point.
                var idsFichasExcluidas = fichasParaExcluir.Select(f => f.Id).AsEnumerable();
                // A saved sheet counts as changed when its id is at or below the pre-save maximum,
                // and as new when it is above it. For example, with kept sheets 5, 9 and a new
                // one, maiorId is 9. Ids 5 and 9 are logged as "ALTERAÇÃO", and if the save leaves
                // the new sheet with id 12, it is logged as "INCLUSÃO".
                var idsFichasAlteradas = fichasParaSalvar.Where(f => f.Id <= maiorId).Select(f => f.Id).AsEnumerable();
                var idsFichasIncluidas = fichasParaSalvar.Where(f => f.Id > maiorId).Select(f => f.Id).AsEnumerable();

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                // All three audit calls are made even when a set is empty. A batch with nothing to
                // delete still passes an empty sequence for "EXCLUSÃO".
                transacaoRealizadaService.Salva(sessionId, "FICHAS DE APLICAÇÃO DE INSUMOS", "EXCLUSÃO", idsFichasExcluidas);
                transacaoRealizadaService.Salva(sessionId, "FICHAS DE APLICAÇÃO DE INSUMOS", "ALTERAÇÃO", idsFichasAlteradas);
                transacaoRealizadaService.Salva(sessionId, "FICHAS DE APLICAÇÃO DE INSUMOS", "INCLUSÃO", idsFichasIncluidas);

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
        /// Deletes one sheet by id. It reads the sheet first, deletes it through the batch Exclui
        /// of the repository, and logs "EXCLUSÃO" with the id parameter.
        /// </summary>
        public void ExcluiFichaDeAplicacaoDeInsumos(string sessionId, int idFicha)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                FichaDeAplicacaoDeInsumosRepository repo = new FichaDeAplicacaoDeInsumosRepository();
                FichaDeAplicacaoDeInsumos ficha = repo.Consulta(idFicha);

                // An unknown id throws with the message "Ficha não encontrada!". The catch block
                // then rolls back and rethrows, so nothing is deleted or logged.
                if (ficha == null)
                    throw new Exception("Ficha não encontrada!");

                repo.Exclui(new List<FichaDeAplicacaoDeInsumos>() { ficha });

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "FICHAS DE APLICAÇÃO DE INSUMOS", "EXCLUSÃO", idFicha);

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
        /// Returns the list of author names for input application sheets, as collected by the
        /// repository.
        /// </summary>
        public List<string> ListaAutoresDeFichasDeAplicacaoDeInsumos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                FichaDeAplicacaoDeInsumosRepository repo = new FichaDeAplicacaoDeInsumosRepository();
                List<string> autores = repo.ListaAutores();
                return autores;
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

        #region ADMIN
        /// <summary>
        /// Builds the tree of fields through ArvoreDeLavourasBuilder.Cria. It reads data only and
        /// opens no transaction.
        /// </summary>
        public ArvoreDeLavouras ConsultaArvoreDeLavouras(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                ArvoreDeLavourasBuilder builder = new ArvoreDeLavourasBuilder();
                var arvore = builder.Cria();
                return arvore;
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
        /// Builds the history of one field. The stock sheets are recalculated first, as in the
        /// input-use reports, so the history is built after that step.
        /// </summary>
        public HistoricoDeLavoura ConsultaHistoricoDeLavoura(string sessionId, int idLavoura)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                new RecalculadorDeFichaDeEstoque().Recalcula();

                HistoricoDeLavouraBuilder builder = new HistoricoDeLavouraBuilder();
                var historico = builder.Cria(idLavoura);
                return historico;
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

        #region PLUVIÔMETROS
        /// <summary>
        /// Lists the rain gauges and runs PluviometrosNormalizer.Normalize on the result before
        /// returning it. The object returned is the same instance that was passed to Normalize, so
        /// any effect of Normalize is made on that object in place.
        /// </summary>
        public PluviometrosDTO ListaPluviometros(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                PluviometroRepository repo = new PluviometroRepository();
                PluviometrosDTO pluviometros = repo.ListaPluviometros();
                PluviometrosNormalizer.Normalize(pluviometros);
                return pluviometros;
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
        /// Reads one rain gauge by id as a business object through PluviometroRepository.
        /// </summary>
        public PluviometroBO ConsultaPluviometro(string sessionId, int idPluviometro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                PluviometroRepository repo = new PluviometroRepository();
                PluviometroBO pluviometro = repo.ConsultaPluviometro(idPluviometro);
                return pluviometro;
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
        /// Saves a rain gauge and returns its id and timestamp as they stand after the save. The
        /// action name is derived from the id the gauge arrived with.
        /// </summary>
        public IdentificadorDTO SalvaPluviometro(string sessionId, PluviometroBO pluviometro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Computed before SalvaPluviometro, so Id 0 on arrival is logged as "INCLUSÃO" and
                // any other id as "ALTERAÇÃO".
                string tipo = pluviometro.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                PluviometroRepository repo = new PluviometroRepository();

                repo.SalvaPluviometro(pluviometro);

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "PLUVIOMETROS", tipo, pluviometro.Id);

                WorkingUnit.CommitTransaction();
                return new IdentificadorDTO(pluviometro.Id, pluviometro.TimeStamp);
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
        /// Deletes a rain gauge by id and logs "EXCLUSÃO" under "PLUVIOMETROS" in the same
        /// transaction.
        /// </summary>
        public void ExcluiPluviometro(string sessionId, int idPluviometro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                PluviometroRepository repo = new PluviometroRepository();
                repo.ExcluiPluviometro(idPluviometro);

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "PLUVIOMETROS", "EXCLUSÃO", idPluviometro);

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
        /// Builds the rain report ending at dataFinal. The frequencia string is passed unchanged to
        /// the builder, which interprets it.
        /// </summary>
        public RelatorioDeChuvasDTO ConsultaRelatorioDeChuvas(string sessionId, DateTime dataFinal, string frequencia)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                RelatorioDeChuvasBuilder builder = new RelatorioDeChuvasBuilder();
                RelatorioDeChuvasDTO relatorio = builder.MontaRelatorio(dataFinal, frequencia);
                return relatorio;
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
        /// Reads the rain record of one farm for one date through LancamentoDeChuvasRepository.
        /// </summary>
        public LancamentoDeChuvasBO ConsultaLancamentoDeChuvas(string sessionId, int idFazenda, DateTime data)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                LancamentoDeChuvasRepository repo = new LancamentoDeChuvasRepository();
                LancamentoDeChuvasBO lancamento = repo.ConsultaLancamento(idFazenda, data);
                return lancamento;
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
        /// Saves a rain record, with its items, and logs it in one transaction under "CHUVAS" with
        /// the action "LANÇAMENTO".
        /// </summary>
        public void SalvaLancamentoDeChuvas(string sessionId, LancamentoDeChuvasBO lancamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                LancamentoDeChuvasRepository repo = new LancamentoDeChuvasRepository();
                repo.SalvaLancamento(lancamento);

                // The item ids are collected after SalvaLancamento, so the audit gets the ids the
                // items hold after the save, one entry per item in list order.
                var ids = lancamento.Itens.Select(i => i.Id).ToArray();

                TransacaoRealizadaService transacaoRealizadaService = new TransacaoRealizadaService();
                transacaoRealizadaService.Salva(sessionId, "CHUVAS", "LANÇAMENTO", ids);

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
