/*
 * Session-checked entry points for inventory records and movements. Each public method validates
 * the caller's session, opens a WorkingUnit for that session, hands the work to repositories,
 * managers, builders or factories, and calls WorkingUnit.FinalizeWork in a finally block. Read
 * methods run without a transaction. Write methods wrap their work in StartTransaction and
 * CommitTransaction, and on any exception they call RollbackTransaction and rethrow. Most writes
 * also record an entry through TransacaoRealizadaService inside the same transaction, so if that
 * call throws, the data change is rolled back with it. Several balance queries run
 * RecalculadorDeFichaDeEstoque before reading, and several movement-changing writes pass the
 * affected movements to SaldoDeEstoqueRepository.Valida before committing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Domain.proxy;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// The class holds no fields, and every call builds fresh repository, factory and service
    /// objects. None of them is handed a connection or a transaction, so the steps of one call are
    /// tied together only by the WorkingUnit calls placed around them.
    /// </summary>
    public class EstoquesService : IEstoquesService
    {
        /// <summary>
        /// Read-only. No transaction is started, and the catch only rethrows. The result comes
        /// straight from GrupoDeEstoqueRepository.ListaGrupos, and FinalizeWork runs on both the
        /// success and the failure path.
        /// </summary>
        public List<GrupoDeEstoqueBO> ListaGruposDeEstoque(string sessionId)
        {
            // Session validation sits before the try, so if it throws, neither Init nor
            // FinalizeWork runs. Every method in this class keeps that order; moving the call
            // inside the try would make FinalizeWork run for a work unit that was never
            // initialised.
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new GrupoDeEstoqueRepository().ListaGrupos();
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its original stack trace, and
                // the finally block still runs afterwards.
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// The returned IdentificadorDTO carries the Id and TimeStamp read from grupo after
        /// SalvaGrupo has run, so the caller receives whatever values the object holds once the
        /// repository is done with it.
        /// </summary>
        public IdentificadorDTO SalvaGrupoDeEstoque(string sessionId, GrupoDeEstoqueBO grupo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Evaluated before SalvaGrupo, from the Id as the caller sent it. An Id of 0 logs
                // "INCLUSÃO"; any other value, such as 17, logs "ALTERAÇÃO".
                var tipoDeTransacao = grupo.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new GrupoDeEstoqueRepository().SalvaGrupo(grupo);
                // The log entry is written inside the same transaction as the save, so if it
                // throws, the catch rolls back the group change too. It reads grupo.Id after the
                // save, not at the point where the label was chosen.
                new TransacaoRealizadaService().Salva(sessionId, "GRUPOS DE ESTOQUE", tipoDeTransacao, grupo.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(grupo.Id, grupo.TimeStamp);
            }
            catch (Exception)
            {
                // The rollback happens before the exception leaves the method, and FinalizeWork in
                // the finally runs after both.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes by id and logs "EXCLUSÃO" for that same id in one transaction. This method makes
        /// no check on the group's contents; ExcluiGrupo is the only step before the log entry.
        /// </summary>
        public void ExcluiGrupoDeEstoque(string sessionId, int idGrupo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new GrupoDeEstoqueRepository().ExcluiGrupo(idGrupo);
                new TransacaoRealizadaService().Salva(sessionId, "GRUPOS DE ESTOQUE", "EXCLUSÃO", idGrupo);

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
        /// No filter is passed to ListaItens here. ListaItensDeEstoqueDoGrupo below narrows the
        /// list by group id.
        /// </summary>
        public List<ItemDeEstoqueBO> ListaItensDeEstoque(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ItemDeEstoqueRepository().ListaItens();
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
        /// idGrupo is passed through unchanged; this method does not validate it.
        /// </summary>
        public List<ItemDeEstoqueBO> ListaItensDeEstoqueDoGrupo(string sessionId, int idGrupo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ItemDeEstoqueRepository().ListaItensDoGrupo(idGrupo);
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
        /// Same delete-then-log shape as ExcluiGrupoDeEstoque, with "ITENS DE ESTOQUE" as the
        /// screen name recorded in the log.
        /// </summary>
        public void ExcluiItemDeEstoque(string sessionId, int idItem)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ItemDeEstoqueRepository().ExcluiItem(idItem);
                new TransacaoRealizadaService().Salva(sessionId, "ITENS DE ESTOQUE", "EXCLUSÃO", idItem);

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
        /// Mirrors SalvaGrupoDeEstoque. An Id of 0 logs "INCLUSÃO" and any other Id logs
        /// "ALTERAÇÃO". The returned IdentificadorDTO reads item.Id and item.TimeStamp after
        /// SalvaItem has run.
        /// </summary>
        public IdentificadorDTO SalvaItemDeEstoque(string sessionId, ItemDeEstoqueBO item)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var tipoDeTransacao = item.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new ItemDeEstoqueRepository().SalvaItem(item);
                new TransacaoRealizadaService().Salva(sessionId, "ITENS DE ESTOQUE", tipoDeTransacao, item.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(item.Id, item.TimeStamp);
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
        /// Uses the same repository type as ListaItensDeEstoque. All of the selection happens
        /// inside ListaProdutosNaoAgricolas.
        /// </summary>
        public List<ItemDeEstoqueBO> ListaProdutosNaoAgricolas(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new ItemDeEstoqueRepository().ListaProdutosNaoAgricolas();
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

        public List<UnidadeDeMedidaBO> ListaUnidadesDeMedida(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new UnidadeDeMedidaRepository().ListaUnidades();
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
        /// Same label rule and return shape as the other saves. The label is taken from unidade.Id
        /// before SalvaUnidade runs, and the DTO is built from the object after it.
        /// </summary>
        public IdentificadorDTO SalvaUnidadeDeMedida(string sessionId, UnidadeDeMedidaBO unidade)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var tipoDeTransacao = unidade.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new UnidadeDeMedidaRepository().SalvaUnidade(unidade);
                new TransacaoRealizadaService().Salva(sessionId, "UNIDADES DE MEDIDA", tipoDeTransacao, unidade.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(unidade.Id, unidade.TimeStamp);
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
        /// Delete-then-log in one transaction, under the screen name "UNIDADES DE MEDIDA".
        /// </summary>
        public void ExcluiUnidadeDeMedida(string sessionId, int idUnidade)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new UnidadeDeMedidaRepository().ExcluiUnidade(idUnidade);
                new TransacaoRealizadaService().Salva(sessionId, "UNIDADES DE MEDIDA", "EXCLUSÃO", idUnidade);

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
        /// Returns a single UnidadesDeMedidaDeFornecedorDTO for one idFornecedor rather than a
        /// list. Its nested Item type is what SalvaUnidadeDeMedidaDeFornecedor accepts.
        /// </summary>
        public UnidadesDeMedidaDeFornecedorDTO ListaUnidadesDeMedidaDeFornecedor(string sessionId, int idFornecedor)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new UnidadeDeMedidaDeFornecedorRepository().ListaUnidades(idFornecedor);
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
        /// Runs the save inside a transaction but records no TransacaoRealizadaService entry and
        /// returns nothing, so the caller gets back no id or timestamp.
        /// </summary>
        public void SalvaUnidadeDeMedidaDeFornecedor(string sessionId, UnidadesDeMedidaDeFornecedorDTO.Item unidade)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new UnidadeDeMedidaDeFornecedorRepository().SalvaUnidade(unidade);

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
        /// Returns the unfiltered ListaLocais result. The permitted-locations variant below is a
        /// separate repository call.
        /// </summary>
        public List<LocalDeArmazenagemBO> ListaLocaisDeArmazenagem(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new LocalDeArmazenagemRepository().ListaLocais();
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
        /// The same ListaLocaisPermitidos call also supplies the locations used by
        /// SalvaLancamentoDeQuebrasTecnicas.
        /// </summary>
        public List<LocalDeArmazenagemBO> ListaLocaisDeArmazenagemPermitidos(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new LocalDeArmazenagemRepository().ListaLocaisPermitidos();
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
        /// Same pattern as the other saves: the label comes from the incoming Id, and the log entry
        /// and returned DTO come from the object after SalvaLocal.
        /// </summary>
        public IdentificadorDTO SalvaLocalDeArmazenagem(string sessionId, LocalDeArmazenagemBO localDeArmazenagem)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var tipoDeTransacao = localDeArmazenagem.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                new LocalDeArmazenagemRepository().SalvaLocal(localDeArmazenagem);
                new TransacaoRealizadaService().Salva(sessionId, "LOCAIS DE ARMAZENAGEM", tipoDeTransacao, localDeArmazenagem.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(localDeArmazenagem.Id, localDeArmazenagem.TimeStamp);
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
        /// Returns true only after the commit. Every failure path rethrows, so a caller never
        /// receives false from this method.
        /// </summary>
        public Boolean ExcluiLocalDeArmazenagem(string sessionId, int idLocal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new LocalDeArmazenagemRepository().ExcluiLocal(idLocal);
                new TransacaoRealizadaService().Salva(sessionId, "LOCAIS DE ARMAZENAGEM", "EXCLUSÃO", idLocal);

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
        /// The parameterless Recalcula runs before MontaRelatorio, so the report is built only
        /// after the recalculation has finished. This method does not wrap either call in
        /// StartTransaction or CommitTransaction.
        /// </summary>
        public RelatorioDeEstoqueDTO ConsultaRelatorioDeEstoque(string sessionId, FiltroDoRelatorioDeEstoqueDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                new RecalculadorDeFichaDeEstoque().Recalcula();

                return new RelatorioDeEstoqueBuilder().MontaRelatorio(filtro);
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
        /// The same idsLocaisDeArmazenagem and idItemDeEstoque are given to both the recalculation
        /// and ListaSaldos. dataDeReferencia is passed only to the balance query.
        /// </summary>
        public List<SaldoEmEstoquePorLocalDTO> ListaSaldosEmEstoquePorLocal(string sessionId,
            IEnumerable<int> idsLocaisDeArmazenagem, int idItemDeEstoque, DateTime dataDeReferencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                new RecalculadorDeFichaDeEstoque().Recalcula(idsLocaisDeArmazenagem, idItemDeEstoque);

                return new SaldosEmEstoquePorLocalBuilder().ListaSaldos(idsLocaisDeArmazenagem, idItemDeEstoque, dataDeReferencia);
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
        /// Saves through MovimentoDeEstoqueManager and logs implantacao.IdMovimento, read after
        /// Salva. The transaction type is always "INCLUSÃO", because this method has no edit
        /// branch.
        /// </summary>
        public void SalvaImplantacaoDeEstoque(string sessionId, ImplantacaoDeEstoqueDTO implantacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new MovimentoDeEstoqueManager().Salva(implantacao);
                new TransacaoRealizadaService().Salva(sessionId, "IMPLANTAÇÃO DE SALDO", "INCLUSÃO", implantacao.IdMovimento);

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
        /// Recalcula receives only the location and the item. numeroDoLote is applied only in the
        /// balance query that follows.
        /// </summary>
        public SaldoDeEstoqueBO ConsultaSaldoAtual(string sessionId, int idLocal, int idItem, string numeroDoLote)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                new RecalculadorDeFichaDeEstoque().Recalcula(idLocal, idItem);

                return new SaldoDeEstoqueRepository().ConsultaSaldoAtual(idLocal, idItem, numeroDoLote);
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
        /// The session user's id goes only to the balance query. Recalcula receives just the item
        /// id.
        /// </summary>
        public List<SaldoDeEstoqueBO> ListaSaldosDeEstoqueDoItem(string sessionId, int idItem, DateTime dataReferencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;

                new RecalculadorDeFichaDeEstoque().Recalcula(idItem);

                return new SaldoDeEstoqueRepository().ListaSaldosDoItem(idItem, idUsuario, dataReferencia);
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
        /// Returns the repository result unchanged. ExcluiRequisicaoDeMaterial treats a null result
        /// from the same call as a possible outcome.
        /// </summary>
        public RequisicaoDeMaterialBO ConsultaRequisicaoDeMaterial(string sessionId, int idRequisicao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RequisicaoDeMaterialRepository().ConsultaRequisicao(idRequisicao);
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
        /// The filter DTO is passed through untouched; all filtering happens in ListaRequisicoes.
        /// </summary>
        public List<RequisicaoDeMaterialProxy> ListaRequisicoesDeMateriais(string sessionId, FiltroDeRequisicoesDeMateriaisDTO filtro)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RequisicaoDeMaterialRepository().ListaRequisicoes(filtro);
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
        /// Runs in this order: choose the label, optionally check the horimeter readings, assign
        /// the year, save, log, commit. Any check that throws rolls back before anything is
        /// committed.
        /// </summary>
        public IdentificadorDTO SalvaRequisicaoDeMaterial(string sessionId, RequisicaoDeMaterialBO requisicao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var tipoDeTransacao = requisicao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // The parameter is read inside the transaction on every save. When it is false,
                // the reading check below is skipped entirely.
                var valida_horimetro_manutencoes = new ParametroDeSistemaRepository().ValorDeParametroAsBool("HORIMETRO_OBRIGATORIO_MANUTENCOES");

                // Because of the short-circuiting &&, ManutencoesDeAtivoFixo is only enumerated
                // when the parameter is on. With the parameter on, an empty collection also skips
                // the check.
                if (valida_horimetro_manutencoes && requisicao.ManutencoesDeAtivoFixo.Any())
                {
                    var manutencoes = requisicao.ManutencoesDeAtivoFixo;

                    // IdItemDeImobilizado is nullable, and .Value throws InvalidOperationException
                    // for an entry without it, which rolls back the save. Distinct keeps one id
                    // per asset item: entries for items 5, 5 and 9 give [5, 9].
                    var idsItens = manutencoes.Select(m => m.IdItemDeImobilizado.Value).Distinct().ToList();

                    // ToDictionary keys on h.Item.Id, so at most one history may come back per
                    // item. A repeated Item.Id throws ArgumentException and aborts the save.
                    var historicos = new HistoricoDeHorimetroOdometroRepository().ListaHistoricos(idsItens)
                        .ToDictionary(h => h.Item.Id);

                    foreach (var manutencao in manutencoes)
                    {
                        // Items with no history are skipped, not rejected. If a history exists
                        // only for item 5, both entries for item 5 are checked against
                        // DataDeEmissao and their own LeituraHorimetro, and the entry for item 9
                        // passes unchecked.
                        if (historicos.ContainsKey(manutencao.IdItemDeImobilizado.Value))
                        {
                            var historico = historicos[manutencao.IdItemDeImobilizado.Value];

                            historico.Valida(requisicao.DataDeEmissao, manutencao.LeituraHorimetro);
                        }
                    }
                }

                // The comparison is an exact, case- and accent-sensitive string match. Any other
                // value, including null, enters the branch and overwrites IdAnoAgricola with the
                // Id returned by ConsultaOuCriaAno for DataDeEmissao. The value "Agrícola" keeps
                // whatever IdAnoAgricola the caller sent.
                var vertical = new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL");

                if (vertical != "Agrícola")
                {
                    requisicao.IdAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(requisicao.DataDeEmissao).Id;
                }

                // The save runs after the reading check and the year assignment, so the stored
                // requisition carries the IdAnoAgricola set above.
                new RequisicaoDeMaterialRepository().SalvaRequisicao(requisicao);
                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE MATERIAIS", tipoDeTransacao, requisicao.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(requisicao.Id, requisicao.TimeStamp);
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
        /// A requisition with any Movimentos is refused with an exception before anything is
        /// deleted. A null lookup result skips that check and still calls ExcluiRequisicao and logs
        /// "EXCLUSÃO" for the id.
        /// </summary>
        public void ExcluiRequisicaoDeMaterial(string sessionId, int idRequisicao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var requisicao = new RequisicaoDeMaterialRepository().ConsultaRequisicao(idRequisicao);

                if (requisicao != null && requisicao.Movimentos.Any())
                    throw new Exception("A requisição não pode ser excluída porque possui retiradas " +
                                        "e/ou devoluções!");

                new RequisicaoDeMaterialRepository().ExcluiRequisicao(idRequisicao);
                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE MATERIAIS", "EXCLUSÃO", idRequisicao);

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
        /// The movements are loaded while they still exist and are then deleted. Those loaded
        /// copies are what Valida receives, so Lista has to stay ahead of ExcluiMovimentos.
        /// </summary>
        public void ExcluiMovimentosDeRequisicaoDeMaterial(string sessionId, int idRequisicao, IEnumerable<int> idsMovimentos)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var movimentos = new MovimentoDeEstoqueRepository().Lista(idsMovimentos);

                new RequisicaoDeMaterialRepository().ExcluiMovimentos(idsMovimentos);
                new SaldoDeEstoqueRepository().Valida(movimentos);
                // Accounting entries are removed by the "MovimentoDeEstoque" key and the same
                // movement ids. The log entry records idRequisicao, not the movement ids.
                new LancamentoContabilRepository().Exclui("MovimentoDeEstoque", idsMovimentos);
                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE MATERIAIS", "EXCLUSÃO DE MOVIMENTOS",
                    idRequisicao);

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
        /// GetSession runs inside the try, so a failure while reading the approving user's id also
        /// goes through the rollback.
        /// </summary>
        public void AprovaRequisicaoDeMaterial(string sessionId, int idRequisicao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;

                new RequisicaoDeMaterialRepository().AprovaRequisicao(idRequisicao, idUsuario);
                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE MATERIAIS", "APROVAÇÃO", idRequisicao);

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
        /// Closing and reopening below share the same shape; only the repository call and the
        /// logged type change.
        /// </summary>
        public void EncerraRequisicaoDeMaterial(string sessionId, int idRequisicao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new RequisicaoDeMaterialRepository().EncerraRequisicao(idRequisicao);
                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE MATERIAIS", "ENCERRAMENTO", idRequisicao);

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

        public void ReabreRequisicaoDeMaterial(string sessionId, int idRequisicao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new RequisicaoDeMaterialRepository().ReabreRequisicao(idRequisicao);
                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE MATERIAIS", "REABERTURA", idRequisicao);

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
        /// No filter is passed; the list of names comes directly from the repository.
        /// </summary>
        public List<String> ListaNomesDeRequisitantes(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RequisicaoDeMaterialRepository().ListaNomesDeRequisitantes();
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
        /// Everything the two factories need is loaded first. Movements are then created, saved and
        /// validated before the accounting entries are built, so the accounting factory only sees
        /// movements that were saved and passed Valida.
        /// </summary>
        public void SalvaRetiradaDeEstoque(string sessionId, RetiradaDeMaterialBO retirada)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The session is looked up once, and only its user id is used below.
                var session = SessionController.GetSession(sessionId);
                var idUsuario = session.Usuario.Id;

                var requisicao = new RequisicaoDeMaterialRepository().ConsultaRequisicao(retirada.IdRequisicaoDeMaterial);
                var localDeArmazenagem = new LocalDeArmazenagemRepository().ConsultaLocal(retirada.IdLocalDeArmazenagem);
                // The distinct item ids drive both the item and balance lookups. Movements for
                // items 3, 3 and 8 load items [3, 8]. Group ids are then deduplicated the same way
                // from the loaded items.
                var idsItens = retirada.Movimentos.Select(m => m.IdItem).Distinct().ToList();
                var itens = new ItemDeEstoqueRepository().ListaItens(idsItens);
                var idsGrupos = itens.Select(i => i.IdGrupo).Distinct().ToList();
                var grupos = new GrupoDeEstoqueRepository().ListaGrupos(idsGrupos);
                // Current balances are read at the withdrawal's storage location. The factory
                // below receives that same location id, and the accounting entries further down
                // use that location too.
                var saldos = new SaldoDeEstoqueRepository().ListaSaldosAtuaisDoLocal(retirada.IdLocalDeArmazenagem, idsItens);

                // The factory receives the balances read at the withdrawal's location. Valida runs
                // after Salva; if it throws, the rollback removes the movements that were just
                // saved.
                var novosMovimentos = new MovimentoDeEstoqueFactory().Cria(retirada, retirada.IdLocalDeArmazenagem,
                    itens, saldos, idUsuario);

                new MovimentoDeEstoqueRepository().Salva(novosMovimentos);
                new SaldoDeEstoqueRepository().Valida(novosMovimentos);

                // The same requisicao, localDeArmazenagem, items and groups loaded at the start
                // feed the accounting entries, so each lookup happens once per call.
                var novosLancamentosContabeis = new LancamentoContabilFactory().Cria(retirada, requisicao,localDeArmazenagem,
                    novosMovimentos, itens, grupos);

                new LancamentoContabilRepository().Salva(novosLancamentosContabeis);

                // Ids are read after Salva, and the log call takes the whole array, so a
                // withdrawal with several movements is logged under each of their ids.
                var idsMovimentos = novosMovimentos.Select(m => m.Id).ToArray();

                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE MATERIAIS", "RETIRADA", idsMovimentos);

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
        /// Unlike the withdrawal, no current balances are read and Valida is not called. The
        /// movement factory receives the requisicao instead of a location id and balances.
        /// </summary>
        public void SalvaDevolucaoDeEstoque(string sessionId, DevolucaoDeMaterialBO devolucao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                var requisicao = new RequisicaoDeMaterialRepository().ConsultaRequisicao(devolucao.IdRequisicaoDeMaterial);
                var localDeArmazenagem = new LocalDeArmazenagemRepository().ConsultaLocal(devolucao.IdLocalDeArmazenagem);
                var idsItens = devolucao.Movimentos.Select(m => m.IdItem).Distinct().ToList();
                var itens = new ItemDeEstoqueRepository().ListaItens(idsItens);
                var idsGrupos = itens.Select(i => i.IdGrupo).Distinct().ToList();
                var grupos = new GrupoDeEstoqueRepository().ListaGrupos(idsGrupos);

                var novosMovimentos = new MovimentoDeEstoqueFactory().Cria(devolucao, requisicao, itens, idUsuario);

                new MovimentoDeEstoqueRepository().Salva(novosMovimentos);

                var novosLancamentosContabeis = new LancamentoContabilFactory().Cria(devolucao, requisicao, localDeArmazenagem,
                    novosMovimentos, itens, grupos);

                new LancamentoContabilRepository().Salva(novosLancamentosContabeis);

                // As in the withdrawal, every movement id from this return is logged under
                // "DEVOLUÇÃO".
                var idsMovimentos = novosMovimentos.Select(m => m.Id).ToArray();

                new TransacaoRealizadaService().Salva(sessionId, "REQUISIÇÕES DE MATERIAIS", "DEVOLUÇÃO", idsMovimentos);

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
        /// Both filters go to MovimentoDeEstoqueManager rather than to a repository.
        /// </summary>
        public List<MovimentoDeEstoque> ListaRetiradasSemRequisicao(string sessionId, int idItem, int idLocal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentoDeEstoqueManager().ListaRetiradasSemRequisicao(idItem, idLocal);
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

        public MovimentoDeEstoque ConsultaMovimentoDeEstoque(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentoDeEstoqueManager().Consulta(id);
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
        /// The caller chooses the log's screen name and transaction type. The as cast yields null
        /// if the manager returns another type; movimento.Id then throws NullReferenceException,
        /// and the save is rolled back.
        /// </summary>
        public MovimentoDeEstoque SalvaMovimentoDeEstoque(string sessionId, MovimentoDeEstoque movimento,
            string nomeDaTela, string tipoDeTransacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                movimento = new MovimentoDeEstoqueManager().Salva(movimento) as MovimentoDeEstoque;

                new TransacaoRealizadaService().Salva(sessionId, nomeDaTela, tipoDeTransacao, movimento.Id);

                WorkingUnit.CommitTransaction();

                return movimento;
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
        /// The builder receives the session user's id along with the period limits.
        /// </summary>
        public List<MovimentoDeEstoqueProxy> ListaMovimentosDeEstoquePorPeriodo(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                Session session = SessionController.GetSession(sessionId);
                return new RelatorioDeMovimentacaoDeEstoqueBuilder().
                    MontaRelatorio(session.Usuario.Id, dataInicial, dataFinal);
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
        /// The two ListaLotes overloads differ only in whether a location narrows the lots
        /// returned.
        /// </summary>
        public List<string> ListaLotesDoLocalEItem(string sessionId, int idLocalDeArmazenagem, int idItemDeEstoque)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentoDeEstoqueRepository().ListaLotes(idLocalDeArmazenagem, idItemDeEstoque);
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

        public List<string> ListaLotesDoItem(string sessionId, int idItemDeEstoque)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentoDeEstoqueRepository().ListaLotes(idItemDeEstoque);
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

        public AjusteDeEstoque ConsultaAjusteDeEstoque(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new AjusteDeEstoqueRepository().Consulta(id);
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
        /// The session user's id goes to AjusteDeEstoqueRepository.Salva. ajuste.LancamentoContabil
        /// is read after that save, so whatever the repository set on it is saved as well.
        /// </summary>
        public void SalvaAjusteDeEstoque(string sessionId, AjusteDeEstoque ajuste)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var tipoDeTransacao = ajuste.Id == 0
                    ? "INCLUSÃO"
                    : "ALTERAÇÃO";

                new AjusteDeEstoqueRepository().Salva(ajuste, SessionController.GetSession(sessionId).Usuario.Id);
                new LancamentoContabilRepository().Salva(ajuste.LancamentoContabil);
                new TransacaoRealizadaService().Salva(sessionId, "AJUSTE DE ESTOQUE", tipoDeTransacao, ajuste.Id);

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
        /// Accounting entries are deleted first, keyed by "MovimentoDeEstoque" and the adjustment
        /// id itself, through LancamentoContabilDAO rather than the repository used elsewhere. No
        /// balance Valida runs on this path.
        /// </summary>
        public void ExcluiAjusteDeEstoque(string sessionId, int id)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new LancamentoContabilDAO().Exclui("MovimentoDeEstoque", id);
                new AjusteDeEstoqueRepository().Exclui(id);
                new TransacaoRealizadaService().Salva(sessionId, "AJUSTE DE ESTOQUE", "EXCLUSÃO", id);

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

        public TransferenciaDeEstoqueBO ConsultaTransferenciaDeEstoque(string sessionId, int idTransferencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new TransferenciaDeEstoqueRepository().Consulta(idTransferencia);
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
        /// The origin location, destination location and item are loaded onto the object before
        /// Valida, so the validation works on the loaded records. The
        /// PERMITE_TRANSFERENCIAS_ENTRE_EMPRESAS flag is passed in as its only argument.
        /// </summary>
        public void SalvaTransferenciaDeEstoque(string sessionId, TransferenciaDeEstoqueBO transferencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                transferencia.LocalDeOrigem = new LocalDeArmazenagemRepository().ConsultaLocal(transferencia.IdLocalDeOrigem);
                transferencia.LocalDeDestino = new LocalDeArmazenagemRepository().ConsultaLocal(transferencia.IdLocalDeDestino);
                transferencia.ItemDeEstoque = new ItemDeEstoqueRepository().ConsultaItem(transferencia.IdItemDeEstoque);

                var permite_transferencias_entre_empresas = new ParametroDeSistemaRepository()
                    .ValorDeParametroAsBool("PERMITE_TRANSFERENCIAS_ENTRE_EMPRESAS");

                // Valida runs before any movement or record is written, so a rejected transfer
                // leaves only reads behind.
                transferencia.Valida(permite_transferencias_entre_empresas);

                var tipoDeTransacao = transferencia.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                var movimentosExistentes = new List<MovimentoDeEstoqueBO>();

                // On an edit, the transfer's old movements are loaded and then deleted before the
                // new ones are built, so the origin balance below is read after their removal.
                if (tipoDeTransacao == "ALTERAÇÃO")
                {
                    movimentosExistentes.AddRange(new MovimentoDeEstoqueRepository().Lista("Transferência", transferencia.Id));
                    new MovimentoDeEstoqueRepository().ExcluiMovimentos("Transferência", transferencia.Id);
                }

                new TransferenciaDeEstoqueRepository().Salva(transferencia);

                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;

                // The balance is read for the origin location, the item and the lot, and it is
                // handed to the factory that builds the new movements.
                var saldo = new SaldoDeEstoqueRepository().ConsultaSaldoAtual(transferencia.IdLocalDeOrigem,
                    transferencia.IdItemDeEstoque, transferencia.NumeroDoLote);

                var novosMovimentos = new MovimentoDeEstoqueFactory().Cria(transferencia, saldo, idUsuario);

                new MovimentoDeEstoqueRepository().Salva(novosMovimentos);

                // Old and new movements are validated together. An edit that deleted two old
                // movements and created two new ones passes all four in one Valida call.
                movimentosExistentes.AddRange(novosMovimentos);

                new SaldoDeEstoqueRepository().Valida(movimentosExistentes);

                new TransacaoRealizadaService().Salva(sessionId, "TRANSFERÊNCIA DE ESTOQUE", tipoDeTransacao,
                    transferencia.Id);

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
        /// The movements are listed before deletion so that Valida receives them. The transfer
        /// record is deleted after its movements and before validation.
        /// </summary>
        public void ExcluiTransferenciaDeEstoque(string sessionId, int idTransferencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var movimentosExistentes = new MovimentoDeEstoqueRepository().Lista("Transferência", idTransferencia);

                new MovimentoDeEstoqueRepository().ExcluiMovimentos("Transferência", idTransferencia);
                new TransferenciaDeEstoqueRepository().Exclui(idTransferencia);
                new SaldoDeEstoqueRepository().Valida(movimentosExistentes);
                new TransacaoRealizadaService().Salva(sessionId, "TRANSFERÊNCIA DE ESTOQUE", "EXCLUSÃO", idTransferencia);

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
        /// Only the session user's id is passed; the repository decides which stock cards belong to
        /// that user.
        /// </summary>
        public List<FichaDeEstoqueProxy> ListaFichasDeEstoqueProxy(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;

                return new FichaDeEstoqueRepository().ListaFichasProxy(idUsuario);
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
        /// Recalcula for the location and item runs before the query. The last ConsultaFicha
        /// argument is false here and true in RecalculaFicha.
        /// </summary>
        public FichaDeEstoque ConsultaFichaDeEstoque(string sessionId, DateTime? dataInicial, DateTime? dataFinal,
            int idLocalDeArmazenagem, int idItemDeEstoque, string numeroDoLote)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                new RecalculadorDeFichaDeEstoque().Recalcula(idLocalDeArmazenagem, idItemDeEstoque);
                
                return new FichaDeEstoqueRepository().ConsultaFicha(dataInicial, dataFinal, idLocalDeArmazenagem,
                    idItemDeEstoque, numeroDoLote, false);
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
        /// Loads the stock card with the final flag set to true inside a transaction, refuses cards
        /// that start on or before the accounting closing date, recalculates that card, and logs
        /// the action with no record id.
        /// </summary>
        public FichaDeEstoque RecalculaFichaDeEstoque(string sessionId, DateTime? dataInicial, DateTime? dataFinal,
            int idLocalDeArmazenagem, int idItemDeEstoque, string numeroDoLote)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var ficha = new FichaDeEstoqueRepository().ConsultaFicha(dataInicial, dataFinal,
                    idLocalDeArmazenagem,
                    idItemDeEstoque, numeroDoLote, true);

                var dataFechamento =
                    new ParametroDeSistemaRepository().ValorDeParametroAsNullableDateTime("DATA_FECHAMENTO_CONTABIL");

                // The check applies only when both dates have values. A null DataInicial or an
                // empty DATA_FECHAMENTO_CONTABIL lets the recalculation go ahead.
                if (ficha.DataInicial != null && dataFechamento != null)
                {
                    // DateTime.Compare includes the time of day. A DataInicial equal to the
                    // closing value returns 0 and is refused, while one ten hours after a midnight
                    // closing value compares greater and proceeds. The message formats the date as
                    // dd/MM/yyyy.
                    if (DateTime.Compare(ficha.DataInicial.Value, dataFechamento.Value) <= 0)
                    {
                        throw new Exception($"Contabilidade encerrada em {dataFechamento.Value.ToString("dd/MM/yyyy")}!");
                    }
                }

                new RecalculadorDeFichaDeEstoque().Recalcula(ficha);
                // This overload of Salva takes no record id, only the screen name and the type.
                new TransacaoRealizadaService().Salva(sessionId, "FICHA DE ESTOQUE", "RECÁLCULO");

                WorkingUnit.CommitTransaction();

                return ficha;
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
        /// The direct cast throws InvalidCastException if the manager returns another type, which
        /// rolls back the save. SalvaMovimentoDeEstoque uses as instead.
        /// </summary>
        public Adiantamento SalvaAdiantamento(string sessionId, Adiantamento adiantamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var tipoDeTransacao = adiantamento.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                adiantamento = (Adiantamento) new MovimentoDeEstoqueManager().Salva(adiantamento);

                new TransacaoRealizadaService().Salva(sessionId, "ADIANTAMENTOS", tipoDeTransacao, adiantamento.Id);

                WorkingUnit.CommitTransaction();

                return adiantamento;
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

        public List<BeneficiamentoProxy> ListaBeneficiamentos(string sessionId, DateTime? dataInicial, DateTime? dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Both dates are nullable and are passed through as-is; how a null limit is
                // treated is up to ListaBeneficiamentos.
                return new BeneficiamentoRepository().ListaBeneficiamentos(dataInicial, dataFinal);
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

        public BeneficiamentoBO ConsultaBeneficiamento(string sessionId, int idBeneficiamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new BeneficiamentoRepository().ConsultaBeneficiamento(idBeneficiamento);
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
        /// Loads everything the validation and factories use, removes the previous movements and
        /// accounting entries on an edit, saves, creates and validates the new movements, then
        /// builds one accounting entry from them.
        /// </summary>
        public IdentificadorDTO SalvaBeneficiamento(string sessionId, BeneficiamentoBO beneficiamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The raw material's location, item, group and unit are attached to the object
                // before Valida, so validation sees the loaded records.
                beneficiamento.LocalDeArmazenagemDaMateriaPrima =
                    new LocalDeArmazenagemRepository().ConsultaLocal(beneficiamento.IdLocalDeArmazenagemDaMateriaPrima);
                beneficiamento.MateriaPrima =
                    new ItemDeEstoqueRepository().ConsultaItem(beneficiamento.IdMateriaPrima);
                beneficiamento.MateriaPrima.Grupo =
                    new GrupoDeEstoqueRepository().ConsultaGrupo(beneficiamento.MateriaPrima.IdGrupo);
                beneficiamento.MateriaPrima.Unidade =
                    new UnidadeDeMedidaRepository().ConsultaUnidade(beneficiamento.MateriaPrima.IdUnidade);

                // Each product triggers three lookups (item, group, location), so N products add
                // 3N repository calls.
                foreach (var produto in beneficiamento.Produtos)
                {
                    produto.ItemDeEstoque = new ItemDeEstoqueRepository().ConsultaItem(produto.IdItemDeEstoque);
                    produto.ItemDeEstoque.Grupo =
                        new GrupoDeEstoqueRepository().ConsultaGrupo(produto.ItemDeEstoque.IdGrupo);
                    produto.LocalDeArmazenagem =
                        new LocalDeArmazenagemRepository().ConsultaLocal(produto.IdLocalDeArmazenagem);
                }

                beneficiamento.Valida();

                var tipoDeTransacao = beneficiamento.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                var movimentosExistentes = new List<MovimentoDeEstoqueBO>();

                // On an edit, existing movements are kept in memory for Valida and then deleted.
                // The second block removes the accounting entries keyed "Beneficiamento". Both
                // steps run before the record itself is saved.
                if (tipoDeTransacao == "ALTERAÇÃO")
                {
                    movimentosExistentes.AddRange(
                        new MovimentoDeEstoqueRepository().Lista("Beneficiamento", beneficiamento.Id));
                    new MovimentoDeEstoqueRepository().ExcluiMovimentos("Beneficiamento", beneficiamento.Id);
                }

                if (tipoDeTransacao == "ALTERAÇÃO")
                {
                    new LancamentoContabilRepository().Exclui("Beneficiamento", beneficiamento.Id);
                }

                new BeneficiamentoRepository().SalvaBeneficiamento(beneficiamento);

                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;

                // Read after the old movements are removed, for the raw material's location, item
                // and lot.
                var saldo = new SaldoDeEstoqueRepository().ConsultaSaldoAtual(
                    beneficiamento.IdLocalDeArmazenagemDaMateriaPrima,
                    beneficiamento.IdMateriaPrima, beneficiamento.NumeroDoLoteDeMateriaPrima);

                var novosMovimentos = new MovimentoDeEstoqueFactory().Cria(beneficiamento, saldo, idUsuario);

                new MovimentoDeEstoqueRepository().Salva(novosMovimentos);

                movimentosExistentes.AddRange(novosMovimentos);

                // Old and new movements are validated in one call, as in
                // SalvaTransferenciaDeEstoque.
                new SaldoDeEstoqueRepository().Valida(movimentosExistentes);

                // Each new movement gets its item and group loaded before the accounting factory
                // runs: one item query and one group query per movement.
                foreach (var movimento in novosMovimentos)
                {
                    movimento.ItemDeEstoque = new ItemDeEstoqueRepository().ConsultaItem(movimento.IdItem);
                    movimento.ItemDeEstoque.Grupo =
                        new GrupoDeEstoqueRepository().ConsultaGrupo(movimento.ItemDeEstoque.IdGrupo);
                }

                // The year comes from ConsultaAnoAtual, not from a document date.
                // SalvaRequisicaoDeMaterial, by contrast, derives its year from DataDeEmissao.
                var anoAgricola = new AnoAgricolaRepository().ConsultaAnoAtual();

                var novoLancamentoContabil =
                    new LancamentoContabilFactory().Cria(beneficiamento, novosMovimentos, anoAgricola);

                // The factory returns a single entry here, saved through the same repository that
                // takes lists elsewhere.
                new LancamentoContabilRepository().Salva(novoLancamentoContabil);

                new TransacaoRealizadaService().Salva(sessionId, "BENEFICIAMENTO", tipoDeTransacao, beneficiamento.Id);

                WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(beneficiamento.Id, beneficiamento.TimeStamp);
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
        /// The order is: list movements, delete them, delete the record, validate the removed
        /// movements, drop the "Beneficiamento" accounting entries, then log.
        /// </summary>
        public void ExcluiBeneficiamento(string sessionId, int idBeneficiamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var movimentosExistentes = new MovimentoDeEstoqueRepository().Lista("Beneficiamento", idBeneficiamento);

                new MovimentoDeEstoqueRepository().ExcluiMovimentos("Beneficiamento", idBeneficiamento);
                new BeneficiamentoRepository().ExcluiBeneficiamento(idBeneficiamento);
                new SaldoDeEstoqueRepository().Valida(movimentosExistentes);
                new LancamentoContabilRepository().Exclui("Beneficiamento", idBeneficiamento);
                new TransacaoRealizadaService().Salva(sessionId, "BENEFICIAMENTO", "EXCLUSÃO", idBeneficiamento);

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

        public List<QuebraTecnicaBO> ListaQuebrasTecnicas(string sessionId, DateTime? dataInicial, DateTime? dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new QuebraTecnicaRepository().ListaQuebrasTecnicas(dataInicial, dataFinal);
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
        /// The lancamento is saved first, and its Itens ids are read only at the end for the log,
        /// after the repository has handled them.
        /// </summary>
        public void SalvaLancamentoDeQuebrasTecnicas(string sessionId, LancamentoDeQuebrasTecnicasDTO lancamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new QuebraTecnicaRepository().SalvaLancamento(lancamento);

                var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                var item = new ItemDeEstoqueRepository().ConsultaItem(lancamento.IdItemDeEstoque);
                // The permitted locations feed both the movement factory and the accounting
                // factory, so both work from the same list.
                var listaLocaisDeArmazenagem = new LocalDeArmazenagemRepository().ListaLocaisPermitidos();
                // Balances are read for the item at lancamento.Data and filtered by the session
                // user's id. They are read after the lancamento is saved but before its movements
                // exist.
                var saldos = new SaldoDeEstoqueRepository().ListaSaldosDoItem(lancamento.IdItemDeEstoque, idUsuario, lancamento.Data);

                var movimentos = new MovimentoDeEstoqueFactory().Cria(lancamento, item, listaLocaisDeArmazenagem, saldos, idUsuario);
                
                new MovimentoDeEstoqueRepository().Salva(movimentos);
                // Valida runs on the movements just saved; if it throws, the rollback also undoes
                // the lancamento saved above.
                new SaldoDeEstoqueRepository().Valida(movimentos);

                var grupo = new GrupoDeEstoqueRepository().ConsultaGrupo(item.IdGrupo);
                // The cost centre is loaded through CentroDeCustoDAO and used only by the
                // accounting factory.
                var centroDeCusto = new CentroDeCustoDAO().Consulta(lancamento.IdCentroDeCusto);
                var lancamentos = new LancamentoContabilFactory().Cria(lancamento, movimentos, grupo, centroDeCusto, listaLocaisDeArmazenagem);

                new LancamentoContabilRepository().Salva(lancamentos);

                var idsQuebrasTecnicas = lancamento.Itens.Select(i => i.Id).ToArray();
                var idsLancamentoContabeis = lancamentos.Select(l => l.Id).ToArray();

                // Two separate log entries are written: one listing the loss ids and one listing
                // the accounting entry ids created by this call.
                new TransacaoRealizadaService().Salva(sessionId, "QUEBRAS TÉCNICAS", "INCLUSÃO", idsQuebrasTecnicas);
                new TransacaoRealizadaService().Salva(sessionId, "LANÇAMENTOS CONTÁBEIS", "INCLUSÃO", idsLancamentoContabeis);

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
        /// Movements are listed before they are deleted so that Valida receives them. Accounting
        /// entries are then removed by the "Quebra técnica" key and the same ids, and the loss
        /// records themselves are deleted last.
        /// </summary>
        public void ExcluiQuebrasTecnicas(string sessionId, List<int> idsQuebrasTecnicas)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var movimentosExistentes =
                    new MovimentoDeEstoqueRepository().Lista("Quebra técnica", idsQuebrasTecnicas);

                new MovimentoDeEstoqueRepository().ExcluiMovimentos("Quebra técnica", idsQuebrasTecnicas);
                new SaldoDeEstoqueRepository().Valida(movimentosExistentes);
                new LancamentoContabilRepository().Exclui("Quebra técnica", idsQuebrasTecnicas);
                new QuebraTecnicaRepository().ExcluiQuebrasTecnicas(idsQuebrasTecnicas);
                new TransacaoRealizadaService().Salva(sessionId, "QUEBRAS TÉCNICAS", "EXCLUSÃO", idsQuebrasTecnicas.ToArray());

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
