/*
 * Exposes grain-handling operations as service methods: classification tables, loads (romaneios),
 * moisture determinations, storage costs, technical losses and reception cost tables. Each method
 * is a thin wrapper that delegates the real work to repositories, factories, builders and DAOs.
 * Every method validates the session id first, then calls WorkingUnit.Init inside a try whose
 * finally calls WorkingUnit.FinalizeWork. Writing methods also call StartTransaction after Init,
 * usually record an audit entry through TransacaoRealizadaService, and then call
 * CommitTransaction; their catch calls RollbackTransaction and rethrows. SalvaRomaneio and
 * SalvaQuebrasTecnicas chain the most steps inside one transaction: saving records, building stock
 * movements, validating balances and generating accounting entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;
using BusinessObjects.builder;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using BusinessObjects.manager;
using Domain.normalizer;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.interfaces;
using Domain.proxy;
using Domain.type;
using Domain.view;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// The class has no fields, and each method creates fresh repository, factory and builder
    /// instances per call. Any state shared between the steps of one call therefore lives in
    /// WorkingUnit, which Init receives the session id for.
    /// </summary>
    public class GraosService : IGraosService
    {
        public List<TabelaDeClassificacaoDeGraosProxy> ListaTabelasDeClassificacaoProxy(String sessionId)
        {
            // Validation runs before the try, so if it throws, neither Init nor FinalizeWork runs.
            // Moving it inside the try would make the finally call FinalizeWork for a unit of work
            // that was never initialized.
            SessionController.ValidateSession(sessionId);

            try
            {
                // Init precedes any repository, DAO or builder use in every method. Once the try
                // is entered, the finally runs FinalizeWork exactly once, whether the call returns
                // or throws.
                WorkingUnit.Init(sessionId);

                return new TabelaDeClassificacaoDeGraosRepository().ListaTabelasProxy();
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the caught exception with its original stack trace, so
                // the caller sees the repository's error unchanged. The finally still runs before
                // the exception leaves the method.
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Same flow as the proxy listing above, but it returns the DTO form from ListaTabelasDTO.
        /// It is read-only and opens no transaction.
        /// </summary>
        public List<TabelaDeClassificacaoDeGraosDTO> ListaTabelasDeClassificacaoDTO(String sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new TabelaDeClassificacaoDeGraosRepository().ListaTabelasDTO();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Looks up one classification table by id. What an unknown id produces (null or an
        /// exception) is decided by ConsultaTabela, not here.
        /// </summary>
        public TabelaDeClassificacaoDeGraosDTO ConsultaTabelaDeClassificacao(String sessionId, int idTabela)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new TabelaDeClassificacaoDeGraosRepository().ConsultaTabela(idTabela);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IdentificadorDTO SalvaTabelaDeClassificacao(String sessionId, TabelaDeClassificacaoDeGraosDTO tabela)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction starts only after Init. The table save and the audit record are
                // both written between here and CommitTransaction, so they commit together or are
                // both undone by RollbackTransaction in the catch.
                WorkingUnit.StartTransaction();

                // The label is decided from the incoming DTO before anything is saved: Id 0 gives
                // "INCLUSÃO", and any other value, such as 12, gives "ALTERAÇÃO".
                String operacao = tabela.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // The factory converts the DTO into a business object bound to a new Repositorio,
                // and Salva persists it. The returned identifier is built from the business
                // object's Id and TimeStamp, not from the DTO's.
                var bo = new TabelaDeClassificacaoDeGraosFactory().CriaTabela(tabela, new BusinessObjects.dataContext.Repositorio());
                bo.Salva();

                // The audit is written inside the open transaction, so a failure while recording
                // it also rolls back the table save.
                new TransacaoRealizadaService().Salva(sessionId, "TABELAS DE CLASSIFICAÇÃO DE GRÃOS", operacao, tabela.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(bo.Id, bo.TimeStamp);
            }
            catch (Exception ex)
            {
                // Any exception raised in the try leads here: pending changes are rolled back, the
                // exception is rethrown, and FinalizeWork then runs in the finally.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes a classification table and logs "EXCLUSÃO" for it in the same transaction. The
        /// audit uses the id the caller passed, because the delete's result is not used.
        /// </summary>
        public void ExcluiTabelaDeClassificacao(String sessionId, int idTabela)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new TabelaDeClassificacaoDeGraosRepository().ExcluiTabela(idTabela);

                new TransacaoRealizadaService().Salva(sessionId, "TABELAS DE CLASSIFICAÇÃO DE GRÃOS", "EXCLUSÃO", idTabela);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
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
        /// Read-only: returns the load summary view straight from the DAO, with no transaction.
        /// </summary>
        public List<ViewSumarioDeRomaneios> ListaSumariosDosRomaneios(String sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ViewSumarioDeRomaneiosDAO().Lista();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Builds the outbound freight listing for one agricultural year and harvest through
        /// FretesDeSaidaBuilder. It is read-only.
        /// </summary>
        public FretesDeSaidaDTO ListaFretesDeSaida(String sessionId, int idAnoAgricola, String safra)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new FretesDeSaidaBuilder().ListaFretes(idAnoAgricola, safra);
            }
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
        /// Returns the full Romaneio entity through RomaneioManager. ConsultaRomaneioDeEntrada
        /// below instead returns the entry-load DTO from its own repository.
        /// </summary>
        public Romaneio ConsultaRomaneio(String sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RomaneioManager().Consulta(id);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public RomaneioDeEntradaDTO ConsultaRomaneioDeEntrada(String sessionId, int idRomaneio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RomaneioDeEntradaRepository().ConsultaRomaneio(idRomaneio);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Saves a load and rebuilds everything derived from it, namely stock movements and
        /// accounting entries, inside one transaction. A failure at any step, including the
        /// contract-balance check, also discards the load save.
        /// </summary>
        public IdentificadorDTO SalvaRomaneio(String sessionId, Romaneio romaneio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // State is captured before RomaneioManager.Salva and written back right after.
                // Whatever value Salva leaves in romaneio.State, the rest of this method sees the
                // State the caller sent.
                State state = romaneio.State;

                // Decided from the incoming Id before saving: 0 means a new load ("INCLUSÃO") and
                // anything else means an edit ("ALTERAÇÃO"). The same label later decides whether
                // old movements and entries are deleted.
                String operacao = romaneio.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new RomaneioManager().Salva(romaneio);

                romaneio.State = state;

                // Only loads linked to a contract are checked. The balance still to deliver is
                // read after the save; a negative value, such as -20, throws, and the catch rolls
                // back the load save as well.
                if (romaneio.IdContrato != null)
                {
                    Decimal saldoAEntregar = new ContratoDeVendaDeGraosDAO().ConsultaSaldoAEntregar(romaneio.IdContrato.Value);
                    if (saldoAEntregar < 0)
                    {
                        throw new Exception("A quantidade informada ultrapassa o saldo a entregar do contrato!");
                    }
                }

                // On an edit, the movements previously generated for this load (origin "Romaneio",
                // same id) are deleted first. That way the set the factory builds below is not
                // stored next to the old one.
                if (operacao == "ALTERAÇÃO")
                {
                    new MovimentoDeEstoqueRepository().ExcluiMovimentos("Romaneio", romaneio.Id);
                }

                var item = new ItemDeEstoqueRepository().ConsultaItem(romaneio.IdItemDeEstoque);

                // The origin stock balance is fetched only when the load has an origin location
                // and a final origin net weight above zero. Otherwise null is passed to the
                // factory; for example, IdLocalOrigem 5 with PesoLiquidoFinalOrigem 0 yields null.
                var saldoDeOrigem = romaneio.IdLocalOrigem != null && romaneio.PesoLiquidoFinalOrigem > 0 ? new SaldoDeEstoqueRepository().ConsultaSaldoAtual(romaneio.IdLocalOrigem.Value, romaneio.IdItemDeEstoque, null) : null;

                var movimentos = new MovimentoDeEstoqueFactory().Cria(romaneio, item, saldoDeOrigem);
                // Valida runs only after the movements are saved, and only when at least one
                // exists. If it throws, the catch rolls back the movements and the load.
                if (movimentos.Any())
                {
                    new MovimentoDeEstoqueRepository().Salva(movimentos);
                    new SaldoDeEstoqueRepository().Valida(movimentos);
                }

                // On an edit, both the load's own entries ("Romaneio") and its freight entries
                // ("FreteDeGraos") are cleared, because both kinds can be regenerated below.
                if (operacao == "ALTERAÇÃO")
                {
                    new LancamentoContabilRepository().Exclui("Romaneio", romaneio.Id);
                    new LancamentoContabilRepository().Exclui("FreteDeGraos", romaneio.Id);
                }

                // The origin/purpose chain below adds at most one entry and the freight block at
                // most one more, so the list holds between zero and two entries when it is saved.
                var lancamentos = new List<LancamentoContabilBO>();

                // The string comparisons are exact and case-sensitive, so a TipoDeOrigem or
                // Finalidade outside these four pairings creates no entry from this chain. That
                // includes "ARMAZEM" without the accent. This branch alone also requires at least
                // one movement, and IdLavoura must be set or .Value throws.
                if (romaneio.TipoDeOrigem == "LAVOURA" && romaneio.Finalidade == "ARMAZENAGEM" && movimentos.Any())
                {
                    var lavoura = new LavouraDAO().Consulta(WorkingUnit.GetDb(), romaneio.IdLavoura.Value);
                    var cultura = CulturaDAO.Get(WorkingUnit.GetDb(), romaneio.IdCultura);
                    // FirstOrDefault yields null when no "ENTRADA" movement was created, and that
                    // null is passed on to LancamentoContabilFactory.Cria as-is.
                    var movimentoDeEntrada = movimentos.Where(m => m.Natureza == "ENTRADA").FirstOrDefault();
                    var grupoDeEstoque = new GrupoDeEstoqueRepository().ConsultaGrupo(item.IdGrupo);

                    var lancamento = new LancamentoContabilFactory().Cria(romaneio, movimentoDeEntrada, grupoDeEstoque, lavoura, cultura);
                    lancamentos.Add(lancamento);
                }
                else if (romaneio.TipoDeOrigem == "ARMAZÉM" && romaneio.Finalidade == "ARMAZENAGEM")
                {
                    var movimentoDeSaida = movimentos.Where(m => m.Natureza == "SAIDA").FirstOrDefault();
                    var movimentoDeEntrada = movimentos.Where(m => m.Natureza == "ENTRADA").FirstOrDefault();

                    var grupoDeEstoque = new GrupoDeEstoqueRepository().ConsultaGrupo(item.IdGrupo);
                    var local = new LocalDeArmazenagemRepository().ConsultaLocal(romaneio.IdLocalOrigem.Value);
                    var lancamento = new LancamentoContabilFactory().Cria(romaneio, movimentoDeSaida, movimentoDeEntrada, item, grupoDeEstoque, local);

                    lancamentos.Add(lancamento);
                }
                else if (romaneio.TipoDeOrigem == "ARMAZÉM" && romaneio.Finalidade == "ENTREGA")
                {
                    var movimentoDeSaida = movimentos.Where(m => m.Natureza == "SAIDA").FirstOrDefault();
                    var grupoDeEstoque = new GrupoDeEstoqueRepository().ConsultaGrupo(item.IdGrupo);
                    var local = new LocalDeArmazenagemRepository().ConsultaLocal(romaneio.IdLocalOrigem.Value);
                    var cultura = CulturaDAO.Get(WorkingUnit.GetDb(), romaneio.IdCultura);
                    var lancamento = new LancamentoContabilFactory().Cria(romaneio, movimentoDeSaida, grupoDeEstoque, local, cultura);

                    lancamentos.Add(lancamento);
                }
                else if (romaneio.TipoDeOrigem == "LAVOURA" && romaneio.Finalidade == "ENTREGA")
                {
                    var lavoura = new LavouraDAO().Consulta(WorkingUnit.GetDb(), romaneio.IdLavoura.Value);
                    var cultura = CulturaDAO.Get(WorkingUnit.GetDb(), romaneio.IdCultura);
                    var lancamento = new LancamentoContabilFactory().Cria(romaneio, item, lavoura, cultura);

                    lancamentos.Add(lancamento);
                }

                // Freight is accounted only when the flag is on, the net freight value is above
                // zero and a carrier is set. For example, ValorLiquidoFrete 0 or a null
                // IdTransportadora skips it without error. Unlike in the warehouse branches, the
                // origin location may be null here.
                if (romaneio.ContabilizarFreteSeHouver && romaneio.ValorLiquidoFrete > 0)
                {
                    var local = romaneio.IdLocalOrigem == null ? null : new LocalDeArmazenagemRepository().ConsultaLocal(romaneio.IdLocalOrigem.Value);
                    var fornecedor = romaneio.IdTransportadora == null ? null : new ClienteFornecedorRepository().ConsultaClienteFornecedor(romaneio.IdTransportadora.Value);
                    if (fornecedor != null)
                    {
                        var lancamento = new LancamentoContabilFactory().Cria(romaneio, local, fornecedor);
                        lancamentos.Add(lancamento);
                    }
                }

                // All entries for the load are saved in one call, after every movement has been
                // saved and validated.
                new LancamentoContabilRepository().Salva(lancamentos);

                // Both the audit and the returned identifier read romaneio.Id and TimeStamp after
                // RomaneioManager.Salva has run on the object.
                new TransacaoRealizadaService().Salva(sessionId, "CARGAS DE GRÃOS", operacao, romaneio.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(romaneio.Id, romaneio.TimeStamp);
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
        /// Saves a single entry load from its DTO through RomaneioDeEntradaFactory, in one
        /// transaction with its audit record.
        /// </summary>
        public IdentificadorDTO SalvaRomaneioDeEntrada(String sessionId, RomaneioDeEntradaDTO romaneio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                String operacao = romaneio.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // The user id comes from the server-side session and overwrites any IdUsuario the
                // client sent, before the factory builds the business object.
                romaneio.IdUsuario = SessionController.GetSession(sessionId).Usuario.Id;

                var bo = new RomaneioDeEntradaFactory().CriaRomaneio(romaneio);
                // Here the Repositorio is assigned after the object is built and before Salva is
                // called. SalvaTabelaDeClassificacao instead passes it to the factory.
                bo.Repositorio = new BusinessObjects.dataContext.Repositorio();
                bo.Salva();

                // The audit uses the DTO's Id, while the returned identifier uses bo.Id and
                // bo.TimeStamp.
                new TransacaoRealizadaService().Salva(sessionId, "CARGAS DE GRÃOS", operacao, romaneio.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(bo.Id, bo.TimeStamp);
            }
            catch (Exception ex)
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
        /// Saves many entry loads as one unit: they share one transaction and one Repositorio
        /// instance. If any bo.Salva throws, the rollback also discards those saved before it. On
        /// success, a single audit record lists every saved id under "INCLUSÃO"; an empty input
        /// still writes that audit with an empty array.
        /// </summary>
        public void SalvaRomaneiosDeEntrada(String sessionId, IEnumerable<RomaneioDeEntradaDTO> romaneios)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var ids = new List<int>();
                var repositorio = new BusinessObjects.dataContext.Repositorio();
                foreach (var dto in romaneios)
                {
                    // GetSession is called once per DTO, and each DTO gets the session user's id
                    // before it is converted.
                    dto.IdUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                    var bo = new RomaneioDeEntradaFactory().CriaRomaneio(dto);
                    bo.Repositorio = repositorio;
                    bo.Salva();
                    // Ids are collected from each business object after its save, in input order,
                    // for the single audit record below.
                    ids.Add(bo.Id);
                }

                new TransacaoRealizadaService().Salva(sessionId, "CARGAS DE GRÃOS", "INCLUSÃO", ids.ToArray());

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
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
        /// Deletes a load together with its stock movements and accounting entries. The dependent
        /// records are removed first and the load itself last, all in one transaction.
        /// </summary>
        public void ExcluiRomaneio(String sessionId, int idRomaneio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Movements are found by origin "Romaneio" and the load id. Their dates are
                // validated before the delete, so a failed date check throws before any movement
                // is removed.
                var movimentos = new MovimentoDeEstoqueDAO().Lista("Romaneio", idRomaneio);
                if (movimentos.Any())
                {
                    new MovimentoDeEstoqueManager().ValidaDataDaMovimentacao(WorkingUnit.GetDb(), movimentos);
                    new MovimentoDeEstoqueDAO().Exclui(movimentos);
                }

                // Both origins that SalvaRomaneio writes entries under, "Romaneio" and
                // "FreteDeGraos", are deleted for this load.
                new LancamentoContabilRepository().Exclui("Romaneio", idRomaneio);
                new LancamentoContabilRepository().Exclui("FreteDeGraos", idRomaneio);
                new RomaneioRepository().Exclui(idRomaneio);

                new TransacaoRealizadaService().Salva(sessionId, "CARGAS DE GRÃOS", "EXCLUSÃO", idRomaneio);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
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
        /// Read-only: returns the destination location strings listed by RomaneioManager.
        /// </summary>
        public List<String> ListaLocaisDeDestinoDosRomaneios(String sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RomaneioManager().ListaLocaisDeDestino();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// The whole Romaneio is passed to the DAO, which decides which loads count as sharing its
        /// document number. Read-only.
        /// </summary>
        public List<Romaneio> ListaRomaneiosComMesmoNumeroDeDocumento(String sessionId, Romaneio romaneio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RomaneioDAO().ListaRomaneiosComMesmoNumeroDeDocumento(romaneio);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only: the builder assembles the load tree.
        /// </summary>
        public ArvoreDeCargas ConsultaArvoreDeCargas(String sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ArvoreDeCargasBuilder().Cria();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// The same romaneios object is returned after Normalize, and any return value of Normalize
        /// is not used. Callers therefore get the object as Normalize left it.
        /// </summary>
        public RomaneiosDTO ListaCargasPorAnoSafraProduto(String sessionId, int idAnoAgricola, String safra, int idCultura)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                var romaneios = new RomaneioRepository().Lista(idAnoAgricola, safra, idCultura);
                RomaneiosNormalizer.Normalize(romaneios);

                return romaneios;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Returns exactly the sequence it received. ConsultaIds is given the input and its result
        /// is ignored, so whatever it sets on those objects is what the caller gets back.
        /// </summary>
        public IEnumerable<RomaneioZalratiaDTO> ConsultaIdsDeRomaneiosZalratia(String sessionId, IEnumerable<RomaneioZalratiaDTO> romaneios)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                new RomaneioDeEntradaRepository().ConsultaIds(romaneios);

                return romaneios;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only: the drivers list comes from MotoristasBuilder.
        /// </summary>
        public List<MotoristaDTO> ListaMotoristas(String sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MotoristasBuilder().Lista();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only grain movement report for one agricultural year and harvest.
        /// </summary>
        public IEnumerable<ViewMovimentacaoDeGraos> ListaMovimentacaoDeGraos(String sessionId, int idAnoAgricola, String safra)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RelatorioDeMovimentacaoDeGraosBuilder().MontaRelatorio(idAnoAgricola, safra);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only per-load discount report for one product and agricultural year.
        /// </summary>
        public List<ViewDescontoPorCarga> ListaDescontosPorCarga(String sessionId, int idProduto, int idAnoAgricola)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RelatorioDescontoPorCargaBuilder().MontaRelatorio(idProduto, idAnoAgricola);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only harvest progress report for one agricultural year and harvest.
        /// </summary>
        public EvolucaoDeColheitaDTO MontaRelatorioDeEvolucaoDeColheita(String sessionId, int idAnoAgricola, String safra)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RelatorioDeEvolucaoDeColheitaBuilder().MontaRelatorio(idAnoAgricola, safra);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// The date range and both id filters are handed to the builder unchanged. How an empty
        /// filter is treated is decided there.
        /// </summary>
        public PainelDaRecepcaoDeGraos MontaPainelDaRecepcaoDeGraos(String sessionId, DateTime dataInicial, DateTime dataFinal, IEnumerable<int> idsItensDeEstoque, IEnumerable<int> idsLocaisDeArmazenagem)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new PainelDaRecepcaoDeGraosBuilder().MontaPainel(dataInicial, dataFinal, idsItensDeEstoque, idsLocaisDeArmazenagem);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only: lists moisture determinations within the given date range.
        /// </summary>
        public List<DeterminacaoDeUmidadeBO> ListaDeterminacoesDeUmidade(String sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new DeterminacaoDeUmidadeRepository().ListaDeterminacoes(dataInicial, dataFinal);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only: lists determinations without a link for the given product name.
        /// </summary>
        public List<DeterminacaoDeUmidadeBO> ListaDeterminacoesDeUmidadeSemVinculo(string sessionId, string nomeDoProduto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new DeterminacaoDeUmidadeRepository().ListaDeterminacoesSemVinculo(nomeDoProduto);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only: looks up one determination by id.
        /// </summary>
        public DeterminacaoDeUmidadeBO ConsultaDeterminacaoDeUmidade(String sessionId, int idDeterminacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new DeterminacaoDeUmidadeRepository().ConsultaDeterminacao(idDeterminacao);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Saves one moisture determination business object directly through the repository, with
        /// no factory. The label is decided from Id before the save; the audit and the returned
        /// identifier read Id and TimeStamp after it.
        /// </summary>
        public IdentificadorDTO SalvaDeterminacaoDeUmidade(String sessionId, DeterminacaoDeUmidadeBO determinacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                String operacao = determinacao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new DeterminacaoDeUmidadeRepository().SalvaDeterminacao(determinacao);

                new TransacaoRealizadaService().Salva(sessionId, "DETERMINAÇÕES DE UMIDADE", operacao, determinacao.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(determinacao.Id, determinacao.TimeStamp);
            }
            catch (Exception ex)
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
        /// Saves a batch of determinations and returns only those whose Id is above zero
        /// afterwards. For example, of three submitted, if two end with ids 8 and 9 and one keeps
        /// 0, only the two are returned and audited as a file import. If none qualify, no audit
        /// record is written.
        /// </summary>
        public IEnumerable<DeterminacaoDeUmidadeBO> SalvaDeterminacoesDeUmidade(String sessionId, IEnumerable<DeterminacaoDeUmidadeBO> determinacoes)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new DeterminacaoDeUmidadeRepository().SalvaDeterminacoes(determinacoes);

                // ToList fixes the filtered list before CommitTransaction, so the caller receives
                // a materialized list rather than a query that would be re-evaluated when
                // enumerated.
                var editados = determinacoes.Where(d => d.Id > 0).ToList();
                if (editados.Any())
                {
                    var ids = editados.Select(d => d.Id).ToArray();
                    new TransacaoRealizadaService().Salva(sessionId, "DETERMINAÇÕES DE UMIDADE", "IMPORTAÇÃO DE ARQUIVO", ids);
                }
                
                WorkingUnit.CommitTransaction();

                return editados;
            }
            catch (Exception ex)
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
        /// Deletes one determination and audits "EXCLUSÃO" with the caller's id in the same
        /// transaction.
        /// </summary>
        public void ExcluiDeterminacaodeUmidade(String sessionId, int idDeterminacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new DeterminacaoDeUmidadeRepository().ExcluiDeterminacao(idDeterminacao);

                new TransacaoRealizadaService().Salva(sessionId, "DETERMINAÇÕES DE UMIDADE", "EXCLUSÃO", idDeterminacao);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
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
        /// Read-only: loads the storage-cost tree through its builder.
        /// </summary>
        public CustosDeArmazenagemTree CarregaArvoreDeCustosDeArmazenagem(String sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new CustosDeArmazenagemTreeBuilder().CarregaArvore();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Lists storage costs for one location and item between two fortnights, passed to the
        /// repository unchanged.
        /// </summary>
        public List<CustoDeArmazenagemBO> ListaCustosDeArmazenagem(String sessionId, int idLocalDeArmazenagem, int idItemDeEstoque, Quinzena quinzenaInicial, Quinzena quinzenaFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new CustoDeArmazenagemRepository().ListaCustos(idLocalDeArmazenagem, idItemDeEstoque, quinzenaInicial, quinzenaFinal);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Calculates storage costs from the parameters, saves them and audits their ids under
        /// "CÁLCULO", all in one transaction.
        /// </summary>
        public void CalculaCustosDeArmazenagem(String sessionId, ParametrosCustosDeArmazenagemDTO parametros)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var custos = new CustosDeArmazenagemBuilder().CalculaCustos(parametros);

                new CustoDeArmazenagemRepository().SalvaCustos(custos);

                // The ids are read after SalvaCustos, so they reflect whatever ids the save
                // assigned. An empty calculation still writes an audit with an empty array.
                var idsCustos = custos.Select(c => c.Id).ToArray();

                new TransacaoRealizadaService().Salva(sessionId, "CUSTOS DE ARMAZENAGEM", "CÁLCULO", idsCustos);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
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
        /// idsCustos is enumerated twice, once by ExcluiCustos and once by the audit, so it has to
        /// yield the same ids both times.
        /// </summary>
        public void ExcluiCustosDeArmazenagem(String sessionId, IEnumerable<int> idsCustos)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new CustoDeArmazenagemRepository().ExcluiCustos(idsCustos);

                new TransacaoRealizadaService().Salva(sessionId, "CUSTOS DE ARMAZENAGEM", "EXCLUSÃO", idsCustos);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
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
        /// Posts technical losses for a set of storage costs. Each cost gets one stock movement and
        /// one accounting entry, and three audit records are written, all in one transaction.
        /// </summary>
        public void SalvaQuebrasTecnicas(String sessionId, IEnumerable<int> idsCustos, int idAnoAgricola, int idContaDebito, int idCentroDeCustos)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var custos = new CustoDeArmazenagemRepository().ListaCustos(idsCustos);
                // Every requested id must come back; for example, asking for ids 3, 4 and 5 and
                // getting two records throws and rolls back. An empty idsCustos passes this check
                // (0 equals 0), but custos.First() then throws InvalidOperationException.
                if (custos.Count != idsCustos.Count())
                {
                    throw new Exception("Falha ao recuperar os registros de custos de armazenagem!");
                }

                // The first cost alone supplies the item, storage location and current balance for
                // the whole batch, so the code treats all costs in it as sharing that item and
                // location.
                var custo = custos.First();

                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                var item = new ItemDeEstoqueRepository().ConsultaItem(custo.IdItemDeEstoque);
                // The balance is read once, before any movement is built, and that same value is
                // passed to the factory for every cost.
                var saldoDeEstoque = new SaldoDeEstoqueRepository().ConsultaSaldoAtual(custo.IdLocalDeArmazenagem, custo.IdItemDeEstoque, null);

                var movimentos = new List<MovimentoDeEstoqueBO>();
                foreach (var c in custos) //Foreach separado para evitar erro de validação de saldo.
                {
                    var movimento = new MovimentoDeEstoqueFactory().Cria(c, item, saldoDeEstoque, idUsuario);
                    movimentos.Add(movimento);
                }
                // All movements are saved together and then validated once. A failing Valida rolls
                // back every movement, entry and audit of this call.
                new MovimentoDeEstoqueRepository().Salva(movimentos);
                new SaldoDeEstoqueRepository().Valida(movimentos);

                var lancamentos = new List<LancamentoContabilBO>();
                var grupoDeEstoque = new GrupoDeEstoqueRepository().ConsultaGrupo(item.IdGrupo);
                var centroDeCustos = new CentroDeCustoDAO().Consulta(idCentroDeCustos);
                var local = new LocalDeArmazenagemRepository().ConsultaLocal(custo.IdLocalDeArmazenagem);
                // custos[i] pairs with movimentos[i] because the loop above appends exactly one
                // movement per cost, in the same order. Filtering or reordering either list would
                // pair a cost with the wrong movement.
                for (var i = 0; i < custos.Count; i++)
                {
                    var c = custos[i];
                    var m = movimentos[i];

                    var lancamento = new LancamentoContabilFactory().Cria(c, m, idAnoAgricola, idContaDebito, item, grupoDeEstoque, centroDeCustos, local);
                    lancamentos.Add(lancamento);
                }
                new LancamentoContabilRepository().Salva(lancamentos);

                // Movement and entry ids are read after their saves, for the audit records below.
                var idsMovimentos = movimentos.Select(m => m.Id).ToArray();
                var idsLancamentos = lancamentos.Select(l => l.Id).ToArray();

                // The costs are audited under the storage-cost module, the new movements under the
                // stock card, and the new entries under accounting.
                new TransacaoRealizadaService().Salva(sessionId, "CUSTOS DE ARMAZENAGEM", "LANÇAMENTO DE QUEBRAS TÉCNICAS", idsCustos);
                new TransacaoRealizadaService().Salva(sessionId, "FICHA DE ESTOQUE", "INCLUSÃO", idsMovimentos);
                new TransacaoRealizadaService().Salva(sessionId, "LANÇAMENTOS CONTÁBEIS", "INCLUSÃO", idsLancamentos);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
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
        /// Reverses technical losses by deleting the stock movements and accounting entries whose
        /// origin is "Custo quebra técnica" for the given cost ids, then audits the reversal. This
        /// method does not delete the cost records themselves.
        /// </summary>
        public void ExcluiQuebrasTecnicas(String sessionId, IEnumerable<int> idsCustos)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new MovimentoDeEstoqueRepository().ExcluiMovimentos("Custo quebra técnica", idsCustos);
                new LancamentoContabilRepository().Exclui("Custo quebra técnica", idsCustos);
                new TransacaoRealizadaService().Salva(sessionId, "CUSTOS DE ARMAZENAGEM", "EXCLUSÃO DE QUEBRAS TÉCNICAS", idsCustos);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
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
        /// Read-only: lists reception-cost tables as proxies.
        /// </summary>
        public List<TabelaDeCustosDeRecepcaoProxy> ListaTabelasDeCustosDeRecepcao(String sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new TabelaDeCustosDeRecepcaoRepository().ListaTabelas();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Read-only: looks up one reception-cost table by id.
        /// </summary>
        public TabelaDeCustosDeRecepcaoBO ConsultaTabelaDeCustosDeRecepcao(String sessionId, int idTabela)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new TabelaDeCustosDeRecepcaoRepository().ConsultaTabela(idTabela);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Saves a reception-cost table business object directly through the repository. The label
        /// is decided from Id before the save; the audit and the returned identifier read tabela.Id
        /// and TimeStamp after it.
        /// </summary>
        public IdentificadorDTO SalvaTabelaDeCustosDeRecepcao(String sessionId, TabelaDeCustosDeRecepcaoBO tabela)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                String operacao = tabela.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new TabelaDeCustosDeRecepcaoRepository().SalvaTabela(tabela);

                new TransacaoRealizadaService().Salva(sessionId, "TABELAS DE CUSTOS DE RECEPÇÃO", operacao, tabela.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(tabela.Id, tabela.TimeStamp);

            }
            catch (Exception ex)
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
        /// Deletes a reception-cost table and audits "EXCLUSÃO" with the caller's id in the same
        /// transaction.
        /// </summary>
        public void ExcluiTabelaDeCustosDeRecepcao(String sessionId, int idTabela)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new TabelaDeCustosDeRecepcaoRepository().ExcluiTabela(idTabela);

                new TransacaoRealizadaService().Salva(sessionId, "TABELAS DE CUSTOS DE RECEPÇÃO", "EXCLUSÃO", idTabela);

                WorkingUnit.CommitTransaction();
            }
            catch (Exception ex)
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
