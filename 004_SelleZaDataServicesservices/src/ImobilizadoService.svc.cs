/*
 * Exposes fixed-asset operations as service calls: categories, inventory items,
 * hour-meter/odometer history, maintenance costs, reports and depreciation settings. Every method
 * validates the session, calls WorkingUnit.Init for that session, delegates to a manager,
 * repository, DAO or builder, and calls WorkingUnit.FinalizeWork in a finally block. Methods that
 * change data also open a transaction after Init, write an audit entry through
 * TransacaoRealizadaService, and then commit. On any exception they roll back and rethrow, so the
 * change and its audit entry are kept or discarded together. Read-only methods rethrow exceptions
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BusinessObjects.service;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.entity;
using Domain.bo;
using Domain.proxy;
using Domain.dto;
using BusinessObjects.manager;
using BusinessObjects.dataContext;
using Domain.view;
using BusinessObjects.builder;

namespace SelleZaDataServices.services
{
    /// <summary>
    /// Each public method repeats the same order: ValidateSession, Init, optional StartTransaction,
    /// work, optional audit and commit, then FinalizeWork. A new method must keep this order,
    /// because the delegated calls run inside the unit of work that Init opens.
    /// </summary>
    public class ImobilizadoService : IImobilizadoService
    {
        public IEnumerable<CategoriaDeImobilizado> ListaCategoriasDeImobilizado(string sessionId)
        {
            // Session validation sits outside the try, so an invalid session throws before Init
            // runs, and the finally block never calls FinalizeWork for a unit that was never
            // opened.
            SessionController.ValidateSession(sessionId);

            try
            {
                // Init comes first inside the try so that the manager call below runs in a unit of
                // work bound to this session.
                WorkingUnit.Init(sessionId);
                return CategoriasDeImobilizadoManager.GetCategorias();
            }
            catch (Exception)
            {
                // The catch only rethrows with a bare throw, which keeps the original stack trace;
                // the finally block still runs afterwards.
                throw;
            }
            finally
            {
                // Runs on both normal return and exception, so the unit of work opened by Init is
                // always finalized once the session check has passed.
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Looks up one category by the id passed in; this wrapper adds no check of its own for a
        /// missing id.
        /// </summary>
        public CategoriaDeImobilizado ConsultaCategoriaDeImobilizado(string sessionId, int idCategoria)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return CategoriasDeImobilizadoManager.GetCategoria(idCategoria);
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
        /// Inserts or updates a category and records an audit entry for it in one transaction; the
        /// object returned comes from the manager.
        /// </summary>
        public CategoriaDeImobilizado SalvaCategoriaDeImobilizado(string sessionId, CategoriaDeImobilizado categoria)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                // The transaction must be open before PostCategoria writes, so the save and the
                // audit entry below commit or roll back as one.
                WorkingUnit.StartTransaction();

                // Decided from the incoming Id before the save: an Id of 0 gives "INCLUSÃO", and
                // any other value, including a negative one, gives "ALTERAÇÃO".
                var tipoDeTransacao = categoria.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // categoria is reassigned to the manager's result, so the audit Id and the return
                // value come from the object PostCategoria returns, not from the caller's
                // argument.
                categoria = CategoriasDeImobilizadoManager.PostCategoria(categoria);

                // The audit entry is written inside the same transaction. If it throws, the catch
                // rolls back the category save as well.
                new TransacaoRealizadaService().Salva(sessionId, "CATEGORIAS DE IMOBILIZADO", tipoDeTransacao, categoria.Id);

                WorkingUnit.CommitTransaction();

                return categoria;
            }
            catch (Exception)
            {
                // Rollback runs before the rethrow, so the caller gets the original exception and
                // nothing from this call is committed.
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        /// <summary>
        /// Deletes the category and audits the deletion. The audit entry uses the Id on the
        /// caller's object, read after DeleteCategoria has run.
        /// </summary>
        public void ExcluiCategoriaDeImobilizado(string sessionId, CategoriaDeImobilizado categoria)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                CategoriasDeImobilizadoManager.DeleteCategoria(categoria);

                new TransacaoRealizadaService().Salva(sessionId, "CATEGORIAS DE IMOBILIZADO", "EXCLUSÃO", categoria.Id);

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
        /// Both flags are passed unchanged to the repository, which decides how they filter active
        /// and inactive items.
        /// </summary>
        public List<ItemDeImobilizadoBO> ListaItensDeImobilizado(string sessionId, bool incluirAtivos, bool incluirInativos) 
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                var itens = new ItemDeImobilizadoRepository().ListaItens(incluirAtivos, incluirInativos);
                return itens;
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
        /// Read-only pass-through to the repository inside a session unit of work.
        /// </summary>
        public List<ItemDeImobilizadoBO> ListaItensQueConsomemCombustivel(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return new ItemDeImobilizadoRepository().ListaItensQueConsomemCombustivel();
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
        /// Filters by the company id given; the repository decides what counts as having no
        /// components.
        /// </summary>
        public List<ItemDeImobilizadoBO> ListaItensDeImobilizadoQueNaoPossuemComponentes(string sessionId, int idEmpresa)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                var itens = new ItemDeImobilizadoRepository().ListaItensQueNaoPossuemComponentes(idEmpresa);
                return itens;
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
        /// Returns the proxy projection of the items rather than the full BO objects.
        /// </summary>
        public IEnumerable<ItemDeImobilizadoProxy> ListaItensDeImobilizadoProxy(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                var itens = new ItemDeImobilizadoRepository().ListaItensProxy();
                return itens;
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
        /// Same wrapper pattern, returning the repository's list of active fuel-consuming items as
        /// proxies.
        /// </summary>
        public IEnumerable<ItemDeImobilizadoProxy> ListaItensAtivosQueConsomemCombustivelProxy(string sessionId)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                var itens = new ItemDeImobilizadoRepository().ListaItensAtivosQueConsomemCombustivel();
                return itens;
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
        /// Loads one item by id through the repository.
        /// </summary>
        public ItemDeImobilizadoBO ConsultaItemDeImobilizado(string sessionId, int idItem)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return new ItemDeImobilizadoRepository().ConsultaItem(idItem);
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
        /// Saves an item and returns its Id and TimeStamp. The repository call returns nothing that
        /// is used, so both values are read from the same item object after SalvaItem has run on
        /// it.
        /// </summary>
        public IdentificadorDTO SalvaItemDeImobilizado(string sessionId, ItemDeImobilizadoBO item)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Taken from the incoming Id before SalvaItem runs, so 0 is audited as "INCLUSÃO"
                // and any other Id as "ALTERAÇÃO".
                var tipoDeTransacao = item.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
                
                new ItemDeImobilizadoRepository().SalvaItem(item); 
                
                // item.Id is read after the save, so the audit entry carries whatever Id the
                // repository left on the object.
                new TransacaoRealizadaService().Salva(sessionId, "INVENTÁRIO DO IMOBILIZADO", tipoDeTransacao, item.Id);
                
                WorkingUnit.CommitTransaction();
                
                // Built after the commit has succeeded; if the commit throws, no identifier is
                // returned and the catch rolls back.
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
        /// Deletes by id. The audit entry uses the idItem parameter itself, because there is no
        /// object here to read an Id from.
        /// </summary>
        public void ExcluiItemDeImobilizado(string sessionId, int idItem)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ItemDeImobilizadoRepository().ExcluiItem(idItem);

                new TransacaoRealizadaService().Salva(sessionId, "INVENTÁRIO DO IMOBILIZADO", "EXCLUSÃO", idItem);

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
        /// Reads the hour-meter/odometer history for one fixed-asset item.
        /// </summary>
        public HistoricoDeHorimetroOdometroBO ConsultaHistoricoDeHorimetroOdometro(string sessionId, int idItemDeImobilizado)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return new HistoricoDeHorimetroOdometroRepository().ConsultaHistorico(idItemDeImobilizado);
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
        /// Records a reset of the item's hour-meter/odometer at the reference date, with its own
        /// audit label, in one transaction.
        /// </summary>
        public void ZeraHorimetroOdometro(string sessionId, int idItemDeImobilizado, DateTime dataDeReferencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The reference date goes to the repository unchanged; this method does not check
                // it.
                new HistoricoDeHorimetroOdometroRepository().SalvaZeramentoDeHorimetroOdometro(idItemDeImobilizado, dataDeReferencia);
                
                new TransacaoRealizadaService().Salva(sessionId, "INVENTÁRIO DO IMOBILIZADO", "ZERAMENTO DE HORIMETRO/ODÔMETRO", idItemDeImobilizado);
                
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
        /// Both range bounds go unchanged to the manager, which decides whether they are inclusive.
        /// </summary>
        public IEnumerable<ManutencaoAtivoFixo> GetManutencoesAtivoFixo(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return new ManutencoesAtivoFixoManager().Lista(dataInicial, dataFinal);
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
        /// Fetches one maintenance record; the parameter is named idCusto, and the maintenance
        /// objects here are named custo.
        /// </summary>
        public ManutencaoAtivoFixo GetManutencaoAtivoFixo(string sessionId, int idCusto)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return new ManutencoesAtivoFixoManager().Consulta(idCusto);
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
        /// Same insert-or-update pattern as categories: Id 0 is audited as "INCLUSÃO", and the
        /// returned object replaces custo before its Id is audited.
        /// </summary>
        public ManutencaoAtivoFixo PostManutencaoAtivoFixo(string sessionId, ManutencaoAtivoFixo custo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var tipoDeTransacao = custo.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // Reassigning custo makes both the audit entry and the return value use the
                // manager's result.
                custo = new ManutencoesAtivoFixoManager().Salva(custo);

                new TransacaoRealizadaService().Salva(sessionId, "MANUTENÇÕES DO ATIVO FIXO", tipoDeTransacao, custo.Id);

                WorkingUnit.CommitTransaction();

                return custo;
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
        /// Deletes a maintenance record. The audit entry reads custo.Id from the caller's object
        /// after Exclui has run.
        /// </summary>
        public void DeleteManutencaoAtivoFixo(string sessionId, ManutencaoAtivoFixo custo)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ManutencoesAtivoFixoManager().Exclui(custo);

                new TransacaoRealizadaService().Salva(sessionId, "MANUTENÇÕES DO ATIVO FIXO", "EXCLUSÃO", custo.Id);
                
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
        /// Builds the summary report for the date range. It opens no transaction, because nothing
        /// is written.
        /// </summary>
        public IEnumerable<ViewManutencaoDeAtivoFixo> MontaRelatorioSinteticoDeManutencao(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return new RelatorioSinteticoDeManutencaoBuilder().MontaRelatorio(dataInicial, dataFinal);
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
        /// Builds the detailed report for one item and date range through a separate builder.
        /// </summary>
        public IEnumerable<ViewManutencaoDeAtivoFixo> MontaRelatorioDetalhadoDeManutencao(string sessionId, int idItemDeImobilizado, DateTime dataInicial, DateTime dataFinal)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return new RelatorioDetalhadoDeManutencaoBuilder().MontaRelatorio(idItemDeImobilizado, dataInicial, dataFinal);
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
        /// Both id lists go straight to the builder; this method does not check for empty or
        /// duplicate ids.
        /// </summary>
        public ImobilizadoPorUnidadeDeNegocioDTO MontaRelatorioDoImobilizadoPorUnidadeDeNegocio(string sessionId, IEnumerable<int> idsEmpresas, IEnumerable<int> idsUnidadesDeNegocio)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                return new ImobilizadoPorUnidadeDeNegocioBuilder().MontaRelatorio(idsEmpresas, idsUnidadesDeNegocio);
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
        /// Builds the depreciation list for the given frequency and date, then normalizes it before
        /// returning.
        /// </summary>
        public DepreciacoesDTO ListaDepreciacoes(string sessionId, string frequenciaDeDepreciacao, DateTime dataDeReferencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                var dto = new DepreciacoesBuilder().ListaDepreciacoes(frequenciaDeDepreciacao, dataDeReferencia);
                // The normalizer's result is not captured, so anything it changes must be applied
                // to dto itself; it runs before the unit of work is finalized.
                Domain.normalizer.DepreciacoesNormalizer.Normalize(dto);
                return dto;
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
        /// Posts depreciation entries and writes a single audit entry that covers all the affected
        /// items, in one transaction.
        /// </summary>
        public void LancaDepreciacoes(string sessionId, LancamentoDeDepreciacoesDTO lancamento)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // The posting runs first. If it throws, no audit entry is attempted and the
                // rollback discards any partial posting.
                new LancamentoDeDepreciacoesService().LancaDepreciacoes(lancamento);

                // One id per entry in lancamento.Itens, in order and without removing duplicates:
                // items with IdItem 5, 5 and 9 give {5, 5, 9}. An empty Itens list gives an empty
                // array.
                var idsItens = lancamento.Itens.Select(i => i.IdItem).ToArray();
                new TransacaoRealizadaService().Salva(sessionId, "DEPRECIAÇÕES", "LANÇAMENTO", idsItens);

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
        /// Applies one depreciation frequency to many items at once and audits it with a text that
        /// names the new value.
        /// </summary>
        public void SalvaFrequenciaDeDepreciacao(string sessionId, IEnumerable<int> idsItens, string frequencia)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // idsItens is enumerated here and again by ToArray below, so a lazy sequence is
                // evaluated twice.
                new ItemDeImobilizadoRepository().SalvaFrequenciaDeDepreciacao(idsItens, frequencia);

                // The frequency text is embedded as given. A null frequencia formats as an empty
                // string, so the text ends right after "para ".
                new TransacaoRealizadaService().Salva(sessionId, "INVENTÁRIO DO IMOBILIZADO", "ALTERAÇÃO", idsItens.ToArray(),
                    string.Format("Frequência de depreciação alterada para {0}", frequencia));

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
        /// A null vidaUtil goes to the repository as null. In the audit text, string.Format turns
        /// null into an empty string, giving "Vida útil alterada para ".
        /// </summary>
        public void SalvaVidaUtil(string sessionId, IEnumerable<int> idsItens, int? vidaUtil)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ItemDeImobilizadoRepository().SalvaVidaUtil(idsItens, vidaUtil);

                // For vidaUtil 60 the audit text is "Vida útil alterada para 60". It goes under
                // "DEPRECIAÇÕES", while the frequency change above is logged under "INVENTÁRIO DO
                // IMOBILIZADO".
                new TransacaoRealizadaService().Salva(sessionId, "DEPRECIAÇÕES", "ALTERAÇÃO", idsItens.ToArray(),
                    string.Format("Vida útil alterada para {0}", vidaUtil));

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
        /// The nullable rate is saved as given. Its audit text uses the decimal's default
        /// formatting, and null gives empty text.
        /// </summary>
        public void SalvaTaxaDeValorResidual(string sessionId, IEnumerable<int> idsItens, decimal? taxaDeValorResidual)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ItemDeImobilizadoRepository().SalvaTaxaDeValorResidual(idsItens, taxaDeValorResidual);

                // The decimal is formatted with the thread's current culture, so the separator in
                // the logged text depends on the server's culture settings.
                new TransacaoRealizadaService().Salva(sessionId, "DEPRECIAÇÕES", "ALTERAÇÃO", idsItens.ToArray(),
                    string.Format("Taxa de valor residual alterada para {0}", taxaDeValorResidual));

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
        /// Sets or clears the depreciation ledger account for many items, then logs the account's
        /// name rather than its id.
        /// </summary>
        public void SalvaContaContabilDepreciacao(string sessionId, IEnumerable<int> idsItens, int? idContaContabilDepreciacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ItemDeImobilizadoRepository().SalvaContaContabilDepreciacao(idsItens, idContaContabilDepreciacao);

                // The account is looked up only when an id was given, and only after the update,
                // but still inside the transaction, so a throwing lookup rolls back the update
                // too.
                var conta = idContaContabilDepreciacao == null ? null : new ContaContabilRepository().ConsultaConta(idContaContabilDepreciacao.Value);
                
                // The text reads "Nenhuma" both when no id was passed and when the lookup returns
                // null.
                new TransacaoRealizadaService().Salva(sessionId, "DEPRECIAÇÕES", "ALTERAÇÃO", idsItens.ToArray(),
                    string.Format("Conta contábil de depreciação alterada para {0}", conta == null ? "Nenhuma" : conta.Nome));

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
        /// Sets or clears the depreciation cost centre for many items; it mirrors the
        /// ledger-account method but goes through CentroDeCustoDAO.
        /// </summary>
        public void SalvaCentroDeCustoDepreciacao(string sessionId, IEnumerable<int> idsItens, int? idCentroDeCustoDepreciacao)
        {
            SessionController.ValidateSession(sessionId);

            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                new ItemDeImobilizadoRepository().SalvaCentroDeCustoDepreciacao(idsItens, idCentroDeCustoDepreciacao);

                // The lookup runs only for a non-null id. When no id is passed, centro stays null
                // and the audit text uses "Nenhum".
                var centro = idCentroDeCustoDepreciacao == null ? null : new CentroDeCustoDAO().Consulta(idCentroDeCustoDepreciacao.Value);

                // The cost-centre name is read inside the open transaction, so a failure here
                // undoes the repository update made just above.
                new TransacaoRealizadaService().Salva(sessionId, "DEPRECIAÇÕES", "ALTERAÇÃO", idsItens.ToArray(),
                    string.Format("Centro de custos de depreciação alterado para {0}", centro == null ? "Nenhum" : centro.Nome));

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
