/*
 * Builds a budget-versus-actual report from a stored budget and the accounting or cash movements
 * in its period. Build loads the budget by id. montaColunas lays out the columns, and
 * carregaOrcado copies the header data and one verba per budget line with its planned monthly
 * values. carregaRealizado then fills each verba's actual monthly values by looking up movements
 * keyed by account and month. All steps write into one report object held in a field, so every
 * Build call on the same builder returns that same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public class OrcadoRealizadoBuilder
    {
        /// <summary>
        /// Shared target of every step. It is created once per builder and never reset, so a fresh
        /// builder is needed for each independent report.
        /// </summary>
        private readonly Domain.bo.OrcadoRealizado orcadoRealizado = new Domain.bo.OrcadoRealizado();

        public Domain.bo.OrcadoRealizado Build(int idOrcamento, String regime)
        {
            Orcamento orcamento = new OrcamentoRepository().ConsultaOrcamento(idOrcamento);

            // A missing budget stops the build before any report data is written.
            if (orcamento == null)
                throw new Exception("Orçamento não localizado!");

            // montaColunas must run before carregaRealizado, because the actual values are read by
            // column position from Colunas. carregaOrcado must also run before it, since
            // carregaRealizado walks the verbas that carregaOrcado creates.
            this.montaColunas(orcamento);
            this.carregaOrcado(orcamento);

            List<MovimentoContabilPorContaEMesDTO> movimentos = new List<MovimentoContabilPorContaEMesDTO>();

            // Any regime other than these two leaves movimentos empty. Every actual value then
            // comes out as 0.
            switch (regime)
            {
                case "Competência":
                    // Only this exact scope text selects business units. Any other Abrangencia
                    // value falls to the cost-centre query.
                    if (orcamento.Abrangencia == "Por unidade de negócio")
                        movimentos = new OrcamentoRepository().ListaMovimentoContabilPorContaMesEUnidadeDeNegocio(orcamento.IdsEmpresas, orcamento.IdsUnidadesDeNegocio, orcamento.DataInicial, orcamento.DataFinal);
                    else
                        movimentos = new OrcamentoRepository().ListaMovimentoContabilPorContaMesECentroDeCusto(orcamento.IdsEmpresas, orcamento.IdsCentrosDeCustos, orcamento.DataInicial, orcamento.DataFinal);

                    break;

                case "Caixa":
                    // Same scope split as the accrual branch, but it reads cash movements instead
                    // of accounting ones.
                    if (orcamento.Abrangencia == "Por unidade de negócio")
                        movimentos = new OrcamentoRepository().ListaMovimentoDeCaixaPorContaMesEUnidadeDeNegocio(orcamento.IdsEmpresas, orcamento.IdsUnidadesDeNegocio, orcamento.DataInicial, orcamento.DataFinal);
                    else
                        movimentos = new OrcamentoRepository().ListaMovimentoDeCaixaPorContaMesECentroDeCusto(orcamento.IdsEmpresas, orcamento.IdsCentrosDeCustos, orcamento.DataInicial, orcamento.DataFinal);
                
                    break;
            }
               

            this.carregaRealizado(movimentos);

            // Runs only after both planned and actual values are loaded. RemoveVerbasZeradas then
            // runs on the calculated results.
            orcadoRealizado.Calcula();
            orcadoRealizado.RemoveVerbasZeradas();

            return orcadoRealizado;
        }
        private void montaColunas(Orcamento orcamento)
        {
            // Rebuilds the list each time, so columns from a previous Build on this builder are
            // discarded.
            orcadoRealizado.Colunas = new List<OrcadoRealizado.Coluna>();

            foreach (Orcamento.Coluna coluna in orcamento.Colunas)
            {
                var c = new OrcadoRealizado.Coluna();
                orcadoRealizado.Colunas.Add(c);

                c.Ano = coluna.Ano;
                c.Mes = coluna.Mes;
                c.Subcolunas = new List<OrcadoRealizado.Subcoluna>();
                // Each budget column gets four subcolumns in a fixed order: planned, actual,
                // difference and percent. A column headed "X" yields "Orçado X", "Realizado X",
                // "Diferença X" and "% X".
                c.Subcolunas.Add(new OrcadoRealizado.Subcoluna {Cabecalho = String.Format("Orçado {0}", coluna.Cabecalho)});
                c.Subcolunas.Add(new OrcadoRealizado.Subcoluna {Cabecalho = String.Format("Realizado {0}", coluna.Cabecalho)});
                c.Subcolunas.Add(new OrcadoRealizado.Subcoluna {Cabecalho = String.Format("Diferença {0}", coluna.Cabecalho)});
                c.Subcolunas.Add(new OrcadoRealizado.Subcoluna {Cabecalho = String.Format("% {0}", coluna.Cabecalho)});
            }
        }
        private void carregaOrcado(Orcamento orcamento)
        {
            orcadoRealizado.NumeroVersaoETitulo = String.Format("{0} - {1}", orcamento.NumeroEVersao, orcamento.Titulo);
            orcadoRealizado.Abrangencia = orcamento.Abrangencia;
            orcadoRealizado.NomesDasEmpresas = orcamento.NomesDasEmpresas;
            orcadoRealizado.NomesDasUnidadesDeNegocio = orcamento.NomesDasUnidadesDeNegocio;
            orcadoRealizado.NomesDosCentrosDeCustos = orcamento.NomesDosCentrosDeCustos;
            // The verbas keep the budget's line order. Planned values 01 to 12 are copied by slot,
            // not matched to column months.
            orcadoRealizado.Verbas = new Domain.type.ExtendedBindingList<OrcadoRealizado.Verba>();

            foreach (Orcamento.Verba verbaDoOrcamento in orcamento.Verbas)
            {
                var v = new OrcadoRealizado.Verba();

                v.DescricaoDaConta = verbaDoOrcamento.DescricaoDaConta;
                v.Grupo = verbaDoOrcamento.Grupo;
                v.IdConta = verbaDoOrcamento.IdConta;
                v.IsContaAtiva = verbaDoOrcamento.IsContaAtiva;

                v.ValorOrcado01 = verbaDoOrcamento.Valor01;
                v.ValorOrcado02 = verbaDoOrcamento.Valor02;
                v.ValorOrcado03 = verbaDoOrcamento.Valor03;
                v.ValorOrcado04 = verbaDoOrcamento.Valor04;
                v.ValorOrcado05 = verbaDoOrcamento.Valor05;
                v.ValorOrcado06 = verbaDoOrcamento.Valor06;
                v.ValorOrcado07 = verbaDoOrcamento.Valor07;
                v.ValorOrcado08 = verbaDoOrcamento.Valor08;
                v.ValorOrcado09 = verbaDoOrcamento.Valor09;
                v.ValorOrcado10 = verbaDoOrcamento.Valor10;
                v.ValorOrcado11 = verbaDoOrcamento.Valor11;
                v.ValorOrcado12 = verbaDoOrcamento.Valor12;
                v.ValorOrcadoTotal = verbaDoOrcamento.ValorTotal;

                orcadoRealizado.Verbas.Add(v);
            }
        }
        private void carregaRealizado(List<MovimentoContabilPorContaEMesDTO> movimentos)
        {
            // ToDictionary throws if two movements share a Hash. The query therefore has to return
            // at most one row per account and month.
            Dictionary<string, MovimentoContabilPorContaEMesDTO> movimentosDic = movimentos.ToDictionary(m => m.Hash);
            List<OrcadoRealizado.Coluna> colunas = orcadoRealizado.Colunas;

            foreach(OrcadoRealizado.Verba verba in orcadoRealizado.Verbas)
            {
                // Lines with IdConta 0 get no lookup, so their actual values stay at the type
                // default.
                if (verba.IdConta != 0)
                {
                    // Slot n reads the month of column n-1, and only Mes is passed, so the
                    // column's year plays no part in the lookup. With 3 columns, slots 01 to 03
                    // are looked up and slots 04 to 12 are set to 0.
                    verba.ValorRealizado01 = colunas.Count >= 1  ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[0].Mes) : 0;
                    verba.ValorRealizado02 = colunas.Count >= 2  ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[1].Mes) : 0;
                    verba.ValorRealizado03 = colunas.Count >= 3  ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[2].Mes) : 0;
                    verba.ValorRealizado04 = colunas.Count >= 4  ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[3].Mes) : 0;
                    verba.ValorRealizado05 = colunas.Count >= 5  ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[4].Mes) : 0;
                    verba.ValorRealizado06 = colunas.Count >= 6  ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[5].Mes) : 0;
                    verba.ValorRealizado07 = colunas.Count >= 7  ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[6].Mes) : 0;
                    verba.ValorRealizado08 = colunas.Count >= 8  ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[7].Mes) : 0;
                    verba.ValorRealizado09 = colunas.Count >= 9  ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[8].Mes) : 0;
                    verba.ValorRealizado10 = colunas.Count >= 10 ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[9].Mes) : 0;
                    verba.ValorRealizado11 = colunas.Count >= 11 ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[10].Mes) : 0;
                    verba.ValorRealizado12 = colunas.Count >= 12 ? this.recuperaValor(movimentosDic, verba.IdConta, colunas[11].Mes) : 0;
                }
            }
        }
        private decimal recuperaValor(Dictionary<string, MovimentoContabilPorContaEMesDTO> movimentosDic, int idConta, int mes)
        {
            // Builds a probe holding only IdConta and Mes. The lookup works only if the Hash of
            // this probe equals the Hash of the loaded movement for the same account and month.
            var filtro = new MovimentoContabilPorContaEMesDTO {IdConta = idConta, Mes = mes};

            // A month with no movement for the account counts as zero actual, not as missing.
            if (!movimentosDic.ContainsKey(filtro.Hash))
                return 0;

            return movimentosDic[filtro.Hash].Valor;
        }
    }
}
