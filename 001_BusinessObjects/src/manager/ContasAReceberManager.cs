/*
 * Handles receivable titles (ContaAReceber): it reads them with their accounting entry, receipts
 * and foreign-currency document; creates them as installments or recurrences; records and reverses
 * receipts and advance settlements; and builds the accounting entries these need. Write paths take
 * a data context from WorkingUnit.GetDb(), queue inserts and deletes on it, and call
 * SubmitChanges. Some submits happen mid-operation so that generated Ids exist before dependent
 * rows or entries use them. A title's source entry is located by CarregaLancamentosContabeis,
 * which tries several origins in a fixed order. Receipt postings credit the account of that
 * entry's largest debit line.
 */
namespace BusinessObjects.manager
{
    using BusinessObjects.dao;
    using BusinessObjects.dataContext;
    using BusinessObjects.repository;
    using Domain.bo;
    using Domain.dto;
    using Domain.entity;
    using Domain.factory;
    using Domain.service;
    using RENRAVO.Infra.TypeExtension;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// The class holds no fields. Each method builds the DAOs, repositories and helpers it needs
    /// when it runs, so calls share no state through this object.
    /// </summary>
    public class ContasAReceberManager
    {

        /// <summary>
        /// Loads one title by Id and fills in its related data. The accounting entry comes from
        /// origin "ContasAReceber". Receipts are loaded only when a last receipt date is set. The
        /// foreign-currency document is loaded only when IdMoeda is above 1. With IdMoeda 1 that
        /// lookup is skipped; with IdMoeda 2 it runs.
        /// </summary>
        public ContaAReceber Consulta(int id)
        {
            var contaAReceber = new ContaAReceberDAO().Consulta(id);
            // When no entry exists, an empty LancamentoContabilBO is assigned instead of null.
            // Exclui relies on this when it tests LancamentoContabil.Id > 0 on titles that were
            // never posted.
            contaAReceber.LancamentoContabil = new LancamentoContabilRepository().Consulta("ContasAReceber", contaAReceber.Id) ?? new LancamentoContabilBO();
            if (contaAReceber.DataDoUltimoRecebimento.HasValue)
            {
                contaAReceber.Recebimentos = new RecebimentoDeTituloDAO().ListaRecebimentosDoTitulo(contaAReceber.Id);
            }
            // The document lookup is keyed by the literal "Conta a Receber" and the title Id.
            if (contaAReceber.IdMoeda > 1)
            {
                contaAReceber.DocumentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraRepository().ConsultaDocumento("Conta a Receber", contaAReceber.Id);
            }
            return contaAReceber;
        }

        /// <summary>
        /// Does the same enrichment as Consulta(int) for a title found by its origin name and
        /// origin Id. One difference: receipts are loaded when ValorRecebido is above zero, not
        /// when a last receipt date is present.
        /// </summary>
        public ContaAReceber Consulta(string origem, int idOrigem)
        {
            var contaAReceber = new ContaAReceberDAO().Consulta(
                origem,
                idOrigem
                );
            contaAReceber.LancamentoContabil = new LancamentoContabilRepository().Consulta("ContasAReceber", contaAReceber.Id) ?? new LancamentoContabilBO();
            if (contaAReceber.ValorRecebido > 0)
            {
                contaAReceber.Recebimentos = new RecebimentoDeTituloDAO().ListaRecebimentosDoTitulo(contaAReceber.Id);
            }
            if (contaAReceber.IdMoeda > 1)
            {
                contaAReceber.DocumentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraRepository().ConsultaDocumento("Conta a Receber", contaAReceber.Id);
            }
            return contaAReceber;
        }

        /// <summary>
        /// Deletes a title along with its direct accounting entry. Titles with any amount received
        /// are refused. Consulta loads the title first, so the entry it carries is the
        /// "ContasAReceber" one or an empty placeholder.
        /// </summary>
        public void Exclui(int id)
        {
            var db = WorkingUnit.GetDb();
            var contaAReceber = this.Consulta(id);
            // An Id of 0 on the loaded title is treated as "not found".
            if (contaAReceber.Id == 0)
            {
                throw new Exception("Registro não encontrado!");
            }
            // Only ValorRecebido is checked here. A title whose receipts were all cancelled back
            // to zero can be deleted again.
            if (contaAReceber.ValorRecebido > 0)
            {
                throw new Exception("A conta não pode ser excluída porque já foi recebida!");
            }
            // The entry is removed before the title row is deleted. If that removal throws, the
            // title remains.
            if (contaAReceber.LancamentoContabil.Id>0)
            {
                new LancamentoContabilRepository().Exclui(contaAReceber.LancamentoContabil);
            }
            db.GetTable<ContaAReceber>().DeleteOnSubmit(contaAReceber);
            db.SubmitChanges();
        }

        /// <summary>
        /// Returns filtered titles sorted by due date, then client name, then Id. The Id
        /// tie-breaker gives titles with the same date and client a fixed order.
        /// </summary>
        public List<ContaAReceber> Lista(FiltroContasAReceberDTO filtro)
        {
            var contasAReceber = new ContaAReceberDAO().Lista(filtro);
            return contasAReceber.OrderBy(conta => conta.DataVencimento).ThenBy(conta => conta.NomeDoCliente).ThenBy(conta => conta.Id).ToList();
        }

        /// <summary>
        /// Loads titles by Id with no sorting and no accounting entries attached. Several write
        /// methods call it afterwards to return fresh rows.
        /// </summary>
        public List<ContaAReceber> Lista(List<int> idsContasAReceber)
        {
            return new ContaAReceberDAO().Lista(idsContasAReceber);
        }

        /// <summary>
        /// Lists open titles in one currency with their source entries attached. It passes validar
        /// = false, so titles with no entry come back with LancamentoContabil null instead of
        /// raising.
        /// </summary>
        public List<ContaAReceber> ListaContasEmAbertoDaMoeda(int idMoeda)
        {
            var contasAReceber = new ContaAReceberDAO().ListaContasEmAbertoDaMoeda(idMoeda);
            this.CarregaLancamentosContabeis(contasAReceber, false);
            return contasAReceber;
        }

        /// <summary>
        /// Reloads the whole title through Consulta, changes only the cash-flow date, and saves it
        /// through the DAO.
        /// </summary>
        public void AlteraDataDeFluxoDeCaixa(int idContaAReceber, DateTime dataFluxoDeCaixa)
        {
            var contaAReceber = this.Consulta(idContaAReceber);
            contaAReceber.DataFluxoDeCaixa = dataFluxoDeCaixa;
            new ContaAReceberDAO().Salva(contaAReceber);
        }

