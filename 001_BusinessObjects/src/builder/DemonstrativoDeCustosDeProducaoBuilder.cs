/*
 * Builds a production cost statement for one stock item and a set of cost centers. MontaRelatorio
 * creates a fresh statement in the demonstrativo field and runs a fixed sequence of private steps
 * on it: header, account rows, entries, totals, then optional filtering and reordering, and
 * finally indentation. The account rows form a flat list. Group header rows have Grau 0 and no
 * group, and each account row names its header through GrupoDeOrcamentoAgricola. Totals, filtering
 * and ordering all rely on that name link. The CUSTO TOTAL header is added last, and calcula finds
 * it by that position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public partial class DemonstrativoDeCustosDeProducaoBuilder
    {
        private readonly AppDataContext db = WorkingUnit.GetDb();
        /// <summary>
        /// This field holds the state shared by the build steps. Every MontaRelatorio call replaces
        /// it, so the private methods only work after that assignment.
        /// </summary>
        private DemonstrativoDeCustosDeProducao demonstrativo;


        public DemonstrativoDeCustosDeProducao MontaRelatorio(DemonstrativoDeCustosDeProducao.Filtro filtro)
        {
            this.demonstrativo = new DemonstrativoDeCustosDeProducao();
            
            this.montaCabecalho(filtro);
            this.carregaContas();
            this.carregaLancamentos(filtro);
            // Totals are computed before filtering and ordering. Both of those steps keep every
            // Grau 0 header row, so the computed group values stay in the report.
            this.calcula();

            if (!filtro.IncluirContasSemMovimentacao)
            {
                this.removeContasSemMovimentacao();
            }
            // This is an exact text match. Any other value leaves the accounts of each group in
            // Classificacao order.
            if (filtro.Ordem == "Valor total")
            {
                this.ordenaPorValor();
            }

            this.aplicaRecuo();

            return this.demonstrativo;
        }

        
        private void montaCabecalho(DemonstrativoDeCustosDeProducao.Filtro filtro)
        {
            this.demonstrativo.DocumentHeader = new DemonstrativoDeCustosDeProducao.Header();

            var produto = new ItemDeEstoqueRepository().ConsultaItem(filtro.IdItemDeEstoque);
            var centros = new CentroDeCustoDAO().Lista(filtro.IdsCentrosDeCustosSelecionados);
            var centrosNome = centros.Select(c => c.Nome).ToList();

            // Capacity and production are summed across all selected centers. First() needs at
            // least one center, and the units shown come from that first center only.
            this.demonstrativo.Capacidade = centros.Sum(c => c.Capacidade.Value);
            this.demonstrativo.Producao = centros.Sum(c => c.QuantidadeProduzida.Value);
            this.demonstrativo.UnidadeDeCapacidade = centros.First().NomeDaUnidadeDeMedida;
            this.demonstrativo.UnidadeDeProducao = centros.First().AbreviaturaDaUnidadeDeMedidaDoProduto;
            
            this.demonstrativo.DocumentHeader.NomeDoProduto = produto.Nome;
            this.demonstrativo.DocumentHeader.Capacidade = String.Format("{0} {1}", demonstrativo.Capacidade.ToString("#,##0.00"), demonstrativo.UnidadeDeCapacidade);
            this.demonstrativo.DocumentHeader.Producao = String.Format("{0} {1}", demonstrativo.Producao.ToString("#,##0.00"), demonstrativo.UnidadeDeProducao);
            this.demonstrativo.DocumentHeader.CentrosDeCustos = MyString.FromList(centrosNome, ",");

            this.demonstrativo.DocumentHeader.Descriptions = new Dictionary<string, string>();
            this.demonstrativo.DocumentHeader.Descriptions.Add("Produto:", this.demonstrativo.DocumentHeader.NomeDoProduto);
            this.demonstrativo.DocumentHeader.Descriptions.Add("Capacidade:", this.demonstrativo.DocumentHeader.Capacidade);
            this.demonstrativo.DocumentHeader.Descriptions.Add("Produção:", this.demonstrativo.DocumentHeader.Producao);
            this.demonstrativo.DocumentHeader.Descriptions.Add("Centros de custos:", this.demonstrativo.DocumentHeader.CentrosDeCustos);
        }
        
        private void carregaContas()
        {
            // Only accounts at the deepest grade of the chart are listed, so each account row is a
            // leaf account.
            var maiorGrau = new GrauDeContaContabilDAO().ConsultaMaiorGrau().Grau;
            var grupos = new[] { "CUSTOS VARIAVEIS", "CUSTOS FIXOS", "CUSTO TOTAL" };

            var contasCustos =
                from conta in new ContaContabilRepository().ListaContas()
                where (conta.GrupoDeOrcamentoAgricola == "CUSTOS VARIAVEIS" || conta.GrupoDeOrcamentoAgricola == "CUSTOS FIXOS")
                    && conta.Grau == maiorGrau
                select conta;

            var dict = contasCustos.ToLookup(c => c.GrupoDeOrcamentoAgricola);

            this.demonstrativo.Details = new BindingList<DemonstrativoDeCustosDeProducao.Detail>();
            // The order of this array sets the order of the group headers. CUSTO TOTAL never gets
            // account rows, because the query only selects the other two groups.
            foreach (var grupo in grupos)
            {
                var gruposDeOrcamentoAgricolca = new DemonstrativoDeCustosDeProducao.Detail();
                gruposDeOrcamentoAgricolca.Grau = 0;
                gruposDeOrcamentoAgricolca.NomeConta = grupo;

                this.demonstrativo.Details.Add(gruposDeOrcamentoAgricolca);

                if (dict.Contains(grupo))
                {
                    var contas = dict[grupo].OrderBy(c => c.Classificacao).ToList();

                    foreach (var conta in contas)
                    {
                        var detail = new DemonstrativoDeCustosDeProducao.Detail();
                        detail.IdConta = conta.Id;
                        detail.Grau = conta.Grau;
                        detail.Natureza = conta.Natureza;
                        detail.NomeConta = conta.Nome;
                        // This is the header's name, not an id. calcula and ordenaPorValor find a
                        // header's children by matching this text to the header's NomeConta.
                        detail.GrupoDeOrcamentoAgricola = gruposDeOrcamentoAgricolca.NomeConta;
                        this.demonstrativo.Details.Add(detail);
                    }
                }
            }
        }
        
        private void calcula()
        {
            // Header rows are the only rows with no group set. Each header's ValorTotal grows by
            // the sum of its children's values.
            var pais = this.demonstrativo.Details.Where(detail => detail.GrupoDeOrcamentoAgricola == null);

            foreach (var detail in pais)
            {
                var filhos = this.demonstrativo.Details.Where(detailFilho => detailFilho.GrupoDeOrcamentoAgricola == detail.NomeConta);
                foreach (var filho in filhos)
                {
                    detail.ValorTotal += filho.ValorTotal;
                }
            }

            // This relies on CUSTO TOTAL being the last row, as carregaContas adds it. Its child
            // sum is zero, and it is then set to variable plus fixed.
            var costTotal = this.demonstrativo.Details[this.demonstrativo.Details.Count -1];
            var costVariable = this.demonstrativo.Details.Where(detail => detail.NomeConta == "CUSTOS VARIAVEIS" && detail.GrupoDeOrcamentoAgricola == null).First();
            var costFixed = this.demonstrativo.Details.Where(detail => detail.NomeConta == "CUSTOS FIXOS" && detail.GrupoDeOrcamentoAgricola == null).First();

            costTotal.ValorTotal = costVariable.ValorTotal + costFixed.ValorTotal;

            foreach (var detail in this.demonstrativo.Details)
            {
                // Each ratio is computed only when its divisor is positive; otherwise the field
                // keeps its prior value. Example: ValorTotal 1500 with Capacidade 300 gives 5.00,
                // with Producao 1200 gives 1.250, and with a cost total of 6000 gives 25.00
                // percent.
                if (this.demonstrativo.Capacidade > 0)
                {
                    detail.ValorPorUnidadeDeCapacidade = Math.Round(detail.ValorTotal / this.demonstrativo.Capacidade, 2);
                }
                if (this.demonstrativo.Producao > 0)
                {
                    detail.ValorPorUnidadeProduzida = Math.Round(detail.ValorTotal / this.demonstrativo.Producao, 3);
                }
                if (costTotal.ValorTotal > 0)
                {
                    detail.PercentagemDoCustoTotal = Math.Round(detail.ValorTotal / costTotal.ValorTotal * 100, 2);
                }
            }
        }
        
        private void aplicaRecuo()
        {
            foreach (var detail in this.demonstrativo.Details)
            {
                // Only account rows are indented, so the group headers stay flush. This runs last,
                // after every step that matches rows by NomeConta.
                if (detail.Grau != 0)
                {
                    detail.NomeConta = "".Complete(6, " ") + detail.NomeConta;
                }
            }
        }
        
        private void removeContasSemMovimentacao()
        {
            var details = new BindingList<DemonstrativoDeCustosDeProducao.Detail>();
            foreach (var detail in this.demonstrativo.Details)
            {
                // Header rows are always kept, even at zero. Account rows with a zero ValorTotal
                // are dropped. A new list is built instead of removing items during the loop.
                if (detail.ValorTotal != 0 || detail.Grau == 0)
                {
                    details.Add(detail);
                }
            }

            this.demonstrativo.Details = details;
        }

        private void ordenaPorValor()
        {
            var details = new BindingList<DemonstrativoDeCustosDeProducao.Detail>();

            foreach (var detail in this.demonstrativo.Details)
            {
                // Each header is followed only by its own children. A child whose group matches no
                // header would be left out, which carregaContas never produces.
                if (detail.Grau == 0)
                {
                    details.Add(detail);
                    // OrderByDescending is stable, so children with equal values keep their
                    // Classificacao order.
                    var filhos = this.demonstrativo.Details.Where(d => d.GrupoDeOrcamentoAgricola == detail.NomeConta).OrderByDescending(d => d.ValorTotal).ToList();
                    foreach (var filho in filhos)
                    {
                        details.Add(filho);
                    }
                }
            }

            this.demonstrativo.Details = details;
        }
    }
}
