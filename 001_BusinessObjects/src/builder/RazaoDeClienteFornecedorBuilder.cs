/*
 * Builds a customer/supplier ledger report, and a default filter for it, from accounting entries.
 * MontaRelatorio runs a fixed pipeline over one RazaoDeClienteFornecedor. It seeds an
 * opening-balance row and a closing-totals row, fills the header, and sums earlier entries into
 * the opening balance. It then loads the period rows, computes the closing totals, and derives a
 * running balance for every row in between. Each step relies on the opening row being first and
 * the closing row being last in Details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using BusinessObjects.repository;
using Domain.selectable;
using BusinessObjects.dataContext;

namespace BusinessObjects.builder
{
    public partial class RazaoDeClienteFornecedorBuilder
    {
        public Domain.dto.FiltroDoRazaoDeClienteFornecedor MontaFiltroDefault()
        {
            // The default period runs from January 1 of the current year to today, but
            // ContemDataFinal is false. The end date therefore stays out of the header text.
            FiltroDoRazaoDeClienteFornecedor filtro = new FiltroDoRazaoDeClienteFornecedor()
            {
                DataInicial = new DateTime(DateTime.Today.Year, 1, 1),
                DataFinal = DateTime.Today,
                ContemDataInicial = true,
                ContemDataFinal = false,
                IncluirPrevisoes = true,
                IncluirAdiantamentos = true,
                IncluirOutrasContas = true,
                Empresas = new SelectableListFactory().Cria(new EmpresaRepository().ListaEmpresas().OrderBy(e => e.Nome))
            };

            return filtro;
        }

        public RazaoDeClienteFornecedor MontaRelatorio(FiltroDoRazaoDeClienteFornecedor filtro)
        {
            RazaoDeClienteFornecedor razao = new RazaoDeClienteFornecedor();
            inicializa(razao);
            montaCabecalho(razao, filtro);
            // The advance accounts only matter when one of the two account-type flags is off. With
            // both on, an empty list is enough and skips the parameter lookups, which could throw.
            var idsContasDeAdiantamento = (filtro.IncluirAdiantamentos && filtro.IncluirOutrasContas ? new List<int>() : carregaContasDeAdiantamento());
            // Order matters here. The opening balance must be in place before the final and
            // running balances read it, and inverteSinal runs last so the sums use unflipped
            // values.
            carregaSaldoInicial(razao, filtro, idsContasDeAdiantamento);
            carregaDetalhes(razao, filtro, idsContasDeAdiantamento);
            calculaSaldoFinal(razao);
            calculaSaldosDosDetalhes(razao);
            if (filtro.IsCliente) inverteSinal(razao);

            return razao;
        }

        private void inicializa(RazaoDeClienteFornecedor razao)
        {
            razao.Details = new List<RazaoDeClienteFornecedor.Detail>();

            razao.DocumentHeader = new RazaoDeClienteFornecedor.Header();

            // This sentinel row stays at index 0, and calculaSaldosDosDetalhes starts its running
            // balance from it.
            razao.Details.Add(new RazaoDeClienteFornecedor.Detail
            {
                IsSaldoInicial = true,
                Descricao = "Saldo inicial",
                ValorSaldo = 0
            });

            // This closing row is moved back to the end after detail rows are loaded, so it ends
            // up last.
            razao.Details.Add(new RazaoDeClienteFornecedor.Detail
            {
                IsSaldoFinal = true,
                Descricao = "Totais/Saldo final",
                ValorDebito = 0,
                ValorCredito = 0,
                ValorSaldo = 0
            });
        }

        private void montaCabecalho(RazaoDeClienteFornecedor razao, FiltroDoRazaoDeClienteFornecedor filtro)
        {
            razao.DocumentHeader.NomeDoClienteFornecedor = filtro.NomeDoClienteFornecedor;
            // With both flags set, the period reads "dd/MM/yyyy a dd/MM/yyyy". With only one flag
            // set, it shows that single date with no separator. With neither, it is empty.
            razao.DocumentHeader.DescricaoDoPeriodo = (filtro.ContemDataInicial ? filtro.DataInicial.Date.ToString("dd/MM/yyyy") : string.Empty) + (filtro.ContemDataInicial && filtro.ContemDataFinal ? " a " : string.Empty) + (filtro.ContemDataFinal ? filtro.DataFinal.Date.ToString("dd/MM/yyyy") : string.Empty);
            razao.DocumentHeader.IncluirPrevisoes = filtro.IncluirPrevisoes ? "Sim" : "Não";
            razao.DocumentHeader.NomesDasEmpresas = filtro.Empresas.SelectedCaptions(", ");
        }

        private List<int> carregaContasDeAdiantamento()
        {
            var idsSelecionados = new List<int>();
            // Both parameterized accounts must exist. The first one missing throws, and neither id
            // is returned.
            var conta = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES");
            if (conta == null) throw new Exception("A conta contábil de adiantamentos de clientes não foi encontrada. Verifique se o seu código reduzido foi informado na tela de parâmetros e se a mesma existe no plano de contas!");
            idsSelecionados.Add(conta.Id);
            conta = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_A_FORNECEDORES");
            if (conta == null) throw new Exception("A conta contábil de adiantamentos a fornecedores não foi encontrada. Verifique se o seu código reduzido foi informado na tela de parâmetros e se a mesma existe no plano de contas!");
            idsSelecionados.Add(conta.Id);
            return idsSelecionados;
        }

        private void carregaSaldoInicial(RazaoDeClienteFornecedor razao, FiltroDoRazaoDeClienteFornecedor filtro, List<int> idsContasDeAdiantamento)
        {
            // Without a start date, the opening balance keeps its seeded 0.
            if (!filtro.ContemDataInicial) return;

            var db = WorkingUnit.GetDb();
            var lancamentosAnteriores = db.GetTable<Domain.entity.PartidaContabil>().
                Where(partida => filtro.Empresas.SelectedIds().Contains(partida.IdEmpresa) &&
                                 partida.IdClienteFornecedor == filtro.IdClienteFornecedor &&
                                 partida.DataReferencia < filtro.DataInicial &&
                                 (filtro.IncluirPrevisoes || !partida.IsPrevisao) &&
                                 (filtro.IncluirAdiantamentos || !idsContasDeAdiantamento.Contains(partida.IdContaContabil)) &&
                                 (filtro.IncluirOutrasContas || idsContasDeAdiantamento.Contains(partida.IdContaContabil)));

            var debitos = lancamentosAnteriores.
                Select(partida => (partida.Natureza == "CREDITO" ? partida.Valor : partida.Valor * -1)).
                ToList();

            var saldoInicial = razao.Details.First(c => c.IsSaldoInicial);
            saldoInicial.ValorSaldo = debitos.Any() ? debitos.Sum(v => v) : 0;
        }

        private void calculaSaldoFinal(RazaoDeClienteFornecedor razao)
        {
            var saldoInicial = razao.Details.SingleOrDefault(c => c.IsSaldoInicial);

            var saldoFinal = razao.Details.SingleOrDefault(c => c.IsSaldoFinal);
            // The sums run over every row, including both sentinels, whose debit and credit add
            // nothing.
            saldoFinal.ValorDebito = razao.Details.Sum(c => c.ValorDebito);
            saldoFinal.ValorCredito = razao.Details.Sum(c => c.ValorCredito);
            saldoFinal.ValorSaldo = saldoInicial.ValorSaldo - saldoFinal.ValorDebito + saldoFinal.ValorCredito;

            // Removing and re-adding the row puts the closing row after any rows added since
            // inicializa.
            razao.Details.Remove(saldoFinal);
            razao.Details.Add(saldoFinal);
        }

        private void calculaSaldosDosDetalhes(RazaoDeClienteFornecedor razao)
        {
            // The loop skips index 0 (the opening balance) and the last index (the closing row).
            // For example, from an opening 70, a debit of 20 gives 50, then a credit of 10 gives
            // 60.
            for (int i = 1; i < razao.Details.Count() - 1; i++)
            {
                var detailAnterior = razao.Details[i - 1];
                var detailAtual = razao.Details[i];
                detailAtual.ValorSaldo = detailAnterior.ValorSaldo - (detailAtual.ValorDebito ?? 0) + (detailAtual.ValorCredito ?? 0);
            }            
        }

        private void inverteSinal(RazaoDeClienteFornecedor razao)
        {
            foreach (var detail in razao.Details)
            {
                // Only balances flip, including the opening and closing rows. Debit and credit
                // columns keep their signs.
                detail.ValorSaldo = detail.ValorSaldo * -1;
            }            
        }
    }
}
