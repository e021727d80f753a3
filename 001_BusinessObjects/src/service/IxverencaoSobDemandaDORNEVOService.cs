/*
 * Reads service orders and admin fees for every configured origin and turns them into billables
 * and purchase orders. Each record that cannot be converted is recorded as a numbered exception in
 * a per-origin reading. ExecutaIxverencao loads the shared reference data once, calls
 * ixverenOrigem for each origin and adds up the exception counts, then saves the parameters
 * object. Within an origin the checks run in a fixed order, and the first failure for a record
 * adds one exception and moves on. The Objeto texts used match the ones the exception retry
 * service filters on.
 */
using System.Collections.Generic;
using System.Linq;

using BusinessObjects.repository;
using Domain.bo;
using Domain.constants;
using Domain.entity;
using Domain.factory;
using Domain.service;

namespace BusinessObjects.service
{
    public class IxverencaoSobDemandaDORNEVOService : BaseIxverencaoDORNEVOService
    {
        /// <summary>
        /// Returns the total number of exceptions across all origins. With no origins it returns 0
        /// and still saves the parameters.
        /// </summary>
        public int ExecutaIxverencao()
        {
            var clientes = carregaClientes();
            var fornecedores = carregaFornecedores();
            var faixasDePrazos = new FaixaDePrazoDePagamentoRepository().ListaFaixas();
            var itemDeEstoquePecas = recuperaItemDeEstoquePecas();
            var itemDeEstoqueServicos = recuperaItemDeEstoqueServicos();
            var parametrosDeIxverencao = new ParametrosDeIxverencaoDORNEVORepository()
                .ConsultaParametros();
            var numeroDeErros = 0;

            // Each origin persists its own billables, orders and reading inside ixverenOrigem. A
            // failure in a later origin does not undo earlier ones, but it does skip
            // SalvaParametros.
            foreach (var origem in parametrosDeIxverencao.Origens)
            {
                numeroDeErros += ixverenOrigem(origem, clientes, fornecedores, faixasDePrazos, itemDeEstoquePecas, itemDeEstoqueServicos);
            }

            new ParametrosDeIxverencaoDORNEVORepository().SalvaParametros(parametrosDeIxverencao);

            return numeroDeErros;
        }

