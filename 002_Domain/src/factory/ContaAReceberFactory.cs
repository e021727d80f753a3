/*
 * Builds ContaAReceber objects in memory from several sources: one duplicata of an outgoing
 * invoice, one duplicata of a fatura, a blank forecast, a template split into installments, a
 * plain copy of a template, and a sale option. Each overload works on its own and only fills
 * properties; nothing here saves data. Where a DocumentoEmMoedaEstrangeira is involved, its
 * ValorPrincipal is set first and Calcula runs before any converted value is read. The sale-option
 * overload also builds a forecast LancamentoContabilBO whose debit and credit partidas both carry
 * the receivable's principal.
 */
using System;
using Domain.bo;
using Domain.entity;
using Domain.dto;

namespace Domain.factory
{
    public class ContaAReceberFactory
    {
        /// <summary>
        /// Maps one invoice duplicata to a title. The due date fills both DataVencimento and
        /// DataFluxoDeCaixa. NumeroDocumento joins the invoice number and the trimmed series with
        /// "/", so number 123 and series " 1 " give "123/1". A null SerieNotaFiscal throws on Trim.
        /// </summary>
        public ContaAReceber Cria(NotaFiscalDeSaida.Duplicata duplicata, NotaFiscalDeSaida nota, int idAnoAgricola)
        {
            return new ContaAReceber
            {
                DataEmissao = nota.DataDeEmissao,
                DataFluxoDeCaixa = duplicata.DataVencimento,
                DataVencimento = duplicata.DataVencimento,
                IdAnoAgricola = idAnoAgricola,
                IdCliente = nota.IdCliente,
                IdEmpresa = nota.IdEmpresa,
                IdUnidadeDeNegocio = duplicata.IdUnidadeDeNegocio,
                IdMoeda = 1,
                IdOrigem = nota.Id,
                NumeroDocumento = String.Format("{0}/{1}", nota.NumeroNotaFiscal, nota.SerieNotaFiscal.Trim()),
                NumeroParcela = duplicata.NumeroParcela,
                Origem = "NF Saída",
                Tipo = "Titulo",
                ValorPrincipal = duplicata.Valor
            };
        }

        /// <summary>
        /// IdAnoAgricola.Value throws InvalidOperationException when the fatura's nullable year has
        /// no value. NumeroDocumento falls back to "Fatura {Id}" when the duplicata has none, so
        /// fatura 42 gives "Fatura 42". Unlike the invoice overload, Origem and IdOrigem stay unset
        /// here.
        /// </summary>
        public ContaAReceber Cria(FaturaBO.Duplicata duplicata, FaturaBO faturaBO)
        {
            return new ContaAReceber
            {
                DataEmissao = faturaBO.DataDeEmissao,
                DataFluxoDeCaixa = duplicata.DataVencimento,
                DataVencimento = duplicata.DataVencimento,
                IdAnoAgricola = faturaBO.IdAnoAgricola.Value,
                IdCliente = faturaBO.IdCliente,
                IdEmpresa = faturaBO.IdEmpresa,
                IdFatura = faturaBO.Id,
                IdUnidadeDeNegocio = duplicata.IdUnidadeDeNegocio,
                IdMoeda = 1,
                NfEntrada = duplicata.NFEntrada,
                NumeroDocumento = String.IsNullOrEmpty(duplicata.NumeroDocumento) ? String.Format("Fatura {0}", faturaBO.Id) : duplicata.NumeroDocumento,
                NumeroParcela = duplicata.NumeroParcela,
                Tipo = "Titulo",
                ValorPrincipal = duplicata.Valor
            };
        }

        /// <summary>
        /// Blank forecast ready to be filled in. A null moeda leaves the currency name and symbol
        /// empty. All three dates start at today, and an empty LancamentoContabilBO is attached so
        /// the entry is never null.
        /// </summary>
        public ContaAReceber Cria(Moeda moeda, int idAnoAgricola)
        {
            return new ContaAReceber
            {
                Tipo = "Previsao",
                IdMoeda = 1,
                NomeDaMoeda = moeda == null ? string.Empty : moeda.Nome,
                SimboloDaMoeda = moeda == null ? string.Empty : moeda.Simbolo,
                IdAnoAgricola = idAnoAgricola,
                LancamentoContabil = new LancamentoContabilBO(),
                DataEmissao = DateTime.Today,
                DataVencimento = DateTime.Today,
                DataFluxoDeCaixa = DateTime.Today
            };
        }

