/*
 * Every public method here follows one shape: validate the session, open a unit of work for that
 * session with WorkingUnit.Init, hand the work to a manager or builder in BusinessObjects, and
 * close the unit with FinalizeWork in a finally block. Read methods run without a transaction.
 * Write methods wrap the manager call and an audit entry from TransacaoRealizadaService.Salva in
 * one transaction, commit only after both return, and roll back before rethrowing on an exception.
 * The class has no fields, so each call starts from nothing and all unit-of-work state is reached
 * through static WorkingUnit calls.
 */
namespace SelleZaDataServices.services
{
    /// <summary>
    /// Implements IPlanejamentoAgricolaService2. Every operation takes sessionId first and passes
    /// it to both ValidateSession and WorkingUnit.Init, so the same id decides access and which
    /// unit of work the call uses.
    /// </summary>
    public class PlanejamentoAgricolaService2 : IPlanejamentoAgricolaService2
    {
        /// <summary>
        /// Builds a starting filter from the user id alone. It returns the nested FiltroDTO type,
        /// which is the parameter type that GetFiltroOrcamentoAgricola and every planilha, cenario
        /// and composicao loader below accept.
        /// </summary>
        public Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO GetInitFiltroOrcamentoAgricola(string sessionId, int idUsuario)
        {
            // Validation sits before the try, so an invalid session throws before Init and
            // FinalizeWork never runs for a unit of work that was never opened.
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                // Init is the first statement inside the try, so the finally that calls
                // FinalizeWork pairs with it even when the manager call throws.
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.GetInitFiltro(idUsuario);
            }
            catch (System.Exception ex)
            {
                // A bare throw rethrows the exception with its original stack trace. The finally
                // block still runs before the exception leaves the method.
                throw;
            }
            finally
            {
                // FinalizeWork runs on a normal return and on an exception, which closes the unit
                // opened by Init in either case.
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Takes the nested FiltroDTO and returns the enclosing FiltroOrcamentoAgricolaDTO that the
        /// manager builds from it. Like the other read methods, it starts no transaction.
        /// </summary>
        public Domain.dto.FiltroOrcamentoAgricolaDTO GetFiltroOrcamentoAgricola(string sessionId, Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.GetFiltro(filtro);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// The loaders from here on all take the same FiltroDTO and return a form DTO. The DTO type
        /// each loader returns is the type its Save counterpart accepts.
        /// </summary>
        public Domain.dto.PlanilhaDeOrcamentoAgricolaDTO LoadFormPlanilhaDeOrcamentoAgricola(string sessionId, Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.LoadFormPlanilhaDeOrcamentoAgricola(filtro);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        public Domain.dto.PlanilhaDeReceitaBrutaDTO LoadFormPlanilhaDeReceitaBruta(string sessionId, Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.LoadFormPlanilhaDeReceitaBruta(filtro);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns true whenever no exception escapes. errorMessage carries whatever the manager
        /// wrote to it, and a failure reaches the caller only as an exception after rollback.
        /// </summary>
        public bool SaveFormPlanilhaDeReceitaBruta(string sessionId, Domain.dto.PlanilhaDeReceitaBrutaDTO dto, out string errorMessage)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                // The transaction starts only after Init, so it belongs to the unit of work opened
                // for this session.
                BusinessObjects.dataContext.WorkingUnit.StartTransaction();

                    // Any value the manager returns is not read here. Only an exception stops the
                    // commit, so the manager must throw to keep its changes from being saved.
                    BusinessObjects.manager.OrcamentoAgricolaManager.SaveFormPlanilhaDeReceitaBruta(dto, out errorMessage);
                    var transacaorealizada = new BusinessObjects.service.TransacaoRealizadaService();
                    // The audit entry is written inside the same transaction as the save. If Salva
                    // throws, the saved changes are rolled back too, so no audit row is left
                    // without its change and no change is left without its audit row.
                    transacaorealizada.Salva(sessionId, "PLANILHA DE RECEITA BRUTA", "ALTERAÇÃO");
                // The commit comes after both the save and the audit entry, so either both persist
                // or neither does.
                BusinessObjects.dataContext.WorkingUnit.CommitTransaction();

                return true;
            }
            catch (System.Exception ex)
            {
                // Rolls back before rethrowing, so whatever the manager or Salva had written in
                // this transaction is discarded before FinalizeWork runs.
                BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the DTO that SaveFormPlanilhaDeImpostosSobreReceita accepts. Like the other
        /// loaders, it only reads and opens no transaction.
        /// </summary>
        public Domain.dto.PlanilhaDeImpostosSobreReceitaDTO LoadFormPlanilhaDeImpostosSobreReceitaDTO(string sessionId, Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.LoadFormPlanilhaDeImpostosSobreReceitaDTO(filtro);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Same transactional pattern as SaveFormPlanilhaDeReceitaBruta. The audit label passed to
        /// Salva is the only difference, and true means that nothing threw.
        /// </summary>
        public bool SaveFormPlanilhaDeImpostosSobreReceita(string sessionId, Domain.dto.PlanilhaDeImpostosSobreReceitaDTO dto, out string errorMessage)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                BusinessObjects.dataContext.WorkingUnit.StartTransaction();

                BusinessObjects.manager.OrcamentoAgricolaManager.SaveFormPlanilhaDeImpostosSobreReceita(dto, out errorMessage);
                var transacaorealizada = new BusinessObjects.service.TransacaoRealizadaService();
                transacaorealizada.Salva(sessionId, "PLANILHA DE IMPOSTOS SOBRE RECEITA", "ALTERAÇÃO");
                BusinessObjects.dataContext.WorkingUnit.CommitTransaction();

                return true;
            }
            catch (System.Exception ex)
            {
                BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Builds the EditaCenarioDeImpostoDTO from the shared filter. No method in this class
        /// saves this DTO type back.
        /// </summary>
        public Domain.dto.EditaCenarioDeImpostoDTO LoadFormEditaCenarioDeImposto(string sessionId, Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.LoadFormEditaCenarioDeImposto(filtro);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only loader whose result type is the one SaveFormPlanilhaDeCustosVariaveis takes.
        /// </summary>
        public Domain.dto.PlanilhaDeCustosVariaveisDTO LoadFormPlanilhaDeCustosVariaveis(string sessionId, Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.LoadFormPlanilhaDeCustosVariaveis(filtro);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Save, audit and commit run in that order within one transaction, and the method returns
        /// true unless something throws.
        /// </summary>
        public bool SaveFormPlanilhaDeCustosVariaveis(string sessionId, Domain.dto.PlanilhaDeCustosVariaveisDTO dto, out string errorMessage)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                BusinessObjects.dataContext.WorkingUnit.StartTransaction();

                    BusinessObjects.manager.OrcamentoAgricolaManager.SaveFormPlanilhaDeCustosVariaveis(dto, out errorMessage);
                    var transacaorealizada = new BusinessObjects.service.TransacaoRealizadaService();
                    transacaorealizada.Salva(sessionId, "PLANILHA DE CUSTOS VARIÁVEIS", "ALTERAÇÃO");
                BusinessObjects.dataContext.WorkingUnit.CommitTransaction();

                return true;
            }
            catch (System.Exception ex)
            {
                BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only loader whose result type is the one SaveFormPlanilhaDeCustosFixos takes.
        /// </summary>
        public Domain.dto.PlanilhaDeCustosFixosDTO LoadFormPlanilhaDeCustosFixos(string sessionId, Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.LoadFormPlanilhaDeCustosFixos(filtro);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Same pattern again. Only the DTO type, the manager method and the audit label change.
        /// </summary>
        public bool SaveFormPlanilhaDeCustosFixos(string sessionId, Domain.dto.PlanilhaDeCustosFixosDTO dto, out string errorMessage)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                BusinessObjects.dataContext.WorkingUnit.StartTransaction();

                    BusinessObjects.manager.OrcamentoAgricolaManager.SaveFormPlanilhaDeCustosFixos(dto, out errorMessage);
                    var transacaorealizada = new BusinessObjects.service.TransacaoRealizadaService();
                    transacaorealizada.Salva(sessionId, "PLANILHA DE CUSTOS FIXOS", "ALTERAÇÃO");
                BusinessObjects.dataContext.WorkingUnit.CommitTransaction();

                return true;
            }
            catch (System.Exception ex)
            {
                BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Delegates to the manager's LoadFormComposicaoDeContaDeOrcamento rather than a method
        /// named for Insumo. Its ComposicaoDeContaDeOrcamentoDTO is the type
        /// SaveFormComposicaoDeContaDeInsumo accepts.
        /// </summary>
        public Domain.dto.ComposicaoDeContaDeOrcamentoDTO LoadFormComposicaoDeContaDeInsumo(string sessionId, Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.LoadFormComposicaoDeContaDeOrcamento(filtro);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Saves the ComposicaoDeContaDeOrcamentoDTO through the manager's Insumo save and audits
        /// it under its own label, all in one transaction.
        /// </summary>
        public bool SaveFormComposicaoDeContaDeInsumo(string sessionId, Domain.dto.ComposicaoDeContaDeOrcamentoDTO dto, out string errorMessage)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                BusinessObjects.dataContext.WorkingUnit.StartTransaction();

                BusinessObjects.manager.OrcamentoAgricolaManager.SaveFormComposicaoDeContaDeInsumo(dto, out errorMessage);
                var transacaorealizada = new BusinessObjects.service.TransacaoRealizadaService();
                transacaorealizada.Salva(sessionId, "COMPOSIÇÃO DE CONTA DE INSUMO", "ALTERAÇÃO");
                BusinessObjects.dataContext.WorkingUnit.CommitTransaction();

                return true;
            }
            catch (System.Exception ex)
            {
                BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only loader whose result type, ComposicaoDeContaDeServicoDTO, is the one
        /// SaveFormComposicaoDeContaDeServico takes.
        /// </summary>
        public Domain.dto.ComposicaoDeContaDeServicoDTO LoadFormComposicaoDeContaDeServico(string sessionId, Domain.dto.FiltroOrcamentoAgricolaDTO.FiltroDTO filtro)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.LoadFormComposicaoDeContaDeServico(filtro);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Same save-then-audit transaction as the other save methods, with the servico DTO and
        /// label.
        /// </summary>
        public bool SaveFormComposicaoDeContaDeServico(string sessionId, Domain.dto.ComposicaoDeContaDeServicoDTO dto, out string errorMessage)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                BusinessObjects.dataContext.WorkingUnit.StartTransaction();

                BusinessObjects.manager.OrcamentoAgricolaManager.SaveFormComposicaoDeContaDeServico(dto, out errorMessage);
                var transacaorealizada = new BusinessObjects.service.TransacaoRealizadaService();
                transacaorealizada.Salva(sessionId, "COMPOSIÇÃO DE CONTA DE SERVIÇO", "ALTERAÇÃO");
                BusinessObjects.dataContext.WorkingUnit.CommitTransaction();

                return true;
            }
            catch (System.Exception ex)
            {
                BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only boolean check keyed by the agricultural year id alone. It takes no filter and
        /// no user.
        /// </summary>
        public bool ExisteOrcamentoOperacional(string sessionId, int idAnoAgricola)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OrcamentoAgricolaManager.ExisteOrcamentoOperacional(idAnoAgricola);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Unlike the save methods, this one writes no audit entry and has no catch block. An
        /// exception from Copia therefore skips both CommitTransaction and the explicit rollback,
        /// and only FinalizeWork runs.
        /// </summary>
        public bool CopiaOrcamentoAgricola(string sessionId, int idUsuario, int idVersao, out string errorMessage)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                BusinessObjects.dataContext.WorkingUnit.StartTransaction();
                // Copia deletes the year's operational version before copying, so a failed copy is
                // rolled back whole. Its result and errorMessage go straight back to the caller.
                if (!BusinessObjects.manager.OrcamentoAgricolaManager.Copia(idUsuario, idVersao, out errorMessage))
                {
                    // The rollback comes before the return, and the finally still runs
                    // FinalizeWork afterwards.
                    BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                    return false;
                }
                BusinessObjects.dataContext.WorkingUnit.CommitTransaction();
                return true;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Takes no filter and delegates to OperacoesAgricolasManager, so the result depends only
        /// on the session's unit of work.
        /// </summary>
        public Domain.dto.OperacoesAgricolasDTO LoadFormOperacoesAgricolas(string sessionId)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.OperacoesAgricolasManager.GetDTO();
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns the manager's false with its errorMessage unchanged. Returns true only after the
        /// deletion and its audit entry have both committed.
        /// </summary>
        public bool DeleteOperacaoAgricola(string sessionId, Domain.dto.OperacoesAgricolasDTO.OperacaoDTO operacaoDto, out string errorMessage)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                BusinessObjects.dataContext.WorkingUnit.StartTransaction();

                    // The deletion and its log entry share one transaction. If either throws, both
                    // are rolled back, and a deletion that reports failure is rolled back unlogged.
                    if (!BusinessObjects.manager.OperacoesAgricolasManager.Delete(operacaoDto, out errorMessage))
                    {
                        BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                        return false;
                    }
                    var transacaorealizada = new BusinessObjects.service.TransacaoRealizadaService();
                    // The audit entry uses the IdOperacao from the caller's DTO, because a
                    // deletion returns no new DTO to read an id from.
                    transacaorealizada.Salva(sessionId, "OPERAÇÕES AGRÍCOLAS", "EXCLUSÃO", operacaoDto.IdOperacao);
                BusinessObjects.dataContext.WorkingUnit.CommitTransaction();

                return true;
            }
            catch (System.Exception ex)
            {
                // An exception from Delete or from Salva lands here. Both are rolled back before
                // the exception is rethrown.
                BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Loads the edit form for one operation by id, through EditaOperacaoAgricolaManager rather
        /// than OrcamentoAgricolaManager.
        /// </summary>
        public Domain.dto.EditaOperacaoAgricolaDTO LoadFormEditaOperacaoAgricola(string sessionId, int idOperacao)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                return BusinessObjects.manager.EditaOperacaoAgricolaManager.GetDTO(idOperacao);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Has three outcomes: the returned DTO, isSuccess and errorMessage. On an exception the
        /// out values do not reach the caller and the exception propagates after rollback.
        /// </summary>
        public Domain.dto.EditaOperacaoAgricolaDTO.OperacaoDTO SaveFormEditaOperacaoAgricola(string sessionId, Domain.dto.EditaOperacaoAgricolaDTO.OperacaoDTO operacaoDto, out bool isSuccess, out string errorMessage)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);

            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                BusinessObjects.dataContext.WorkingUnit.StartTransaction();

                    // The label is chosen before Save replaces operacaoDto, so it follows the id
                    // the caller sent. For example, IdOperacao 0 gives INCLUSÃO, while 17 gives
                    // ALTERAÇÃO, whatever id Save returns.
                    var tipoDeTransacao = operacaoDto.IdOperacao == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                    // Save reports its outcome through isSuccess and errorMessage rather than by
                    // throwing. When Save reports failure, the transaction is rolled back and
                    // nothing is logged.
                    operacaoDto = BusinessObjects.manager.EditaOperacaoAgricolaManager.Save(operacaoDto, out isSuccess, out errorMessage);
                    if (!isSuccess)
                    {
                        BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                        // Returns the DTO that Save gave back even on failure, so the caller gets
                        // it alongside isSuccess false and the error message.
                        return operacaoDto;
                    }
                    var transacaorealizada = new BusinessObjects.service.TransacaoRealizadaService();
                    // The audit entry uses the id on the DTO that Save returned, not the one the
                    // caller sent in.
                    transacaorealizada.Salva(sessionId, "OPERAÇÕES AGRÍCOLAS", tipoDeTransacao, operacaoDto.IdOperacao);
                BusinessObjects.dataContext.WorkingUnit.CommitTransaction();

                return operacaoDto;
            }
            catch (System.Exception ex)
            {
                // If Save or Salva throws, the whole edit is rolled back.
                BusinessObjects.dataContext.WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Creates a new DemandaDeInsumosBuilder for each call and passes the year, safra and both
        /// id lists to it unchanged. No transaction is opened for this report.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Domain.dto.DemandaDeInsumoDTO> ListaDemandaDeInsumos(string sessionId, int idAnoAgricola, string safra, System.Collections.Generic.List<int> idsEmpresas, System.Collections.Generic.List<int> idsCulturas)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                // The builder runs after Init, inside the unit of work opened for this session.
                return new BusinessObjects.builder.DemandaDeInsumosBuilder().MontaRelatorio(idAnoAgricola, safra, idsEmpresas, idsCulturas);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Same shape as ListaDemandaDeInsumos, but with the consolidated builder and result type.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Domain.dto.DemandaConsolidadaDeInsumoDTO> ListaDemandaConsolidadaDeInsumos(string sessionId, int idAnoAgricola, string safra, System.Collections.Generic.List<int> idsEmpresas, System.Collections.Generic.List<int> idsCulturas)
        {
            BusinessObjects.service.SessionController.ValidateSession(sessionId);
            try
            {
                BusinessObjects.dataContext.WorkingUnit.Init(sessionId);
                // Creates a new DemandaConsolidadaDeInsumosBuilder for each call, with the same
                // four arguments passed straight through.
                return new BusinessObjects.builder.DemandaConsolidadaDeInsumosBuilder().MontaRelatorio(idAnoAgricola, safra, idsEmpresas, idsCulturas);
            }
            catch (System.Exception ex)
            {
                throw;
            }
            finally
            {
                // Closes the unit of work whether the report was built or the builder threw.
                BusinessObjects.dataContext.WorkingUnit.FinalizeWork();
            }
        }
    }
}
