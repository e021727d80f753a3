using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.builder;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;
using Domain.bo;
using Domain.factory;
using Domain.normalizer;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Classe que define métodos relacionados a serviços: notas de débitos, folhas de serviços, obrigações, 
    /// fila de faturamento e recibos de serviços.  
    /// </summary>
    public class ServicosService2 : IServicosService2
    {
        #region Métodos que tratam resumos de notas de débitos

        /// <summary>
        /// Método que recupera uma lista contendo resumos de notas de débitos
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<ResumoDeNotasDeDebitosDTO> ListaResumoDeNotasDeDebitos(string sessionId)
        {
            // The session is validated before the try block, so an invalid session throws before
            // the work unit is initialized and FinalizeWork is not called.
            SessionController.ValidateSession(sessionId);

            try
            {
                // The work unit is tied to the session and must be initialized before any manager
                // or repository call. The finally block always closes it, whether the call
                // succeeds or fails.
                WorkingUnit.Init(sessionId);

                return new NotaDeDebitoManager().ListaResumo();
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

        #region Métodos que tratam notas de débitos

        /// <summary>
        /// Método que recupera uma lista contendo notas de débitos de uma determinada empresa
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idEmpresa">Identificador da empresa</param>
        /// <param name="ano">Ano desejado</param>
        /// <param name="mes">Mês desejado</param>
        /// <returns>A lista recuperada</returns>
        public List<NotaDeDebito> ListaNotasDeDebitoDaEmpresaNoMes(string sessionId, int idEmpresa, int ano, int mes)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new NotaDeDebitoManager().Lista(idEmpresa, ano, mes);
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
        /// Método que recupera uma lista contendo notas de débitos identificadas
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idsNotas">Id's das notas</param>
        /// <returns>A lista recuperada</returns>
        public List<NotaDeDebito> ListaNotasDeDebitoIdentificadas(string sessionId, int[] idsNotas)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new NotaDeDebitoManager().Lista(idsNotas.ToList());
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
        /// Método que recupera uma lista contendo notas de débitos de uma determinada empresa que ainda não foram faturadas
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idEmpresa">Identificador da empresa</param>
        /// <returns>A lista recuperada</returns>
        public List<NotaDeDebito> ListaNotasDeDebitoAFaturar(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new NotaDeDebitoDAO().ListaNotasAFaturar(idEmpresa);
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
        /// Método que recupera uma lista de notas de débito vinculadas a uma ou mais faturas
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idsFaturas">Ids das faturas</param>
        /// <returns>A lista de notas de débito</returns>
        public List<NotaDeDebito> ListaNotasDeDebitoVinculadasAFaturas(string sessionId, List<int> idsFaturas)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new NotaDeDebitoManager().ListaNotasVinculadasAFaturas(idsFaturas);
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
        /// Método que recupera determinada nota de débito
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idNota">Id da nota</param>
        /// <returns>A nota recuperada</returns>
        public NotaDeDebito ConsultaNotaDeDebito(string sessionId, int idNota)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new NotaDeDebitoManager().Consulta(idNota);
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
        /// Método que salva uma nota de débito
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="nota">Nota de débitos a ser salva</param>
        /// <returns>Nota após ter sido salva</returns>
        public NotaDeDebito SalvaNota(string sessionId, NotaDeDebito nota)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // Every change and its audit entry share one transaction, so a failure in either
                // rolls back both.
                WorkingUnit.StartTransaction();

                // The operation is decided before saving, because saving a new note gives it a
                // non-zero Id.
                var operacao = (nota.Id == 0) ? "INCLUSÃO" : "ALTERAÇÃO";

                nota = new NotaDeDebitoManager().SalvaNota(nota);

                // The audit entry uses the id returned by the save, which is the newly assigned id
                // when the note is new.
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS DE DÉBITOS", operacao, nota.Id);

                WorkingUnit.CommitTransaction();

                return nota;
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
        /// Método que exclui uma nota de débito
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="nota">Nota a ser excluída</param>
        public void ExcluiNotaDeDebito(string sessionId, NotaDeDebito nota)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var manager = new NotaDeDebitoManager();

                //exclui lançamentos contábeis da nota (caso existam)
                new LancamentoContabilRepository().Exclui("NotaDeDebito", nota.Id);

                // The note is re-read by id, so the delete acts on the stored record and not on
                // the instance sent by the client. Only nota.Id is taken from the argument.
                manager.Exclui(manager.Consulta(nota.Id));

                new TransacaoRealizadaService().Salva(sessionId, "NOTAS DE DÉBITOS", "EXCLUSÃO", nota.Id);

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
        /// Método que recupera a lista de descrições de itens de notas de débitos
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<string> ListaDescricoesDeNotasDeDebitos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ItemDeNotaDeDebitoDAO().ListaDescricoes();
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

        #region Métodos que tratam folhas de serviços

        /// <summary>
        /// Método que recupera uma lista contendo resumos de folhas de serviços
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<ResumoDeFolhaDeServicosDTO> ListaResumoDeFolhaDeServicos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new FolhaDeServicosManager().ListaResumo();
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
        /// Método que recupera uma lista contendo folhas de serviços de uma determinada empresa
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idEmpresa">Identificador da empresa</param>
        /// <param name="ano">Ano desejado</param>
        /// <param name="mes">Mês desejado</param>
        /// <returns>A lista recuperada</returns>
        public List<FolhaDeServicos> ListaFolhaDeServicosDaEmpresaNoMes(string sessionId, int idEmpresa, int ano, int mes)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new FolhaDeServicosManager().Lista(idEmpresa, ano, mes);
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
        /// Método que recupera determinada folha de serviços
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idFolha">Id da folha de serviços</param>
        /// <returns>A folha recuperada</returns>
        public FolhaDeServicos ConsultaFolhaDeServicos(string sessionId, int idFolha)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new FolhaDeServicosManager().Consulta(idFolha);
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
        /// Método que salva uma folha de serviços
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="folha">Folha de serviços a ser salva</param>
        /// <returns>Folha após ter sido salva</returns>
        public FolhaDeServicos SalvaFolhaDeServicos(string sessionId, FolhaDeServicos folha)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var operacao = (folha.Id == 0) ? "INCLUSÃO" : "ALTERAÇÃO";

                var manager = new FolhaDeServicosManager();

                // A sheet without a client produces several faturáveis, while a sheet with a
                // client produces a single one. Faturáveis are generated after the save, so they
                // are built from the saved sheet.
                folha = manager.SalvaFolhaDeServicos(folha);

                if (!folha.IdCliente.HasValue)
                {
                    // Generating faturáveis in the same transaction as the sheet means a failure
                    // there also undoes the sheet save.
                    new FaturavelRepository().GeraFaturaveis(folha);
                }
                else
                {
                    new FaturavelRepository().GeraFaturavel(folha);
                }

                new TransacaoRealizadaService().Salva(sessionId, "FOLHAS DE SERVIÇOS", operacao, folha.Id);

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

        /// <summary>
        /// Método que exclui uma folha de serviço
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="folha">Folha de serviço a ser excluída</param>
        public void ExcluiFolhaDeServicos(string sessionId, FolhaDeServicos folha)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The split depends on IdCliente, as in the save method. The faturáveis are deleted
                // by the sheet as it arrived from the caller, before the sheet itself is re-read and deleted.
                if (!folha.IdCliente.HasValue)
                {
                    new FaturavelRepository().ExcluiFaturaveis(folha);
                }
                else
                {
                    new FaturavelRepository().ExcluiFaturavel(folha);
                }

                var manager = new FolhaDeServicosManager();

                // The sheet is replaced by the stored record before deletion. The audit below uses
                // the id of that stored record.
                folha = manager.Consulta(folha.Id);

                manager.Exclui(folha);

                new TransacaoRealizadaService().Salva(sessionId, "FOLHAS DE SERVIÇOS", "EXCLUSÃO", folha.Id);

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
        /// Método que recupera a lista de nomes de profissionais cadastrados em folhas de serviços
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<string> ListaProfissionais(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new FolhaDeServicosDAO().ListaProfissionais();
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
        /// Método que autoriza o faturamento de uma folha de serviços
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="idFolha">Id da folha de serviços</param>
        public void AutorizaFaturamentoDeFolhaDeServicos(string sessionId, int idFolha)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Authorization is only allowed from "Aguardando autorização". It moves the
                // sheet's faturáveis to "Faturamento autorizado". Any other status, or a missing
                // sheet, throws and rolls back.
                var folha = new FolhaDeServicosManager().Consulta(idFolha);

                if (folha == null)
                {
                    throw new Exception("Folha de serviços não localizada!");
                }
                else if (folha.Situacao != "Aguardando autorização")
                {
                    throw new Exception("A situação atual da folha de serviços não permite esta operação!");
                }
                else
                {
                    // As when saving, sheets without a client update every faturável that was
                    // generated from them, and sheets with a client update their single faturável.
                    if (!folha.IdCliente.HasValue)
                    {
                        new FaturavelRepository().AtualizaSituacaoDeFaturaveis(folha, "Faturamento autorizado");
                    }
                    else
                    {
                        new FaturavelRepository().AtualizaSituacaoDeFaturavel(folha, "Faturamento autorizado");
                    }

                    new TransacaoRealizadaService().Salva(sessionId, "FOLHAS DE SERVIÇOS", "AUTORIZAÇÃO DE FATURAMENTO", idFolha);

                    WorkingUnit.CommitTransaction();
                }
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
        /// Método que desautoriza o faturamento de uma folha de serviços
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="idFolha">Id da folha de serviços</param>
        public void DesautorizaFaturamentoDeFolhaDeServicos(string sessionId, int idFolha)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var folha = new FolhaDeServicosManager().Consulta(idFolha);

                if (folha == null)
                {
                    throw new Exception("Folha de serviços não localizada!");
                }
                else if (folha.Situacao != "Faturamento autorizado")
                {
                    throw new Exception("A situação atual da folha de serviços não permite esta operação!");
                }
                else
                {
                    if (!folha.IdCliente.HasValue)
                    {
                        new FaturavelRepository().AtualizaSituacaoDeFaturaveis(folha, "Aguardando autorização");
                    }
                    else
                    {
                        new FaturavelRepository().AtualizaSituacaoDeFaturavel(folha, "Aguardando autorização");
                    }

                    new TransacaoRealizadaService().Salva(sessionId, "FOLHAS DE SERVIÇOS", "DESAUTORIZAÇÃO DE FATURAMENTO", idFolha);

                    WorkingUnit.CommitTransaction();
                }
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

        #region Métodos que tratam obrigações recorrentes

        /// <summary>
        /// Método que recupera a lista de obrigações recorrentes
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<Obrigacao> ListaObrigacoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ObrigacaoDAO().Lista();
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
        /// Método que recupera a lista de todos os tipos de obrigações
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<string> ListaTiposDeObrigacoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ObrigacaoDAO().ListaTipos();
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
        /// Método que recupera determinada obrigação
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idObrigacao">Id da obrigação</param>
        /// <returns>A obrigação recuperada</returns>
        public Obrigacao ConsultaObrigacao(string sessionId, int idObrigacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ObrigacaoManager().Consulta(idObrigacao);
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
        /// Método que salva uma obrigação recorrente
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="obrigacao">Obrigação a ser salva</param>
        public Obrigacao SalvaObrigacao(string sessionId, Obrigacao obrigacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var operacao = (obrigacao.Id == 0) ? "INCLUSÃO" : "ALTERAÇÃO";

                obrigacao = new ObrigacaoManager().SalvaObrigacoes(obrigacao);

                new TransacaoRealizadaService().Salva(sessionId, "OBRIGAÇÕES", operacao, obrigacao.Id);

                WorkingUnit.CommitTransaction();
                
                return obrigacao;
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
        /// Método que exclui uma obrigação recorrente
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="obrigacao">Obrigação a ser excluída</param>
        public void ExcluiObrigacao(string sessionId, Obrigacao obrigacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The entity is deleted as it was sent by the caller, without re-reading it first.
                BusinessObjects.dao.DAO<Obrigacao>.Delete(obrigacao);

                new TransacaoRealizadaService().Salva(sessionId, "OBRIGAÇÕES", "EXCLUSÃO", obrigacao.Id);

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
        /// Método que recupera a lista de atribuições de obrigações recorrentes
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<ClienteObrigacao> ListaAtribuicoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ClienteObrigacaoDAO().ListaRecorrentes();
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
        /// Método que efetiva as atribuições e desatribuições de obrigações recorrentes
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idsClienteObrigacoes">Ids das associações cliente/obrigação envolvidas na operação</param>
        /// <param name="idUsuario">Id do usuário</param>
        public void SalvaAtribuicoes(string sessionId, List<int> idsClienteObrigacoes, int? idUsuario)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // A null user means the listed assignments are being removed. Any value means they
                // are being assigned to that user. One audit entry records every id in the list.
                var operacao = (idUsuario.HasValue) ? "ATRIBUIÇÃO" : "REMOÇÃO DE ATRIBUIÇÃO";

                new ClienteObrigacaoManager().SalvaAtribuicoes(idsClienteObrigacoes, idUsuario);

                new TransacaoRealizadaService().Salva(sessionId, "ATRIBUIÇÕES DE OBRIGAÇÕES", operacao, idsClienteObrigacoes.ToArray());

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
        /// Método que recupera determinada atribuição de uma obrigação recorrente a um cliente
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idClienteObrigacao">Id da atribuição a ser recuperada</param>
        /// <returns>A atribuição recuperada</returns>
        public ClienteObrigacao ConsultaClienteObrigacao(string sessionId, int idClienteObrigacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ClienteObrigacaoDAO().Consulta(idClienteObrigacao);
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
        /// Método que salva os dados de uma atribuição de uma obrigação recorrente a um cliente
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="clienteObrigacao">Dados a serem salvos</param>
        /// <returns>Os dados salvos</returns>
        public ClienteObrigacao SalvaClienteObrigacao(string sessionId, ClienteObrigacao clienteObrigacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var dao = new ClienteObrigacaoDAO();

                dao.Salva(clienteObrigacao);

                // The record is re-read after saving so the caller gets the stored state,
                // including any fields the database fills in.
                clienteObrigacao = dao.Consulta(clienteObrigacao.Id);

                new TransacaoRealizadaService().Salva(sessionId, "ATRIBUIÇÕES DE OBRIGAÇÕES", "ALTERAÇÃO", clienteObrigacao.Id);

                WorkingUnit.CommitTransaction();

                return clienteObrigacao;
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

        #region Métodos que tratam obrigações agendadas
        
        /// <summary>
        /// Método que recupera a lista de obrigações agendadas em determinado intervalo de datas
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="dataInicial">Data inicial do intervalo</param>
        /// <param name="dataFinal">Data final do intervalo</param>
        /// <param name="idUsuario">Id do usuário</param>
        /// <returns>A lista recuperada</returns>
        public List<ObrigacaoAgendadaProxy> ListaObrigacoesAgendadas(string sessionId, DateTime dataInicial, DateTime dataFinal, int? idUsuario)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ObrigacaoAgendadaRepository().ListaObrigacoesAgendadas(dataInicial, dataFinal, idUsuario);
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
        /// Método que recupera a lista de resumos de obrigações agendadas
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<ResumoDeObrigacoesAgendadasDTO> ListaResumosDeObrigacoesAgendadas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ObrigacaoAgendadaRepository().ListaResumos();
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
        /// Método que recupera determinada obrigação agendada
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idObrigacaoAgendada">Id da obrigação agendada</param>
        /// <returns>A obrigação recuperada</returns>
        public ObrigacaoAgendada ConsultaObrigacaoAgendada(string sessionId, int idObrigacaoAgendada)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ObrigacaoAgendadaDAO().Consulta(idObrigacaoAgendada);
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
        /// Método que salva uma obrigação agendada
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="obrigacaoAgendada">Obrigação a ser salva</param>
        public IdentificadorDTO SalvaObrigacaoAgendada(string sessionId, ObrigacaoAgendada obrigacaoAgendada)
        {
            SessionController.ValidateSession(sessionId);
            
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var operacao = (obrigacaoAgendada.Id == 0) ? "INCLUSÃO" : "ALTERAÇÃO";

                // The audit description uses the saved object, so the names come from what was
                // stored, not from the input.
                obrigacaoAgendada = new ObrigacaoAgendadaRepository().Salva(obrigacaoAgendada);

                var descricao = string.Format("{0} - {1} - {2} - {3}", 
                    obrigacaoAgendada.DataAgendada.ToString("dd/MM/yyyy"), 
                    obrigacaoAgendada.Nome, 
                    obrigacaoAgendada.NomeDoCliente, 
                    obrigacaoAgendada.NomeDoUsuario);

                new TransacaoRealizadaService().Salva(sessionId, "AGENDA DE OBRIGAÇÕES", operacao, obrigacaoAgendada.Id, descricao);

                WorkingUnit.CommitTransaction();

                // Only the id and timestamp are returned. The caller is expected to keep the
                // timestamp for later saves of the same record.
                return new IdentificadorDTO(obrigacaoAgendada.Id, obrigacaoAgendada.TimeStamp);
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
        /// Método que exclui determinadas obrigações agendadas
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idsObrigacoesAgendadas">Ids das obrigações agendadas</param>
        public void ExcluiObrigacoesAgendadas(string sessionId, List<int> idsObrigacoesAgendadas)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The records are loaded before deletion, because their date, name and client are
                // needed for the audit entries after the rows are gone. Ids that are not found get
                // no audit entry.
                var lista = new ObrigacaoAgendadaRepository().ListaObrigacoesAgendadas(idsObrigacoesAgendadas);

                new ObrigacaoAgendadaRepository().ExcluiObrigacoesAgendadas(idsObrigacoesAgendadas);

                foreach (var obrigacaoAgendada in lista)
                {
                    var descricao = string.Format("{0} - {1} - {2}",
                        obrigacaoAgendada.DataAgendada.ToString("dd/MM/yyyy"),
                        obrigacaoAgendada.Nome,
                        obrigacaoAgendada.NomeDoCliente);

                    // These deletions are recorded under "OBRIGAÇÕES", not under the schedule
                    // label used when saving a scheduled obligation.
                    new TransacaoRealizadaService().Salva(sessionId, "OBRIGAÇÕES", "EXCLUSÃO", obrigacaoAgendada.Id, descricao);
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
        /// Método que cria obrigações agendadas a partir de obrigações recorrentes atribuídas a clientes em determinado intervalo de datas
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="dataInicial">Data inicial do intervalo</param>
        /// <param name="dataFinal">Data final do intervalo</param>
        /// <param name="idsClientes">Ids dos clientes</param>
        public void CriaObrigacoesAgendadas(string sessionId, DateTime dataInicial, DateTime dataFinal, List<int> idsClientes)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // No audit entry is written for bulk creation. The transaction only wraps the
                // repository call.
                new ObrigacaoAgendadaRepository().CriaObrigacoesAgendadas(dataInicial, dataFinal, idsClientes);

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

        #region Métodos que tratam notificações de obrigações

        /// <summary>
        /// Método que recupera a lista de notificações de obrigações agendadas em determinado intervalo de datas
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="dataInicial">Data inicial do intervalo</param>
        /// <param name="dataFinal">Data final do intervalo</param>
        /// <returns>A lista recuperada</returns>
        public List<NotificacaoDeObrigacaoBO> ListaNotificacoesDeObrigacoes(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new NotificacaoDeObrigacaoRepository().ListaNotificacoes(dataInicial, dataFinal);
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
        /// Método que recupera a lista de logs de notificação de obrigações
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<LogNotificacao> ListaLogsDeNotificacao(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new LogNotificacaoDAO().Lista();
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

        #region Métodos que tratam parâmetros de notificação de obrigações

        /// <summary>
        /// Método que recupera os parâmetros de notificação de obrigações de um tipo
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="tipo">Tipo dos parâmetros (ParametrosDeClientes ou ParametrosDeUsuarios)</param>
        /// <returns>Os parâmetros recuperados</returns>
        public ParametrosDeNotificacaoDeObrigacoesDTO ConsultaParametrosDeNotificacaoDeObrigacoes(string sessionId, string tipo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                var parametros = new ParametrosDeNotificacaoDeObrigacoesDTO();

                var repository = new ParametroDeSistemaRepository();

                parametros.Tipo = tipo;

                // Any value other than "ParametrosDeClientes" reads the user parameters. An
                // unknown or null tipo is therefore treated as "ParametrosDeUsuarios".
                if (tipo == "ParametrosDeClientes")
                {
                    parametros.NotificacaoHabilitada = repository.ValorDeParametroAsBool("NOTIFICAR_CLIENTES_SOBRE_OBRIGACOES");
                    parametros.IdContaDeEmail = repository.ValorDeParametroAsInt("CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES");
                    parametros.Assunto = repository.ValorDeParametro("ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES");
                    parametros.Texto = repository.ValorDeParametro("TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES");
                }
                else
                {
                    parametros.NotificacaoHabilitada = repository.ValorDeParametroAsBool("NOTIFICAR_USUARIOS_SOBRE_OBRIGACOES");
                    parametros.IdContaDeEmail = repository.ValorDeParametroAsInt("CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS");
                    parametros.Assunto = repository.ValorDeParametro("ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS");
                    parametros.Texto = repository.ValorDeParametro("TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS");
                }

                return parametros;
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
        /// Método que salva os parâmetros de notificação de obrigações de um tipo
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="parametros">Parâmetros a serem salvos</param>
        public void SalvaParametrosDeNotificacaoDeObrigacoes(string sessionId, ParametrosDeNotificacaoDeObrigacoesDTO parametros)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var repository = new ParametroDeSistemaRepository();

                // As when reading, any tipo other than "ParametrosDeClientes" writes the user
                // parameters. The flag is stored as the text "SIM" or "NÃO", which is what the
                // reading method parses as a bool.
                if (parametros.Tipo == "ParametrosDeClientes")
                {
                    repository.AtualizaParametro("CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES", parametros.IdContaDeEmail, true);
                    repository.AtualizaParametro("ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES", parametros.Assunto, true);
                    repository.AtualizaParametro("TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_CLIENTES", parametros.Texto, true);
                    repository.AtualizaParametro("NOTIFICAR_CLIENTES_SOBRE_OBRIGACOES", parametros.NotificacaoHabilitada ? "SIM" : "NÃO", true);
                }
                else
                {
                    repository.AtualizaParametro("CONTA_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS", parametros.IdContaDeEmail, true);
                    repository.AtualizaParametro("ASSUNTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS", parametros.Assunto, true);
                    repository.AtualizaParametro("TEXTO_EMAIL_NOTIFICACOES_OBRIGACOES_USUARIOS", parametros.Texto, true);
                    repository.AtualizaParametro("NOTIFICAR_USUARIOS_SOBRE_OBRIGACOES", parametros.NotificacaoHabilitada ? "SIM" : "NÃO", true);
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

        #endregion

        #region Métodos que tratam fila de faturamento

        /// <summary>
        /// Método que constrói um objeto de fila de faturamento a partir de um filtro informado
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="filtro">Filtro de faturáveis</param>
        /// <returns>O objeto de fila de faturamento montado</returns>
        public FilaDeFaturamentoDTO ConsultaFilaDeFaturamento(string sessionId, FiltroDeFaturaveisDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // A transaction is opened on this read so the listing can be recorded in the audit
                // log. The catch rethrows without an explicit rollback, and closing the work unit
                // is left to FinalizeWork.
                WorkingUnit.StartTransaction();

                var fila = new FilaDeFaturamentoBuilder().MontaFilaDeFaturamento(filtro);

                // The queue is normalized before the audit entry is written, so the recorded count
                // is the number of items after normalization.
                FilaDeFaturamentoNormalizer.Normalize(fila);

                new TransacaoRealizadaService().Salva(
                    sessionId, 
                    "FILA DE FATURAMENTO", 
                    "LISTAGEM", 
                    0, 
                    string.Format("{0} registros.", fila.Itens.Count));

                WorkingUnit.CommitTransaction();

                return fila;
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
        /// Método que recupera o texto de observações de um determinado faturável
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idFaturavel">Id do faturável</param>
        /// <returns>As observações recuperadas</returns>
        public string ConsultaObservacoesDeFaturavel(string sessionId, int idFaturavel)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                var faturavel = new FaturavelRepository().ConsultaFaturavel(idFaturavel);

                // A missing faturável returns null instead of throwing.
                return (faturavel == null) ? (string)null : faturavel.Observacoes;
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
        /// Método que salva o texto de observações de um determinado faturável
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idFaturavel">Id do faturável</param>
        /// <param name="observacoes">Observações a serem salvas</param>
        public void SalvaObservacoesDeFaturavel(string sessionId, int idFaturavel, string observacoes)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new FaturavelRepository().SalvaObservacoesDeFaturavel(idFaturavel, observacoes);

                new TransacaoRealizadaService().Salva(
                    sessionId,
                    "FILA DE FATURAMENTO",
                    "ALTERAÇÃO",
                    idFaturavel,
                    "Edição das observações");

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
        /// Método que recupera determinados faturáveis
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idsFaturaveis">Ids dos faturáveis</param>
        /// <returns>Os faturáveis recuperados</returns>
        public List<Faturavel> ListaFaturaveisIdentificados(string sessionId, IEnumerable<int> idsFaturaveis)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // As with the queue query, this read opens a transaction only to write the listing
                // audit entry. Missing ids just make the returned list shorter.
                WorkingUnit.StartTransaction();

                var faturaveis = new FaturavelRepository().ListaFaturaveis(idsFaturaveis);

                new TransacaoRealizadaService().Salva(
                    sessionId,
                    "FILA DE FATURAMENTO",
                    "LISTAGEM",
                    0,
                    string.Format("{0} registros identificados.", faturaveis.Count));
                
                WorkingUnit.CommitTransaction();

                return faturaveis;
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
        /// Método que salva faturáveis
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="faturaveis">Faturáveis a serem salvos</param>
        /// <returns>Faturáveis após ter sido salvos</returns>
        public List<Faturavel> SalvaFaturaveis(string sessionId, List<Faturavel> faturaveis)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new FaturavelRepository().SalvaFaturaveis(faturaveis);

                // Ids are taken after saving, so new faturáveis are audited with the ids they were
                // given on insert.
                var ids = faturaveis.Select(f => f.Id).AsEnumerable();

                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "ALTERAÇÃO", ids);

                WorkingUnit.CommitTransaction();

                return faturaveis;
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
        /// Método que exclui faturáveis
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="ids">Ids dos faturáveis</param>
        public void ExcluiFaturaveis(string sessionId, List<int> ids)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new FaturavelRepository().ExcluiFaturaveis(ids);

                // Deletions are recorded as "ALTERAÇÃO" under the billing queue, with one entry
                // covering every id.
                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "ALTERAÇÃO", ids.AsEnumerable());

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
        /// Método que compensa um faturável com um faturamento antecipado
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="idFaturavel">Id do faturável</param>
        public void CompensaFaturavel(string sessionId, int idFaturavel)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var repository = new FaturavelRepository();

                // The record is read through a second repository instance. Saves go through the
                // first one.
                var faturavel = new FaturavelRepository().ConsultaFaturavel(idFaturavel);

                if (faturavel == null)
                {
                    throw new Exception("Faturável não encontrado!");
                }

                // Offsetting against prepaid billing only covers as much as the prepaid balance.
                // For example, with a total of 1,000.00 and a balance of 600.00, a copy for 400.00
                // stays open in the queue, and the original is cut to 600.00 and marked as offset.
                // When the balance is equal to or greater than the total, no split happens and the
                // whole amount is offset.
                if (faturavel.ValorTotal > faturavel.SaldoFaturamentoAntecipado)
                {
                    // The copy is built from the original before ValorTotal is reduced. Its
                    // remaining value is then computed from the original amounts.
                    var novoFaturavel = new FaturavelFactory().Cria(faturavel);
                    
                    novoFaturavel.ValorTotal = faturavel.ValorTotal - faturavel.SaldoFaturamentoAntecipado;

                    repository.SalvaFaturavel(novoFaturavel);
                    
                    // The original is reduced only after the remainder has been saved, so both
                    // records together still add up to the starting total.
                    faturavel.ValorTotal = faturavel.SaldoFaturamentoAntecipado;
                }

                faturavel.Situacao = "Compensado";

                repository.SalvaFaturavel(faturavel);

                // The agricultural year and the accounting account are checked after the
                // faturáveis have been saved. If either is missing, the exception rolls back the
                // split and the status change together with everything else.
                var anoAtual = new ParametroDeSistemaRepository().ValorDeParametroAsInt("ID_ANO_AGRICOLA_ATUAL");

                // A value of 0 is treated as "parameter not set" and stops the operation.
                if (anoAtual == 0)
                {
                    throw new Exception("Necessário definir o ano atual na tela de parâmetros de sistema!");
                }

                var conta = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_FATURAMENTO_ANTECIPADO_CLIENTES");

                if (conta == null)
                {
                    throw new Exception("Necessário definir a conta contábil de faturamento antecipado na tela de parâmetros de sistema!");
                }

                // The accounting entry uses the reduced, offset amount, not the original total.
                var lancamento = new LancamentoContabilFactory().Cria(faturavel, anoAtual, conta.Id);

                new LancamentoContabilManager().Salva(lancamento);

                new TransacaoRealizadaService().Salva(
                    sessionId,
                    "FILA DE FATURAMENTO",
                    "COMPENSAÇÃO COM FATURAMENTO ANTECIPADO",
                    faturavel.Id);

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
        /// Método que altera a situação de determinados faturáveis
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="situacao">Nova situação a ser definida</param>
        /// <param name="idsFaturaveis">Ids dos faturáveis envolvidos na operação</param>
        /// <returns>Resumos dos faturáveis afetados</returns>
        public List<IdentificadorDTO> AlteraSituacaoDeFaturaveis(string sessionId, string situacao, List<int> idsFaturaveis)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The returned summaries come from the repository and describe the rows it
                // actually changed. The audit, however, records every requested id.
                var resumos = new FaturavelRepository().AtualizaSituacaoDeFaturaveis(situacao, idsFaturaveis);

                var descricao = string.Format("Situação '{0}'", situacao);

                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "ALTERAÇÃO DE SITUAÇÃO", idsFaturaveis.ToArray(), descricao);

                WorkingUnit.CommitTransaction();

                return resumos;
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
        /// Método que altera o cliente que pagará determinados faturáveis
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="idSacado">Id do novo sacado</param>
        /// <param name="idsFaturaveis">Ids dos faturáveis envolvidos na operação</param>
        /// <returns>Resumos dos faturáveis afetados</returns>
        public List<IdentificadorDTO> AlteraSacadoDeFaturaveis(string sessionId, int idSacado, List<int> idsFaturaveis)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var resumos = new FaturavelRepository().AlteraSacado(idSacado, idsFaturaveis);

                // The payer is looked up only to name it in the audit. A payer that is not found
                // leaves the name empty but does not stop the change.
                var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(idSacado);

                var descricao = string.Format("Novo sacado: {0}", (cliente == null) ? string.Empty : cliente.Nome);

                // The payer description is wrapped again in "Situação '...'", so the audit text
                // reads "Situação 'Novo sacado: name'".
                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "ALTERAÇÃO", idsFaturaveis.ToArray(), string.Format("Situação '{0}'", descricao));

                WorkingUnit.CommitTransaction();

                return resumos;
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
        /// Método que atualiza a data de vencimento de determinados títulos
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="dataDeVencimento">Data de vencimento</param>
        /// <param name="idsFaturaveis">Ids dos faturáveis envolvidos na operação</param>
        /// <returns>Resumos dos faturáveis afetados</returns>
        public List<IdentificadorDTO> AlteraDataDeVencimentoDeFaturaveis(string sessionId, DateTime dataDeVencimento, List<int> idsFaturaveis)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The new date is applied to every listed faturável. The audit description stores
                // it as dd/MM/yyyy.
                var resumos = new FaturavelRepository().AlteraDataDeVencimento(dataDeVencimento, idsFaturaveis);

                var descricao = string.Format("Novo vencimento: {0}", dataDeVencimento.ToString("dd/MM/yyyy"));

                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "ALTERAÇÃO", idsFaturaveis.ToArray(), descricao);

                WorkingUnit.CommitTransaction();

                return resumos;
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
        /// Método que atualiza os valores de serviços e materiais de um determinado faturável
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="valores">Valores a serem atualizados de acordo com o id do faturável indicado</param>
        public void AlteraValoresDeFaturavel(string sessionId, ValoresDeFaturavelDTO valores)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new FaturavelRepository().AlteraValores(valores);

                // The values are formatted with the server's current culture. The pattern gives
                // two decimals and group separators, for example 1234.5 becomes "1,234.50" in an
                // English culture.
                var descricao = string.Format(
                    "Valor materiais alterado para R$ {0}, valor serviços alterado para R$ {1}",
                    valores.ValorMateriais.ToString("#,##0.00"),
                    valores.ValorServicos.ToString("#,##0.00"));

                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "ALTERAÇÃO", valores.IdFaturavel, descricao);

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
        /// Método que recupera a verificação do faturável passado por parâmetro
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idFaturavel">Id do faturável a ser verificado</param>
        /// <returns>A verificação recuperada</returns>
        public VerificacaoDeFaturavelDTO VerificaFaturavel(string sessionId, int idFaturavel)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                
                return new VerificacaoDeFaturavelBuilder().VerificaFaturavel(idFaturavel);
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
        /// Método que recupera a lista de clientes relacionados a faturáveis
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<GenericoVO> ListaClientesRelacionadosAFaturaveis(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new FaturavelRepository().ListaClientesRelacionadosAFaturaveis();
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
        /// Método que salva os segmentos de um faturável
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="segmentos">Segmentos de faturável a serem salvos</param>
        /// <returns>Lista com os faturáveis gerados a partir da quebra dos segmentos do faturável</returns>
        public List<Faturavel> SalvaSegmentosDeFaturavel(string sessionId, SegmentosDeFaturavelDTO segmentos)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The returned list is expected to hold at least two faturáveis, and only the
                // first two get audit entries. A list shorter than two makes the indexing throw,
                // and the transaction is rolled back.
                var faturaveis = new FaturavelRepository().SalvaSegmentosDeFaturavel(segmentos);

                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "SEGMENTAÇÃO", faturaveis[0].Id);
                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "SEGMENTAÇÃO", faturaveis[1].Id);

                WorkingUnit.CommitTransaction();

                return faturaveis;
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
        /// Método que une os segmentos de faturáveis
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="idsFaturaveis">Ids dos faturáveis a serem unidos</param>
        public Faturavel UneSegmentosDeFaturavel(string sessionId, List<int> idsFaturaveis)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var repository = new FaturavelRepository();

                var faturaveis = repository.ListaFaturaveis(idsFaturaveis);

                // Merging needs at least two faturáveis. Ids that are not found shrink the list,
                // so a request where only one id resolves is rejected.
                if ((faturaveis == null) || (faturaveis.Count < 2))
                {
                    throw new Exception("Serviços a faturar não encontrados!");
                }

                var novoFaturavel = new FaturavelFactory().UneSegmentos(faturaveis);

                // The merged faturável is inserted before the sources are deleted, so its data is
                // built while the source rows still exist. Both steps share the transaction, so
                // the queue never ends up with the sources missing and no merged record.
                new FaturavelRepository().IncluiFaturaveis(new List<Faturavel>() { novoFaturavel });

                // This deletes every requested id, including any id that ListaFaturaveis did not
                // return.
                repository.ExcluiFaturaveis(idsFaturaveis);

                // The audit uses the new faturável's id, which only exists after the insert above.
                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "ALTERAÇÃO", novoFaturavel.Id, "União de segmentos");

                WorkingUnit.CommitTransaction();

                return novoFaturavel;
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
        /// Método que salva o ajuste do valor de um faturável
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="ajuste">Ajuste de valores de faturável a ser salvo</param>
        public void SalvaAjusteDeValorDeFaturavel(string sessionId, AjusteDeValorDeFaturavelDTO ajuste)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var repository = new FaturavelRepository();

                // The adjustment amount is logged as given, together with the justification. Both
                // go into the audit text on two lines.
                repository.AjustaValorDeFaturavel(ajuste.IdFaturavel, ajuste.ValorAjuste);

                var texto = new System.Text.StringBuilder();
                texto.AppendLine(string.Format("Aplicou ajuste de R$ {0}", ajuste.ValorAjuste));
                texto.Append(string.Format("Justificativa: {0}", ajuste.Justificativa));

                new TransacaoRealizadaService().Salva(sessionId, "FILA DE FATURAMENTO", "ALTERAÇÃO", ajuste.IdFaturavel, texto.ToString());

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

        #region Métodos que tratam faturamento antecipado

        /// <summary>
        /// Método que consulta o balanço de faturamento antecipado de acordo com os critérios indicados
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="filtro">Parâmetros de consulta do balanço</param>
        /// <returns>O objeto consultado</returns>
        public BalancoDeFaturamentoAntecipado ConsultaBalancoDeFaturamentoAntecipado(string sessionId, BalancoDeFaturamentoAntecipado.Filtro filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // This read runs without a transaction and writes no audit entry.
                return new BalancoDeFaturamentoAntecipadoRepository().Consulta(filtro);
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

        #region Métodos que tratam recibos de serviços

        /// <summary>
        /// Método que recupera uma lista contendo resumos de recibos de serviços
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <returns>A lista recuperada</returns>
        public List<ResumoDeRecibosDeServicosDTO> ListaResumoDeRecibosDeServicos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ReciboDeServicosRepository().ListaResumo();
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
        /// Método que recupera uma lista contendo recibos de serviços de uma determinada empresa
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idEmpresa">Identificador da empresa</param>
        /// <param name="ano">Ano desejado</param>
        /// <param name="mes">Mês desejado</param>
        /// <returns>A lista recuperada</returns>
        public List<ReciboDeServicosProxy> ListaRecibosDeServicosDaEmpresaNoMes(string sessionId, int idEmpresa, int ano, int mes)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ReciboDeServicosRepository().Lista(idEmpresa, ano, mes);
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
        /// Método que recupera determinado recibo de serviços
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idRecibo">Id do recibo de serviços</param>
        /// <returns>O recibo recuperado</returns>
        public ReciboDeServicos ConsultaReciboDeServicos(string sessionId, int idRecibo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ReciboDeServicosRepository().Consulta(idRecibo);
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
        /// Método que salva um recibo de serviços
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="recibo">Recibo de serviços a ser salvo</param>
        /// <returns>Recibo após ter sido salvo</returns>
        public ReciboDeServicos SalvaReciboDeServicos(string sessionId, ReciboDeServicos recibo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var operacao = (recibo.Id == 0) ? "INCLUSÃO" : "ALTERAÇÃO";

                var repository = new ReciboDeServicosRepository();

                repository.Salva(recibo);

                new TransacaoRealizadaService().Salva(sessionId, "RECIBOS DE SERVIÇOS", operacao, recibo.Id);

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

        /// <summary>
        /// Método que exclui um recibo de serviços
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idRecibo">Id do recibo</param>
        public void ExcluiReciboDeServicos(string sessionId, int idRecibo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Accounting entries and faturável links are removed before the receipt itself, so
                // nothing still refers to the receipt when it is deleted.
                new LancamentoContabilDAO().Exclui("Recibo de Serviços", idRecibo);

                // Unlinking puts the receipt's faturáveis back in the queue instead of deleting
                // them with the receipt.
                new FaturavelRepository().DesvinculaFaturaveisDeReciboDeServicos(idRecibo);

                new ReciboDeServicosRepository().Exclui(idRecibo);

                new TransacaoRealizadaService().Salva(sessionId, "RECIBOS DE SERVIÇOS", "EXCLUSÃO", idRecibo);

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

        #region Métodos diversos

        /// <summary>
        /// Método que recupera a lista de recibos de serviços vinculados a uma ou mais faturas
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idsFaturas">Ids das faturas</param>
        /// <returns>A lista recuperadas</returns>
        public List<ReciboDeServicos> ListaRecibosDeServicosVinculadosAFaturas(string sessionId, List<int> idsFaturas)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ReciboDeServicosRepository().ListaRecibosVinculadosAFaturas(idsFaturas);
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
        /// Método que gera recibos de serviços a partir de determinados faturáveis
        /// </summary>
        /// <param name="sessionId">Identificador da sessão</param>
        /// <param name="idsFaturaveis">Ids dos faturáveis</param>
        public void GeraRecibosAPartirDeFaturaveis(string sessionId, IEnumerable<int> idsFaturaveis)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var faturaveisIdentificados = new FaturavelRepository().ListaFaturaveis(idsFaturaveis);

                // This stops the whole generation when any requested id is not found, so no
                // partial set of receipts is created. Duplicate ids in the input also make the
                // counts differ, so they are rejected here too.
                if (faturaveisIdentificados.Count != idsFaturaveis.Count())
                {
                    throw new Exception(string.Format(
                        "A quantidade de faturáveis recuperada ({0}) não corresponde à quantidade de faturáveis selecionados ({1})!",
                        faturaveisIdentificados.Count,
                        idsFaturaveis.Count()));
                }

                // The closing date is read once for the whole batch. It is only used below to push
                // contract-based emission dates forward to today when they fall before it.
                var dataFechamentoContabil = new ParametroDeSistemaRepository().ValorDeParametroAsDateTime("DATA_FECHAMENTO_CONTABIL");

                // When this parameter is off, each receipt keeps whatever emission date the
                // factory assigned, and no contract data is loaded at all.
                var usaDataDoContratoNoRecibo = new ParametroDeSistemaRepository().ValorDeParametroAsBool("RECIBOS_DE_SERVICOS_COM_DATA_DO_CONTRATO");

                var dadosContratos = new Dictionary<int, ContratoDeServicosDTO>();

                // Contracts are loaded once for every faturável up front, so the per-group code
                // below can look them up in the dictionary without one query per group.
                if (usaDataDoContratoNoRecibo)
                {
                    //recupera dados dos contratos
                    var idsContratos = faturaveisIdentificados
                        .Where(f => f.Origem == "Item de contrato de serviços" && f.IdContrato.HasValue)
                        .Select(f => f.IdContrato.Value)
                        .Distinct().ToList();

                    // ToDictionary throws if the repository returns two contracts with the same
                    // Id. Ids missing from the result simply don't appear, which is why the
                    // single-contract branch below checks ContainsKey.
                    dadosContratos = new ContratoDeServicosRepository().ListaContratosIdentificados(idsContratos)
                        .ToDictionary(c => c.Id);
                }

                // The anonymous-type key compares IdCliente and DataDeVencimento by value. Two
                // faturáveis match only if both the nullable client id and the due date are equal,
                // including the time part of the date.
                var lookup = faturaveisIdentificados.ToLookup(f => new { f.IdCliente, f.DataDeVencimento, f.IdSacado, f.IdEmpresa });

                // Accounts are indexed by id for the factory. Each account id must be unique, or
                // ToDictionary throws.
                var contas = new ContaContabilRepository().ListaContas().ToDictionary(c => c.Id);

                var unidades = new UnidadeDeNegocioRepository().ListaUnidades();

                var factory = new ReciboDeServicosFactory();

                var recibos = new List<ReciboDeServicos>();

                // Each group becomes one receipt. Faturáveis are grouped by client and due date,
                // so one client with due dates on the 10th and the 20th gets two receipts. Client,
                // company and accounts for the receipt are taken from the first faturável in the
                // group. That is only consistent if every member shares the same IdSacado and
                // IdEmpresa, which the grouping key also enforces.
                foreach (var grupo in lookup)
                {
                    var faturaveis = grupo.Select(f => f).ToList();

                    // A payer that is not found stops every receipt in the batch, because the
                    // exception rolls back the whole transaction.
                    var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(faturaveis.First().IdSacado);

                    if (cliente == null)
                    {
                        throw new Exception(string.Format("Cliente {0} não encontrado!", faturaveis.First().IdSacado));
                    }

                    // The company name is read directly from the lookup result, so this assumes
                    // every faturável's company exists.
                    var empresa = new EmpresaRepository().ConsultaEmpresa(faturaveis.First().IdEmpresa);

                    var recibo = factory.Cria(cliente, empresa.Nome, faturaveis, contas, unidades);

                    recibos.Add(recibo);

                    if (usaDataDoContratoNoRecibo)
                    {
                        var idsContratos = faturaveis
                            .Where(f => f.Origem == "Item de contrato de serviços" && f.IdContrato.HasValue)
                            .Select(f => f.IdContrato.Value)
                            .Distinct().ToList();

                        // Groups with no faturável from a contract item keep the factory's
                        // emission date even when the parameter is on.
                        if (idsContratos.Any())
                        {
                            // With exactly one contract, the receipt is dated on that contract's
                            // hiring date. With several contracts, the most recent hiring date is
                            // used. For example, contracts dated March 3 and May 9 give May 9.
                            if ((idsContratos.Count == 1) && dadosContratos.ContainsKey(idsContratos.First()))
                            {
                                recibo.DataDeEmissao = dadosContratos[idsContratos.First()].DataContratacao;
                            }
                            else
                            {
                                //pega data de contratação mais recente dos contratos do recibo
                                recibo.DataDeEmissao = dadosContratos.Values
                                    .Where(c => idsContratos.Contains(c.Id))
                                    .Select(c => c.DataContratacao).Max();
                            }

                            // Emission dates before the accounting closing date are replaced by
                            // today. For example, with the closing date on June 30, a hiring date
                            // of May 9 becomes today's date, while July 2 is kept. This check only
                            // runs for groups that have contracts.
                            recibo.DataDeEmissao = (recibo.DataDeEmissao < dataFechamentoContabil) ? DateTime.Today : recibo.DataDeEmissao;
                        }
                    }
                }

                // Receipts must be saved before VinculaFaturaveis runs, so they carry database ids
                // when the faturáveis are linked to them.
                new ReciboDeServicosRepository().SalvaNovosRecibos(recibos);

                foreach (var recibo in recibos)
                {
                    recibo.VinculaFaturaveis();
                }

                // Persists the links set by VinculaFaturaveis. The faturáveis are the same
                // instances that were passed to the factory, so saving the original list saves the
                // linked state.
                new FaturavelRepository().SalvaFaturaveis(faturaveisIdentificados.ToList());

                var ids = recibos.Select(r => r.Id).ToArray();

                // One audit entry covers every receipt created in this call, keyed by the new
                // receipt ids.
                new TransacaoRealizadaService().Salva(sessionId, "RECIBOS DE SERVIÇOS", "INCLUSÃO", ids);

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
        /// Método que recupera a lista de serviços faturados no intervalo indicado 
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="dataInicialDeFaturamento">Data inicial do intervalo de faturamento</param>
        /// <param name="dataFinalDeFaturamento">Data final do intervalo de faturamento</param>
        /// <param name="dataInicialDeVencimento">Data inicial do intervalo de vencimentos</param>
        /// <param name="dataFinalDeVencimento">Data final do intervalo de vencimentos</param>
        /// <returns>A lista recuperada</returns>
        public List<ServicoFaturadoDTO> ListaServicosFaturados(string sessionId, DateTime? dataInicialDeFaturamento, DateTime? dataFinalDeFaturamento, DateTime? dataInicialDeVencimento, DateTime? dataFinalDeVencimento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Null dates are passed through to the builder unchanged. How a missing bound is
                // treated is decided there.
                return new ServicosFaturadosBuilder().ListaServicosFaturados(dataInicialDeFaturamento, dataFinalDeFaturamento, dataInicialDeVencimento, dataFinalDeVencimento);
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
        /// Método que recupera os requisitos para faturamento de um cliente
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="idCliente">Id do cliente</param>
        /// <returns>Os requisitos recuperados</returns>
        public RequisitosParaFaturamentoDTO ConsultaRequisitosParaFaturamento(string sessionId, int idCliente)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RequisitosParaFaturamentoRepository().ConsultaRequisitos(idCliente);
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
        /// Método que salva os requisitos de um cliente
        /// </summary>
        /// <param name="sessionId">Identificador de sessão</param>
        /// <param name="requisitos">Requisitos a serem salvos</param>
        public void SalvaRequisitosParaFaturamento(string sessionId, RequisitosParaFaturamentoDTO requisitos)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new RequisitosParaFaturamentoRepository().SalvaRequisitos(requisitos);

                // The audit records the client's id and the name sent in the DTO, not a name read
                // from the database.
                new TransacaoRealizadaService().Salva(
                    sessionId,
                    "FILA DE FATURAMENTO",
                    "DEFINIÇÃO DE REQUISITOS",
                    requisitos.IdCliente,
                    requisitos.NomeDoCliente);
                    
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
