/*
 * Retries stored reading exceptions chosen by id, trying again to turn each one into billables and
 * purchase orders. Reference data is loaded once and passed to the private builders: clients and
 * suppliers grouped by CNPJ, payment-term bands, the parts and services stock items, and origins
 * keyed by client id. Exceptions are split by their Objeto text into service-order, budget and
 * admin-fee passes. Each builder either returns a result or rewrites the exception's description
 * and target fields and returns null. New records are saved first; then still-failing exceptions
 * are updated and resolved ones deleted.
 */
using System.Collections.Generic;
using System.Linq;

using Domain.bo;
using Domain.constants;
using Domain.entity;
using Domain.factory;
using Domain.proxy;
using BusinessObjects.repository;
using Domain.service;

namespace BusinessObjects.service
{
    public class IxverencaoDeExcecoesDORNEVOService : BaseIxverencaoDORNEVOService
    {
        /// <summary>
        /// Shared by the builders to format the CNPJ or CPF placed into exception descriptions.
        /// </summary>
        private readonly FormatadorDeCnpjCpf formatadorDeCnpj = new FormatadorDeCnpjCpf();

        /// <summary>
        /// An exception whose source record or origin can no longer be found goes into neither the
        /// updated nor the resolved list, so it stays stored as it was. The same holds for an
        /// exception whose Objeto matches none of the three texts below.
        /// </summary>
        public void ExecutaReixverencao(IEnumerable<int> idsExcecoes)
        {
            var clientes = carregaClientes();
            var fornecedores = carregaFornecedores();
            var faixasDePrazos = new FaixaDePrazoDePagamentoRepository().ListaFaixas();
            var itemDeEstoquePecas = recuperaItemDeEstoquePecas();
            var itemDeEstoqueServicos = recuperaItemDeEstoqueServicos();
            // ToDictionary throws if two origins share an IdCliente, so each client id may have at
            // most one origin.
            var origens = new ParametrosDeIxverencaoDORNEVORepository()
                .ConsultaParametros()
                .Origens
                .ToDictionary(o => o.IdCliente);

            var faturaveis = new List<Faturavel>();
            var ordens = new List<OrdemDeCompraBO>();
            var excecoesAtuais = new List<ExcecaoDORNEVOProxy>();
            var excecoesResolvidas = new List<ExcecaoDORNEVOProxy>();

            var excecoes = new LeituraDORNEVORepository()
                .ListaExcecoesProxy(idsExcecoes);

            // These Objeto texts must match exactly the ones written when the exception was
            // created, or the exception is never picked up by any pass.
            var excecoesOS = excecoes.Where(e => e.Objeto == "Ordem de serviço").ToList();

            foreach (var excecao in excecoesOS)
            {
                var ordemDeServico = new OrdemDeServicoDORNEVORepository()
                    .ConsultaOrdem(excecao.IdObjeto);

                if (ordemDeServico == null) continue;
                // Only invoiced service orders are billed; an order in any other state keeps its
                // exception unchanged.
                if (ordemDeServico.SituacaoOS != @"Faturada") continue;
                if (!origens.ContainsKey(excecao.IdCliente)) continue;

                var origem = origens[excecao.IdCliente];
                var faturavel = criaFaturavel(excecao, ordemDeServico, clientes, origem);

                // A null billable means no client has the order's empenho CNPJ. criaFaturavel has
                // already rewritten the description, and none of this order's budgets is tried.
                if (faturavel == null)
                {
                    excecoesAtuais.Add(excecao);
                    continue;
                }

                faturaveis.Add(faturavel);

                // Each budget is retried on its own copy of the exception, with Id set to 0 so the
                // copy is not the stored row. The original is still deleted below once the order's
                // billable exists. For example, an order with three budgets where one supplier is
                // unknown gives one billable, two purchase orders, one Id-0 copy sent to
                // AtualizaExcecoes, and the deletion of the original.
                foreach (var orcamento in ordemDeServico.Orcamentos)
                {
                    var excecaoOrcamento = excecao.Clona();
                    excecaoOrcamento.Id = 0;

                    var ordem = criaOrdemDeCompra(excecaoOrcamento, ordemDeServico, orcamento, clientes, fornecedores, faixasDePrazos, itemDeEstoquePecas, itemDeEstoqueServicos);

                    if (ordem == null)
                    {
                        excecoesAtuais.Add(excecaoOrcamento);
                        continue;
                    }

                    ordens.Add(ordem);
                }

                excecoesResolvidas.Add(excecao);
            }

            // Unlike the service-order pass, budgets are not checked for an invoiced order or a
            // configured origin.
            var excecoesOrcamento = excecoes.Where(e => e.Objeto == @"Orçamento").ToList();

            foreach (var excecao in excecoesOrcamento)
            {
                var orcamento = new OrdemDeServicoDORNEVORepository()
                    .ConsultaOrcamento(excecao.IdObjeto);

                // A budget that no longer exists is skipped like a missing order; its exception
                // stays stored unchanged.
                if (orcamento == null) continue;

                var ordemDeServico = new OrdemDeServicoDORNEVORepository()
                    .ConsultaOrdem(orcamento.IdOrdem);

                if (ordemDeServico == null) continue;

                // ILookup returns an empty sequence for an unknown CNPJ, so FirstOrDefault yields
                // null. Among several suppliers with the same CNPJ the lowest Id wins; for
                // example, ids 9 and 4 give 4.
                var fornecedor = fornecedores[orcamento.CnpjDoFornecedor]
                    .OrderBy(f => f.Id)
                    .FirstOrDefault();

                if (fornecedor == null)
                {
                    excecao.Descricao = string.Format(@"Cnpj do fornecedor {0} não encontrado"
                        , formatadorDeCnpj.Formata(orcamento.CnpjDoFornecedor));

                    excecao.Objeto = @"Orçamento";
                    excecao.IdObjeto = orcamento.Id;
                    excecao.NumeroDaOS = orcamento.NumeroDaOS;
                    excecao.NumeroDoOrcamento = orcamento.NumeroDoOrcamento;

                    excecoesAtuais.Add(excecao);
                    continue;
                }

                // A supplier with no rebate launch form set leaves the budget as an exception
                // before any order is built.
                if (string.IsNullOrEmpty(fornecedor.FormaDeLancamentoDosRebates))
                {
                    excecao.Descricao = string.Format(@"Forma de lançamento do rebate não informada para o fornecedor {0}"
                        , formatadorDeCnpj.Formata(fornecedor.CpfCnpj));

                    excecao.Objeto = @"Orçamento";
                    excecao.IdObjeto = orcamento.Id;
                    excecao.NumeroDaOS = orcamento.NumeroDaOS;
                    excecao.NumeroDoOrcamento = orcamento.NumeroDoOrcamento;

                    excecoesAtuais.Add(excecao);
                    continue;
                }

                // criaOrdemDeCompra repeats the supplier lookup and also requires a client for the
                // empenho CNPJ, a rebate percentage and a payment-term band.
                var ordem = criaOrdemDeCompra(excecao, ordemDeServico, orcamento, clientes, fornecedores, faixasDePrazos, itemDeEstoquePecas, itemDeEstoqueServicos);

                if (ordem == null)
                {
                    excecoesAtuais.Add(excecao);
                    continue;
                }

                ordens.Add(ordem);

                // Only suppliers whose rebates are launched by billing also get a rebate billable.
                // The result needs no null check: that overload returns null only in the
                // zero-percentage case, which criaOrdemDeCompra has already rejected for the same
                // supplier found by the same lookup.
                if (fornecedor.FormaDeLancamentoDosRebates == FormasDeLancamentoDeRebates.Faturamento)
                {
                    var faturavel = criaFaturavel(excecao, ordemDeServico, orcamento, fornecedor);

                    faturaveis.Add(faturavel);
                }

                excecoesResolvidas.Add(excecao);
            }

            var excecoesTaxa = excecoes.Where(e => e.Objeto == @"Taxa Adm.").ToList();

            foreach (var excecao in excecoesTaxa)
            {
                var taxaDeAdministracao = new TaxaDeAdministracaoDORNEVORepository()
                    .ConsultaTaxa(excecao.IdObjeto);

                if (taxaDeAdministracao == null) continue;
                // Fees whose client has no origin are skipped and keep their exception as stored.
                if (!origens.ContainsKey(excecao.IdCliente)) continue;

                var origem = origens[excecao.IdCliente];
                var faturavel = criaFaturavel(excecao, taxaDeAdministracao, clientes, origem);

                if (faturavel == null)
                {
                    excecoesAtuais.Add(excecao);
                    continue;
                }

                faturaveis.Add(faturavel);

                excecoesResolvidas.Add(excecao);
            }

            // If either save throws, the exception updates and deletions below do not run, so
            // stored exceptions stay as they were.
            new FaturavelRepository().IncluiFaturaveis(faturaveis);
            new OrdemDeCompraRepository().IncluiOrdens(ordens);

            new LeituraDORNEVORepository().AtualizaExcecoes(excecoesAtuais);
            new LeituraDORNEVORepository().ExcluiExcecoes(excecoesResolvidas);
        }

