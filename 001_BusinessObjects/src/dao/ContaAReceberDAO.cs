/*
 * Reads and writes receivable-account records through a LINQ to SQL data context that each DAO
 * instance takes once and keeps. Query methods build an IQueryable over the receivables table,
 * sometimes joined to other tables, and pass it to montaContasAReceber to build the returned list.
 * The filtered list and both single-record lookups also call anexaNumerosDosContratos when the
 * system parameter "VERTICAL" equals "Serviços". Write methods queue inserts, attaches and deletes
 * on that same context, flush them with SubmitChanges, and mark single saved entities as
 * Persisted.
 */
#pragma warning disable 1591

namespace BusinessObjects.dao {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Domain;
	using Domain.entity;
	using Domain.type;
	using System.Linq.Expressions;
	using Domain.dto;
	using Domain.view;
	using BusinessObjects.repository;

    public partial class ContaAReceberDAO : GenericDAO<ContaAReceber> {
		/// <summary>
		/// Every method shares this one context, so update's Attach and the isAttached check depend
		/// on entities this same instance has already tracked.
		/// </summary>
		private readonly BusinessObjects.dataContext.AppDataContext db = BusinessObjects.dataContext.WorkingUnit.GetDb();

		public List<ContaAReceber> Lista(FiltroContasAReceberDTO filtro) {
            // GroupJoin followed by SelectMany with DefaultIfEmpty makes a left outer join. Each
            // account is kept even when the view has no matching receipt, and in that case
            // recebimento is null. If the view holds several rows for one account, that account
            // appears once per row.
            var query = Queryable.GroupJoin(db.ContasAReceber, db.GetTable<ViewRecebimentoDeTitulo>(),
                            conta => conta.Id,
                            recebimento => recebimento.IdContaAReceber,
                            (conta, recebimentos) => new { conta, recebimentos })
                            .SelectMany(h => h.recebimentos.DefaultIfEmpty(), (h, recebimento) => new { conta = h.conta, recebimento = recebimento });
            // An id of zero or less means no company filter. The value bounds below use the same
            // greater-than-zero rule.
            if (filtro.IdEmpresa > 0) {
                query = query.Where(row => row.conta.IdEmpresa == filtro.IdEmpresa);
            }
            if (filtro.Situacao == FiltroContasAReceberDTO.EmAberto) {
                // An account counts as open when it has no receipt, when the received principal is
                // below the account principal, or when any pending discount, fine, interest or
                // other surcharge is not zero. Example: principal 100, received 100 and pending
                // interest 5 still counts as open.
                query = query.Where(row => row.recebimento == null
                                       || (row.recebimento.ValorPrincipal < row.conta.ValorPrincipal)
                                       || row.conta.ValorDosDescontosAAplicar != 0
                                       || row.conta.ValorDaMultaAReceber != 0
                                       || row.conta.ValorDosJurosAReceber != 0
                                       || row.conta.ValorDeOutrosAcrescimosAReceber != 0);
            }
            if (filtro.Situacao == FiltroContasAReceberDTO.Recebido) {
                // In the translated SQL a missing receipt makes this comparison NULL, so accounts
                // with no receipt are left out of the received filter.
                query = query.Where(row => row.recebimento.ValorPrincipal >= row.conta.ValorPrincipal);
            }
            if (filtro.Tipo == FiltroContasAReceberDTO.Previsao) {
                query = query.Where(row => row.conta.Tipo == "Previsao");
            }
            if (filtro.Tipo == FiltroContasAReceberDTO.Titulo) {
                query = query.Where(row => row.conta.Tipo == "Titulo");
            }
            if (filtro.HasDataInicial) {
                // Both sides are cut to the date, so a due time later in the day does not drop an
                // account on the boundary day.
                query = query.Where(row => row.conta.DataVencimento.Date >= filtro.DataInicial.Date);
            }
            if (filtro.HasDataFinal) {
                query = query.Where(row => row.conta.DataVencimento.Date <= filtro.DataFinal.Date);
            }
            if (filtro.HasDataRecebimentoInicial) {
                // The receipt and issue date filters compare the stored value as it is against
                // only the date part of the bound.
                query = query.Where(row => row.recebimento.DataDoUltimoRecebimento >= filtro.DataRecebimentoInicial.Date);
            }
            if (filtro.HasDataRecebimentoFinal) {
                // If the last-receipt value carries a time of day, a receipt at 15:00 on the final
                // day is later than that day's midnight and falls outside the range.
                query = query.Where(row => row.recebimento.DataDoUltimoRecebimento <= filtro.DataRecebimentoFinal.Date);
            }
            if (filtro.HasDataEmissaoInicial) {
                query = query.Where(row => row.conta.DataEmissao >= filtro.DataEmissaoInicial.Date);
            }
            if (filtro.HasDataEmissaoFinal) {
                query = query.Where(row => row.conta.DataEmissao <= filtro.DataEmissaoFinal.Date);
            }
            if (filtro.ValorInicial > 0) {
                query = query.Where(row => row.conta.ValorPrincipal >= filtro.ValorInicial);
            }
            if (filtro.ValorFinal > 0) {
                query = query.Where(row => row.conta.ValorPrincipal <= filtro.ValorFinal);
            }
            // The client ids become an IN condition, and the list must not be null because Count
            // is read first.
            if (filtro.IdsClientes.Count > 0) {
                query = query.Where(row => filtro.IdsClientes.Contains(row.conta.IdCliente));
            }
            // The unit filter applies only when the filter does not allow every business unit.
            if ( ! filtro.AnyUnidadeDeNegocio ) {
                query = query.Where(row => filtro.IdsUnidades.Contains( row.conta.IdUnidadeDeNegocio.Value ) );
            }
            // Only the account half of each row goes on, because the receipt-based filters have
            // already run.
            var retval = montaContasAReceber(query.Select(row => row.conta));
            // The parameter is read again on every call through a new repository.
            if (new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL") == "Serviços") {
                anexaNumerosDosContratos(retval);
            }
            return retval;
		}

