/*
 * Helpers for the derived services: load legal-entity customers and suppliers grouped by Cnpj,
 * resolve two stock items whose ids come from system parameters, and pick a payment-term band from
 * a discounted total. Each helper creates its own repositories, so nothing is cached between calls
 * and each call reads current data.
 */
using System;
using System.Linq;
using BusinessObjects.repository;
using Domain.bo;

namespace BusinessObjects.service
{
    /// <summary>
    /// Shared lookups and parameter-driven items for the purchasing ixverention services that
    /// derive from this class.
    /// </summary>
    public class BaseIxverencaoDORNEVOService
    {
        public static bool EmExecucao = false;

        /// <summary>
        /// Keeps only legal entities whose Cnpj is non-blank and not the fourteen-zero value.
        /// ToLookup groups entries sharing a Cnpj under one key, and a missing key yields an empty
        /// sequence rather than an exception.
        /// </summary>
        protected System.Linq.ILookup<string, ClienteFornecedorBO> carregaClientes()
        {
            var clientes = new ClienteFornecedorRepository().ListaClientes()
                .Where(c => c.Juridica && c.Cnpj != null && c.Cnpj.Trim().Length > 0 && c.Cnpj != "00000000000000");
            return clientes.ToLookup(c => c.Cnpj);
        }

        /// <summary>
        /// Applies the same filter and grouping as carregaClientes to the supplier list.
        /// </summary>
        protected System.Linq.ILookup<string, ClienteFornecedorBO> carregaFornecedores()
        {
            var clientes = new ClienteFornecedorRepository().ListaFornecedores()
                .Where(c => c.Juridica && c.Cnpj != null && c.Cnpj.Trim().Length > 0 && c.Cnpj != "00000000000000");
            return clientes.ToLookup(c => c.Cnpj);
        }

        protected ItemDeEstoqueBO recuperaItemDeEstoquePecas()
        {
            var parametroRepository = new ParametroDeSistemaRepository();
            var itemRepository = new ItemDeEstoqueRepository();
            // A parameter value of 0 counts as not configured. A nonzero id that ConsultaItem
            // cannot find gets its own message, so the user knows which of the two to fix.
            var id = parametroRepository.ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_PECAS");
            if (id == 0)
            {
                throw new Exception("Descrição padrão para ordens de compras de peças não informada na tela de parâmetros!");
            }
            var item = itemRepository.ConsultaItem(id);
            if (item == null)
            {
                throw new Exception("Descrição padrão para ordens de compras de peças não consta no cadastro!");
            }
            return item;
        }

        protected ItemDeEstoqueBO recuperaItemDeEstoqueServicos()
        {
            var parametroRepository = new ParametroDeSistemaRepository();
            var itemRepository = new ItemDeEstoqueRepository();
            // Uses the same two-step check as the parts item, for the services parameter.
            var id = parametroRepository.ValorDeParametroAsInt("DORNEVO_ID_ITEM_DE_ESTOQUE_SERVICOS");
            if (id == 0)
            {
                throw new Exception("Descrição padrão para ordens de compras de serviços não informada na tela de parâmetros!");
            }
            var item = itemRepository.ConsultaItem(id);
            if (item == null)
            {
                throw new Exception("Descrição padrão para ordens de compras de serviços não consta no cadastro!");
            }
            return item;
        }

        protected FaixaDePrazoDePagamentoBO enquadraNaFaixaDePrazos(decimal valorPecas, decimal valorServicos,
            decimal percentagemDeDescontoPecas, decimal percentagemDeDescontoServicos, System.Collections.Generic.IEnumerable<FaixaDePrazoDePagamentoBO> faixasDePrazos)
        {
            // Each discount is rounded to two places with decimal.Round's default midpoint-to-even
            // rule. Example: parts 1000 at 10% gives 100 and services 500 at 5% gives 25, so the
            // net is 1375. With band limits 1000, 2000 and 5000 the 2000 band is returned, and a
            // net above every limit returns null.
            var descontoPecas = decimal.Round(valorPecas * (percentagemDeDescontoPecas / 100), 2);
            var descontoServicos = decimal.Round(valorServicos * (percentagemDeDescontoServicos / 100), 2);
            var valorLiquido = valorPecas + valorServicos - descontoPecas - descontoServicos;
            return faixasDePrazos
                .Where(f => f.ValorLimite >= valorLiquido)
                .OrderBy(f => f.ValorLimite)
                .FirstOrDefault();
        }
    }
}
