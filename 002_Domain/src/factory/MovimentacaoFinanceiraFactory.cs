/*
 * Builds financial movements (MovimentacaoFinanceira and its BO) from receipts of receivable
 * titles, transfers between accounts, payments of payable titles and an already parcelled
 * movement. Each builder fills dates, account, company, nature, payee and a description.
 * Descriptions come from a history template whose bracketed placeholders are replaced per title;
 * when several titles settle together, one brace-delimited block is repeated for each title.
 * Receipt movements carry a single CREDITO partida for the full value, while payment movements get
 * their title payments from PagamentoDeTituloFactory and their accounting entry from
 * LancamentoContabilFactory. The class keeps no state, so each call works only on its arguments
 * and the objects it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.bo;
using Domain.vo;
using RENRAVO.Infra.TypeExtension;
using Domain.service;
using Domain.interfaces;
using Domain.view;

namespace Domain.factory
{
    /// <summary>
    /// Has no fields, and each method returns newly created objects without keeping them, so any
    /// instance can serve any number of calls.
    /// </summary>
    public class MovimentacaoFinanceiraFactory
    {
        /// <summary>
        /// Builds the incoming movement for one received title. The account, date and document
        /// number come from the form, while IdAnoAgricola, the client and the description data come
        /// from the receipt. The whole valor goes into a single credit partida on idContaCredito.
        /// </summary>
        public MovimentacaoFinanceira Cria(RecebimentoDeTitulosBO formulario, RecebimentoDeTitulo recebimento, int idEmpresa, decimal valor, int idContaCredito, string historicoPadrao)
        {
            MovimentacaoFinanceira movimentacao = new MovimentacaoFinanceira();

            // OrigemDaTransacao marks the receipt source, and Origem below gets the fixed text
            // "Contas a receber".
            movimentacao.OrigemDaTransacao = OrigemDaTransacao.RECEBIMENTO_CONTA_A_RECEBER;
            movimentacao.IdEmpresa = idEmpresa;
            movimentacao.IdContaCorrente = formulario.IdContaFavorecida;
            movimentacao.IdAnoAgricola = recebimento.IdAnoAgricola;

            // The receipt date is used both as the movement date and as its due date.
            movimentacao.Data = formulario.DataDeRecebimento;
            movimentacao.DataVencimento = formulario.DataDeRecebimento;

            // Natureza and Situacao are plain strings here. Receipts always pair "ENTRADA" with a
            // "CREDITO" partida, while the transfer builders choose "ENTRADA" or "SAIDA" by
            // direction.
            movimentacao.Natureza = "ENTRADA";
            movimentacao.Valor = valor;
            // Fills the template with this receipt's client, document, parcel, due date and the
            // observations of its Titulo.
            movimentacao.Descricao = montaDescricao(recebimento, historicoPadrao);
            movimentacao.NomeFavorecido = recebimento.NomeDoCliente;
            movimentacao.Origem = "Contas a receber";
            movimentacao.Situacao = "N";

            // The form's bank document number fills both document fields.
            movimentacao.NumeroDoDocumento = formulario.NumeroDoDocumentoBancario;
            movimentacao.NumeroDoDocumentoBancario = formulario.NumeroDoDocumentoBancario;

            movimentacao.IdClienteFornecedor = recebimento.IdCliente;

            // Only the credit side is created, with IdCentroDeCusto and IdUnidadeDeNegocio left
            // null and a value equal to the movement's. For example, a receipt of 500.00 gives one
            // CREDITO partida of 500.00.
            movimentacao.Partidas = new List<PartidaContabil>();
            movimentacao.Partidas.Add(new PartidaContabil { IdContaContabil = idContaCredito, IdCentroDeCusto = null, IdUnidadeDeNegocio = null, Valor = valor, Natureza = "CREDITO" });

            return movimentacao;
        }

        /// <summary>
        /// Builds one incoming movement for several titles received together. valor is used as
        /// given and is not recomputed from the receipts. First is called on recebimentos, so an
        /// empty sequence throws InvalidOperationException.
        /// </summary>
        public MovimentacaoFinanceira Cria(RecebimentoDeTitulosBO formulario, IEnumerable<RecebimentoDeTitulo> recebimentos, int idEmpresa, decimal valor, int idContaCredito, string historicoPadrao)
        {
            MovimentacaoFinanceira movimentacao = new MovimentacaoFinanceira();
            // Counts distinct client ids. For example, receipts from clients 7, 7 and 9 give 2,
            // which switches the payee name and the client id to their several-clients forms.
            int qdeClientesDiferentes = recebimentos.Select(r => r.IdCliente).Distinct().Count();

            movimentacao.OrigemDaTransacao = OrigemDaTransacao.RECEBIMENTO_CONTA_A_RECEBER;
            movimentacao.IdEmpresa = idEmpresa;
            movimentacao.IdContaCorrente = formulario.IdContaFavorecida;
            // IdAnoAgricola is taken from the first receipt only, and the other receipts are not
            // compared with it.
            movimentacao.IdAnoAgricola = recebimentos.First().IdAnoAgricola;

            movimentacao.Data = formulario.DataDeRecebimento;
            movimentacao.DataVencimento = formulario.DataDeRecebimento;

            movimentacao.Natureza = "ENTRADA";
            movimentacao.Valor = valor;
            // Must be set before Descricao, because the description builder receives
            // NomeFavorecido and writes it into [NomeDoCliente]. That puts "CLIENTES DIVERSOS" in
            // the text when more than one client is involved.
            movimentacao.NomeFavorecido = qdeClientesDiferentes > 1 ? "CLIENTES DIVERSOS" : recebimentos.First().NomeDoCliente;
            movimentacao.Descricao = montaDescricao(formulario, movimentacao.NomeFavorecido, recebimentos, historicoPadrao);
            movimentacao.Origem = "Contas a receber";
            movimentacao.Situacao = "N";

            movimentacao.NumeroDoDocumento = formulario.NumeroDoDocumentoBancario;
            movimentacao.NumeroDoDocumentoBancario = formulario.NumeroDoDocumentoBancario;

            // guarda o cliente apenas se só tem um na operação, pois as opções são "todas" e "um cliente específico"
            movimentacao.IdClienteFornecedor = qdeClientesDiferentes > 1 ? 0 : recebimentos.First().IdCliente;

            movimentacao.Partidas = new List<PartidaContabil>();
            movimentacao.Partidas.Add(new PartidaContabil { IdContaContabil = idContaCredito, IdCentroDeCusto = null, IdUnidadeDeNegocio = null, Valor = valor, Natureza = "CREDITO" });

            return movimentacao;
        }

        /// <summary>
        /// Builds the outgoing side of a transfer. The origin account and its company own the
        /// movement, the destination company is the payee, and the repository is handed to the BO
        /// constructor. Both this and CriaMovimentacaoDeEntrada set the same IdTransferencia from
        /// transferencia.Id.
        /// </summary>
        public MovimentacaoFinanceiraBO CriaMovimentacaoDeSaida(TransferenciaEntreContasBO transferencia, IRepositorio repositorio)
        {
            MovimentacaoFinanceiraBO movimentacao = new MovimentacaoFinanceiraBO(repositorio);

            movimentacao.Data = transferencia.Data;
            movimentacao.DataVencimento = transferencia.Data;
            movimentacao.IdAnoAgricola = transferencia.AnoAgricola.Id;
            movimentacao.IdContaCorrente = transferencia.ContaDeOrigem.Id;
            movimentacao.IdEmpresa = transferencia.ContaDeOrigem.IdEmpresa;
            movimentacao.IdTransferencia = transferencia.Id;
            movimentacao.Natureza = "SAIDA";
            movimentacao.NomeFavorecido = transferencia.ContaDeDestino.NomeDaEmpresa;

            movimentacao.Situacao = "N";
            movimentacao.Valor = transferencia.Valor;

            // Picks the description by transfer type. Most texts name the destination account,
            // loan and loan-return texts name the destination company, and the cheque-return text
            // names neither. A type that matches none of these branches assigns nothing in this
            // chain.
            if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaMesmaEmpresa)
            {
                movimentacao.Descricao = string.Format("TRANSFERÊNCIA PARA {0}", transferencia.ContaDeDestino.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaEntreEmpresas)
            {
                movimentacao.Descricao = string.Format("TRANSFERÊNCIA PARA {0} - {1}", transferencia.ContaDeDestino.NomeDaEmpresa, transferencia.ContaDeDestino.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo)
            {
                movimentacao.Descricao = string.Format("EMPRÉSTIMO A {0}", transferencia.ContaDeDestino.NomeDaEmpresa);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeEmprestimo)
            {
                movimentacao.Descricao = string.Format("DEVOLUÇÃO DE EMPRÉSTIMO TOMADO DE {0}", transferencia.ContaDeDestino.NomeDaEmpresa);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Retirada)
            {
                movimentacao.Descricao = string.Format("RETIRADA PARA {0}", transferencia.ContaDeDestino.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Deposito)
            {
                movimentacao.Descricao = string.Format("DEPÓSITO EM {0}", transferencia.ContaDeDestino.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeCheques)
            {
                movimentacao.Descricao = "DEVOLUÇÃO DE CHEQUE(S) DEPOSITADO(S)";
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Aplicacao)
            {
                movimentacao.Descricao = string.Format("APLICAÇÃO EM {0}", transferencia.ContaDeDestino.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Resgate)
            {
                movimentacao.Descricao = string.Format("RESGATE PARA {0}", transferencia.ContaDeDestino.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.PagamentoDeCartao)
            {
                movimentacao.Descricao = string.Format("PAGAMENTO DE FATURA {0}", transferencia.ContaDeDestino.Nome);
            }

            // Free text from the transfer is appended after " - ". For example, "DEPÓSITO EM
            // CAIXA" plus "troco" becomes "DEPÓSITO EM CAIXA - troco".
            if (!string.IsNullOrEmpty(transferencia.Descricao))
            {
                movimentacao.Descricao += " - " + transferencia.Descricao;
            }

            // Truncate runs after the free text is appended, so the 150 limit applies to the
            // combined text.
            movimentacao.Descricao = movimentacao.Descricao.Truncate(150);

            return movimentacao;
        }

        /// <summary>
        /// Mirror of CriaMovimentacaoDeSaida for the receiving side. The destination account and
        /// its company own the movement, the origin company is the payee, and the wording names the
        /// origin instead of the destination.
        /// </summary>
        public MovimentacaoFinanceiraBO CriaMovimentacaoDeEntrada(TransferenciaEntreContasBO transferencia, IRepositorio repositorio)
        {
            MovimentacaoFinanceiraBO movimentacao = new MovimentacaoFinanceiraBO(repositorio);

            movimentacao.Data = transferencia.Data;
            movimentacao.DataVencimento = transferencia.Data;
            movimentacao.IdAnoAgricola = transferencia.AnoAgricola.Id;
            movimentacao.IdContaCorrente = transferencia.ContaDeDestino.Id;
            movimentacao.IdEmpresa = transferencia.ContaDeDestino.IdEmpresa;
            movimentacao.IdTransferencia = transferencia.Id;
            movimentacao.Natureza = "ENTRADA";
            movimentacao.NomeFavorecido = transferencia.ContaDeOrigem.NomeDaEmpresa;

            movimentacao.Situacao = "N";
            movimentacao.Valor = transferencia.Valor;

            // Uses the same type chain as the outgoing side, worded from the receiver's view. For
            // PagamentoDeCartao the text is "RECEBIDO DE" plus the origin account, and for
            // DevolucaoDeCheques it names the origin account.
            if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaMesmaEmpresa)
            {
                movimentacao.Descricao = string.Format("TRANSFERÊNCIA DE {0}", transferencia.ContaDeOrigem.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaEntreEmpresas)
            {
                movimentacao.Descricao = string.Format("TRANSFERÊNCIA DE {0} - {1}", transferencia.ContaDeOrigem.NomeDaEmpresa, transferencia.ContaDeOrigem.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo)
            {
                movimentacao.Descricao = string.Format("EMPRÉSTIMO DE {0}", transferencia.ContaDeOrigem.NomeDaEmpresa);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeEmprestimo)
            {
                movimentacao.Descricao = string.Format("DEVOLUÇÃO DE EMPRÉSTIMO CONCEDIDO A {0}", transferencia.ContaDeOrigem.NomeDaEmpresa);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Retirada)
            {
                movimentacao.Descricao = string.Format("RETIRADA DE {0}", transferencia.ContaDeOrigem.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Deposito)
            {
                movimentacao.Descricao = string.Format("DEPÓSITO DE {0}", transferencia.ContaDeOrigem.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeCheques)
            {
                movimentacao.Descricao = string.Format("DEVOLUÇÃO DE CHEQUE(S) DEPOSITADO(S) NA CONTA {0}", transferencia.ContaDeOrigem.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Aplicacao)
            {
                movimentacao.Descricao = string.Format("APLICAÇÃO DE {0}", transferencia.ContaDeOrigem.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Resgate)
            {
                movimentacao.Descricao = string.Format("RESGATE DE {0}", transferencia.ContaDeOrigem.Nome);
            }
            else if (transferencia.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.PagamentoDeCartao)
            {
                movimentacao.Descricao = string.Format("RECEBIDO DE {0}", transferencia.ContaDeOrigem.Nome);
            }

            if (!string.IsNullOrEmpty(transferencia.Descricao))
            {
                movimentacao.Descricao += " - " + transferencia.Descricao;
            }

            movimentacao.Descricao = movimentacao.Descricao.Truncate(150);

            return movimentacao;
        }

        /// <summary>
        /// Splits a movement into one new MovimentacaoFinanceira per parcel of its Parcelamento.
        /// Each copy keeps the shared fields and gets its parcel's due date and value, plus a
        /// cloned accounting entry recalculated for that value. Throws when Parcelamento is null.
        /// LancamentoContabil must be set, since IdEmpresa and the cloned entry come from it.
        /// </summary>
        public List<MovimentacaoFinanceira> CriaMovimentacaoParcelada(MovimentacaoFinanceira movimentacaoDeOrigem)
        {
            if (movimentacaoDeOrigem.Parcelamento == null) { throw new Exception("A movimentação não é parcelada!"); }

            List<MovimentacaoFinanceira> movimentacoesParceladas = new List<MovimentacaoFinanceira>();

            foreach (ParcelamentoBO.Parcela parcela in movimentacaoDeOrigem.Parcelamento.Parcelas)
            {
                MovimentacaoFinanceira nova = new MovimentacaoFinanceira();
                // The object is added before it is filled; the list holds the reference, so the
                // assignments that follow still appear in the returned list.
                movimentacoesParceladas.Add(nova);

                // IdEmpresa is read from the source's accounting entry, not from the source
                // movement's own IdEmpresa.
                nova.IdEmpresa = movimentacaoDeOrigem.LancamentoContabil.IdEmpresa;
                nova.IdContaCorrente = movimentacaoDeOrigem.IdContaCorrente;
                nova.IdAnoAgricola = movimentacaoDeOrigem.IdAnoAgricola;

                // Every parcel keeps the original Data; only DataVencimento, Valor, Descricao and
                // the entry differ per parcel.
                nova.Data = movimentacaoDeOrigem.Data;

                nova.Natureza = movimentacaoDeOrigem.Natureza;
                nova.NomeFavorecido = movimentacaoDeOrigem.NomeFavorecido;
                nova.Situacao = movimentacaoDeOrigem.Situacao;
                nova.NumeroDoDocumento = movimentacaoDeOrigem.NumeroDoDocumento;
                nova.NumeroDoDocumentoBancario = movimentacaoDeOrigem.NumeroDoDocumentoBancario;
                nova.IdClienteFornecedor = movimentacaoDeOrigem.IdClienteFornecedor;
                nova.IdNotaDeDebito = movimentacaoDeOrigem.IdNotaDeDebito;

                nova.DataVencimento = parcela.Vencimento;
                nova.Valor = parcela.Valor;
                // Appends the parcel number and the total count. For example, "COMPRA" as parcel 2
                // of 3 becomes "COMPRA PARC.2/3".
                nova.Descricao = string.Format("{0} PARC.{1}/{2}", movimentacaoDeOrigem.Descricao, parcela.Numero, movimentacaoDeOrigem.Parcelamento.Parcelas.Count);

                // as partidas contábeis também precisam ser parceladas proporcionalmente...
                nova.LancamentoContabil = movimentacaoDeOrigem.LancamentoContabil.Clone();
                // Valor is set on the cloned entry before RecalculaPartidas, so the recalculation
                // starts from the parcel amount.
                nova.LancamentoContabil.Valor = parcela.Valor;
                new LancamentoContabilFacilities().RecalculaPartidas(nova.LancamentoContabil);
            }

            return movimentacoesParceladas;
        }

        /// <summary>
        /// Turns a batch of title payments into outgoing movements, choosing one of four layouts
        /// from IsConsolidado and whether Parcelamento is null. The layouts are one movement for
        /// all titles, one per parcel for all titles, one per payment, or one per parcel of each
        /// payment. In every layout LancamentoContabilFactory receives the batch's full
        /// TitulosPagos, the provisions, the cost centres and the classification settings. The list
        /// is returned only at the end, so an exception leaves the caller with no movements.
        /// </summary>
        public List<MovimentacaoFinanceiraBO> CriaMovimentacoes(PagamentoDeTitulosBO lote, int idContaCorrente, List<ViewProvisaoContabilDeContaAPagar> provisoesContabeis, List<CentroDeCusto> centrosDeCustos, IRepositorio repositorios)
        {
            List<MovimentacaoFinanceiraBO> movimentacoes = new List<MovimentacaoFinanceiraBO>();

            #region "consolidado e sem parcelamento" -> baixa de todos os títulos selecionados em uma só movimentação

            if (lote.IsConsolidado && lote.Parcelamento == null)
            {
                MovimentacaoFinanceiraBO movimentacao = new MovimentacaoFinanceiraBO(repositorios);

                int qdeFornecedores = lote.Pagamentos.Select(p => p.IdFornecedor).Distinct().Count();

                // IdContaCorrente is set before ContaCorrente is read for IdEmpresa and the due
                // date, and every branch keeps that order.
                movimentacao.IdContaCorrente = idContaCorrente;
                movimentacao.IdEmpresa = movimentacao.ContaCorrente.IdEmpresa;
                movimentacao.IdAnoAgricola = lote.Pagamentos.First().IdAnoAgricola;

                movimentacao.Data = lote.DataDePagamento;
                // The due date comes from the account's ProximoVencimentoComCarencia, given the
                // payment date and 10. The unparcelled branches use this; the parcelled ones take
                // parcel due dates instead.
                movimentacao.DataVencimento = movimentacao.ContaCorrente.ProximoVencimentoComCarencia(lote.DataDePagamento, 10);
                // A cheque number takes precedence, giving for example "CHEQUE 1234". Without one,
                // NumeroDoComprovante is used as is.
                movimentacao.NumeroDoDocumento = string.IsNullOrEmpty(lote.NumeroDoCheque) ? lote.NumeroDoComprovante : "CHEQUE " + lote.NumeroDoCheque;

                movimentacao.Natureza = "SAIDA";
                // The movement value is the sum of all payment values. For example, payments of
                // 100.00 and 250.50 give 350.50.
                movimentacao.Valor = lote.Pagamentos.Sum(c => c.ValorParaPagamento);
                movimentacao.NomeFavorecido = qdeFornecedores > 1 ? "FORNECEDORES DIVERSOS" : lote.Pagamentos.First().NomeDoFornecedor;
                movimentacao.Origem = "Contas a pagar";
                movimentacao.Situacao = "N";

                // guarda o fornecedor apenas se só tem um na operação, pois as opções são "todas" e "um fornecedor específico"
                movimentacao.IdClienteFornecedor = qdeFornecedores > 1 ? 0 : lote.Pagamentos.First().IdFornecedor;

                // Created before the description, because montaDescricao reads each title's
                // document, parcel and due date from these PagamentosDeTitulos.
                movimentacao.PagamentosDeTitulos = new PagamentoDeTituloFactory().CriaPagamentos(
                    lote.Pagamentos,
                    lote.DataDePagamento,
                    lote.FormaDePagamento,
                    lote.IdContaSacada,
                    lote.NumeroDoCheque,
                    lote.NumeroDoComprovante,
                    repositorios);

                // HistoricoPadrao is read from the BO, and an empty template makes this overload
                // throw.
                movimentacao.Descricao = this.montaDescricao(movimentacao.NomeFavorecido, movimentacao.PagamentosDeTitulos, movimentacao.HistoricoPadrao);

                // The accounting entry is built last, once value, payments and description are
                // already set on the movement passed in.
                movimentacao.LancamentoContabil = new LancamentoContabilFactory().CriaBaixaDeContasAPagar(movimentacao,
                                                                                                           lote.TitulosPagos,
                                                                                                           provisoesContabeis,
                                                                                                           centrosDeCustos,
                                                                                                           lote.ClassificacaoDesconto,
                                                                                                           lote.ClassificacaoMulta,
                                                                                                           lote.ClassificacaoJuros,
                                                                                                           lote.ClassificacaoOutrosAcrescimos,
                                                                                                           lote.ClassificacaoVariacaoCambial);

                movimentacoes.Add(movimentacao);
            }

            #endregion

            #region "consolidado e com parcelamento" -> baixa dos títulos em uma movimentação por parcela

            else if (lote.IsConsolidado && lote.Parcelamento != null)
            {
                // Splits the batch before lote.Parcelamento.Parcelas and PagamentosDaParcela are
                // read below.
                lote.DivideEmParcelas();

                foreach (ParcelamentoBO.Parcela parcela in lote.Parcelamento.Parcelas)
                {
                    MovimentacaoFinanceiraBO movimentacao = new MovimentacaoFinanceiraBO(repositorios);

                    // The supplier count is the same for every parcel, so all parcel movements get
                    // the same payee and IdClienteFornecedor.
                    int qdeFornecedores = lote.Pagamentos.Select(p => p.IdFornecedor).Distinct().Count();

                    movimentacao.IdContaCorrente = idContaCorrente;
                    movimentacao.IdEmpresa = movimentacao.ContaCorrente.IdEmpresa;
                    movimentacao.IdAnoAgricola = lote.Pagamentos.First().IdAnoAgricola;

                    movimentacao.Data = lote.DataDePagamento;
                    movimentacao.DataVencimento = parcela.Vencimento;
                    movimentacao.NumeroDoDocumento = string.IsNullOrEmpty(lote.NumeroDoCheque) ? lote.NumeroDoComprovante : "CHEQUE " + lote.NumeroDoCheque;

                    movimentacao.Natureza = "SAIDA";
                    // Here the movement value is the parcel value, not the sum of the payments;
                    // the loop after this one compares the two.
                    movimentacao.Valor = parcela.Valor;
                    movimentacao.NomeFavorecido = qdeFornecedores > 1 ? "FORNECEDORES DIVERSOS" : lote.Pagamentos.First().NomeDoFornecedor;
                    movimentacao.Origem = "Contas a pagar";
                    movimentacao.Situacao = "N";

                    // guarda o fornecedor apenas se só tem um na operação, pois as opções são "todas" e "um fornecedor específico"
                    movimentacao.IdClienteFornecedor = qdeFornecedores > 1 ? 0 : lote.Pagamentos.First().IdFornecedor;

                    movimentacao.PagamentosDeTitulos = new PagamentoDeTituloFactory().CriaPagamentos(
                        lote.PagamentosDaParcela(parcela.Numero),
                        lote.DataDePagamento,
                        lote.FormaDePagamento,
                        lote.IdContaSacada,
                        lote.NumeroDoCheque,
                        lote.NumeroDoComprovante,
                        repositorios);


                    // Each parcel's description lists only that parcel's payments, since
                    // PagamentosDeTitulos was built from PagamentosDaParcela.
                    movimentacao.Descricao = montaDescricao(movimentacao.NomeFavorecido, movimentacao.PagamentosDeTitulos, movimentacao.HistoricoPadrao);

                    movimentacao.LancamentoContabil = new LancamentoContabilFactory().CriaBaixaDeContasAPagar(movimentacao,
                                                                                                               lote.TitulosPagos,
                                                                                                               provisoesContabeis,
                                                                                                               centrosDeCustos,
                                                                                                               lote.ClassificacaoDesconto,
                                                                                                               lote.ClassificacaoMulta,
                                                                                                               lote.ClassificacaoJuros,
                                                                                                               lote.ClassificacaoOutrosAcrescimos,
                                                                                                               lote.ClassificacaoVariacaoCambial);

                    movimentacoes.Add(movimentacao);
                }

                // Each parcel's value must equal the sum of its payments. For example, a parcel of
                // 300.00 holding payments of 100.00 and 150.00 (250.00 in total) throws, asking
                // for each title to be parcelled on its own.
                foreach (ParcelamentoBO.Parcela parcela in lote.Parcelamento.Parcelas)
                {
                    decimal soma = lote.PagamentosDaParcela(parcela.Numero).Sum(p => p.ValorParaPagamento);
                    if (soma != parcela.Valor) { throw new Exception("Não foi possível ajustar o parcelamento aos valores dos pagamentos. É necessário parcelar o pagamento de cada título em separado!"); }
                }
            }

            #endregion

            #region "Não consolidado e sem parcelamento" -> baixa de cada pagamento em uma movimentação

            else if (!lote.IsConsolidado && lote.Parcelamento == null)
            {
                // Creates one movement per payment, with that payment's IdAnoAgricola, supplier
                // and value and a single title payment.
                foreach (PagamentoDeTitulosBO.Pagamento pagamento in lote.Pagamentos)
                {
                    MovimentacaoFinanceiraBO movimentacao = new MovimentacaoFinanceiraBO(repositorios);

                    movimentacao.IdContaCorrente = idContaCorrente;
                    movimentacao.IdEmpresa = movimentacao.ContaCorrente.IdEmpresa;
                    movimentacao.IdAnoAgricola = pagamento.IdAnoAgricola;

                    movimentacao.Data = lote.DataDePagamento;
                    movimentacao.DataVencimento = movimentacao.ContaCorrente.ProximoVencimentoComCarencia(lote.DataDePagamento, 10);
                    movimentacao.NumeroDoDocumento = string.IsNullOrEmpty(lote.NumeroDoCheque) ? lote.NumeroDoComprovante : "CHEQUE " + lote.NumeroDoCheque;

                    movimentacao.Natureza = "SAIDA";
                    movimentacao.Valor = pagamento.ValorParaPagamento;
                    movimentacao.NomeFavorecido = pagamento.NomeDoFornecedor;
                    movimentacao.Origem = "Contas a pagar";
                    movimentacao.Situacao = "N";

                    movimentacao.IdClienteFornecedor = pagamento.IdFornecedor;

                    movimentacao.PagamentosDeTitulos = new List<PagamentoDeTituloBO>() 
                    { 
                        new PagamentoDeTituloFactory().CriaPagamento(
                            pagamento, 
                            lote.DataDePagamento, 
                            lote.FormaDePagamento, 
                            lote.IdContaSacada, 
                            lote.NumeroDoCheque, 
                            lote.NumeroDoComprovante,
                            repositorios)
                    };

                    // Uses the single-payment overload, which replaces placeholders anywhere in
                    // the template instead of repeating a brace block.
                    movimentacao.Descricao = montaDescricao(pagamento, movimentacao.HistoricoPadrao);

                    movimentacao.LancamentoContabil = new LancamentoContabilFactory().CriaBaixaDeContasAPagar(movimentacao,
                                                                                                               lote.TitulosPagos,
                                                                                                               provisoesContabeis,
                                                                                                               centrosDeCustos,
                                                                                                               lote.ClassificacaoDesconto,
                                                                                                               lote.ClassificacaoMulta,
                                                                                                               lote.ClassificacaoJuros,
                                                                                                               lote.ClassificacaoOutrosAcrescimos,
                                                                                                               lote.ClassificacaoVariacaoCambial);
                    movimentacoes.Add(movimentacao);
                }
            }

            #endregion

            #region "não consolidado e com parcelamento"

            else if (!lote.IsConsolidado && lote.Parcelamento != null)
            {
                // Splits before pagamento.Parcelas and lote.Parcelamento.Parcelas are read in the
                // loops below.
                lote.DivideEmParcelas();

                foreach (PagamentoDeTitulosBO.Pagamento pagamento in lote.Pagamentos)
                {
                    // i pairs each of a payment's parcels with the batch parcel at the same
                    // position, for its due date, and restarts at 0 for every payment. For
                    // example, two payments in three parcels give six movements, and each payment
                    // uses the due dates of batch parcels 0, 1 and 2.
                    int i = 0;
                    foreach (PagamentoDeTitulosBO.Pagamento pagParc in pagamento.Parcelas)
                    {
                        MovimentacaoFinanceiraBO movimentacao = new MovimentacaoFinanceiraBO(repositorios);

                        movimentacao.IdContaCorrente = idContaCorrente;
                        movimentacao.IdEmpresa = movimentacao.ContaCorrente.IdEmpresa;
                        movimentacao.IdAnoAgricola = pagamento.IdAnoAgricola;

                        movimentacao.Data = lote.DataDePagamento;
                        movimentacao.DataVencimento = lote.Parcelamento.Parcelas[i].Vencimento;
                        movimentacao.NumeroDoDocumento = string.IsNullOrEmpty(lote.NumeroDoCheque) ? lote.NumeroDoComprovante : "CHEQUE " + lote.NumeroDoCheque;

                        movimentacao.Natureza = "SAIDA";
                        // The value comes from this payment's own parcel, so each title's parcels
                        // carry their own amounts.
                        movimentacao.Valor = pagParc.ValorParaPagamento;
                        movimentacao.NomeFavorecido = pagamento.NomeDoFornecedor;
                        movimentacao.Origem = "Contas a pagar";
                        movimentacao.Situacao = "N";

                        movimentacao.IdClienteFornecedor = pagamento.IdFornecedor;

                        movimentacao.PagamentosDeTitulos = new List<PagamentoDeTituloBO>() 
                        { 
                            new PagamentoDeTituloFactory().CriaPagamento(
                                pagParc, 
                                lote.DataDePagamento, 
                                lote.FormaDePagamento, 
                                lote.IdContaSacada,
                                lote.NumeroDoCheque, 
                                lote.NumeroDoComprovante,
                                repositorios)
                        };

                        // Uses the list overload with a one-item list, so only the brace block is
                        // filled, from this parcel's payment.
                        movimentacao.Descricao = montaDescricao(movimentacao.NomeFavorecido, movimentacao.PagamentosDeTitulos, movimentacao.HistoricoPadrao);

                        movimentacao.LancamentoContabil = new LancamentoContabilFactory().CriaBaixaDeContasAPagar(movimentacao,
                                                                                                                   lote.TitulosPagos,
                                                                                                                   provisoesContabeis,
                                                                                                                   centrosDeCustos,
                                                                                                                   lote.ClassificacaoDesconto,
                                                                                                                   lote.ClassificacaoMulta,
                                                                                                                   lote.ClassificacaoJuros,
                                                                                                                   lote.ClassificacaoOutrosAcrescimos,
                                                                                                                   lote.ClassificacaoVariacaoCambial);

                        movimentacoes.Add(movimentacao);
                        i++; // incrementa o indice para usar a próxima data de vencimento do parcelamento
                    }
                }
            }

            #endregion

            return movimentacoes;
        }

        /// <summary>
        /// Fills the template for one payment. [NomeDoFornecedor], [NumeroDocumento] (null becomes
        /// empty), [NumeroParcela] and [DataVencimento] are replaced wherever they appear, and
        /// braces are simply removed, not repeated.
        /// </summary>
        private string montaDescricao(PagamentoDeTitulosBO.Pagamento pagamento, string historicoPadrao)
        {
            string novaDesc = historicoPadrao
                .Replace("[NomeDoFornecedor]", pagamento.NomeDoFornecedor);

            string d = string.IsNullOrEmpty(pagamento.NumeroDocumento) ? string.Empty : pagamento.NumeroDocumento;
            novaDesc = novaDesc.Replace("[NumeroDocumento]", d);

            // Parcel numbers that mean a single parcel print nothing: "1/1" gives an empty string,
            // while "2/3" gives " PARC.2/3", whose leading space separates it from the text
            // before. Matching is exact, so other spellings such as "1/01" still print.
            List<string> parcelasInvalidas = new List<string>() { "1", "01", "1/1", "01/01" };
            string np = string.IsNullOrEmpty(pagamento.NumeroParcela) || parcelasInvalidas.Contains(pagamento.NumeroParcela) ? string.Empty : " PARC." + pagamento.NumeroParcela;
            novaDesc = novaDesc.Replace("[NumeroParcela]", np);

            // The due date is written as "VENC." followed by the date in dd/MM/yyyy.
            string dv = "VENC." + pagamento.DataVencimento.ToString("dd/MM/yyyy");
            novaDesc = novaDesc.Replace("[DataVencimento]", dv);

            // Braces are dropped and each pair of spaces becomes one, which covers an empty parcel
            // left between two spaces. The text is then trimmed and passed to LimitLength with
            // 150.
            novaDesc = novaDesc.Replace("{", "").Replace("}", "");
            novaDesc = novaDesc.Replace("  ", " ");
            novaDesc = novaDesc.Trim();

            novaDesc = novaDesc.LimitLength(150);

            return novaDesc;
        }

        /// <summary>
        /// Builds one description for several title payments. The text from the first "{" up to,
        /// but not including, the first "}" is the per-title block. The block is filled once per
        /// payment, and the results, joined with ", " by MyString.FromList, replace it.
        /// [NomeDoFornecedor] is replaced once in the whole template. Throws when the template is
        /// null or empty.
        /// </summary>
        private string montaDescricao(string nomeDoFornecedor, IEnumerable<PagamentoDeTituloBO> pagamentos, string historicoPadrao)
        {
            if (string.IsNullOrEmpty(historicoPadrao)) { throw new Exception("Histórico padrão para pagamentos de títulos não encontrado. Verifique a tela de parâmetros do sistema!"); }

            string novaDesc = historicoPadrao;

            // For example, the template "PAGTO [NomeDoFornecedor] {DOC
            // [NumeroDocumento][NumeroParcela]}" gives subText "{DOC
            // [NumeroDocumento][NumeroParcela]". Document 10 in parcel "2/3" and document 11 in
            // parcel "1" yield "{DOC 10 PARC.2/3" and "{DOC 11". After joining and brace removal
            // the text is "PAGTO X DOC 10 PARC.2/3, DOC 11".
            int iIni = historicoPadrao.IndexOf("{");
            int iFim = historicoPadrao.IndexOf("}");
            int dif = iFim - iIni;
            // With no "{", no "}", or "}" before "{", subText is empty. No per-title text is then
            // used, and placeholders outside a block other than [NomeDoFornecedor] stay as
            // written.
            string subText = iIni < 0 || iFim < 0 || dif <= 0 ? string.Empty : historicoPadrao.Substring(iIni, dif);

            List<string> parcelasInvalidas = new List<string>() { "1", "01", "1/1", "01/01" };
            List<string> descricaoDosPagamentos = new List<string>();
            foreach (PagamentoDeTituloBO pagamento in pagamentos)
            {
                string temp = subText;

                string d = string.IsNullOrEmpty(pagamento.NumeroDocumento) ? string.Empty : pagamento.NumeroDocumento;
                temp = temp.Replace("[NumeroDocumento]", d);

                string np = string.IsNullOrEmpty(pagamento.NumeroParcela) || parcelasInvalidas.Contains(pagamento.NumeroParcela) ? string.Empty : " PARC." + pagamento.NumeroParcela;
                temp = temp.Replace("[NumeroParcela]", np);

                string dv = "VENC." + pagamento.DataVencimento.ToString("dd/MM/yyyy");
                temp = temp.Replace("[DataVencimento]", dv);

                descricaoDosPagamentos.Add(temp);
            }

            novaDesc = novaDesc.Replace("[NomeDoFornecedor]", nomeDoFornecedor);
            // The block is replaced only when non-empty, because String.Replace throws
            // ArgumentException for an empty search string.
            if (subText.Length > 0) { novaDesc = novaDesc.Replace(subText, MyString.FromList(descricaoDosPagamentos, ", ")); }

            novaDesc = novaDesc.Replace("{", "").Replace("}", "");
            novaDesc = novaDesc.Replace("  ", " ");
            novaDesc = novaDesc.Trim();

            novaDesc = novaDesc.LimitLength(150);

            return novaDesc;
        }

        /// <summary>
        /// Single-receipt counterpart of the payment filler. It replaces [NomeDoCliente],
        /// [NumeroDocumento], [NumeroParcela], [DataVencimento] and [Observacoes] anywhere in the
        /// template. Observations come from recebimento.Titulo, and null prints as empty.
        /// </summary>
        private string montaDescricao(RecebimentoDeTitulo recebimento, string historicoPadrao)
        {
            string novaDesc = historicoPadrao
                .Replace("[NomeDoCliente]", recebimento.NomeDoCliente);

            string d = string.IsNullOrEmpty(recebimento.NumeroDocumento) ? string.Empty : recebimento.NumeroDocumento;
            novaDesc = novaDesc.Replace("[NumeroDocumento]", d);

            List<string> parcelasInvalidas = new List<string>() { "1", "01", "1/1", "01/01" };
            string np = string.IsNullOrEmpty(recebimento.NumeroParcela) || parcelasInvalidas.Contains(recebimento.NumeroParcela) ? string.Empty : " PARC." + recebimento.NumeroParcela;
            novaDesc = novaDesc.Replace("[NumeroParcela]", np);

            string dv = "VENC." + recebimento.DataVencimento.ToString("dd/MM/yyyy");
            novaDesc = novaDesc.Replace("[DataVencimento]", dv);

            novaDesc = novaDesc.Replace("[Observacoes]", recebimento.Titulo.Observacoes ?? string.Empty);

            novaDesc = novaDesc.Replace("{", "").Replace("}", "");
            novaDesc = novaDesc.Replace("  ", " ");
            novaDesc = novaDesc.Trim();

            novaDesc = novaDesc.LimitLength(150);

            return novaDesc;
        }

        /// <summary>
        /// Multi-receipt counterpart of the list payment filler, writing the given name into
        /// [NomeDoCliente] and repeating the brace block for each receipt. Each receipt's
        /// [Observacoes] comes from the form's TitulosRecebidos entry whose Id equals the receipt's
        /// IdContaAReceber.
        /// </summary>
        private string montaDescricao(RecebimentoDeTitulosBO formulario, string nomeDoCliente, IEnumerable<RecebimentoDeTitulo> recebimentos, string historicoPadrao)
        {
            if (string.IsNullOrEmpty(historicoPadrao)) { throw new Exception("Histórico padrão para recebimentos de títulos não encontrado. Verifique a tela de parâmetros do sistema!"); }

            string novaDesc = historicoPadrao;

            int iIni = historicoPadrao.IndexOf("{");
            int iFim = historicoPadrao.IndexOf("}");
            int dif = iFim - iIni;
            string subText = iIni < 0 || iFim < 0 || dif <= 0 ? string.Empty : historicoPadrao.Substring(iIni, dif);

            List<string> parcelasInvalidas = new List<string>() { "1", "01", "1/1", "01/01" };
            List<string> descricaoDosPagamentos = new List<string>();
            foreach (RecebimentoDeTitulo recebimento in recebimentos)
            {
                string temp = subText;

                string d = string.IsNullOrEmpty(recebimento.NumeroDocumento) ? string.Empty : recebimento.NumeroDocumento;
                temp = temp.Replace("[NumeroDocumento]", d);

                string np = string.IsNullOrEmpty(recebimento.NumeroParcela) || parcelasInvalidas.Contains(recebimento.NumeroParcela) ? string.Empty : " PARC." + recebimento.NumeroParcela;
                temp = temp.Replace("[NumeroParcela]", np);

                string dv = "VENC." + recebimento.DataVencimento.ToString("dd/MM/yyyy");
                temp = temp.Replace("[DataVencimento]", dv);

                // The title is looked up by id in the form's TitulosRecebidos, and a null
                // Observacoes prints as empty.
                ContaAReceber conta = formulario.TitulosRecebidos.Where(t => t.Id == recebimento.IdContaAReceber).FirstOrDefault();
                temp = temp.Replace("[Observacoes]", conta.Observacoes ?? string.Empty);
                
                descricaoDosPagamentos.Add(temp);
            }

            novaDesc = novaDesc.Replace("[NomeDoCliente]", nomeDoCliente);
            // Same guard as the payment version: an empty block is never passed to Replace, which
            // rejects an empty search string.
            if (subText.Length > 0) { novaDesc = novaDesc.Replace(subText, MyString.FromList(descricaoDosPagamentos, ", ")); }

            novaDesc = novaDesc.Replace("{", "").Replace("}", "");
            novaDesc = novaDesc.Replace("  ", " ");
            novaDesc = novaDesc.Trim();

            novaDesc = novaDesc.LimitLength(150);

            return novaDesc;
        }
    }
}
