#region

using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.builder;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.adapter;
using Domain.bo;
using Domain.dto;
using Domain.factory;
using Domain.normalizer;

#endregion

namespace SelleZaDataServices.services
{
    /// <summary>
    /// WCF service for livestock operations. Every public method follows the same frame: validate
    /// the session, open the working unit for that session, do the work, and always close the unit
    /// in finally. Methods that write also open a transaction, which is committed only after the
    /// change log is saved, so a failed log entry rolls back the data change too.
    /// </summary>
    public class PecuariaService : IPecuariaService
    {
        #region IPecuariaService Members

        /// <summary>
        /// Lista todos os movimentos de rebanho de um local em um período de tempo.
        /// </summary>
        /// <param name="sessionId">Chave da sessão.</param>
        /// <param name="idLocal">Id do local do qual se deseja obter os movimentos de rebanho.</param>
        /// <param name="idEmpresaGTA">Id da empresa no sistema de GTAs. Se informado, filtra os movimentos que ocorreram dentro de uma empresa específica.
        /// Se valor nulo, a listagem será abrangente.</param>
        /// <param name="dataInicial">Data inicial do período de tempo.</param>
        /// <param name="dataFinal">Data final do período de tempo.</param>
        /// <returns>Movimentos de rebanho.</returns>
        public MovimentosDeRebanhoDTO ListaMovimentacaoDeRebanho(string sessionId, int idLocal, int? idEmpresaGTA, DateTime dataInicial, DateTime dataFinal)
        {
            // The session is checked outside the try, so an invalid session fails before a working
            // unit is opened, and FinalizeWork is not run for it.
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The builder output is normalised before it is returned, so callers always
                // receive the normalised form of the listing.
                var dto = new MovimentosDeRebanhoBuilder().ListaMovimentos(idLocal, idEmpresaGTA, dataInicial, dataFinal);
                MovimentosDeRebanhoNormalizer.Normalize(dto);

                return dto;
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception with its original stack trace. The finally
                // block still closes the working unit.
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Consulta detalhes de um movimento de rebanho.
        /// </summary>
        /// <param name="sessionId">Chave da sessão.</param>
        /// <param name="idMovimento">Id do movimento de rebanho.</param>
        /// <returns>Detalhes do movimento de rebanho.</returns>
        public MovimentoDeRebanhoDTO ConsultaMovimentoDeRebanho(string sessionId, int idMovimento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentoDeRebanhoRepository().ConsultaMovimento(idMovimento);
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
        /// Consulta os detalhes de uma transferência de animais entre locais.
        /// </summary>
        /// <param name="sessionId">Chave da sessão.</param>
        /// <param name="idTransferencia">Id da transferência.</param>
        /// <returns>Detalhes da transferência.</returns>
        public TransferenciaDeAnimaisDTO ConsultaTransferenciaDeAnimais(string sessionId, int idTransferencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new TransferenciaDeAnimaisRepository().ConsultaTransferencia(idTransferencia);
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
        /// Salva movimento de rebanho não transferencial.
        /// </summary>
        /// <param name="sessionId">Chave da sessão.</param>
        /// <param name="movimentoDTO">Movimento a ser salvo.</param>
        /// <returns>Detalhes do movimento de rebanho.</returns>
        public MovimentoDeRebanhoDTO SalvaMovimentoDeRebanho(string sessionId, MovimentoDeRebanhoDTO movimentoDTO)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // An Id of zero marks a new movement. Any other value is treated as an edit of an
                // existing record. The same flag chooses between INCLUSÃO and ALTERAÇÃO in the
                // log.
                var alteracao = movimentoDTO.Id != 0;

                //carregamos o movimento caso seja uma alteração
                var movimentoOriginalDTO = !alteracao ? null : 
                    new MovimentoDeRebanhoRepository().ConsultaMovimento(movimentoDTO.Id);

                //instanciamos os objetos de negócio
                var movimentoBO = new MovimentoDeRebanhoFactory()
                    .CriaMovimento(movimentoDTO, new Repositorio());

                //validamos
                movimentoBO.Valida();

                //salvamos
                movimentoBO.Salva();

                //caso seja uma alteração, excluímos os animais que foram retirados da movimentação
                if (movimentoOriginalDTO != null)
                {
                    // The original movement's animal ids are grouped by how many movements still
                    // reference each one. The keys are the animals that still appear in some
                    // movement after the save.
                    IEnumerable<int> idsDosAnimaisDevolvidos = new MovimentoDeRebanhoRepository()
                        .ListaContagemDeMovimentosPorAnimal(movimentoOriginalDTO.IdsDosAnimaisMovimentados)
                        .Select(c => c.Key);

                    // Animals that were in the original movement but no longer appear in any
                    // movement are deleted. For example, if the original held animals {1,2,3} and
                    // only 1 and 3 still have movement counts, then animal 2 is removed.
                    var idsDosAnimaisRemovidos = movimentoOriginalDTO.IdsDosAnimaisMovimentados
                        .Except(idsDosAnimaisDevolvidos).ToList();

                    // Skip the repository call when nothing was dropped, so an unchanged edit
                    // never issues a delete with an empty id list.
                    if (idsDosAnimaisRemovidos.Any())
                    {
                        new AnimalRepository().ExcluiAnimais(idsDosAnimaisRemovidos);
                    }
                }

                //salva o log de alteração
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO DE REBANHO", (alteracao ? "ALTERAÇÃO" : "INCLUSÃO"), movimentoBO.Id);

                WorkingUnit.CommitTransaction();

                // Id and TimeStamp are copied back only after the commit. The caller then receives
                // the key that was assigned on insert and the current timestamp for its next save.
                movimentoDTO.Id = movimentoBO.Id;
                movimentoDTO.TimeStamp = movimentoBO.TimeStamp;

                return movimentoDTO;
            }
            catch (Exception)
            {
                // Any failure after StartTransaction, including in the log save, undoes every
                // write made in this call before the exception propagates.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Salva uma transferência de animais entre locais.
        /// </summary>
        /// <param name="sessionId">Chave da sessão.</param>
        /// <param name="transferenciaDTO">Transferência a ser salva.</param>
        /// <returns>Detalhes da transferência de animais.</returns>
        public TransferenciaDeAnimaisDTO SalvaTransferenciaDeAnimais(string sessionId, TransferenciaDeAnimaisDTO transferenciaDTO)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                //iniciamos a unidade de trabalho e transação
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // An Id of zero means a new transfer. The flag is read before the save because
                // saving assigns the Id.
                var alteracao = transferenciaDTO.Id != 0;

                //instanciamos os objetos de negócio
                var transferenciaBO = new TransferenciaDeAnimaisFactory()
                    .CriaTransferencia(transferenciaDTO, new Repositorio());

                //fazemos as validações
                transferenciaBO.Valida();

                //salvamos os dados
                transferenciaBO.Salva();

                //consulta novamente os dados
                transferenciaDTO = new TransferenciaDeAnimaisRepository().ConsultaTransferencia(transferenciaBO.Id);

                //salva o log de alteração
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO DE REBANHO", (alteracao ? "ALTERAÇÃO" : "INCLUSÃO"), transferenciaBO.MovimentoDeOrigem.Id);
                // A transfer is logged as two movement changes, one for the origin and one for the
                // destination, under the same event name.
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO DE REBANHO", (alteracao ? "ALTERAÇÃO" : "INCLUSÃO"), transferenciaBO.MovimentoDeDestino.Id);

                WorkingUnit.CommitTransaction();

                return transferenciaDTO;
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
        /// Exclui movimentos de rebanho.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idsMovimentos">Ids dos movimentos a serem excluídos.</param>
        public void ExcluiMovimentosDeRebanho(string sessionId, IEnumerable<int> idsMovimentos)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var movimentoRepository = new MovimentoDeRebanhoRepository();
                var transferenciaRepository = new TransferenciaDeAnimaisRepository();

                var transferenciasRelacionadas = transferenciaRepository.ListaTransferenciasRelacionadasAosMovimentos(idsMovimentos);

                // Deleting a movement that belongs to a transfer also deletes the other side of
                // that transfer. For example, removing origin movement 10 of a transfer 10→11
                // pulls in movement 11 as well.
                var idsDosMovimentosDeOrigem = transferenciasRelacionadas.Select(t => t.IdMovimentoDeOrigem);
                var idsDosMovimentosDeDestino = transferenciasRelacionadas.Select(t => t.IdMovimentoDeDestino);
                // The expanded set is materialised once here. From this point on, the same
                // concrete list is deleted and logged, and the caller's sequence is not enumerated
                // again.
                idsMovimentos = idsMovimentos.Union(idsDosMovimentosDeOrigem).Union(idsDosMovimentosDeDestino).Distinct().ToList();

                var idsDasTransferenciasRelacionadas = transferenciasRelacionadas.Select(t => t.Id).ToList();

                // Transfers are removed before the movements that their IdMovimentoDeOrigem and
                // IdMovimentoDeDestino point to. The movement delete that follows therefore works
                // on movements no longer held by a transfer.
                transferenciaRepository.ExcluiTransferencias(idsDasTransferenciasRelacionadas);

                movimentoRepository.ExcluiMovimentos(idsMovimentos);

                // A single log call receives every deleted movement id, including those added
                // through related transfers.
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO DE REBANHO", "EXCLUSÃO", idsMovimentos);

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
        /// Lista os animais em estoque de um local.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idLocal">Id do local.</param>
        /// <returns>Animais no estoque do local informado.</returns>
        public AnimaisDTO ListaAnimaisEmEstoque(string sessionId, int idLocal, DateTime data)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // Stock is evaluated as of the given date, so earlier dates return the animals
                // present at that time.
                return new MovimentoDeRebanhoRepository().ListaAnimaisEmEstoque(idLocal, data);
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
        /// Consulta o número de animais em estoque de um local.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idLocal">Id do local.</param>
        /// <returns>Número de animais no estoque do local.</returns>
        public int ConsultaNumeroDeAnimaisNoLocal(string sessionId, int idLocal, DateTime data)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                // The count is for the same local and date used by the stock listing.
                return new MovimentoDeRebanhoRepository().ConsultaNumeroDeAnimais(idLocal, data);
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
        /// Lista os movimentos de rebanho vinculados a um nf de fornecedor.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idNotaDeFornecedor">Id da nota de fornecedor.</param>
        /// <returns>Lista de movimentos de rebanho vinculados a um nf de fornecedor.</returns>
        public List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoVinculadosANotaDeFornecedor(string sessionId, int idNotaDeFornecedor)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentoDeRebanhoRepository().ListaMovimentosVinculadosANotaDeFornecedor(idNotaDeFornecedor);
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
        /// Lista os movimentos de rebanho não vinculados a um nf de fornecedor.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <returns>Lista de movimentos de rebanho não vinculados a um nf de fornecedor.</returns>
        public List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoNaoVinculadosANotaDeFornecedor(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentoDeRebanhoRepository().ListaMovimentosNaoVinculadosANotaDeFornecedor();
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
        /// Vincula um movimento de rebanho a uma nf de fornecedor.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idMovimento">Id do movimento de rebanho.</param>
        /// <param name="idNotaDeFornecedor">Id da nf de fornecedor.</param>
        public void VinculaMovimentoDeRebanhoANotaDeFornecedor(string sessionId, int idMovimento, int idNotaDeFornecedor)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The link and its log entry are committed together, so a link never exists
                // without its log entry.
                new MovimentoDeRebanhoRepository().VinculaMovimentoANotaDeFornecedor(idMovimento, idNotaDeFornecedor);

                //salva o log de vinculação
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO DE REBANHO", "VINCULAÇÃO A NF DE FORNECEDOR", idMovimento);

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
        /// Desvincula um movimento de rebanho de uma nf de fornecedor.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idMovimento">Id do movimento de rebanho.</param>
        public void DesvinculaMovimentoDeRebanhoDeNotaDeFornecedor(string sessionId, int idMovimento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Unlinking takes only the movement id, because the movement itself holds the
                // reference to the supplier invoice.
                new MovimentoDeRebanhoRepository().DesvinculaMovimentoDeNotaDeFornecedor(idMovimento);

                //salva o log de desvinculação
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO DE REBANHO", "DESVINCULAÇÃO DE NF DE FORNECEDOR", idMovimento);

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
        /// Lista os movimentos de rebanho vinculados a uma nf de saída.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idNotaDeSaida">Id da nota fiscal de saída.</param>
        /// <returns>Lista de movimentos de rebanho vinculados a uma nf de saída.</returns>
        public List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoVinculadosANotaDeSaida(string sessionId, int idNotaDeSaida)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentoDeRebanhoRepository().ListaMovimentosVinculadosANotaDeSaida(idNotaDeSaida);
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
        /// Lista os movimentos de rebanho não vinculados a uma nf de saída.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <returns>Lista de movimentos de rebanho não vinculados a uma nf de saída.</returns>
        public List<MovimentosDeRebanhoDTO.Movimento> ListaMovimentosDeRebanhoNaoVinculadosANotaDeSaida(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new MovimentoDeRebanhoRepository().ListaMovimentosNaoVinculadosANotaDeSaida();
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
        /// Vincula um movimento de rebanho a uma nf de saída.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idMovimento">Id do movimento de rebanho.</param>
        /// <param name="idNotaDeSaida">Id da nf de saída.</param>
        public void VinculaMovimentoDeRebanhoANotaDeSaida(string sessionId, int idMovimento, int idNotaDeSaida)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Same pattern as the supplier invoice link, but for outgoing invoices, with its
                // own event name in the log.
                new MovimentoDeRebanhoRepository().VinculaMovimentoANotaDeSaida(idMovimento, idNotaDeSaida);

                //salva o log de vinculação
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO DE REBANHO", "VINCULAÇÃO A NF DE SAÍDA", idMovimento);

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
        /// Desvincula um movimento de rebanho de uma nf de saída.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idMovimento">Id do movimento de rebanho.</param>
        public void DesvinculaMovimentoDeRebanhoDeNotaDeSaida(string sessionId, int idMovimento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Only the movement id is needed to unlink the outgoing invoice from it.
                new MovimentoDeRebanhoRepository().DesvinculaMovimentoDeNotaDeSaida(idMovimento);

                //salva o log de desvinculação
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO DE REBANHO", "DESVINCULAÇÃO DE NF DE SAÍDA", idMovimento);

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
        /// Lista os locais de pecuária.
        /// </summary>
        /// <param name="sessionId">Chave da sessão.</param>
        /// <returns>Detalhes dos locais de pecuária.</returns>
        public List<LocalDePecuariaBO> ListaLocaisDePecuaria(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new LocalDePecuariaRepository().ListaLocais();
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
        /// Consulta um local de pecuária.
        /// </summary>
        /// <param name="sessionId">Chave da sessão.</param>
        /// <param name="idLocalDePecuaria">Id do local de pecuária.</param>
        /// <returns>Detalhes do local de pecuária.</returns>
        public LocalDePecuariaBO ConsultaLocalDePecuaria(string sessionId, int idLocalDePecuaria)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new LocalDePecuariaRepository().ConsultaLocal(idLocalDePecuaria);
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
        /// Salva um local de pecuária.
        /// </summary>
        /// <param name="sessionId">Chave da sessão.</param>
        /// <param name="local">Local de pecuária a ser salvo.</param>
        /// <returns>Detalhes do local de pecuária.</returns>
        public LocalDePecuariaBO SalvaLocalDePecuaria(string sessionId, LocalDePecuariaBO local)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                CentroDeCustoBO centroDeCusto;

                // A new local gets its own cost centre. The local is saved first, so its Id exists
                // when the factory builds the cost centre from it.
                if (local.Id == 0)
                {
                    new LocalDePecuariaRepository().SalvaLocal(local);

                    centroDeCusto = new CentroDeCustoFactory().Cria(local);

                    new CentroDeCustoRepository().SalvaCentro(centroDeCusto);

                    // The new cost centre's id and name are written back onto the returned local,
                    // so the caller sees the link without another query.
                    local.IdCentroDeCusto = centroDeCusto.Id;
                    local.NomeDoCentroDeCusto = centroDeCusto.Nome;

                    //salva o log de inclusão

                    new TransacaoRealizadaService().Salva(sessionId, "LOCAIS DE PECUÁRIA", "INCLUSÃO", local.Id);
                    // Both the local and its cost centre get their own log entry, under separate
                    // entity names.
                    new TransacaoRealizadaService().Salva(sessionId, "CENTROS DE CUSTOS", "INCLUSÃO", centroDeCusto.Id);                    
                }
                else
                {
                    new LocalDePecuariaRepository().SalvaLocal(local);

                    // On an edit, the cost centre already linked through IdCentroDeCusto is loaded
                    // and updated from the local's data. No new centre is created.
                    centroDeCusto = new CentroDeCustoRepository().ConsultaCentro(local.IdCentroDeCusto);

                    new CentroDeCustoAdapter().Adapta(local, centroDeCusto);

                    new CentroDeCustoRepository().SalvaCentro(centroDeCusto);

                    //salva o log de alteração
                    new TransacaoRealizadaService().Salva(sessionId, "LOCAIS DE PECUÁRIA", "ALTERAÇÃO", local.Id);
                    new TransacaoRealizadaService().Salva(sessionId, "CENTROS DE CUSTOS", "ALTERAÇÃO", centroDeCusto.Id);
                }                

                WorkingUnit.CommitTransaction();

                return local;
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
        /// Exclui um local de pecuária.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idLocal">Id do local a ser excluído.</param>
        public void ExcluiLocalDePecuaria(string sessionId, int idLocal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new LocalDePecuariaRepository().ExcluiLocal(idLocal);
                // The cost centre is found by the kind of owner and the local's id, not by its own
                // id, so it is removed together with its local.
                new CentroDeCustoRepository().ExcluiCentro("Local de pecuária", idLocal);

                //salva o log de exclusão
                new TransacaoRealizadaService().Salva(sessionId, "LOCAIS DE PECUÁRIA", "EXCLUSÃO", idLocal);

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
        /// Lista as raças de animais.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <returns>Raças de animais.</returns>
        public List<RacaAnimalDTO> ListaRacasAnimais(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RacaAnimalRepository().ListaRacas();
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
        /// Consulta uma raça de animais.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idRaca">Id da raça.</param>
        /// <returns>Detalhes da raça.</returns>
        public RacaAnimalDTO ConsultaRacaAnimal(string sessionId, int idRaca)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);

                return new RacaAnimalRepository().ConsultaRaca(idRaca);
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
        /// Salva uma raça de animal.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="raca">Raça a ser salva.</param>
        /// <returns>Detalhes da raça.</returns>
        public RacaAnimalDTO SalvaRacaAnimal(string sessionId, RacaAnimalDTO raca)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The event is decided before saving, while an Id of zero still identifies a new
                // breed.
                var evento = (raca.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO");

                new RacaAnimalRepository().SalvaRaca(raca);

                // raca.Id is read after SalvaRaca, so an insert logs the id assigned by the save.
                new TransacaoRealizadaService().Salva(sessionId, "RAÇAS DA PECUÁRIA", evento, raca.Id);

                WorkingUnit.CommitTransaction();

                return raca;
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
        /// Exclui uma raça de animal.
        /// </summary>
        /// <param name="sessionId">Chave de sessão.</param>
        /// <param name="idRaca">Id da raça a ser excluída.</param>
        public void ExcluiRacaAnimal(string sessionId, int idRaca)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The breed is deleted and the deletion is logged in the same transaction.
                new RacaAnimalRepository().ExcluiRaca(idRaca);

                //salva o log de exclusão
                new TransacaoRealizadaService().Salva(sessionId, "RAÇAS DA PECUÁRIA", "EXCLUSÃO", idRaca);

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
        /// Lista o desempenho dos animais.
        /// </summary>
        /// <param name="sessionId">Chave da sessão.</param>
        /// <returns>Desempenho dos animais.</returns>
        public DesempenhoPorAnimalDTO ListaDesempenhoPorAnimal(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The performance figures cover the period between the two dates given.
                return new DesempenhoPorAnimalBuilder().ListaDesempenhoPorAnimal(dataInicial, dataFinal);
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