        /// <summary>
        /// Builds one installment from a template. Id 0 and a null TimeStamp mark it as a new
        /// record. NumeroParcela is "number/total", so installment 2 of 5 gives "2/5". The
        /// ValorPrincipal set in the initializer is always overwritten by the branch below.
        /// </summary>
        public ContaAReceber Cria(ContaAReceber modelo, ParcelaDTO parcela, int numeroTotalDeParcelas)
        {
            var conta = new ContaAReceber
            {
                Tipo = modelo.Tipo,
                IdMoeda = modelo.IdMoeda,
                IdEmpresa = modelo.IdEmpresa,
                IdCliente = modelo.IdCliente,
                IdFatura = modelo.IdFatura,
                IdUnidadeDeNegocio = modelo.IdUnidadeDeNegocio,
                NumeroDocumento = modelo.NumeroDocumento,
                DataEmissao = modelo.DataEmissao,
                Observacoes = modelo.Observacoes,
                IdAnoAgricola = modelo.IdAnoAgricola,
                //Calculados
                Id = 0,
                TimeStamp = null,
                NumeroParcela = parcela.NumeroParcela + "/" + numeroTotalDeParcelas,
                DataVencimento = parcela.DataVencimento,
                DataFluxoDeCaixa = parcela.DataVencimento,
                ValorPrincipal = modelo.DocumentoEmMoedaEstrangeira == null ? parcela.ValorPrincipal : modelo.DocumentoEmMoedaEstrangeira.ValorPrincipalAoCambioFinal,
                Origem = modelo.Origem,
                IdOrigem = modelo.IdOrigem,
                EmailDoCliente = modelo.EmailDoCliente,
                IdContaContabilCliente = modelo.IdContaContabilCliente,
                NfEntrada = modelo.NfEntrada,
                NomeDaEmpresa = modelo.NomeDaEmpresa,
                NomeDaMoeda = modelo.NomeDaMoeda,
                NomeDaUnidadeDeNegocio = modelo.NomeDaUnidadeDeNegocio,
                NomeDoCliente = modelo.NomeDoCliente,
                NomeFantasiaDoCliente = modelo.NomeFantasiaDoCliente,
                SimboloDaMoeda = modelo.SimboloDaMoeda
            };
            // Without a foreign-currency document, the installment keeps its own principal in
            // local terms.
            if (modelo.DocumentoEmMoedaEstrangeira == null)
            {
                conta.ValorPrincipal = parcela.ValorPrincipal;
            }
            else
            {
                // The steps below change the Clone result, not the template's document. Id and
                // TimeStamp are reset so it counts as new. The installment's value becomes its
                // principal, and Calcula must run before the converted values are read.
                // ValorPrincipal takes the value at the initial rate, while the initializer used
                // the final rate.
                conta.DocumentoEmMoedaEstrangeira = modelo.DocumentoEmMoedaEstrangeira.Clone();
                conta.DocumentoEmMoedaEstrangeira.Id = 0;
                conta.DocumentoEmMoedaEstrangeira.TimeStamp = null;
                conta.DocumentoEmMoedaEstrangeira.ValorPrincipal = parcela.ValorPrincipal;
                conta.DocumentoEmMoedaEstrangeira.Calcula();
                conta.ValorPrincipal = conta.DocumentoEmMoedaEstrangeira.ValorPrincipalAoCambioInicial;
                conta.ValorDaVariacaoCambial = conta.DocumentoEmMoedaEstrangeira.ValorDaVariacaoCambialTotal;
                // The foreign total comes from parcela.Valor, a separate field from the
                // parcela.ValorPrincipal used above.
                conta.ValorTotalEmMoedaEstrangeira = parcela.Valor;
            }
            return conta;
        }

        /// <summary>
        /// Plain copy with the amounts and dates kept. The cash-flow date comes from the template's
        /// due date, not from its DataFluxoDeCaixa. Id, NumeroDocumento, NumeroParcela and Origem
        /// are not copied.
        /// </summary>
        public ContaAReceber Cria(ContaAReceber modelo)
        {
            var conta = new ContaAReceber
            {
                Tipo = modelo.Tipo,
                IdMoeda = modelo.IdMoeda,
                IdEmpresa = modelo.IdEmpresa,
                IdCliente = modelo.IdCliente,
                IdUnidadeDeNegocio = modelo.IdUnidadeDeNegocio,
                ValorPrincipal = modelo.ValorPrincipal,
                Observacoes = modelo.Observacoes,
                IdAnoAgricola = modelo.IdAnoAgricola,
                //Calculados
                DataEmissao = modelo.DataEmissao,
                DataVencimento = modelo.DataVencimento,
                DataFluxoDeCaixa = modelo.DataVencimento,
                ValorDaVariacaoCambial = modelo.ValorDaVariacaoCambial
            };
            return conta;
        }

