/*
 * Acts as a session-checked service layer over management accounting data: cost centres,
 * companies, account degrees, chart-of-accounts entries, business units, fiscal years, accounting
 * entries, reports and company access permissions. Each method first validates the session id,
 * then opens a working unit with WorkingUnit.Init inside a try and closes it with FinalizeWork in
 * the finally block, so the unit is closed whether the call returns or throws. Methods that change
 * data also call StartTransaction, do the work through a DAO, repository, manager or factory-built
 * object, and in most cases record an audit entry through TransacaoRealizadaService with a screen
 * label and an action label before CommitTransaction. Any exception in those methods triggers
 * RollbackTransaction and is rethrown unchanged. Query methods open no transaction and return what
 * the data layer or report builder produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dataContext;
using BusinessObjects.dao;
using BusinessObjects.service;
using BusinessObjects.repository;
using Domain.dto;
using Domain.bo;
using Domain.normalizer;
using BusinessObjects.manager;
using BusinessObjects.builder;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// The class declares no fields and creates a new DAO, repository, manager or builder inside
    /// each call, so nothing carries over between calls through the instance itself; the only
    /// shared entry points are the static WorkingUnit, SessionController and CacheProvider calls.
    /// </summary>
    public class ContabilidadeGerencialService : IContabilidadeGerencialService
    {
        public CentroDeCusto ConsultaCentroDeCusto(string sessionId, int id)
        {
            // Validation sits before the try, so if it throws for a bad session id,
            // WorkingUnit.Init is never reached and the finally block's FinalizeWork does not run
            // for that call; the same placement repeats in every method below.
            SessionController.ValidateSession(sessionId);

            try
            {
                // Init receives the session id, and it has to run before the DAO is created and
                // queried because every data call below runs inside the working unit opened here.
                WorkingUnit.Init(sessionId);

                return new CentroDeCustoDAO().Consulta(id);
            }
            catch (System.Exception)
            {
                // A bare throw rethrows the same exception with its original stack trace, and the
                // finally block still runs FinalizeWork before the exception leaves the method.
                throw;
            }
            finally
            {
                // FinalizeWork is the counterpart of Init above: it runs after the DAO result has
                // been obtained for the return, or while an exception is propagating.
                WorkingUnit.FinalizeWork();
            }
        }

        public IEnumerable<CentroDeCusto> ListaCentrosDeCustos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The parameterless Lista overload is used here, unlike the filtered overloads
                // taking culture and year or active flags further down.
                return new CentroDeCustoDAO().Lista();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<CentroDeCustoDTO> ListaCentrosDeCustosAtivos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Goes through the repository instead of the DAO, so the caller receives DTOs
                // rather than CentroDeCusto entities.
                return new CentroDeCustoRepository().ListaCentrosDeCustosAtivos();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public bool ExcluiCentroDeCusto(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction can only start after Init has opened the working unit, and the
                // delete and the audit record then both run before CommitTransaction is reached.
                WorkingUnit.StartTransaction();

                new CentroDeCustoDAO().Exclui(id);

                // The audit entry is attempted only after Exclui returns; if Exclui throws, no
                // entry is written and the catch rolls back instead of committing.
                new TransacaoRealizadaService().Salva(sessionId, "CENTROS DE CUSTOS", "EXCLUSÃO", id);

                WorkingUnit.CommitTransaction();

                // Failure is reported only by exception, so a caller never receives false from
                // this method.
                return true;
            }
            catch (System.Exception)
            {
                // Rollback comes before the rethrow so that a failure in either the delete or the
                // audit call does not reach CommitTransaction.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public bool UnicoCentroDeCusto(string sessionId, CentroDeCusto pCentroDeCusto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                CentroDeCustoDAO dao = new CentroDeCustoDAO();

                // A pure query with no transaction; uniqueness of the given cost centre is decided
                // entirely by the DAO's IsUnique.
                return dao.IsUnique(pCentroDeCusto);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public CentroDeCusto SalvaCentroDeCusto(string sessionId, CentroDeCusto centroDeCusto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The label is taken from the incoming Id before saving: for example Id 0 yields
                // "INCLUSÃO", and Id 15 yields "ALTERAÇÃO". Computing it after Salva would read
                // the saved object's Id instead.
                string descricaoTransacao = centroDeCusto.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // The parameter is replaced by the object Salva returns, so the audit entry and
                // the return value use the saved state.
                centroDeCusto = new CentroDeCustoDAO().Salva(centroDeCusto);

                // Logs the Id of the object returned by Salva, so a new record is filed under
                // whatever Id the saved object carries, not under the 0 that came in.
                new TransacaoRealizadaService().Salva(sessionId, "CENTROS DE CUSTOS", descricaoTransacao, centroDeCusto.Id);

                WorkingUnit.CommitTransaction();

                return centroDeCusto;
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public bool IsLavoura(string sessionId, CentroDeCusto centroDeCusto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                CentroDeCustoDAO dao = new CentroDeCustoDAO();

                // Only reads through the DAO; no transaction is opened, so nothing is committed or
                // rolled back here.
                return dao.IsLavoura(centroDeCusto);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<CentroDeCusto> ListaCentrosDeCustosPorCulturaEAno(string sessionId, int idCultura, int idAnoAgricola)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                CentroDeCustoDAO dao = new CentroDeCustoDAO();

                // Both ids pass unchanged to the two-int Lista overload; any filtering rule for
                // them lives in the DAO.
                return dao.Lista(idCultura, idAnoAgricola);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<CentroDeCusto> ListaCentrosDeCustosPorSituacao(string sessionId, bool ativos, bool inativos)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                CentroDeCustoDAO dao = new CentroDeCustoDAO();

                // The two flags pass straight to the two-bool Lista overload, which decides how
                // combinations such as both true or both false are treated.
                return dao.Lista(ativos, inativos);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<CentroDeCusto> ListaCentrosDeCustosDoProduto(string sessionId, int idItemDeEstoque)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                CentroDeCustoDAO dao = new CentroDeCustoDAO();

                // The stock item id is passed as is; the DAO decides which cost centres count as
                // linked to that product.
                return dao.ListaCentrosDoProduto(idItemDeEstoque);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }
        public List<CentroDeCusto> ListaCentrosDeCustosNaoAgricolas(string sessionId)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                CentroDeCustoDAO dao = new CentroDeCustoDAO();

                // Takes no filter argument; which centres are excluded is decided inside the DAO.
                return dao.ListaCentrosNaoAgricolas();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void AlteraSituacaoDeCentrosDeCustos(string sessionId, IEnumerable<int> ids, bool ativo)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The label depends only on the ativo flag: true gives "ATIVAÇÃO", false gives
                // "DESATIVAÇÃO", whatever the current state of the listed centres.
                string descricaoTransacao = ativo ? "ATIVAÇÃO" : "DESATIVAÇÃO";

                // The status change goes through CentrosDeCustosManager, not the DAO, and receives
                // the same ids sequence that the audit call gets next.
                new CentrosDeCustosManager().AlteraSituacao(ids, ativo);

                // This Salva overload takes the whole ids collection, so one audit call covers the
                // batch rather than one call per id.
                new TransacaoRealizadaService().Salva(sessionId, "CENTROS DE CUSTOS", descricaoTransacao, ids);
                
                WorkingUnit.CommitTransaction();
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<CentroDeCustoDTO> ListaCentrosDeCustosDaOrigem(string sessionId, string origem)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The origem string goes to the repository unchanged and the result comes back as
                // DTOs.
                return new CentroDeCustoRepository().ListaCentrosDeCustosDaOrigem(origem);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IEnumerable<EmpresaBO> ListaEmpresas(string sessionId)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Returns EmpresaBO objects from the repository; no transaction is opened for this
                // listing.
                return new EmpresaRepository().ListaEmpresas();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IdentificadorDTO SalvaEmpresa(string sessionId, EmpresaBO empresa)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Read before saving so that an incoming Id of 0 is labelled "INCLUSÃO" and any
                // other Id "ALTERAÇÃO".
                string descricaoTransacao = empresa.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                
                // The repository call's return value is not used; the audit entry and the result
                // below read Id and TimeStamp from the same empresa object that was passed in.
                new EmpresaRepository().SalvaEmpresa(empresa);

                new TransacaoRealizadaService().Salva(sessionId, "EMPRESAS", descricaoTransacao, empresa.Id);

                WorkingUnit.CommitTransaction();

                // The caller receives only the identifier pair, Id and TimeStamp, taken from
                // empresa after the save, rather than the whole company object.
                return new IdentificadorDTO(empresa.Id,empresa.TimeStamp);
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void ExcluiEmpresa(string sessionId, int idEmpresa)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Deletion is by id only; the audit entry below is written under the same
                // idEmpresa.
                new EmpresaRepository().ExcluiEmpresa(idEmpresa);

                new TransacaoRealizadaService().Salva(sessionId, "EMPRESAS", "EXCLUSÃO", idEmpresa);

                WorkingUnit.CommitTransaction();
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IEnumerable<EmpresaBO> ListaEmpresasComTalhoes(string sessionId)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Same repository and no transaction as ListaEmpresas, but it calls the listing
                // that the repository names for companies with plots.
                return new EmpresaRepository().ListaEmpresasComTalhoes();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public GrauDeContaContabilDTO ConsultaNovoGrauDeContaContabil(string sessionId)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // A static manager call that takes no id, unlike GetGrauDeContaContabilById used
                // by the next method.
                return GrauDeContaContabilManager.GetDTO();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public GrauDeContaContabilDTO ConsultaGrauDeContaContabil(string sessionId, int id)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The id is passed to the static manager as is; this method adds no check of its
                // own on what comes back.
                return GrauDeContaContabilManager.GetGrauDeContaContabilById(id);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IEnumerable<GrauDeContaContabil> ListaGrausDeContaContabil(string sessionId)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Returns GrauDeContaContabil entities through the DAO, while
                // ListaGrausDeContasContabeis below returns DTOs through the repository.
                return new GrauDeContaContabilDAO().GetGrausDeContasContabeis();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IEnumerable<GrauDeContaContabilDTO> ListaGrausDeContasContabeis(string sessionId)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The DTO counterpart of the entity listing above, built by
                // GrauDeContaContabilRepository.ListaGraus.
                return new GrauDeContaContabilRepository().ListaGraus();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public GrauDeContaContabilDTO SalvaGrauDeContaContabil(string sessionId, GrauDeContaContabilDTO dto)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The label comes from the incoming DTO, before Salva replaces dto with the
                // manager's result.
                string descricaoTransacao = dto.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // dto is reassigned to what the static manager returns, so the audit entry and the
                // caller both see the saved DTO and its Id.
                dto = GrauDeContaContabilManager.Salva(dto);

                new TransacaoRealizadaService().Salva(sessionId, "GRAUS DE CONTAS CONTÁBEIS", descricaoTransacao, dto.Id);

                WorkingUnit.CommitTransaction();

                return dto;
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public bool PodeExcluirGrauDeContaContabil(string sessionId, int grau)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // This check runs in its own working unit with no transaction, separate from
                // ExcluiGrauDeContaContabil, so the check and the delete are two independent
                // calls.
                return GrauDeContaContabilManager.CanDeleteGrauDeContaContabil(grau);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public bool ExcluiGrauDeContaContabil(string sessionId, GrauDeContaContabil grau)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The DAO receives the whole entity, and the audit entry below takes grau.Id from
                // that same object.
                new GrauDeContaContabilDAO().DeleteGrauDeContaContabil(grau);

                new TransacaoRealizadaService().Salva(sessionId, "GRAUS DE CONTAS CONTÁBEIS", "EXCLUSÃO", grau.Id);

                WorkingUnit.CommitTransaction();

                return true;
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public byte[] AlteraSituacaoDeContaContabil(string sessionId, int idContaContabil, bool isAtiva)       
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The label follows only isAtiva: true gives "ATIVAÇÃO", false gives
                // "DESATIVAÇÃO".
                string descricaoTransacao = isAtiva ? "ATIVAÇÃO" : "DESATIVAÇÃO";

                // The account is loaded first because the status change is made on the loaded
                // business object rather than by id.
                ContaContabilBO conta = new ContaContabilRepository().ConsultaConta(idContaContabil);

                if (conta == null)
                {
                    // Thrown inside the try, so it is caught below, the transaction is rolled back
                    // and the same exception is rethrown to the caller.
                    throw new Exception("Conta não localizada!");
                }

                // Repositorio must be set before AlteraSituacao is called on the loaded object,
                // which goes on to use it.
                conta.Repositorio = new Repositorio();

                conta.AlteraSituacao(isAtiva, true);

                new TransacaoRealizadaService().Salva(sessionId, "PLANO DE CONTAS", descricaoTransacao, idContaContabil);

                WorkingUnit.CommitTransaction();

                // Returns the account's TimeStamp as it stands after AlteraSituacao, so the caller
                // can refresh its copy of the record.
                return conta.TimeStamp;
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public ContaContabilDTO SalvaContaContabil(string sessionId, ContaContabilDTO conta)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                string descricaoTransacao = conta.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // The factory turns the incoming DTO into a business object, which is the object
                // that actually gets saved.
                var bo = new Domain.factory.ContaContabilFactory().Cria(conta);

                // Repositorio is assigned before Salva for the same reason as in
                // AlteraSituacaoDeContaContabil, since saving runs on the business object.
                bo.Repositorio = new Repositorio();
                bo.Salva(true);

                // Id, TimeStamp and CodigoReduzido are copied back from the saved business object,
                // so the DTO returned to the caller is the same instance it passed in, now
                // updated.
                conta.Id = bo.Id;
                conta.TimeStamp = bo.TimeStamp;
                conta.CodigoReduzido = bo.CodigoReduzido;

                new TransacaoRealizadaService().Salva(sessionId, "PLANO DE CONTAS", descricaoTransacao, conta.Id);

                WorkingUnit.CommitTransaction();

                return conta;
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();

                // After rolling back, the cache entry keyed by the session's NomeDoBancoDeDados is
                // removed as well; this is the only catch block here that does more than roll back
                // and rethrow.
                BusinessObjects.cache.CacheProvider.RemoveCache(SessionController.GetSession(sessionId).NomeDoBancoDeDados);

                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void ExcluiContaContabil(string sessionId, int idConta)
        {            
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Deletion goes through ContaContabilRepository by id; the audit entry below is
                // written under the same idConta.
                new ContaContabilRepository().Exclui(idConta);

                new TransacaoRealizadaService().Salva(sessionId, "PLANO DE CONTAS", "EXCLUSÃO", idConta);

                WorkingUnit.CommitTransaction();
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<ContaContabilDTO> ListaContasContabeis(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Returns DTOs from the repository, unlike ConsultaConta in
                // AlteraSituacaoDeContaContabil, which returns a ContaContabilBO.
                return new ContaContabilRepository().ListaContasDTO();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<ContaContabilDTO> ListaContasFrequentes(string sessionId, string natureza, string origem)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Both natureza and origem are passed through unchanged; how they filter the
                // result is decided by the repository.
                return new ContaContabilRepository().ListaContasFrequentes(natureza, origem);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<UnidadeDeNegocioBO> ListaUnidadesDeNegocio(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new UnidadeDeNegocioRepository().ListaUnidades();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IdentificadorDTO SalvaUnidadeDeNegocio(string sessionId, UnidadeDeNegocioBO unidadeDeNegocio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Read before SalvaUnidade so that Id 0 gives "INCLUSÃO" and any other Id gives
                // "ALTERAÇÃO".
                string descricaoTransacao = unidadeDeNegocio.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new UnidadeDeNegocioRepository().SalvaUnidade(unidadeDeNegocio);

                new TransacaoRealizadaService().Salva(sessionId, "UNIDADES DE NEGÓCIOS", descricaoTransacao, unidadeDeNegocio.Id);

                WorkingUnit.CommitTransaction();

                // Id and TimeStamp are read from the same object after SalvaUnidade, as in
                // SalvaEmpresa.
                return new IdentificadorDTO(unidadeDeNegocio.Id, unidadeDeNegocio.TimeStamp);
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void ExcluiUnidadeDeNegocio(string sessionId, int idUnidade)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new UnidadeDeNegocioRepository().ExcluiUnidade(idUnidade);

                new TransacaoRealizadaService().Salva(sessionId, "UNIDADES DE NEGÓCIOS", "EXCLUSÃO", idUnidade);

                WorkingUnit.CommitTransaction();
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<AnoAgricolaBO> ListaAnosAgricolas(string sessionId)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Lists all years through the repository; ListaAnosAgricolasAtivos below calls the
                // active-only listing instead.
                return new AnoAgricolaRepository().ListaAnos();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<AnoAgricolaBO> ListaAnosAgricolasAtivos(string sessionId)         
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return new AnoAgricolaRepository().ListaAnosAtivos();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<AnoAgricolaBO> ListaAnosComVendasAFaturar(string sessionId)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // A pure pass-through to the repository with no transaction and no argument beyond
                // the session.
                return new AnoAgricolaRepository().ListaAnosComVendasAFaturar();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public AnoAgricolaBO ConsultaOuCriaAnoAgricola(string sessionId, DateTime data)       
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // A transaction is opened although the name reads as a lookup, because the
                // repository method may also create the year; no audit entry is written for this
                // call.
                WorkingUnit.StartTransaction();

                AnoAgricolaBO ano = new AnoAgricolaRepository().ConsultaOuCriaAno(data);

                WorkingUnit.CommitTransaction();

                return ano;
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IdentificadorDTO SalvaAnoAgricola(string sessionId, AnoAgricolaBO anoAgricola)       
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Reads the FORMATO_ANO system parameter so that Valida can check the year against
                // it before anything is saved.
                string formatoDoAno = new ParametroDeSistemaRepository().ValorDeParametro("FORMATO_ANO");

                // Runs before the label is computed and before SalvaAno, so an exception thrown
                // here reaches the catch and rolls back before the save is attempted.
                anoAgricola.Valida(formatoDoAno);
           
                string descricaoTransacao = anoAgricola.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new AnoAgricolaRepository().SalvaAno(anoAgricola);

                // Years are audited under "ANOS EXERCÍCIO", the same screen label that
                // ExcluiAnoAgricola and ReverteEncerramentoDeAno use.
                new TransacaoRealizadaService().Salva(sessionId, "ANOS EXERCÍCIO", descricaoTransacao, anoAgricola.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(anoAgricola.Id, anoAgricola.TimeStamp);
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public bool ExcluiAnoAgricola(string sessionId, int id)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Deletion is by id through the repository; as with the cost centre delete,
                // success is reported as true and failure only by exception.
                new AnoAgricolaRepository().ExcluiAno(id);

                new TransacaoRealizadaService().Salva(sessionId, "ANOS EXERCÍCIO", "EXCLUSÃO", id);

                WorkingUnit.CommitTransaction();

                return true;
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<EncerramentoDeAnoExercicioDTO> ListaEncerramentosDeAno(string sessionId, int idAnoExercicio)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // Query only: lists the closing records for the given fiscal year, with no
                // transaction.
                return new AnoAgricolaRepository().ListaEncerramentos(idAnoExercicio);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void ReverteEncerramentoDeAno(string sessionId, int idAnoExercicio, int idEmpresa)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The three lookups run in a fixed order of year, company, then closing entry, so
                // when several are missing the caller sees the first message only: for example, a
                // missing year is reported even if the company is also missing.
                var ano = new BusinessObjects.repository.AnoAgricolaRepository().ConsultaAno(idAnoExercicio);

                if (ano == null)
                    throw new Exception("Ano exercício não encontrado!");

                var empresa = new BusinessObjects.repository.EmpresaRepository().ConsultaEmpresa(idEmpresa);

                if (empresa == null)
                    throw new Exception("Empresa não encontrada!");

                // Looks up the closing entry for this year and company pair; a null result means
                // there is nothing to revert and ends the call with an exception.
                var lancamento = new BusinessObjects.repository.LancamentoContabilRepository().ConsultaLancamentoDeEncerramentoDeExercicio(idAnoExercicio, idEmpresa);

                if (lancamento == null)
                    throw new Exception("Ano exercício ainda não encerrado!");

                // Reverting the closing is done by deleting that closing entry through a new
                // repository instance.
                new BusinessObjects.repository.LancamentoContabilRepository().Exclui(lancamento);

                // This Salva overload takes an extra argument, the company name, so the audit
                // entry records which company's closing was reverted.
                new TransacaoRealizadaService().Salva(sessionId, "ANOS EXERCÍCIO", "REVERSÃO DO ENCERRAMENTO", idAnoExercicio, empresa.Nome);

                WorkingUnit.CommitTransaction();
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public RazaoContabil GeraRazaoContabil(string sessionId, FiltroDoRazaoContabil filtro)
        {
            SessionController.ValidateSession(sessionId);
            
            try
            {
                WorkingUnit.Init(sessionId);

                // The report is built entirely by RazaoContabilBuilder from the filter; this
                // method only wraps it in the session and working-unit handling.
                return new RazaoContabilBuilder().MontaRelatorio(filtro);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IEnumerable<LancamentoContabilBO> ListaLancamentosContabeisBO(string sessionId, FiltroDeLancamentosContabeisDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The filter DTO is handed to the repository unchanged; no transaction is opened.
                return new LancamentoContabilRepository().Lista(filtro);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public LancamentoContabilBO ConsultaLancamentoContabilBO(string sessionId, int idLancamento)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new LancamentoContabilRepository().Consulta(idLancamento);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public LancamentoContabilBO ConsultaLancamentoContabilBOPorOrigem(string sessionId, string origem, int idOrigem)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Uses the two-argument Consulta overload, which looks the entry up by origin name
                // and origin id rather than by the entry's own id.
                return new LancamentoContabilRepository().Consulta(origem, idOrigem);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public LancamentoContabilBO SalvaLancamentoContabilBO(string sessionId, LancamentoContabilBO lancamento)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Nested choice: a positive Id gives "ALTERAÇÃO"; otherwise an Origem of exactly
                // "ImplantacaoDeSaldo" gives "IMPLANTAÇÃO DE SALDO", and anything else gives
                // "INCLUSÃO". For example, Id 0 with Origem "ImplantacaoDeSaldo" is logged as a
                // balance implantation. The comparison is ordinal and case-sensitive.
                string descricaoTransacao = lancamento.Id > 0 ? "ALTERAÇÃO" :    
                    lancamento.Origem == "ImplantacaoDeSaldo" ? "IMPLANTAÇÃO DE SALDO" : "INCLUSÃO";

                // The repository's return value is not used; the audit call and the return value
                // read the same lancamento object that was passed in.
                new LancamentoContabilRepository().Salva(lancamento);

                new TransacaoRealizadaService().Salva(sessionId, "LANÇAMENTOS CONTÁBEIS", descricaoTransacao, lancamento.Id);

                WorkingUnit.CommitTransaction();

                return lancamento;
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void ExcluiLancamentoContabilBO(string sessionId, LancamentoContabilBO lancamento)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new LancamentoContabilRepository().Exclui(lancamento);

                // The Id logged is read from the caller's object after Exclui has run on it.
                new TransacaoRealizadaService().Salva(sessionId, "LANÇAMENTOS CONTÁBEIS", "EXCLUSÃO", lancamento.Id);

                WorkingUnit.CommitTransaction();
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public PartidaContabil AlteraVinculoDePartidaContabil(string sessionId, int idPartida, string tipoDeVinculo, int? idVinculo)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The manager returns the updated partida, which supplies the entry id used in the
                // audit record below.
                var partida = new PartidaContabilManager().AlteraVinculo(idPartida, tipoDeVinculo, idVinculo);

                // The audit text depends only on the idVinculo argument: null gives "DESVINCULAÇÃO",
                // and any value gives "VINCULAÇÃO".
                string descricaoTransacao = idVinculo.HasValue ? "VINCULAÇÃO" : "DESVINCULAÇÃO";

                // The audit record is filed under partida.IdLancamento, not under idPartida.
                new TransacaoRealizadaService().Salva(sessionId, "LANÇAMENTOS CONTÁBEIS", descricaoTransacao, partida.IdLancamento);

                WorkingUnit.CommitTransaction();

                return partida;
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<MovimentoContabilDTO> ListaMovimentosContabeisParaEncerramento(string sessionId, int idAnoExercicio, int idEmpresa)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Returns the movements of the given fiscal year and company through the
                // repository.
                return new LancamentoContabilRepository().ListaMovimentosContabeisParaEncerramento(idAnoExercicio, idEmpresa);
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public LancamentoContabilBO ConsultaLancamentoDeEncerramentoDeExercicio(string sessionId, int idAnoExercicio, int idEmpresa)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The same repository lookup that ReverteEncerramentoDeAno relies on; there, a
                // null result is treated as a year not yet closed.
                return new LancamentoContabilRepository().ConsultaLancamentoDeEncerramentoDeExercicio(idAnoExercicio, idEmpresa);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<string> ListaOrigensDeLancamentosContabeis(string sessionId)         
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Returns the list of origin strings as the repository builds it, with no
                // transaction.
                return new LancamentoContabilRepository().ListaOrigens();
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public BalanceteDTO ConsultaBalancete(string sessionId, FiltroDoBalanceteDTO filtro)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The balance sheet is assembled entirely by BalanceteBuilder from the filter; the
                // local variable only holds it until it is returned.
                var balancete = new BalanceteBuilder().MontaBalancete(filtro);

                return balancete;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public DiarioContabilDTO ConsultaDiario(string sessionId, DateTime dataInicial, DateTime dataFinal, bool incluirRateios)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The date range and the incluirRateios flag pass straight to
                // DiarioContabilBuilder; how they are checked is decided there.
                return new DiarioContabilBuilder().Consulta(dataInicial, dataFinal, incluirRateios);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<PermissaoDeAcessoAEmpresa> ListaPermissoesDaEmpresa(string sessionId, int idElemento)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Lists the permissions tied to one company id; the sibling method below lists
                // them by profile.
                return new PermissaoDeAcessoAEmpresaManager().ListaPermissoesDaEmpresa(idElemento);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<PermissaoDeAcessoAEmpresa> ListaPermissoesDoUsuario(string sessionId, int idPerfil)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The idPerfil argument goes straight to the manager's per-user listing.
                return new PermissaoDeAcessoAEmpresaManager().ListaPermissoesDoUsuario(idPerfil);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void SubstituiPermissoesDaEmpresa(string sessionId, int idEmpresa, IEnumerable<PermissaoDeAcessoAEmpresa> novasPermissoes)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The incoming sequence is copied into a new List before the manager receives it,
                // so the manager gets a fixed, fully enumerated collection.
                new PermissaoDeAcessoAEmpresaManager().SubstituiPermissoesDaEmpresa(idEmpresa, new List<PermissaoDeAcessoAEmpresa>(novasPermissoes));

                new TransacaoRealizadaService().Salva(sessionId, "PERMISSÕES DE ACESSO A EMPRESAS", "ALTERAÇÃO", idEmpresa);

                // The cache entry is looked up by the name of the database behind the current
                // working unit's connection, which is why this runs after Init and before
                // FinalizeWork.
                var bancoDeDados = BusinessObjects.cache.CacheProvider.RecuperaCache(BusinessObjects.dataContext.WorkingUnit.GetDb().Connection.Database);

                //Limpa o cache de empresas
                if (bancoDeDados.Empresas != null)
                    bancoDeDados.Empresas = null;

                // The commit happens after the cached company list has been cleared, so if
                // anything above throws, the rollback path runs.
                WorkingUnit.CommitTransaction();
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void SubstituiPermissoesDoUsuario(string sessionId, int idUsuario, IEnumerable<PermissaoDeAcessoAEmpresa> novasPermissoes)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Same flow as SubstituiPermissoesDaEmpresa, keyed by user id instead of company
                // id.
                new PermissaoDeAcessoAEmpresaManager().SubstituiPermissoesDoUsuario(idUsuario, new List<PermissaoDeAcessoAEmpresa>(novasPermissoes));

                // The audit entry records idUsuario under the same permissions screen label used
                // for the company variant.
                new TransacaoRealizadaService().Salva(sessionId, "PERMISSÕES DE ACESSO A EMPRESAS", "ALTERAÇÃO", idUsuario);

                var bancoDeDados = BusinessObjects.cache.CacheProvider.RecuperaCache(BusinessObjects.dataContext.WorkingUnit.GetDb().Connection.Database);
                
                //Limpa o cache de empresas
                if (bancoDeDados.Empresas != null)
                    bancoDeDados.Empresas = null;

                // As in the company variant, the cached company list is cleared before the commit.
                WorkingUnit.CommitTransaction();
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public List<ContaCorrenteParaDeposito> ListaContasCorrentesParaDeposito(string sessionId, int idEmpresa)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Lists the deposit accounts for the given company through the repository.
                return new ContaCorrenteParaDepositoRepository().Lista(idEmpresa);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public void SalvaContasCorrentesParaDeposito(string sessionId, int idEmpresa, IEnumerable<ContaCorrenteParaDeposito> contas)        
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The accounts are materialized with ToList before the repository receives them,
                // together with the company id they belong to.
                new ContaCorrenteParaDepositoRepository().Salva(idEmpresa, contas.ToList());

                new TransacaoRealizadaService().Salva(sessionId, "PERMISSÕES DE ACESSO A EMPRESAS", "ALTERAÇÃO", idEmpresa);
                
                WorkingUnit.CommitTransaction();
            }
            catch (System.Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public LogContabilDTO ConsultaLogContabil(string sessionId, DateTime dataInicial, DateTime dataFinal)         
        {
            // The fully qualified name points to the same SessionController brought in by the
            // BusinessObjects.service using directive.
            BusinessObjects.service.SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The builder produces the log for the date range, and Normalize is then called on
                // that object before it is returned.
                var log = new LogContabilBuilder().GeraRelatorio(dataInicial, dataFinal);

                LogContabilNormalizer.Normalize(log);

                // The same instance that was passed to Normalize is returned, so any normalization
                // has to take effect on that object itself.
                return log;
            }
            catch (System.Exception)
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