        /// <summary>
        /// Records the receipts of one or more titles into a current account and posts them. First
        /// it checks that every receipt maps to a loaded title. Then it creates financial
        /// movements: one movement for all receipts when IsConsolidado, otherwise one per receipt.
        /// It updates each title's pending and received amounts, and finally calls
        /// contabilizaRecebimento. Foreign-key violations named in the exception message are turned
        /// into readable messages.
        /// </summary>
        public RecebimentoDeTitulosBO SalvaRecebimento(RecebimentoDeTitulosBO formulario)
        {
            try
            {
                var db = WorkingUnit.GetDb();

                var conta = new ContaCorrenteRepository().ConsultaConta(formulario.IdContaFavorecida);
                // If the DAO returns fewer titles than there are receipts (for example, an unknown
                // Id), the method stops before anything is inserted.
                var idsAReceberRecebidos = formulario.Recebimentos.Select(recebimento => recebimento.IdContaAReceber).ToList();
                // TitulosRecebidos is stored on the form because contabilizaRecebimento later
                // reads the titles from it.
                formulario.TitulosRecebidos = new ContaAReceberDAO().Lista(idsAReceberRecebidos);
                if (formulario.TitulosRecebidos.Count != formulario.Recebimentos.Count)
                {
                    throw new Exception("Falha ao recuperar o(s) título(s) a baixar!");
                }

                // The history text from parameter HISTORICO_RECEBIMENTOS_DE_TITULOS goes to the
                // movement factory. contabilizaRecebimento later copies the movement's Historico
                // into each entry.
                var historicoBaixa = new ParametroDeSistemaRepository().ValorDeParametro("HISTORICO_RECEBIMENTOS_DE_TITULOS");

                var movimentacoesFinanceiras = new List<MovimentacaoFinanceira>();
                if (formulario.IsConsolidado)
                {
                    // The single movement carries the sum of all receipts. Receipts of 100.00 and
                    // 50.00 produce one movement of 150.00.
                    var valorDaBaixa = formulario.Recebimentos.Sum(c => c.ValorParaRecebimento);
                    var movimentacaoFinanceira = new MovimentacaoFinanceiraFactory().Cria(
                        formulario,
                        formulario.Recebimentos,
                        conta.IdEmpresa,
                        valorDaBaixa,
                        conta.IdContaContabil.Value,
                        historicoBaixa
                    );
                    db.GetTable<MovimentacaoFinanceira>().InsertOnSubmit(movimentacaoFinanceira);
                    // Submitting here generates the movement Id, which every receipt below stores
                    // in IdMovimentacaoFinanceira.
                    db.SubmitChanges();
                    movimentacoesFinanceiras.Add(movimentacaoFinanceira);

                    foreach (var recebimento in formulario.Recebimentos)
                    {
                        recebimento.DataRecebimento = formulario.DataDeRecebimento;
                        recebimento.IdContaCorrente = formulario.IdContaFavorecida;
                        recebimento.IdMovimentacaoFinanceira = movimentacaoFinanceira.Id;
                        recebimento.ValorRecebido = recebimento.ValorParaRecebimento;
                        recebimento.NumeroDoCheque = recebimento.NumeroDoCheque;
                        db.GetTable<RecebimentoDeTitulo>().InsertOnSubmit(recebimento);

                        var titulo = formulario.TitulosRecebidos.Where(t => t.Id == recebimento.IdContaAReceber).SingleOrDefault();
                        // Each pending amount is reduced by what this receipt takes, with a floor
                        // of zero. A pending discount of 10 with 4 taken leaves 6; with 15 taken
                        // it becomes 0. Fine, interest and other accruals follow the same rule.
                        titulo.ValorDosDescontosAAplicar = recebimento.ValorDosDescontos > titulo.ValorDosDescontosAAplicar ? 0 : titulo.ValorDosDescontosAAplicar - recebimento.ValorDosDescontos;
                        titulo.ValorDaMultaAReceber = recebimento.ValorDaMulta > titulo.ValorDaMultaAReceber ? 0 : titulo.ValorDaMultaAReceber - recebimento.ValorDaMulta;
                        titulo.ValorDosJurosAReceber = recebimento.ValorDosJuros > titulo.ValorDosJurosAReceber ? 0 : titulo.ValorDosJurosAReceber - recebimento.ValorDosJuros;
                        titulo.ValorDeOutrosAcrescimosAReceber = recebimento.ValorDeOutrosAcrescimos > titulo.ValorDeOutrosAcrescimosAReceber ? 0 : titulo.ValorDeOutrosAcrescimosAReceber - recebimento.ValorDeOutrosAcrescimos;
                        // The received accumulators simply grow. Exchange variation is only
                        // accumulated here because it has no pending counterpart.
                        titulo.ValorPrincipalRecebido += recebimento.ValorPrincipal;
                        titulo.ValorDosDescontosAplicados += recebimento.ValorDosDescontos;
                        titulo.ValorDaMultaRecebida += recebimento.ValorDaMulta;
                        titulo.ValorDosJurosRecebidos += recebimento.ValorDosJuros;
                        titulo.ValorDeOutrosAcrescimosRecebidos += recebimento.ValorDeOutrosAcrescimos;
                        titulo.ValorDaVariacaoCambialRecebida += recebimento.ValorDaVariacaoCambial;
                        titulo.DataDoUltimoRecebimento = recebimento.DataRecebimento;

                        // Every title in the batch gets the liquidation and appropriation numbers
                        // from the form.
                        titulo.NumeroDaLiquidacao = formulario.NumeroDaLiquidacao;
                        titulo.NumeroDaDotacao = formulario.NumeroDaDotacao;
                    }
                    // One submit persists all queued receipts and title changes of the
                    // consolidated batch.
                    db.SubmitChanges();
                }
                else
                {
                    // In the per-receipt path, each receipt gets its own movement, and everything
                    // is submitted before the next receipt is handled.
                    foreach (var recebimento in formulario.Recebimentos)
                    {
                        var titulo = formulario.TitulosRecebidos.FirstOrDefault(t => t.Id == recebimento.IdContaAReceber);
                        
                        // The title is attached to the receipt before the factory is called, so
                        // the factory receives it along with the receipt.
                        recebimento.Titulo = titulo;
                        var movimentacaoFinanceira = new MovimentacaoFinanceiraFactory().Cria(
                            formulario,
                            recebimento,
                            conta.IdEmpresa,
                            recebimento.ValorParaRecebimento,
                            conta.IdContaContabil.Value,
                            historicoBaixa
                        );

                        db.GetTable<MovimentacaoFinanceira>().InsertOnSubmit(movimentacaoFinanceira);
                        // This submit generates the movement Id that is copied into the receipt
                        // just below.
                        db.SubmitChanges();
                        movimentacoesFinanceiras.Add(movimentacaoFinanceira);

                        recebimento.DataRecebimento = formulario.DataDeRecebimento;
                        recebimento.IdContaCorrente = formulario.IdContaFavorecida;
                        recebimento.IdMovimentacaoFinanceira = movimentacaoFinanceira.Id;
                        recebimento.ValorRecebido = recebimento.ValorParaRecebimento;
                        recebimento.NumeroDoCheque = recebimento.NumeroDoCheque;
                        db.GetTable<RecebimentoDeTitulo>().InsertOnSubmit(recebimento);

                        // The pending and received fields are updated by the same rules as in the
                        // consolidated path.
                        titulo.ValorDosDescontosAAplicar = recebimento.ValorDosDescontos > titulo.ValorDosDescontosAAplicar ? 0 : titulo.ValorDosDescontosAAplicar - recebimento.ValorDosDescontos;
                        titulo.ValorDaMultaAReceber = recebimento.ValorDaMulta > titulo.ValorDaMultaAReceber ? 0 : titulo.ValorDaMultaAReceber - recebimento.ValorDaMulta;
                        titulo.ValorDosJurosAReceber = recebimento.ValorDosJuros > titulo.ValorDosJurosAReceber ? 0 : titulo.ValorDosJurosAReceber - recebimento.ValorDosJuros;
                        titulo.ValorDeOutrosAcrescimosAReceber = recebimento.ValorDeOutrosAcrescimos > titulo.ValorDeOutrosAcrescimosAReceber ? 0 : titulo.ValorDeOutrosAcrescimosAReceber - recebimento.ValorDeOutrosAcrescimos;
                        titulo.ValorPrincipalRecebido += recebimento.ValorPrincipal;
                        titulo.ValorDosDescontosAplicados += recebimento.ValorDosDescontos;
                        titulo.ValorDaMultaRecebida += recebimento.ValorDaMulta;
                        titulo.ValorDosJurosRecebidos += recebimento.ValorDosJuros;
                        titulo.ValorDeOutrosAcrescimosRecebidos += recebimento.ValorDeOutrosAcrescimos;
                        titulo.ValorDaVariacaoCambialRecebida += recebimento.ValorDaVariacaoCambial;
                        titulo.DataDoUltimoRecebimento = recebimento.DataRecebimento;

                        titulo.NumeroDaLiquidacao = formulario.NumeroDaLiquidacao;
                        titulo.NumeroDaDotacao = formulario.NumeroDaDotacao;

                        db.SubmitChanges();
                    }
                }
                // Posting runs only after every movement exists, because contabilizaRecebimento
                // matches each receipt to its movement by IdMovimentacaoFinanceira. The debit side
                // uses the current account's ledger account, read through .Value, so that account
                // must have one.
                this.contabilizaRecebimento(formulario, movimentacoesFinanceiras, conta.IdContaContabil.Value);
                return formulario;
            }
            catch (Exception e)
            {
                // The constraint names are matched case-insensitively against the message. Any
                // other exception is rethrown with a bare throw, which keeps its stack trace.
                if (e.Message.ToUpper().Contains("RECEBIMENTODETITULO_FK01"))
                {
                    throw new Exception("Conta a receber não encontrada!");
                }
                if (e.Message.ToUpper().Contains("RECEBIMENTODETITULO_FK02"))
                {
                    throw new Exception("Conta corrente não encontrada!");
                }
                throw;
            }
        }

