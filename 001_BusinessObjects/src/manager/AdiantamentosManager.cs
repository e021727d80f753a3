/*
 * Manages advance accounts and the advances posted to them. It lists accounts with company name
 * and ledger caption, derives running and current balances, and guards account saves and deletes.
 * It saves, looks up and deletes individual advances, and records settlements of type "Baixa".
 * Most methods take the shared data context from WorkingUnit.GetDb(), so rows submitted in one
 * step are visible to the queries that follow in the same call. Saving an advance or a settlement
 * first submits the advance so it has an Id. The accounting entry, keyed by "Adiantamento" and
 * that Id, is then rebuilt by LancamentoContabilDeAdiantamentoFactory and saved through
 * Repositorio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain.entity;
using BusinessObjects.dataContext;
using BusinessObjects.dao;
using Domain.dto;
using System.Data.Linq;
using Domain.view;
using Domain.bo;
using Domain.factory;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.manager
{
    public class AdiantamentosManager
    {
        /// <summary>
        /// Inner joins drop any account whose company or ledger account row is missing. The first
        /// ToList runs the query so the statement lambda can fill the display fields in memory. For
        /// example, Classificacao "1.1" and Nome "Caixa" give the caption "1.1 - Caixa".
        /// </summary>
        public List<ContaDeAdiantamento> ListaContas()
        {
            AppDataContext db = WorkingUnit.GetDb();

            return
                (
                            from conta in db.ContasDeAdiantamento
                            join empresa in db.Empresas on conta.IdEmpresa equals empresa.Id
                            join contaContabil in db.GetTable<ContaContabil>() on conta.IdContaContabil equals contaContabil.Id
                            select new { conta = conta, empresa = empresa, contaContabil = contaContabil }
                ).ToList()
                .Select(o =>
                         {
                             o.conta.NomeDaEmpresa = o.empresa.Nome;
                             o.conta.CaptionDaContaContabil = String.Format("{0} - {1}", o.contaContabil.Classificacao, o.contaContabil.Nome);
                             return o.conta;
                         }
                ).ToList();
        }
        /// <summary>
        /// Returns null when the DAO finds no account. Otherwise SaldoAtual is the negated running
        /// balance of the latest entry from ListaAdiantamentos, which sorts by Data then Id. For
        /// example, entries credit 100 and debit 30 end at 70, giving -70; an account with no
        /// entries gets 0.
        /// </summary>
        public ContaDeAdiantamento ConsultaConta(int id)
        {
            var cta = new ContaDeAdiantamentoDAO().Consulta(id);

            if (cta != null)
            {
                List<Adiantamento> adiantamentos = ListaAdiantamentos(id);

                var lastAdiantamento = adiantamentos.LastOrDefault();

                cta.SaldoAtual = lastAdiantamento == null ? 0 : -lastAdiantamento.Saldo;
                
            }
            return cta;
        }
        /// <summary>
        /// Same balance rule as the overload above, but the account is found by company and holder,
        /// and its entries are listed by the loaded account's Id.
        /// </summary>
        public ContaDeAdiantamento ConsultaConta(int idEmpresa, int idTitular)
        {
            var cta = new ContaDeAdiantamentoDAO().Consulta(idEmpresa, idTitular);

            if (cta != null)
            {
                List<Adiantamento> adiantamentos = ListaAdiantamentos(cta.Id);

                var lastAdiantamento = adiantamentos.LastOrDefault();

                cta.SaldoAtual = lastAdiantamento == null ? 0 : -lastAdiantamento.Saldo;

            }
            return cta;
        }

        public ContaDeAdiantamento SalvaConta(ContaDeAdiantamento conta)
        {
            // The duplicate check runs only when a holder is set, so accounts without IdTitular
            // are never checked. The account's own Id is passed with company and holder, and any
            // account returned stops the save before anything is written.
            if (conta.IdTitular != null)
            {
                List<ContaDeAdiantamento> atuais = new ContaDeAdiantamentoDAO().ListaOutrasContasDoMesmoTitular(conta.IdEmpresa, conta.IdTitular.Value, conta.Id);
                if (atuais.Any())
	            {
		            throw new Exception("Conta já cadastradada!");
	            }
            }

            new ContaDeAdiantamentoDAO().Salva(conta);

            return conta;
        }

        /// <summary>
        /// Both checks run before anything is queued for deletion. A missing account or an account
        /// with even one Adiantamento row raises an exception and nothing is deleted.
        /// </summary>
        public void ExcluiConta(int idConta)
        {
            AppDataContext db = WorkingUnit.GetDb();

            var conta = db.ContasDeAdiantamento.Cast<ContaDeAdiantamento>().SingleOrDefault(c => c.Id == idConta);

            if (conta == null)
            {
                throw new Exception("Conta não encontrada!");
            }
            
            int count = db.GetTable<Adiantamento>().Where(a => a.IdContaDeAdiantamento == idConta).Count();

            if (count > 0)
            {
                throw new Exception("Conta possui lançamentos!");
            }
            
            db.GetTable<ContaDeAdiantamento>().DeleteOnSubmit(conta);

            db.SubmitChanges();
        }

        /// <summary>
        /// Movements from the DAO for the reference date are grouped by account in a lookup, so
        /// each account reads only its own rows. Every account from
        /// ContaDeAdiantamentoDAO().Lista() yields one DTO, even when it has no movements.
        /// </summary>
        public List<SaldoDeAdiantamentoDTO> ListaSaldos(DateTime dataDeReferencia)
        {
            ILookup<int, MovimentoDeAdiantamentoView> movimentos =
                new MovimentoDeAdiantamentoDAO()
                .Lista(dataDeReferencia)
                .ToLookup(m => m.IdContaDeAdiantamento);

            List<ContaDeAdiantamento> contas = new ContaDeAdiantamentoDAO().Lista();
            
            List<SaldoDeAdiantamentoDTO> saldos = new List<SaldoDeAdiantamentoDTO>();

            foreach (ContaDeAdiantamento conta in contas)
            {
	            SaldoDeAdiantamentoDTO saldo = new SaldoDeAdiantamentoDTO();
	
                saldo.IdContaAdiantamento = conta.Id;
                saldo.NomeDaConta = conta.Nome;
                saldo.CaptionDaContaContabil = conta.CaptionDaContaContabil;
                saldo.IdEmpresa = conta.IdEmpresa;
                // An account without a holder is reported with holder id 0.
                saldo.IdClienteFornecedor = !conta.IdTitular.HasValue? 0 : conta.IdTitular.Value;
                saldo.NomeDaEmpresa = conta.NomeDaEmpresa;
                saldo.Situacao = conta.Situacao;

                saldos.Add(saldo);

                // Accounts with no movements are added without setting Saldo or
                // DataDoUltimoAdiantamento. The DTO was already added to the list above, so
                // filling it here still changes the listed item.
                if (movimentos.Contains(conta.Id))
                {
	                IEnumerable<MovimentoDeAdiantamentoView> movimentosDaConta = movimentos[conta.Id];
	
                    IEnumerable<MovimentoDeAdiantamentoView> adiantamentos = movimentosDaConta.Where(m => m.ValorDebitos > 0);
	
	                // Saldo is the plain sum of ValorLiquido, so 50 and -20 give 30. The last
	                // advance date only counts rows with ValorDebitos above zero, and it stays
	                // null when there are none.
	                saldo.Saldo = movimentosDaConta.Select(m => m.ValorLiquido).Sum();

                    saldo.DataDoUltimoAdiantamento = adiantamentos.Any() ?
                        (DateTime?)adiantamentos.Select(a => a.Data).Max() : null;
                }
            }

            return saldos;
        }

        /// <summary>
        /// Builds a running balance over the account's advances in Data, Id order. A "CREDITO" adds
        /// Valor and a "DEBITO" subtracts it. Any other Natureza leaves both columns at 0 and the
        /// balance unchanged. For example, credit 100, debit 30, credit 10 give 100, 70, 80.
        /// </summary>
        public List<Adiantamento> ListaAdiantamentos(int idContaDeAdiantamento)
        {
            AppDataContext db = WorkingUnit.GetDb();

            List<Adiantamento> adiantamentos = new List<Adiantamento>();
            
            decimal ultimoSaldo = 0;

            List<Adiantamento> efetuados =
                (from adiantamento in db.GetTable<Adiantamento>()
                join contaDeAdiantamento in db.ContasDeAdiantamento on adiantamento.IdContaDeAdiantamento equals contaDeAdiantamento.Id
                where adiantamento.IdContaDeAdiantamento == idContaDeAdiantamento
                orderby adiantamento.Data, adiantamento.Id
                select new { adiantamento = adiantamento, contaDeAdiantamento = contaDeAdiantamento}
                ).ToList()
                .Select(o =>
                {
                    // ultimoSaldo is captured by the lambda, so each row's Saldo depends on the
                    // rows before it. The order above and the single pass forced by the final
                    // ToList are needed for correct running totals. The display fields are set
                    // only on these in-memory objects.
                    o.adiantamento.IdEmpresa = o.contaDeAdiantamento.IdEmpresa;
                    o.adiantamento.ValorCredito = o.adiantamento.Natureza == "CREDITO" ? o.adiantamento.Valor : 0;
                    o.adiantamento.ValorDebito = o.adiantamento.Natureza == "DEBITO" ? o.adiantamento.Valor : 0;
                    o.adiantamento.Saldo = ultimoSaldo + o.adiantamento.ValorCredito - o.adiantamento.ValorDebito;
                    ultimoSaldo = o.adiantamento.Saldo;
                    return o.adiantamento;
                })
                .ToList();
            
            return efetuados;
        }
        /// <summary>
        /// Partidas depend on Tipo. "Outros" loads only the CREDITO postings, "Baixa" loads CREDITO
        /// then DEBITO, and any other type gets an empty list. The Ixverencoes of the advance are
        /// always loaded.
        /// </summary>
        public Adiantamento ConsultaAdiantamento(int idAdiantamento)
        {
            AppDataContext db = WorkingUnit.GetDb();

            Adiantamento adiantamento = new AdiantamentoDAO().Consulta(idAdiantamento);

            if(adiantamento.Tipo == "Outros")
            {
                adiantamento.Partidas = new PartidaContabilDAO().Lista(db, "Adiantamento", adiantamento.Id, "CREDITO").ToList();
            }
            else if(adiantamento.Tipo == "Baixa")
            {
                adiantamento.Partidas = new PartidaContabilDAO().Lista(db, "Adiantamento", adiantamento.Id, "CREDITO").ToList();
                adiantamento.Partidas.AddRange(new PartidaContabilDAO().Lista(db, "Adiantamento", adiantamento.Id, "DEBITO").ToList());
            }
            else
            {
                adiantamento.Partidas = new List<PartidaContabil>();
            }

            adiantamento.Ixverencoes = new BusinessObjects.repository.IxverencaoDeNotaFiscalDeFornecedorRepository().ListaIxverencoesDoAdiantamento(idAdiantamento);

            return adiantamento;
        }

        /// <summary>
        /// Finds the advance linked to the given movement and returns null when none is linked.
        /// Otherwise it fills Partidas and Ixverencoes by the same Tipo rule as the Id overload.
        /// </summary>
        public Adiantamento ConsultaAdiantamento(MovimentacaoFinanceira movimentacaoFinanceira)
        {
            AppDataContext db = WorkingUnit.GetDb();

            Adiantamento adiantamento = new AdiantamentoDAO().ConsultaAdiantamentoVinculadoAMovimentacaoFinanceira(movimentacaoFinanceira.Id);

            if (adiantamento == null)
            {
                return null;
            }

            if (adiantamento.Tipo == "Outros")
            {
                adiantamento.Partidas = new PartidaContabilDAO().Lista(db, "Adiantamento", adiantamento.Id, "CREDITO").ToList();
            }
            else if (adiantamento.Tipo == "Baixa")
            {
                adiantamento.Partidas = new PartidaContabilDAO().Lista(db, "Adiantamento", adiantamento.Id, "CREDITO").ToList();
                adiantamento.Partidas.AddRange(new PartidaContabilDAO().Lista(db, "Adiantamento", adiantamento.Id, "DEBITO").ToList());
            }
            else
            {
                adiantamento.Partidas = new List<PartidaContabil>();
            }

            adiantamento.Ixverencoes = new BusinessObjects.repository.IxverencaoDeNotaFiscalDeFornecedorRepository().ListaIxverencoesDoAdiantamento(adiantamento.Id);

            return adiantamento;
        }

        /// <summary>
        /// Same as the overload taking a movement, but it needs only the movement Id.
        /// </summary>
        public Adiantamento ConsultaAdiantamentoVinculadoAMovimentacaoFinanceira(int idMovimentacaoFinanceira)
        {
            AppDataContext db = WorkingUnit.GetDb();

            Adiantamento adiantamento = new AdiantamentoDAO().ConsultaAdiantamentoVinculadoAMovimentacaoFinanceira(idMovimentacaoFinanceira);

            if (adiantamento == null)
            {
                return null;
            }

            if (adiantamento.Tipo == "Outros")
            {
                adiantamento.Partidas = new PartidaContabilDAO().Lista(db, "Adiantamento", adiantamento.Id, "CREDITO").ToList();
            }
            else if (adiantamento.Tipo == "Baixa")
            {
                adiantamento.Partidas = new PartidaContabilDAO().Lista(db, "Adiantamento", adiantamento.Id, "CREDITO").ToList();
                adiantamento.Partidas.AddRange(new PartidaContabilDAO().Lista(db, "Adiantamento", adiantamento.Id, "DEBITO").ToList());
            }
            else
            {
                adiantamento.Partidas = new List<PartidaContabil>();
            }

            adiantamento.Ixverencoes = new BusinessObjects.repository.IxverencaoDeNotaFiscalDeFornecedorRepository().ListaIxverencoesDoAdiantamento(adiantamento.Id);

            return adiantamento;
        }

        /// <summary>
        /// Single throws when the advance's account does not exist, before anything is written. A
        /// linked movement already reconciled ("R") also stops the save before the advance is
        /// touched.
        /// </summary>
        public Adiantamento SalvaAdiantamento(Adiantamento adiantamento)
        {
            AppDataContext db = WorkingUnit.GetDb();

            MovimentacaoFinanceira movimentacao = null;

            DateTime dataDoMovimento = adiantamento.Data;

            ContaDeAdiantamento conta = (from c in db.ContasDeAdiantamento
                                         where c.Id == adiantamento.IdContaDeAdiantamento
                                         select c).Single();

            if (adiantamento.IdMovimentacaoFinanceira != null)
            {
                movimentacao = (from m in db.GetTable<MovimentacaoFinanceira>()
                                where (int?)m.Id == adiantamento.IdMovimentacaoFinanceira
                                select m).FirstOrDefault();

                if (movimentacao != null)
                {
                    if (movimentacao.Situacao == "R")
                    {
                        throw new Exception("O lançamento financeiro correspondente já foi reconciliado!");
                    }

                    dataDoMovimento = MyDate.Min(dataDoMovimento, movimentacao.DataReferencia).Value;
                    dataDoMovimento = MyDate.Min(dataDoMovimento, movimentacao.DataVencimento).Value;
                }
            }
        
            // Id 0 means a new advance to insert. Otherwise the object is attached as modified.
            // LINQ to SQL allows this only when the entity has a version member or no update
            // checks.
            if (adiantamento.Id == 0)
            {
                db.GetTable<Adiantamento>().InsertOnSubmit(adiantamento);
            }
            else
            {
                db.GetTable<Adiantamento>().Attach(adiantamento, true);
            }

            // The advance is submitted first so a new one has its Id. The movement link and the
            // accounting entry lookup below both need that Id.
            db.SubmitChanges();

            // Only "Dinheiro" advances get a financial movement. It reuses the linked movement
            // when one was loaded above, otherwise it creates one. IdContaCorrente must be set
            // here, or .Value throws.
            if (adiantamento.Tipo == "Dinheiro")
            {
                var repositorioContaCorrente = new BusinessObjects.repository.ContaCorrenteRepository();

                ContaCorrenteBO contaCorrenteParaBaixa = repositorioContaCorrente.ConsultaConta(adiantamento.IdContaCorrente.Value);

                if (movimentacao == null)
                {
                    movimentacao = new MovimentacaoFinanceira();
                }
                movimentacao.IdEmpresa = contaCorrenteParaBaixa.IdEmpresa;
                movimentacao.IdContaCorrente = adiantamento.IdContaCorrente.Value;
                movimentacao.Data = adiantamento.Data;
                movimentacao.DataVencimento = adiantamento.Data;
                movimentacao.IdAnoAgricola = adiantamento.IdAnoAgricola;
                movimentacao.NomeFavorecido = conta.Nome;
                movimentacao.IdClienteFornecedor = conta.IdTitular.HasValue ? conta.IdTitular.Value : 0;
                // "CREDITO" maps to "ENTRADA" and any other Natureza to "SAIDA". Each save resets
                // Situacao to "N" and clears the reconciliation link.
                movimentacao.Natureza = adiantamento.Natureza == "CREDITO" ? "ENTRADA" : "SAIDA";
                movimentacao.NumeroDoDocumento = adiantamento.NumeroDocumento;
                movimentacao.Valor = adiantamento.Valor;
                movimentacao.Descricao = adiantamento.Historico;
                movimentacao.Situacao = "N";
                movimentacao.IdConciliacaoDeSaldo = null;
                movimentacao.Origem = "Adiantamento";
                movimentacao.OrigemDaTransacao = OrigemDaTransacao.ADIANTAMENTO;

                // A movement loaded above is already tracked by this context, so SubmitChanges
                // writes its edits without a new insert.
                if (movimentacao.Id == 0)
                {
                    db.GetTable<MovimentacaoFinanceira>().InsertOnSubmit(movimentacao);
                }

                db.SubmitChanges();

                // The second submit stores the movement Id on the advance, because a new movement
                // has no Id until the first submit.
                adiantamento.IdMovimentacaoFinanceira = movimentacao.Id;
                db.SubmitChanges();
            }

            // The accounting entry is always rebuilt from the current advance and account. When
            // one already exists for this advance, its Id and TimeStamp are copied onto the new
            // entry, so the save carries the existing record's identity and version.
            Repositorio repositorio = new Repositorio();

            var lancamentoExistente = repositorio.LancamentosContabeis.Consulta("Adiantamento", adiantamento.Id);

            var factory = new LancamentoContabilDeAdiantamentoFactory(repositorio);

            var novoLancamento = factory.CriaLancamento(adiantamento, conta);

            if (lancamentoExistente != null)
            {
                novoLancamento.Id = lancamentoExistente.Id;
                novoLancamento.TimeStamp = lancamentoExistente.TimeStamp;
            }

            repositorio.LancamentosContabeis.Salva(novoLancamento);
            
            return adiantamento;
        }

        /// <summary>
        /// All refusals, for ixverentions and for a reconciled movement, happen before any change.
        /// After that the steps run in this order: the advance, then the movement, then the source
        /// payment or freight, then the accounting entry. Each step submits on its own, so a later
        /// exception comes after earlier deletions were already submitted.
        /// </summary>
        public void ExcluiAdiantamento(Adiantamento adiantamento)
        {
            AppDataContext db = WorkingUnit.GetDb();

            Domain.entity.MovimentacaoFinanceira movimentacao = null;

            adiantamento.Ixverencoes = new BusinessObjects.repository.IxverencaoDeNotaFiscalDeFornecedorRepository().ListaIxverencoesDoAdiantamento(adiantamento.Id);

            // Deletion is refused while any supplier invoice ixverention exists, before anything
            // is changed.
            if (adiantamento.Ixverencoes.Count > 0)
            {
                throw new Exception("A baixa não pode ser excluída porque possui ixverenção com uma nota fiscal de fornecedor. Para excluir esta baixa, basta remover a respectiva ixverenção.");
            }

            if (adiantamento.IdMovimentacaoFinanceira != null)
            {
                movimentacao = (from m in db.GetTable<MovimentacaoFinanceira>()
                                where (int?)m.Id == adiantamento.IdMovimentacaoFinanceira
                                select m).FirstOrDefault();

                if (movimentacao != null)
                {
                    if (movimentacao.Situacao == "R")
                    {
                        throw new Exception("O lançamento financeiro correspondente já foi reconciliado!");
                    }
                }
            }

            // A null original state means this context is not tracking the object. It is attached
            // first because LINQ to SQL refuses to delete an entity it does not track.
            if (db.GetTable<Adiantamento>().GetOriginalEntityState(adiantamento) == null)
            {
                db.GetTable<Adiantamento>().Attach(adiantamento);
            }

            db.GetTable<Adiantamento>().DeleteOnSubmit(adiantamento);
            db.SubmitChanges();
            
            // The movement is deleted only after the advance that points to it through
            // IdMovimentacaoFinanceira is gone.
            if (movimentacao != null)
            {
                db.GetTable<MovimentacaoFinanceira>().DeleteOnSubmit(movimentacao);
                db.SubmitChanges();
            }

            // For settlements made by a title payment, the payment record named by IdOrigemDaBaixa
            // is deleted too. If that record is missing, an exception is raised after the advance
            // and movement deletions were already submitted.
            if (adiantamento.OrigemDaBaixa == "Pagamento de Título")
            {
                PagamentoDeTitulo pagamento = new BusinessObjects.dao.PagamentoDeTituloDAO().Consulta(adiantamento.IdOrigemDaBaixa.Value);
                if (pagamento == null) 
                {
                    throw new Exception("Registro do pagamento não encontrado!");
                }

                db.GetTable<PagamentoDeTitulo>().DeleteOnSubmit(pagamento);
                db.SubmitChanges();
            }

            // For inbound freight, the freight closing date on the note's transport document is
            // cleared and the note is saved. A missing note or document is skipped without error.
            if (adiantamento.OrigemDaBaixa == "Frete de Entrada")
            {
                var nota = new BusinessObjects.repository.NotaFiscalDeFornecedorRepository().ConsultaNota(adiantamento.IdOrigemDaBaixa.Value);
                if (nota != null && nota.ConhecimentoDeTransporte != null)
                {
                    nota.ConhecimentoDeTransporte.DataFechamentoFrete = null;
                    new BusinessObjects.repository.NotaFiscalDeFornecedorRepository().SalvaNota(nota);
                }
            }

            new LancamentoContabilManager().Exclui(adiantamento);
        }

        /// <summary>
        /// Raises an exception when no advance is linked to the movement. The accounting entry is
        /// removed before the advance itself.
        /// </summary>
        public void ExcluiAdiantamento(Domain.entity.MovimentacaoFinanceira movimentacao)
        {
            Adiantamento adiantamento = new BusinessObjects.dao.AdiantamentoDAO().ConsultaAdiantamentoVinculadoAMovimentacaoFinanceira(movimentacao.Id);

            if (adiantamento == null)
            {
                throw new Exception("Falha ao recuperar o adiantamento a fornecedor vinculado à movimentação financeira!");
            }

            // This path deletes only the accounting entry and the advance. It makes no
            // reconciliation or ixverention check and does not delete the movement.
            new LancamentoContabilManager().Exclui(adiantamento);
            new BusinessObjects.dao.AdiantamentoDAO().Exclui(adiantamento);
        }

        /// <summary>
        /// Records a settlement as a new "Baixa" advance with Natureza "CREDITO" for baixa.Valor.
        /// It has no bank account, stock item or financial movement. The generated Id is returned.
        /// </summary>
        public int BaixaAdiantamentos(BaixaDeAdiantamentos baixa)
        {
            AppDataContext db = WorkingUnit.GetDb();

            ContaDeAdiantamento conta = (from c in db.ContasDeAdiantamento
                                         where c.Id == baixa.IdContaDeAdiantamento
                                         select c).Single();

            Adiantamento adiantamento = new Adiantamento();
            adiantamento.Data = baixa.Data;
            adiantamento.DataEHora = DateTime.Now;
            // When no history text is given, a default text is built from the account name.
            adiantamento.Historico = baixa.Historico ?? String.Format("BAIXA DE ADIANTAMENTOS EFETUADOS A {0}", conta.Nome);
            adiantamento.Id = 0;
            adiantamento.IdAnoAgricola = baixa.IdAnoAgricola;
            adiantamento.IdContaCorrente = null;
            adiantamento.IdContaDeAdiantamento = baixa.IdContaDeAdiantamento;
            adiantamento.IdItemDeEstoque = null;
            adiantamento.IdLocalArmazenagem = null;
            adiantamento.IdMovimentacaoFinanceira = null;
            adiantamento.IdUsuario = baixa.IdUsuario;
            adiantamento.Natureza = "CREDITO";
            adiantamento.NumeroDocumento = "";
            adiantamento.PrecoUnitario = 0;
            adiantamento.Quantidade = 0;
            adiantamento.Tipo = "Baixa";
            adiantamento.Valor = baixa.Valor;
            adiantamento.ValorCredito = baixa.Valor;

            db.GetTable<Adiantamento>().InsertOnSubmit(adiantamento);
            db.SubmitChanges(); // para poder setar o timestamp
            
            // These fields are set only on the in-memory object after the insert and are not
            // submitted here. The accounting factory below reads them, and IdContaContabilCredito
            // becomes the counterpart account.
            adiantamento.OrigemDaTransacao = OrigemDaTransacao.Baixa;
            adiantamento.IdEmpresa = conta.IdEmpresa;
            adiantamento.IsPrevisao = false;
            adiantamento.IdContaContabilContraPartida = baixa.IdContaContabilCredito;
            adiantamento.DataReferencia = baixa.Data;

            adiantamento.Partidas = new List<PartidaContabil>();

            // Debit postings come from baixa.Debitos when given. Otherwise one debit for the full
            // value goes to IdContaContabilDebito, with holder 0 and no cost centre or business
            // unit.
            if (baixa.Debitos != null)
            {
                adiantamento.Partidas.AddRange(new Domain.adapter.PartidaContabilAdapter().Adapta(baixa.Debitos));
            }
            else
            {
                adiantamento.Partidas.Add(new PartidaContabil()
                {
                    IdCentroDeCusto = null,
                    IdClienteFornecedor = 0,
                    IdUnidadeDeNegocio = null,
                    IdContaContabil = baixa.IdContaContabilDebito,
                    Natureza = "DEBITO",
                    Valor = baixa.Valor
                });
            }

            // Same entry handling as in SalvaAdiantamento. For a newly inserted settlement, an
            // existing entry is only found if one already carries this new Id.
            Repositorio repositorio = new Repositorio();

            LancamentoContabilBO lancamentoExistente = repositorio.LancamentosContabeis.Consulta("Adiantamento", adiantamento.Id);

            var factory = new LancamentoContabilDeAdiantamentoFactory(repositorio);

            var novoLancamento = factory.CriaLancamento(adiantamento, conta);

            if (lancamentoExistente != null)
            {
                novoLancamento.Id = lancamentoExistente.Id;
                novoLancamento.TimeStamp = lancamentoExistente.TimeStamp;
            }

            repositorio.LancamentosContabeis.Salva(novoLancamento);

            return adiantamento.Id;
        }
    }
}
