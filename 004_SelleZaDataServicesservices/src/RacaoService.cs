/*
 * Serves feed-related operations: formulas, farms, feed orders, batches and their production,
 * loading orders, farm inventories, consumption records and several reports. Every public method
 * first checks the session id, then opens a working unit bound to that session inside a try, hands
 * the work to a manager, repository, DAO or builder, and closes the unit in a finally block.
 * Methods that write also open a transaction after the unit is opened. They record an audit entry
 * through TransacaoRealizadaService in that same transaction, commit only after the audit entry is
 * written, and roll back before rethrowing any exception. The class has no fields, so the static
 * WorkingUnit and SessionController calls are the only state shared between calls, and the order
 * Init, StartTransaction, work, audit, CommitTransaction must be kept.
 */
namespace SelleZaDataServices.services
{
    using BusinessObjects.builder;
    using BusinessObjects.dao;
    using BusinessObjects.dataContext;
    using BusinessObjects.manager;
    using BusinessObjects.repository;
    using BusinessObjects.service;
    using Domain.bo;
    using Domain.dto;
    using Domain.entity;
    using Domain.factory;
    using Domain.type;
    using Domain.view;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds no instance state: each method creates the managers, repositories and audit services
    /// it needs, so instances can be created freely and calls do not share objects. Audit entries
    /// are keyed by a module label such as "FÓRMULAS DE RAÇÕES" plus an action label, and they take
    /// either one id or a collection of records or ids.
    /// </summary>
    public class RacaoService : IRacaoService
    {
        /// <summary>
        /// Passes both activity flags to the formula manager unchanged; how the four flag
        /// combinations map to active and inactive formulas is decided there.
        /// </summary>
        public IEnumerable<FormulaDeRacao> ListaFormulas(string sessionId, bool ativas, bool inativas)
        {
            // Validation sits outside the try, so a rejected session throws before Init and the
            // finally block never calls FinalizeWork for a unit that was never opened; the same
            // layout repeats in every method below.
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new FormulaDeRacaoManager().Lista(ativas, inativas);
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace intact;
                // read-only methods start no transaction, so there is nothing to roll back here.
                throw;
            }
            finally
            {
                // Runs on both the return path and the exception path, so the session's working
                // unit is closed however the manager call ends.
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Looks up a single formula by its id through the formula manager.
        /// </summary>
        public FormulaDeRacao ConsultaFormula(string sessionId, int idFormula)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new FormulaDeRacaoManager().Consulta(idFormula);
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
        /// Returns the highest formula version number the manager finds for the given product id.
        /// </summary>
        public int NumeroDaUltimaVersaoDeFormulaDoProduto(string sessionId, int idProduto)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new FormulaDeRacaoManager().NumeroDaUltimaVersao(idProduto);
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
        /// Asks the manager for the formula currently in force for a product, keyed by product id
        /// rather than formula id.
        /// </summary>
        public FormulaDeRacao ConsultaFormulaVigente(string sessionId, int idProduto)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new FormulaDeRacaoManager().ConsultaFormulaVigente(idProduto);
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
        /// Activates a formula and records an "ATIVAÇÃO" audit entry, both in one transaction, so
        /// neither persists without the other.
        /// </summary>
        public FormulaDeRacao AtivaFormula(string sessionId, FormulaDeRacao formula)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction must start after Init because it belongs to the working unit
                // that Init opens for this session.
                WorkingUnit.StartTransaction();
                formula = new FormulaDeRacaoManager().Ativa(formula);
                // The audit id is read from the formula the manager returned, which replaced the
                // caller's reference on the previous line.
                new TransacaoRealizadaService().Salva(sessionId, "FÓRMULAS DE RAÇÕES", "ATIVAÇÃO", formula.Id);
                WorkingUnit.CommitTransaction();
                return formula;
            }
            catch (Exception)
            {
                // Undoes the activation and any partial audit write before the exception reaches
                // the caller; FinalizeWork still runs afterwards in the finally block.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Mirror of AtivaFormula with the "DESATIVAÇÃO" label; the same transaction and audit
        /// order applies.
        /// </summary>
        public FormulaDeRacao DesativaFormula(string sessionId, FormulaDeRacao formula)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                formula = new FormulaDeRacaoManager().Desativa(formula);
                new TransacaoRealizadaService().Salva(sessionId, "FÓRMULAS DE RAÇÕES", "DESATIVAÇÃO", formula.Id);
                WorkingUnit.CommitTransaction();
                return formula;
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

        public FormulaDeRacao SalvaFormula(string sessionId, FormulaDeRacao formula)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The action label is fixed from the id before the save, while the id still
                // reflects what the caller sent: Id 0 gives "INCLUSÃO", and any other value, for
                // example 15, gives "ALTERAÇÃO".
                var tipoDeTransacao = formula.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                formula = new FormulaDeRacaoManager().Salva(formula);
                // Logs the id of the formula returned by the manager, not the one passed in.
                new TransacaoRealizadaService().Salva(sessionId, "FÓRMULAS DE RAÇÕES", tipoDeTransacao, formula.Id);
                WorkingUnit.CommitTransaction();
                return formula;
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
        /// Deletes a formula and logs "EXCLUSÃO" in the same transaction.
        /// </summary>
        public void ExcluiFormula(string sessionId, FormulaDeRacao formula)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new FormulaDeRacaoManager().Exclui(formula);
                // The audit entry uses the id of the object the caller passed in, read after the
                // manager's delete call.
                new TransacaoRealizadaService().Salva(sessionId, "FÓRMULAS DE RAÇÕES", "EXCLUSÃO", formula.Id);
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
        /// Same flag pass-through as ListaFormulas, applied to farms.
        /// </summary>
        public IEnumerable<Granja> ListaGranjas(string sessionId, bool ativas, bool inativas)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new GranjaManager().Lista(ativas, inativas);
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

        public Granja ConsultaGranja(string sessionId, int idGranja)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new GranjaManager().Consulta(idGranja);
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

        public Granja SalvaGranja(string sessionId, Granja granja)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Same label rule as SalvaFormula: Id 0 gives "INCLUSÃO", anything else gives
                // "ALTERAÇÃO", and the audit entry uses the id of the returned farm.
                var tipoDeTransacao = granja.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                granja = new GranjaManager().Salva(granja);
                new TransacaoRealizadaService().Salva(sessionId, "GRANJAS", tipoDeTransacao, granja.Id);
                WorkingUnit.CommitTransaction();
                return granja;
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
        /// Deletes a farm and logs "EXCLUSÃO" under "GRANJAS" with the id of the farm passed in.
        /// </summary>
        public void ExcluiGranja(string sessionId, Granja granja)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new GranjaManager().Exclui(granja);
                new TransacaoRealizadaService().Salva(sessionId, "GRANJAS", "EXCLUSÃO", granja.Id);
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
        /// Goes straight to the farm repository without a manager and returns its list as it comes
        /// back.
        /// </summary>
        public List<CentroDeCustoDTO> ListaCentrosDeCustosAtivosRelacionadosAGranjas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new GranjaRepository().ListaCentrosDeCustosAtivosRelacionandosAGranjas();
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
        /// Reads storage locations from the location repository directly, with no filtering added
        /// at this level.
        /// </summary>
        public List<LocalDeArmazenagemBO> ListaLocaisDeArmazenagemRelacionadosAGranjas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new LocalDeArmazenagemRepository().ListaLocaisRelacionadosAGranjas();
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
        /// Lists order views between the two dates for the session's user.
        /// </summary>
        public IEnumerable<ViewPedidoDeRacao> ListaPedidosDoPeriodo(string sessionId, int idUsuario, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The user id comes from the stored session, read after Init, and that id is what
                // the order listing receives.
                var idUsuarioDaSessao = SessionController.GetSession(sessionId).Usuario.Id;
                // PedidoDeRacaoManager is called through static members here and in the other
                // order methods, unlike the other managers, which are created for each call.
                return PedidoDeRacaoManager.Lista(idUsuarioDaSessao, dataInicial, dataFinal);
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
        /// Lists the items of one order by order id.
        /// </summary>
        public IEnumerable<ItemDePedidoDeRacao> ListaItensDoPedido(string sessionId, int idPedido)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return PedidoDeRacaoManager.ListaItens(idPedido);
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
        /// Returns items of open orders; the manager decides what counts as open.
        /// </summary>
        public IEnumerable<ItemDePedidoDeRacao> ListaItensDePedidosEmAberto(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return PedidoDeRacaoManager.ListaItensEmAberto();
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
        /// Loads a single order by id through the static order manager.
        /// </summary>
        public PedidoDeRacao ConsultaPedido(string sessionId, int idPedido)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return PedidoDeRacaoManager.Consulta(idPedido);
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
        /// Unlike the other save methods, the action label comes from the caller and is written to
        /// the audit entry exactly as given.
        /// </summary>
        public PedidoDeRacao SalvaPedido(string sessionId, PedidoDeRacao pedido, string tipoDeTransacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                pedido = PedidoDeRacaoManager.Salva(pedido);
                // Logs the id of the order returned by Salva, which replaced the caller's
                // reference.
                new TransacaoRealizadaService().Salva(sessionId, "PEDIDOS DE RAÇÕES", tipoDeTransacao, pedido.Id);
                WorkingUnit.CommitTransaction();
                return pedido;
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
        /// Deletes an order and its audit entry in one transaction, using the id of the order
        /// passed in.
        /// </summary>
        public void ExcluiPedido(string sessionId, PedidoDeRacao pedido)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                PedidoDeRacaoManager.Exclui(pedido);
                new TransacaoRealizadaService().Salva(sessionId, "PEDIDOS DE RAÇÕES", "EXCLUSÃO", pedido.Id);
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
        /// Returns one DTO that groups the orders still having quantity to ship, as built by the
        /// order manager.
        /// </summary>
        public PedidosAEmbarcarDTO ListaPedidosComSaldoAEmbarcar(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return PedidoDeRacaoManager.ListaPedidosComSaldoAEmbarcar();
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
        /// Both item lists come straight from the stock item repository: one for feeds and one for
        /// their ingredients.
        /// </summary>
        public List<ItemDeEstoqueBO> ListaRacoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ItemDeEstoqueRepository().ListaRacoes();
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

        public List<ItemDeEstoqueBO> ListaIngredientesDeRacoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ItemDeEstoqueRepository().ListaIngredientesDeRacoes();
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
        /// Lists batches for a single date through the batch manager.
        /// </summary>
        public IEnumerable<BateladaDeRacao> ListaBateladasDaData(string sessionId, DateTime data)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new BateladaDeRacaoManager().Lista(data);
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
        /// Saves one batch through the manager and returns the manager's result, while the audit
        /// entry reads the Id of the batch object passed in.
        /// </summary>
        public BateladaDeRacao SalvaBatelada(string sessionId, BateladaDeRacao batelada)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var tipoDeTransacao = batelada.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                var retorno = new BateladaDeRacaoManager().Salva(batelada);
                new TransacaoRealizadaService().Salva(sessionId, "PLANEJAMENTO E PRODUÇÃO DE RAÇÕES", tipoDeTransacao, batelada.Id);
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
        /// Saves a whole set of batches in one transaction: it stores the batches, creates
        /// ingredient rows for new batches from each product's current formula, stores the
        /// destinations of every batch not marked for deletion, and then writes one audit call per
        /// action type. Any failure, including a missing formula, rolls the whole set back.
        /// </summary>
        public List<BateladaDeRacao> SalvaBateladas(string sessionId, List<BateladaDeRacao> bateladas)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The three groups are built before the DAO save, from Id and State as received. A
                // batch with Id 0 and State Destroyed falls into none of them and is not audited.
                var inclusoes = bateladas.Where(batelada => batelada.Id == 0 && batelada.State != State.Destroyed).ToList();
                var alteracoes = bateladas.Where(batelada => batelada.Id != 0 && batelada.State != State.Destroyed).ToList();
                var exclusoes = bateladas.Where(batelada => batelada.Id != 0 && batelada.State == State.Destroyed).ToList();

                // The DAO receives the full list, Destroyed entries included, so inserts, updates
                // and deletions all happen in this one call.
                new BateladaDeRacaoDAO().Salva(bateladas);

                // Formulas in force are loaded once and grouped by product id, so each new batch
                // finds its product's formulas without another query.
                var formulasVigentes = new FormulaDeRacaoManager().ListaFormulasVigentes();
                var formulasPorProduto = formulasVigentes.ToLookup(f => f.IdProduto);
                var ingredientesDeBatelada = new List<IngredienteDeBatelada>();
                // Ingredient rows are created only for new batches; changed batches keep whatever
                // ingredient rows they already had.
                foreach (var batelada in inclusoes)
                {
                    // A new batch whose product has no formula in force throws with the product's
                    // name, and the catch below rolls back the whole save.
                    if (!formulasPorProduto.Contains(batelada.idItemDeEstoque))
                        throw new Exception(string.Format("Fórmula do produto {0} não encontrada!", batelada.NomeDoItemDeEstoque));
                    // If a product has several formulas in force, the one with the latest
                    // DataDaAtivacao wins; for example, with activations on the 1st and the 10th,
                    // the 10th is used. The Contains check guarantees at least one candidate, and
                    // OrderByDescending is stable, so on equal dates the first in the loaded order
                    // is chosen.
                    var formulaVigente = formulasPorProduto[batelada.idItemDeEstoque].OrderByDescending(f => f.DataDaAtivacao).FirstOrDefault();
                    // The batch Id is read here, after the DAO save, and passed with the chosen
                    // formula to the factory that builds this batch's ingredient rows.
                    var ingredientes = new IngredienteDeBateladaFactory().Cria(batelada.Id, formulaVigente);
                    ingredientesDeBatelada.AddRange(ingredientes);
                }
                // All ingredient rows for all new batches are saved in a single call, and an empty
                // list is passed through when there are no new batches.
                new IngredienteDeBateladaDAO().Salva(ingredientesDeBatelada);

                var destinosDeBatelada = new List<DestinoDeBatelada>();
                // Destinations are collected from every batch not marked Destroyed, new and
                // changed alike.
                foreach (var batelada in bateladas.Where(b => b.State != State.Destroyed))
                    foreach (var destino in batelada.Destinos)
                    {
                        // Each destination is stamped with its parent batch's Id as it stands
                        // after the DAO save, before all destinations are stored together.
                        destino.IdBatelada = batelada.Id;
                        destinosDeBatelada.Add(destino);
                    }
                new DestinoDeBateladaDAO().SalvaDestinos(destinosDeBatelada);

                // The three audit calls run even when a group is empty, and each passes its whole
                // list as one collection.
                new TransacaoRealizadaService().Salva(sessionId, "PLANEJAMENTO E PRODUÇÃO DE RAÇÕES", "INCLUSÃO", inclusoes);
                new TransacaoRealizadaService().Salva(sessionId, "PLANEJAMENTO E PRODUÇÃO DE RAÇÕES", "ALTERAÇÃO", alteracoes);
                new TransacaoRealizadaService().Salva(sessionId, "PLANEJAMENTO E PRODUÇÃO DE RAÇÕES", "EXCLUSÃO", exclusoes);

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
            // Returns the same list object the caller passed, reached only when the try completed
            // without an exception.
            return bateladas;
        }

        public void ExcluiBatelada(string sessionId, BateladaDeRacao batelada)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new BateladaDeRacaoManager().Exclui(batelada);
                new TransacaoRealizadaService().Salva(sessionId, "PLANEJAMENTO E PRODUÇÃO DE RAÇÕES", "EXCLUSÃO", batelada.Id);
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
        /// Records production for up to 20 batches, updates stock, posts the accounting and logs
        /// "REGISTRO DE PRODUÇÃO", all inside one transaction, so a failure at any step undoes the
        /// earlier ones.
        /// </summary>
        public void RegistraProducao(string sessionId, List<BateladaDeRacao> bateladas, int idUsuario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The limit is checked inside the transaction, so 21 or more batches throw, reach
                // the catch and roll back an empty transaction; exactly 20 is allowed.
                if (bateladas.Count > 20)
                    throw new Exception("São permitidas no máximo 20 bateladas para esta operação!");
                // ToList builds a new list sorted by batch number, so the caller's list keeps its
                // own order while every step below works in batch-number order.
                bateladas = bateladas.OrderBy(batelada => batelada.NumeroDaBatelada).ToList();

                // Stock updates are attributed to the user stored in the session.
                var idUsuarioDaSessao = SessionController.GetSession(sessionId).Usuario.Id;
                var bateladaManager = new BateladaDeRacaoManager();
                // Production is registered first, then stock is updated and then accounting
                // entries are posted, each over the same sorted list.
                bateladaManager.RegistraProducao(bateladas);
                bateladaManager.AtualizaEstoque(bateladas, idUsuarioDaSessao);
                new ContabilizadorDeBateladasDeRacao().Contabiliza(bateladas);
                // One audit entry covers the whole sorted list of batches.
                new TransacaoRealizadaService().Salva(sessionId, "PLANEJAMENTO E PRODUÇÃO DE RAÇÕES", "REGISTRO DE PRODUÇÃO", bateladas);
                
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
        /// Reverses a batch's production as the session's user and logs "ESTORNO" with the id of
        /// the batch the manager returned.
        /// </summary>
        public BateladaDeRacao EstornaProducao(string sessionId, BateladaDeRacao batelada, int idUsuario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var idUsuarioDaSessao = SessionController.GetSession(sessionId).Usuario.Id;
                batelada = new BateladaDeRacaoManager().EstornaProducao(batelada, idUsuarioDaSessao);
                new TransacaoRealizadaService().Salva(sessionId, "PLANEJAMENTO E PRODUÇÃO DE RAÇÕES", "ESTORNO", batelada.Id);
                WorkingUnit.CommitTransaction();
                return batelada;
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
        /// Lists the ingredient rows of one batch by batch id.
        /// </summary>
        public IEnumerable<IngredienteDeBatelada> ListaIngredientesDeBatelada(string sessionId, int idBatelada)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new BateladaDeRacaoManager().ListaIngredientes(idBatelada);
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
        /// Saves edited ingredient rows and logs "ALTERAÇÃO DE FÓRMULA" in the same transaction.
        /// </summary>
        public IEnumerable<IngredienteDeBatelada> SalvaIngredientesDeBatelada(string sessionId, List<IngredienteDeBatelada> ingredientes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var retorno = new BateladaDeRacaoManager().SalvaIngredientes(ingredientes);
                // Only the first row's IdBatelada is logged; an empty list logs batch id 0, and
                // the manager's save still runs with that empty list first.
                var idBatelada = !ingredientes.Any() ? 0 : ingredientes.First().IdBatelada;
                new TransacaoRealizadaService().Salva(sessionId, "PLANEJAMENTO E PRODUÇÃO DE RAÇÕES", "ALTERAÇÃO DE FÓRMULA", idBatelada);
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
        /// The three status flags and the date range are passed together to the loading-order
        /// manager, which applies the filtering.
        /// </summary>
        public IEnumerable<OrdemDeCarregamentoDeRacao> ListaOrdensDeCarregamento(string sessionId, bool aEmbarcar, bool embarcadas, bool entregues, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCarregamentoDeRacaoManager().Lista(aEmbarcar, embarcadas, entregues, dataInicial, dataFinal);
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
        /// Loads one loading order by id; its items are fetched separately through
        /// ConsultaItensDeOrdemDeCarregamento.
        /// </summary>
        public OrdemDeCarregamentoDeRacao ConsultaOrdemDeCarregamento(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCarregamentoDeRacaoManager().Consulta(idOrdem);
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

        public IEnumerable<ItemDeOrdemDeCarregamentoDeRacao> ConsultaItensDeOrdemDeCarregamento(string sessionId, int idOrdem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCarregamentoDeRacaoManager().ListaItens(idOrdem);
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
        /// Deletes a loading order and logs "EXCLUSÃO" with the id of the order passed in.
        /// </summary>
        public void ExcluiOrdemDeCarregamento(string sessionId, OrdemDeCarregamentoDeRacao ordem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new OrdemDeCarregamentoDeRacaoManager().Exclui(ordem);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE CARREGAMENTO DE RAÇÕES", "EXCLUSÃO", ordem.Id);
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
        /// Uses the same three-group split as SalvaBateladas, but leaves the whole save to the
        /// manager and returns the manager's result instead of the input list.
        /// </summary>
        public IEnumerable<OrdemDeCarregamentoDeRacao> SalvaOrdensDeCarregamento(string sessionId, List<OrdemDeCarregamentoDeRacao> ordens)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The groups are taken before Salva runs, so new orders are identified by Id 0 as
                // sent; an order with Id 0 that is marked Destroyed is in no group and is not
                // audited.
                var inclusoes = ordens.Where(ordem => ordem.Id == 0 && ordem.State != State.Destroyed).ToList();
                var alteracoes = ordens.Where(ordem => ordem.Id != 0 && ordem.State != State.Destroyed).ToList();
                var exclusoes = ordens.Where(ordem => ordem.Id != 0 && ordem.State == State.Destroyed).ToList();
                var retorno = new OrdemDeCarregamentoDeRacaoManager().Salva(ordens);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE CARREGAMENTO DE RAÇÕES", "INCLUSÃO", inclusoes);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE CARREGAMENTO DE RAÇÕES", "ALTERAÇÃO", alteracoes);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE CARREGAMENTO DE RAÇÕES", "EXCLUSÃO", exclusoes);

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
        /// Registers shipment of a loading order and logs "EMBARQUE" with the id of the order the
        /// manager returned.
        /// </summary>
        public OrdemDeCarregamentoDeRacao RegistraEmbarque(string sessionId, OrdemDeCarregamentoDeRacao ordem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                ordem = new OrdemDeCarregamentoDeRacaoManager().RegistraEmbarque(ordem);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE CARREGAMENTO DE RAÇÕES", "EMBARQUE", ordem.Id);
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
            // Returns the manager's order, assigned inside the try; this line is reached only if
            // the commit succeeded.
            return ordem;
        }

        /// <summary>
        /// Registers delivery as the session's user. It returns the manager's result, while the
        /// audit entry uses the id of the order passed in.
        /// </summary>
        public OrdemDeCarregamentoDeRacao RegistraEntrega(string sessionId, OrdemDeCarregamentoDeRacao ordem, int idUsuario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var idUsuarioDaSessao = SessionController.GetSession(sessionId).Usuario.Id;
                var retorno = new OrdemDeCarregamentoDeRacaoManager().RegistraEntrega(ordem, idUsuarioDaSessao);
                new TransacaoRealizadaService().Salva(sessionId, "ORDENS DE CARREGAMENTO DE RAÇÕES", "ENTREGA", ordem.Id);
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
        /// Returns the distinct driver names from the manager, which the client can offer as
        /// choices.
        /// </summary>
        public IEnumerable<string> ListaMotoristasQueEntregamRacoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCarregamentoDeRacaoManager().ListaMotoristas();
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
        /// Same pattern as the driver list, returning vehicle plate strings.
        /// </summary>
        public IEnumerable<string> ListaPlacasDeVeiculosQueEntregamRacoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCarregamentoDeRacaoManager().ListaPlacasDeVeiculos();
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
        /// Returns a DTO describing loading orders still to be issued, as assembled by the manager.
        /// </summary>
        public OrdensDeCarregamentoAEmitirDTO ListaOrdensDeCarregamentoAEmitir(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new OrdemDeCarregamentoDeRacaoManager().ListaOrdensAEmitir();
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
        /// Inventories are selected by year and month, passed separately as integers.
        /// </summary>
        public List<InventarioDeRacoesEmGranja> ListaInventarios(string sessionId, int ano, int mes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new InventarioDeRacoesEmGranjaManager().Lista(ano, mes);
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
        /// Builds blank inventories for the given farms and month from the list the caller passes
        /// in.
        /// </summary>
        public List<InventarioDeRacoesEmGranja> ListaInventariosVazios(string sessionId, List<Granja> granjas, int ano, int mes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new InventarioDeRacoesEmGranjaManager().ListaInventariosVazios(granjas, ano, mes);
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

        public InventarioDeRacoesEmGranja ConsultaInventario(string sessionId, int idInventario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new InventarioDeRacoesEmGranjaManager().Consulta(idInventario);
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
        /// Returns the year and month pairs that have inventories, as listed by the inventory
        /// manager.
        /// </summary>
        public List<MesEAno> ListaMesesDeInventarios(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new InventarioDeRacoesEmGranjaManager().ListaMeses();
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

        public InventarioDeRacoesEmGranja SalvaInventario(string sessionId, InventarioDeRacoesEmGranja inventario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Id 0 gives "INCLUSÃO" and any other id gives "ALTERAÇÃO"; the audit entry uses
                // the id of the inventory returned by Salva.
                var tipoDeTransacao = inventario.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                inventario = new InventarioDeRacoesEmGranjaManager().Salva(inventario);
                new TransacaoRealizadaService().Salva(sessionId, "INVENTÁRIOS DE RAÇÕES EM GRANJA", tipoDeTransacao, inventario.Id);
                WorkingUnit.CommitTransaction();
                return inventario;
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
        /// Deletes an inventory and logs it under "INVENTÁRIOS DE RAÇÕES EM GRANJA".
        /// </summary>
        public void ExcluiInventario(string sessionId, InventarioDeRacoesEmGranja inventario)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new InventarioDeRacoesEmGranjaManager().Exclui(inventario);
                new TransacaoRealizadaService().Salva(sessionId, "INVENTÁRIOS DE RAÇÕES EM GRANJA", "EXCLUSÃO", inventario.Id);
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
        /// Report methods from here down delegate to builders or repositories with the date range
        /// and start no transaction.
        /// </summary>
        public IEnumerable<ViewIngredienteDePedido> ListaDemandaDeIngredientesParaRacoes(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new RelatorioDeDemandaDeIngredientesBuilder().MontaRelatorio(dataInicial, dataFinal);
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
        /// Lists ingredient consumption over the date range through its builder.
        /// </summary>
        public List<ConsumoDeIngredienteDeRacaoDTO> ListaConsumoDeIngredientesdeRacao(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ConsumoDeIngredientesDeRacoesBuilder().ListaConsumo(dataInicial, dataFinal);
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
        /// Produces the feed cost list for the session's user after a stock record recalculation.
        /// </summary>
        public List<CustoComRacaoDTO> ListaCustosComRacoes(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                // The recalculation runs before the cost builder, inside the same working unit, so
                // the builder reads the stock records it produced.
                new RecalculadorDeFichaDeEstoque().Recalcula();
                return new CustosComRacoesBuilder().ListaCustos(idUsuario, dataInicial, dataFinal);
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
        /// Lists feed production over the date range through its builder.
        /// </summary>
        public List<ProducaoDeRacaoDTO> ListaProducaoDeRacoes(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ProducaoDeRacoesBuilder().ListaProducao(dataInicial, dataFinal);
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
        /// Returns one DTO holding the whole consumption report for the date range.
        /// </summary>
        public RelatorioDeConsumoDeRacoesDTO ConsultaRelatorioDeConsumoDeRacoes(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new RelatorioDeConsumoDeRacoesBuilder().MontaRelatorio(dataInicial, dataFinal);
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
        /// Lists consumption records for one cost centre and reference date straight from the
        /// repository.
        /// </summary>
        public List<ConsumoDeRacaoBO> ListaConsumosDeRacoesDoCentroDeCustosEDataDeReferencia(string sessionId, int idCentroDeCusto, DateTime dataDeReferencia)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ConsumoDeRacaoRepository().ListaConsumos(idCentroDeCusto, dataDeReferencia);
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
        /// Loads a single consumption record by id.
        /// </summary>
        public ConsumoDeRacaoBO ConsultaConsumoDeRacao(string sessionId, int idConsumo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ConsumoDeRacaoRepository().ConsultaConsumo(idConsumo);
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
        /// Saves one consumption record together with its stock movement and accounting entry, all
        /// in one transaction. An edit deletes the movement and entry it produced earlier, then
        /// both are rebuilt from the saved record.
        /// </summary>
        public IdentificadorDTO SalvaConsumoDeRacao(string sessionId, ConsumoDeRacaoBO consumo)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Id 0 gives "INCLUSÃO" and any other value gives "ALTERAÇÃO"; a negative id is
                // labelled as an edit but skips the deletions below, because those need Id > 0.
                var tipoDeTransacao = consumo.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                if (consumo.Id > 0)
                {
                    // Movements and accounting entries are linked to the consumption by the
                    // "ConsumoDiarioDeRacao" label plus its id, and both are deleted before the
                    // balance is read and the new ones are built.
                    new MovimentoDeEstoqueRepository().ExcluiMovimentos("ConsumoDiarioDeRacao", consumo.Id);
                    new LancamentoContabilRepository().Exclui("ConsumoDiarioDeRacao", consumo.Id);
                }
                // The record is saved before anything that needs consumo.Id; the later lines read
                // Id and TimeStamp from this same object.
                new ConsumoDeRacaoRepository().SalvaConsumo(consumo);
                // The balance is looked up by storage location and item; the third argument is
                // passed as null.
                var saldoAtual = new SaldoDeEstoqueRepository().ConsultaSaldoAtual(consumo.IdLocalDeArmazenagem, consumo.IdItemDeEstoque, null);
                var item = new ItemDeEstoqueRepository().ConsultaItem(consumo.IdItemDeEstoque);
                // A missing item throws after the consumption is already saved, so the rollback
                // also undoes that save.
                if (item == null)
                    throw new Exception("Item de estoque não encontrado!");
                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                // The movement is built from the consumption, the item, the balance read above and
                // the session's user id.
                var movimento = new MovimentoDeEstoqueFactory().Cria(consumo, item, saldoAtual, idUsuario);
                new MovimentoDeEstoqueRepository().Salva(movimento);
                // Validation runs after the movement is stored; an exception from it rolls back
                // the movement, the consumption and the earlier deletions.
                new SaldoDeEstoqueRepository().Valida(movimento);
                var local = new LocalDeArmazenagemRepository().ConsultaLocal(consumo.IdLocalDeArmazenagem);
                var grupoDeItem = new GrupoDeEstoqueRepository().ConsultaGrupo(item.IdGrupo);
                var centroDeCusto = new CentroDeCustoRepository().ConsultaCentro(consumo.IdCentroDeCusto);
                // The accounting entry is built from the consumption and the movement plus the
                // location, item group and cost centre loaded just above; none of these three
                // lookups is checked for null here.
                var lancamento = new LancamentoContabilFactory().Cria(consumo, local, movimento, item, grupoDeItem, centroDeCusto);
                new LancamentoContabilRepository().Salva(lancamento);
                new TransacaoRealizadaService().Salva(sessionId, "CONSUMOS DE RAÇÕES", tipoDeTransacao, consumo.Id);
                WorkingUnit.CommitTransaction();
                // Returns only the id and timestamp read from the saved consumption, not the whole
                // record.
                return new IdentificadorDTO(consumo.Id, consumo.TimeStamp);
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
        /// Deletes several consumption records at once. Their movements and accounting entries are
        /// removed first, then the records themselves, and one audit entry lists every id; an empty
        /// list is passed through each step unchanged.
        /// </summary>
        public void ExcluiConsumosDeRacoes(string sessionId, List<int> idsConsumos)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new MovimentoDeEstoqueRepository().ExcluiMovimentos("ConsumoDiarioDeRacao", idsConsumos);
                new LancamentoContabilRepository().Exclui("ConsumoDiarioDeRacao", idsConsumos);
                new ConsumoDeRacaoRepository().ExcluiConsumos(idsConsumos);
                // The ids are passed as an array, so a single audit call covers every deleted
                // record.
                new TransacaoRealizadaService().Salva(sessionId, "CONSUMOS DE RAÇÕES", "EXCLUSÃO", idsConsumos.ToArray());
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
    }
}