        /// <summary>
        /// Cancels every receipt that shares the financial movement of the given receipt.
        /// Cancelling one receipt of a consolidated movement therefore reverses all titles in that
        /// batch. Each title gets back its pending amounts and loses its received amounts. Then the
        /// receipts, the movement and the movement's accounting entry are removed, and the affected
        /// titles are reloaded.
        /// </summary>
        public List<ContaAReceber> CancelaRecebimento(RecebimentoDeTitulo recebimento)
        {
            var db = WorkingUnit.GetDb();

            // The given receipt must carry a movement Id. Calling .Value on an empty nullable
            // throws InvalidOperationException.
            var recebimentosACancelar = new RecebimentoDeTituloDAO().ListaRecebimentosDaMovimentacaoFinanceira(recebimento.IdMovimentacaoFinanceira.Value);

            var contasRecebidas = new ContaAReceberDAO().ListaContasRecebidas(recebimento.IdMovimentacaoFinanceira.Value).ToList();
            // One received title is expected per receipt. Any mismatch stops the method before
            // anything changes.
            if (contasRecebidas.Count != recebimentosACancelar.Count)
            {
                throw new Exception("Falha ao recuperar os títulos baixados!");
            }
            foreach (var recebimentoACancelar in recebimentosACancelar)
            {
                // Single throws if no loaded title, or more than one, has the receipt's title Id.
                var conta = contasRecebidas.Where(t => t.Id == recebimentoACancelar.IdContaAReceber).Single();
                // The pending discount, fine, interest and other accruals are increased by the
                // full amounts this receipt recorded.
                conta.ValorDosDescontosAAplicar += recebimentoACancelar.ValorDosDescontos;
                conta.ValorDaMultaAReceber += recebimentoACancelar.ValorDaMulta;
                conta.ValorDosJurosAReceber += recebimentoACancelar.ValorDosJuros;
                conta.ValorDeOutrosAcrescimosAReceber += recebimentoACancelar.ValorDeOutrosAcrescimos;
                conta.ValorPrincipalRecebido -= recebimentoACancelar.ValorPrincipal;
                conta.ValorDosDescontosAplicados -= recebimentoACancelar.ValorDosDescontos;
                conta.ValorDaMultaRecebida -= recebimentoACancelar.ValorDaMulta;
                conta.ValorDosJurosRecebidos -= recebimentoACancelar.ValorDosJuros;
                // Exchange variation received is reversed as well.
                conta.ValorDeOutrosAcrescimosRecebidos -= recebimentoACancelar.ValorDeOutrosAcrescimos;
                conta.ValorDaVariacaoCambialRecebida -= recebimentoACancelar.ValorDaVariacaoCambial;
            }

            // The receipts are deleted and submitted first. The movement they point to through
            // IdMovimentacaoFinanceira is deleted after them.
            db.GetTable<RecebimentoDeTitulo>().DeleteAllOnSubmit(recebimentosACancelar);
            db.SubmitChanges();

            var movimentacaoFinanceira = GenericDAO<MovimentacaoFinanceira>.Get(db, recebimento.IdMovimentacaoFinanceira.Value);
            db.GetTable<MovimentacaoFinanceira>().DeleteOnSubmit(movimentacaoFinanceira);
            db.SubmitChanges();

            // The movement's accounting entry is removed last, using the movement object loaded
            // before its deletion.
            new LancamentoContabilManager().Exclui(movimentacaoFinanceira);

            // The titles are reloaded from the database, so the caller receives the persisted
            // balances after the reversal.
            var idsContasDoRecebimento = contasRecebidas.Select(t => t.Id).ToList();
            return new ContaAReceberDAO().Lista(idsContasDoRecebimento);            
        }

        /// <summary>
        /// Delegates to the DAO to tell whether the given movement was recorded as a consolidated
        /// receipt.
        /// </summary>
        public bool IsRecebimentoConsolidado(int idMovimentacaoFinanceira)
        {
            return new ContaAReceberDAO().IsRecebimentoConsolidado(idMovimentacaoFinanceira);
        }

        /// <summary>
        /// Settles titles against the customer-advances ledger account instead of cash. Each title
        /// must already have a source entry; validar = true enforces this. For each receipt, the
        /// method inserts the receipt, raises the title's principal received, and builds a two-line
        /// entry. One line credits the title's largest-debit account in proportion to the amount;
        /// the other debits the advances account for the full amount. All entries are saved
        /// together after the loop.
        /// </summary>
        public List<ContaAReceber> SalvaBaixaPorContaDeAdiantamento(BaixaDeContaAReceberPorContaDeAdiantamentoDTO baixa, int idUsuario)
        {
            var db = WorkingUnit.GetDb();

            var lancamentos = new List<LancamentoContabil>();
            var contaContabilAdiantamentoDeClientes = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES");
            // The advances account comes from parameter CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES.
            // Without it nothing is written.
            if (contaContabilAdiantamentoDeClientes == null)
            {
                throw new Exception("A conta contábil de adiantamentos de clientes não foi encontrada. Verifique se o seu código reduzido foi informado na tela de parâmetros e se a mesma existe no plano de contas!");
            }

            var idsAReceberRecebidos = baixa.Recebimentos.Select(recebimento => recebimento.IdContaAReceber).ToList();
            var titulos = new ContaAReceberDAO().Lista(idsAReceberRecebidos);
            if (titulos.Count != baixa.Recebimentos.Count)
            {
                throw new Exception("Falha ao recuperar o(s) título(s) a baixar!");
            }
            // This throws naming the title or titles that lack an entry, before any receipt is
            // inserted.
            this.CarregaLancamentosContabeis(titulos, true);

            foreach (var recebimento in baixa.Recebimentos)
            {
                var titulo = titulos.SingleOrDefault(t => t.Id == recebimento.IdContaAReceber);

                recebimento.DataRecebimento = baixa.DataDaBaixa;
                recebimento.ValorRecebido = recebimento.ValorParaRecebimento;
                db.GetTable<RecebimentoDeTitulo>().InsertOnSubmit(recebimento);

                // Only the principal received grows here. Discounts, fines, interest and the
                // pending amounts are left as they are.
                titulo.ValorPrincipalRecebido += recebimento.ValorRecebido;
                titulo.DataDoUltimoRecebimento = recebimento.DataRecebimento;
                // Submitting inside the loop generates recebimento.Id, which becomes the entry's
                // IdOrigem below. CancelaBaixaPorContaDeAdiantamento later finds the entry through
                // that Id.
                db.SubmitChanges();

                var lancamento = new LancamentoContabil();
                lancamentos.Add(lancamento);

                lancamento.DataReferencia = baixa.DataDaBaixa;
                // The document fragment is added only when the receipt has a NumeroDocumento. The
                // title's observations close the text.
                lancamento.Historico = $"BAIXA DE TÍTULO POR CONTA DE ADIANTAMENTO {baixa.NomeDoCliente} " +
                                        $"VENC.{titulo.DataVencimento.ToString("dd/MM/yyyy")} {(string.IsNullOrEmpty(recebimento.NumeroDocumento) ? string.Empty : " DOC." + recebimento.NumeroDocumento)} " +
                                        $"{titulo.Observacoes}";
                // The agricultural year is taken from the title's own source entry, not from the
                // settlement date.
                lancamento.IdAnoAgricola = titulo.LancamentoContabil.IdAnoAgricola;
                lancamento.IdEmpresa = titulo.IdEmpresa;
                lancamento.IdOrigem = recebimento.Id;
                lancamento.NumeroDocumento = titulo.Id.Formatted();
                lancamento.Origem = "RecebimentoDeTitulo";
                lancamento.Valor = recebimento.ValorRecebido;
                lancamento.Partidas = new List<PartidaContabil>();

                // The title's entry must have at least one debit line, since Max throws on an
                // empty sequence. When several lines tie for the largest value, the first one is
                // used.
                var valorMaiorDebito = titulo.LancamentoContabil.Partidas.Where(p => p.ValorDebito.HasValue).Select(p => p.ValorDebito.Value).Max();
                var partidaMaiorDebito = titulo.LancamentoContabil.Partidas.Where(p => p.ValorDebito.HasValue && p.ValorDebito.Value == valorMaiorDebito).FirstOrDefault();

                var partida1 = new PartidaContabil();
                partida1.IdClienteFornecedor = partidaMaiorDebito.IdClienteFornecedor.HasValue ? partidaMaiorDebito.IdClienteFornecedor.Value : 0;
                partida1.IdContaContabil = partidaMaiorDebito.IdContaContabil;
                partida1.Natureza = "CREDITO";
                // The credit is scaled by that line's share of the entry. With a largest debit of
                // 800 in an entry of 1000 and 250 received, the credit is 0.8 × 250 = 200.00,
                // rounded to two places. AjustaPartidas is then applied to the entry, whose debit
                // below is the full 250.
                partida1.Valor = Math.Round(((partidaMaiorDebito.ValorDebito.Value / titulo.LancamentoContabil.Valor.Value) * recebimento.ValorRecebido), 2);
                lancamento.Partidas.Add(partida1);


                var partida2 = new PartidaContabil();
                // The debit on the advances account is attributed to the client given on the
                // receipt.
                partida2.IdClienteFornecedor = recebimento.IdCliente;
                partida2.IdContaContabil = contaContabilAdiantamentoDeClientes.Id;
                partida2.Natureza = "DEBITO";
                partida2.Valor = recebimento.ValorRecebido;
                lancamento.Partidas.Add(partida2);

                new LancamentoContabilFacilities().AjustaPartidas(lancamento);                
            }
            // Entries are saved in one call after all receipts and title changes were submitted
            // inside the loop.
            new LancamentoContabilManager().Salva(lancamentos);
            var contas = new ContaAReceberDAO().Lista(titulos.Select(titulo => titulo.Id).ToList());
            return contas;
        }