        /// <summary>
        /// Forecast receivable for a sale option. Every date uses DataDoExercicio when set, else
        /// DataDaOpcao. moeda and cliente must not be null, because moeda.Nome,
        /// cliente.NomeENomeFantasia and later cliente.Id are read directly. The principal is set
        /// here only when IdMoeda is 1; otherwise it stays 0 until the block below.
        /// </summary>
        public ContaAReceber Cria(OpcaoDeVendaBO opcao, UnidadeDeNegocioBO unidadeDeNegocio, ClienteFornecedorBO cliente, ContaContabilDTO contaDebito, Moeda moeda)
        {
            var conta = new ContaAReceber
            {
                Tipo = "Previsao",
                IdMoeda = opcao.IdMoeda,
                IdEmpresa = opcao.IdVendedor,
                IdCliente = opcao.IdComprador,
                IdUnidadeDeNegocio = opcao.IdUnidadeDeNegocio,
                ValorPrincipal = opcao.IdMoeda == 1 ? opcao.ValorLiquidoProjetado : 0,
                IdAnoAgricola = opcao.IdAnoAgricola,
                DataEmissao = opcao.DataDoExercicio ?? opcao.DataDaOpcao,
                DataVencimento = opcao.DataDoExercicio ?? opcao.DataDaOpcao,
                DataFluxoDeCaixa = opcao.DataDoExercicio ?? opcao.DataDaOpcao,
                Origem = "Opção de Venda",
                IdOrigem = opcao.Id,
                NumeroDocumento = string.Format("Opção de Venda {0}", opcao.Id),
                NomeDaUnidadeDeNegocio = unidadeDeNegocio == null ? string.Empty : unidadeDeNegocio.Nome,
                NomeFantasiaDoCliente = cliente == null ? string.Empty : cliente.NomeFantasia,
                NomeDoCliente = cliente == null ? string.Empty : cliente.Nome,
                NomeDaMoeda = moeda.Nome,
                RazaoSocialENomeFantasiaDoCliente = cliente.NomeENomeFantasia,
                SimboloDaMoeda = moeda.Simbolo
            };
            // The document is created from conta, so it must come after the initializer. Its
            // principal is the projected net value, and after Calcula the receivable takes the
            // value at the final rate. This has to run before the entry below, which copies
            // ValorPrincipal.
            if (opcao.IdMoeda != 1)
            {
                conta.DocumentoEmMoedaEstrangeira = new DocumentoEmMoedaEstrangeiraFactory().Cria(conta, moeda);
                conta.DocumentoEmMoedaEstrangeira.ValorPrincipal = opcao.ValorLiquidoProjetado;
                conta.DocumentoEmMoedaEstrangeira.Calcula();
                conta.ValorPrincipal = conta.DocumentoEmMoedaEstrangeira.ValorPrincipalAoCambioFinal;
            }
            // The entry reuses ValorPrincipal for its total and for both partidas, so debit equals
            // credit; a principal of 1000 gives a debit of 1000 and a credit of 1000.
            conta.LancamentoContabil = new LancamentoContabilBO();
            conta.LancamentoContabil.DataReferencia = opcao.DataDoExercicio ?? opcao.DataDaOpcao;
            conta.LancamentoContabil.IdAnoAgricola = opcao.IdAnoAgricola;
            conta.LancamentoContabil.IdEmpresa = opcao.IdVendedor;
            conta.LancamentoContabil.IsPrevisao = true;
            conta.LancamentoContabil.NumeroDocumento = string.Format("Opção de Venda {0}", opcao.Id);
            conta.LancamentoContabil.Origem = "ContasAReceber";
            conta.LancamentoContabil.Valor = conta.ValorPrincipal;
            conta.LancamentoContabil.Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>();
            var debito = new LancamentoContabilBO.Partida();
            debito.CodigoReduzidoDaContaContabil = contaDebito.CodigoReduzido;
            debito.IdClienteFornecedor = cliente.Id;
            debito.IdContaContabil = contaDebito.Id;
            debito.NomeDaContaContabil = string.Format("{0} - {1}", contaDebito.CodigoReduzido, contaDebito.Nome);
            debito.NomeDoClienteFornecedor = string.Format("{0} - {1}", cliente.Id, cliente.Nome);
            debito.ValorDebito = conta.ValorPrincipal;
            conta.LancamentoContabil.Partidas.Add(debito);
            var credito = new LancamentoContabilBO.Partida();
            // The credit side gets only a placeholder name and no account id, so the account is
            // left to be filled in later.
            credito.NomeDaContaContabil = "<INFORME A CONTA>";
            credito.ValorCredito = conta.ValorPrincipal;
            conta.LancamentoContabil.Partidas.Add(credito);
            return conta;
        }
    }
}
