/*
 * Turns an invoice into accounting entries, with one public method for each kind of invoice
 * content: plain sales, outgoing notes, debit notes and service receipts. Each method first loads
 * and checks the data it needs and throws a plain Exception on any gap. It then looks up an
 * existing entry by a source label and id, or starts a new one, and validates dates.
 * LancamentoContabilFactory fills in the entry, and LancamentoContabilRepository saves it. Sales
 * and outgoing-note invoices yield one entry keyed to the invoice, while debit notes and receipts
 * yield one entry per matching item, saved together. Collaborators are created fresh on every use,
 * and no state is kept between calls.
 */
using Domain.bo;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using Domain.entity;
using System;
using Domain.factory;
using BusinessObjects.manager;

namespace BusinessObjects.service
{
    public class ContabilizadorDeFaturas
    {
        /// <summary>
        /// Builds or rebuilds the single entry tied to the invoice id under the "Fatura" label.
        /// IdFaturaPadrao.Value throws InvalidOperationException when the invoice has no template
        /// id.
        /// </summary>
        public void ContabilizaFaturaDeVendas(FaturaBO fatura)
        {
            var faturaPadrao = new FaturaPadraoManager().Consulta(fatura.IdFaturaPadrao.Value);
            if(faturaPadrao == null)
            {
                throw new Exception("Fatura padrão não cadastrada!");
            }

            var lancamento = new LancamentoContabilRepository().Consulta("Fatura", fatura.Id) ?? new LancamentoContabilBO();
            // A stored entry has Id above zero, and its old reference date is validated before its
            // lines are cleared for rebuilding. A new entry has Id 0 and goes straight to the
            // issue-date check below.
            if (lancamento.Id > 0)
            {
                new LancamentoContabilValidator().Valida(lancamento.DataReferencia.Value);
                lancamento.Partidas.Clear();
            }
            new LancamentoContabilValidator().Valida(fatura.DataDeEmissao);
            var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(fatura.IdCliente);
            // A lookup that returns an object with Id 0 is treated the same as null.
            if(cliente == null || cliente.Id == 0)
            {
                throw new Exception("Cliente não cadastrado!");
            }
            new LancamentoContabilFactory().Monta(lancamento, fatura, faturaPadrao, cliente);
            new LancamentoContabilRepository().Salva(lancamento);
        }

        /// <summary>
        /// Follows the same flow as ContabilizaFaturaDeVendas, with checks added before any entry
        /// is touched. It requires that all items are outgoing notes, that each note is found, and
        /// that delivery confirmation totals equal the gross invoice value.
        /// </summary>
        public void ContabilizaFaturaDeNotasFiscaisDeSaida(FaturaBO fatura)
        {
            var faturaPadrao = new FaturaPadraoManager().Consulta(fatura.IdFaturaPadrao.Value);
            if (faturaPadrao == null)
            {
                throw new Exception("Fatura padrão não cadastrada!");
            }
            // Only outgoing-note items are taken, so an item of any other origin makes the counts
            // differ; duplicate ids are not caught here.
            var idsNotasDeSaida = fatura.Itens.Where(f => f.TipoDeOrigem == "NF DE SAÍDA").Select(f => f.IdOrigem).ToList();
            if(idsNotasDeSaida.Count != fatura.Itens.Count)
            {
                throw new Exception("A fatura deve conter apenas notas fiscais de saída!");
            }
            var notasDeSaida = new NotaFiscalDeSaidaRepository().ListaNotasIdentificadas(idsNotasDeSaida);
            // For example, asking for 3 ids and getting 2 notes back throws here.
            if(notasDeSaida.Count != idsNotasDeSaida.Count)
            {
                throw new Exception("Notas fiscais de saída não localizadas!");
            }
            var confirmacoesDeEntrega = new ConfirmacaoDeEntregaRepository().ListaConfirmacoes(idsNotasDeSaida);
            var valorTotalConfirmacoes = confirmacoesDeEntrega.Sum(c => c.ValorTotalEntrada);
            // Uses exact equality, so confirmations summing 999.99 against a gross value of
            // 1000.00 throw. An empty confirmation list sums to 0 and passes only when the gross
            // value is zero.
            if(valorTotalConfirmacoes != fatura.ValorTotalBruto)
            {
                throw new Exception("Valor da fatura difere dos valores das confirmações de entrega!");
            }
            var lancamento = new LancamentoContabilRepository().Consulta("Fatura", fatura.Id) ?? new LancamentoContabilBO();
            if (lancamento.Id > 0)
            {
                new LancamentoContabilValidator().Valida(lancamento.DataReferencia.Value);
                lancamento.Partidas.Clear();
            }
            new LancamentoContabilValidator().Valida(fatura.DataDeEmissao);

            var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(fatura.IdCliente);
            if (cliente == null || cliente.Id == 0)
            {
                throw new Exception("Cliente não cadastrado!");
            }
            // The factory also receives the notes and the confirmations.
            new LancamentoContabilFactory().Monta(lancamento, fatura, notasDeSaida, confirmacoesDeEntrega, faturaPadrao, cliente);
            new LancamentoContabilRepository().Salva(lancamento);
        }