        /// <summary>
        /// Reverses one advance settlement. It subtracts the receipt's amounts from the title's
        /// received fields, deletes the receipt, and removes the entry that
        /// SalvaBaixaPorContaDeAdiantamento created with origin "RecebimentoDeTitulo" and the
        /// receipt Id.
        /// </summary>
        public void CancelaBaixaPorContaDeAdiantamento(int idRecebimento)
        {
            var db = WorkingUnit.GetDb();

            var recebimento = new RecebimentoDeTituloDAO().Consulta(idRecebimento);
            var titulo = new ContaAReceberDAO().Consulta(recebimento.IdContaAReceber);
            if (titulo == null)
            {
                throw new Exception("Falha ao recuperar o título!");
            }

            // Principal is reduced by ValorRecebido, which mirrors the settlement, where principal
            // was raised by ValorRecebido.
            titulo.ValorPrincipalRecebido -= recebimento.ValorRecebido;
            titulo.ValorDosDescontosAplicados -= recebimento.ValorDosDescontos;
            titulo.ValorDaMultaRecebida -= recebimento.ValorDaMulta;
            titulo.ValorDosJurosRecebidos -= recebimento.ValorDosJuros;
            titulo.ValorDeOutrosAcrescimosRecebidos -= recebimento.ValorDeOutrosAcrescimos;
            db.GetTable<RecebimentoDeTitulo>().DeleteOnSubmit(recebimento);
            db.SubmitChanges();

            // The receipt row is already deleted at this point. Its Id is still available on the
            // object in memory and is used to find the entry.
            new LancamentoContabilRepository().Exclui("RecebimentoDeTitulo", recebimento.Id);
        }

        /// <summary>
        /// Saves a single title. When the document number is not blank, Unica is first asked about
        /// the title's Id, client, document and installment, and a false answer is refused as a
        /// duplicate. A blank or null document number skips the check.
        /// </summary>
        public void Salva(ContaAReceber contaAReceber)
        {
            if (contaAReceber.NumeroDocumento != null && contaAReceber.NumeroDocumento.Trim().Length > 0 && !new ContaAReceberDAO().Unica(contaAReceber.Id, contaAReceber.IdCliente, contaAReceber.NumeroDocumento, contaAReceber.NumeroParcela))
            {
                throw new Exception("Documento/parcela já consta no sistema!");
            }
            new ContaAReceberDAO().Salva(contaAReceber);
        }

