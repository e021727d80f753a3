/*
 * Exposes purchase operations behind a session id: requisitions and their items, purchase orders
 * with their items, compositions, payments and e-mail settings, supplier and purchase invoices,
 * extra-accounting classifications and several reports. The work itself is handed to managers,
 * repositories, DAOs and builders. Each public method first calls
 * SessionController.ValidateSession, then WorkingUnit.Init with the same session id, and calls
 * WorkingUnit.FinalizeWork in a finally block, so that pairing holds on success and on failure.
 * Methods that save, delete, approve, cancel or link records bracket their steps with
 * StartTransaction and CommitTransaction, roll back in the catch and rethrow, and most write an
 * audit entry through TransacaoRealizadaService inside the same transaction. The supplier invoice
 * save is the longest path: it validates, undoes an earlier reimbursable posting, saves invoice
 * and stock, rebuilds deliveries and posts accounting entries in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using Domain.proxy;
using Domain.view;
using Domain.adapter;
using Domain.interfaces;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Holds no fields, and each call creates its managers, repositories and DAOs with new, so
    /// nothing belonging to an instance of this class carries over between calls.
    /// </summary>
    public class ComprasService : IComprasService
    {
        /// <summary>
        /// Returns the requisition loaded by RequisicaoDeCompraManager.Consulta for the given id,
        /// as a plain read with no transaction.
        /// </summary>
        public RequisicaoDeCompra ConsultaRequisicaoDeCompra(string sessionId, int id)
        {
            // Session validation sits before the try, so an invalid session raises before
            // WorkingUnit.Init, and the finally that calls FinalizeWork is never entered.
            SessionController.ValidateSession(sessionId);
            try
            {
                // Init runs before the manager is created, and FinalizeWork in the finally closes
                // the pair whether Consulta returns or throws.
                WorkingUnit.Init(sessionId);
                return new RequisicaoDeCompraManager().Consulta(id);
            }
            catch (Exception)
            {
                // The bare throw rethrows with the original stack trace, and the finally block
                // still runs FinalizeWork before the exception leaves the method.
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Filters requisitions through RequisicaoDeCompraManager.Lista, passing the caller's
        /// filter and company id unchanged.
        /// </summary>
        public List<RequisicaoDeCompra> ListaRequisicoesDeCompras(string sessionId, FiltroDeRequisicoesDeComprasDTO filtro, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new RequisicaoDeCompraManager().Lista(filtro, idEmpresa);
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
        /// Asks the manager for the requisitions it lists as open for the given company id.
        /// </summary>
        public List<RequisicaoDeCompra> ListaRequisicoesDeComprasEmAberto(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new RequisicaoDeCompraManager().ListaRequisicoesEmAberto(idEmpresa);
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
        /// Saves a requisition and returns it as re-read from storage. It records the
        /// caller-supplied transaction name in the audit trail, and the save, the reload and the
        /// audit entry share one transaction.
        /// </summary>
        public RequisicaoDeCompra SalvaRequisicaoDeCompra(string sessionId, RequisicaoDeCompra requisicao, string nomeDaTransacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction starts after Init. The save, the reload and the audit record
                // commit together, or the catch rolls all of them back.
                WorkingUnit.StartTransaction();

                requisicao = new RequisicaoDeCompraManager().Salva(requisicao);
                // The saved requisition is loaded again by its Id, so the caller receives what
                // Consulta returns rather than the object Salva handed back.
                requisicao = new RequisicaoDeCompraManager().Consulta(requisicao.Id);
                // nomeDaTransacao is used as the caller sent it. The module label and the
                // requisition Id identify the audited record.
                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE COMPRAS", nomeDaTransacao, requisicao.Id);

                WorkingUnit.CommitTransaction();

                return requisicao;
            }
            catch (Exception)
            {
                // Rollback runs before the rethrow, and FinalizeWork still follows in the finally,
                // so a failure in any of the three steps leaves no partial save committed.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes the requisition through its DAO and logs an EXCLUSÃO entry keyed by the
        /// requisition Id read from the object passed in.
        /// </summary>
        public void ExcluiRequisicaoDeCompra(string sessionId, RequisicaoDeCompra requisicao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new RequisicaoDeCompraDAO().Exclui(requisicao);
                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE COMPRAS", "EXCLUSÃO", requisicao.Id);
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
        /// Lists the items of one requisition straight from the DAO, without a manager or a
        /// transaction.
        /// </summary>
        public IEnumerable<ItemDeRequisicaoDeCompra> ListaItensDaRequisicao(string sessionId, int idRequisicao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The value reaches the caller only after the finally has run FinalizeWork, so any
                // enumeration the caller does happens after the work unit is finalized.
                return new ItemDeRequisicaoDeCompraDAO().Lista(idRequisicao);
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
        /// Saves a requisition item with the generic DAO inside a transaction and returns the
        /// instance Save returns. No audit record is written.
        /// </summary>
        public ItemDeRequisicaoDeCompra SalvaItemDeRequisicao(string sessionId, ItemDeRequisicaoDeCompra item)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                item = GenericDAO<ItemDeRequisicaoDeCompra>.Save(item);
                WorkingUnit.CommitTransaction();
                return item;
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
        /// Deletes a requisition item and returns true. A failure surfaces as an exception after
        /// rollback, never as false.
        /// </summary>
        public bool ExcluiItemDeRequisicao(string sessionId, ItemDeRequisicaoDeCompra item)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                GenericDAO<ItemDeRequisicaoDeCompra>.Delete(item);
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
        /// Loads the edit form for an order, passing the session user's id to the manager together
        /// with the order id.
        /// </summary>
        public EditaOrdemDeCompraDTO CarregaFormularioDeOrdemDeCompra(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The session is read again after validation to get Usuario.Id. This happens
                // inside the try, so if it throws, FinalizeWork still runs.
                int idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                return new EditaOrdemDeCompraManager().Consulta(idOrdem, idUsuario);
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
        /// Saves the order form and attaches its foreign-currency document when there is one. It
        /// writes one audit entry for the save, plus a second APROVAÇÃO entry when approval was
        /// requested.
        /// </summary>
        public EditaOrdemDeCompraDTO.OrdemDeCompraDTO SalvaFormularioDeOrdemDeCompra(string sessionId, EditaOrdemDeCompraDTO.OrdemDeCompraDTO ordem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The label is chosen before Salva: IdOrdem 0 gives INCLUSÃO, and any other value,
                // such as 42, gives ALTERAÇÃO.
                string nomeTransacao = ordem.IdOrdem == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // Aprovar is read from the incoming form because the next line replaces ordem with
                // the object Salva returns.
                bool aprovar = ordem.Aprovar;
                // Salva receives the whole user object from the session, not only its id.
                ordem = new EditaOrdemDeCompraManager().Salva(ordem, SessionController.GetSession(sessionId).Usuario);
                // The document is linked by the IdOrdem carried by the form returned from Salva,
                // so a new order's document gets the id as it stands after the save.
                if (ordem.DocumentoEmMoedaEstrangeira != null)
                {
                    ordem.DocumentoEmMoedaEstrangeira.IdDocumento = ordem.IdOrdem;
                    new DocumentoEmMoedaEstrangeiraRepository().SalvaDocumento(ordem.DocumentoEmMoedaEstrangeira);
                }
                // Both audit entries use ordem.IdOrdem from the returned form. With Aprovar true,
                // two records are written: the save label first, then APROVAÇÃO.
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", nomeTransacao, ordem.IdOrdem);
                if (aprovar)
                {
                    new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", "APROVAÇÃO", ordem.IdOrdem);
                }
                WorkingUnit.CommitTransaction();
                return ordem;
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
        /// Returns the order as loaded by OrdemDeCompraManager.Consulta.
        /// </summary>
        public OrdemDeCompra ConsultaOrdemDeCompra(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCompraManager().Consulta(id);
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
        /// Lists orders between the two dates from the repository, then runs
        /// OrdensDeCompraNormalizer over the DTO before returning it.
        /// </summary>
        public OrdensDeComprasDTO ListaOrdensDeCompra(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                OrdensDeComprasDTO ordens = new OrdemDeCompraRepository().ListaOrdens(dataInicial, dataFinal);
                // The same ordens object is returned after Normalize, so whatever Normalize
                // changes is changed on that DTO in place.
                Domain.normalizer.OrdensDeCompraNormalizer.Normalize(ordens);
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
        /// Deletes an order by id through the repository and audits the deletion under that same
        /// id.
        /// </summary>
        public void ExcluiOrdemDeCompra(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new OrdemDeCompraRepository().ExcluiOrdem(idOrdem);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", "EXCLUSÃO", idOrdem);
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
        /// Returns the stored e-mail parameters for purchase orders, as the manager provides them.
        /// </summary>
        public ParametrosParaEMailDTO ConsultaParametrosParaEmailDeOrdemDeCompra(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCompraManager().ConsultaParametrosParaEmail();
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
        /// Saves the e-mail parameters and audits them with the Salva overload that takes no record
        /// id. Returns true, or throws after rollback.
        /// </summary>
        public bool SalvaParametrosParaEmailDeOrdemDeCompra(string sessionId, ParametrosParaEMailDTO parametros)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new OrdemDeCompraManager().SalvaParametrosParaEmail(parametros);
                new TransacaoRealizadaService().Salva(sessionId, "PARÂMETROS DE EMAIL", "ALTERAÇÃO");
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
        /// Reads the purchase order preferences from the manager.
        /// </summary>
        public PreferenciasOrdensDeCompraDTO ConsultaPreferenciasDeOrdensDeCompra(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCompraManager().ConsultaPreferencias();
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
        /// Saves the preferences and audits them without a record id, in the same way as the e-mail
        /// parameters.
        /// </summary>
        public bool SalvaPreferenciasDeOrdensDeCompra(string sessionId, PreferenciasOrdensDeCompraDTO preferencias)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new OrdemDeCompraManager().SalvaPreferencias(preferencias);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", "ALTERAÇÃO DE PREFERÊNCIAS");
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
        /// Approves a set of orders in one transaction and writes the audit through the Salva
        /// overload that accepts the id collection.
        /// </summary>
        public void AprovaOrdensDeCompra(string sessionId, IEnumerable<int> idsOrdens)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The same idsOrdens sequence reaches both the repository and the audit call.
                new OrdemDeCompraRepository().AprovaOrdens(idsOrdens);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", "APROVAÇÃO", idsOrdens);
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
        /// Cancels an order by id and records CANCELAMENTO for it.
        /// </summary>
        public void CancelaOrdemDeCompra(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new OrdemDeCompraRepository().CancelaOrdem(idOrdem);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", "CANCELAMENTO", idOrdem);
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
        /// Reverses a cancellation and records REVERSÃO DE CANCELAMENTO under the same order id.
        /// </summary>
        public void DesfazCancelamentoDeOrdemDeCompra(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new OrdemDeCompraRepository().DesfazCancelamentoDeOrdem(idOrdem);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", "REVERSÃO DE CANCELAMENTO", idOrdem);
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
        /// Saves a whole order entity with the generic DAO. The audit label is chosen from the
        /// state of the object before saving.
        /// </summary>
        public OrdemDeCompra SalvaOrdemDeCompra(string sessionId, OrdemDeCompra ordem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Id 0 gives INCLUSÃO. A saved order, for example Id 12, gives CANCELAMENTO when
                // its Situacao equals the CANCELADA value cast to int, and ALTERAÇÃO otherwise. A
                // new order already marked CANCELADA still gets INCLUSÃO, because Id is tested
                // first.
                string nomeTransacao = ordem.Id == 0 ? "INCLUSÃO" : (ordem.Situacao == (int)Domain.enumeration.SituacaoDeOrdemDeCompra.CANCELADA ? "CANCELAMENTO" : "ALTERAÇÃO");
                ordem = GenericDAO<OrdemDeCompra>.Save(ordem);
                // The audit uses the Id of the object Save returned.
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", nomeTransacao, ordem.Id);
                WorkingUnit.CommitTransaction();
                return ordem;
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
        /// Lists the orders tied to one requisition, straight from the DAO.
        /// </summary>
        public IEnumerable<OrdemDeCompra> ListaOrdensDeCompraDaRequisicao(string sessionId, int idRequisicao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCompraDAO().ListaOrdensDaRequisicao(idRequisicao);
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
        /// Lists the orders of a supplier that the manager returns as still having a balance.
        /// </summary>
        public List<OrdemDeCompra> ListaOrdensDeCompraComSaldo(string sessionId, int idFornecedor)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCompraManager().ListaOrdensComSaldo(idFornecedor);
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
        /// Returns the item versions of an order, as listed by the version manager.
        /// </summary>
        public List<VersaoDeItemDeOrdemDeCompra> ListaVersoesDeItensDeOrdemDeCompra(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new VersaoDeItemDeOrdemDeCompraManager().Lista(idOrdem);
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
        /// Sets the paid flag of an order and records which way it was set.
        /// </summary>
        public void RegistraPagamentoDeOrdemDeCompra(string sessionId, int idOrdem, bool paga)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new OrdemDeCompraRepository().RegistraPagamentoDeOrdem(idOrdem, paga);
                // paga true writes REGISTRADO COMO PAGO; false writes REGISTRADO COMO NÃO PAGO.
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", paga ? "REGISTRADO COMO PAGO" : "REGISTRADO COMO NÃO PAGO", idOrdem);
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
        /// Returns the balance view rows of one order from the manager.
        /// </summary>
        public List<View_SaldoDeOrdemDeCompra> ListaSaldosDeOrdemDeCompra(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCompraManager().ListaSaldos(idOrdem);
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
        /// Lists the items of an order straight from the DAO.
        /// </summary>
        public IEnumerable<ItemDeOrdemDeCompra> ListaItensDaOrdemDeCompra(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ItemDeOrdemDeCompraDAO().Lista(idOrdem);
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
        /// Lists a supplier's order items that still have a balance to receive. idItemDeEstoque is
        /// nullable and is passed on unchanged, null included.
        /// </summary>
        public List<ItemDeOrdemDeCompra> ListaItensDeOrdensDeCompraComSaldoAReceber(string sessionId, int idFornecedor, int? idItemDeEstoque)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ItemDeOrdemDeCompraDAO().ListaItensDeOrdensComSaldoAReceber(idFornecedor, idItemDeEstoque);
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
        /// Lists orders to link by search option and argument, and records the listing itself as a
        /// LISTAGEM audit entry inside a transaction.
        /// </summary>
        public List<OrdemDeCompraJMKDTO> ListaOrdensDeCompraAVincularDORNEVO(string sessionId, string opcaoDeBusca, string argumentoBusca)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var ordens = new OrdemDeCompraRepository().ListaOrdensAVincular(opcaoDeBusca, argumentoBusca);
                // The entry has record id 0 and a message built from the result: 3 orders with
                // argument ABC give "3 ordens a vincular. Argumento: ABC". ordens.Count is read
                // here, before the commit.
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", "LISTAGEM", 0, string.Format("{0} ordens a vincular. Argumento: {1}", ordens.Count, argumentoBusca));
                WorkingUnit.CommitTransaction();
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
        /// Follows the previous listing step for step, but calls the repository query for
        /// non-reimbursable expenses. The audit message text is identical.
        /// </summary>
        public List<OrdemDeCompraJMKDTO> ListaOrdensDeCompraComPrejuizoAVincularDORNEVO(string sessionId, string opcaoDeBusca, string argumentoBusca)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var ordens = new OrdemDeCompraRepository().ListaOrdensAVincularDespesasNaoReembolsaveis(opcaoDeBusca, argumentoBusca);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", "LISTAGEM", 0, string.Format("{0} ordens a vincular. Argumento: {1}", ordens.Count, argumentoBusca));
                WorkingUnit.CommitTransaction();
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
        /// Returns the installments of an order from the DAO.
        /// </summary>
        public List<ParcelaDeOrdemDeCompra> ListaParcelasDeOrdemDeCompra(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ParcelaDeOrdemDeCompraDAO().ListaParcelas(idOrdem);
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
        /// Fetches one composition by primary key with the generic DAO.
        /// </summary>
        public ComposicaoDeOrdemDeCompra ConsultaComposicaoDeOrdemDeCompra(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return GenericDAO<ComposicaoDeOrdemDeCompra>.Get(id);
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
        /// Lists the compositions of an order through its DAO.
        /// </summary>
        public IEnumerable<ComposicaoDeOrdemDeCompra> ListaComposicoesDeOrdensDeCompraPorIdOrdem(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ComposicaoDeOrdemDeCompraDAO().GetComposicoesDeOrdensDeCompra(idOrdem);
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
        /// Saves a composition and audits it as INCLUSÃO or ALTERAÇÃO, decided from its Id before
        /// the save.
        /// </summary>
        public ComposicaoDeOrdemDeCompra SalvaComposicaoDeOrdemDeCompra(string sessionId, ComposicaoDeOrdemDeCompra composicao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                string nomeTransacao = composicao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                GenericDAO<ComposicaoDeOrdemDeCompra>.Save(composicao);
                // The audit reads composicao.Id after Save, from the same object that is then
                // returned to the caller.
                new TransacaoRealizadaService().Salva(sessionId, "COMPOSIÇÃO DE ORDEM DE COMPRAS", nomeTransacao, composicao.Id);
                WorkingUnit.CommitTransaction();
                return composicao;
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
        /// Deletes a composition and audits EXCLUSÃO with the Id of the object passed in. Returns
        /// true, or throws after rollback.
        /// </summary>
        public bool ExcluiComposicaoDeOrdemDeCompra(string sessionId, ComposicaoDeOrdemDeCompra composicao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                GenericDAO<ComposicaoDeOrdemDeCompra>.Delete(composicao);
                new TransacaoRealizadaService().Salva(sessionId, "COMPOSIÇÃO DE ORDEM DE COMPRAS", "EXCLUSÃO", composicao.Id);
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
        /// Saves an e-mail sending record and audits it under the ORDENS DE COMPRAS module. The
        /// audit uses the Id of the saved record, not of an order.
        /// </summary>
        public HistoricoDeEnvioDeEmail SalvaHistoricoDeEnvioDeEmail(string sessionId, HistoricoDeEnvioDeEmail historico)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                historico = GenericDAO<HistoricoDeEnvioDeEmail>.Save(historico);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE COMPRAS", "ENVIO POR E-MAIL", historico.Id);
                WorkingUnit.CommitTransaction();
                return historico;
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
        /// Builds the purchase history for the filter with HistoricoDeComprasBuilder.
        /// </summary>
        public HistoricoDeComprasDTO ConsultaHistoricoDeCompra(string sessionId, FiltroDoHistoricoDeComprasDTO filtro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new BusinessObjects.builder.HistoricoDeComprasBuilder().MontaHistorico(filtro);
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
        /// Loads a supplier invoice by id and writes a CONSULTA audit entry with no record id. The
        /// transaction commits before the invoice is returned.
        /// </summary>
        public NotaFiscalDeFornecedorBO ConsultaNotaFiscalDeFornecedor(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var nota = new NotaFiscalDeFornecedorRepository().ConsultaNota(id);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "CONSULTA");
                WorkingUnit.CommitTransaction();
                return nota;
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
        /// Looks up an invoice through the repository overload that takes access key, supplier,
        /// number and series, and audits CONSULTA as the previous method does.
        /// </summary>
        public NotaFiscalDeFornecedorBO ConsultaNotaFiscalDeFornecedorPelaChaveOuNumero(string sessionId, string chaveDeAcesso, int idFornecedor, int numeroDaNota, string serieDaNota)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var nota = new NotaFiscalDeFornecedorRepository().ConsultaNota(chaveDeAcesso, idFornecedor, numeroDaNota, serieDaNota);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "CONSULTA");
                WorkingUnit.CommitTransaction();
                return nota;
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
        /// Lists invoices issued in an optional date range, filtered by whether they are posted to
        /// accounts payable, and audits the count together with both flags.
        /// </summary>
        public IEnumerable<NotaFiscalDeFornecedorProxy> ListaNotasFiscaisDeFornecedores(string sessionId, DateTime? dataDeEmissaoInicial, DateTime? dataDeEmissaoFinal, bool lancadasEmContasAPagar, bool naoLancadasEmContasAPagar)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var notas = new NotaFiscalDeFornecedorRepository().ListaNotas(dataDeEmissaoInicial, dataDeEmissaoFinal, lancadasEmContasAPagar, naoLancadasEmContasAPagar);
                // string.Format writes bool values as True or False, so 12 rows with only the
                // posted flag set give "12 registros. Lançadas: True, Não lançadas: False".
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "LISTAGEM", 0, string.Format("{0} registros. Lançadas: {1}, Não lançadas: {2}", notas.Count, lancadasEmContasAPagar, naoLancadasEmContasAPagar));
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
        /// Searches invoices by the arguments DTO and audits the count, using argumentos.Conteudo
        /// as the argument text.
        /// </summary>
        public IEnumerable<NotaFiscalDeFornecedorProxy> ListaNotasFiscaisDeFornecedoresContendo(string sessionId, ArgumentosParaBuscaDTO argumentos)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var notas = new NotaFiscalDeFornecedorRepository().ListaNotas(argumentos);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "LISTAGEM", 0, string.Format("{0} registros. Argumento: {1}", notas.Count, argumentos.Conteudo));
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
        /// Builds the freight list with FretesDeComprasBuilder, passing the two inclusion flags
        /// unchanged.
        /// </summary>
        public FretesDeComprasDTO ListaFretesDeCompras(string sessionId, bool incluirFretesALiquidar, bool incluirFretesLiquidados)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new BusinessObjects.builder.FretesDeComprasBuilder().ListaFretes(incluirFretesALiquidar, incluirFretesLiquidados);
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
        /// Loads the invoices whose ids are given and audits both the number found and the number
        /// asked for.
        /// </summary>
        public IEnumerable<NotaFiscalDeFornecedorBO> ListaNotasFiscaisDeFornecedoresIdentificadas(string sessionId, int[] ids)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var notas = new NotaFiscalDeFornecedorRepository().ListaNotas(ids.ToList());
                // Comparing the two counts shows missing ids: 5 ids asked with 4 invoices found
                // gives "4 registros. Ids count: 5". A null ids array throws at ToList, before the
                // audit.
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "LISTAGEM", 0, string.Format("{0} registros. Ids count: {1}", notas.Count, ids.Count()));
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
        /// Saves a supplier invoice inside one transaction. It validates the debit note and
        /// hour-meter readings, removes an earlier reimbursable expense, and saves invoice and
        /// stock. It then checks order links, rebuilds deliveries unless the DORNEVO customization
        /// is on, posts or removes the accounting and freight entries, links GTINs, posts the
        /// reimbursable expense, updates withheld-tax provisions and audits. Any exception along
        /// the way rolls all of it back.
        /// </summary>
        public NotaFiscalDeFornecedorBO SalvaNotaFiscalDeFornecedor(string sessionId, NotaFiscalDeFornecedorBO nota)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The label is taken before SalvaNota, while a new invoice still has Id 0. Later
                // steps test this label to tell an edit from an insert.
                var nomeTransacao = nota.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // When the lookup returns null, the debit note check below is skipped.
                var contaParametrizadaDespesaAReembolsar = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");

                // Raised when the accounting entry debits the configured reimbursable expense
                // account but IdNotaDeDebito is null or 0. It fires after StartTransaction, so the
                // catch rolls back even though nothing has been written yet.
                if (contaParametrizadaDespesaAReembolsar != null && nota.LancamentoContabil.ContemDebito(contaParametrizadaDespesaAReembolsar.Id) && (nota.IdNotaDeDebito == null || nota.IdNotaDeDebito == 0))
                {
                    throw new Exception("Informe o número da nota de débito para lançamento das despesas a reembolsar!");
                }

                // Readings are checked only when the HORIMETRO_OBRIGATORIO_MANUTENCOES parameter
                // is true and the invoice has at least one fixed-asset maintenance.
                if (new ParametroDeSistemaRepository().ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_MANUTENCOES") && nota.ManutencoesDeAtivoFixo.Any())
                {
                    var itens = nota.ManutencoesDeAtivoFixo;

                    // Each maintenance must carry IdItemDeImobilizado, since .Value on a null one
                    // throws. Items 5, 5 and 7 collapse to the id list [5, 7] for a single history
                    // query.
                    var idsItens = itens.Select(m => m.IdItemDeImobilizado.Value).Distinct().ToList();
                    // ToDictionary keys by h.Item.Id and throws if the repository returns two
                    // histories for the same item.
                    var historicos = new HistoricoDeHorimetroOdometroRepository().ListaHistoricos(idsItens).ToDictionary(h => h.Item.Id);

                    foreach (var item in itens)
                    {
                        // An asset with no history is skipped, so its reading goes unchecked.
                        if (historicos.ContainsKey(item.IdItemDeImobilizado.Value))
                        {
                            var historico = historicos[item.IdItemDeImobilizado.Value];
                            // Valida receives the invoice entry date and the maintenance reading.
                            // Any exception it raises aborts the save and rolls back the whole
                            // transaction.
                            historico.Valida(nota.DataDeEntrada, item.LeituraHorimetro);
                        }
                    }
                }

                // When an existing invoice with a debit note is edited, the reimbursable expense
                // it posted before is removed first. The expense is posted again further down, so
                // an edit does not leave two postings, also when the debit note was cleared.
                if (nota.Id > 0)
                {
                    // The origin is passed as the literal "Nota Fiscal" plus the invoice Id;
                    // deleting an invoice uses the same pair.
                    new NotaDeDebitoManager().ExcluiDespesaAReembolsar("Nota Fiscal", nota.Id);
                }

                // SalvaNota runs before the stock update and before every later step that reads
                // nota.Id.
                new NotaFiscalDeFornecedorRepository().SalvaNota(nota);
                // Stock is updated right after the invoice is saved and before the order link
                // check, so a failing check below also rolls back the stock movement.
                new MovimentoDeEstoqueRepository().AtualizaEstoque(nota);

                // With VerificarOrdemDeCompra set, every item must reference an order item. For
                // example, 2 of 5 items without IdItemDeOrdemDeCompra abort the save.
                if (nota.VerificarOrdemDeCompra)
                {
                    var itensSemOrdenDeCompra = nota.Itens.Where(i => !i.IdItemDeOrdemDeCompra.HasValue).Count();

                    if (itensSemOrdenDeCompra > 0)
                    {
                        throw new Exception("Há itens sem vínculo com ordem de compra!");
                    }
                }

                // Read once here and used by both branches that follow.
                var possuiCustomizacaoDORNEVO = new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");

                // With the DORNEVO_CUSTOMIZACAO_COMPRAS parameter on, delivery records are not
                // built here. Only the customized validation runs, and only when order checking is
                // requested.
                if (possuiCustomizacaoDORNEVO && nota.VerificarOrdemDeCompra)
                {
                    new ValidacaoDeComprasDORNEVOService().Valida(nota);
                }

                if (!possuiCustomizacaoDORNEVO)
                {
                    // On an edit, the invoice's deliveries are deleted first, so the factory below
                    // rebuilds them from scratch instead of adding to the old ones.
                    if (nomeTransacao == "ALTERAÇÃO")
                    {
                        new EntregaDeCompraRepository().ExcluiEntregasDaNota(nota.Id);
                    }

                    // The order units of measure are loaded onto the invoice before the factory
                    // runs, and the full unit list is passed to Cria together with the invoice.
                    new NotaFiscalDeFornecedorRepository().CarregaUnidadesDeMedidaDaOrdemDeCompra(nota);

                    var unidades = new UnidadeDeMedidaRepository().ListaUnidades();
                    var entregasDeCompra = new EntregaDeCompraFactory().Cria(nota, unidades);

                    // An empty delivery list writes nothing and also skips the quantity check
                    // below.
                    if (entregasDeCompra.Any())
                    {
                        new EntregaDeCompraRepository().IncluiEntregas(entregasDeCompra, true);

                        if (nota.VerificarOrdemDeCompra)
                        {
                            // Ids of the linked order items, each taken once: items pointing to
                            // order items 8, 8 and 9 give [8, 9].
                            var idsItensOrdensDeCompraComEntregas = nota.Itens.Where(i => i.IdItemDeOrdemDeCompra.HasValue).Select(i => i.IdItemDeOrdemDeCompra.Value).Distinct().ToList();
                            var entregasPorItemDeOrdem = new EntregaDeCompraRepository().ListaEntregasPorItemDeOrdem(idsItensOrdensDeCompraComEntregas);

                            // The query runs after IncluiEntregas, in the same transaction. If any
                            // item shows 10 ordered and 12 delivered, the save aborts; 10
                            // delivered passes.
                            var existeQuantidadeAcimaDaOrdemDeCompra = entregasPorItemDeOrdem.Any(e => e.QuantidadeEntregue > e.QuantidadePedida);

                            if (existeQuantidadeAcimaDaOrdemDeCompra)
                            {
                                throw new Exception("Quantidade(s) acima da ordem de compra!");
                            }
                        }
                    }
                }

                // The entry's origin is set after SalvaNota, so it carries the Id that nota holds
                // once saved. The agricultural year flows the other way, from the entry onto the
                // invoice.
                nota.LancamentoContabil.IdOrigem = nota.Id;
                nota.IdAnoAgricola = nota.LancamentoContabil.IdAnoAgricola;

                // An entry with lines is saved. An empty entry that already exists (Id above 0) is
                // deleted. An empty new entry is neither saved nor deleted.
                if (nota.LancamentoContabil.Partidas.Any())
                {
                    new LancamentoContabilRepository().Salva(nota.LancamentoContabil);
                }
                else if (nota.LancamentoContabil.Id > 0)
                {
                    new LancamentoContabilRepository().Exclui(nota.LancamentoContabil);
                }

                // Freight is posted when a transport document exists with ValorClassificado above
                // 0. On an edit without that, for instance with a value of 0, the invoice's
                // FreteDeCompra entry is deleted. A new invoice without freight skips both.
                if (nota.ConhecimentoDeTransporte != null && nota.ConhecimentoDeTransporte.ValorClassificado > 0)
                {
                    new ContabilizadorDeFretesDeCompras().Contabiliza(nota.ConhecimentoDeTransporte, nota);
                }
                else if (nomeTransacao == "ALTERAÇÃO")
                {
                    new LancamentoContabilRepository().Exclui("FreteDeCompra", nota.Id);
                }

                // GTINs are linked after the invoice and its entries are saved.
                new NotaFiscalDeFornecedorRepository().VinculaGTINs(nota);

                // The reimbursable expense removed earlier on edits is posted again here when the
                // invoice has a nonzero debit note id. A null or 0 id leaves it removed.
                if (nota.IdNotaDeDebito != null && nota.IdNotaDeDebito != 0)
                {
                    new NotaDeDebitoManager().LancaDespesaAReembolsar(nota);
                }

                // Provisions are updated when either the current or the previously persisted
                // withholdings are positive, so an edit that drops withholdings from 50 to 0 still
                // runs the update.
                if (nota.ValorTotalDasRetencoes > 0 || nota.ValorTotalDasRetencoesPersistidas > 0)
                {
                    new ContaAPagarRepository().AtualizaProvisoesDeImpostosRetidos(nota);
                }

                // One audit entry, using the label chosen before the save and the Id after it,
                // then the commit.
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", nomeTransacao, nota.Id);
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

            // The return sits after the finally and is reached only when the try finished without
            // an exception.
            return nota;
        }

        /// <summary>
        /// Creates accounts payable from the posting DTO for a batch of invoices, all in one
        /// transaction. It saves the accounts, updates forecasts, attaches foreign-currency
        /// documents, links the invoices, and posts exchange variation and interest. Last it audits
        /// each account and each invoice.
        /// </summary>
        public IEnumerable<NotaFiscalDeFornecedorBO> LancaNotasFiscaisDeFornecedoresEmContasAPagar(string sessionId, List<NotaFiscalDeFornecedorBO> notas, LancamentoDeContasAPagarDTO lancamento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The factory builds the accounts from lancamento alone; the invoices come in only
                // at the linking step.
                var contasAPagar = new ContaAPagarFactory().Cria(lancamento);
                new ContaAPagarDAO().SalvaNovasContasAPagar(contasAPagar);
                // Forecast updating receives the whole session object, not only the user.
                new AtualizadorDePrevisoesDeContasAPagar().AtualizaPrevisoes(contasAPagar, SessionController.GetSession(sessionId));

                // Each account's foreign-currency document takes that account's Id as read after
                // SalvaNovasContasAPagar, so this loop must stay after the save.
                foreach (var contaAPagar in contasAPagar)
                {
                    if (contaAPagar.DocumentoEmMoedaEstrangeira != null)
                    {
                        contaAPagar.DocumentoEmMoedaEstrangeira.IdDocumento = contaAPagar.Id;
                    }
                }

                // The documents are saved in one call, and only when at least one account has one.
                var documentosEmMoedaEstrangeira = contasAPagar.Where(c => c.DocumentoEmMoedaEstrangeira != null).Select(c => c.DocumentoEmMoedaEstrangeira).ToList();

                if (documentosEmMoedaEstrangeira.Any())
                {
                    new DocumentoEmMoedaEstrangeiraRepository().SalvaNovosDocumentos(documentosEmMoedaEstrangeira);
                }

                // Linking happens after the accounts and their documents are stored.
                new NotaFiscalDeFornecedorRepository().VinculaContasAPagar(notas, contasAPagar);

                // Exchange variation entries are made only when the DTO has a document and its
                // total variation is nonzero; a negative total also qualifies.
                if (lancamento.DocumentoEmMoedaEstrangeira != null && lancamento.DocumentoEmMoedaEstrangeira.ValorDaVariacaoCambialTotal != 0)
                {
                    // The accounts' accounting entries are loaded first, with the flag set to
                    // true. The parameterized accounts are then listed once for the whole batch.
                    new ContasAPagarManager().CarregaLancamentosContabeis(contasAPagar, true);

                    var contasParametrizadas = new ContaContabilRepository().ListaContasParametrizadas();
                    var lancamentosContabeis = new List<LancamentoContabilBO>();

                    foreach (var contaAPagar in contasAPagar)
                    {
                        // One variation entry is made per account; three accounts give three
                        // entries, saved together by the single Salva call below.
                        var lancamentoContabil = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(contaAPagar, contasParametrizadas);
                        lancamentosContabeis.Add(lancamentoContabil);
                    }

                    new LancamentoContabilRepository().Salva(lancamentosContabeis);
                }

                foreach (var contaAPagar in contasAPagar)
                {
                    // Interest provisions are posted per account whenever the amount is nonzero,
                    // negative amounts included.
                    if (contaAPagar.ValorDosJurosProvisionados != 0)
                    {
                        new ContasAPagarManager().ContabilizaProvisaoDeJuros(contaAPagar);
                    }
                }

                // The audit loops come last, so an earlier failure writes no audit and the
                // rollback covers all of the work.
                foreach (var contaAPagar in contasAPagar)
                {
                    new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "INCLUSÃO", contaAPagar.Id);
                }

                foreach (var nota in notas)
                {
                    new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "VINCULAÇÃO COM CONTA A PAGAR", nota.Id);
                }

                WorkingUnit.CommitTransaction();

                // Returns the same list instance received as notas.
                return notas;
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
        /// Links invoices to an existing account payable and, when that account is a forecast,
        /// turns it into a title.
        /// </summary>
        public IEnumerable<NotaFiscalDeFornecedorBO> VinculaNotasFiscaisDeFornecedoresAContaAPagar(string sessionId, List<NotaFiscalDeFornecedorBO> notas, ContaAPagar contaAPagar)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new NotaFiscalDeFornecedorRepository().VinculaContaAPagar(notas, contaAPagar);

                // Only the exact string Previsao is converted, and the account is saved again
                // after its Tipo becomes Titulo. Any other Tipo is left as it is and not saved
                // here.
                if (contaAPagar.Tipo == "Previsao")
                {
                    contaAPagar.Tipo = "Titulo";
                    new ContaAPagarDAO().Salva(contaAPagar);
                }

                foreach (var nota in notas)
                {
                    new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "VINCULAÇÃO COM CONTA A PAGAR", nota.Id);
                }

                WorkingUnit.CommitTransaction();

                return notas;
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
        /// Deletes a supplier invoice in this order: reimbursable expense, freight and invoice
        /// accounting entries, stock reversal, optional cancellation record, the invoice itself,
        /// withheld-tax provisions, audit.
        /// </summary>
        public void ExcluiNotaFiscalDeFornecedor(string sessionId, NotaFiscalDeFornecedorBO nota, bool registrarCancelamento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // IdNotaDeDebito is compared with > 0; a null value makes the comparison false, so
                // only positive ids trigger the removal.
                if (nota.IdNotaDeDebito > 0)
                {
                    new NotaDeDebitoManager().ExcluiDespesaAReembolsar("Nota Fiscal", nota.Id);
                }
                // Freight entries are removed whenever a transport document is present, whatever
                // its value.
                if (nota.ConhecimentoDeTransporte != null)
                {
                    new LancamentoContabilRepository().Exclui("FreteDeCompra", nota.Id);
                }

                // The invoice's own entry is deleted by origin name and Id, the counterpart of the
                // IdOrigem set when the invoice is saved.
                new LancamentoContabilRepository().Exclui("NotaFiscalDeFornecedor", nota.Id);
                // Stock entries are reversed before the invoice row is deleted.
                new MovimentoDeEstoqueRepository().EstornaEntradasEmEstoque(nota);

                // registrarCancelamento decides whether a cancellation record is written before
                // the invoice is removed.
                if (registrarCancelamento)
                {
                    new FaturavelRepository().RegistraCancelamentoDeNotaFiscalDeFornecedor(nota);
                }

                new NotaFiscalDeFornecedorRepository().ExcluiNota(nota.Id);
                // Withholding provisions are removed after the invoice, and the audit entry is the
                // last write.
                new ContaAPagarRepository().ExcluiProvisoesDeImpostosRetidos(nota);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "EXCLUSÃO", nota.Id);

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
        /// Runs the same deletion sequence on the DTO form of the invoice, with its own
        /// cancellation method. It uses the same repositories and origin names.
        /// </summary>
        public void ExcluiNotaFiscalDeCompra(string sessionId, NotaFiscalDeCompraDTO nota, bool registrarCancelamento)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                if (nota.IdNotaDeDebito > 0)
                {
                    new NotaDeDebitoManager().ExcluiDespesaAReembolsar("Nota Fiscal", nota.Id);
                }
                if (nota.ConhecimentoDeTransporte != null)
                {
                    new LancamentoContabilRepository().Exclui("FreteDeCompra", nota.Id);
                }

                new LancamentoContabilRepository().Exclui("NotaFiscalDeFornecedor", nota.Id);
                new MovimentoDeEstoqueRepository().EstornaEntradasEmEstoque(nota);

                if (registrarCancelamento)
                {
                    new FaturavelRepository().RegistraCancelamentoDeNotaFiscalDeCompra(nota);
                }

                new NotaFiscalDeFornecedorRepository().ExcluiNota(nota.Id);
                new ContaAPagarRepository().ExcluiProvisoesDeImpostosRetidos(nota);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "EXCLUSÃO", nota.Id);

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
        /// Deletes an Ixverencao by id and records it as CANCELAMENTO under its own module.
        /// </summary>
        public void ExcluiIxverencaoDeNotaFiscalDeFornecedor(string sessionId, int idIxverencao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new NotaFiscalDeFornecedorRepository().ExcluiIxverencao(idIxverencao);
                new TransacaoRealizadaService().Salva(sessionId, "IXVERENÇÃO FINANCEIRA", "CANCELAMENTO", idIxverencao);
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
        /// Saves an Ixverencao and returns the instance the repository hands back.
        /// </summary>
        public IxverencaoDeNotaFiscalDeFornecedor SalvaIxverencaoDeNotaFiscalDeFornecedor(string sessionId, IxverencaoDeNotaFiscalDeFornecedor ixverencao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The label is taken before saving, while a new ixverention still has Id 0.
                var nomeTransacao = ixverencao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                ixverencao = new NotaFiscalDeFornecedorRepository().SalvaIxverencao(ixverencao);
                // The audit takes the Id from the returned instance.
                new TransacaoRealizadaService().Salva(sessionId, "IXVERENÇÃO FINANCEIRA", nomeTransacao, ixverencao.Id);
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
            // Returned after the finally, so a failure never reaches this line.
            return ixverencao;
        }

        /// <summary>
        /// Returns the list of strings provided by ViewEspecialidadeDAO.Lista.
        /// </summary>
        public List<string> ListaEspecialidades(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ViewEspecialidadeDAO().Lista();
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
        /// Builds the delivery detail of one order item with DetalhamentoDeEntregasBuilder.
        /// </summary>
        public DetalhamentoDeEntregasDTO MontaDetalhamentoDeEntregas(string sessionId, int idItemDeOrdemDeCompra)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new BusinessObjects.builder.DetalhamentoDeEntregasBuilder().MontaDetalhamento(idItemDeOrdemDeCompra);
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
        /// Lists the invoices the repository returns as similar for a supplier and number, and
        /// audits the count. For example, 2 matches for number 1500 give "2 registros semelhantes.
        /// Número NF: 1500".
        /// </summary>
        public List<NotaFiscalDeFornecedorProxy> ListaNotasFiscaisDeFornecedorSemelhantes(string sessionId, int idFornecedor, int numeroNotaFiscal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var notas = new NotaFiscalDeFornecedorRepository().ListaNotasSemelhantes(idFornecedor, numeroNotaFiscal);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "LISTAGEM", 0, string.Format("{0} registros semelhantes. Número NF: {1}", notas.Count, numeroNotaFiscal));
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
        /// Lists the Ixverencoes of one invoice and audits the count together with the invoice id.
        /// </summary>
        public List<IxverencaoDeNotaFiscalDeFornecedorBO> ListaIxverencoesDeNotaFiscalDeFornecedor(string sessionId, int idNota)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var ixverencoes = new IxverencaoDeNotaFiscalDeFornecedorRepository().ListaIxverencoesDaNota(idNota);
                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", "LISTAGEM", 0, string.Format("{0} ixverenções. Id NF: {1}", ixverencoes.Count, idNota));
                WorkingUnit.CommitTransaction();

                return ixverencoes;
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
        /// Saves a purchase invoice received as a DTO. It adapts the DTO into a domain object, lets
        /// that object save itself, and runs the customized check and the date validations. It then
        /// audits and returns the Id with its TimeStamp.
        /// </summary>
        public IdentificadorDTO SalvaNotaFiscalDeCompra(string sessionId, NotaFiscalDeCompraDTO notaDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The adapter builds the domain object from the DTO and a new Repositorio.
                var nota = new NotaFiscalDeCompraAdapter().Adapta(notaDTO, new Repositorio());
                // The label is read from the adapted object before SalvaNota.
                var nomeTransacao = nota.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The user id is taken from the session and passed to the save.
                nota.SalvaNota(SessionController.GetSession(sessionId).Usuario.Id);
                var possuiCustomizacaoDORNEVO = new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");

                if (possuiCustomizacaoDORNEVO && nota.VerificarOrdemDeCompra)
                {
                    new ValidacaoDeComprasDORNEVOService().Valida(nota);
                }

                // The date checks run after the save but before the commit, so a date rejected by
                // the validator rolls the save back.
                var validator = new LancamentoContabilValidator();

                // DataReferencia.Value throws when the entry exists without a reference date.
                if (nota.LancamentoContabil != null)
                    validator.Valida(nota.LancamentoContabil.DataReferencia.Value);

                validator.Valida(nota.DataDeEntrada);

                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE FORNECEDORES", nomeTransacao, nota.Id);
                WorkingUnit.CommitTransaction();
                // Id and TimeStamp are read from the domain object after SalvaNota has run.
                return new IdentificadorDTO(nota.Id, nota.TimeStamp);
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
        /// Loads a purchase invoice from its repository and converts it to a DTO with the adapter.
        /// </summary>
        public NotaFiscalDeCompraDTO ConsultaNotaFiscalDeCompra(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                var nota = new NotaFiscalDeCompraRepository().ConsultaNota(id);
                return new NotaFiscalDeCompraAdapter().Adapta(nota);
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

        public NotaFiscalDeCompraDTO ConsultaNotaFiscalDeCompraPelaChaveOuNumero(string sessionId, string chaveDeAcesso, int idFornecedor, int numeroDaNota, string serieDaNota)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                var nota = new NotaFiscalDeCompraRepository().ConsultaNota(chaveDeAcesso, idFornecedor, numeroDaNota, serieDaNota);
                // Unlike ConsultaNotaFiscalDeCompra, a missing invoice returns null instead of
                // reaching the adapter.
                return nota == null ? null : new NotaFiscalDeCompraAdapter().Adapta(nota);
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
        /// Returns one extra-accounting classification from its manager.
        /// </summary>
        public ClassificacaoExtraContabil ConsultaClassificacaoExtraContabil(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ClassificacaoExtraContabilManager().Consulta(id);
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
        /// Lists the classifications returned by the manager.
        /// </summary>
        public IEnumerable<ClassificacaoExtraContabil> ListaClassificacoesExtraContabeis(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ClassificacaoExtraContabilManager().Lista();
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
        /// Saves a classification. The label is decided from Id before Salva, the audit Id comes
        /// from the returned object, and the return happens after the finally.
        /// </summary>
        public ClassificacaoExtraContabil SalvaClassificacaoExtraContabil(string sessionId, ClassificacaoExtraContabil classificacaoExtraContabil)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                string nomeTransacao = classificacaoExtraContabil.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                classificacaoExtraContabil = new ClassificacaoExtraContabilManager().Salva(classificacaoExtraContabil);
                new TransacaoRealizadaService().Salva(sessionId, "CLASSIFICAÇÕES EXTRA CONTÁBEIS", nomeTransacao, classificacaoExtraContabil.Id);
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
            return classificacaoExtraContabil;
        }

        /// <summary>
        /// Deletes a classification through its manager and records the deletion under the label
        /// CANCELAMENTO.
        /// </summary>
        public void ExcluiClassificacaoExtraContabil(string sessionId, ClassificacaoExtraContabil classificacaoExtraContabil)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new ClassificacaoExtraContabilManager().Exclui(classificacaoExtraContabil);
                new TransacaoRealizadaService().Salva(sessionId, "CLASSIFICAÇÕES EXTRA CONTÁBEIS", "CANCELAMENTO", classificacaoExtraContabil.Id);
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
        /// Passes the date bounds, each with its on/off flag, and the two balance flags unchanged
        /// to the report builder.
        /// </summary>
        public List<Domain.view.ViewItemDeOrdemDeCompra> ListaItensDeOrdemDeCompra(string sessionId, bool filtraDataInicial, DateTime dataInicial, bool filtraDataFinal, DateTime dataFinal, bool comSaldo, bool semSaldo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new BusinessObjects.builder.RelatorioDeItensDeOrdemDeCompraBuilder().MontaRelatorio(filtraDataInicial, dataInicial, filtraDataFinal, dataFinal, comSaldo, semSaldo);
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
        /// Lists invoice item proxies in the date range from the repository.
        /// </summary>
        public List<ItemDeNotaFiscalDeFornecedorProxy> ListaItensDeNotasFiscaisDeFornecedores(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new NotaFiscalDeFornecedorRepository().ListaItensProxy(dataInicial, dataFinal);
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
        /// Builds the DORNEVO purchase list for the date range with ComprasDORNEVOBuilder.
        /// </summary>
        public List<CompraJMKDTO> ListaComprasDORNEVO(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new BusinessObjects.builder.ComprasDORNEVOBuilder().ListaCompras(dataInicial, dataFinal);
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
