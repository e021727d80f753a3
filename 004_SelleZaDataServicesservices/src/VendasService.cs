/*
 * Serves the sales operations of the program: sales options, grain sale contracts, price fixings,
 * invoices and standard invoices, grain stock projections, outgoing fiscal notes, state
 * registrations, delivery confirmations and the sales report. Every method follows one pattern. It
 * validates the session, calls WorkingUnit.Init with the same session id, delegates to a
 * repository, DAO, manager or builder, and calls WorkingUnit.FinalizeWork in a finally block.
 * Every write method also calls StartTransaction right after Init and records an audit entry
 * through TransacaoRealizadaService before CommitTransaction. On any exception it calls
 * RollbackTransaction and rethrows, so the data change and its audit entry are committed or
 * discarded together. Read methods open no transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using BusinessObjects.dataContext;
using BusinessObjects.builder;
using BusinessObjects.repository;
using Domain.bo;
using Domain.dto;
using BusinessObjects.service;
using Domain.proxy;
using BusinessObjects.manager;
using Domain.entity;
using BusinessObjects.dao;
using Domain.factory;
using Domain.view;
using Domain.vo;


namespace SelleZaDataServices.services
{
	/// <summary>
	/// Declares no fields and keeps no state between calls; each method builds fresh repository,
	/// DAO or manager objects, and these rely on the working unit that the method initialised for
	/// the session.
	/// </summary>
	public class VendasService : IVendasService
	{
		#region Opções de Vendas
        /// <summary>
        /// The three status flags and the agricultural year are passed to
        /// OpcaoDeVendaRepository.Lista unchanged; how they combine into a filter is decided there.
        /// </summary>
        public List<OpcaoDeVendaBO> ListaOpcoesDeVendas(string sessionId, bool aExercer, bool exercida, bool cancelada, int idAnoAgricola)
        {
			// ValidateSession runs before the try block, so a rejected session throws before Init
			// and FinalizeWork is never reached for it.
			SessionController.ValidateSession(sessionId);
			try
			{
				// Init must precede any repository call, because the repositories work inside the
				// working unit that Init binds to this session.
				WorkingUnit.Init(sessionId);
				return new OpcaoDeVendaRepository().Lista(aExercer, exercida, cancelada, idAnoAgricola);
			}
			catch (Exception)
			{
				// The bare throw rethrows the original exception with its stack trace; the finally
				// block still runs first.
				throw;
			}
			finally
			{
				// Runs after the return value has been computed and also when the call fails, so
				// the working unit is closed on every path that got past Init.
				WorkingUnit.FinalizeWork();
			}
        }

        /// <summary>
        /// Loads one sales option by id through the repository, with no transaction.
        /// </summary>
        public OpcaoDeVendaBO ConsultaOpcaoDeVenda(string sessionId, int idOpcao)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new OpcaoDeVendaRepository().Consulta(idOpcao);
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
        /// Inserts or updates a sales option and returns its identifier and TimeStamp as they stand
        /// on the object after the save.
        /// </summary>
        public IdentificadorDTO SalvaOpcaoDeVenda(string sessionId, OpcaoDeVendaBO opcao)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				// The label is fixed before Salva runs: an option arriving with Id 0 is logged as
				// INCLUSÃO, any other Id as ALTERAÇÃO.
				string operacao = opcao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
				new OpcaoDeVendaRepository().Salva(opcao);

				// Reads opcao.Id after Salva, so the audit entry carries whatever Id the save left
				// on the object, not the 0 the client sent for a new option.
				new TransacaoRealizadaService().Salva(sessionId, "OPÇÕES DE VENDA", operacao, opcao.Id);

				WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(opcao.Id, opcao.TimeStamp);
			}
			catch (Exception)
			{
				// Rollback discards both the save and the audit entry before the exception reaches
				// the caller.
				WorkingUnit.RollbackTransaction();
				throw;
			}
			finally
			{
				WorkingUnit.FinalizeWork();
			}        
        }

        /// <summary>
        /// Deletes by id and logs the same id as EXCLUSÃO; the id is not checked here, and any
        /// failure in Exclui rolls back the whole call.
        /// </summary>
        public void ExcluiOpcaoDeVenda(string sessionId, int idOpcao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

				new OpcaoDeVendaRepository().Exclui(idOpcao);

				new TransacaoRealizadaService().Salva(sessionId, "OPÇÕES DE VENDA", "EXCLUSÃO", idOpcao);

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
        /// Loads the option, overwrites only its cancellation date, saves it and logs a history
        /// line; passing null clears the date.
        /// </summary>
        public IdentificadorDTO AlteraDataDeCancelamentoDeOpcaoDeVenda(string sessionId, int idOpcao, DateTime? dataDoCancelamento)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				// Load and save use two separate repository instances, and both run inside the
				// same transaction opened above.
				var opcao = new OpcaoDeVendaRepository().Consulta(idOpcao);
                opcao.DataDoCancelamento = dataDoCancelamento;
                new OpcaoDeVendaRepository().Salva(opcao);

                // A null date yields a fixed "removed" message; otherwise the date is written as
                // two-digit day, two-digit month and four-digit year.
                var historico = !dataDoCancelamento.HasValue ? "Removida a data do cancelamento" :
                    string.Format("Data do cancelamento: {0}", dataDoCancelamento.Value.ToString("dd/MM/yyyy"));

                new TransacaoRealizadaService().Salva(sessionId, "OPÇÕES DE VENDA", "ALTERAÇÃO", idOpcao, historico);
                WorkingUnit.CommitTransaction();

                // Returns the id and TimeStamp read from the loaded object after Salva.
                return new IdentificadorDTO(opcao.Id, opcao.TimeStamp);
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
        /// Same flow as the cancellation-date method, applied to the exercise date: load,
        /// overwrite, save, log history, return identifier.
        /// </summary>
        public IdentificadorDTO AlteraDataDeExercicioDeOpcaoDeVenda(string sessionId, int idOpcao, DateTime? dataDoExercicio)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				var opcao = new OpcaoDeVendaRepository().Consulta(idOpcao);
                opcao.DataDoExercicio = dataDoExercicio;
                new OpcaoDeVendaRepository().Salva(opcao);
	
				// A null date yields the "removed" message; a value is formatted as two-digit day,
				// two-digit month and four-digit year.
				var historico = !dataDoExercicio.HasValue ? "Removida a data do exercício" :
					string.Format("Data do exercício: {0}", dataDoExercicio.Value.ToString("dd/MM/yyyy"));
				
				new TransacaoRealizadaService().Salva(sessionId, "OPÇÕES DE VENDA", "ALTERAÇÃO", idOpcao, historico);
				WorkingUnit.CommitTransaction();

                return new IdentificadorDTO(opcao.Id, opcao.TimeStamp);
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

        #region Contratos de Venda de Grãos

        /// <summary>
        /// Lists grain sale contracts of one agricultural year straight from the DAO.
        /// </summary>
        public IEnumerable<ContratoDeVendaDeGraos> ListaContratosDoAno(string sessionId, int idAnoAgricola)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new ContratoDeVendaDeGraosDAO().ListaContratosDoAno(idAnoAgricola);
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
		/// Lists contracts filtered by company and client ids.
		/// </summary>
		public IEnumerable<ContratoDeVendaDeGraos> ListaContratosDaEmpresaECliente(string sessionId, int idEmpresa, int idCliente)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new ContratoDeVendaDeGraosDAO().ListaContratosDaEmpresaECliente(idEmpresa, idCliente);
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
        /// Combines year, stock item and client filters in one DAO query.
        /// </summary>
        public IEnumerable<ContratoDeVendaDeGraos> ListaContratosDoAnoProdutoECliente(string sessionId, int idAnoAgricola, int idItemDeEstoque, int idCliente)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);

				return new ContratoDeVendaDeGraosDAO().Lista(
					idAnoAgricola,
					idItemDeEstoque,
					idCliente);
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
		/// Lists contracts whose delivery is authorised, for one stock item and one client.
		/// </summary>
		public IEnumerable<ContratoDeVendaDeGraos> ListaContratosComEntregaAutorizada(string sessionId, int idItemDeEstoque, int idCliente)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);

				return new ContratoDeVendaDeGraosDAO().ListaContratosComEntregaAutorizada(idItemDeEstoque, idCliente);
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
		/// Loads a contract through the manager rather than the DAO, so the manager decides what is
		/// loaded with it.
		/// </summary>
		public ContratoDeVendaDeGraos ConsultaContrato(string sessionId, int id)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new ContratoDeVendaDeGraosManager().Consulta(id);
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
		/// Saves a contract through the manager and returns the object the manager hands back, not
		/// necessarily the instance received.
		/// </summary>
		public ContratoDeVendaDeGraos SalvaContrato(string sessionId, ContratoDeVendaDeGraos contrato)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				// Computed from the client's object before the save, since contrato is reassigned
				// on the next line.
				string operacao = contrato.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
				contrato = new ContratoDeVendaDeGraosManager().Salva(contrato);

				// Uses the Id of the object returned by the manager, which is the one sent back to
				// the caller.
				new TransacaoRealizadaService().Salva(sessionId, "CONTRATOSS DE VENDA DE GRÃOS", operacao, contrato.Id);

				WorkingUnit.CommitTransaction();
				return contrato;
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
		/// Deletes the contract object sent by the client through the generic DAO; the audit entry
		/// uses that object's Id.
		/// </summary>
		public void ExcluiContrato(string sessionId, ContratoDeVendaDeGraos contrato)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				DAO<ContratoDeVendaDeGraos>.Delete(contrato);

                new TransacaoRealizadaService().Salva(sessionId, "CONTRATOSS DE VENDA DE GRÃOS", "EXCLUSÃO", contrato.Id);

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
        /// Returns the delivery location strings known to the contract DAO; takes no filter.
        /// </summary>
        public IEnumerable<string> ListaLocaisDeEntrega(string sessionId)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new ContratoDeVendaDeGraosDAO().ListaLocaisDeEntrega();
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
                
        #region Preços
        /// <summary>
        /// Lists the price fixings of one contract through the manager.
        /// </summary>
        public IEnumerable<FixacaoDePreco> ListaFixacoesDePrecos(string sessionId, int idContrato)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new FixacaoDePrecoManager().Lista(idContrato);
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
        /// Loads one price fixing by id.
        /// </summary>
        public FixacaoDePreco ConsultaFixacaoDePreco(string sessionId, int idFixacaoDePreco)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new FixacaoDePrecoManager().Consulta(idFixacaoDePreco);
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
        /// Saves a price fixing; the caller receives the object returned by the manager's Salva.
        /// </summary>
        public FixacaoDePreco SalvaFixacaoDePreco(string sessionId, FixacaoDePreco fixacaoDePreco)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				string operacao = fixacaoDePreco.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
				var fixacaoSalva = new FixacaoDePrecoManager().Salva(fixacaoDePreco);

				// The audit entry reads the Id from the argument object, while the value returned
				// below is fixacaoSalva.
				new TransacaoRealizadaService().Salva(sessionId, "FIXAÇÕES DE PREÇOS", operacao, fixacaoDePreco.Id);

				WorkingUnit.CommitTransaction();
				return fixacaoSalva;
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
        /// Deletes the fixing object sent by the client through the manager and logs its Id as
        /// EXCLUSÃO.
        /// </summary>
        public void ExcluiFixacaoDePreco(string sessionId, FixacaoDePreco fixacaoDePreco)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				new FixacaoDePrecoManager().Exclui(fixacaoDePreco);

				new TransacaoRealizadaService().Salva(sessionId, "FIXAÇÕES DE PREÇOS", "EXCLUSÃO", fixacaoDePreco.Id);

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

        #region Faturamento

        /// <summary>
        /// Returns the tree of months that have invoices, built in the invoice repository.
        /// </summary>
        public Domain.dto.MesesTree ConsultaMesesDeFaturamento(string sessionId)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new FaturaRepository().ConsultaMesesDeFaturamento();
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
        /// Loads the invoices whose ids are given, in one repository call.
        /// </summary>
        public List<FaturaBO> ListaFaturasIdentificadas(string sessionId, List<int> idsFaturas)        
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new FaturaRepository().ListaFaturas(idsFaturas);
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
        /// Reads the view of sales still to be invoiced for one agricultural year and one client.
        /// </summary>
        public List<ViewVendaAFaturar> ListaVendasAFaturar(string sessionId, int idAnoAgricola, int idCliente)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);

				return new ViewVendaAFaturarDAO().Lista(idAnoAgricola, idCliente);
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
        /// Loads one invoice by id.
        /// </summary>
        public FaturaBO ConsultaFatura(string sessionId, int idFatura)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new FaturaRepository().ConsultaFatura(idFatura);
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
        /// Saves an invoice, fills in its agricultural year when missing, generates the accounting
        /// entries that match its contents and logs the operation, all in one transaction.
        /// </summary>
        public FaturaBO SalvaFatura(string sessionId, FaturaBO fatura)
        {
			SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                var operacao = fatura.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                // A null or zero year is replaced by the year that contains the emission date;
                // ConsultaOuCriaAno creates that year when it does not exist yet.
                if (!fatura.IdAnoAgricola.HasValue || fatura.IdAnoAgricola.Value == 0)
                {
                    fatura.IdAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(fatura.DataDeEmissao).Id;
                }

                // The invoice is saved before any accounting call, and each accounting call
                // receives the same object afterwards.
                new FaturaRepository().SalvaFatura(fatura);
				// Only the "Vendas" type gets sales accounting, and then exactly one of two paths
				// runs: outgoing-note accounting if the invoice holds outgoing notes, plain sales
				// accounting otherwise.
				if (fatura.TipoDeFatura == "Vendas")
				{
                    if (fatura.ContemNotasFiscaisDeSaida())
                    {
                        new ContabilizadorDeFaturas().ContabilizaFaturaDeNotasFiscaisDeSaida(fatura);
                    }
                    else
                    {
					    new ContabilizadorDeFaturas().ContabilizaFaturaDeVendas(fatura);
                    }
				}
				// Debit-note and service-receipt checks do not depend on the type or on each
				// other, so one invoice can trigger up to three accounting calls. For example, a
				// "Vendas" invoice with debit notes and no receipts gets sales accounting plus
				// debit-note accounting.
				if (fatura.ContemNotasDeDebito())
				{
					new ContabilizadorDeFaturas().ContabilizaNotasDeDebito(fatura);
				}

				if (fatura.ContemRecibosDeServicos())
				{
					new ContabilizadorDeFaturas().ContabilizaRecibosDeServicos(fatura);
				}
                
				new TransacaoRealizadaService().Salva(sessionId, "FATURAS", operacao, fatura.Id);

                WorkingUnit.CommitTransaction();
				return fatura;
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
        /// Removes an invoice together with accounting entries chosen by its content, then logs the
        /// deletion.
        /// </summary>
        public void ExcluiFatura(string sessionId, int idFatura)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();
				// The invoice is loaded first because its type and receipts decide which
				// accounting entries are removed before it disappears.
				var fatura = new FaturaRepository().ConsultaFatura(idFatura);
				// A "Vendas" invoice clears entries keyed by "Fatura" and its own id; the receipt
				// branch is reached only for other types.
				if (fatura.TipoDeFatura == "Vendas")
				{
                    new LancamentoContabilRepository().Exclui("Fatura", idFatura);
				}
				else if (fatura.ContemRecibosDeServicos())
				{
					// For non-sales invoices with service receipts, entries are keyed by each
					// linked receipt's id rather than by the invoice id.
					var recibos = new ReciboDeServicosRepository().ListaRecibosVinculadosAFaturas(new List<int> { fatura.Id });
					var idsRecibos = recibos.Select(r => r.Id).ToList();
					new LancamentoContabilRepository().Exclui("Recibo de Serviços", idsRecibos);                    
				}

                // The invoice row is removed only after its accounting entries, within the same
                // transaction.
                new FaturaRepository().ExcluiFatura(idFatura);

                new TransacaoRealizadaService().Salva(sessionId, "FATURAS", "EXCLUSÃO", fatura.Id);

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
        /// Records e-mail dispatches of invoices and, for the requests flagged to do so, copies the
        /// recipients into the client's e-mail. With three requests of which one is flagged, the
        /// call writes three invoice audit entries, one e-mail update and one client audit entry.
        /// </summary>
        public void RegistraEnvioDeFaturasPorEmail(string sessionId, List<SolicitacaoDeEnvioDeFaturaDeServicosPorEmailDTO> solicitacoes, int idEmpresa)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

                foreach (var solicitacao in solicitacoes)
                {
					// Each request is logged against its invoice id, with the recipient text
					// stored as the history.
					new TransacaoRealizadaService().Salva(sessionId, "FATURAS", "ENVIO POR E-MAIL", solicitacao.IdFatura, solicitacao.Destinatarios);
                }

				// Only flagged requests become updates; the whole recipient string becomes the
				// client's e-mail.
				var atualizacoes = solicitacoes
					.Where(s => s.AtualizarCadastroDoCliente)
					.Select(s => new AtualizacaoDeEmailDTO { Id = s.IdCliente, Email = s.Destinatarios }).ToList();
				
				// Called once with the full list, even when no request is flagged and the list is
				// empty.
				new ClienteFornecedorRepository().AtualizaEmails(atualizacoes);
                
                // Second pass so that client audit entries are written after the e-mail update
                // call has returned.
                foreach (var solicitacao in solicitacoes)
                {
					if (solicitacao.AtualizarCadastroDoCliente)
					{
						new TransacaoRealizadaService().Salva(sessionId, "CLIENTES E FORNECEDORES", "ALTERAÇÃO", solicitacao.IdCliente, "Atualizou email");
					}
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
        /// Both year and month are optional and go to the repository unchanged as filters.
        /// </summary>
        public List<FaturaProxy> ListaFaturasProxy(string sessionId, int? ano, int? mes)        
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new FaturaRepository().ListaFaturas(ano, mes);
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
		/// Creates one invoice per service receipt, saves them together, marks the receipts as
		/// accounted and logs all new ids in a single audit call.
		/// </summary>
		public void EmiteFaturasDeRecibosDeServicos(string sessionId, IEnumerable<int> idsRecibos)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				// idsRecibos is enumerated again by Count() below, so a lazily built sequence is
				// evaluated twice.
				var recibos = new ReciboDeServicosRepository().Lista(idsRecibos.ToList());
				// Any mismatch between ids asked for and receipts found aborts the call and rolls
				// back the transaction.
				if (recibos.Count != idsRecibos.Count())
				{
					throw new Exception("Falha ao recuperar os recibos");
				}

				// The year is taken from the first receipt's emission date and applied to every
				// invoice in the batch. An empty id list passes the count check, and First then
				// throws InvalidOperationException, which rolls back.
				var idAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(recibos.First().DataDeEmissao).Id;

				var faturas = new List<FaturaBO>();
				foreach (var recibo in recibos)
				{
					faturas.Add(new FaturaFactory().Cria(recibo, idAnoAgricola));
				}

				// Invoices are saved before the ids are collected below, so the audit reads the
				// Ids left on the objects by the save.
				new FaturaRepository().SalvaNovasFaturas(faturas);

				new ReciboDeServicosRepository().Contabiliza(recibos);
                
                var ids = faturas.Select(fatura => fatura.Id).ToArray();
				new TransacaoRealizadaService().Salva(sessionId, "FATURAS", "INCLUSÃO", ids);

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
        /// Lists all standard invoices from the DAO.
        /// </summary>
        public List<FaturaPadrao> ListaFaturasPadrao(string sessionId)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new FaturaPadraoDAO().Lista();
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
        /// The parameter is named for a group, but it is passed as the id of the standard invoice
        /// to load.
        /// </summary>
        public FaturaPadrao ConsultaFaturaPadrao(string sessionId, int idGrupo)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new FaturaPadraoManager().Consulta(idGrupo);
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
        /// Saves a standard invoice through the manager, reassigns it to the returned object and
        /// logs that object's Id.
        /// </summary>
        public FaturaPadrao SalvaFaturaPadrao(string sessionId, FaturaPadrao grupo)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				string operacao = grupo.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
				grupo = new FaturaPadraoManager().Salva(grupo);

				new TransacaoRealizadaService().Salva(sessionId, "FATURAS PADRÃO", operacao, grupo.Id);

				WorkingUnit.CommitTransaction();
				return grupo;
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
        /// Deletes the standard invoice object sent by the client and logs its Id.
        /// </summary>
        public void ExcluiFaturaPadrao(string sessionId, FaturaPadrao grupo)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				new FaturaPadraoManager().Exclui(grupo);

				new TransacaoRealizadaService().Salva(sessionId, "FATURAS PADRÃO", "EXCLUSÃO", grupo.Id);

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

		#region Projeção de estoques de grãos
		/// <summary>
		/// Builds the stock projection for an agricultural year and crop string; the builder does
		/// all the work and nothing is written.
		/// </summary>
		public List<ProjecaoDeEstoqueAgricolaDTO> ListaProjecoesDeEstoquesAgricolas(string sessionId, int idAnoAgricola, string safra)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new ProjecoesDeEstoquesAgricolasBuilder().MontaProjecao(idAnoAgricola, safra);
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

		#region Notas Fiscais de Saída
		/// <summary>
		/// Lists outgoing notes for the given companies; either date bound may be null and is
		/// passed through as such.
		/// </summary>
		public List<NotaFiscalDeSaidaProxy> ListaNotasFiscaisDeSaida(string sessionId, IEnumerable<int> idsEmpresas, DateTime? dataInicial, DateTime? dataFinal)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new NotaFiscalDeSaidaRepository().ListaNotas(idsEmpresas, dataInicial, dataFinal);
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
		/// Loads full notes for the given ids.
		/// </summary>
		public List<NotaFiscalDeSaida> ListaNotasFiscaisDeSaidaIdentificadas(string sessionId, IEnumerable<int> idsNotas)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new NotaFiscalDeSaidaRepository().ListaNotasIdentificadas(idsNotas);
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
		/// Saves an outgoing note and rebuilds its stock movements and accounting entries from its
		/// current items. For an existing note, earlier entries and movements are removed first, so
		/// a second save of the same note does not duplicate them.
		/// </summary>
		public NotaFiscalDeSaida SalvaNotaFiscalDeSaida(string sessionId, NotaFiscalDeSaida nota)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

                // Only notes that already exist have earlier accounting entries to clear; both
                // origin labels are removed so either kind can be regenerated below.
                if (nota.Id > 0)
                {
                    new LancamentoContabilDAO().Exclui("Nota Fiscal de Saída", nota.Id);
                    new LancamentoContabilDAO().Exclui("Baixa de Estoque NF Saída", nota.Id);
                }

                // Earlier stock movements of the note are deleted before current balances are read
                // and new movements are built.
                if (nota.Id > 0)
                {
                    var movimentos = new MovimentoDeEstoqueDAO().Lista("Nota Fiscal de Saída", nota.Id);
                    new MovimentoDeEstoqueDAO().Exclui(movimentos);
                }

                // The VERTICAL system parameter controls validation and how the agricultural year
                // is chosen.
                var vertical = new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL");
                nota.Valida(vertical);

                int idAnoAgricola;
                // In the "Agrícola" vertical the note must carry its own year; reading Value on a
                // null IdAnoAgricola throws InvalidOperationException and rolls back.
                if (vertical == "Agrícola")
                {
                    idAnoAgricola = nota.IdAnoAgricola.Value;
                }
                else
                {
                    // In other verticals the year is looked up from the emission date's calendar
                    // year, and an unregistered year aborts the save.
                    var ano = new AnoAgricolaRepository().ConsultaAnoInicial(nota.DataDeEmissao.Year);
                    if (ano == null)
                    {
                        throw new Exception(string.Format("Ano {0} não consta no cadastro!", nota.DataDeEmissao.Year));
                    }
					idAnoAgricola = ano.Id;
                }

                var operacao = nota.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
				new NotaFiscalDeSaidaRepository().Salva(nota, idAnoAgricola);
				new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SAÍDA", operacao, nota.Id);

                // Items flagged as totals and items without a storage location produce no stock
                // movement and no cost entry.
                var itensValidos = nota.Itens.Where(i => !i.IsTotal && i.IdLocalDeArmazenagem.HasValue).ToList();
                if (itensValidos.Any())
                {
                    var idUsuario = SessionController.GetSession(sessionId).Usuario.Id;
                    // Distinct ids keep the item and balance queries from repeating the same key
                    // when several lines share an item or location.
                    var idsItens = itensValidos.Select(i => i.IdItem.Value).ToList().Distinct().ToList();
                    var idsLocais = itensValidos.Select(i => i.IdLocalDeArmazenagem.Value).ToList().Distinct().ToList();
                    var itensDeEstoque = new ItemDeEstoqueRepository().ListaItens(idsItens);
                    var unidades = new UnidadeDeMedidaRepository().ListaUnidades();
                    var saldosAntigos = new SaldoDeEstoqueRepository().ListaSaldosAtuais(idsLocais, idsItens);

                    var movimentos = new MovimentoDeEstoqueFactory().Cria(nota, idUsuario, itensDeEstoque, unidades, saldosAntigos);
                    new MovimentoDeEstoqueRepository().Salva(movimentos);
                    // Balances are checked after the new movements are saved, so a failed check
                    // throws and rolls back the note, its movements and the audit entry.
                    new SaldoDeEstoqueRepository().Valida(movimentos);    
                }                

                var lancamentos = new List<LancamentoContabil>();

                // Only the note-invoice type gets a revenue entry, built with the tax list of the
                // note's company.
                if (nota.Tipo == TipoDeNotaFiscalDeSaida.NotaFiscalFatura)
                {
                    var impostos = new ImpostoDAO().Lista(nota.IdEmpresa);
                    lancamentos.Add(new LancamentoContabilFactory().Cria(nota, idAnoAgricola, impostos));
                }

                // A cost-of-goods entry against the account configured under CONTA_CONTABIL_CMV is
                // added only when stock items were moved. A note of another type with no located
                // items therefore gets no movements and no entries.
                if (itensValidos.Any())
                {
                    var contaCMV = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_CMV");
				    lancamentos.Add(new LancamentoContabilFactory().Cria(nota, idAnoAgricola, contaCMV));
                }

                if (lancamentos.Any())
                {
                    new LancamentoContabilManager().Salva(lancamentos);
                }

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

		/// <summary>
		/// Deletes an outgoing note along with its stock movements, both kinds of accounting entry
		/// and its audit record.
		/// </summary>
		public void ExcluiNotaFiscalDeSaida(string sessionId, int idNota)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

                // Stock movements are cleared only for a positive id, while the accounting
                // deletions below run for any id.
                if (idNota > 0)
                {
                    var movimentos = new MovimentoDeEstoqueDAO().Lista("Nota Fiscal de Saída", idNota);
                    new MovimentoDeEstoqueDAO().Exclui(movimentos);                    
                }

                new LancamentoContabilDAO().Exclui("Nota Fiscal de Saída", idNota);
                new LancamentoContabilDAO().Exclui("Baixa de Estoque NF Saída", idNota);

				new NotaFiscalDeSaidaRepository().Exclui(idNota);
				new TransacaoRealizadaService().Salva(sessionId, "NOTAS FISCAIS DE SAÍDA", "EXCLUSÃO", idNota);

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
        /// Loads one outgoing note by id.
        /// </summary>
        public NotaFiscalDeSaida ConsultaNotaFiscalDeSaida(string sessionId, int id)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new NotaFiscalDeSaidaRepository().Consulta(id);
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
        /// Passes the access key and the company, number and series to the repository, which
        /// decides how they are combined in the lookup.
        /// </summary>
        public NotaFiscalDeSaida ConsultaNotaFiscalDeSaidaPelaChaveOuNumero(string sessionId, string chaveDeAcesso, int idEmpresa, string numeroDaNota, string serieDaNota)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
                return new NotaFiscalDeSaidaRepository().Consulta(chaveDeAcesso, idEmpresa, numeroDaNota, serieDaNota);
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
		/// Lists the operation natures used on outgoing notes.
		/// </summary>
		public List<string> ListaNaturezasDeOperacoesDeNotasFiscaisDeSaida(string sessionId)
		{
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new NotaFiscalDeSaidaRepository().ListaNaturezasDeOperacoes();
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

        #region Inscrições Estaduais para emissões de Notas Fiscais de Saída
        /// <summary>
        /// Lists every state registration, active or not.
        /// </summary>
        public List<InscricaoEstadual> ListaInscricoesEstaduais(string sessionId)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new InscricaoEstadualRepository().ListaInscricoes();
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
        /// Lists only the registrations that the repository treats as active.
        /// </summary>
        public List<InscricaoEstadual> ListaInscricoesEstaduaisAtivas(string sessionId)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new InscricaoEstadualRepository().ListaInscricoesAtivas();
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
        /// Loads one state registration by id.
        /// </summary>
        public InscricaoEstadual ConsultaInscricaoEstadual(string sessionId, int id)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new InscricaoEstadualRepository().ConsultaInscricao(id);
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
        /// Saves a registration and returns the same instance, with the Id the repository left on
        /// it.
        /// </summary>
        public InscricaoEstadual SalvaInscricaoEstadual(string sessionId, InscricaoEstadual inscricao)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				var operacao = inscricao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
				new InscricaoEstadualRepository().SalvaInscricao(inscricao);
				new TransacaoRealizadaService().Salva(sessionId, "INSCRIÇÕES ESTADUAIS", operacao, inscricao.Id);

				WorkingUnit.CommitTransaction();
				return inscricao;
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
        /// Deletes a registration by id and logs that id.
        /// </summary>
        public void ExcluiInscricaoEstadual(string sessionId, int id)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				new InscricaoEstadualRepository().ExcluiInscricao(id);
				new TransacaoRealizadaService().Salva(sessionId, "INSCRIÇÕES ESTADUAIS", "EXCLUSÃO", id);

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

        #region Confirmações de Entrega
        /// <summary>
        /// The lookup key is the note id, not the confirmation id.
        /// </summary>
        public ConfirmacaoDeEntrega ConsultaConfirmacaoDeEntrega(string sessionId, int idNota)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				return new ConfirmacaoDeEntregaRepository().ConsultaConfirmacao(idNota);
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
        /// Saves a delivery confirmation; the label is taken before the save and the audit uses the
        /// Id after it.
        /// </summary>
        public ConfirmacaoDeEntrega SalvaConfirmacaoDeEntrega(string sessionId, ConfirmacaoDeEntrega confirmacao)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				var operacao = confirmacao.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";
				new ConfirmacaoDeEntregaRepository().SalvaConfirmacao(confirmacao);
				new TransacaoRealizadaService().Salva(sessionId, "CONFIRMAÇÕES DE ENTREGA", operacao, confirmacao.Id);

				WorkingUnit.CommitTransaction();
				return confirmacao;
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
        /// Deletes a confirmation by its own id and logs that id.
        /// </summary>
        public void ExcluiConfirmacaoDeEntrega(string sessionId, int idConfirmacao)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
				WorkingUnit.StartTransaction();

				new ConfirmacaoDeEntregaRepository().ExcluiConfirmacao(idConfirmacao);
				new TransacaoRealizadaService().Salva(sessionId, "CONFIRMAÇÕES DE ENTREGA", "EXCLUSÃO", idConfirmacao);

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

        #region Relatório de Vendas
        /// <summary>
        /// The report built for the date range is normalised and then returned; the object returned
        /// is the one passed to Normalize.
        /// </summary>
        public RelatorioDeVendasDTO ConsultaRelatorioDeVendas(string sessionId, DateTime dataInicial, DateTime dataFinal)
        {
			SessionController.ValidateSession(sessionId);
			try
			{
				WorkingUnit.Init(sessionId);
                var relatorio = new RelatorioDeVendasBuilder().GeraRelatorio(dataInicial, dataFinal);
                Domain.normalizer.RelatorioDeVendasNormalizer.Normalize(relatorio);
                return relatorio;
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
