/*
 * Builds an approved purchase order from a service order's budget, with up to two lines (parts and
 * services) and an installment schedule. Each line's gross value is the budget amount plus the
 * service order's contractual discount; when the supplier posts rebates as a discount, a rounded
 * rebate is taken off that gross value. Order totals are then summed from the lines. Installments
 * are spread from the order's date over the payment terms, and any rounding leftover goes to the
 * first installment.
 */
namespace Domain.factory
{
    using Domain.bo;
    using System.Collections.Generic;
    using System.Linq;

    public class OrdemDeCompraFactory
    {
        /// <summary>
        /// The two stock items supply the id, unit and name of the parts line and the services
        /// line. The faixaDePrazos terms set the installment count, due days and percentages.
        /// </summary>
        public OrdemDeCompraBO Cria(OrdemDeServicoJMKBO ordemDeServico, OrdemDeServicoJMKBO.Orcamento orcamento, int idCliente, ClienteFornecedorBO fornecedor, ItemDeEstoqueBO itemDeEstoquePecas, ItemDeEstoqueBO itemDeEstoqueServicos, FaixaDePrazoDePagamentoBO faixaDePrazos)
        {
            // The order's date is the service order's billing date, and every installment due date
            // below counts from it. The order number is the service order number as text, and the
            // title is the cost-centre name.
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
                Situacao = (int)OrdemDeCompraBO.Situacoes.Aprovada,
                Titulo = ordemDeServico.NomeCentroDeCusto,
                CondicaoDePagamento = "Vide previsão financeira",
                Itens = new List<OrdemDeCompraBO.Item>()
            };
            // A line is added only for a positive amount, so zero or negative parts add no line.
            // With neither amount positive, Itens stays empty and all totals are zero.
            if (orcamento.ValorDasPecas > 0)
            {
                OrdemDeCompraBO.Item  itemDePecas = new OrdemDeCompraBO.Item();
                oc.Itens.Add(itemDePecas);
                // The rebate is non-zero only when the supplier's posting form is Desconto. It
                // applies the materials percentage to the gross amount (parts plus contractual
                // discount) and is rounded to two decimals.
                itemDePecas.Desconto = fornecedor.FormaDeLancamentoDosRebates != constants.FormasDeLancamentoDeRebates.Desconto ? 0 : decimal.Round((orcamento.ValorDasPecas + ordemDeServico.ValorDescontoContratualPecas) * (fornecedor.PercentagemDeRebateMateriais / 100), 2);
                itemDePecas.Destino = "Consumo";
                itemDePecas.IdItemDeEstoque = itemDeEstoquePecas.Id;
                itemDePecas.IdUnidadeDeMedida = itemDeEstoquePecas.IdUnidade;
                itemDePecas.NomeDoItem = itemDeEstoquePecas.Nome;
                itemDePecas.Observacoes = string.Empty;
                itemDePecas.PrecoUnitario = orcamento.ValorDasPecas + ordemDeServico.ValorDescontoContratualPecas;
                itemDePecas.Prioridade = "Normal";
                itemDePecas.Quantidade = 1;
                itemDePecas.Referencia = orcamento.NumeroDoOrcamento.ToString();
                itemDePecas.ValorBruto = orcamento.ValorDasPecas + ordemDeServico.ValorDescontoContratualPecas;
                // Example: parts 1000, contractual discount 100 and a rebate of 55.00 give a gross
                // and unit price of 1100 and a purchase value of (1000 − 55) + 100 = 1045.
                itemDePecas.ValorDaCompra = (orcamento.ValorDasPecas - itemDePecas.Desconto) + ordemDeServico.ValorDescontoContratualPecas;
                itemDePecas.ValorUnitarioMedio = itemDePecas.ValorDaCompra;
                // The contractual discount is also recorded as the line's non-reimbursable part.
                itemDePecas.ValorNaoReembolsavel = ordemDeServico.ValorDescontoContratualPecas;
                oc.Total += itemDePecas.ValorDaCompra;
                oc.ValorAtualEmMoedaCorrente += itemDePecas.ValorDaCompra;
            }
            if (orcamento.ValorDosServicos > 0)
            {
                OrdemDeCompraBO.Item itemDeServicos = new OrdemDeCompraBO.Item();
                oc.Itens.Add(itemDeServicos);
                // Same rule as the parts line, but it uses the supplier's services rebate
                // percentage and the services contractual discount.
                itemDeServicos.Desconto = fornecedor.FormaDeLancamentoDosRebates != constants.FormasDeLancamentoDeRebates.Desconto ? 0 : decimal.Round((orcamento.ValorDosServicos + ordemDeServico.ValorDescontoContratualServicos) * (fornecedor.PercentagemDeRebateServicos / 100), 2);
                itemDeServicos.Destino = "Consumo";
                itemDeServicos.IdItemDeEstoque = itemDeEstoqueServicos.Id;
                itemDeServicos.IdUnidadeDeMedida = itemDeEstoqueServicos.IdUnidade;
                itemDeServicos.NomeDoItem = itemDeEstoqueServicos.Nome;
                itemDeServicos.Observacoes = string.Empty;
                itemDeServicos.PrecoUnitario = orcamento.ValorDosServicos + ordemDeServico.ValorDescontoContratualServicos;
                itemDeServicos.Prioridade = "Normal";
                itemDeServicos.Quantidade = 1;
                itemDeServicos.Referencia = orcamento.NumeroDoOrcamento.ToString();
                itemDeServicos.ValorBruto = orcamento.ValorDosServicos + ordemDeServico.ValorDescontoContratualServicos;
                itemDeServicos.ValorDaCompra = (orcamento.ValorDosServicos - itemDeServicos.Desconto) + ordemDeServico.ValorDescontoContratualServicos;
                itemDeServicos.ValorUnitarioMedio = itemDeServicos.ValorDaCompra;
                itemDeServicos.ValorNaoReembolsavel = ordemDeServico.ValorDescontoContratualServicos;
                oc.Total += itemDeServicos.ValorDaCompra;
                oc.ValorAtualEmMoedaCorrente += itemDeServicos.ValorDaCompra;
            }
            // Totals are taken again from the finished lines. ValorBruto is the gross before
            // rebates, and the current and net values both equal the sum of purchase values, so
            // they match Total.
            oc.ValorBruto = oc.Itens.Sum<OrdemDeCompraBO.Item>(i => i.ValorBruto);
            oc.ValorAtualEmMoedaCorrente = oc.Itens.Sum<OrdemDeCompraBO.Item>(i => i.ValorDaCompra);
            oc.ValorLiquidoEmMoedaCorrente = oc.Itens.Sum<OrdemDeCompraBO.Item>(i => i.ValorDaCompra);
            oc.Parcelas = new List<OrdemDeCompraBO.Parcela>();
            int numeroDaParcela = 1;
            foreach (FaixaDePrazoDePagamentoBO.Prazo prazo in faixaDePrazos.Prazos)
            {
                OrdemDeCompraBO.Parcela parcela = new OrdemDeCompraBO.Parcela();
                oc.Parcelas.Add(parcela);
                // Each due date is the order date plus that term's days, and installments are
                // numbered from 1 in term order.
                parcela.DataVencimento = oc.DataDeElaboracao.AddDays(prazo.DiasDePrazo);
                parcela.Numero = numeroDaParcela++;
                // Each installment is its percentage of Total, rounded to two decimals on its own,
                // so their sum can differ from Total by a few cents.
                parcela.Valor = decimal.Round(oc.Total * (prazo.Percentagem / 100), 2);
            }
            decimal somaDasParcelas = oc.Parcelas.Sum(p => p.Valor);
            // Example: a 1000 total whose three installments each round to 333.33 sums to 999.99,
            // so 0.01 is added to the first, making it 333.34.
            decimal diferencaDeArredondamento = oc.Total - somaDasParcelas;
            if (diferencaDeArredondamento != 0)
            {
                // When Total is nonzero and some cents are left over, the terms must hold at least
                // one entry, because First is called on the installment list.
                oc.Parcelas.First<OrdemDeCompraBO.Parcela>().Valor += diferencaDeArredondamento;
            }
            return oc;
        }
    }
}
