/*
 * Exposes a service facade for transaction history, per-user column preferences, email and
 * document models, cache information, linked annotations and equivalences. Every method follows
 * the same sequence: validate the session id, open the work unit with WorkingUnit.Init, delegate
 * to a repository, DAO or CacheProvider, then call WorkingUnit.FinalizeWork in a finally block so
 * it runs on success and on error. Methods that write wrap the delegated call in StartTransaction
 * and CommitTransaction, and call RollbackTransaction before rethrowing. Several writes also
 * record an audit entry through TransacaoRealizadaService, with a screen label and an operation
 * label, before committing.
 */
using System;
using System.Collections.Generic;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using BusinessObjects.cache;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Holds no fields, so each call creates its own repository or DAO objects and reaches anything
    /// shared between its steps through the static WorkingUnit after Init.
    /// </summary>
    public class FerramentasService : IFerramentasService
    {
        #region Histórico de Transações

        public FiltroTransacaoRealizadaDTO MontaFiltroDoHistoricoDeTransacoes(string sessionId)
        {
            // Validation runs before the try block, so a rejected session throws without Init or
            // FinalizeWork ever being called for it.
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // MontaFiltro receives no arguments; the session affects it only through the
                // preceding Init.
                return new TransacaoRealizadaRepository().MontaFiltro();
            }
            catch (Exception)
            {
                // The bare throw rethrows the caught exception with its original stack trace;
                // cleanup is left to the finally block.
                throw;
            }
            finally
            {
                // Runs after the return value has been computed, on success and on failure alike,
                // so each Init in this method is paired with one FinalizeWork.
                WorkingUnit.FinalizeWork();
            }
        }

        public HistoricoDeTransacoesDTO ListaHistoricoDeTransacoes(string sessionId, FiltroTransacaoRealizadaDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The filter is handed to the repository exactly as received; no null check is
                // made here.
                return new TransacaoRealizadaRepository().ListaHistorico(filtro);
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

        public List<TransacaoRealizada> ListaTransacoesRealizadas(string sessionId, string nomeDaTela, int idOrigem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new TransacaoRealizadaRepository().Lista(nomeDaTela, idOrigem);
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

        public List<TransacaoRealizada> ListaTransacoesRealizadasPorTipo(string sessionId, string nomeDaTela, int idOrigem, IEnumerable<string> tiposDeTransacoes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Same listing as ListaTransacoesRealizadas but narrowed by the given transaction
                // types, which are passed through unchanged.
                return new TransacaoRealizadaRepository().Lista(nomeDaTela, idOrigem, tiposDeTransacoes);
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

        #region Preferências de Colunas

        public List<PreferenciaDeColuna> ListaPreferenciasDeColunas(string sessionId, string nomeDaTela)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The user id comes from the validated session rather than from a parameter, so
                // this method only reads preferences for the session's own user.
                var session = SessionController.GetSession(sessionId);
                return new PreferenciaDeColunaDAO().Lista(session.Usuario.Id, nomeDaTela);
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

        public List<PreferenciaDeColuna> SalvaPreferenciasDeColunas(string sessionId, List<PreferenciaDeColuna> preferencias)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // Read-only methods skip the transaction; writes open one after Init so that the
                // save is either committed or rolled back.
                WorkingUnit.StartTransaction();

                new PreferenciaDeColunaDAO().Salva(preferencias);

                WorkingUnit.CommitTransaction();

                // Returns the same list instance it received, after Salva has run on it.
                return preferencias;
            }
            catch (Exception)
            {
                // Called before the rethrow so a failing Salva is not committed; the exception
                // still reaches the caller.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        #endregion

        #region Modelos de Email

        public ModeloDeEmail ConsultaModeloDeEmail(string sessionId, string tipo, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // Looks up by type and company id; SalvaModeloDeEmail uses the same pair to reload
                // after saving.
                return new ModeloDeEmailDAO().Consulta(tipo, idEmpresa);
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

        public ModeloDeEmail SalvaModeloDeEmail(string sessionId, ModeloDeEmail modelo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                
                // Decided before saving, from the Id as received: 0 gives INCLUSÃO, any other
                // value gives ALTERAÇÃO. For example, a model arriving with Id 12 is logged as
                // ALTERAÇÃO.
                string operacao = modelo.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new ModeloDeEmailDAO().Salva(modelo);

                // The value returned to the caller is a fresh lookup by Tipo and IdEmpresa, not
                // the object passed in, so that pair must identify the saved model for the reload
                // to find it.
                modelo = new ModeloDeEmailDAO().Consulta(modelo.Tipo, modelo.IdEmpresa);

                // The audit entry is written before CommitTransaction and carries no object id,
                // unlike the document model entries; if it throws, the catch rolls back instead of
                // committing.
                new TransacaoRealizadaService().Salva(sessionId, "MODELOS DE EMAILS", operacao);
                WorkingUnit.CommitTransaction();

                return modelo;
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

        #region ModeloDeDocumento

        public List<ModeloDeDocumento> ListaModelosDeDocumentos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ModeloDeDocumentoRepository().ListaModelos();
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

        public ModeloDeDocumento ConsultaModeloDeDocumento(string sessionId, int idModelo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // ConsultaModelo is overloaded: here it looks up by numeric id, in
                // ConsultaModeloDeDocumentoPorNome by document type plus name.
                return new ModeloDeDocumentoRepository().ConsultaModelo(idModelo);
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

        public ModeloDeDocumento ConsultaModeloDeDocumentoPorNome(string sessionId, string tipoDeDocumento, string nome)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new ModeloDeDocumentoRepository().ConsultaModelo(tipoDeDocumento, nome);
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

        public ModeloDeDocumento SalvaModeloDeDocumento(string sessionId, ModeloDeDocumento modelo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Read before SalvaModelo runs, so the label reflects the Id the model arrived
                // with: 0 gives INCLUSÃO, anything else ALTERAÇÃO.
                string operacao = modelo.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new ModeloDeDocumentoRepository().SalvaModelo(modelo);

                // modelo.Id is read after SalvaModelo, so the audit entry gets whatever Id the
                // model holds once saved; the input object itself is then returned.
                new TransacaoRealizadaService().Salva(sessionId, "MODELOS DE DOCUMENTOS", operacao, modelo.Id);
                WorkingUnit.CommitTransaction();

                return modelo;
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

        public void ExcluiModeloDeDocumento(string sessionId, int idModelo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ModeloDeDocumentoRepository().ExcluiModelo(idModelo);

                // The deletion is logged with the id that was passed in, under the fixed EXCLUSÃO
                // label.
                new TransacaoRealizadaService().Salva(sessionId, "MODELOS DE DOCUMENTOS", "EXCLUSÃO", idModelo);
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

        #region Cache

        public List<CacheInfo> ListaCacheInfos(string sessionId, IEnumerable<string> cacheNames)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // The cache context is chosen by the database name of the connection WorkingUnit
                // holds after Init, which is why this lookup sits after Init inside the try.
                CacheContext cacheContext = CacheProvider.RecuperaCache(WorkingUnit.GetDb().Connection.Database);

                // cacheNames is passed on as given; which entries are reported is decided by the
                // CacheContext.
                return cacheContext.ListaCacheInfos(cacheNames);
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

        #region Anotações

        public List<AnotacaoBO> ListaAnotacoesVinculadas(string sessionId, int idVinculo, int idObjeto)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // Annotations are selected by a link id together with the id of the linked object.
                return new AnotacaoRepository().ListaAnotacoes(idVinculo, idObjeto);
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

        public AnotacaoBO ConsultaAnotacao(string sessionId, int idAnotacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new AnotacaoRepository().ConsultaAnotacao(idAnotacao);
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

        public IdentificadorDTO SalvaAnotacao(string sessionId, AnotacaoBO anotacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new AnotacaoRepository().SalvaAnotacao(anotacao);

                WorkingUnit.CommitTransaction();

                // Id and Timestamp are read after the commit, so the returned identifier reflects
                // the annotation as left by SalvaAnotacao.
                return new IdentificadorDTO(anotacao.Id, anotacao.Timestamp);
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

        public void ExcluiAnotacao(string sessionId, int idAnotacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Annotation writes record no TransacaoRealizada entry, unlike the document model
                // writes.
                new AnotacaoRepository().ExcluiAnotacao(idAnotacao);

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

        #region Equivalencias

        public EquivalenciasDTO ListaEquivalencias(string sessionId, string dominio)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new EquivalenciaRepository().ListaEquivalencias(dominio);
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

        public void SalvaEquivalencias(string sessionId, EquivalenciasDTO equivalencias)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // All equivalences in the DTO are saved under a single transaction, and nothing is
                // returned to the caller.
                new EquivalenciaRepository().SalvaEquivalencias(equivalencias);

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