        /// <summary>
        /// Creates one title per installment from a template title. It validates document
        /// uniqueness (unless splitting), the installment count and the due-date range. It inserts
        /// all titles in one submit and links their foreign-currency documents. When the template
        /// has a manual entry, each new title gets a proportional copy of it. When isDesdobramento
        /// is true, the template title itself is deleted at the end.
        /// </summary>
        public List<ContaAReceber> Salva(ContaAReceber contaAReceber, List<ParcelaDTO> parcelas, bool isDesdobramento)
        {
            var db = WorkingUnit.GetDb();

            // This uniqueness check looks at client and document only, without the installment. It
            // is skipped when splitting, because the title being split already holds that
            // document.
            if (!isDesdobramento && contaAReceber.NumeroDocumento != null && contaAReceber.NumeroDocumento.Trim().Length > 0 && !new ContaAReceberDAO().Unica(contaAReceber.Id, contaAReceber.IdCliente, contaAReceber.NumeroDocumento))
            {
                throw new Exception("Documento já consta no sistema!");
            }

            var maximoNumeroParcelas = new ParametroDeSistemaRepository().ValorDeParametroAsInt("NUMERO_MAXIMO_DE_PARCELAS");
            // An empty installment list passes this check and produces no titles.
            if (parcelas.Count > maximoNumeroParcelas)
            {
                throw new Exception(String.Format("O número máximo de parcelas é {0}!", maximoNumeroParcelas));
            }

            const string kDateFormat = "dd/MM/yyyy";
            var maiorAno = new ParametroDeSistemaRepository().ValorDeParametroAsInt("MAIOR_ANO");
            var menorAno = new ParametroDeSistemaRepository().ValorDeParametroAsInt("MENOR_ANO");
            // Due dates must fall between 1 January of MENOR_ANO and 31 December of MAIOR_ANO.
            // Years 2000 and 2030 give the range 01/01/2000 to 31/12/2030.
            var maxDate = new DateTime(maiorAno, 12, 31);
            var minDate = new DateTime(menorAno, 1, 1);

            var parcelasInvalidas = parcelas.Where(p => p.DataVencimento < minDate || p.DataVencimento > maxDate);
            if (parcelasInvalidas.Any())
            {
                throw new Exception(String.Format("As datas de vencimento das parcelas devem estar entre {0} e {1}!", minDate.ToString(kDateFormat), maxDate.ToString(kDateFormat)));
            }

            // The total principal is the divisor for the proportional entry split below. If it is
            // zero while any line has a value, decimal division throws DivideByZeroException.
            var valorTotalDasParcelas = parcelas.Select(p => p.ValorPrincipal).Sum();
            var contasGeradas = new List<ContaAReceber>();
            foreach (var parcela in parcelas)
            {
                var conta = new ContaAReceberFactory().Cria(
                    contaAReceber,
                    parcela,
                    parcelas.Count
                );
                contasGeradas.Add(conta);
                db.GetTable<ContaAReceber>().InsertOnSubmit(conta);
            }
            // A single submit generates the Ids of all new titles.
            db.SubmitChanges();
            foreach (var conta in contasGeradas)
            {
                if (conta.DocumentoEmMoedaEstrangeira != null)
                {
                    // The document link is set only now, because the title Ids did not exist
                    // before the submit.
                    conta.DocumentoEmMoedaEstrangeira.IdDocumento = conta.Id;
                }
            }

            // The entry is copied only for titles not tied to an invoice or another origin whose
            // template entry has lines. The template's LancamentoContabil must not be null when
            // the first two conditions hold.
            if (!contaAReceber.IdFatura.HasValue && string.IsNullOrEmpty(contaAReceber.Origem)
                && contaAReceber.LancamentoContabil.Partidas.Any())
            {
                var servico = new HistoricoContabilParser();
                var lancamentos = new List<LancamentoContabilBO>();
                foreach (var conta in contasGeradas)
                {
                    // Each generated title starts from a clone of the template entry. Any
                    // installment and due-date text is stripped from the history, and this title's
                    // installment number and due date in dd/MM/yyyy are appended.
                    conta.LancamentoContabil = contaAReceber.LancamentoContabil.Clone();
                    conta.LancamentoContabil.Historico = servico.RemoveParcela(conta.LancamentoContabil.Historico);
                    conta.LancamentoContabil.Historico = servico.RemoveVencimento(conta.LancamentoContabil.Historico);
                    conta.LancamentoContabil.Historico += String.Format(" PARCELA {0} VENCIMENTO {1}", conta.NumeroParcela, conta.DataVencimento.ToString("dd/MM/yyyy"));
                    // Id 0 and a null TimeStamp make the repository treat the copy as a new entry,
                    // now tied to the new title through IdOrigem.
                    conta.LancamentoContabil.Id = 0;
                    conta.LancamentoContabil.IdOrigem = conta.Id;
                    conta.LancamentoContabil.TimeStamp = null;
                    conta.LancamentoContabil.Valor = conta.ValorPrincipal;
                    foreach (var partida in conta.LancamentoContabil.Partidas)
                    {
                        partida.Id = 0;
                        // Each line is scaled by the installment's share of the total and rounded
                        // to two places. Debit lines of 100, 100 and 100 with a total of 300 and
                        // an installment of 100 become 33.33 each.
                        partida.ValorDebito =
                            partida.ValorDebito.HasValue
                                ? Math.Round(((partida.ValorDebito.Value / valorTotalDasParcelas) * conta.ValorPrincipal), 2)
                                : new decimal?();
                        partida.ValorCredito =
                            partida.ValorCredito.HasValue
                                ? Math.Round(((partida.ValorCredito.Value / valorTotalDasParcelas) * conta.ValorPrincipal), 2)
                                : new decimal?();
                    }
                    var partidasDebito = conta.LancamentoContabil.Partidas.Where(p => p.ValorDebito.HasValue).ToList();
                    decimal totalDebito = partidasDebito.Sum(p => p.ValorDebito.Value);
                    // Rounding can leave the debits short of the entry value. In the example
                    // above, 3 × 33.33 = 99.99, so the 0.01 gap is added to the last debit line,
                    // which becomes 33.34.
                    if (totalDebito != conta.LancamentoContabil.Valor)
                    {
                        decimal diferenca = conta.LancamentoContabil.Valor.Value - totalDebito;
                        var ultimoDebito = partidasDebito.Last();
                        ultimoDebito.ValorDebito = ultimoDebito.ValorDebito + diferenca;
                    }
                    var partidasCredito = conta.LancamentoContabil.Partidas.Where(p => p.ValorCredito.HasValue).ToList();
                    decimal totalCredito = partidasCredito.Sum(p => p.ValorCredito.Value);
                    // Credits get the same correction on their last line, so both sides match the
                    // installment value.
                    if (totalCredito != conta.LancamentoContabil.Valor)
                    {
                        decimal diferenca = conta.LancamentoContabil.Valor.Value - totalCredito;
                        var ultimoCredito = partidasCredito.Last();
                        ultimoCredito.ValorCredito = ultimoCredito.ValorCredito + diferenca;
                    }
                    lancamentos.Add(conta.LancamentoContabil);
                }
                new LancamentoContabilRepository().Salva(lancamentos);
            }

            // The original title is deleted only after the new titles were submitted. Exclui still
            // refuses it if it has received amounts.
            if (isDesdobramento)
            {
                this.Exclui(contaAReceber.Id);
            }
            return contasGeradas;
        }

        /// <summary>
        /// Creates recorrencia copies of a title, moving the emission and due dates forward by one
        /// frequency step after each copy through DateTimeService. With parcelaInicial 0 the
        /// installment numbers are empty. Otherwise they read "n/recorrencia", counting up from
        /// parcelaInicial: 1 and 3 give "1/3", "2/3", "3/3". A recorrencia of zero or less creates
        /// nothing and returns an empty list.
        /// </summary>
        public List<ContaAReceber> Salva(ContaAReceber contaAReceber, string frequencia, int recorrencia, int parcelaInicial)
        {
            var db = WorkingUnit.GetDb();

            var maximaRecorrencia = new ParametroDeSistemaRepository().ValorDeParametroAsInt("NUMERO_MAXIMO_DE_PARCELAS");
            if (recorrencia > maximaRecorrencia)
            {
                throw new Exception(String.Format("A recorrência máxima é {0}!", maximaRecorrencia));
            }

            var contas = new List<ContaAReceber>();
            var parcela = parcelaInicial ;
            var dateTimeService = new DateTimeService();
            for (var i = 0; i < recorrencia; i++)
            {
                var conta = new ContaAReceberFactory().Cria(contaAReceber);
                // The template's emission date is read with .Value, so it must be set.
                conta.DataEmissao = contaAReceber.DataEmissao;
                conta.DataVencimento = contaAReceber.DataVencimento;
                conta.DataFluxoDeCaixa = conta.DataVencimento;
                conta.NumeroParcela = parcelaInicial == 0 ? string.Empty : string.Format("{0}/{1}", parcela++,recorrencia);
                contas.Add(conta);
                db.GetTable<ContaAReceber>().InsertOnSubmit(conta);
                // The dates are advanced on the object passed in. After the call it holds the
                // dates one step past the last generated title.
                contaAReceber.DataEmissao = dateTimeService.Incrementa(contaAReceber.DataEmissao.Value, frequencia);
                contaAReceber.DataVencimento = dateTimeService.Incrementa(contaAReceber.DataVencimento, frequencia);
            }
            db.SubmitChanges();
            
            var idsContasGeradas = contas.Select(c => c.Id).ToList();
            // The titles are reloaded by Id after the submit, so the caller gets the stored rows.
            return this.Lista(idsContasGeradas);
        }

        /// <summary>
        /// Moves the due date of several titles to one new date, with the time part dropped, and
        /// sets their cash-flow dates to match. Each title's pending fine and interest are raised
        /// by the amounts in the request. All titles must exist. Duplicate Ids in the request make
        /// ToDictionary throw ArgumentException.
        /// </summary>
        public void AlteraVencimento(AlteracaoDeVencimentoDeContasAReceber alteracao)
        {
            var db = WorkingUnit.GetDb();

            var idsAReceber = alteracao.ContasAReceber.Select(c => c.Id).ToList();
            var titulos = new ContaAReceberDAO().Lista(idsAReceber);
            if (titulos.Count != alteracao.ContasAReceber.Count)
            {
                throw new Exception("Conta(s) a receber não encontrada(s)!");
            }
            var contasAReceberASeremAlteradas = alteracao.ContasAReceber.ToDictionary(c => c.Id);
            AlteracaoDeVencimentoDeContasAReceber.ContaAReceber contaAReceberEncontrada;
            foreach (var titulo in titulos)
            {
                contaAReceberEncontrada = contasAReceberASeremAlteradas[titulo.Id];
                titulo.DataVencimento = alteracao.DataVencimento.Value.Date;
                titulo.DataFluxoDeCaixa = titulo.DataVencimento;
                // The request amounts are added to what is already pending. A pending fine of 5
                // with 2 in the request becomes 7.
                titulo.ValorDaMultaAReceber += contaAReceberEncontrada.ValorDaMulta;
                titulo.ValorDosJurosAReceber += contaAReceberEncontrada.ValorDosJuros;
            }
            // One submit saves the changes to every title.
            db.SubmitChanges();
        }

