/*
 * Pays a batch of títulos described by a PagamentoDeTitulosBO and records everything the payment
 * touches. ExecutaPagamento runs the steps in order. It optionally builds payee notifications,
 * then transfers funds under a loan contract when the batch is from a coligada. Next it creates
 * and saves the financial movements with their payment records, then saves the accounting
 * postings. After that it updates the títulos and their exchange-variation postings, and finally
 * sends notifications and writes transaction logs. Most lookups are lazy properties that cache a
 * non-null result in a backing field. One Repositorio instance is shared with the factories and
 * flushed with SubmitChanges between save stages.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.repository;
using Domain.bo;
using Domain.entity;
using Domain.factory;
using Domain.view;

namespace BusinessObjects.service {
    public class PagamentoDeTitulosService {
        private readonly NotificacaoDePagamentoService notificacaoService = new NotificacaoDePagamentoService();
        /// <summary>
        /// Passed to the transfer and movement factories, and ExecutaPagamento calls SubmitChanges
        /// on it after each save stage.
        /// </summary>
        private readonly Repositorio repositorio = new Repositorio();
        /// <summary>
        /// Used only by geraLogs to tag the transaction records.
        /// </summary>
        private readonly string sessionId;
        private readonly PagamentoDeTitulosBO lote;

        public PagamentoDeTitulosService(string sessionId, PagamentoDeTitulosBO lote) {
            this.sessionId = sessionId;
            this.lote = lote;
        }

        private string vertical;

        private string Vertical {
            get {
                // A null parameter value is not cached, so that case queries the parameter again
                // on every read.
                if (vertical != null) return vertical;
                vertical = new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL");
                return vertical;
            }
        }

        private AnoAgricolaBO ano;

        private AnoAgricolaBO Ano {
            get {
                if (ano != null) return ano;
                // For "Agrícola" the current year is used; otherwise the year is looked up or
                // created from the batch's payment date. It is read only while building
                // interest-provision write-offs.
                ano = Vertical == "Agrícola" ? new AnoAgricolaRepository().ConsultaAnoAtual() : new AnoAgricolaRepository().ConsultaOuCriaAno(lote.DataDePagamento);
                return ano;
            }
        }

        private List<ViewProvisaoContabilDeContaAPagar> provisoesContabeis;

        private List<ViewProvisaoContabilDeContaAPagar> ProvisoesContabeis {
            get {
                if (provisoesContabeis != null) return provisoesContabeis;
                provisoesContabeis = new ProvisaoDeContaAPagarRepository().ListaProvisoesDosTitulos(lote.IdsTitulosPagos);
                return provisoesContabeis;
            }
        }

        private List<LancamentoContabilBO> provisoesDeJuros;

        private List<LancamentoContabilBO> ProvisoesDeJuros {
            get {
                if (provisoesDeJuros != null) return provisoesDeJuros;
                // If no payment writes off interest provision, the query is skipped and an empty
                // list is cached. All also returns true for an empty Pagamentos list.
                if (lote.Pagamentos.All(p => p.ValorBaixaProvisaoJuros == 0)) {
                    provisoesDeJuros = new List<LancamentoContabilBO>();
                    return provisoesDeJuros;
                }
                provisoesDeJuros = new LancamentoContabilRepository().Lista("ProvisaoDeJuros", lote.IdsTitulosPagos);
                return provisoesDeJuros;
            }
        }

        private List<CentroDeCusto> centrosDeCustos;

        private List<CentroDeCusto> CentrosDeCustos {
            get {
                if (centrosDeCustos != null) return centrosDeCustos;
                // An empty id list avoids the DAO call and yields an empty list.
                centrosDeCustos = lote.IdsCentrosDeCustos.Any() ? new CentroDeCustoDAO().Lista(lote.IdsCentrosDeCustos) : new List<CentroDeCusto>();
                return centrosDeCustos;
            }
        }

        private ContratoDeMutuoBO contratoDeMutuo;

        private ContratoDeMutuoBO ContratoDeMutuo {
            get {
                // A batch that is not from a coligada gets null without a query. A null contract
                // is not cached, so it is fetched again on the next read.
                if (!lote.IsTitulosDeColigada) return null;
                if (contratoDeMutuo != null) return contratoDeMutuo;
                contratoDeMutuo = new ContratoDeMutuoRepository().ConsultaContrato(lote.IdEmpresaPagadora, lote.IdEmpresa);
                return contratoDeMutuo;
            }
        }

        private bool IsPermitePagamentosDeColigadasSemContratoDeMutuo {
            // Not cached: each read queries the parameter again.
            get { return new ParametroDeSistemaRepository().ValorDeParametroAsBool("UTILIZA_CONTAS_CORRENTES_CORPORATIVAS"); }
        }

        private bool IsNecessarioGerarEmprestimo {
            get {
                // A loan is needed for coligada títulos unless there is no contract and the
                // parameter allows paying without one. Example: coligada, no contract, parameter
                // true → false.
                if (!lote.IsTitulosDeColigada) return false;
                if (ContratoDeMutuo == null && IsPermitePagamentosDeColigadasSemContratoDeMutuo) return false;
                return true;
            }
        }

        public void ExecutaPagamento() {
            List<NotificacaoDePagamentoBO> notificacoes = null;
            if (lote.NotificarFavorecidos) {
                // Origins are set on the batch before GeraNotificacoes receives it, and the
                // generated notifications are linked back to the batch.
                lote.Origens = new ContaAPagarRepository().ListaOrigensDeContasAPagar(lote.IdsTitulosPagos);
                notificacoes = notificacaoService.GeraNotificacoes(lote);
                lote.VinculaNotificacoes(notificacoes);
            }
            
            if (IsNecessarioGerarEmprestimo) {
                var transferencia = new TransferenciaEntreContasFactory().CriaTransferencia(lote, ContratoDeMutuo, repositorio);
                transferencia.Transfere();
            }

            // With a loan, payments are drawn from the contract's payments account instead of the
            // batch's drawn account.
            var idContaSacadaPagamentos = IsNecessarioGerarEmprestimo ? (int)ContratoDeMutuo.IdContaCorrentePagamentos : lote.IdContaSacada;

            var movimentacoes = new MovimentacaoFinanceiraFactory().CriaMovimentacoes(lote, idContaSacadaPagamentos,ProvisoesContabeis, CentrosDeCustos, repositorio);

            // Movements are flushed in their own SubmitChanges before the payment records attached
            // to them are saved and flushed in a second one.
            foreach (var m in movimentacoes) 
                m.Salva(false);
            repositorio.SubmitChanges();

            foreach (var m in movimentacoes)
                foreach (var tituloPago in m.PagamentosDeTitulos)
                    tituloPago.Salva(false);
            repositorio.SubmitChanges();

            var lancamentos = new List<LancamentoContabilBO>();

            foreach (var movimentacao in movimentacoes) {
                // Only movements with a positive interest write-off get provision write-offs.
                // ProvisoesDeJuros and Ano are first read here, so they are queried only when such
                // a movement exists.
                if (movimentacao.PagamentosDeTitulos.Any(p => p.ValorBaixaProvisaoJuros > 0)) {
                    lancamentos.AddRange(
                        new LancamentoContabilFactory().CriaBaixasDeProvisoesDeJuros(
                            movimentacao, lote.TitulosPagos, ProvisoesDeJuros, Ano.Id));
                }
            }

            // Each movement's own posting is appended after the write-offs, and all postings are
            // saved in one call.
            foreach (var movimentacao in movimentacoes) 
                lancamentos.Add(movimentacao.LancamentoContabil);

            new LancamentoContabilRepository().Salva(lancamentos);

            // The exchange-variation step below runs after the títulos are updated and persisted.
            lote.AtualizaTitulos();
            new ContaAPagarDAO().AtualizaContasAPagar(lote.TitulosPagos);
            atualizaContabilizacaoDaVariacaoCambial(lote);
            new ClienteFornecedorRepository().AtualizaEmails(lote.FavorecidosComEmailAlterado);

            // Without AnexarRecibo, null is passed as the receipts when notifications are sent.
            List <Recibo> recibos = lote.AnexarRecibo ? new ReciboService().GeraRecibos(lote, movimentacoes) : null;

            // When no notifications were generated, none are sent, and receipts are
            // still generated beforehand if requested. Transaction logs are written for every
            // batch, after any notifications are sent.
            if (notificacoes != null && notificacoes.Any())
                notificacaoService.EnviaNotificacoes(notificacoes, recibos);

            geraLogs();
        }

        private void geraLogs() {
            // Payments without a movement id are skipped, and Distinct collapses payments sharing
            // a movement. Example: ids 7, 7, null, 9 → [7, 9].
            var idsMovimentacoes = lote.Pagamentos.Where(p => p.IdMovimentacaoFinanceira != null).Select(p => (int)p.IdMovimentacaoFinanceira).
                Distinct().ToArray();
            // Two log records are written: one over the paid título ids and one over the movement
            // ids.
            new TransacaoRealizadaService().Salva(sessionId, "CONTAS A PAGAR", "PAGAMENTO", lote.IdsTitulosPagos.ToArray());
            new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "INCLUSÃO", idsMovimentacoes);
        }

        /// <summary>
        /// Existing exchange-variation postings for these bills are deleted when the batch's total
        /// variation is non-zero or a bill still has unpaid variation. After that, a new posting is
        /// created for every bill whose variation is not yet fully paid.
        /// </summary>
        private void atualizaContabilizacaoDaVariacaoCambial(PagamentoDeTitulosBO lote) {
            // Ids of the paid títulos, used to select which existing variation postings are
            // deleted.
            var idTitulo = lote.TitulosPagos.Select(t => t.Id).ToList();

            var variacao = lote.Pagamentos.Sum(c => c.ValorDaVariacaoCambial);

            // Example: total batch variation 0, but one título has variation 100 with 60 paid →
            // the remainder 40 is non-zero, so deletion still happens.
            if (variacao != 0M || lote.TitulosPagos.Any(t => t.ValorDaVariacaoCambial - t.ValorDaVariacaoCambialPaga != 0))
                new LancamentoContabilRepository().Exclui("Variação cambial de conta a pagar", idTitulo);

            var lancamentos = new List<LancamentoContabilBO>();

            // Uses the same remainder test as the deletion, so every título whose postings were
            // dropped for a remainder gets a new one.
            List<ContaAPagar> titulosComVariacaoNaoContabilizada = lote.TitulosPagos.Where(t => t.ValorDaVariacaoCambial - t.ValorDaVariacaoCambialPaga != 0).ToList();

            if (titulosComVariacaoNaoContabilizada.Any()) {
                new ContasAPagarManager().CarregaLancamentosContabeis(titulosComVariacaoNaoContabilizada, false);

                // Parametrized accounts are loaded once and reused for every título's posting.
                var contas = new ContaContabilRepository().ListaContasParametrizadas();

                foreach (var cp in titulosComVariacaoNaoContabilizada) {
                    var lc = new LancamentoContabilFactory()
                        .CriaLancamentoDeVariacaoCambialARealizar(cp, contas);
                    
                    lancamentos.Add(lc);
                }
            }



            // Salva is called even when the list is empty.
            new LancamentoContabilRepository().Salva(lancamentos);
        }
    }
}
