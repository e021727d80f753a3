/*
 * Imports a bank's collection return file and records its outcome on each detail line. It first
 * loads the receivables, boletos and current account for the file, then checks each line against
 * its boleto's registration status and the bank's occurrence codes, settles the receivables and
 * marks every line left without a message as successful. The file is then stamped with the import
 * date and session user, saved and logged as a transaction. The order matters because the success
 * step only fills messages that validation left empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.entity;
using BusinessObjects.manager;
using Domain.factory;
using Domain.service;

namespace BusinessObjects.service
{
    public class ArquivoDeRetornoDeCobrancaService
    {
        public void ProcessaArquivo(string sessionId, ArquivoDeRetornoDeCobrancaDTO arquivo)
        {
            List<ContaAReceber> contasAReceber = new ContaAReceberDAO().ListaContasAReceber(arquivo);
            List<BoletoBancario> boletos = new BoletoBancarioRepository().ListaBoletos(arquivo);
            // If the account is not found, an exception is thrown; by then the receivables and
            // boletos have already been read, but nothing has been written.
            ContaCorrenteBO contaCorrente =
                new ContaCorrenteRepository().ConsultaConta(arquivo.IdContaCorrente);

            if(contaCorrente == null)
            {
                throw new Exception("Cadastro da conta corrrente não encontrado!");
            }
            
            // Occurrence types depend on the bank code, so the account lookup has to succeed
            // first.
            var tiposDeOcorrencia = new TipoDeOcorrenciaDeCobrancaRepository().ListaTipos(contaCorrente.CodigoDoBanco);

            validaSituacaoDosBoletos(arquivo, boletos, tiposDeOcorrencia);
            // Settlement gets the whole file and receivable list, not the validation messages, so
            // the factory decides which lines become receipts.
            baixaContasAReceber(sessionId, arquivo, contasAReceber);
            atribuiMensagemDeSucesso(arquivo);

            arquivo.DataDaImportacao = DateTime.Today;
            // The user id comes from the session, so the session must still exist at this point.
            arquivo.IdUsuario = SessionController.GetSession(sessionId).Usuario.Id;
            new OcorrenciaDeCobrancaRepository().SalvaArquivo(arquivo);
            new TransacaoRealizadaService().Salva(sessionId, "OCORRÊNCIAS DE COBRANÇA", "IMPORTAÇÃO DE ARQUIVO", arquivo.Id);
        }

        private void validaSituacaoDosBoletos(ArquivoDeRetornoDeCobrancaDTO arquivo, IEnumerable<BoletoBancario> boletos, IEnumerable<TipoDeOcorrenciaDeCobrancaBO> tiposDeOcorrencias)
        {
            // ToDictionary throws if two boletos share a full nosso número, or two occurrence
            // types share a code.
            var boletosPorNossoNumero = boletos.ToDictionary(b => b.NossoNumeroCompleto);
            var tiposPorCodigo = tiposDeOcorrencias.ToDictionary(t => t.CodigoDaOcorrencia);

            foreach (var detalhe in arquivo.Detalhes)
            {
                if (boletosPorNossoNumero.ContainsKey(detalhe.NossoNumero) == false)
                {
                    detalhe.Mensagem = "Boleto não encontrado";
                    continue;
                }

                var boleto = boletosPorNossoNumero[detalhe.NossoNumero];

                if (tiposPorCodigo.ContainsKey(detalhe.CodigoDaOcorrencia) == false)
                {
                    detalhe.Mensagem = "Código de ocorrência desconhecido";
                    continue;
                }

                var tipo = tiposPorCodigo[detalhe.CodigoDaOcorrencia];

                // The type id is recorded even for payment lines, before they skip the status
                // checks.
                detalhe.IdTipo = tipo.Id;

                // Payment lines keep an empty message, so they are later marked "Sucesso".
                if (detalhe.IsPagamento)
                    continue;
                
                // The message depends on both the occurrence meaning and the boleto's current
                // status. For example, "Confirmação de entrada" on a boleto already "Confirmado"
                // gives "Entrada já confirmada", and the same meaning on a "Baixado" boleto gives
                // "Boleto já baixado". A meaning not listed here, or a status not checked, leaves
                // the message empty.
                switch (tipo.Significado)
                {
                    case "Baixa":
                        if (boleto.SituacaoDeRegistro == "Baixado")
                            detalhe.Mensagem = "Boleto já baixado";
                        if (boleto.SituacaoDeRegistro == "Liquidado")
                            detalhe.Mensagem = "Boleto já liquidado";
                        break;
                    case "Confirmação de entrada":
                        if (boleto.SituacaoDeRegistro == "Baixado")
                            detalhe.Mensagem = "Boleto já baixado";
                        if (boleto.SituacaoDeRegistro == "Confirmado")
                            detalhe.Mensagem = "Entrada já confirmada";
                        if (boleto.SituacaoDeRegistro == "Liquidado")
                            detalhe.Mensagem = "Boleto já liquidado";
                        break;
                    case "Liquidação":
                        if (boleto.SituacaoDeRegistro == "Baixado")
                            detalhe.Mensagem = "Boleto já baixado";
                        if (boleto.SituacaoDeRegistro == "Liquidado")
                            detalhe.Mensagem = "Boleto já liquidado";
                        break;
                    case "Rejeição de entrada":
                        if (boleto.SituacaoDeRegistro == "Baixado")
                            detalhe.Mensagem = "Boleto já baixado";
                        if (boleto.SituacaoDeRegistro == "Confirmado")
                            detalhe.Mensagem = "Entrada já confirmada";
                        if (boleto.SituacaoDeRegistro == "Liquidado")
                            detalhe.Mensagem = "Boleto já liquidado";
                        break;
                }
            }
        }

        /// <summary>
        /// The factory groups the file and receivables into receipts. For each receipt the code
        /// saves it, replaces the exchange-variation entries of its titles and logs both the titles
        /// and the financial movements.
        /// </summary>
        private void baixaContasAReceber(string sessionId, ArquivoDeRetornoDeCobrancaDTO arquivo, List<ContaAReceber> contasAReceber)
        {
            List<RecebimentoDeTitulosBO> recebimentos = new RecebimentoDeTitulosFactory().Cria(arquivo, contasAReceber);

            foreach (var recebimento in recebimentos)
            {
                new ContasAReceberManager().SalvaRecebimento(recebimento);
                var idsDosTitulos = recebimento.TitulosRecebidos.Select(t => t.Id).ToArray();
                // Existing exchange-variation entries for these titles are deleted every time,
                // whether or not new ones follow, so stale entries do not remain.
                new LancamentoContabilRepository().Exclui("Variação cambial de conta a receber", idsDosTitulos);
                
                // Only titles whose exchange variation is not zero get a new accounting entry. The
                // parametrized accounts are loaded only when at least one such title exists.
                var titulosRecebidosEmME = recebimento.TitulosRecebidos.Where(t => t.ValorDaVariacaoCambialAReceber != 0).ToList();
                if(titulosRecebidosEmME.Any())
                {
                    var contas = new ContaContabilRepository().ListaContasParametrizadas();
                    List<LancamentoContabilBO> lancamentos = new List<LancamentoContabilBO>();
                    foreach (var tituloRecebidoEmME in titulosRecebidosEmME)
                    {
                        var lancamento = new LancamentoContabilFactory().CriaLancamentoDeVariacaoCambialARealizar(tituloRecebidoEmME, contas);
                        lancamentos.Add(lancamento);
                    }

                    new LancamentoContabilRepository().Salva(lancamentos);
                }

                // Only receipts linked to a financial movement count, and Distinct logs each
                // movement once even if several receipts share it.
                var idsDasMovimentacoes = (from p in recebimento.Recebimentos where p.IdMovimentacaoFinanceira.HasValue select p.IdMovimentacaoFinanceira.Value).Distinct().ToArray();
                new TransacaoRealizadaService().Salva(sessionId, "CONTAS A RECEBER", "RECEBIMENTO", idsDosTitulos);
                new TransacaoRealizadaService().Salva(sessionId, "MOVIMENTAÇÃO FINANCEIRA", "INCLUSÃO", idsDasMovimentacoes);
            }
        }

        private void atribuiMensagemDeSucesso(ArquivoDeRetornoDeCobrancaDTO arquivo)
        {
            foreach (var detalhe in arquivo.Detalhes)
            {
                if (string.IsNullOrEmpty(detalhe.Mensagem))
                    detalhe.Mensagem = "Sucesso";
            }
        }
    }
}