        /// <summary>
        /// No ordering and no contract numbers are applied here, unlike the filtered overload.
        /// </summary>
        public List<ContaAReceber> Lista(List<int> idsContasAReceber) {
            IQueryable<ContaAReceber> query = Queryable.Where(db.ContasAReceber, conta => idsContasAReceber.Contains(conta.Id));
            return montaContasAReceber(query);
        }

        public List<ContaAReceber> ListaContasDaFatura(int idFatura) {
            IQueryable<ContaAReceber> query = Queryable.Where(db.ContasAReceber, conta => conta.IdFatura == idFatura);
            // Due-date order is set before the query is handed to montaContasAReceber.
            query = query.OrderBy(conta => conta.DataVencimento);
            return montaContasAReceber(query).ToList();
        }

		public List<ContaAReceber> ListaContasDasFaturas(List<int> idsFaturas) {
			// An empty id list returns at once and sends no query.
			if (!idsFaturas.Any()) {
				return new List<ContaAReceber>();
			}
            // The null check comes before .Value, so accounts that have no invoice are not read
            // for their invoice id.
            IQueryable<ContaAReceber> query = Queryable.Where(db.ContasAReceber, conta => conta.IdFatura != null && idsFaturas.Contains(conta.IdFatura.Value));
            query = query.OrderBy(conta => conta.DataVencimento);
			return montaContasAReceber(query).ToList();
        }

		/// <summary>
		/// The in-memory return-file details are matched to boletos on the file's checking account
		/// and the full nosso número. The boleto's IdContaAReceber then leads to the account. Both
		/// steps are inner joins, so a detail with no matching boleto adds nothing.
		/// </summary>
		public List<ContaAReceber> ListaContasAReceber(ArquivoDeRetornoDeCobrancaDTO arquivo) {
			var arquivoDto = arquivo.Detalhes.AsQueryable();
			var boletoDto = db.GetTable<BoletoBancarioEntity>();
            var detalhesComContasIds = Queryable.Join(arquivoDto,
            		   boletoDto,
                       key => new { IdContaCorrente = arquivo.IdContaCorrente, NossoNumero = key.NossoNumero },
                       boleto => new { IdContaCorrente = boleto.IdContaCorrente, NossoNumero = boleto.NossoNumeroCompleto },
                       (detalhe, boleto) => new { detalhe = detalhe, boleto = boleto }
            	   );
            var query = Queryable.Join(detalhesComContasIds, db.ContasAReceber,
            	   	h => h.boleto.IdContaAReceber,
            		contaAReceber => contaAReceber.Id,
            		(h, contaAReceber) => contaAReceber);
            return montaContasAReceber(query);
		}

        /// <summary>
        /// Returns null when nothing matches, and contract numbers are attached only when a row was
        /// found.
        /// </summary>
        public ContaAReceber Consulta(int id) {
            var query = Queryable.Cast<ContaAReceber>(db.ContasAReceber)
                                 .Where(conta => conta.Id == id);
			var contasRetorno = montaContasAReceber(query);
			if ( ! contasRetorno.Any()) {
				return null;
			}
			if (new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL") == "Serviços") {
				anexaNumerosDosContratos(contasRetorno);
			}
            return contasRetorno.FirstOrDefault();
        }

		/// <summary>
		/// When several accounts share the origin name and origin id, the first entry of the built
		/// list is returned.
		/// </summary>
		public ContaAReceber Consulta(string origem, int idOrigem) {
            var query = Queryable.Cast<ContaAReceber>(db.ContasAReceber)
                                 .Where(conta => conta.Origem == origem && conta.IdOrigem == idOrigem);
			var contasRetorno = montaContasAReceber(query);
			if ( ! contasRetorno.Any()) {
				return null;
			}
			if (new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL") == "Serviços") {
				anexaNumerosDosContratos(contasRetorno);
			}
            return contasRetorno.FirstOrDefault();
        }