        /// <summary>
        /// Reverses the receipts of a given financial movement, using the same pending and received
        /// adjustments as CancelaRecebimento. It does not delete the movement or its entry. The
        /// receipts are removed through the DAO, and this method calls no SubmitChanges for the
        /// title changes itself.
        /// </summary>
        public void CancelaRecebimentos(MovimentacaoFinanceira movimentacaoFinanceira)
        {
            var recebimentosACancelar = new RecebimentoDeTituloDAO().ListaRecebimentosDaMovimentacaoFinanceira(movimentacaoFinanceira.Id);
            var contasRecebidas = new ContaAReceberDAO().ListaContasRecebidas(movimentacaoFinanceira.Id).ToList();
            if (contasRecebidas.Count != recebimentosACancelar.Count)
            {
                throw new Exception("Falha ao recuperar os títulos baixados!");
            }
            foreach (var recebimentoACancelar in recebimentosACancelar)
            {
                var conta = contasRecebidas.Where(t => t.Id == recebimentoACancelar.IdContaAReceber).Single();
                conta.ValorDosDescontosAAplicar += recebimentoACancelar.ValorDosDescontos;
                conta.ValorDaMultaAReceber += recebimentoACancelar.ValorDaMulta;
                conta.ValorDosJurosAReceber += recebimentoACancelar.ValorDosJuros;
                conta.ValorDeOutrosAcrescimosAReceber += recebimentoACancelar.ValorDeOutrosAcrescimos;
                conta.ValorPrincipalRecebido -= recebimentoACancelar.ValorPrincipal;
                conta.ValorDosDescontosAplicados -= recebimentoACancelar.ValorDosDescontos;
                conta.ValorDaMultaRecebida -= recebimentoACancelar.ValorDaMulta;
                conta.ValorDosJurosRecebidos -= recebimentoACancelar.ValorDosJuros;
                conta.ValorDeOutrosAcrescimosRecebidos -= recebimentoACancelar.ValorDeOutrosAcrescimos;
                conta.ValorDaVariacaoCambialRecebida -= recebimentoACancelar.ValorDaVariacaoCambial;
            }
            new RecebimentoDeTituloDAO().Exclui(recebimentosACancelar);
        }

        /// <summary>
        /// Attaches to each title the entry that posted it, trying the sources in this order:
        /// direct entries, invoices, service notes, debit notes, outgoing notes and service
        /// receipts. Each later step only receives titles still without an entry, so the first
        /// source that matches wins. With validar set, any title left without an entry causes an
        /// exception naming it.
        /// </summary>
        public void CarregaLancamentosContabeis(List<ContaAReceber> titulos, bool validar)
        {
            this.carregaLancamentosContabeisDiretos(titulos);
            this.carregaLancamentosContabeisDeFaturas(titulos.Where(titulo => titulo.LancamentoContabil == null).ToList());
            this.carregaLancamentosContabeisDeNotasFiscaisDeServicos(titulos.Where(titulo => titulo.LancamentoContabil == null).ToList());
            this.carregaLancamentosContabeisDeNotasDeDebito(titulos.Where(titulo => titulo.LancamentoContabil == null).ToList());
            this.carregaLancamentosContabeisDeNotasFiscaisDeSaida(titulos.Where(titulo => titulo.LancamentoContabil == null).ToList());
            this.carregaLancamentosContabeisDeRecibosDeServicos(titulos.Where(titulo => titulo.LancamentoContabil == null).ToList());
            if (!validar)
            {
                return;
            }
            var titulosSemLancamentoContabil = titulos.Where(titulo => titulo.LancamentoContabil == null);
            if (!titulosSemLancamentoContabil.Any())
            {
                return;
            }
            // A single missing title gets a singular message with its Id. Several are joined with
            // ", " by MyString.FromArray into a plural message.
            if (titulosSemLancamentoContabil.Count() == 1)
            {
                throw new Exception(String.Format("O título {0} não foi contabilizado!", titulosSemLancamentoContabil.First().Id));
            }
            var idsAReceber = MyString.FromArray(titulosSemLancamentoContabil.ToArray(), ", ");
            throw new Exception(String.Format("Os títulos {0} não foram contabilizados!", idsAReceber));
        }

