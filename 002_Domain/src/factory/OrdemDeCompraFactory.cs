namespace Domain.factory
{
    using Domain.bo;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Builds a supplier purchase order from one service-order quote: at most one parts item and
    /// one labour item, plus instalments from a payment-term band.
    /// </summary>
    public class OrdemDeCompraFactory
    {
        public OrdemDeCompraBO Cria(OrdemDeServicoJMKBO ordemDeServico, OrdemDeServicoJMKBO.Orcamento orcamento, int idCliente, ClienteFornecedorBO fornecedor, ItemDeEstoqueBO itemDeEstoquePecas, ItemDeEstoqueBO itemDeEstoqueServicos, FaixaDePrazoDePagamentoBO faixaDePrazos)
        {
            OrdemDeCompraBO oc = new OrdemDeCompraBO() {
                DataDeElaboracao = ordemDeServico.DataDeFaturamento,
                FormaDePagamento = "Não especificado",
                IdCiente = idCliente,
                IdEmpresa = 1,
                IdFornecedor = fornecedor.Id,
                IdMoeda = 1,
                NumeroDoPedido = ordemDeServico.NumeroDaOS.ToString(),
                Paga = false,
                QuantidadeDeItens = 1,
                PrazoDeEntrega = ordemDeServico.PlacaOuIdentificacao,
                Situacao = 1,
                Titulo = ordemDeServico.NomeCentroDeCusto,
                CondicaoDePagamento = "Vide previsão financeira",
                Itens = new List<OrdemDeCompraBO.Item>()
            };
            // A zero or negative parts value adds no item, so the order can end with one item or
            // none.
            if (orcamento.ValorDasPecas > 0)
            {
                OrdemDeCompraBO.Item  item = new OrdemDeCompraBO.Item();
                oc.Itens.Add(item);
                // The rebate is taken as a line discount only when the supplier books rebates as
                // discounts; otherwise it stays 0. Example: parts 1000 + contractual 200 at 5%
                // gives 60.00.
                item.Desconto = fornecedor.FormaDeLancamentoDosRebates != constants.FormasDeLancamentoDeRebates.Desconto ? 0 : decimal.Round((orcamento.ValorDasPecas + ordemDeServico.ValorDescontoContratualPecas) * (fornecedor.PercentagemDeRebateMateriais / 100), 2);
                item.Destino = "Consumo";
                item.IdItemDeEstoque = itemDeEstoquePecas.Id;
                item.IdUnidadeDeMedida = itemDeEstoquePecas.IdUnidade;
                item.NomeDoItem = itemDeEstoquePecas.Nome;
                item.Observacoes = string.Empty;
                // Unit price and gross value include the contractual discount amount, which is
                // also recorded as non-reimbursable.
                item.PrecoUnitario = orcamento.ValorDasPecas + ordemDeServico.ValorDescontoContratualPecas;
                item.Prioridade = "Normal";
                item.Quantidade = 1;
                item.Referencia = orcamento.NumeroDoOrcamento.ToString();
                item.ValorBruto = orcamento.ValorDasPecas + ordemDeServico.ValorDescontoContratualPecas;
                // Example: parts 1000, discount 60, contractual 200 gives a purchase value of
                // 1140.
                item.ValorDaCompra = (orcamento.ValorDasPecas - item.Desconto) + ordemDeServico.ValorDescontoContratualPecas;
                item.ValorUnitarioMedio = item.ValorDaCompra;
                item.ValorNaoReembolsavel = ordemDeServico.ValorDescontoContratualPecas;
                oc.Total += item.ValorDaCompra;
                oc.ValorAtualEmMoedaCorrente += item.ValorDaCompra;
            }
            if (orcamento.ValorDosServicos > 0)
            {
                OrdemDeCompraBO.Item item2 = new OrdemDeCompraBO.Item();
                oc.Itens.Add(item2);
                // Same rule as the parts line, using the supplier's services rebate percentage.
                item2.Desconto = fornecedor.FormaDeLancamentoDosRebates != constants.FormasDeLancamentoDeRebates.Desconto ? 0 : decimal.Round((orcamento.ValorDosServicos + ordemDeServico.ValorDescontoContratualServicos) * (fornecedor.PercentagemDeRebateServicos / 100), 2);
                item2.Destino = "Consumo";
                item2.IdItemDeEstoque = itemDeEstoqueServicos.Id;
                item2.IdUnidadeDeMedida = itemDeEstoqueServicos.IdUnidade;
                item2.NomeDoItem = itemDeEstoqueServicos.Nome;
                item2.Observacoes = string.Empty;
                item2.PrecoUnitario = orcamento.ValorDosServicos + ordemDeServico.ValorDescontoContratualServicos;
                item2.Prioridade = "Normal";
                item2.Quantidade = 1;
                item2.Referencia = orcamento.NumeroDoOrcamento.ToString();
                item2.ValorBruto = orcamento.ValorDosServicos + ordemDeServico.ValorDescontoContratualServicos;
                item2.ValorDaCompra = (orcamento.ValorDosServicos - item2.Desconto) + ordemDeServico.ValorDescontoContratualServicos;
                item2.ValorUnitarioMedio = item2.ValorDaCompra;
                item2.ValorNaoReembolsavel = ordemDeServico.ValorDescontoContratualServicos;
                oc.Total += item2.ValorDaCompra;
                oc.ValorAtualEmMoedaCorrente += item2.ValorDaCompra;
            }
            // These sums overwrite the running totals accumulated above; Total itself keeps the
            // accumulated value.
            oc.ValorBruto = oc.Itens.Sum<OrdemDeCompraBO.Item>(i => i.ValorBruto);
            oc.ValorAtualEmMoedaCorrente = oc.Itens.Sum<OrdemDeCompraBO.Item>(i => i.ValorDaCompra);
            oc.ValorLiquidoEmMoedaCorrente = oc.Itens.Sum<OrdemDeCompraBO.Item>(i => i.ValorDaCompra);
            oc.Parcelas = new List<OrdemDeCompraBO.Parcela>();
            int num = 1;
            foreach (FaixaDePrazoDePagamentoBO.Prazo prazo in faixaDePrazos.Prazos)
            {
                OrdemDeCompraBO.Parcela item3 = new OrdemDeCompraBO.Parcela();
                oc.Parcelas.Add(item3);
                // Due dates count from the order's preparation date, which is the service order's
                // billing date.
                item3.DataVencimento = oc.DataDeElaboracao.AddDays(prazo.DiasDePrazo);
                int num2 = num;
                num = num + 1;
                item3.Numero = num2;
                // Each instalment is rounded to cents on its own, so the parts may not add up to
                // Total. Example: 100.00 in three 33.33% terms gives 33.33 each, 99.99 in all.
                item3.Valor = decimal.Round(oc.Total * (prazo.Percentagem / 100), 2);
            }
            decimal d = oc.Parcelas.Sum(p => p.Valor);
            decimal num5 = oc.Total - d;
            // The rounding remainder goes to the first instalment (the 99.99 example gets +0.01).
            // First() throws when the band has no terms and a remainder is left over.
            if (num5 != 0)
            {
                oc.Parcelas.First<OrdemDeCompraBO.Parcela>().Valor += num5;
            }
            return oc;
        }
    }
}
