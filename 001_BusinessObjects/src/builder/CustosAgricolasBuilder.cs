/*
 * Builds an agricultural cost report for one agricultural year and crop, restricted to the chosen
 * cost centers. Consulta runs a fixed sequence on one CustosAgricolasBO: it loads production and
 * area, fills the header, and builds the detail rows. Each group header is a row with Grau 0,
 * followed by its accounts. It then loads movement and activation amounts, calls Calcula, and
 * optionally filters, reorders and indents the rows. The later steps replace or edit the shared
 * Detalhes list and rely on the Grau 0 header rows and on each account row's
 * GrupoDeOrcamentoAgricola matching its header's NomeConta.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.repository;
using Domain.dto;
using Domain.bo;
using BusinessObjects.dao;
using Domain.entity;
using System.Data.Linq;
using RENRAVO.Infra.TypeExtension;
using System.ComponentModel;

namespace BusinessObjects.builder
{
    public partial class CustosAgricolasBuilder : BuilderBase
    {
        /// <summary>
        /// Each read creates a repository and runs ConsultaMaiorGrau again, so the value is not
        /// cached between uses.
        /// </summary>
        private int MaiorGrau { get { return new ContaContabilRepository().ConsultaMaiorGrau(); } }

        public CustosAgricolasBO Consulta(FiltroDeCustosAgricolasDTO filtro)
        {
            CustosAgricolasBO custosAgricolas = new CustosAgricolasBO();
            carregaProducaoEArea(custosAgricolas, filtro);
            montaCabecalho(custosAgricolas, filtro);
            carregaContas(custosAgricolas, filtro);
            carregaMovimentacao(custosAgricolas, filtro);
            carregaAtivacao(custosAgricolas, filtro);
            // Calcula runs after movement and activation are loaded and before the filter and
            // sort, both of which read ValorTotal.
            custosAgricolas.Calcula();
            if (!filtro.IncluirContasSemMovimentacao)
            {
                removeContasSemMovimentacao(custosAgricolas);
            }
            // Only the exact text "Valor total" triggers sorting; any other value keeps the
            // Classificacao order set in carregaContas.
            if (filtro.Ordem == "Valor total")
            {
                ordenaPorValor(custosAgricolas);
            }
            // Indentation comes last, once all rows are final.
            aplicaRecuo(custosAgricolas);
            return custosAgricolas;
        }

        private void montaCabecalho(CustosAgricolasBO custosAgricolas, FiltroDeCustosAgricolasDTO filtro)
        {
            Table<CentroDeCusto> tCentros = Db.GetTable<CentroDeCusto>();
            List<string> nomesCentrosDeCustos = tCentros.Where(c => filtro.IdsCentrosDeCustos.Contains(c.Id)).Select(c => c.Nome).ToList();
            custosAgricolas.AnoFormatado = new AnoAgricolaRepository().ConsultaAno(filtro.IdAnoAgricola).AnoFormatado;
            custosAgricolas.NomeDaCultura = CulturaDAO.Get(Db, filtro.IdCultura).Caption;
            // More than three centers show as "Diversos"; for two centers named A and B the header
            // reads "A, B".
            custosAgricolas.CentrosDeCustos = nomesCentrosDeCustos.Count > 3 ? "Diversos" : nomesCentrosDeCustos.FromList(", ");
        }

        private void carregaContas(CustosAgricolasBO custosAgricolas, FiltroDeCustosAgricolasDTO filtro)
        {
            custosAgricolas.Detalhes = new BindingList<CustosAgricolasBO.Detalhe>();

            // Every group gets a header row, even one with no accounts: the filter below only
            // admits the first two groups, so "CUSTO TOTAL" always appears as a lone header.
            string[] grupos = new string[] { "CUSTOS VARIAVEIS", "CUSTOS FIXOS", "CUSTO TOTAL" };
            IQueryable<ContaContabilBO> queryContas = new ContaContabilRepository().ListaContas().AsQueryable();
            // Only accounts whose Grau equals the value from MaiorGrau are listed.
            queryContas = queryContas.Where(c => c.Grau == this.MaiorGrau);
            queryContas = queryContas.Where(c => c.GrupoDeOrcamentoAgricola == "CUSTOS VARIAVEIS" || c.GrupoDeOrcamentoAgricola == "CUSTOS FIXOS");
            if (filtro.CriterioDeApuracao == "Apenas custos")
            {
                queryContas = queryContas.Where(c => c.GrupoDoDRE == "CUSTOS");
            }
            ILookup<string, ContaContabilBO> contasPorGrupo = queryContas.ToLookup(c => c.GrupoDeOrcamentoAgricola);
            foreach (string grupo in grupos)
            {
                CustosAgricolasBO.Detalhe detailGroup = new CustosAgricolasBO.Detalhe();
                // Grau 0 marks a header row; the later filter, sort and indent steps all depend on
                // that marker.
                detailGroup.Grau = 0;
                detailGroup.NomeConta = grupo;
                custosAgricolas.Detalhes.Add(detailGroup);
                if (contasPorGrupo.Contains(grupo))
                {
                    List<ContaContabilBO> contas = contasPorGrupo[grupo].OrderBy(c => c.Classificacao).ToList();
                    foreach (ContaContabilBO conta in contas)
                    {
                        CustosAgricolasBO.Detalhe detail = new CustosAgricolasBO.Detalhe();
                        detail.IdConta = conta.Id;
                        detail.Grau = conta.Grau;
                        detail.Natureza = conta.Natureza;
                        detail.NomeConta = string.Format("{0} ({1})", conta.Nome, conta.CodigoReduzido);
                        // Copying the header's name here is what lets ordenaPorValor find this
                        // row's header.
                        detail.GrupoDeOrcamentoAgricola = detailGroup.NomeConta;
                        custosAgricolas.Detalhes.Add(detail);
                    }
                }
            }
        }

        private void carregaAtivacao(CustosAgricolasBO custosAgricolas, FiltroDeCustosAgricolasDTO filtro)
        {
            List<LancamentoContabilBO> lancamentos = new LancamentoContabilRepository().ListaLancamentosDeAtivacaoDeCustos(filtro.IdAnoAgricola, filtro.IdCultura);
            if (!lancamentos.Any())
            {
                return;
            }
            List<LancamentoContabilBO.Partida> partidas = new List<Domain.bo.LancamentoContabilBO.Partida>();
            foreach (var lancamento in lancamentos)
            {
                partidas.AddRange(lancamento.Partidas);
            }
            // Sums debits and credits per account across every entry, counting a missing amount as
            // 0.
            var agrupados = partidas.GroupBy(p => p.IdContaContabil).Select(g => new { IdContaContabil = g.Key, ValorDebitos = g.Sum(p => p.ValorDebito ?? 0), ValorCreditos = g.Sum(p => p.ValorCredito ?? 0) });
            var dicionario = agrupados.ToDictionary(p => p.IdContaContabil);
            foreach (var detail in custosAgricolas.Detalhes)
            {
                // Header rows never set GrupoDeOrcamentoAgricola, so this test skips them and only
                // account rows receive ValorAtivado.
                if (detail.GrupoDeOrcamentoAgricola != null && dicionario.ContainsKey(detail.IdConta))
                {
                    decimal valorDebitos = dicionario[detail.IdConta].ValorDebitos;
                    decimal valorCreditos = dicionario[detail.IdConta].ValorCreditos;
                    // For "DEVEDORA" accounts the sign flips: debits 100 and credits 30 give -70,
                    // while any other nature gives 70.
                    if (detail.Natureza == "DEVEDORA")
                    {
                        valorDebitos = -valorDebitos;
                        valorCreditos = -valorCreditos;
                    }
                    detail.ValorAtivado = valorDebitos - valorCreditos;
                }
            }
        }

        private void aplicaRecuo(CustosAgricolasBO custosAgricolas)
        {
            foreach (var detail in custosAgricolas.Detalhes)
            {
                if (detail.Grau != 0)
                {
                    // Account rows get the string from Complete(6, " ") as a prefix; header rows
                    // stay flush so they stand out.
                    detail.NomeConta = "".Complete(6, " ") + detail.NomeConta;
                }
            }
        }

        private void removeContasSemMovimentacao(CustosAgricolasBO custosAgricolas)
        {
            BindingList<CustosAgricolasBO.Detalhe> novaLista = new BindingList<CustosAgricolasBO.Detalhe>();
            foreach (var detail in custosAgricolas.Detalhes)
            {
                // Header rows are always kept, even when every account below them is removed.
                if (detail.ValorTotal != 0 || detail.ValorAtivado != 0 || detail.Grau == 0)
                {
                    novaLista.Add(detail);
                }
            }
            custosAgricolas.Detalhes = novaLista;
        }

        private void ordenaPorValor(CustosAgricolasBO custosAgricolas)
        {
            BindingList<CustosAgricolasBO.Detalhe> novaLista = new BindingList<CustosAgricolasBO.Detalhe>();
            foreach (var detail in custosAgricolas.Detalhes)
            {
                if (detail.Grau == 0)
                {
                    novaLista.Add(detail);
                    // Rebuilds the list header by header, each followed by its own accounts sorted
                    // by ValorTotal from highest to lowest; "CUSTO TOTAL" gets no accounts.
                    var ordenado = custosAgricolas.Detalhes.Where(d => d.GrupoDeOrcamentoAgricola == detail.NomeConta)
                        .OrderByDescending(d => d.ValorTotal).ToList();
                    foreach (var subConta in ordenado)
                    {
                        novaLista.Add(subConta);
                    }
                }
            }
            custosAgricolas.Detalhes = novaLista;
        }
    }
}