        /// <summary>
        /// Creates one entry for each "NOTA DE DÉBITO" item, keyed by the item's source id under
        /// the "NotaDeDebito" label. The parameterised account id is passed on as idDebito. Items
        /// of any other kind are skipped silently.
        /// </summary>
        public void ContabilizaNotasDeDebito(FaturaBO faturaBO)
        {
            var contaDeDespesasReembolsar = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_DESPESAS_A_REEMBOLSAR");
            if(contaDeDespesasReembolsar == null)
            {
                throw new Exception("Conta de despesas a reembolsar não parâmetrizada!");
            }
            var idDebito = contaDeDespesasReembolsar.Id;
            var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(faturaBO.IdCliente);
            // A client with no linked account id stops the whole run before any entry is built.
            var idContaCliente = cliente.IdContaCliente ?? throw new Exception("Cliente sem vinculação a conta contábil. Verificar cadastro!");
            // The year id is resolved once from the issue date and reused for every item.
            var idAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(faturaBO.DataDeEmissao).Id;
            var lancamentos = new List<LancamentoContabilBO>();
            foreach (var item in faturaBO.Itens)
            {
                if(item.TipoDeOrigem != "NOTA DE DÉBITO")
                {
                    continue;
                }
                var lancamento = new LancamentoContabilRepository().Consulta("NotaDeDebito", item.IdOrigem) ?? new LancamentoContabilBO();
                if (lancamento.Id > 0)
                {
                    new LancamentoContabilValidator().Valida(lancamento.DataReferencia.Value);
                    lancamento.Partidas.Clear();
                }
                // The issue date is validated again for each item, although it is the same for all
                // of them.
                new LancamentoContabilValidator().Valida(faturaBO.DataDeEmissao);
                new LancamentoContabilFactory().Monta(lancamento, faturaBO, item, idAnoAgricola, idContaCliente, idDebito);
                lancamentos.Add(lancamento);
            }
            // Entries are saved in one call only after every item has passed, so a throw on any
            // item leaves all of them unsaved.
            new LancamentoContabilRepository().Salva(lancamentos);
        }

        /// <summary>
        /// Creates one entry per "RECIBO DE SERVIÇOS" item. The discounts account is required only
        /// when at least one receipt has a nonzero discount; otherwise id 0 is passed to the
        /// factory.
        /// </summary>
        public void ContabilizaRecibosDeServicos(FaturaBO faturaBO)
        {
            var idAnoAgricola = new AnoAgricolaRepository().ConsultaOuCriaAno(faturaBO.DataDeEmissao).Id;
            var idsRecibos = faturaBO.Itens.Where(i => i.TipoDeOrigem == "RECIBO DE SERVIÇOS").Select(i => i.IdOrigem).ToList();
            // Keys the receipts by Id so that each item can find its receipt below. ToDictionary
            // throws if the returned list holds two receipts with the same Id.
            var recibos = new ReciboDeServicosRepository().Lista(idsRecibos).ToDictionary<ReciboDeServicos, int>(r => r.Id);
            int idContaContabilDebitoDescontos = 0;
            // For example, receipts with discounts of 0.00, 5.00 and 0.00 give a count of 1, so
            // the account lookup runs.
            int quantidadeRecibos = recibos.Values.Where(r => r.ValorDoDesconto != 0.00M).Count();
            if(quantidadeRecibos > 0)
            {
                var contaDebitoDescontos = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_DESCONTOS_CONCEDIDOS");
                if(contaDebitoDescontos == null)
                {
                    throw new Exception("Conta contábil para débito de descontos concedidos não encontrada!");
                }
                idContaContabilDebitoDescontos = contaDebitoDescontos.Id;

            }
            var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(faturaBO.IdCliente);
            var idContaContabilClienteCredito = cliente.IdContaCliente ?? throw new Exception("Conta contábil do cliente não encontrada!");
            var lancamentos = new List<LancamentoContabilBO>();
            foreach(var item in faturaBO.Itens)
            {
                if(item.TipoDeOrigem != "RECIBO DE SERVIÇOS")
                {
                    continue;
                }
                // Any receipt id that the repository did not return throws with that id, e.g.
                // "Recibo 42 não localizado!".
                if(!recibos.ContainsKey(item.IdOrigem))
                {
                    throw new Exception(String.Format("Recibo {0} não localizado!", item.IdOrigem));
                }
                var recibo = recibos[item.IdOrigem];
                // As with the other kinds, an existing receipt entry is period-validated and
                // its lines are cleared before being rebuilt.
                var lancamento = new LancamentoContabilRepository().Consulta("Recibo de Serviços", item.IdOrigem) ?? new LancamentoContabilBO();
                if (lancamento.Id > 0)
                {
                    new LancamentoContabilValidator().Valida(lancamento.DataReferencia.Value);
                    lancamento.Partidas.Clear();
                }
                new LancamentoContabilValidator().Valida(faturaBO.DataDeEmissao);
                new LancamentoContabilFactory().Monta(lancamento, faturaBO, item, recibo, idAnoAgricola, idContaContabilClienteCredito, idContaContabilDebitoDescontos);
                lancamentos.Add(lancamento);
            }
            // As with debit notes, all receipt entries are saved together once the loop finishes.
            new LancamentoContabilRepository().Salva(lancamentos);
        }
    }
}
