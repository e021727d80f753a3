/*
 * Assembles the expenses-by-cost-center report from a filter. MontaRelatorio stores the filter and
 * a fresh report in instance fields, and its steps share them: fill the header, run
 * carregaDetalhes, sort the rows by total, then append a totals row. This order matters because
 * calculaTotais adds the TOTAL row after sorting, so that row stays last and is excluded from the
 * sort.
 */
using System;
using System.Linq;
using Domain.bo;
using BusinessObjects.repository;
using BusinessObjects.dataContext;
using BusinessObjects.dao;
using RENRAVO.Infra.TypeExtension;
using System.ComponentModel;

namespace BusinessObjects.builder
{
    public partial class RelatorioDeDespesasPorCentroDeCustosBuilder
    {
        private readonly BusinessObjects.dataContext.AppDataContext db = BusinessObjects.dataContext.WorkingUnit.GetDb();

        Domain.bo.RelatorioDeDespesasPorCentroDeCustos.Filtro filtro;

        Domain.bo.RelatorioDeDespesasPorCentroDeCustos relatorio;

        public Domain.bo.RelatorioDeDespesasPorCentroDeCustos MontaRelatorio(Domain.bo.RelatorioDeDespesasPorCentroDeCustos.Filtro filtro)
        {
            this.filtro = filtro;
            this.relatorio = new Domain.bo.RelatorioDeDespesasPorCentroDeCustos();

            carregaCabecalho();
            carregaDetalhes();
            ordenaPorValorTotal();
            calculaTotais();

            return relatorio;
        }

        void carregaCabecalho()
        {
            var empresas = new EmpresaRepository().ListaEmpresas(filtro.IdsEmpresas);
            var nomesDasEmpresas = empresas.Select(empresa => empresa.Nome).ToList();
            relatorio.Cabecalho.NomesDasEmpresas = nomesDasEmpresas.FromList(", ");
            
            var centrosDeCustos = new CentroDeCustoDAO().Lista(filtro.IdsCentrosDeCustos);
            var nomesDosCentrosDeCustos = centrosDeCustos.Select(centro => centro.Nome).ToList();
            // At most four cost-center names are shown; with six selected centers, the first four
            // are listed followed by " ...".
            if (nomesDosCentrosDeCustos.Count <= 4)
            {
                relatorio.Cabecalho.NomesDosCentrosDeCustos = nomesDosCentrosDeCustos.FromList(", ");
            }
            else
            {
                nomesDosCentrosDeCustos = nomesDosCentrosDeCustos.Take(4).ToList();
                relatorio.Cabecalho.NomesDosCentrosDeCustos = nomesDosCentrosDeCustos.FromList(", ") + " ...";
            }

            relatorio.Cabecalho.MesFinal = filtro.DataFinal.ToString("MM/yyyy");

            // The twelve MM/yy labels end at the filter's final month: for a final month of March,
            // they run from April of the previous year through March.
            var dataInicial = filtro.DataFinal.AddMonths(-11);
            for (int i = 0; i < 12; i++)
            {
                relatorio.Cabecalho.Meses.Add(dataInicial.AddMonths(i).ToString("MM/yy"));
            }
        }

        void ordenaPorValorTotal()
        {
            // OrderByDescending returns a sorted copy rather than reordering in place, so a new
            // BindingList is built from it with the largest total first.
            var detalhesOrdenados = relatorio.Detalhes.OrderByDescending(d => d.ValorTotal).ToList();
            relatorio.Detalhes = new BindingList<Domain.bo.RelatorioDeDespesasPorCentroDeCustos.Detalhe>(detalhesOrdenados);
        }

        void calculaTotais()
        {
            // Each monthly column and the total are summed over the detail rows before the TOTAL
            // row is added, so that row never counts itself; with no detail rows every sum is
            // zero.
            var detalheTotal = new Domain.bo.RelatorioDeDespesasPorCentroDeCustos.Detalhe();
            detalheTotal.NomeConta = "TOTAL";
            detalheTotal.Valor01 = relatorio.Detalhes.Sum(d => d.Valor01);
            detalheTotal.Valor02 = relatorio.Detalhes.Sum(d => d.Valor02);
            detalheTotal.Valor03 = relatorio.Detalhes.Sum(d => d.Valor03);
            detalheTotal.Valor04 = relatorio.Detalhes.Sum(d => d.Valor04);
            detalheTotal.Valor05 = relatorio.Detalhes.Sum(d => d.Valor05);
            detalheTotal.Valor06 = relatorio.Detalhes.Sum(d => d.Valor06);
            detalheTotal.Valor07 = relatorio.Detalhes.Sum(d => d.Valor07);
            detalheTotal.Valor08 = relatorio.Detalhes.Sum(d => d.Valor08);
            detalheTotal.Valor09 = relatorio.Detalhes.Sum(d => d.Valor09);
            detalheTotal.Valor10 = relatorio.Detalhes.Sum(d => d.Valor10);
            detalheTotal.Valor11 = relatorio.Detalhes.Sum(d => d.Valor11);
            detalheTotal.Valor12 = relatorio.Detalhes.Sum(d => d.Valor12);
            detalheTotal.ValorTotal = relatorio.Detalhes.Sum(d => d.ValorTotal);
            relatorio.Detalhes.Add(detalheTotal);
        }
    }
}