        /// <summary>
        /// Processes one origin and returns its exception count. Exception numbers come from
        /// numeroDeExcecoes, which is incremented before each CriaExcecao call. The numbers
        /// therefore run 1, 2, 3 across the orders, budgets and fees of this origin and restart for
        /// the next origin.
        /// </summary>
        private int ixverenOrigem(ParametrosDeIxverencaoJMKBO.Origem origem, ILookup<string, ClienteFornecedorBO> clientes, ILookup<string, ClienteFornecedorBO> fornecedores, List<FaixaDePrazoDePagamentoBO> faixasDePrazos, ItemDeEstoqueBO itemDeEstoquePecas, ItemDeEstoqueBO itemDeEstoqueServicos)
        {
            var faturaveis = new List<Faturavel>();
            var ordens = new List<OrdemDeCompraBO>();
            var leituraFactory = new LeituraDORNEVOFactory();
            var formatadorDeCnpj = new FormatadorDeCnpjCpf();
            // The origin's client supplies the CNPJ under which the listed orders are saved.
            var cliente = new ClienteFornecedorRepository().ConsultaClienteFornecedor(origem.IdCliente);
            var leitura = leituraFactory.CriaLeitura(origem.IdCliente, cliente);
            var numeroDeExcecoes = 0;
            var ordemDeServicos = new OrdemDeServicoDORNEVORepository()
                .ListaOrdens(origem);

            // Orders are saved before processing. Afterwards only orders with a positive Id are
            // kept, so an order still without an id after SalvaOrdens is neither counted nor
            // billed.
            if (ordemDeServicos.Any())
            {
                new OrdemDeServicoDORNEVORepository()
                    .SalvaOrdens(cliente.Cnpj, ordemDeServicos);

                ordemDeServicos = ordemDeServicos
                    .Where(o => o.Id > 0)
                    .ToList();
            }

            foreach (var ordemDeServico in ordemDeServicos)
            {
                // Non-invoiced orders are skipped before counting, so NumeroDeOrdensDeServico
                // counts only invoiced orders.
                if (ordemDeServico.SituacaoOS != @"Faturada") continue;
                
                leitura.NumeroDeOrdensDeServico += 1;

                // Lowest-Id client with the order's empenho CNPJ, or null when the lookup has none
                // for it.
                var cobravel = clientes[ordemDeServico.CnpjDoOrgaoDoEmpenho]
                    .OrderBy(c => c.Id)
                    .FirstOrDefault();

                // With no client the whole order is skipped, so none of its budgets is counted in
                // NumeroDeOrcamentos or given a purchase order.
                if (cobravel == null)
                {
                    numeroDeExcecoes++;

                    var mensagemExcecao = string.Format(@"Cnpj do órgão do empenho {0} não encontrado"
                        ,formatadorDeCnpj.Formata(ordemDeServico.CnpjDoOrgaoDoEmpenho));

                    var excecao = leituraFactory.CriaExcecao(numeroDeExcecoes, 
                        @"Ordem de serviço", 
                        ordemDeServico.Id, 
                        ordemDeServico.NumeroDaOS,
                        null,
                        mensagemExcecao);

                    leitura.Excecoes.Add(excecao);
                    continue;
                }

                if (ordemDeServico.SituacaoOS == @"Faturada")
                {
                    var faturavel = new FaturavelFactory()
                        .Cria(ordemDeServico, origem, origem.IdCliente, cobravel.Id);

                    faturaveis.Add(faturavel);
                }

                // The order's billable has already been added, so a failing budget does not remove
                // it. Budget checks run in this order: supplier, rebate launch form, rebate
                // percentages, payment-term band. Only the first failure is recorded.
                foreach (var orcamento in ordemDeServico.Orcamentos)
                {
                    leitura.NumeroDeOrcamentos += 1;

                    var fornecedor = fornecedores[orcamento.CnpjDoFornecedor]
                        .OrderBy(f => f.Id)
                        .FirstOrDefault();

                    if (fornecedor == null)
                    {
                        numeroDeExcecoes++;

                        var mensagemExcecao = string.Format(@"Cnpj do fornecedor {0} não encontrado"
                            , formatadorDeCnpj.Formata(orcamento.CnpjDoFornecedor));

                        var excecao = leituraFactory.CriaExcecao(numeroDeExcecoes,
                            @"Orçamento",
                            orcamento.Id,
                            orcamento.NumeroDaOS,
                            orcamento.NumeroDoOrcamento,
                            mensagemExcecao);

                        leitura.Excecoes.Add(excecao);
                        continue;
                    }

                    if (string.IsNullOrEmpty(fornecedor.FormaDeLancamentoDosRebates))
                    {
                        numeroDeExcecoes++;

                        var mensagemExcecao = string.Format(@"Forma de lançamento do rebate não informada para o fornecedor {0}"
                            , formatadorDeCnpj.Formata(fornecedor.CpfCnpj));

                        var excecao = leituraFactory.CriaExcecao(numeroDeExcecoes,
                            @"Orçamento",
                            orcamento.Id,
                            orcamento.NumeroDaOS,
                            orcamento.NumeroDoOrcamento,
                            mensagemExcecao);

                        leitura.Excecoes.Add(excecao);
                        continue;

                    }

                    // Fails only when the launch form is not NaoSeAplica and both percentages are
                    // zero; for example, materials 1.5 with services 0 passes.
                    if (fornecedor.FormaDeLancamentoDosRebates != FormasDeLancamentoDeRebates.NaoSeAplica &&
                        fornecedor.PercentagemDeRebateMateriais == 0m &&
                        fornecedor.PercentagemDeRebateServicos == 0m)
                    {
                        numeroDeExcecoes++;

                        var mensagemExcecao = string.Format(@"Percentagem de rebate sobre materiais e/ou serviços não definida para o fornecedor {0}"
                            , formatadorDeCnpj.Formata(fornecedor.CpfCnpj));

                        var excecao = leituraFactory.CriaExcecao(numeroDeExcecoes,
                            @"Orçamento",
                            orcamento.Id,
                            orcamento.NumeroDaOS,
                            orcamento.NumeroDoOrcamento,
                            mensagemExcecao);

                        leitura.Excecoes.Add(excecao);
                        continue;
                    }

                    // The band is chosen from the budget values and the supplier percentages; null
                    // means none fits.
                    var faixaDePrazos = enquadraNaFaixaDePrazos(orcamento.ValorDasPecas, orcamento.ValorDosServicos, fornecedor.PercentagemDeRebateMateriais, fornecedor.PercentagemDeRebateServicos, faixasDePrazos);

                    if (faixaDePrazos == null)
                    {
                        numeroDeExcecoes++;

                        var mensagemExcecao = string.Format(@"Não foi possível enquadrar a OS {0} em nenhuma faixa de prazo de pagamento"
                            , ordemDeServico.NumeroDaOS);

                        var excecao = leituraFactory.CriaExcecao(numeroDeExcecoes,
                            @"Orçamento",
                            orcamento.Id,
                            orcamento.NumeroDaOS,
                            orcamento.NumeroDoOrcamento,
                            mensagemExcecao);

                        leitura.Excecoes.Add(excecao);
                        continue;
                    }

                    var ordem = new OrdemDeCompraFactory()
                        .Cria(ordemDeServico, orcamento, origem.IdCliente, fornecedor, itemDeEstoquePecas, itemDeEstoqueServicos, faixaDePrazos);

                    ordens.Add(ordem);

                    // Billing-launched rebates also produce a billable built from the supplier's
                    // two percentages.
                    if (fornecedor.FormaDeLancamentoDosRebates == FormasDeLancamentoDeRebates.Faturamento)
                    {
                        var faturavel = new FaturavelFactory()
                            .Cria(ordemDeServico, orcamento, origem.IdCliente, fornecedor.Id, fornecedor.PercentagemDeRebateMateriais, fornecedor.PercentagemDeRebateServicos);

                        faturaveis.Add(faturavel);
                    }
                }
            }

            // Fees are stored with IncluiTaxas before the loop, so each listed fee is stored
            // whether or not a client is found for it.
            var taxasDeAdministracao = new TaxaDeAdministracaoDORNEVORepository()
                .ListaTaxas(origem);

            new TaxaDeAdministracaoDORNEVORepository()
                .IncluiTaxas(taxasDeAdministracao);

            foreach (var taxaDeAdministracao in taxasDeAdministracao)
            {
                leitura.NumeroDeTaxasDeManutencao += 1;

                var cobravel = clientes[taxaDeAdministracao.CnpjDoOrgaoDoEmpenho]
                    .OrderBy(c => c.Id)
                    .FirstOrDefault();

                if (cobravel == null)
                {
                    numeroDeExcecoes++;

                    var mensagemExcecao = string.Format(@"Cnpj do órgão do empenho {0} não encontrado"
                        ,formatadorDeCnpj.Formata(taxaDeAdministracao.CnpjDoOrgaoDoEmpenho));

                    // Fee exceptions carry no OS or budget number.
                    var excecao = leituraFactory.CriaExcecao(numeroDeExcecoes, 
                        @"Taxa Adm.", 
                        taxaDeAdministracao.Id,
                        null, 
                        null,
                        mensagemExcecao);

                    leitura.Excecoes.Add(excecao);
                    continue;
                }

                var faturavel = new FaturavelFactory()
                    .Cria(taxaDeAdministracao, origem, origem.IdCliente, cobravel.Id);

                faturaveis.Add(faturavel);
            }

            // Billables, orders and then the reading with its counters and exceptions are saved
            // once per origin, after all of its records are processed.
            new FaturavelRepository()
                .IncluiFaturaveis(faturaveis);

            new OrdemDeCompraRepository()
                .IncluiOrdens(ordens);

            new LeituraDORNEVORepository()
                .Inclui(leitura);

            return leitura.Excecoes.Count;
        }
    }
}
