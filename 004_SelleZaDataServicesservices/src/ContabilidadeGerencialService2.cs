/*
 * Exposes a session-checked service layer for managerial accounting: agricultural price scenarios,
 * result statements, farm cost reports, cost allocations (rateios), accounting exports, CFOPs,
 * taxes, budgets and accrual adjustments. Every public method follows one frame: validate the
 * session id, call WorkingUnit.Init, delegate to a manager, repository, DAO, builder, factory or
 * other service, and call WorkingUnit.FinalizeWork in a finally block. Most methods that save or
 * delete also run between StartTransaction and CommitTransaction, call RollbackTransaction on
 * failure, and write an audit entry through TransacaoRealizadaService before committing. Caught
 * exceptions are rethrown unchanged, except for one translated message in ExcluiImposto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.builder;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.exportador;
using BusinessObjects.manager;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using Domain.proxy;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Holds no fields, so each call creates the collaborators it needs with new and relies on
    /// WorkingUnit, set up from the session id, to share the unit of work between them.
    /// </summary>
    public class ContabilidadeGerencialService2 : IContabilidadeGerencialService2
    {
        public IEnumerable<CenarioDePrecosAgricolas> ListaCenariosDePrecosAgricolas(string sessionId)
        {
            // Validation runs before the try, so a rejected session throws before WorkingUnit.Init
            // runs and never reaches the finally; FinalizeWork is then not called for a unit that
            // was never opened. Every method below keeps this same order.
            SessionController.ValidateSession(sessionId);

            try
            {
                // Init must come before the manager call; the finally below pairs it with
                // FinalizeWork whether the call returns or throws.
                WorkingUnit.Init(sessionId);

                // The return value is produced inside the try, so FinalizeWork runs after
                // GetCenarios has returned but before the caller receives the result.
                return CenariosDePrecosAgricolasManager.GetCenarios();
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its original stack trace, so in
                // the read methods this catch changes nothing about the failure.
                throw;
            }
            finally
            {
                // Runs on success and on failure alike, closing what Init opened for this session.
                WorkingUnit.FinalizeWork();
            }
        }

        public CenarioDePrecosAgricolas ConsultaCenarioDePrecosAgricolas(string sessionId, int idCenario)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // idCenario is passed straight through; what an unknown id yields is decided by
                // GetCenario.
                return CenariosDePrecosAgricolasManager.GetCenario(idCenario);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public CenarioDePrecosAgricolas SalvaCenarioDePrecosAgricolas(string sessionId, CenarioDePrecosAgricolas cenario)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction spans both the scenario save and the audit entry, so a failure
                // in either one reaches RollbackTransaction before any commit.
                WorkingUnit.StartTransaction();

                // Decided before PostCenario so it reflects the scenario as received: Id 0 means a
                // new record. For example, Id 0 gives INCLUSÃO and Id 17 gives ALTERAÇÃO.
                var descricaoTipo = cenario.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The returned instance replaces the argument, so both the audit entry and the
                // return value use what PostCenario hands back, including its Id.
                cenario = CenariosDePrecosAgricolasManager.PostCenario(cenario);
                // The audit entry records the area name, the operation kind and the record id. It
                // runs inside the open transaction and before the commit.
                new TransacaoRealizadaService().Salva(sessionId, "CENÁRIOS DE PREÇOS AGRÍCOLAS", descricaoTipo, cenario.Id);

                // Committed only after both the save and the audit call have returned without
                // throwing.
                WorkingUnit.CommitTransaction();

                return cenario;
            }
            catch (Exception)
            {
                // Rolls back the open transaction before rethrowing, so nothing started in this
                // transaction is committed.
                WorkingUnit.RollbackTransaction();

                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void ExcluiCenarioDePrecosAgricolas(string sessionId, CenarioDePrecosAgricolas cenario)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // DeleteCenario takes the whole entity. Only its Id is used afterward, for the
                // audit entry, which is written only once the delete has returned.
                CenariosDePrecosAgricolasManager.DeleteCenario(cenario);
                // Always logged as EXCLUSÃO. The id comes from the argument because DeleteCenario
                // returns nothing.
                new TransacaoRealizadaService().Salva(sessionId, "CENÁRIOS DE PREÇOS AGRÍCOLAS", "EXCLUSÃO", cenario.Id);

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

        public IEnumerable<ItemDeCenarioDePrecosAgricolas> ListaItensDeCenariodePrecosAgricolas(string sessionId, int idCenario)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Items are fetched by scenario id in a separate call from
                // ConsultaCenarioDePrecosAgricolas, so a client loads the header and its items
                // with two requests.
                return CenariosDePrecosAgricolasManager.GetItens(idCenario);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IEnumerable<ItemDeCenarioDePrecosAgricolas> SalvaItensDeCenariodePrecosAgricolas(string sessionId, IEnumerable<ItemDeCenarioDePrecosAgricolas> itens)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The sequence returned by PostItens replaces the input and is what the caller
                // receives.
                itens = CenariosDePrecosAgricolasManager.PostItens(itens);
                // Unlike the other audit calls here, this one passes no record id. It logs a
                // single ALTERAÇÃO per call, however many items the batch holds.
                new TransacaoRealizadaService().Salva(sessionId, "CENÁRIOS DE PREÇOS AGRÍCOLAS", "ALTERAÇÃO");

                WorkingUnit.CommitTransaction();

                return itens;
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

        public DemonstrativoDeResultadoMensalBO GeraDemonstrativoDeResultadoMensal(string sessionId, FiltroDoDemonstrativoDeResultadoMensalDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // A new builder is created for each call and assembles the statement from the
                // filter. No transaction is opened around the builder.
                return new DemonstrativoDeResultadoMensalBuilder().MontaDemonstrativo(filtro);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public DemonstrativoDeResultadoPorUnidadeBO GeraDemonstrativoDeResultadoPorUnidade(string sessionId, FiltroDoDemonstrativoDeResultadoPorUnidadeDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Same frame as the monthly statement, using the per-unit builder and filter.
                return new DemonstrativoDeResultadoPorUnidadeBuilder().MontaDemonstrativo(filtro);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public DemonstrativoDeResultadoAnualDTO GeraDemonstrativoDeResultadoDoAnoAgricola(string sessionId, FiltroDoDemonstrativoDeResultadoAnualDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Unlike its neighbours, this returns a DTO and calls MontaRelatorio on the annual
                // builder.
                return new DemonstrativoDeResultadoAnualBuilder().MontaRelatorio(filtro);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public DemonstrativoDeResultadoDeContratosBO ConsultaDemonstrativoDeResultadoDeContratos(string sessionId, FiltroDoDemonstrativoDeResultadoDeContratosDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The contract statement is built from the filter alone, with no transaction.
                return new DemonstrativoDeResultadoDeContratosBuilder().MontaDemonstrativo(filtro);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public CustosAgricolasBO ConsultaCustosAgricolas(string sessionId, FiltroDeCustosAgricolasDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The stock card is recalculated first, so the cost query below runs only after
                // the recalculation has finished. Both steps run without a transaction started in
                // this method.
                new RecalculadorDeFichaDeEstoque().Recalcula();

                // The cost consultation is built after the recalculation and returned as is.
                return new CustosAgricolasBuilder().Consulta(filtro);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void AtivaCustosAgricolas(string sessionId, int idAnoAgricola, int idCultura)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Activation is delegated to CustosAgricolasService with the year and crop ids.
                // This method neither starts a transaction nor writes an audit entry.
                new CustosAgricolasService().AtivaCustos(idAnoAgricola, idCultura);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void ExcluiAtivacaoDeCustosAgricolas(string sessionId, int idAnoAgricola, int idCultura)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Mirror of AtivaCustosAgricolas. It takes the same pair of ids and likewise opens
                // no transaction and writes no audit entry.
                new CustosAgricolasService().ExcluiAtivacaoDeCustos(idAnoAgricola, idCultura);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public DemonstrativoDeCustosDeProducao MontaDemonstrativoDeCustosDeProducao(string sessionId, DemonstrativoDeCustosDeProducao.Filtro filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The same stock recalculation as in ConsultaCustosAgricolas runs here before the
                // production cost report is built.
                new RecalculadorDeFichaDeEstoque().Recalcula();

                return new DemonstrativoDeCustosDeProducaoBuilder().MontaRelatorio(filtro);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public RazaoRegimeDeCaixa ConsultaRazaoRegimeDeCaixa(string sessionId, RazaoRegimeDeCaixa.Filtro filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The cash-basis ledger is built from the filter with no transaction.
                return new RazaoRegimeDeCaixaBuilder().MontaRazao(filtro);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<CentroDeCusto> ListaCentrosDeCustosComSaldoARatear(string sessionId, int idEmpresa, int idAnoAgricola)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Both ids pass through unchanged to the cost centre manager.
                return new CentrosDeCustosManager().ListaCentrosComSaldoARatear(idEmpresa, idAnoAgricola);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public RelatorioDeRateio MontaRelatorioDeRateio(string sessionId, int idEmpresa, int idAnoAgricola, int idCentroDeCusto, DateTime? dataInicial, DateTime? dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The optional dates reach the builder as null when absent. How an open range is
                // treated is decided by RelatorioDeRateioBuilder.
                return new RelatorioDeRateioBuilder().MontaRelatorio(idEmpresa, idAnoAgricola, idCentroDeCusto, dataInicial, dataFinal);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void SalvaRateioAgricola(string sessionId, ParametrosParaRateio rateio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // The loads, the factory and the save all share one transaction with the audit
                // entry.
                WorkingUnit.StartTransaction();

                // The origin centre is loaded by its single id, and the destinations by the full
                // list of ids in the parameters.
                var origem = new CentroDeCustoDAO().Consulta(rateio.IdCentroDeCustoDeOrigem);
                var destinos = new CentroDeCustoDAO().ListaCentrosRelacionadosALavouras(rateio.IdsCentrosDeCustosDeDestino);
                // The factory combines the parameters with the loaded origin and destinations into
                // one accounting entry.
                var lancamento = new LancamentoContabilFactory().Cria(rateio, origem, destinos);
                // Saving before the audit call lets the audit use lancamento.Id as it stands after
                // Salva.
                new LancamentoContabilRepository().Salva(lancamento);

                new TransacaoRealizadaService().Salva(sessionId, "LANÇAMENTOS CONTÁBEIS", "INCLUSÃO", lancamento.Id);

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

        public void SalvaRateioPorCentroDeCustos(string sessionId, ParametrosParaRateio rateio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Keeps a positive year id as sent. For 0 or a negative value, it looks up or
                // creates the agricultural year for DataReferencia. For example, IdAnoAgricola 0
                // with a date set writes the id of the year found or created for that date back
                // into rateio. If the id is not positive and DataReferencia is null, .Value throws
                // InvalidOperationException and the transaction is rolled back.
                rateio.IdAnoAgricola = rateio.IdAnoAgricola > 0
                    ? rateio.IdAnoAgricola
                    :  new AnoAgricolaRepository().ConsultaOuCriaAno(rateio.DataReferencia.Value).Id;

                // The manager receives the parameters with IdAnoAgricola already resolved.
                new RateioPorCentroDeCustosManager().Salva(rateio);

                // Logged with record id 0, because no saved id is available at this point.
                new TransacaoRealizadaService().Salva(sessionId, "RATEIO POR CENTRO DE CUSTOS", "INCLUSÃO", 0);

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

        public void SalvaRateioPorContrato(string sessionId, RateioPorContrato rateio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Unlike SalvaRateioPorCentroDeCustos, the year is always resolved from
                // DataDeReferencia, overwriting any IdAnoAgricola the caller sent.
                rateio.IdAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(rateio.DataDeReferencia).Id;

                // The factory builds the entry from the allocation alone, with its year already
                // set above.
                var lancamento = new LancamentoContabilFactory().Cria(rateio);

                // The entry is saved inside the transaction before the audit call.
                new LancamentoContabilRepository().Salva(lancamento);

                new TransacaoRealizadaService().Salva(sessionId, "RATEIO POR CONTRATO", "INCLUSÃO", 0);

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

        public void ExecutaRateio(string sessionId, RateioBO rateio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // All allocation work is delegated to RateioService inside this method's
                // transaction.
                new RateioService().ExecutaRateio(rateio);

                // The audit entry names both the cost-centre and the contract allocation and uses
                // id 0.
                new TransacaoRealizadaService().Salva(sessionId, "RATEIO POR CENTRO DE CUSTOS E CONTRATOS", "INCLUSÃO", 0);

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

        public ExportacaoContabil ExportaLancamentos(string sessionId, ExportacaoContabil exportacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Normalizing makes the match ignore case and surrounding blanks, so " Domínio "
                // becomes "DOMÍNIO". A null SistemaDeContabilidade throws NullReferenceException
                // here. ToUpper without arguments uses the current culture.
                var sistemaContabil = exportacao.SistemaDeContabilidade.Trim().ToUpper();

                // There are four known systems. Any other name matches no case, so no exporter
                // runs and exportacao goes on to be saved as received.
                switch (sistemaContabil)
                {
                    case "CORDILHEIRA":
                        // Each exporter returns the export object, which replaces the local
                        // variable before it is saved.
                        exportacao = new ExportadorDeLancamentosContabeisCordilheira().Exporta(exportacao);
                        break;
                    // The accented Í must be present: "DOMINIO" without the accent matches no
                    // case.
                    case "DOMÍNIO":
                        exportacao = new ExportadorDeLancamentosContabeisDominio().Exporta(exportacao);
                        break;
                    case "JB CONTADOR":
                        exportacao = new ExportadorDeLancamentosContabeisJBContador().Exporta(exportacao);
                        break;
                    case "NASAJON":
                        exportacao = new ExportadorDeLancamentosContabeisNasajon().Exporta(exportacao);
                        break;
                }

                // Saved whether or not an exporter ran. This method opens no transaction and
                // writes no audit entry, unlike SalvaExportacaoContabil.
                exportacao = new ExportacaoContabilManager().Salva(exportacao);

                return exportacao;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IEnumerable<ExportacaoContabil> ListaExportacoesContabeis(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Lists exports for a single company id.
                return new ExportacaoContabilManager().Lista(idEmpresa);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public ExportacaoContabil ConsultaUltimaExportacao(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Which export counts as the last one is decided by ExportacaoContabilManager.
                return new ExportacaoContabilManager().ConsultaUltimaExportacao(idEmpresa);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public ExportacaoContabil SalvaExportacaoContabil(string sessionId, ExportacaoContabil exportacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Saves the record as given without running any exporter. The audit entry below
                // uses the Id of the returned instance.
                exportacao = new ExportacaoContabilManager().Salva(exportacao);

                new TransacaoRealizadaService().Salva(sessionId, "EXPORTAÇÃO CONTÁBIL", "EXPORTAÇÃO", exportacao.Id);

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

        public void ExcluiExportacaoContabil(string sessionId, List<ExportacaoContabil> exportacoes)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The whole list is deleted in one manager call, and the audit receives the same
                // list instead of a single id.
                new ExportacaoContabilManager().Exclui(exportacoes);

                new TransacaoRealizadaService().Salva(sessionId, "EXPORTAÇÃO CONTÁBIL", "EXCLUSÃO", exportacoes);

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

        public List<Cfop> ListaCfopsUtilizaveisEmNFSe(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Returns the CFOPs the repository marks as usable on service invoices, with no
                // parameters.
                return new CfopRepository().ListaCfopsUtilizaveisEmNFSe();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<Cfop> ListaCfopsPorId(string sessionId, IEnumerable<int> ids)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The ids pass through unchanged; CfopRepository.Lista decides what duplicates or
                // unknown ids yield.
                return new CfopRepository().Lista(ids);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public Cfop ConsultaCfop(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Single CFOP by id, read without a transaction.
                return new CfopRepository().Consulta(id);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<Imposto> ListaImpostos(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // Although this method only lists, it opens a transaction around
                // ImpostoManager.Lista, commits it on success and rolls it back on failure.
                WorkingUnit.StartTransaction();

                var retorno = new ImpostoManager().Lista(idEmpresa);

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

        public Imposto ConsultaImposto(string sessionId, int idImposto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Read directly through ImpostoDAO, not through ImpostoManager as in
                // ListaImpostos.
                return new ImpostoDAO().Consulta(idImposto);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public Imposto SalvaImposto(string sessionId, Imposto imposto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Decided before the save: Id 0 gives INCLUSÃO, and any other Id gives ALTERAÇÃO.
                var descricaoTipo = imposto.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // retorno from ImpostoDAO.Salva is what the caller receives, while the audit entry
                // below reads the Id from the imposto argument.
                var retorno = new ImpostoDAO().Salva(imposto);
                new TransacaoRealizadaService().Salva(sessionId, "IMPOSTOS", descricaoTipo, imposto.Id);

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

        public void ExcluiImposto(string sessionId, Imposto imposto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Deleted through the generic DAO<Imposto>, not through ImpostoDAO.
                DAO<Imposto>.Delete(imposto);
                new TransacaoRealizadaService().Salva(sessionId, "IMPOSTOS", "EXCLUSÃO", imposto.Id);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back before the message check, so the transaction is closed whichever
                // exception is thrown next.
                WorkingUnit.RollbackTransaction();

                // Recognizes a foreign-key violation by the constraint name inside the exception
                // message and replaces it with a user-facing message: the tax already has entries,
                // so it cannot be deleted, but it can be made inactive. Only the top-level Message
                // is checked, so a name carried only by an inner exception does not match, and the
                // original exception is rethrown instead.
                if (ex.Message.Contains("ImpostoSobreNotaFiscal_FK01"))
                    throw new Exception("Imposto já possui lançamentos. Não é possível excluí-lo, mas você pode deixá-lo inativo!");

                // Any other failure propagates with its original stack trace.
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public LivroCaixa MontaLivroCaixa(string sessionId, LivroCaixa.Filtro filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The cash book is built from its nested filter type with no transaction.
                return new LivroCaixaBuilder().MontaLivro(filtro);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public RelatorioDeDespesasPorCentroDeCustos ConsultaRelatorioDeDespesasPorCentroDeCustos(string sessionId, RelatorioDeDespesasPorCentroDeCustos.Filtro filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The expense report by cost centre is built from its own nested filter.
                return new RelatorioDeDespesasPorCentroDeCustosBuilder().MontaRelatorio(filtro);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<OrcamentoProxy> ListaOrcamentos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The list returns OrcamentoProxy items, while ConsultaOrcamento below returns the
                // full Orcamento.
                return new OrcamentoRepository().ListaOrcamentos();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public Orcamento ConsultaOrcamento(string sessionId, int idOrcamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new OrcamentoRepository().ConsultaOrcamento(idOrcamento);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public Orcamento SalvaOrcamento(string sessionId, Orcamento orcamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Decided before the save, with the same Id 0 rule used for scenarios and taxes.
                var descricaoTipo = orcamento.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // The repository result is not used. The same orcamento instance goes to the audit
                // entry and back to the caller, so any Id that SalvaOrcamento sets on it is what
                // both of them see.
                new OrcamentoRepository().SalvaOrcamento(orcamento);
                new TransacaoRealizadaService().Salva(sessionId, "ORÇAMENTOS", descricaoTipo, orcamento.Id);

                WorkingUnit.CommitTransaction();

                return orcamento;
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

        public void ExcluiOrcamento(string sessionId, int idOrcamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Deleted by id alone, and the audit entry reuses that same id.
                new OrcamentoRepository().ExcluiOrcamento(idOrcamento);
                new TransacaoRealizadaService().Salva(sessionId, "ORÇAMENTOS", "EXCLUSÃO", idOrcamento);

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

        public List<MovimentoContabilPorContaEMesDTO> ListaMovimentoContabilPorContaEMes(
            string sessionId, IEnumerable<int> idsEmpresas, IEnumerable<int> idsUnidades,
            IEnumerable<int> idsCentrosDeCustos, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Business units take precedence: when idsUnidades has any element, the cost
                // centre list is ignored. For example, units {3} with centres {8} queries by unit
                // 3 only; units {} with centres {8} queries by centre 8. A null sequence makes Any
                // throw ArgumentNullException.
                if (idsUnidades.Any())
                    return new OrcamentoRepository().ListaMovimentoContabilPorContaMesEUnidadeDeNegocio(idsEmpresas, idsUnidades, dataInicial, dataFinal);

                // Reached only when no unit was given. idsEmpresas and the date range are passed
                // to both queries alike.
                if (idsCentrosDeCustos.Any())
                    return new OrcamentoRepository().ListaMovimentoContabilPorContaMesECentroDeCusto(idsEmpresas, idsCentrosDeCustos, dataInicial, dataFinal);

                // With neither filter given, this returns an empty list rather than null, and the
                // repository is not called.
                return new List<MovimentoContabilPorContaEMesDTO>();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public OrcadoRealizado ConsultaOrcadoRealizado(string sessionId, int idOrcamento, string regime)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The regime string is passed to the builder unchanged, without the trimming or
                // case folding done for export systems.
                return new OrcadoRealizadoBuilder().Build(idOrcamento, regime);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<AjusteDeCompetencia> ListaAjustesDeCompetencia(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Lists every adjustment, with no filter parameter.
                return new AjusteDeCompetenciaRepository().ListaAjustes();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public AjusteDeCompetencia ConsultaAjusteDeCompetencia(string sessionId, int idAjuste)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // A single adjustment is read by id.
                return new AjusteDeCompetenciaRepository().ConsultaAjuste(idAjuste);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public AjusteDeCompetencia SalvaAjusteDeCompetencia(string sessionId, AjusteDeCompetencia ajuste)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Id 0 gives INCLUSÃO, and any other Id gives ALTERAÇÃO; this is decided before
                // SalvaAjuste runs.
                var descricaoTipo = ajuste.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // The argument itself is returned, and the audit entry reads ajuste.Id after
                // SalvaAjuste has run.
                new AjusteDeCompetenciaRepository().SalvaAjuste(ajuste);

                new TransacaoRealizadaService().Salva(sessionId, "AJUSTES DE COMPETÊNCIA", descricaoTipo, ajuste.Id);

                WorkingUnit.CommitTransaction();

                return ajuste;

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

        public void ExcluiAjusteDeCompetencia(string sessionId, int idAjuste)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Deletes by id, and the same id is logged as EXCLUSÃO.
                new AjusteDeCompetenciaRepository().ExcluiAjuste(idAjuste);

                new TransacaoRealizadaService().Salva(sessionId, "AJUSTES DE COMPETÊNCIA", "EXCLUSÃO", idAjuste);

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

        public AjusteDeCompetenciaDeNF CriaAjusteDeCompetenciaDeNF(string sessionId, int idLancamentoContabil)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // This method only reads and builds a result, so it opens no transaction. The
                // returned AjusteDeCompetenciaDeNF is the type that SalvaAjusteDeCompetenciaDeNF
                // accepts.
                var lancamento = new LancamentoContabilRepository().Consulta(idLancamentoContabil);
                // A missing entry stops here with a plain Exception, before any adjustment lookup.
                if (lancamento == null)
                    throw new Exception("Lançamento contábil não encontrado!");

                var ajustesJaRealizados = new AjusteDeCompetenciaRepository().ListaAjustesDoLancamento(idLancamentoContabil);
                // An entry that already has adjustments is refused, so this path builds
                // adjustments for an entry only while none exist.
                if (ajustesJaRealizados.Any())
                    throw new Exception("Ajuste já realizado!");

                // Looks up the tax entry tied to the same origin id, using the origin name
                // NotaFiscalDeServicosImpostos.
                var lancamentoDoImposto = new LancamentoContabilRepository().Consulta("NotaFiscalDeServicosImpostos", lancamento.IdOrigem);
                // Company taxes are loaded only when no tax entry exists; otherwise impostos is
                // null. For example, a tax entry that is found leads to (lancamento,
                // lancamentoDoImposto, null), and one that is not found leads to (lancamento,
                // null, the tax list for lancamento.IdEmpresa).
                var impostos = lancamentoDoImposto == null ? new ImpostoManager().Lista(lancamento.IdEmpresa) : null;

                return new AjusteDeCompetenciaDeNFFactory().Cria(lancamento, lancamentoDoImposto, impostos);
            }
            catch (Exception )
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void SalvaAjusteDeCompetenciaDeNF(string sessionId, AjusteDeCompetenciaDeNF ajuste)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The factory expands one NF adjustment into a collection of AjusteDeCompetencia,
                // which IncluiAjustes receives as a whole.
                var ajustes = new AjusteDeCompetenciaFactory().Cria(ajuste);
                new AjusteDeCompetenciaRepository().IncluiAjustes(ajustes);

                // The ids are collected after IncluiAjustes, so the audit gets them as they stand
                // after insertion. ToArray evaluates the Select once, at this point.
                var ids = ajustes.Select(a => a.Id).ToArray();
                // Logged as one INCLUSÃO carrying the array of every adjustment id.
                new TransacaoRealizadaService().Salva(sessionId, "AJUSTES DE COMPETÊNCIA", "INCLUSÃO", ids);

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

        public List<ConciliacaoDeFornecedorDTO> ListaConciliacoesDeFornecedores(string sessionId, DateTime dataDeReferencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Lists supplier reconciliations for the given reference date, with no
                // transaction.
                return new ConciliacoesDeFornecedoresBuilder().ListaConciliacoes(dataDeReferencia);
            }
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