        /// <summary>
        /// Finds the lowest-Id client for the order's empenho CNPJ and builds the service-order
        /// billable for the given origin. When no client matches, it points the exception back at
        /// the service order, clears the budget number and returns null.
        /// </summary>
        private Faturavel criaFaturavel(ExcecaoDORNEVOProxy excecao, OrdemDeServicoJMKBO ordemDeServico, ILookup<string, ClienteFornecedorBO> clientes, ParametrosDeIxverencaoJMKBO.Origem origem)
        {
            var cliente = clientes[ordemDeServico.CnpjDoOrgaoDoEmpenho]
                .OrderBy(c => c.Id)
                .FirstOrDefault();

            if (cliente == null)
            {
                excecao.Descricao = string.Format(@"Cnpj do órgão do empenho {0} não encontrado"
                    , formatadorDeCnpj.Formata(ordemDeServico.CnpjDoOrgaoDoEmpenho));

                excecao.Objeto = @"Ordem de serviço";
                excecao.IdObjeto = ordemDeServico.Id;
                excecao.NumeroDaOS = ordemDeServico.NumeroDaOS;
                excecao.NumeroDoOrcamento = null;

                return null;
            }

            var faturavel = new FaturavelFactory()
                .Cria(ordemDeServico, origem, origem.IdCliente, cliente.Id);

            return faturavel;
        }