        /// <summary>
        /// Builds the entries for the receipts in the form, one per receipt, tied to that receipt's
        /// movement. The principal is credited to the account of the title entry's largest debit
        /// line. Fine, interest, other accruals and positive exchange variation are credited to
        /// their classification accounts. The amount received, discounts and negative exchange
        /// variation are debited. In consolidated mode all lines are merged into one entry.
        /// </summary>
        private void contabilizaRecebimento(RecebimentoDeTitulosBO formulario, List<MovimentacaoFinanceira> movimentacoesFinanceiras, int idContaDebito)
        {
            // The titles must each resolve to a source entry, or this throws before any entry is
            // built.
            this.CarregaLancamentosContabeis(formulario.TitulosRecebidos.ToList(), true);
            var lancamentos = new List<LancamentoContabilBO>();
            // The cost centres chosen on the form are loaded once, so their business unit can be
            // used for the lines below. When no classification has one, the lookup is skipped.
            var idsCentrosDeCusto = new List<int>();
            if (formulario.ClassificacaoDesconto.IdCentroDeCusto.HasValue)
            {
                idsCentrosDeCusto.Add(formulario.ClassificacaoDesconto.IdCentroDeCusto.Value);
            }
            if (formulario.ClassificacaoMulta.IdCentroDeCusto.HasValue)
            {
                idsCentrosDeCusto.Add(formulario.ClassificacaoMulta.IdCentroDeCusto.Value);
            }
            if (formulario.ClassificacaoJuros.IdCentroDeCusto.HasValue)
            {
                idsCentrosDeCusto.Add(formulario.ClassificacaoJuros.IdCentroDeCusto.Value);
            }
            if (formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto.HasValue)
            {
                idsCentrosDeCusto.Add(formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto.Value);
            }
            if (formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto.HasValue)
            {
                idsCentrosDeCusto.Add(formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto.Value);
            }
            var centrosDeCusto =
                idsCentrosDeCusto.Any()
                    ? new CentroDeCustoDAO().Lista(idsCentrosDeCusto).ToDictionary(c => c.Id)
                    : new Dictionary<int, CentroDeCusto>();
            var vertical = new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL");
            // When parameter VERTICAL equals "Agrícola", the current agricultural year is used.
            // Otherwise the year matching the receipt date is looked up or created.
            var anoAgricola = vertical == "Agrícola"
                ? new AnoAgricolaRepository().ConsultaAnoAtual()
                : new AnoAgricolaRepository().ConsultaOuCriaAno(formulario.DataDeRecebimento);
            foreach (var recebimento in formulario.Recebimentos)
            {
                // In consolidated mode every receipt finds the same movement. Otherwise each finds
                // its own.
                var movimentacao =
                    movimentacoesFinanceiras.Where(
                        movimentacao => movimentacao.Id == recebimento.IdMovimentacaoFinanceira).FirstOrDefault();
                if (movimentacao == null)
                {
                    throw new Exception(String.Format("Movimentação financeira de baixa do título {0} não localizada!", recebimento.Id));
                }
                var conta = formulario.TitulosRecebidos.Where(t => t.Id == recebimento.IdContaAReceber).SingleOrDefault();
                var lancamento = new LancamentoContabilBO();
                lancamento.DataReferencia = formulario.DataDeRecebimento;
                lancamento.Historico = movimentacao.Historico;
                lancamento.IdAnoAgricola = anoAgricola.Id;
                // The company comes from the title's source entry.
                lancamento.IdEmpresa = conta.LancamentoContabil.IdEmpresa;
                lancamento.IdOrigem = movimentacao.Id;
                lancamento.NumeroDocumento = movimentacao.NumeroDoDocumento;
                lancamento.Origem = "MovimentacaoFinanceira";
                // Valor equals the total of the debit lines. A principal of 100 with a discount of
                // 5 received as 95 gives 95 + 5 = 100. An exchange variation of -3 adds 3 more.
                lancamento.Valor = recebimento.ValorParaRecebimento + recebimento.ValorDosDescontos + (recebimento.ValorDaVariacaoCambial < 0 ? -recebimento.ValorDaVariacaoCambial : 0);
                lancamentos.Add(lancamento);

                // The title's entry needs at least one debit line, and that line must have a
                // client, because IdClienteFornecedor.Value throws when it is empty. When several
                // lines tie for the largest value, the first one is used.
                var valorMaiorDebito = conta.LancamentoContabil.Partidas.Where(p => p.ValorDebito.HasValue).Select(p => p.ValorDebito.Value).Max();
                var partidaMaiorDebito = conta.LancamentoContabil.Partidas.Where(p => p.ValorDebito.HasValue && p.ValorDebito.Value == valorMaiorDebito).FirstOrDefault();
                var partidaPrincipal = new LancamentoContabilBO.Partida();
                partidaPrincipal.IdCentroDeCustos = partidaMaiorDebito.IdCentroDeCustos;
                partidaPrincipal.IdClienteFornecedor = partidaMaiorDebito.IdClienteFornecedor.Value;
                partidaPrincipal.IdContaContabil = partidaMaiorDebito.IdContaContabil;
                partidaPrincipal.IdUnidadeDeNegocios = partidaMaiorDebito.IdUnidadeDeNegocios;
                partidaPrincipal.Quantidade = partidaMaiorDebito.Quantidade;
                partidaPrincipal.ValorCredito = recebimento.ValorPrincipal;
                lancamento.Partidas.Add(partidaPrincipal);
                if (recebimento.ValorDaMulta != 0)
                {
                    var partidaMulta = new LancamentoContabilBO.Partida();
                    partidaMulta.IdContaContabil = formulario.ClassificacaoMulta.IdConta;
                    partidaMulta.IdCentroDeCustos = formulario.ClassificacaoMulta.IdCentroDeCusto;
                    // The business unit comes from the cost centre when that cost centre was
                    // loaded. Otherwise the classification's own unit is used. The same rule
                    // applies to every classification line below.
                    partidaMulta.IdUnidadeDeNegocios = partidaMulta.IdCentroDeCustos.HasValue && centrosDeCusto.ContainsKey(partidaMulta.IdCentroDeCustos.Value)
                        ? centrosDeCusto[partidaMulta.IdCentroDeCustos.Value].IdUnidade
                        : formulario.ClassificacaoMulta.IdUnidadeDeNegocio;
                    partidaMulta.ValorCredito = recebimento.ValorDaMulta;
                    lancamento.Partidas.Add(partidaMulta);
                }
                if (recebimento.ValorDosJuros != 0)
                {
                    var partidaJuros = new LancamentoContabilBO.Partida();
                    partidaJuros.IdContaContabil = formulario.ClassificacaoJuros.IdConta;
                    partidaJuros.IdCentroDeCustos = formulario.ClassificacaoJuros.IdCentroDeCusto;
                    partidaJuros.IdUnidadeDeNegocios = partidaJuros.IdCentroDeCustos.HasValue && centrosDeCusto.ContainsKey(partidaJuros.IdCentroDeCustos.Value)
                        ? centrosDeCusto[partidaJuros.IdCentroDeCustos.Value].IdUnidade
                        : formulario.ClassificacaoJuros.IdUnidadeDeNegocio;
                    partidaJuros.ValorCredito = recebimento.ValorDosJuros;
                    lancamento.Partidas.Add(partidaJuros);
                }
                if (recebimento.ValorDeOutrosAcrescimos != 0)
                {
                    var partidaOutrosAcrescimos = new LancamentoContabilBO.Partida();
                    partidaOutrosAcrescimos.IdContaContabil = formulario.ClassificacaoOutrosAcrescimos.IdConta;
                    partidaOutrosAcrescimos.IdCentroDeCustos = formulario.ClassificacaoOutrosAcrescimos.IdCentroDeCusto;
                    partidaOutrosAcrescimos.IdUnidadeDeNegocios = partidaOutrosAcrescimos.IdCentroDeCustos.HasValue && centrosDeCusto.ContainsKey(partidaOutrosAcrescimos.IdCentroDeCustos.Value)
                        ? centrosDeCusto[partidaOutrosAcrescimos.IdCentroDeCustos.Value].IdUnidade
                        : formulario.ClassificacaoOutrosAcrescimos.IdUnidadeDeNegocio;
                    partidaOutrosAcrescimos.ValorCredito = recebimento.ValorDeOutrosAcrescimos;
                    lancamento.Partidas.Add(partidaOutrosAcrescimos);
                }
                // A positive variation is income and is credited. A negative one is handled as a
                // debit further down.
                if (recebimento.ValorDaVariacaoCambial > 0)
                {
                    var partidaVariacaoCambial = new LancamentoContabilBO.Partida();
                    partidaVariacaoCambial.IdContaContabil = formulario.ClassificacaoVariacaoCambial.IdConta;
                    partidaVariacaoCambial.IdCentroDeCustos = formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto;
                    partidaVariacaoCambial.IdUnidadeDeNegocios = partidaVariacaoCambial.IdCentroDeCustos.HasValue && centrosDeCusto.ContainsKey(partidaVariacaoCambial.IdCentroDeCustos.Value)
                        ? centrosDeCusto[partidaVariacaoCambial.IdCentroDeCustos.Value].IdUnidade
                        : formulario.ClassificacaoVariacaoCambial.IdUnidadeDeNegocio;
                    partidaVariacaoCambial.ValorCredito = recebimento.ValorDaVariacaoCambial;
                    lancamento.Partidas.Add(partidaVariacaoCambial);
                }
                // The current-account debit is added only for a positive received amount.
                if (recebimento.ValorParaRecebimento > 0)
                {
                    var partidaContaContabil = new LancamentoContabilBO.Partida();
                    partidaContaContabil.IdContaContabil = idContaDebito;
                    partidaContaContabil.ValorDebito = recebimento.ValorParaRecebimento;
                    lancamento.Partidas.Add(partidaContaContabil);
                }
                if (recebimento.ValorDosDescontos != 0)
                {
                    var partidaDescontos = new LancamentoContabilBO.Partida();
                    partidaDescontos.IdContaContabil = formulario.ClassificacaoDesconto.IdConta;
                    partidaDescontos.IdCentroDeCustos = formulario.ClassificacaoDesconto.IdCentroDeCusto;
                    partidaDescontos.IdUnidadeDeNegocios = partidaDescontos.IdCentroDeCustos.HasValue && centrosDeCusto.ContainsKey(partidaDescontos.IdCentroDeCustos.Value)
                        ? centrosDeCusto[partidaDescontos.IdCentroDeCustos.Value].IdUnidade
                        : formulario.ClassificacaoDesconto.IdUnidadeDeNegocio;
                    partidaDescontos.ValorDebito = recebimento.ValorDosDescontos;
                    lancamento.Partidas.Add(partidaDescontos);
                }
                if (recebimento.ValorDaVariacaoCambial < 0)
                {
                    var partidaVariacaoCambial = new LancamentoContabilBO.Partida();
                    partidaVariacaoCambial.IdContaContabil = formulario.ClassificacaoVariacaoCambial.IdConta;
                    partidaVariacaoCambial.IdCentroDeCustos = formulario.ClassificacaoVariacaoCambial.IdCentroDeCusto;
                    partidaVariacaoCambial.IdUnidadeDeNegocios = partidaVariacaoCambial.IdCentroDeCustos.HasValue && centrosDeCusto.ContainsKey(partidaVariacaoCambial.IdCentroDeCustos.Value)
                        ? centrosDeCusto[partidaVariacaoCambial.IdCentroDeCustos.Value].IdUnidade
                        : formulario.ClassificacaoVariacaoCambial.IdUnidadeDeNegocio;
                    // The negative variation is debited as a positive value: -3 becomes a debit of
                    // 3, matching the 3 added to Valor above.
                    partidaVariacaoCambial.ValorDebito = -recebimento.ValorDaVariacaoCambial;
                    lancamento.Partidas.Add(partidaVariacaoCambial);
                }
            }
            // Without consolidation, each receipt's entry is saved separately.
            if (!formulario.IsConsolidado)
            {
                new LancamentoContabilRepository().Salva(lancamentos);
                return;
            }
            // The merged entry takes its header from the first per-receipt entry, which shares the
            // single movement, and its value is the sum of all entry values.
            var lancamentoModelo = lancamentos.First();
            var lancamentoMae = new LancamentoContabilBO();
            lancamentoMae.DataReferencia = formulario.DataDeRecebimento;
            lancamentoMae.Historico = lancamentoModelo.Historico;
            lancamentoMae.IdAnoAgricola = lancamentoModelo.IdAnoAgricola;
            lancamentoMae.IdEmpresa = lancamentoModelo.IdEmpresa;
            lancamentoMae.IdOrigem = lancamentoModelo.IdOrigem;
            lancamentoMae.NumeroDocumento = lancamentoModelo.NumeroDocumento;
            lancamentoMae.Origem = "MovimentacaoFinanceira";
            lancamentoMae.Valor = lancamentos.Select(lancamento => lancamento.Valor).Sum();
            lancamentoMae.Partidas = new BindingList<LancamentoContabilBO.Partida>();
             
            foreach (var lancamento in lancamentos)
            {
                // The lines of every per-receipt entry are merged into the single entry by
                // ConsolidaPartidas.
                new LancamentoContabilFacilities().ConsolidaPartidas(lancamentoMae.Partidas, (IList<LancamentoContabilBO.Partida>)lancamento.Partidas);
            }
            new LancamentoContabilRepository().Salva(lancamentoMae);
        }

