/*
 * Exposes the integration service operations declared by IIxverencaoService for clients and
 * suppliers, service contracts, financial batches, receivable forecasts, service invoices and the
 * DORNEVO data source. Each operation validates the session first, then binds the static
 * WorkingUnit to that session with Init, and always calls FinalizeWork in a finally block. Write
 * operations open a transaction after Init, commit on success, and roll back and rethrow on any
 * exception. Before committing, most writes record an audit entry through
 * TransacaoRealizadaService, giving a category label, an action and the affected ids.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.ixverencao;
using BusinessObjects.service;
using BusinessObjects.dao;
using Domain.entity;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using BusinessObjects.manager;
using Domain.factory;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Holds no instance fields, so any state that calls share lives in the static WorkingUnit,
    /// SessionController and BaseIxverencaoDORNEVOService.EmExecucao.
    /// </summary>
    public class IxverencaoService : IIxverencaoService
    {
        #region Clientes/Fornecedores
        
        public ClienteFornecedorIxverendo ConsultaClienteFornecedor(string sessionId, int id)
        {
            // Runs outside the try, so an invalid session throws before Init and the finally block
            // never calls FinalizeWork.
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ClienteFornecedorIxverendoRepository().Consulta(id);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The guard skips FinalizeWork when Init failed and no database was obtained.
                if (WorkingUnit.GetDb() != null)
                    WorkingUnit.FinalizeWork();
            }
            
        }

        public int SalvaClienteFornecedor(string sessionId, ClienteFornecedorIxverendo clifor)
        {
            // Checked before session validation, so a null argument is rejected even when the
            // session is invalid.
            if (clifor == null)
                throw new Exception("Cliente/fornecedor nulo!");
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Validation runs inside the open transaction, so a validation error reaches the
                // catch and rolls back a transaction that has not written anything yet.
                clifor.Valida();
                // Must be read before Salva, because Id 0 is how a new record is recognised. After
                // the save, the same object's Id is logged and returned.
                var acao = clifor.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                new ClienteFornecedorIxverendoRepository().Salva(clifor);
                // Called after the save and before the commit, so a failure while logging sends
                // control to the catch, which rolls back the save as well.
                new TransacaoRealizadaService().Salva(sessionId, "CLIENTES E FORNECEDORES", acao, clifor.Id);
                WorkingUnit.CommitTransaction();
                return clifor.Id;
            }
            catch (Exception)
            {
                // Guarded like the finally block, so a failure inside Init does not try to roll
                // back a database that was never obtained.
                if (WorkingUnit.GetDb() != null)
                    WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                if (WorkingUnit.GetDb() != null)
                    WorkingUnit.FinalizeWork();
            }
            
        }

        public void ExcluiClienteFornecedor(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Deletes by id directly. Unlike the contract delete below, there is no lookup
                // that raises a not-found message first.
                new ClienteFornecedorIxverendoRepository().Exclui(id);
                new TransacaoRealizadaService().Salva(sessionId, "CLIENTES E FORNECEDORES", "EXCLUSÃO", id);
                WorkingUnit.CommitTransaction();
            }
            catch (Exception)
            {
                if (WorkingUnit.GetDb() != null)
                    WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                if (WorkingUnit.GetDb() != null)
                    WorkingUnit.FinalizeWork();
            }
        }

        #endregion Clientes/Fornecedores

        #region Contratos

        public ContratoDeServicos ConsultaContratoDeServicos(string sessionId, int idContrato)
        {   
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
             
                return new ContratoDeServicosRepository().Consulta(idContrato);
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

        public ContratoDeServicos SalvaContrato(string sessionId, ContratoDeServicos contrato)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Captured before saving for the same reason as in SalvaClienteFornecedor: a new
                // contract has Id 0.
                var acao = contrato.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                // Set on every contract saved through this operation, before linking and
                // validation, so both steps see the flag.
                contrato.Ixverencao = true;
                // Items are linked before Valida so that validation checks the contract together
                // with its linked items.
                contrato.VinculaItens();                               
                contrato.Valida();
                new ContratoDeServicosRepository().Salva(contrato);
                new TransacaoRealizadaService().Salva(sessionId, "CONTRATOS DE SERVIÇOS", acao, contrato.Id);
                WorkingUnit.CommitTransaction();
                // Returns a fresh repository read taken after the commit instead of the object the
                // caller passed in. The read is still inside the try, so if it fails, the catch
                // calls RollbackTransaction after the commit.
                return new ContratoDeServicosRepository().Consulta(contrato.Id);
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

        public void ExcluiContratoDeServicos(string sessionId, int idContrato)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The entity is loaded because Exclui takes the contract object rather than an id.
                // A missing contract gives a readable error, and the transaction is rolled back.
                var contrato = new ContratoDeServicosRepository().Consulta(idContrato);
                if(contrato == null)
                    throw new Exception("Contrato não localizado!");
                new ContratoDeServicosRepository().Exclui(contrato);
                new TransacaoRealizadaService().Salva(sessionId, "CONTRATOS DE SERVIÇOS", "EXCLUSÃO", contrato.Id);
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

        #endregion Contratos

        #region Movimentação Financeira

        public int SalvaLoteFinanceiro(string sessionId, LoteFinanceiro lote)
        {
            SessionController.ValidateSession(sessionId);
            #region validacao de acesso e se necessario executar
            try
            {   
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // Permission is checked inside the transaction, using the profile of the user
                // stored in the session and functionality code 399. A null result means the
                // profile lacks the permission, and the error message includes the user's name.
                var usuario = SessionController.GetSession(sessionId).Usuario;
                var permissao = new PermissaoPorFuncionalidadeRepository().ConsultaPermissao(usuario.IdPerfil, 399);
                if (permissao == null)
                    throw new Exception(string.Format("Operação não permitida ao perfil do usuário {0}!", usuario.Nome));

                // The order matters: validate, then save, then post the accounting entries with
                // Contabiliza, passing the same lote and the acting user.
                lote.Valida();
                new LoteFinanceiroRepository().Salva(lote);
                new LoteFinanceiroRepository().Contabiliza(lote, usuario);
                // Select is deferred, so ToArray and Count each enumerate lote.Lancamentos after
                // Salva has run and see the ids as they stand then. For example, a batch with
                // three entries logs three ids and returns 3.
                var ids = lote.Lancamentos.Select(lancamento => lancamento.Id);
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "INCLUSÃO", ids.ToArray());
                WorkingUnit.CommitTransaction();
                return ids.Count();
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
            #endregion
        }

        #endregion Movimentação Financeira

        #region Previsões de Contas a Receber

        public int SalvaPrevisoesDeContasAReceber(string sessionId, LoteDePrevisoesDeContasAReceber lote)
        {
            SessionController.ValidateSession(sessionId);
            #region validacao de acesso e se necessario executar
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var usuario = SessionController.GetSession(sessionId).Usuario;
                // Same permission pattern as SalvaLoteFinanceiro, but with functionality code 170.
                var permissao = new PermissaoPorFuncionalidadeRepository().ConsultaPermissao(usuario.IdPerfil, 170);
                if (permissao == null)
                    throw new Exception(string.Format("Operação não permitida ao perfil do usuário {0}!", usuario.Nome));

                lote.Valida();

                // Here the repository itself returns the ids of the created entries. Those ids are
                // logged, and their count is returned; for example, two forecasts return 2.
                var ids = new LoteDePrevisoesDeContasaReceberRepository().Salva(lote);
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "INCLUSÃO", ids.ToArray());

                WorkingUnit.CommitTransaction();
                return ids.Count;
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
            #endregion
        }

       

        public int ExcluiPrevisoesDeContasAReceber(string sessionId, int idCliente)
        {
            SessionController.ValidateSession(sessionId);
            #region validacao de acesso e se necessario executar
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                var usuario = SessionController.GetSession(sessionId).Usuario;
                // Uses functionality code 172. The permission check comes before the idCliente
                // check, so a user without permission gets the permission error even when no
                // client is given.
                var permissao = new PermissaoPorFuncionalidadeRepository().ConsultaPermissao(usuario.IdPerfil, 172);
                if (permissao == null)
                    throw new Exception(string.Format("Operação não permitida ao perfil do usuário {0}!", usuario.Nome));

                // A client id of 0 is treated as not supplied and is rejected before anything is
                // deleted.
                if (idCliente == 0)
                    throw new Exception("Identificador do cliente não informado!");

                // Deletes the client's forecasts and returns the ids of the entries removed. The
                // steps below use those ids rather than the deleted rows.
                var idsLancamentos = new LoteDePrevisoesDeContasaReceberRepository().Exclui(idCliente);

                // Finds the accounting entries linked to those ids under the "ContasAReceber" key
                // and deletes them in the same transaction. When no forecasts exist, the list is
                // empty, the audit entry gets an empty id array, and the method returns 0.
                var lancamentosContabeis = new LancamentoContabilRepository().Lista("ContasAReceber", idsLancamentos);
                new LancamentoContabilRepository().Exclui(lancamentosContabeis);

                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "EXCLUSÃO", idsLancamentos.ToArray());

                WorkingUnit.CommitTransaction();
                return idsLancamentos.Count;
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
            #endregion
        }
        #endregion Previsões de Contas a Receber

        #region Notas Fiscais

        public NotaFiscalDeServicos SalvaNotaFiscalDeServicos(string sessionId, NotaFiscalDeServicos nota)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // An IdAnoAgricola of 0 means no agricultural year was set. The year is then
                // looked up by emission date, or created if missing, before the invoice is saved.
                if (nota.IdAnoAgricola == 0)
                    nota.IdAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(nota.DataDeEmissao).Id;

                // The invoice is reassigned to the manager's return value, so every later step,
                // including the returned result, uses the saved object.
                nota = new NotaFiscalDeServicosManager().SalvaNota(nota);
                new FaturavelRepository().VinculaFaturaveis(nota);

                // Taxes for the invoice's company and all accounting accounts are indexed by Id
                // for the factories below. ToDictionary throws if two entries share an Id, and
                // that rolls back the whole emission.
                var listaDeImpostosCadastrados = new ImpostoDAO().Lista(nota.IdEmpresa).Select(imposto => imposto).ToDictionary(i => i.Id);
  
                var contasContabeisCadastradas =  new ContaContabilRepository().ListaContas().ToDictionary(c => c.Id);

                // A system parameter decides whether taxes get their own accounting entry.
                var contabilizaValorDeImpostos = new ParametroDeSistemaRepository().ValorDeParametroAsBool("CONTABILIZAR_IMPOSTOS_NFSE");

                var lancamentosContabeisDebito = new List<LancamentoContabilBO>();

                var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(nota.IdCliente);

                // The revenue entry is always created, whatever the parameter says.
                var lancamentoContabilCredito = new LancamentoContabilFactory().CriaLancamentoDeReceita(nota, cliente, listaDeImpostosCadastrados, contasContabeisCadastradas);
                lancamentosContabeisDebito.Add(lancamentoContabilCredito);
                // A tax entry is added only when taxes are due and the parameter is on. For
                // example, with ValorImpostosDevidos at 0 and the parameter true, only the revenue
                // entry is saved.
                if(nota.ValorImpostosDevidos > 0)
                {
                    if(contabilizaValorDeImpostos)
                    {                        
                        var lancamentoContabilDebito = new LancamentoContabilFactory().CriaLancamentoDeImpostos(nota, listaDeImpostosCadastrados, contasContabeisCadastradas);
                        lancamentosContabeisDebito.Add(lancamentoContabilDebito);
                    }
                }

                // Both entries are saved in one call, inside the same transaction as the invoice.
                new LancamentoContabilRepository().Salva(lancamentosContabeisDebito);

                // A receivable invoice (fatura) is generated only when a due date was given.
                // Without a due date, the service invoice is saved without one.
                if (nota.DataDeVencimento != null)
                {
                    var fatura = new FaturaFactory().Cria(nota);
                    new FaturaRepository().SalvaFatura(fatura);
                }

                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SERVIÇOS", "EMISSÃO", nota.Id);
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

        public void CancelaNotaFiscalDeServicos(string sessionId, string codigoDeVerificacao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The invoice is located by its verification code, not by id.
                var nota = new NotaFiscalDeServicosManager().Consulta(codigoDeVerificacao);

                var fatura = new FaturaRepository().ConsultaFatura(nota);
                if (fatura != null)
                {
                    // Any installment with an amount received blocks cancellation, and the message
                    // names the fatura so the user can replace the invoice there first.
                    var duplicatasBaixadas = fatura.Duplicatas.Where(duplicata => duplicata.ValorRecebido > 0);
                    if (duplicatasBaixadas.Any())
                        throw new Exception(string.Format("Nota Fiscal já recebida ou parcialmente recebida. É necessário substituí-la na fatura {0} antes do cancelamento!", fatura.Id));
                    // A fatura holding more than one item also blocks cancellation. Only a fatura
                    // whose single item is this invoice is deleted outright.
                    if (fatura.Itens.Count > 1)
                        throw new Exception("Nota Fiscal contida em uma fatura múltipla. É necessário removê-la da fatura antes do cancelamento!");
                    new FaturaRepository().ExcluiFatura(fatura.Id);
                }

                // The invoice is reloaded by Id after any fatura deletion, so CancelaNota works on
                // a fresh copy. Its result then drives the unlinking of billable items.
                nota = new NotaFiscalDeServicosManager().Consulta(nota.Id);
                nota = new NotaFiscalDeServicosManager().CancelaNota(nota);
                new FaturavelRepository().DesvinculaFaturaveis(nota);

                new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SERVIÇOS", "CANCELAMENTO", nota.Id);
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

        #endregion Notas Fiscais

        #region Ixverenção DORNEVO

        public ParametrosDeIxverencaoJMKBO ConsultaParametrosDeIxverencaoDORNEVO(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ParametrosDeIxverencaoDORNEVORepository().ConsultaParametros();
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

        public List<ParametrosDeIxverencaoJMKBO.Origem> ListaOrigensDeIxverencoes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ParametrosDeIxverencaoDORNEVORepository().ListaOrigens();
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

        public void SalvaParametrosDeIxverencaoDORNEVO(string sessionId, ParametrosDeIxverencaoJMKBO parametros)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                new ParametrosDeIxverencaoDORNEVORepository().SalvaParametros(parametros);
                // Logged with id 0, since the audit entry points to no single record id here.
                new TransacaoRealizadaService().Salva(sessionId, "PARÂMETROS DE IXVERENÇÃO DORNEVO", "ALTERAÇÃO", 0);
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
                // These calls sit in the finally block after FinalizeWork, so the three DORNEVO
                // schedules are reinitialised whether the save committed or was rolled back.
                AgendaManager.InicializaIxverencaoDORNEVOService();
                AgendaManager.InicializaRetornoFornecedoresDORNEVOService();
                AgendaManager.InicializaRetornoClientesDORNEVOService();
            }
        }

        public void TestaConexaoComBancoDeDadosDeOrigem(string sessionId, ParametrosDeIxverencaoJMKBO.Origem origem)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // Tests the connection described by the origin passed in, not by any stored
                // parameters, and opens no transaction.
                new TesteDeConexaoDORNEVOService().TestaConexaoComBancoDeDadosDeOrigem(origem);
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

        public List<Domain.dto.RegraDeContabilizacaoDeComprasJMKDTO> ListaRegrasDeContabilizacaoDeCompraDORNEVO(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new ParametrosDeIxverencaoDORNEVORepository().ListaRegrasDeContabilizacaoDeCompras();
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

        public List<Domain.proxy.LeituraDORNEVOProxy> ListaLeiturasDORNEVO(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                // The date range is passed through as given, with no check on its order.
                return new LeituraDORNEVORepository().ListaLeiturasProxy(dataInicial, dataFinal);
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

        public List<Domain.proxy.ExcecaoDORNEVOProxy> ListaExcecoesDORNEVO(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                return new LeituraDORNEVORepository().ListaExcecoesProxy();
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

        public int RealizaLeituraDORNEVOImediata(string sessionId)
        {
            SessionController.ValidateSession(sessionId);
            var iniciouLeitura = false;
            try
            {
                // The static flag is shared by every caller, so only one reading runs at a time. A
                // second call made while the flag is true is rejected with this message.
                if (BaseIxverencaoDORNEVOService.EmExecucao)
                    throw new Exception("Há uma leitura em execução no momento!");

                BaseIxverencaoDORNEVOService.EmExecucao = true;
                // Records that this call set the flag, so that the finally block clears it only
                // for the call that started the reading. A rejected call leaves another caller's
                // flag untouched.
                iniciouLeitura = true;
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // The reading runs in its own transaction, and its integer result is returned
                // after the commit.
                var result = new IxverencaoSobDemandaDORNEVOService().ExecutaIxverencao();
                WorkingUnit.CommitTransaction();
                return result;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                if (iniciouLeitura)
                    BaseIxverencaoDORNEVOService.EmExecucao = false;
                WorkingUnit.FinalizeWork();
            }
        }

        public void ReprocessaExcecoesDORNEVO(string sessionId, IEnumerable<int> idsExcecoes)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();
                // All the requested exceptions are reprocessed in one transaction, so a failure on
                // any of them rolls back the whole batch.
                new IxverencaoDeExcecoesDORNEVOService().ExecutaReixverencao(idsExcecoes);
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

        #endregion Ixverenção DORNEVO
    }
}
