/*
 * Reads and writes invoices (faturas) together with their items, discounts and duplicatas, which
 * are stored as ContaAReceber rows, all through the shared data context Db. Reads project rows
 * into FaturaBO objects, attach the child lists grouped by invoice Id, and then call
 * anexaFormasDeCobranca. Saving goes header first, because items, discounts and receivables need
 * the invoice Id that the header save writes back. Each child save compares the stored rows with
 * the BO list: it updates matches, inserts new ones and deletes leftovers. The batch path for new
 * invoices only inserts. Failures are recognized by the constraint name in the exception message
 * and rethrown with a Portuguese message; any other failure propagates unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.interfaces;
using Domain.bo;
using Domain.entity;
using Domain.factory;
using Domain.dto;
using Domain.adapter;
using Domain.proxy;

namespace BusinessObjects.repository
{
	public partial class FaturaRepository : RepositoryBase, IFaturaRepository
	{
		#region [ Propriedades ]
		/// <summary>
		/// Left join from invoice items to service invoices. An item matches a nota only when its
		/// TipoDeOrigem is the literal "NOTA FISCAL DE SERVIÇOS" and its IdOrigem equals the nota
		/// Id. Any other item, for example one with origin "NF DE SAÍDA", keeps nota null and gets
		/// NumeroDaNotaFiscal 0 and an empty verification code. The result stays IQueryable, so
		/// callers' Where clauses run in the database.
		/// </summary>
		private IQueryable<FaturaBO.Item> QueryItensDeFaturasDeNotasFiscaisDeServicosBO
		{
			get
			{
				var itens = Db.GetTable<ItemDeFaturaEntity>();

				var nfs   = Db.GetTable<NotaFiscalDeServicos>();

				// Both sides of the composite join key must be anonymous types with the same
				// member names and types in the same order, which is why the constant side names
				// its members TipoDeOrigem and IdOrigem.
				var retorno =
					from item in itens
				
					join nota in nfs
						on new { item.TipoDeOrigem, item.IdOrigem } equals 
							new { TipoDeOrigem = "NOTA FISCAL DE SERVIÇOS", IdOrigem = nota.Id } into notas 
				
					from nota in notas.DefaultIfEmpty()

					select new FaturaBO.Item
					{
						Especificacao                    = item.Especificacao,
						Id                               = item.Id,
						IdFatura                         = item.IdFatura,
						IdContrato                       = item.IdContrato,
						IdOrigem                         = item.IdOrigem,
						PrecoUnitario                    = item.PrecoUnitario,
						Quantidade                       = item.Quantidade,
						TipoDeOrigem                     = item.TipoDeOrigem,
						UnidadeDeMedida                  = item.UnidadeDeMedida,
						ValorBruto                       = item.ValorBruto,
						ValorAcrescimosEDescontos        = item.ValorAcrescimosEDescontos,
						ValorLiquido                     = item.ValorLiquido,
						NumeroDaNotaFiscal               = nota != null ? nota.NumeroDaNota : 0,
						CodigoDeVerificacaoDaNotaFiscal  = nota != null ? nota.CodigoDeVerificacao : String.Empty
					
					};

				return retorno;
			}
		}
		//--------------------------------------------------------------------------------------
		private IQueryable<FaturaBO.Desconto> QueryDescontosBO
		{
			get
			{
				// Unfiltered, deferred projection of every discount row; ListaFaturas and
				// ConsultaFatura add the IdFatura filter before it executes.
				var descontos = Db.GetTable<DescontoEmFaturaEntity>(); 

				var retorno =

					from desconto in descontos

					select new FaturaBO.Desconto
					{
						 Id              = desconto.Id               ,
						 IdFatura        = desconto.IdFatura         ,
						 IdContaContabil = desconto.IdContaContabil  ,
						 NomeDoDesconto  = desconto.NomeDoDesconto   ,
						 Percentagem     = desconto.Percentagem      ,
						 Valor           = desconto.Valor
					};


				return retorno;
			}
		}
		//--------------------------------------------------------------------------------------
		private ILookup<int, RetencaoEmRecebimentoDeTituloDTO> PoolDeRetencoePorMovimentacaoFinanceira
		{
			// Null until CarregaPoolDeRetencoesPorMovimentacaoFinanceira runs. Nothing in this
			// class resets it, so once loaded, every later lookup answers from that snapshot
			// instead of querying.
			get;
			set;
		}
		#endregion


		#region [ Metodos ]
		/// <summary>
		/// Distinct is applied to the full emission date value, so several invoices sharing the
		/// same value contribute one entry. The list reaches MesesTreeFactory.Cria already in
		/// ascending order.
		/// </summary>
		public MesesTree ConsultaMesesDeFaturamento()
		{
			var meses    = (from f in Db.Faturas select f.DataDeEmissao).Distinct().OrderBy(f => f).ToList();

			var factory  = new MesesTreeFactory();

			return factory.Cria(meses);
		}
		//--------------------------------------------------------------------------------------
		public List<FaturaBO> ListaFaturas(List<int> idsFaturas)
		{
			 // Four separate queries, each filtered with idsFaturas.Contains so the filter becomes
			 // a database-side list of Ids; grouping then happens in memory. An empty idsFaturas
			 // gives an empty result, and Ids with no invoice are simply absent.
			 var faturas = 
				 (from f in QueryFaturasBO where idsFaturas.Contains(f.Id) select f).ToList();
			
			 var itens = 
				 (from i in QueryItensDeFaturasDeNotasFiscaisDeServicosBO where idsFaturas.Contains(i.IdFatura) select i).ToList();

			 var descontos = 
				 (from d in QueryDescontosBO where idsFaturas.Contains(d.IdFatura) select d).ToList();

			 var duplicatas = 
				 (from d in QueryDuplicatasBO where idsFaturas.Contains(d.IdFatura) select d).ToList();

			 // The attach steps run only after all four lists are materialized. Each one assigns a
			 // fresh BindingList to every invoice, even an empty one, so these three collections
			 // are never left null.
			 anexaItens(faturas, itens);

			 anexaDescontos(faturas, descontos);

			 anexaDuplicatas(faturas, duplicatas);

			 anexaFormasDeCobranca(faturas);

			 return faturas;
		}
		//--------------------------------------------------------------------------------------
		public void CarregaPoolDeRetencoesPorMovimentacaoFinanceira()
		{
			// Loads every retention in one query and groups them by movement Id. An ILookup
			// returns an empty sequence for an unknown key, so the per-movement read never fails
			// on a missing Id.
			PoolDeRetencoePorMovimentacaoFinanceira = 
				QueryRetencoesEmRecebimentoDeTitulos
				.ToLookup(r => r.IdMovimentacaoFinanceira);
		}
		//--------------------------------------------------------------------------------------
		public List<RetencaoEmRecebimentoDeTituloDTO> ListaRetencoesDeMovimentacaoFinanceira(int idMovimentacaoFinanceira)
		{
			// Example: with the pool loaded for movements 5 and 9, asking for 7 returns an empty
			// list without touching the database; with no pool, each call runs its own filtered
			// query.
			if (PoolDeRetencoePorMovimentacaoFinanceira != null)
			{
				return PoolDeRetencoePorMovimentacaoFinanceira[idMovimentacaoFinanceira].ToList();
			}

			return QueryRetencoesEmRecebimentoDeTitulos
				.Where(r => r.IdMovimentacaoFinanceira == idMovimentacaoFinanceira)
				.ToList();
		}
		//--------------------------------------------------------------------------------------
		public FaturaBO ConsultaFatura(int idFatura)
		{
			// Returns null before any child query runs when the Id does not exist.
			var fatura = QueryFaturasBO.FirstOrDefault(f => f.Id == idFatura);

			if (fatura == null) return null;

			var itens      = (from i in QueryItensDeFaturasDeNotasFiscaisDeServicosBO where i.IdFatura == idFatura select i).ToList();

			var descontos  = (from d in QueryDescontosBO where d.IdFatura == idFatura select d).ToList();

			var duplicatas = (from d in QueryDuplicatasBO where d.IdFatura == idFatura select d).ToList();

			// Same shape that the anexa methods give in ListaFaturas: each child collection is
			// replaced by a new BindingList over the fetched rows.
			fatura.Itens      = new System.ComponentModel.BindingList<FaturaBO.Item>(itens);
			fatura.Descontos  = new System.ComponentModel.BindingList<FaturaBO.Desconto>(descontos);
			fatura.Duplicatas = new System.ComponentModel.BindingList<FaturaBO.Duplicata>(duplicatas);

			anexaFormasDeCobranca(new List<FaturaBO> { fatura });

			return fatura;
		}
		//--------------------------------------------------------------------------------------
		/// <summary>
		/// Consulta a fatura a partir de uma NF de serviços.
		/// </summary>
		/// <param name="nota">Nota fiscal de serviços</param>
		/// <returns></returns>
		public FaturaBO ConsultaFatura(NotaFiscalDeServicos nota)
		{
			// Locates the invoice through items whose origin is this nota, using the same literal
			// origin type as the join above. It dereferences nota.Id, so nota must not be null.
			var itens      = (from i in QueryItensDeFaturasDeNotasFiscaisDeServicosBO where i.TipoDeOrigem == "NOTA FISCAL DE SERVIÇOS" && i.IdOrigem == nota.Id select i).ToList();

			if (!itens.Any()) return null;

			// When several items reference the nota, the IdFatura of the first one returned
			// decides which invoice is loaded.
			var idFatura     = itens.First().IdFatura;

			var fatura = QueryFaturasBO.FirstOrDefault(f => f.Id == idFatura);

			if (fatura == null) return null;

			var descontos    = (from d in QueryDescontosBO where d.IdFatura == fatura.Id select d).ToList();

			var duplicatas   = (from d in QueryDuplicatasBO where d.IdFatura == idFatura select d).ToList();

			fatura.Itens      = new System.ComponentModel.BindingList<FaturaBO.Item>(itens);
			fatura.Descontos  = new System.ComponentModel.BindingList<FaturaBO.Desconto>(descontos);
			fatura.Duplicatas = new System.ComponentModel.BindingList<FaturaBO.Duplicata>(duplicatas);

			anexaFormasDeCobranca(new List<FaturaBO> { fatura });

			return fatura;
		}
		//--------------------------------------------------------------------------------------
		public void SalvaFatura(FaturaBO faturaBO)
		{
			// Order matters: salvaFatura writes the invoice Id back into faturaBO, and the three
			// child saves use it as the parent key for new rows. Each step submits its own
			// changes.
			salvaFatura(faturaBO);

			salvaItens(faturaBO);

			salvaDescontos(faturaBO);

			salvaDuplicatas(faturaBO);
		}
		//--------------------------------------------------------------------------------------
		public void SalvaNovasFaturas(IEnumerable<FaturaBO> faturas)
		{
			// Same header-first order for a batch of new invoices, so the Ids exist before items
			// and receivables are built. This path saves no discounts.
			salvaNovasFaturas(faturas);

			salvaNovosItens(faturas);

			salvaNovasDuplicatas(faturas);
		}
		//--------------------------------------------------------------------------------------
		public void ExcluiFatura(int idFatura)
		{
			try
			{
				// Loads the entity so the context tracks it before DeleteOnSubmit. The "not found"
				// exception goes through the catch below and is rethrown unchanged, because its
				// message lacks the constraint name.
				var faturas = Db.GetTable<FaturaEntity>().Cast<FaturaEntity>();

				var fatura = faturas.Where(f => f.Id == idFatura).FirstOrDefault();

				if (fatura == null)
				{
					throw new Exception(String.Format("Fatura {0} não encontrada!", idFatura));
				}

				Db.GetTable<FaturaEntity>().DeleteOnSubmit(fatura);

				Db.SubmitChanges();	
			}
			catch(Exception ex)
			{
				// Matching is done on the upper-cased message, so the letter case of the
				// constraint name in the database error does not matter.
				if (ex.Message.ToUpper().Contains("RECEBIMENTODETITULO_FK01"))
				{
					throw new Exception("A fatura não pode ser excluída porque contém parcelas já recebidas!");
				}

				throw;
			}
		}
		//--------------------------------------------------------------------------------------
		private List<FaturaProxy> recuperaFaturasProxy(IQueryable<FaturaEntity> faturas)
		{
			// The two "from … Where" clauses act as inner joins, so an invoice whose empresa or
			// cliente row is missing is left out of the list. The into continuation only carries
			// fatura and empresa forward to the cliente join.
			var faturasQuery =

				from fatura in faturas
				from empresa in Db.Empresas.Where(e => e.Id == fatura.IdEmpresa)
				select new { fatura, empresa }
				into prefaturas
				from cliente in Db.GetTable<ClienteFornecedorEntity >().Where(e => e.Id == prefaturas.fatura.IdCliente)
				select new FaturaProxy
				{
					DataDeEmissao        = prefaturas.fatura         .DataDeEmissao     ,
					Id					 = prefaturas.fatura		.Id				   ,
					IdEmpresa            = prefaturas.fatura         .IdEmpresa         ,
					NomeDaEmpresa        = prefaturas.empresa        .Nome              ,
					NomeDoCliente        = cliente.Nome                                 ,
					ValorTotalBruto      = prefaturas.fatura         .ValorTotalBruto   ,
					ValorTotalLiquido    = prefaturas.fatura         .ValorTotalLiquido 
				};

			return   faturasQuery.ToList();
		}
		//--------------------------------------------------------------------------------------
		private void salvaNovasFaturas(IEnumerable<FaturaBO> faturas)
		{
			try
			{
				// The first loop only queues inserts, and a single SubmitChanges sends them all.
				// Each entity is kept on its BO because, after the submit, the entity is where the
				// generated Id and TimeStamp are read.
				foreach (var faturaBO in faturas)
				{
					faturaBO.Entity = new FaturaEntity();

					new FaturaAdapter().Adapta(faturaBO, faturaBO.Entity);

					Db.GetTable<FaturaEntity>().InsertOnSubmit(faturaBO.Entity);
				}

				Db.SubmitChanges();

				foreach (var faturaBO in faturas)
				{
					faturaBO.Id			 = faturaBO.Entity.Id;
					faturaBO.TimeStamp   = faturaBO.Entity.TimeStamp;
				}
			}
			catch (Exception ex)
			{
				// Constraint names are tested in order FK01 to FK05, and the first match decides
				// the message. An unmatched error is rethrown with "throw;", which keeps its
				// original stack.
				if (ex.Message.ToUpper().Contains("FATURA_FK01"))
				{
					throw new Exception("Ano inexistente!");
				}
				if (ex.Message.ToUpper().Contains("FATURA_FK02"))
				{
					throw new Exception("Empresa inexistente!");
				}
				if (ex.Message.ToUpper().Contains("FATURA_FK03"))
				{
					throw new Exception("Cliente inexistente!");
				}
				if (ex.Message.ToUpper().Contains("FATURA_FK04"))
				{
					throw new Exception("Fatura padrão inexistente!");
				}
				if (ex.Message.ToUpper().Contains("FATURA_FK05"))
				{
					throw new Exception("Unidade de negócio inexistente!");
				}
				

				throw;
			}
		}
		//--------------------------------------------------------------------------------------
		private void salvaFatura(FaturaBO faturaBO)
		{
			try
			{
				FaturaEntity entity;

				// An Id of 0 marks a new invoice to insert. Any other Id loads the tracked entity
				// and adapts it in place, so SubmitChanges issues an update.
				if (faturaBO.Id == 0)
				{
					entity = new FaturaEntity();

					new FaturaAdapter().Adapta(faturaBO, entity);

					Db.GetTable<FaturaEntity>().InsertOnSubmit(entity);
				}
				else
				{
					var faturas = Db.Faturas.Cast<FaturaEntity>();

					entity = faturas.Where(f => f.Id == faturaBO.Id).FirstOrDefault();

					if (entity == null)
					{
						throw new Exception(String.Format("Fatura {0} não encontrada!", faturaBO.Id));
					}

					new FaturaAdapter().Adapta(faturaBO, entity);
				}

				Db.SubmitChanges();

				// After the submit, the entity holds the generated Id for inserts and the current
				// TimeStamp. Copying both back gives the child saves their parent key and keeps
				// the BO in step for the next save.
				faturaBO.Id			 = entity.Id;
				faturaBO.TimeStamp   = entity.TimeStamp;
			}
			catch (Exception ex)
			{
				if (ex.Message.ToUpper().Contains("FATURA_FK01"))
				{
					throw new Exception("Ano inexistente!");
				}
				if (ex.Message.ToUpper().Contains("FATURA_FK02"))
				{
					throw new Exception("Empresa inexistente!");
				}
				if (ex.Message.ToUpper().Contains("FATURA_FK03"))
				{
					throw new Exception("Cliente inexistente!");
				}
				if (ex.Message.ToUpper().Contains("FATURA_FK04"))
				{
					throw new Exception("Fatura padrão inexistente!");
				}
				if (ex.Message.ToUpper().Contains("FATURA_FK05"))
				{
					throw new Exception("Unidade de negócio inexistente!");
				}
				

				throw;
			}
		}
		//--------------------------------------------------------------------------------------
		private void salvaItens(FaturaBO faturaBO)
		{
			try
			{
				// Stored items are keyed by Id. Each matching BO item updates its entity and
				// removes it from the dictionary; an unmatched BO item, such as one with Id 0,
				// becomes an insert. Example: stored 10, 11, 12 and BO items 10, 12, 0 give
				// updates of 10 and 12, one insert, and deletion of 11. A duplicated BO Id gets a
				// new row the second time.
				var entities = (from i in Db.GetTable<ItemDeFaturaEntity>() where i.IdFatura == faturaBO.Id select i).ToDictionary(i => i.Id);

				var entitiesPosSalvamento = new List<ItemDeFaturaEntity>();

				ItemDeFaturaEntity itemEntity;

				foreach (var itemBO in faturaBO.Itens)
				{
					if (entities.ContainsKey(itemBO.Id))
					{
						itemEntity = entities[itemBO.Id];

						entities.Remove(itemBO.Id);
					}
					else
					{
						itemEntity = new ItemDeFaturaEntity();

						Db.GetTable<ItemDeFaturaEntity>().InsertOnSubmit(itemEntity);
					}

					new FaturaAdapter().Adapta(itemBO, itemEntity, faturaBO.Id);

					// entitiesPosSalvamento follows the same order as faturaBO.Itens, which lets
					// the loop after the submit copy the generated Ids back by index.
					entitiesPosSalvamento.Add(itemEntity);
				}

				//------------------------------
				//Remove os itens que sobraram

				if (entities.Count > 0)
				{
					Db.GetTable<ItemDeFaturaEntity>().DeleteAllOnSubmit(entities.Values);
				}
				//------------------------------

				Db.SubmitChanges();

				for (int i = 0; i < faturaBO.Itens.Count; i++)
				{
					faturaBO.Itens[i].Id = entitiesPosSalvamento[i].Id;
				}
			}
			catch (Exception ex)
			{
				if (ex.Message.ToUpper().Contains("ITEMDEFATURA_FK01"))
				{
					throw new Exception(String.Format("Fatura {0} inexistente!", faturaBO.Id));
				}
				if (ex.Message.ToUpper().Contains("ITEMDEFATURA_FK02"))
				{
					throw new Exception("Contrato inexistente!");
				}

				throw;
			}
		}
		//--------------------------------------------------------------------------------------
		private void salvaNovosItens(IEnumerable<FaturaBO> faturas)
		{
			try
			{
				foreach (var faturaBO in faturas)
				{
					foreach (FaturaBO.Item itemBO in faturaBO.Itens)
					{
						// Every item is inserted as new whatever its current Id. Its entity is
						// kept on the BO so the Id can be read after the single submit.
						itemBO.Entity = new ItemDeFaturaEntity();

						new FaturaAdapter().Adapta(itemBO, itemBO.Entity, faturaBO.Id);

						Db.GetTable<ItemDeFaturaEntity>().InsertOnSubmit(itemBO.Entity);
					}
				}

				Db.SubmitChanges();

				foreach (var faturaBO  in faturas)
				{
					foreach (var itemBO in faturaBO.Itens)
					{
						itemBO.Id = itemBO.Entity.Id;
					}

				}
				
			}
			catch (Exception ex)
			{
				if (ex.Message.ToUpper().Contains("ITEMDEFATURA_FK01"))
				{
					throw new Exception(String.Format("Fatura(s) inexistente(s)!"));
				}
				if (ex.Message.ToUpper().Contains("ITEMDEFATURA_FK02"))
				{
					throw new Exception("Contrato inexistente!");
				}

				throw;
			}
		}
		//--------------------------------------------------------------------------------------
		private void salvaDescontos(FaturaBO faturaBO)
		{
			try
			{
				// Same compare, update, insert and delete pattern as salvaItens, applied to the
				// invoice's discounts and their index-aligned Id write-back.
				var entities = (from i in Db.GetTable<DescontoEmFaturaEntity>() where i.IdFatura == faturaBO.Id select i).ToDictionary(i => i.Id);

				var entitiesPosSalvamento = new List<DescontoEmFaturaEntity>();

				DescontoEmFaturaEntity descontoEntity;

				foreach (var desconto in faturaBO.Descontos)
				{
					if (entities.ContainsKey(desconto.Id))
					{
						descontoEntity = entities[desconto.Id];

						entities.Remove(desconto.Id);
					}
					else
					{
						descontoEntity = new DescontoEmFaturaEntity();

						Db.GetTable<DescontoEmFaturaEntity>().InsertOnSubmit(descontoEntity);
					}

					new FaturaAdapter().Adapta(desconto, descontoEntity, faturaBO.Id);

					entitiesPosSalvamento.Add(descontoEntity);
				}

				//------------------------------
				//Remove os itens que sobraram

				if (entities.Count > 0)
				{
					Db.GetTable<DescontoEmFaturaEntity>().DeleteAllOnSubmit(entities.Values);
				}
				//------------------------------

				Db.SubmitChanges();

				for (int i = 0; i < faturaBO.Descontos.Count; i++)
				{
					faturaBO.Descontos[i].Id = entitiesPosSalvamento[i].Id;
				}
			}
			catch (Exception ex)
			{
				if (ex.Message.ToUpper().Contains("DESCONTOEMFATURA_FK01"))
				{
					throw new Exception(String.Format("Fatura {0} inexistente!", faturaBO.Id));
				}
				if (ex.Message.ToUpper().Contains("DESCONTOEMFATURA_FK02"))
				{
					throw new Exception("Conta contábil inexistente!");
				}

				throw;
			}
		}
		//--------------------------------------------------------------------------------------
		private void salvaDuplicatas(FaturaBO faturaBO)
		{
			try
			{
				//Encontra as nfs identificadas que estão na fatura
				//E aí vincula as contas a receber não só com as nfs de serviços, mas também com as nfs de saída e as confirmações de entradas de itens.
				if (faturaBO.TipoDeFatura == "Vendas")
				{
					// Runs only for "Vendas" invoices. It collects the distinct Ids of items whose
					// origin is "NF DE SAÍDA". When there are none, both repository lookups are
					// skipped and null is passed to the Vincula methods.
					var idsDasNFsDeSaida = 

					(from i in faturaBO.Itens

						where i.TipoDeOrigem == "NF DE SAÍDA"

						select i.IdOrigem).Distinct().ToList();

					var nfsComNomeUnidade = idsDasNFsDeSaida.Any() 
						?
						new NotaFiscalDeSaidaRepository().ListaNotasIdentificadas(idsDasNFsDeSaida)
						:
						null;

					// Unit choice: the invoice's own IdUnidadeDeNegocio comes first. Otherwise it
					// takes the unit of the first item of the first identified NF; otherwise null,
					// and no lookup runs. Example: a null invoice unit and a first NF item in unit
					// 3 lead to ConsultaUnidade(3).
					var idDaUnidadeDaFatura = faturaBO.IdUnidadeDeNegocio ?? ((nfsComNomeUnidade != null && nfsComNomeUnidade.Any())
						? nfsComNomeUnidade.First().Itens.First().IdUnidadeDeNegocio
						: (int?)null);

					var unidade = idDaUnidadeDaFatura == null ? null : new UnidadeDeNegocioRepository().ConsultaUnidade(idDaUnidadeDaFatura.Value);

					faturaBO.VinculaDuplicatasAUnidadeDeNegocio(unidade);

					faturaBO.VinculaDuplicatasANFsDeSaida(nfsComNomeUnidade);

					var confirmacoes = idsDasNFsDeSaida.Any() ? new ConfirmacaoDeEntregaRepository().ListaConfirmacoes(idsDasNFsDeSaida) : null;

					faturaBO.VinculaDuplicatasANFsDeEntrada(confirmacoes);
				}
				//--------------------------------------------------------------------------------------




				var entities = (from i in Db.GetTable<ContaAReceber>() where i.IdFatura == faturaBO.Id select i).ToDictionary(i => i.Id);

				// A duplicata with a positive IdContaAReceber must match a stored receivable of
				// this same invoice, or the save stops with "not found". Matches are overwritten
				// from the invoice header and the duplicata.
				var duplicatasJaSalvas = faturaBO.Duplicatas.Where(d => d.IdContaAReceber > 0);

				foreach (var duplicata in duplicatasJaSalvas)
				{
					if (!entities.ContainsKey(duplicata.IdContaAReceber))
					{
						throw new Exception(String.Format("Conta a receber {0} não encontrada!", duplicata.IdContaAReceber));
					}

					var contaAReceber = entities[duplicata.IdContaAReceber];

					contaAReceber.DataEmissao        = faturaBO.DataDeEmissao;
					contaAReceber.DataFluxoDeCaixa   = duplicata.DataVencimento;
					contaAReceber.DataVencimento     = duplicata.DataVencimento;
					contaAReceber.IdCliente          = faturaBO.IdCliente;
					contaAReceber.IdEmpresa          = faturaBO.IdEmpresa;
					contaAReceber.IdUnidadeDeNegocio = duplicata.IdUnidadeDeNegocio;
					contaAReceber.NfEntrada          = duplicata.NFEntrada;
					// An empty document number defaults to the invoice Id, for example "Fatura
					// 42".
					contaAReceber.NumeroDocumento    = String.IsNullOrEmpty(duplicata.NumeroDocumento) ? String.Format("Fatura {0}", faturaBO.Id) : duplicata.NumeroDocumento; 
					contaAReceber.NumeroParcela      = duplicata.NumeroParcela;
					contaAReceber.ValorPrincipal     = duplicata.Valor;

				}

				Db.SubmitChanges();

				// New receivables are submitted one at a time, so each generated Id lands on its
				// duplicata before idsMantidos is built below.
				var duplicatasNaoSalvas = faturaBO.Duplicatas.Where(d => d.IdContaAReceber == 0);

				foreach(var duplicata in duplicatasNaoSalvas)
				{
					var contaAReceber = new ContaAReceberFactory().Cria(duplicata, faturaBO);

					Db.GetTable<ContaAReceber>().InsertOnSubmit(contaAReceber);

					Db.SubmitChanges();

					duplicata.IdContaAReceber = contaAReceber.Id;
				}


				// Any stored receivable of this invoice whose Id no duplicata holds is deleted. If
				// the delete hits RECEBIMENTODETITULO_FK01, the catch turns it into the "already
				// received" message.
				var idsMantidos =   faturaBO.Duplicatas.Select(d => d.IdContaAReceber).ToList();

				var duplicatasARemover = entities.Values.Where(c => !idsMantidos.Contains(c.Id)).ToList();

				Db.GetTable<ContaAReceber>().DeleteAllOnSubmit(duplicatasARemover);

				Db.SubmitChanges();
			}
			catch (Exception ex)
			{
				if (ex.Message.ToUpper().Contains("RECEBIMENTODETITULO_FK01"))
				{
					throw new Exception("Não é possível excluir parcelas já recebidas!");
				}

				throw;
			}

		}
		//--------------------------------------------------------------------------------------
		private void salvaNovasDuplicatas(IEnumerable<FaturaBO> faturas)
		{
			try
			{
				ContaAReceber contaAReceber;

				foreach (var fatura in faturas)
				{
					foreach (var duplicata in fatura.Duplicatas)
					{
						// One receivable is queued for every duplicata of every invoice, and one
						// submit sends them all. The factory receives each fatura after
						// salvaNovasFaturas has given it its Id.
						contaAReceber = new ContaAReceberFactory().Cria(duplicata, fatura);

						Db.GetTable<ContaAReceber>().InsertOnSubmit(contaAReceber);
					}
				}

				Db.SubmitChanges();
			}
			catch (Exception)
			{
				
				throw;
			}
		}

		//--------------------------------------------------------------------------------------
		#endregion

		//--------------------------------------------------------------------------------------
		private void anexaItens(IEnumerable<FaturaBO> faturas, IEnumerable<FaturaBO.Item> itens)
		{
			// Groups the fetched items in memory by IdFatura. Every invoice gets its group or an
			// empty list, and groups with no matching invoice are ignored.
			var grupos = itens.ToLookup(i => i.IdFatura);

			foreach (var fatura in faturas)
			{
				fatura.Itens = grupos.Contains(fatura.Id)
					? new System.ComponentModel.BindingList<FaturaBO.Item>(grupos[fatura.Id].ToList())
					: new System.ComponentModel.BindingList<FaturaBO.Item>();
			}
		}
		//--------------------------------------------------------------------------------------
		private void anexaDescontos(IEnumerable<FaturaBO> faturas, IEnumerable<FaturaBO.Desconto> descontos)
		{
			// Same grouping as anexaItens, applied to discounts.
			var grupos = descontos.ToLookup(i => i.IdFatura);

			foreach (var fatura in faturas)
			{
				fatura.Descontos = grupos.Contains(fatura.Id)
					? new System.ComponentModel.BindingList<FaturaBO.Desconto>(grupos[fatura.Id].ToList())
					: new System.ComponentModel.BindingList<FaturaBO.Desconto>();
			}
		}
		//--------------------------------------------------------------------------------------
		private void anexaDuplicatas(IEnumerable<FaturaBO> faturas, IEnumerable<FaturaBO.Duplicata> duplicatas)
		{
			// Same grouping as anexaItens, applied to duplicatas.
			var grupos = duplicatas.ToLookup(i => i.IdFatura);

			foreach (var fatura in faturas)
			{
				fatura.Duplicatas = grupos.Contains(fatura.Id)
					? new System.ComponentModel.BindingList<FaturaBO.Duplicata>(grupos[fatura.Id].ToList())
					: new System.ComponentModel.BindingList<FaturaBO.Duplicata>();
			}
		}
	}
}