        /// <summary>
        /// Works like the service-order overload but for an admin fee. On failure it sets only the
        /// description, Objeto and IdObjeto, leaving the OS and budget numbers as they were. The
        /// client id is taken from the exception, which equals origem.IdCliente because the origin
        /// was looked up by that id.
        /// </summary>
        private Faturavel criaFaturavel(ExcecaoDORNEVOProxy excecao, TaxaDeAdministracaoDORNEVOEntity taxaDeAdministracao, ILookup<string, ClienteFornecedorBO> clientes, ParametrosDeIxverencaoJMKBO.Origem origem)
        {
            var cliente = clientes[taxaDeAdministracao.CnpjDoOrgaoDoEmpenho]
                .OrderBy(c => c.Id)
                .FirstOrDefault();

            if (cliente == null)
            {
                excecao.Descricao = string.Format(@"Cnpj do órgão do empenho {0} não encontrado"
                    , formatadorDeCnpj.Formata(taxaDeAdministracao.CnpjDoOrgaoDoEmpenho));

                excecao.Objeto = @"Taxa Adm.";
                excecao.IdObjeto = taxaDeAdministracao.Id;
                return null;
            }

            var faturavel = new FaturavelFactory()
                .Cria(taxaDeAdministracao, origem, excecao.IdCliente, cliente.Id);

            return faturavel;
        }