        /// <summary>
        /// Fetches entries with origin "ContasAReceber" for all given titles in one query, keyed by
        /// IdOrigem. Titles with no match keep their current LancamentoContabil. Two entries with
        /// the same IdOrigem make ToDictionary throw ArgumentException.
        /// </summary>
        private void carregaLancamentosContabeisDiretos(List<ContaAReceber> contasAReceber)
        {
            if (!contasAReceber.Any())
            {
                return;
            }
            var idsContasAReceber = contasAReceber.Select(conta => conta.Id).ToList();
            var lancamentos = new LancamentoContabilRepository().Lista("ContasAReceber", idsContasAReceber).ToDictionary(lancamento => lancamento.IdOrigem);
            foreach (var conta in contasAReceber)
            {
                if (lancamentos.ContainsKey(conta.Id))
                {
                    conta.LancamentoContabil = lancamentos[conta.Id];
                }
            }
        }

        /// <summary>
        /// Fetches the entries of the titles' invoices in one query. Titles of the same invoice
        /// receive the same entry object, carrying the invoice's full value. Titles without
        /// IdFatura are left untouched.
        /// </summary>
        private void carregaLancamentosContabeisDeFaturas(List<ContaAReceber> contasAReceber)
        {
            if (!contasAReceber.Any())
            {
                return;
            }
            var idsFatura = contasAReceber.Where(conta => conta.IdFatura.HasValue).Select(conta => conta.IdFatura.Value).ToList();
            var lancamentos = new LancamentoContabilRepository().Lista("Fatura", idsFatura).ToDictionary(lancamento => lancamento.IdOrigem);
            foreach (var conta in contasAReceber)
            {
                if (conta.IdFatura.HasValue && lancamentos.ContainsKey(conta.IdFatura.Value))
                {
                    conta.LancamentoContabil = lancamentos[conta.IdFatura.Value];
                }
            }
        }

        /// <summary>
        /// Runs one query per title for entries of service notes linked to it. The values of all
        /// these entries are added into a new entry and their lines are merged, with the first
        /// entry supplying the year and company. A title with no linked entries stays without one.
        /// </summary>
        private void carregaLancamentosContabeisDeNotasFiscaisDeServicos(List<ContaAReceber> contasAReceber)
        {
            if (!contasAReceber.Any())
            {
                return;
            }
            foreach (var conta in contasAReceber)
            {
                var lancamentos = new LancamentoContabilRepository().ListaLancamentosDeContaAReceberVinculadasANotasFiscaisDeServicos(conta);
                foreach (var lancamento in lancamentos)
                {
                    if (conta.LancamentoContabil == null)
                    {
                        conta.LancamentoContabil = new LancamentoContabilBO();
                        conta.LancamentoContabil.IdAnoAgricola = lancamento.IdAnoAgricola;
                        conta.LancamentoContabil.IdEmpresa = lancamento.IdEmpresa;
                        conta.LancamentoContabil.Valor = 0;
                    }
                    conta.LancamentoContabil.Valor += lancamento.Valor;
                    new LancamentoContabilFacilities().ConsolidaPartidas(conta.LancamentoContabil.Partidas, (IList<LancamentoContabilBO.Partida>)lancamento.Partidas);
                }
            }
        }

        /// <summary>
        /// Works the same way as the service-note loader, but for service receipts linked to the
        /// title. It runs last in CarregaLancamentosContabeis, so only titles no other source
        /// matched reach it.
        /// </summary>
        private void carregaLancamentosContabeisDeRecibosDeServicos(List<ContaAReceber> contasAReceber)
        {
            if (!contasAReceber.Any())
            {
                return;
            }
            foreach (var conta in contasAReceber)
            {
                var lancamentos = new LancamentoContabilRepository().ListaLancamentosDeContaAReceberVinculadasARecibosDeServicos(conta);
                foreach (var lancamento in lancamentos)
                {
                    if (conta.LancamentoContabil == null)
                    {
                        conta.LancamentoContabil = new LancamentoContabilBO();
                        conta.LancamentoContabil.IdAnoAgricola = lancamento.IdAnoAgricola;
                        conta.LancamentoContabil.IdEmpresa = lancamento.IdEmpresa;
                        conta.LancamentoContabil.Valor = 0;
                    }
                    conta.LancamentoContabil.Valor += lancamento.Valor;
                    new LancamentoContabilFacilities().ConsolidaPartidas(conta.LancamentoContabil.Partidas, (IList<LancamentoContabilBO.Partida>)lancamento.Partidas);
                }
            }
        }

        /// <summary>
        /// Works the same way as the service-note loader, but for debit notes linked to the title,
        /// summing their values and merging their lines into one entry.
        /// </summary>
        private void carregaLancamentosContabeisDeNotasDeDebito(List<ContaAReceber> contasAReceber)
        {
            if (!contasAReceber.Any())
            {
                return;
            }
            foreach (var conta in contasAReceber)
            {
                var lancamentos = new LancamentoContabilRepository().ListaLancamentosDeNotaDeDebito(conta);
                foreach (var lancamento in lancamentos)
                {
                    if (conta.LancamentoContabil == null)
                    {
                        conta.LancamentoContabil = new LancamentoContabilBO();
                        conta.LancamentoContabil.IdAnoAgricola = lancamento.IdAnoAgricola;
                        conta.LancamentoContabil.IdEmpresa = lancamento.IdEmpresa;
                        conta.LancamentoContabil.Valor = 0;
                    }
                    conta.LancamentoContabil.Valor += lancamento.Valor;
                    new LancamentoContabilFacilities().ConsolidaPartidas(conta.LancamentoContabil.Partidas, (IList<LancamentoContabilBO.Partida>)lancamento.Partidas);
                }
            }
        }

        /// <summary>
        /// Handles only titles whose Origem is exactly "NF Saída" and that have an IdOrigem. Their
        /// entries are fetched in one query with origin "Nota Fiscal de Saída" and matched by that
        /// IdOrigem.
        /// </summary>
        private void carregaLancamentosContabeisDeNotasFiscaisDeSaida(List<ContaAReceber> contasAReceber)
        {
            if (!contasAReceber.Any())
            {
                return;
            }
            var idsNFsDeSaida = contasAReceber.Where(conta => conta.Origem == "NF Saída" && conta.IdOrigem.HasValue).Select(conta => conta.IdOrigem.Value).ToList();
            var lancamentos = new LancamentoContabilRepository().Lista("Nota Fiscal de Saída", idsNFsDeSaida).ToDictionary(lancamento => lancamento.IdOrigem);
            foreach (var conta in contasAReceber)
            {
                if (conta.Origem != "NF Saída")
                {
                    continue;
                }
                if (conta.IdOrigem.HasValue && lancamentos.ContainsKey(conta.IdOrigem.Value))
                {
                    conta.LancamentoContabil = lancamentos[conta.IdOrigem.Value];
                }
            }
        }
    }
}
