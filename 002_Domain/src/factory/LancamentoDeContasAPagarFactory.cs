/*
 * Builds an accounts-payable entry (LancamentoDeContasAPagarDTO) from one or more purchase notes,
 * which are either NotaFiscalDeFornecedorBO objects or NotaFiscalDeCompraDTO objects, with one
 * pair of Cria overloads for each note type. The first note supplies the header fields and the
 * currency. Totals, document numbers, order numbers and notes text are gathered from all notes by
 * the private helpers. One overload in each pair yields a single installment; the other splits the
 * total across the prazos of a FaixaDePrazoDePagamentoBO and pushes any rounding gap into the
 * first installment. When the currency id is not 1, the foreign value is summed per item, which
 * throws on mixed currencies or missing foreign amounts, and DocumentoEmMoedaEstrangeiraFactory
 * attaches the foreign-currency document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using RENRAVO.Infra.TypeExtension;

namespace Domain.factory
{
    public class LancamentoDeContasAPagarFactory
    {
        /// <summary>
        /// Single-installment entry from supplier notes. The notes are enumerated many times
        /// (First, Select, Sum and each helper), so a lazy sequence is re-run on each pass. An
        /// empty sequence throws at First before anything is filled in.
        /// </summary>
        public LancamentoDeContasAPagarDTO Cria(IEnumerable<NotaFiscalDeFornecedorBO> notas, ValorDeMoeda cotacaoAtual, string formaDeCobranca)
        {
            var parcela = new LancamentoDeContasAPagarDTO();
            // Header fields below come from this first note only, so a different company, supplier
            // or business unit on a later note is not reflected in them.
            var nota = notas.First();

            parcela.DataEmissao = nota.DataDeEmissao;
            parcela.Origem = "NotaFiscal";
            parcela.IdAnoAgricola = nota.LancamentoContabil.IdAnoAgricola;
            // Requires the first note to have IdEmpresa; reading Value on an empty nullable
            // throws.
            parcela.IdEmpresa = nota.IdEmpresa.Value;
            parcela.IdFornecedor = nota.IdFornecedor;
            parcela.NomeDaEmpresa = nota.Empresa.RazaoSocial;
            parcela.NomeDoFornecedor = nota.NomeDoFornecedor;
            // The currency is read from the first item of the first note only, defaulting to 1
            // when that item has no order currency. calculaValorDoLancamentoEmMoedaEstrangeira
            // then checks every other item against it.
            parcela.IdMoeda = nota.Itens.First().IdMoedaDaOrdemDeCompra != null ? nota.Itens.First().IdMoedaDaOrdemDeCompra.Value : 1;
            // A mixed-currency set or an item without a foreign amount throws here, before the
            // rest of the entry is filled. For currency id 1 this stays null.
            parcela.ValorEmMoedaEstrangeira = parcela.IdMoeda != 1 ? (decimal?)calculaValorDoLancamentoEmMoedaEstrangeira(parcela.IdMoeda, notas) : null;
            // ValorTotal is the sum of SaldoAIxverenrComFinanceiro across all notes, whatever the
            // currency.
            parcela.ValorTotal = notas.Select(n => n.SaldoAIxverenrComFinanceiro).Sum();
            parcela.NumeroDeParcelas = 1;
            parcela.NumeroDocumento = extraiNumerosDasNotas(notas);
            parcela.NumeroDoPedido = extraiNumerosDosPedidos(notas);
            parcela.IdUnidadeDeNegocio = nota.IdUnidadeDeNegocio;
            parcela.NomeDaUnidadeDeNegocio = nota.NomeDaUnidadeDeNegocio;
            parcela.Observacoes = extraiObservacoes(notas);
            parcela.FormaDeCobranca = formaDeCobranca;

            parcela.Parcelas = new System.ComponentModel.BindingList<LancamentoDeContasAPagarDTO.Parcela>();
            parcela.Parcelas.Add(new LancamentoDeContasAPagarDTO.Parcela());
            parcela.Parcelas[0].Numero = 1;
            // Falls back to today when the first note has no due date; due dates on the other
            // notes are not consulted.
            parcela.Parcelas[0].DataVencimento = nota.DataDeVencimento ?? DateTime.Today;
            // With currency id 1 the installment carries the same sum as ValorTotal. Otherwise it
            // carries the foreign value, so ValorPrincipal and ValorTotal can differ.
            parcela.Parcelas[0].ValorPrincipal = parcela.IdMoeda == 1 ? notas.Sum(n => n.SaldoAIxverenrComFinanceiro) : parcela.ValorEmMoedaEstrangeira.Value;

            if (parcela.IdMoeda != 1)
            {
                // Calcula runs on every note before ValorLiquidoDosItens is summed. The sum, the
                // entry and the current quote then go to DocumentoEmMoedaEstrangeiraFactory.Cria.
                foreach (var n in notas)
                {
                    n.Calcula();
                }
                decimal valorLiquido = notas.Sum(n => n.ValorLiquidoDosItens);
                parcela.DocumentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraFactory().Cria(parcela, cotacaoAtual, valorLiquido);
            }

            return parcela;
        }

        /// <summary>
        /// Multi-installment entry from supplier notes. Each prazo of faixaDePrazo becomes one
        /// installment, numbered from 1 in list order, and nomeDoCliente is stored in Tag1.
        /// </summary>
        public LancamentoDeContasAPagarDTO Cria(IEnumerable<NotaFiscalDeFornecedorBO> notas, ValorDeMoeda cotacaoAtual, FaixaDePrazoDePagamentoBO faixaDePrazo, string formaDeCobranca, string nomeDoCliente)
        {
            var parcela = new LancamentoDeContasAPagarDTO();
            var nota = notas.First();

            // Uses the latest emission date of all notes rather than the first note's date; every
            // due date below is counted from this value.
            parcela.DataEmissao = notas.Max(n => n.DataDeEmissao);
            parcela.Origem = "NotaFiscal";
            parcela.IdAnoAgricola = nota.LancamentoContabil.IdAnoAgricola;
            parcela.IdEmpresa = nota.IdEmpresa.Value;
            parcela.IdFornecedor = nota.IdFornecedor;
            parcela.NomeDaEmpresa = nota.Empresa.RazaoSocial;
            parcela.NomeDoFornecedor = nota.NomeDoFornecedor;
            parcela.IdMoeda = nota.Itens.First().IdMoedaDaOrdemDeCompra == null ? 1 : nota.Itens.First().IdMoedaDaOrdemDeCompra.Value;
            parcela.ValorEmMoedaEstrangeira = parcela.IdMoeda != 1 ? (decimal?)calculaValorDoLancamentoEmMoedaEstrangeira(parcela.IdMoeda, notas) : null;
            parcela.ValorTotal = notas.Select(n => n.SaldoAIxverenrComFinanceiro).Sum();
            parcela.NumeroDeParcelas = faixaDePrazo.Prazos.Count;
            parcela.NumeroDocumento = extraiNumerosDasNotas(notas);
            parcela.NumeroDoPedido = extraiNumerosDosPedidos(notas);
            parcela.IdUnidadeDeNegocio = nota.IdUnidadeDeNegocio;
            parcela.NomeDaUnidadeDeNegocio = nota.NomeDaUnidadeDeNegocio;
            parcela.Observacoes = extraiObservacoes(notas);
            parcela.FormaDeCobranca = formaDeCobranca;
            parcela.Tag1 = nomeDoCliente;

            parcela.Parcelas = new System.ComponentModel.BindingList<LancamentoDeContasAPagarDTO.Parcela>();
            int parcelaNum = 1;
            foreach (var prazo in faixaDePrazo.Prazos)
            {
                LancamentoDeContasAPagarDTO.Parcela novaParcela = new LancamentoDeContasAPagarDTO.Parcela();
                parcela.Parcelas.Add(novaParcela);
                // Multiples of 30 days count as whole months, so 60 days becomes AddMonths(2),
                // which keeps the day of month (clamped to the last day of a shorter month), while
                // 45 days becomes AddDays(45). A prazo of 0 days counts as a multiple and leaves
                // the date unchanged.
                var diaIgualDia = prazo.DiasDePrazo % 30 == 0;
                novaParcela.DataVencimento = diaIgualDia ? parcela.DataEmissao.AddMonths(prazo.DiasDePrazo / 30) : parcela.DataEmissao.AddDays((double)prazo.DiasDePrazo);
                novaParcela.Numero = parcelaNum++;
                // Each share is rounded to two places with decimal.Round's default banker's
                // rounding, so the shares may not add up to ValorTotal. The split uses ValorTotal
                // even in the foreign-currency case.
                novaParcela.ValorPrincipal = decimal.Round(parcela.ValorTotal * (prazo.Percentagem / 100), 2);
            }

            // The gap between ValorTotal and the sum of Valor goes to the first installment. For
            // example, 100.00 over three prazos of 33.3333 percent rounds to 33.33 each; if Valor
            // equals ValorPrincipal, the gap is 0.01 and the first installment becomes 33.34. With
            // no prazos the list is empty, and First throws whenever the gap is nonzero.
            var totalCalculado = parcela.Parcelas.Sum(p => p.Valor);
            var indiceCorrecao = parcela.ValorTotal - totalCalculado;
            if (indiceCorrecao != 0)
                parcela.Parcelas.First().ValorPrincipal += indiceCorrecao;

            // Same foreign-currency step as the single-installment overload: Calcula on every
            // note, then the summed ValorLiquidoDosItens feeds the document factory.
            if (parcela.IdMoeda != 1)
            {
                foreach (var n in notas)
                {
                    n.Calcula();
                }
                decimal valorLiquido = notas.Select(n => n.ValorLiquidoDosItens).Sum();
                parcela.DocumentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraFactory().Cria(parcela, cotacaoAtual, valorLiquido);
            }
            return parcela;
        }

        /// <summary>
        /// Single-installment entry from NotaFiscalDeCompraDTO notes, built field by field like the
        /// supplier-note overload, including the currency taken from the first item.
        /// </summary>
        public LancamentoDeContasAPagarDTO Cria(IEnumerable<NotaFiscalDeCompraDTO> notas, ValorDeMoeda cotacaoAtual, string formaDeCobranca)
        {
            var parcela = new LancamentoDeContasAPagarDTO();
            var nota = notas.First();

            parcela.DataEmissao = nota.DataDeEmissao;
            parcela.Origem = "NotaFiscal";
            parcela.IdAnoAgricola = nota.LancamentoContabil.IdAnoAgricola;
            parcela.IdEmpresa = nota.IdEmpresa.Value;
            parcela.IdFornecedor = nota.IdFornecedor;
            parcela.NomeDaEmpresa = nota.Empresa.RazaoSocial;
            parcela.NomeDoFornecedor = nota.NomeDoFornecedor;
            parcela.IdMoeda = nota.Itens.First().IdMoedaDaOrdemDeCompra != null ? nota.Itens.First().IdMoedaDaOrdemDeCompra.Value : 1;
            parcela.ValorEmMoedaEstrangeira = parcela.IdMoeda != 1 ? (decimal?)calculaValorDoLancamentoEmMoedaEstrangeira(parcela.IdMoeda, notas) : null;
            parcela.ValorTotal = notas.Select(n => n.SaldoAIxverenrComFinanceiro).Sum();
            parcela.NumeroDeParcelas = 1;
            parcela.NumeroDocumento = extraiNumerosDasNotas(notas);
            parcela.NumeroDoPedido = extraiNumerosDosPedidos(notas);
            parcela.IdUnidadeDeNegocio = nota.IdUnidadeDeNegocio;
            parcela.NomeDaUnidadeDeNegocio = nota.NomeDaUnidadeDeNegocio;
            parcela.Observacoes = extraiObservacoes(notas);
            parcela.FormaDeCobranca = formaDeCobranca;

            parcela.Parcelas = new System.ComponentModel.BindingList<LancamentoDeContasAPagarDTO.Parcela>();
            parcela.Parcelas.Add(new LancamentoDeContasAPagarDTO.Parcela());
            parcela.Parcelas[0].Numero = 1;
            parcela.Parcelas[0].DataVencimento = nota.DataDeVencimento ?? DateTime.Today;
            parcela.Parcelas[0].ValorPrincipal = parcela.IdMoeda == 1 ? notas.Sum(n => n.SaldoAIxverenrComFinanceiro) : parcela.ValorEmMoedaEstrangeira.Value;

            // Unlike the supplier-note overloads, no Calcula step runs here; ValorLiquidoDosItens
            // is summed as it stands on each DTO.
            if (parcela.IdMoeda != 1)
            {
                decimal valorLiquido = notas.Select(n => n.ValorLiquidoDosItens).Sum();
                parcela.DocumentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraFactory().Cria(parcela, cotacaoAtual, valorLiquido);
            }

            return parcela;
        }

        /// <summary>
        /// Multi-installment entry from NotaFiscalDeCompraDTO notes. Due dates, rounding and the
        /// first-installment correction follow the same rules as the supplier-note version.
        /// </summary>
        public LancamentoDeContasAPagarDTO Cria(IEnumerable<NotaFiscalDeCompraDTO> notas, ValorDeMoeda cotacaoAtual, FaixaDePrazoDePagamentoBO faixaDePrazo, string formaDeCobranca, string nomeDoCliente)
        {
            var parcela = new LancamentoDeContasAPagarDTO();
            var nota = notas.First();

            parcela.DataEmissao = notas.Max(n => n.DataDeEmissao);
            parcela.Origem = "NotaFiscal";
            parcela.IdAnoAgricola = nota.LancamentoContabil.IdAnoAgricola;
            parcela.IdEmpresa = nota.IdEmpresa.Value;
            parcela.IdFornecedor = nota.IdFornecedor;
            parcela.NomeDaEmpresa = nota.Empresa.RazaoSocial;
            parcela.NomeDoFornecedor = nota.NomeDoFornecedor;
            parcela.IdMoeda = nota.Itens.First().IdMoedaDaOrdemDeCompra == null ? 1 : nota.Itens.First().IdMoedaDaOrdemDeCompra.Value;
            parcela.ValorEmMoedaEstrangeira = parcela.IdMoeda != 1 ? (decimal?)calculaValorDoLancamentoEmMoedaEstrangeira(parcela.IdMoeda, notas) : null;
            parcela.ValorTotal = notas.Select(n => n.SaldoAIxverenrComFinanceiro).Sum();
            parcela.NumeroDeParcelas = faixaDePrazo.Prazos.Count;
            parcela.NumeroDocumento = extraiNumerosDasNotas(notas);
            parcela.NumeroDoPedido = extraiNumerosDosPedidos(notas);
            parcela.IdUnidadeDeNegocio = nota.IdUnidadeDeNegocio;
            parcela.NomeDaUnidadeDeNegocio = nota.NomeDaUnidadeDeNegocio;
            parcela.Observacoes = extraiObservacoes(notas);
            parcela.FormaDeCobranca = formaDeCobranca;
            parcela.Tag1 = nomeDoCliente;

            parcela.Parcelas = new System.ComponentModel.BindingList<LancamentoDeContasAPagarDTO.Parcela>();
            int parcelaNum = 1;
            foreach (var prazo in faixaDePrazo.Prazos)
            {
                LancamentoDeContasAPagarDTO.Parcela novaParcela = new LancamentoDeContasAPagarDTO.Parcela();
                parcela.Parcelas.Add(novaParcela);
                var diaIgualDia = prazo.DiasDePrazo % 30 == 0;
                novaParcela.DataVencimento = diaIgualDia ? parcela.DataEmissao.AddMonths(prazo.DiasDePrazo / 30) : parcela.DataEmissao.AddDays((double)prazo.DiasDePrazo);
                novaParcela.Numero = parcelaNum++;
                novaParcela.ValorPrincipal = decimal.Round(parcela.ValorTotal * (prazo.Percentagem / 100), 2);
            }

            // Same correction: the rounding gap is absorbed by the first installment's
            // ValorPrincipal.
            var totalCalculado = parcela.Parcelas.Sum(p => p.Valor);
            var indiceCorrecao = parcela.ValorTotal - totalCalculado;
            if (indiceCorrecao != 0)
                parcela.Parcelas.First().ValorPrincipal += indiceCorrecao;

            // As in the other DTO overload, ValorLiquidoDosItens is used without a prior Calcula
            // call.
            if (parcela.IdMoeda != 1)
            {
                decimal valorLiquido = notas.Select(n => n.ValorLiquidoDosItens).Sum();
                parcela.DocumentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraFactory().Cria(parcela, cotacaoAtual, valorLiquido);
            }
            return parcela;
        }

        #region auxiliares

        /// <summary>
        /// One note gives "NF " plus its number. Several numbers are sorted as strings, not as
        /// numbers, so 9 sorts after 10. They are then passed through FromList("/") under an "NFs "
        /// prefix and handed to Truncate(50).
        /// </summary>
        private string extraiNumerosDasNotas(IEnumerable<NotaFiscalDeFornecedorBO> notas)
        {
            if (notas.Count() == 1)
            {
                var nota = notas.First();
                return "NF " + nota.NumeroNotaFiscal;
            }
            else
            {
                var strNumeros = notas.Select(n => n.NumeroNotaFiscal.ToString()).OrderBy(n => n).ToList().FromList("/");
                return ("NFs " + strNumeros).Truncate(50);
            }
        }

        /// <summary>
        /// Mirror of the supplier-note version. Count enumerates the sequence once more before any
        /// number is read.
        /// </summary>
        private string extraiNumerosDasNotas(IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
            if (notas.Count() == 1)
            {
                var nota = notas.First();
                return "NF " + nota.NumeroNotaFiscal;
            }
            else
            {
                var strNumeros = notas.Select(n => n.NumeroNotaFiscal.ToString()).OrderBy(n => n).ToList().FromList("/");
                return ("NFs " + strNumeros).Truncate(50);
            }
        }

        /// <summary>
        /// Notes without order numbers are dropped first; if none remain, the result is null rather
        /// than an empty string. The single-or-multiple choice counts only the notes that have
        /// order numbers, so three notes with one order number among them take the single branch.
        /// </summary>
        private string extraiNumerosDosPedidos(IEnumerable<NotaFiscalDeFornecedorBO> notas)
        {
            var notasComPedidos = notas.Where(n => !string.IsNullOrEmpty(n.NumerosDosPedidos)).ToList();
            if (!notasComPedidos.Any())
                return null;

            if (notasComPedidos.Count() == 1)
            {
                var nota = notasComPedidos.First();
                return nota.NumerosDosPedidos.Replace(".", "").Truncate(50);
            }
            else
            {
                // Distinct compares whole strings before the dots are removed. So "1.234" and
                // "1234" from two notes both survive, and after Replace they show up as the same
                // digits twice.
                var strNumeros = notasComPedidos.Where(n => !string.IsNullOrEmpty(n.NumerosDosPedidos)).Select(n => n.NumerosDosPedidos).OrderBy(n => n).Distinct().ToList().FromList("/");
                return strNumeros.Replace(".", "").Truncate(50);
            }
        }

        /// <summary>
        /// DTO counterpart, with the same null result when no note has an order number and the same
        /// dot removal.
        /// </summary>
        private string extraiNumerosDosPedidos(IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
            var notasComPedidos = notas.Where(n => !string.IsNullOrEmpty(n.NumerosDosPedidos)).ToList();
            if (!notasComPedidos.Any())
                return null;

            if (notasComPedidos.Count() == 1)
            {
                var nota = notasComPedidos.First();
                return nota.NumerosDosPedidos.Replace(".", "").Truncate(50);
            }
            else
            {
                var strNumeros = notasComPedidos.Where(n => !string.IsNullOrEmpty(n.NumerosDosPedidos)).Select(n => n.NumerosDosPedidos).OrderBy(n => n).Distinct().ToList().FromList("/");
                return strNumeros.Replace(".", "").Truncate(50);
            }
        }

        /// <summary>
        /// Trimmed observations are concatenated in note order with no separator, and empty ones
        /// are skipped. Once the text reaches 150 characters it is cut with LimitLength(150) and
        /// later notes are ignored; for example, observations of 100 and 80 characters reach 180
        /// and stop there. With no observations the result is string.Empty.
        /// </summary>
        private string extraiObservacoes(IEnumerable<NotaFiscalDeFornecedorBO> notas)
        {
            var obs = string.Empty;
            foreach (var n in notas)
            {
                if (!string.IsNullOrEmpty(n.Observacao))
                {
                    obs += n.Observacao.Trim();
                    if (obs.Length >= 150)
                    {
                        obs = obs.LimitLength(150);
                        break;
                    }
                }
            }
            return obs;
        }

        /// <summary>
        /// Same accumulation for DTO notes; the length check runs only after a non-empty
        /// observation has been appended.
        /// </summary>
        private string extraiObservacoes(IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
            var obs = string.Empty;
            foreach (var n in notas)
            {
                if (!string.IsNullOrEmpty(n.Observacao))
                {
                    obs += n.Observacao.Trim();
                    if (obs.Length >= 150)
                    {
                        obs = obs.LimitLength(150);
                        break;
                    }
                }
            }
            return obs;
        }

        /// <summary>
        /// Somente para lançamentos no exterior em moeda estrangeira
        /// </summary>
        private decimal calculaValorDoLancamentoEmMoedaEstrangeira(int idMoeda, IEnumerable<NotaFiscalDeFornecedorBO> notas)
        {
            // Every item of every note must carry exactly idMoeda and a foreign net value. The
            // first mismatch or missing value throws, which aborts Cria, and a note set with no
            // items yields 0.
            decimal valor = 0;
            foreach (var nota in notas)
            {
                foreach (var nota_item in nota.Itens)
                {
                    if (nota_item.IdMoedaDaOrdemDeCompra == null || nota_item.IdMoedaDaOrdemDeCompra.Value != idMoeda)
                        throw new Exception("Há notas ou itens de notas em moedas diferentes!");

                    if (nota_item.ValorLiquidoEmMoedaEstrangeira == null)
                        throw new Exception("Há nota(s) sem o respectivo valor da compra na moeda de origem!");

                    valor += nota_item.ValorLiquidoEmMoedaEstrangeira.Value;
                }
            }
            // Rounding happens once, on the total. Items of 10.005 and 10.005 give 20.01 here,
            // whereas banker's rounding of each item would give 10.00 twice.
            return decimal.Round(valor, 2);
        }

        /// <summary>
        /// Somente para lançamentos no exterior em moeda estrangeira
        /// </summary>
        private decimal calculaValorDoLancamentoEmMoedaEstrangeira(int idMoeda, IEnumerable<NotaFiscalDeCompraDTO> notas)
        {
            // DTO counterpart. Since idMoeda comes from the first item of the first note, the
            // check passes only when all items share that currency.
            decimal valor = 0;
            foreach (var nota in notas)
            {
                foreach (var nota_item in nota.Itens)
                {
                    if (nota_item.IdMoedaDaOrdemDeCompra == null || nota_item.IdMoedaDaOrdemDeCompra.Value != idMoeda)
                        throw new Exception("Há notas ou itens de notas em moedas diferentes!");

                    if (nota_item.ValorLiquidoEmMoedaEstrangeira == null)
                        throw new Exception("Há nota(s) sem o respectivo valor da compra na moeda de origem!");

                    valor += nota_item.ValorLiquidoEmMoedaEstrangeira.Value;
                }
            }
            return decimal.Round(valor, 2);
        }
        #endregion
    }
}