        public ContaAReceber Salva(ContaAReceber contaAReceber) {
            // An Id of 0 marks a record that has not been stored yet.
            if (contaAReceber.Id == 0) {
                return insert(contaAReceber);
            }
            return update(contaAReceber);
		}

        /// <summary>
        /// All changes are queued and sent in one SubmitChanges at the end. An item removed before
        /// it was ever stored is skipped. A stored removed item is attached and then deleted. A new
        /// item gets the invoice id and is inserted. Any other item is attached as modified and
        /// keeps its own IdFatura. State is not set to Persisted here.
        /// </summary>
        public void Salva(List<ContaAReceber> contas, int idFatura) {
            foreach (var conta in contas) {
                if (conta.State == State.Removed && conta.Id == 0) {
                    continue;
                }
                if (conta.State == State.Removed) {
                    db.GetTable<ContaAReceber>().Attach(conta);
                    db.GetTable<ContaAReceber>().DeleteOnSubmit(conta);
                    continue;
                }
                if (conta.Id == 0) {
					conta.IdFatura = idFatura;
					db.GetTable<ContaAReceber>().InsertOnSubmit(conta);
                    continue;
                }
                db.GetTable<ContaAReceber>().Attach(conta, true);
            }
            db.SubmitChanges();
        }
        
        /// <summary>
        /// Returns true only when two or more receipt rows point to the movement. Zero or one row
        /// gives false.
        /// </summary>
        public bool IsRecebimentoConsolidado(int idMovimentacaoFinanceira) {
            var query = Queryable.Where(db.GetTable<RecebimentoDeTitulo>(), recebimento => recebimento.IdMovimentacaoFinanceira == idMovimentacaoFinanceira);
            return query.Count() > 1;
		}

		/// <summary>
		/// An empty document number is turned into null, so a stored null or empty number matches
		/// it. The account's own Id is left out so it does not clash with itself. Returns true when
		/// no other account of the client has that number.
		/// </summary>
		public bool Unica(int idContaAReceber, int idCliente, string numeroDocumento) {
            if ( numeroDocumento == string.Empty ) numeroDocumento = null;
            var query = Queryable.Where(db.ContasAReceber,
					c => c.IdCliente == idCliente && 
						(c.NumeroDocumento == numeroDocumento || (c.NumeroDocumento == null && numeroDocumento == null)  || ( c.NumeroDocumento == string.Empty && numeroDocumento == null )) &&
						c.Id != idContaAReceber);
			return ! query.Any();
		}

        /// <summary>
        /// Both the document number and the installment number must match for a clash. Example:
        /// document "123" with installment "1" is still unique beside an existing "123" with
        /// installment "2".
        /// </summary>
        public bool Unica(int idContaAReceber, int idCliente, string numeroDocumento, string numeroParcela) {
            if (numeroDocumento == string.Empty) numeroDocumento = null;
            if (numeroParcela == string.Empty) numeroParcela = null;
            var query = Queryable.Where(db.ContasAReceber,
                    c => c.IdCliente == idCliente &&
                        (c.NumeroDocumento == numeroDocumento || (c.NumeroDocumento == null && numeroDocumento == null) || (c.NumeroDocumento == string.Empty && numeroDocumento == null)) &&
                        (c.NumeroParcela == numeroParcela || (c.NumeroParcela == null && numeroParcela == null) || (c.NumeroParcela == string.Empty && numeroParcela == null)) &&
                        c.Id != idContaAReceber);
            return !query.Any();
        }

        /// <summary>
        /// Returns false as soon as any account points to the client.
        /// </summary>
        public bool CanDelete(ClienteFornecedorEntity clienteFornecedor) {
			var query = Queryable.Where(db.ContasAReceber, contaAReceber => contaAReceber.IdCliente == clienteFornecedor.Id);
			return ! query.Any();
		}

		/// <summary>
		/// Changes are flushed right away. If SubmitChanges throws, State is not changed.
		/// </summary>
		private ContaAReceber insert(ContaAReceber contaAPagar) {
			db.GetTable<ContaAReceber>().InsertOnSubmit(contaAPagar);
			db.SubmitChanges();
			contaAPagar.State = Domain.type.State.Persisted;
			return contaAPagar;
		}

		private ContaAReceber update(ContaAReceber contaAPagar) {
			// Attaching an entity this context already tracks fails, so the check comes first, and
			// tracked changes are simply submitted.
			if (! isAttached(contaAPagar)) {
				db.GetTable<ContaAReceber>().Attach(contaAPagar, true);
			}
			db.SubmitChanges();
			contaAPagar.State = Domain.type.State.Persisted;
			return contaAPagar;
		}

		private bool isAttached(ContaAReceber contaAPagar) {
			// GetOriginalEntityState returns null for an entity the context does not track.
			return ! (db.GetTable<ContaAReceber>().GetOriginalEntityState(contaAPagar) == null);
		}
	}
}

#pragma warning restore 1591
