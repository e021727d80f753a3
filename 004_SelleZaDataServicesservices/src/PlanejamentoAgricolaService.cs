/*
 * Exposes agricultural planning operations over farms, plots, crops, varieties, fields and
 * agricultural activities. Each entry point checks the session and then hands the work to a
 * manager, DAO or repository. Every method calls SessionController.ValidateSession before its try
 * block, then WorkingUnit.Init with the same session id, and WorkingUnit.FinalizeWork in finally,
 * so the working unit is closed whether the call returns or throws. Methods that change data also
 * call StartTransaction, make the change, record an audit entry through TransacaoRealizadaService
 * and only then commit; any exception rolls the transaction back and is rethrown. Read-only
 * methods open no transaction and return the delegate's result directly.
 */
using System.Collections.Generic;

using BusinessObjects.dao;
using BusinessObjects.service;
using BusinessObjects.repository;
using BusinessObjects.manager;
using BusinessObjects.dataContext;

using Domain.entity;
using Domain.proxy;
using Domain.dto;
using Domain.normalizer;

using System;
using System.Linq;
using System.Data.Linq;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// The class has no fields. Each call either creates its managers, DAOs and repositories with
    /// new or calls them through the type name, so calls share nothing beyond whatever
    /// SessionController and WorkingUnit hold.
    /// </summary>
    public class PlanejamentoAgricolaService : IPlanejamentoAgricolaService
    {
        #region Fazendas
        /// <summary>
        /// Returns the farm listing DTO built by FazendasManager; no transaction is opened because
        /// nothing is written.
        /// </summary>
        public FazendasDTO ConsultaFazendasDTO(string sessionId)
        {
            // Runs before the try, so when validation throws, neither Init nor FinalizeWork is
            // reached and no working unit is opened for this call.
            SessionController.ValidateSession(sessionId);
            try
            {
                // Called before the manager is created, so all of the manager's work happens after
                // the unit for this session id has been set up.
                WorkingUnit.Init(sessionId);

                return new FazendasManager().ListaFazendasDTO();
            }
            catch (Exception)
            {
                // Rethrows the original exception with its stack trace intact; the finally block
                // still runs FinalizeWork on the way out.
                throw;
            }
            finally
            {
                // Runs on both the return path and the exception path, pairing with the Init
                // above.
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes a farm by id and writes an EXCLUSÃO audit entry for it, both inside one
        /// transaction.
        /// </summary>
        public void ExcluiFazenda(string sessionId, int idFazenda)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Opened after Init, so the delete and the audit write below both fall between
                // StartTransaction and CommitTransaction.
                WorkingUnit.StartTransaction();

                new FazendaDAO().Exclui(idFazenda);

                // Written before the commit, so if saving the audit entry throws, the catch rolls
                // back the delete as well. The entry carries the FAZENDAS label, the action and
                // the farm id.
                new TransacaoRealizadaService().Salva(sessionId, "FAZENDAS", "EXCLUSÃO", idFazenda);

                // Reached only when both the delete and the audit write have returned without
                // throwing.
                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                // Undoes the transaction's work before the exception goes back to the caller
                // unchanged.
                WorkingUnit.RollbackTransaction();

                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Marks a farm inactive through FazendasManager and logs DESATIVAÇÃO, using the same
        /// transaction and rollback sequence as the delete above.
        /// </summary>
        public void DesativaFazenda(string sessionId, int idFazenda)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                new FazendasManager().Desativa(idFazenda);

                new TransacaoRealizadaService().Salva(sessionId, "FAZENDAS", "DESATIVAÇÃO", idFazenda);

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
        /// Counterpart of DesativaFazenda: reactivates the farm and logs ATIVAÇÃO under one
        /// transaction.
        /// </summary>
        public void AtivaFazenda(string sessionId, int idFazenda)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                new FazendasManager().Ativa(idFazenda);

                new TransacaoRealizadaService().Salva(sessionId, "FAZENDAS", "ATIVAÇÃO", idFazenda);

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
        /// Loads the edit DTO for one farm; this is read-only, so no transaction is opened.
        /// </summary>
        public EditaFazendaDTO ConsultaEditaFazendaDTO(string sessionId, int idFazenda)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new EditaFazendaManager().Consulta(idFazenda);
            }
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
        /// Inserts or updates a farm and returns the DTO as handed back by
        /// EditaFazendaManager.Salva.
        /// </summary>
        public EditaFazendaDTO.FazendaDTO SalvaFazendaDTO(string sessionId, EditaFazendaDTO.FazendaDTO fazendaDto)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                // Chosen from the id the caller sent, before Salva replaces fazendaDto. An id of 0
                // logs INCLUSÃO; any other id, such as 12, logs ALTERAÇÃO.
                var tipoDeTransacao = fazendaDto.IdFazenda == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                fazendaDto = new EditaFazendaManager().Salva(fazendaDto);

                // Uses the id on the DTO returned by Salva rather than the one passed in, so an
                // insert logs whatever id the manager put on the returned DTO.
                new TransacaoRealizadaService().Salva(sessionId, "FAZENDAS", tipoDeTransacao, fazendaDto.IdFazenda);

                WorkingUnit.CommitTransaction();

                // Returned only after the commit, so the caller never receives a DTO from a
                // transaction that was rolled back.
                return fazendaDto;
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
        /// Fetches one farm row of the listing DTO by id, without a transaction.
        /// </summary>
        public FazendasDTO.FazendaDTO ConsultaFazendaDTO(string sessionId, int idFazenda)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new FazendasManager().ConsultaFazendaDTO(idFazenda);
            }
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
        /// Returns the Fazenda entities from FazendaDAO.Lista; this method applies no filter of its
        /// own.
        /// </summary>
        public List<Fazenda> ListaFazendas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new FazendaDAO().Lista();
            }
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
        /// Returns farm proxies as selected by FazendaDAO.ListaFazendasAtivas.
        /// </summary>
        public List<FazendaProxy> ListaFazendasAtivas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new FazendaDAO().ListaFazendasAtivas();
            }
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

        #region Talhoes
        /// <summary>
        /// Lists the plots of one farm and agricultural year; idUsuario is passed on to
        /// TalhoesManager.Lista together with the other two filters.
        /// </summary>
        public TalhoesDTO ListaTalhoesDaFazenda(string sessionId, int idFazenda, int idAnoAgricola, int idUsuario)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new TalhoesManager().Lista(idFazenda, idAnoAgricola, idUsuario);
            }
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
        /// Deletes a plot. errorMessage is assigned by TalhoesManager.Exclui and flows back to the
        /// caller as set.
        /// </summary>
        public bool ExcluiTalhao(string sessionId, int idTalhao, out string errorMessage)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                new TalhoesManager().Exclui(idTalhao, out errorMessage);

                new TransacaoRealizadaService().Salva(sessionId, "TALHÕES", "EXCLUSÃO", idTalhao);

                WorkingUnit.CommitTransaction();

                // Reached only when nothing threw; a failure leaves through the rethrow in the
                // catch rather than being returned as false.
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
        /// Builds the edit DTO for a plot from its id plus the farm and agricultural year it is
        /// viewed in.
        /// </summary>
        public EditaTalhaoDTO ConsultaEditaTalhao(string sessionId, int idTalhao, int idFazenda, int idAnoAgricola)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return EditaTalhaoManager.GetTalhao(idTalhao, idFazenda, idAnoAgricola);
            }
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
        /// Saves a plot through EditaTalhaoManager.Save; isSuccess and errorMessage are assigned
        /// there and passed back to the caller as set.
        /// </summary>
        public EditaTalhaoDTO.TalhaoDTO SalvaTalhao(string sessionId, EditaTalhaoDTO.TalhaoDTO talhaoDto, out bool isSuccess, out string errorMessage)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                // Decided from the incoming IdTalhao before Save hands back a DTO: 0 logs INCLUSÃO
                // and any other value logs ALTERAÇÃO.
                var tipoDeTransacao = talhaoDto.IdTalhao == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                talhaoDto = EditaTalhaoManager.Save(talhaoDto, out isSuccess, out errorMessage);

                // Logs the id from the DTO that Save returned.
                new TransacaoRealizadaService().Salva(sessionId, "TALHÕES", tipoDeTransacao, talhaoDto.IdTalhao);

                WorkingUnit.CommitTransaction();

                return talhaoDto;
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
        /// Loads the data used to copy plots for a farm, without a transaction.
        /// </summary>
        public CopiaDeTalhoesDTO ConsultaCopiaDeTalhoes(string sessionId, int idFazenda)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new CopiaDeTalhoesManager().Consulta(idFazenda);
            }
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
        /// Copies plots as described by dto; the copy and its audit record commit or roll back
        /// together.
        /// </summary>
        public void SalvaCopiaDeTalhoes(string sessionId, CopiaDeTalhoesDTO dto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                var talhoesCopiados = new CopiaDeTalhoesManager().Salva(dto);

                // Uses the generic Salva overload typed to Talhao, passing the collection of
                // copied plots returned by the manager instead of a single id.
                new TransacaoRealizadaService().Salva<Talhao>(sessionId, "TALHÕES", "CÓPIA", talhoesCopiados);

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
        /// Returns Talhao entities from the no-argument TalhoesManager.Lista, unlike the per-farm
        /// listing above, which takes filters.
        /// </summary>
        public List<Talhao> ListaTalhoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new TalhoesManager().Lista();
            }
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

        #region Culturas
        /// <summary>
        /// Returns the crop listing DTO from CulturasManager.GetCulturasDTO, called through the
        /// type name.
        /// </summary>
        public CulturasDTO ConsultaCulturasDTO(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return CulturasManager.GetCulturasDTO();
            }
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
        /// Returns the edit DTO for one crop by id.
        /// </summary>
        public EditaCulturaDTO ConsultaEditaCulturaDTO(string sessionId, int idCultura)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return CulturasManager.GetCulturaDTO(idCultura);
            }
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
        /// Deletes the crop described by culturaDTO and logs EXCLUSÃO with its IdCultura;
        /// errorMessage comes from CulturasManager.Delete.
        /// </summary>
        public bool ExcluiCulturaDTO(string sessionId, EditaCulturaDTO culturaDTO, out string errorMessage)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                CulturasManager.Delete(culturaDTO, out errorMessage);

                new TransacaoRealizadaService().Salva(sessionId, "CULTURAS", "EXCLUSÃO", culturaDTO.IdCultura);

                WorkingUnit.CommitTransaction();

                // As with ExcluiTalhao, true is returned only after the commit; failures leave
                // through the rethrow.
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
        /// Unlike the farm, plot and field saves, the audit action comes from the caller in
        /// tipoDeTransacao instead of being derived from the id.
        /// </summary>
        public EditaCulturaDTO SalvaEditaCulturaDTO(string sessionId, EditaCulturaDTO culturaDTO, string tipoDeTransacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                culturaDTO = CulturasManager.Save(culturaDTO);

                // Logs the IdCultura of the DTO returned by Save, not of the one passed in.
                new TransacaoRealizadaService().Salva(sessionId, "CULTURAS", tipoDeTransacao, culturaDTO.IdCultura);

                WorkingUnit.CommitTransaction();

                return culturaDTO;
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
        /// Asks CulturasManager whether the crop name in culturaDTO is unique; nothing is written,
        /// so no transaction is opened.
        /// </summary>
        public bool UnicoNomeCultura(string sessionId, EditaCulturaDTO culturaDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return CulturasManager.IsUniqueNomeCultura(culturaDTO);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<Cultura> ListaCulturas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return CulturasManager.GetCulturas(null);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<Cultura> ListaCulturasDoAno(string sessionId, int idAnoAgricola)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return CulturasManager.GetCulturasDoAno(null, idAnoAgricola);
            }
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

        #region Variedades
        /// <summary>
        /// Returns the variety listing for one crop.
        /// </summary>
        public VariedadesDTO ConsultaVariedadesDTO(string sessionId, int idCultura)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new VariedadeManager().Lista(idCultura);
            }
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
        /// Returns the edit DTO for one variety by id.
        /// </summary>
        public EditaVariedadeDTO ConsultaVariedadeDTO(string sessionId, int idVariedade)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new VariedadeManager().Consulta(idVariedade);
            }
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
        /// Deletes a variety, following the same transaction, audit and rethrow sequence as the
        /// crop delete and logging IdVariedade under VARIEDADES.
        /// </summary>
        public bool ExcluiVariedadeDTO(string sessionId, EditaVariedadeDTO variedadeDTO, out string errorMessage)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                new VariedadeManager().Exclui(variedadeDTO, out errorMessage);

                new TransacaoRealizadaService().Salva(sessionId, "VARIEDADES", "EXCLUSÃO", variedadeDTO.IdVariedade);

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
        /// As with the crop save, the audit action comes from the caller; the logged id is read
        /// from the DTO that VariedadeManager.Salva returns.
        /// </summary>
        public EditaVariedadeDTO SalvaVariedadeDTO(string sessionId, EditaVariedadeDTO variedadeDTO, string tipoDeTransacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                variedadeDTO = new VariedadeManager().Salva(variedadeDTO);

                new TransacaoRealizadaService().Salva(sessionId, "VARIEDADES", tipoDeTransacao, variedadeDTO.IdVariedade);

                WorkingUnit.CommitTransaction();

                return variedadeDTO;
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
        /// Checks whether a variety is unique, delegating to VariedadeManager.IsUnique without a
        /// transaction.
        /// </summary>
        public bool UnicoNomeVariedade(string sessionId, EditaVariedadeDTO variedadeDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new VariedadeManager().IsUnique(variedadeDTO);
            }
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

        #region Lavouras
        /// <summary>
        /// Returns the field listing for an agricultural year and a season string, built by
        /// LavouraManager.
        /// </summary>
        public List<LavouraDTO> ListaLavourasDTO(string sessionId, int idAnoAgricola, string safra)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraManager().Lista(idAnoAgricola, safra);
            }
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
        /// Returns the Lavoura entity for one id.
        /// </summary>
        public Lavoura ConsultaLavoura(string sessionId, int idLavoura)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraManager().Consulta(idLavoura);
            }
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
        /// Deletes a field and logs EXCLUSÃO for its id inside one transaction.
        /// </summary>
        public void ExcluiLavoura(string sessionId, int idLavoura)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                new LavouraManager().Exclui(idLavoura);

                new TransacaoRealizadaService().Salva(sessionId, "LAVOURAS", "EXCLUSÃO", idLavoura);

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
        /// Takes no user id, unlike ConsultaPreferenciasDeAtividades; the manager's
        /// ConsultaPreferencias is called with no arguments.
        /// </summary>
        public PreferenciasDeLavourasDTO ConsultaPreferenciasDeLavoura(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraManager().ConsultaPreferencias();
            }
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
        /// Saves the field preferences and returns true only after the commit.
        /// </summary>
        public bool SalvaPreferenciasLavoura(string sessionId, PreferenciasDeLavourasDTO.PreferenciaDTO preferencia)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                new LavouraManager().SalvaPreferencias(preferencia);

                // Uses the Salva overload without an id, so the audit entry records the action but
                // no record id.
                new TransacaoRealizadaService().Salva(sessionId, "LAVOURAS", "ALTERAÇÃO DE PREFERÊNCIAS");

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
        /// Builds the edit DTO for a field from its id together with the agricultural year and
        /// season.
        /// </summary>
        public EditaLavouraDTO ConsultaEditaLavoura(string sessionId, int idLavoura, int idAnoAgricola, string safra)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraManager().Consulta(idLavoura, idAnoAgricola, safra);
            }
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
        /// Inserts or updates a field, with the same sequence as the farm and plot saves.
        /// </summary>
        public EditaLavouraDTO.LavouraDTO SalvaLavoura(string sessionId, EditaLavouraDTO.LavouraDTO lavoura)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                // Decided from the incoming IdLavoura: 0 logs INCLUSÃO and anything else logs
                // ALTERAÇÃO; the logged id is read from the DTO returned by Salva.
                var tipoDeTransacao = lavoura.IdLavoura == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                lavoura = new LavouraManager().Salva(lavoura);

                new TransacaoRealizadaService().Salva(sessionId, "LAVOURAS", tipoDeTransacao, lavoura.IdLavoura);

                WorkingUnit.CommitTransaction();

                return lavoura;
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
        /// Returns LavouraManager.IsAreaValida for the DTO; nothing is saved, so no transaction is
        /// opened.
        /// </summary>
        public bool AreaValida(string sessionId, EditaLavouraDTO.LavouraDTO lavouraDTO)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraManager().IsAreaValida(lavouraDTO);
            }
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
        /// Returns Lavoura entities from the no-argument LavouraManager.Lista.
        /// </summary>
        public List<Lavoura> ListaLavouras(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraManager().Lista();
            }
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
        /// Builds a tree of fields for one year, season and crop, then normalizes it before
        /// returning it.
        /// </summary>
        public LavourasDoAnoSafraECulturaDTO ListaLavourasDoAnoSafraECultura(string sessionId, int idAnoAgricola, string safra, int idCultura)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                // Queried directly through LavouraRepository rather than through a manager.
                var tree = new LavouraRepository().ListaLavourasDoAnoSafraECultura(idAnoAgricola, safra, idCultura);

                // Called for its effect on tree: the same object the repository returned is passed
                // in here and returned below, so any changes Normalize makes reach the caller.
                LavourasDoAnoSafraECulturaNormalizer.Normalize(tree);

                return tree;
            }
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
        /// Returns field proxies filtered by arrays of agricultural year ids and farm ids.
        /// </summary>
        public List<LavouraProxy> ListaLavourasProxy(string sessionId, int[] idsAnosAgricolas, int[] idsFazendas)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraRepository().ListaLavourasProxy(idsAnosAgricolas, idsFazendas);
            }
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
        /// Returns field proxies chosen by the repository's weighing query, which takes no filter
        /// arguments.
        /// </summary>
        public List<LavouraProxy> ListaLavourasProxyParaPesagem(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraRepository().ListaLavourasProxyParaPesagem();
            }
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
        /// Uses the ListaLavourasProxy overload that takes a year, a season string and a crop id.
        /// </summary>
        public List<LavouraProxy> ListaLavourasAtivasPorAnoSafraECultura(string sessionId, int idAnoAgricola, string safra, int idCultura)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraRepository().ListaLavourasProxy(idAnoAgricola, safra, idCultura);
            }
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
        /// Uses the ListaLavourasProxy overload that takes a year, a company id and an array of
        /// crop ids.
        /// </summary>
        public List<LavouraProxy> ListaLavourasDoAnoEmpresaECulturas(string sessionId, int idAnoAgricola, int idEmpresa, int[] idsCulturas)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraRepository().ListaLavourasProxy(idAnoAgricola, idEmpresa, idsCulturas);
            }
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
        /// Returns a single field proxy by id.
        /// </summary>
        public LavouraProxy ConsultaLavouraProxy(string sessionId, int idLavoura)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraRepository().ConsultaLavouraProxy(idLavoura);
            }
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
        /// Sets the same harvested percentage on every listed field and logs one ALTERAÇÃO entry
        /// per field, all inside one transaction.
        /// </summary>
        public void SalvaPercentagemColhida(string sessionId, IEnumerable<int> idsLavouras, decimal percentagemMedia)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                // The loop reads and saves through this one context, obtained after
                // StartTransaction, and passes it explicitly to each BasicDAO call.
                var db = WorkingUnit.GetDb();

                // A single audit service instance is reused for every iteration.
                var service = new TransacaoRealizadaService();

                // With ids {3, 7} and percentagemMedia 85.5, both fields get 85.5 and two audit
                // entries are written. An empty sequence writes nothing, and the transaction is
                // committed with no changes.
                foreach (var idLavoura in idsLavouras)
                {
                    // Each field is loaded, changed and saved in turn. If the second field fails,
                    // the catch's RollbackTransaction also covers the save already made for the
                    // first.
                    var lavoura = BasicDAO<Lavoura>.Get(db, idLavoura);
                    lavoura.PercentagemColhida = percentagemMedia;
                    BasicDAO<Lavoura>.Save(db, lavoura);
                    service.Salva(sessionId, "LAVOURAS", "ALTERAÇÃO", idLavoura);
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
        /// Returns the Tree that LavouraRepository.ConsultaArvorePorFazendaCultura builds for one
        /// agricultural year.
        /// </summary>
        public Tree ConsultaArvorePorFazendaCultura(string sessionId, int idAnoAgricola)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraRepository().ConsultaArvorePorFazendaCultura(idAnoAgricola);
            }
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
        /// Takes the same input as the method above but delegates to the repository's
        /// ConsultaArvorePorCulturaFazenda instead.
        /// </summary>
        public Tree ConsultaArvorePorCulturaFazenda(string sessionId, int idAnoAgricola)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new LavouraRepository().ConsultaArvorePorCulturaFazenda(idAnoAgricola);
            }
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
        /// Activates or deactivates a set of fields and the cost centers linked to them in one
        /// transaction, writing one audit entry per entity label.
        /// </summary>
        public void AlteraSituacaoDeLavouras(string sessionId, IEnumerable<int> idsLavouras, bool ativa)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                // idsLavouras is enumerated up to three times (by ListaLavouras, Count and
                // ToArray), so it has to yield the same ids on each pass.
                var repository = new LavouraRepository();

                var lavouras = repository.ListaLavouras(idsLavouras);

                // Guards against missing fields. For example, ids {4, 9, 15} with only two fields
                // found gives 2 != 3, so the method throws before any status change and the catch
                // rolls back.
                if (lavouras.Count != idsLavouras.Count())
                {
                    throw new Exception("Uma ou mais lavouras não foram encontradas!");
                }

                // Applied before the cost-center lookup; if the check below fails, the catch's
                // rollback covers this change as well.
                repository.AlteraSituacaoDeLavouras(lavouras, ativa);

                var repositoryCentroDeCusto = new CentroDeCustoRepository();

                // Takes one cost-center id per field, in field order, keeping any repeats.
                var idsCentroDeCusto = lavouras.Select(l => l.IdCentroDeCusto).ToList();

                var list = repositoryCentroDeCusto.ListaCentrosDeCustos(idsCentroDeCusto);

                // Mirrors the field check: a count mismatch here throws after the field status
                // change, and the catch's rollback undoes that change.
                if (list.Count != idsCentroDeCusto.Count())
                {
                    throw new Exception("Um ou mais centros de custos não foram encontrados!");
                }

                repositoryCentroDeCusto.AlteraSituacaoDeCentrosDeCustos(list, ativa);

                // Writes two audit entries, one for fields and one for cost centers. Each carries
                // its full id array and the detail text Ativação when ativa is true, Inativação
                // otherwise.
                new TransacaoRealizadaService().Salva(sessionId, "LAVOURAS", "ALTERAÇÃO", idsLavouras.ToArray(), ativa ? "Ativação" : "Inativação");
                new TransacaoRealizadaService().Salva(sessionId, "CENTROS DE CUSTOS", "ALTERAÇÃO", idsCentroDeCusto.ToArray(), ativa ? "Ativação" : "Inativação");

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

        #region Atividades Agrícolas
        /// <summary>
        /// Returns the activity DTO built by AtividadesAgricolasManager.GetDTO for the given
        /// filter.
        /// </summary>
        public AtividadesAgricolasDTO ConsultaAtividadesAgricolas(string sessionId, FiltroAtividadesAgricolasDTO.FiltroDTO filtroDto)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return AtividadesAgricolasManager.GetDTO(filtroDto);
            }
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
        /// Activity preferences are loaded per user id, unlike field preferences.
        /// </summary>
        public PreferenciasDeAtividadesAgricolasDTO ConsultaPreferenciasDeAtividades(string sessionId, int idUsuario)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new PreferenciasDeAtividadesAgricolasManager().Consulta(idUsuario);
            }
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
        /// Saves activity preferences. isSuccess and errorMessage are set by the manager and
        /// returned as set, and the audit entry carries no record id.
        /// </summary>
        public PreferenciasDeAtividadesAgricolasDTO.PreferenciaDTO SalvaPreferenciasDeAtividades(string sessionId, PreferenciasDeAtividadesAgricolasDTO.PreferenciaDTO preferenciaDto, out bool isSuccess, out string errorMessage)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                preferenciaDto = new PreferenciasDeAtividadesAgricolasManager().Salva(preferenciaDto, out isSuccess, out errorMessage);

                new TransacaoRealizadaService().Salva(sessionId, "ATIVIDADES AGRÍCOLAS", "ALTERAÇÃO DE PREFERÊNCIAS");

                WorkingUnit.CommitTransaction();

                return preferenciaDto;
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
        /// Builds the starting filter for a user and a company through
        /// AtividadesAgricolasManager.GetInitFiltro.
        /// </summary>
        public FiltroAtividadesAgricolasDTO.FiltroDTO InicializaFiltroAtividadesAgricolas(string sessionId, int idUsuario, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return AtividadesAgricolasManager.GetInitFiltro(idUsuario, idEmpresa);
            }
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
        /// Returns the filter DTO that AtividadesAgricolasManager.GetFiltro builds from filtroDto.
        /// </summary>
        public FiltroAtividadesAgricolasDTO ConsultaFiltroAtividadesAgricolas(string sessionId, FiltroAtividadesAgricolasDTO.FiltroDTO filtroDto)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return AtividadesAgricolasManager.GetFiltro(filtroDto);
            }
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
        /// Saves the activity items for the filter in one transaction. errorMessage comes from the
        /// manager, and true is returned only after the commit.
        /// </summary>
        public bool SalvaAtividadesAgricolas(string sessionId, FiltroAtividadesAgricolasDTO.FiltroDTO filtroDto, List<AtividadesAgricolasDTO.ItemDTO> itens, out string errorMessage)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                WorkingUnit.StartTransaction();

                AtividadesAgricolasManager.Save(filtroDto, itens, out errorMessage);

                // Logged without a record id, since one save covers the whole list of items.
                new TransacaoRealizadaService().Salva(sessionId, "ATIVIDADES AGRÍCOLAS", "ALTERAÇÃO");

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
        /// Lists agricultural operations from OperacoesAgricolasManager.GetOperacoes; this is
        /// read-only, so no transaction is opened.
        /// </summary>
        public IEnumerable<OperacaoAgricola> ListaOperacoesAgricolas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return OperacoesAgricolasManager.GetOperacoes();
            }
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
    }
}