        /// <summary>
        /// Runs four checks in order and returns null at the first failure, after pointing the
        /// exception at the budget with a matching description: client for the empenho CNPJ,
        /// supplier for the budget CNPJ, rebate percentages, then payment-term band. The rebate
        /// check fails only when the launch form is not NaoSeAplica and both percentages are zero,
        /// so materials 0 with services 2.5 passes.
        /// </summary>
        private OrdemDeCompraBO criaOrdemDeCompra(ExcecaoDORNEVOProxy excecao, OrdemDeServicoJMKBO ordemDeServico, OrdemDeServicoJMKBO.Orcamento orcamento, ILookup<string, ClienteFornecedorBO> clientes, ILookup<string, ClienteFornecedorBO> fornecedores, List<FaixaDePrazoDePagamentoBO> faixasDePrazos, ItemDeEstoqueBO itemDeEstoquePecas, ItemDeEstoqueBO itemDeEstoqueServicos)
        {
            var cliente = clientes[ordemDeServico.CnpjDoOrgaoDoEmpenho]
                .OrderBy(c => c.Id)
                .FirstOrDefault();

            if (cliente == null)
            {
                excecao.Descricao = string.Format(@"Cnpj do órgão do empenho {0} não encontrado"
                    , formatadorDeCnpj.Formata(ordemDeServico.CnpjDoOrgaoDoEmpenho));

                excecao.Objeto = @"Orçamento";
                excecao.IdObjeto = orcamento.Id;
                excecao.NumeroDaOS = orcamento.NumeroDaOS;
                excecao.NumeroDoOrcamento = orcamento.NumeroDoOrcamento;

                return null;
            }

            var fornecedor = fornecedores[orcamento.CnpjDoFornecedor]
                .OrderBy(f => f.Id)
                .FirstOrDefault();

            if (fornecedor == null)
            {
                excecao.Descricao = string.Format(@"Cnpj do fornecedor {0} não encontrado"
                    , formatadorDeCnpj.Formata(orcamento.CnpjDoFornecedor));

                excecao.Objeto = @"Orçamento";
                excecao.IdObjeto = orcamento.Id;
                excecao.NumeroDaOS = orcamento.NumeroDaOS;
                excecao.NumeroDoOrcamento = orcamento.NumeroDoOrcamento;

                return null;
            }

            if (fornecedor.FormaDeLancamentoDosRebates != FormasDeLancamentoDeRebates.NaoSeAplica &&
                fornecedor.PercentagemDeRebateMateriais == 0m &&
                fornecedor.PercentagemDeRebateServicos == 0m)
            {
                excecao.Descricao = string.Format(@"Percentagem de rebate sobre materiais e/ou serviços não definida para o fornecedor {0}"
                    , formatadorDeCnpj.Formata(fornecedor.CpfCnpj));

                excecao.Objeto = @"Orçamento";
                excecao.IdObjeto = orcamento.Id;
                excecao.NumeroDaOS = orcamento.NumeroDaOS;
                excecao.NumeroDoOrcamento = orcamento.NumeroDoOrcamento;

                return null;
            }

            // The band is chosen from the budget's parts and service values together with the
            // supplier's rebate percentages; null means no band fits.
            var faixaDePrazos = enquadraNaFaixaDePrazos(orcamento.ValorDasPecas, orcamento.ValorDosServicos, fornecedor.PercentagemDeRebateMateriais, fornecedor.PercentagemDeRebateServicos, faixasDePrazos);

            if (faixaDePrazos == null)
            {
                excecao.Descricao = string.Format(@"Não foi possível enquadrar a OS {0} em nenhuma faixa de prazo de pagamento"
                    , ordemDeServico.NumeroDaOS);

                excecao.Objeto = @"Orçamento";
                excecao.IdObjeto = orcamento.Id;
                excecao.NumeroDaOS = orcamento.NumeroDaOS;
                excecao.NumeroDoOrcamento = orcamento.NumeroDoOrcamento;

                return null;
            }

            var ordem = new OrdemDeCompraFactory()
                .Cria(ordemDeServico, orcamento, excecao.IdCliente, fornecedor, itemDeEstoquePecas, itemDeEstoqueServicos, faixaDePrazos);

            return ordem;
        }

        /// <summary>
        /// Builds the rebate billable for one budget from the supplier's materials and services
        /// percentages, after the same zero-percentage check used for purchase orders.
        /// </summary>
        private Faturavel criaFaturavel(ExcecaoDORNEVOProxy excecao, OrdemDeServicoJMKBO ordemDeServico, OrdemDeServicoJMKBO.Orcamento orcamento, ClienteFornecedorBO fornecedor)
        {
            if (fornecedor.FormaDeLancamentoDosRebates != FormasDeLancamentoDeRebates.NaoSeAplica &&
                fornecedor.PercentagemDeRebateMateriais == 0m &&
                fornecedor.PercentagemDeRebateServicos == 0m)
            {
                excecao.Descricao = string.Format(@"Percentagem de rebate sobre materiais e/ou serviços não definida para o fornecedor {0}"
                    , formatadorDeCnpj.Formata(fornecedor.CpfCnpj));

                excecao.Objeto = @"Orçamento";
                excecao.IdObjeto = orcamento.Id;
                excecao.NumeroDaOS = orcamento.NumeroDaOS;
                excecao.NumeroDoOrcamento = orcamento.NumeroDoOrcamento;

                return null;
            }

            var faturavel = new FaturavelFactory()
                .Cria(ordemDeServico, orcamento, excecao.IdCliente, fornecedor.Id, fornecedor.PercentagemDeRebateMateriais, fornecedor.PercentagemDeRebateServicos);

            return faturavel;
        }
    }
}
