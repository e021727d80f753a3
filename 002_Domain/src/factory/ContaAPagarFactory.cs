/*
 * Builds ContaAPagar payables and forecasts from several sources: tax withholdings on supplier or
 * purchase invoices, blank forms, installment models, purchase orders, payroll commitments,
 * service payment authorizations and multi-installment entries. Each Cria overload returns newly
 * constructed objects filled from its arguments. The withholding overloads first validate the tax
 * parameter, then set the due date on a configured day in the month after the invoice's reference
 * date, moved back to a business day. The installment overloads copy shared fields from a model or
 * entry. When a DocumentoEmMoedaEstrangeira is present, they clone it for each installment and
 * read the local-currency amounts from it after its Calcula.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.type;
using Domain.vo;
using RENRAVO.Infra.TypeExtension;
using System;
using System.Collections.Generic;

namespace Domain.factory
{
    public class ContaAPagarFactory
    {
        /// <summary>
        /// Turns one tax withholding on a supplier invoice into a single-installment "Titulo" owed
        /// to the supplier configured for that tax. The three parameter checks run before any date
        /// work. A zero account, due day or supplier id throws an Exception that names the tax.
        /// </summary>
        public ContaAPagar Cria(NotaFiscalDeFornecedorBO nota, NotaFiscalDeFornecedorBO.Retencao retencao, ParametrosDasRetencoesDeImpostos.Parametro parametro, string origem, int idAnoAgricola, string formaDeCobranca)
        {
            if (parametro.IdConta == 0)
            {
                throw new Exception(string.Format("Conta contábil para provisionamento do tributo {0} não informada!", retencao.NomeDoImposto));
            }

            if (parametro.DiaDeVencimento == 0)
            {
                throw new Exception(string.Format("Dia de vencimento do tributo {0} não informado!", retencao.NomeDoImposto));
            }

            if (parametro.IdFornecedor == 0)
            {
                throw new Exception(string.Format("Fornecedor para provisionamento do tributo {0} não informado!", retencao.NomeDoImposto));
            }

            // The due date falls in the month after the invoice's due date, or after its issue
            // date when no due date is set. Month 12 rolls over: a reference in month 12 gives
            // month 1 of the next year, while month 5 gives month 6 of the same year. The day
            // comes from the parameter, and MyDate.GetNewDate assembles the date.
            var data = nota.DataDeVencimento ?? nota.DataDeEmissao;
            var diaVencimento = parametro.DiaDeVencimento;
            var mes = data.Month < 12 ? data.Month + 1 : 1;
            var ano = data.Month < 12 ? data.Year : data.Year + 1;
            var vencimento = MyDate.GetNewDate(diaVencimento, mes, ano);

            // Steps back one day at a time until MyDate.IsDiaUtil accepts the date. A non-business
            // day therefore moves to an earlier business day, and the result never falls after the
            // computed date. The loop body is empty because all the work happens in the iterator.
            for (var dataUteis = new MyDate(); !dataUteis.IsDiaUtil(vencimento); vencimento = vencimento.AddDays(-1))
            {
            }

            // Cash-flow and due dates are the same. Amount and principal both equal the withheld
            // value, the currency id is fixed at 1 and the installment label is always "1/1".
            // IdEmpresa.Value throws when the invoice has no company. The "#,###" format uses the
            // current culture's group separator, so 12345 becomes 12,345 or 12.345, and 0 gives
            // just "NF ".
            return new ContaAPagar
            {
                DataEmissao = nota.DataDeEmissao,
                DataFluxoDeCaixa = vencimento,
                DataVencimento = vencimento,
                IdAnoAgricola = idAnoAgricola,
                IdEmpresa = nota.IdEmpresa.Value,
                IdFornecedor = parametro.IdFornecedor,
                IdMoeda = 1,
                IdOrigem = nota.Id,
                IdUnidadeDeNegocio = nota.IdUnidadeDeNegocio,
                NumeroDocumento = string.Format("NF {0}", nota.NumeroNotaFiscal.ToString("#,###")),
                NumeroParcela = "1/1",
                Observacoes = string.Format("{0} RETIDO NA FONTE {1} - CNPJ {2}", retencao.NomeDoImposto, nota.NomeDoFornecedor, nota.CnpjCpfFormatadoDoFornecedor),
                Origem = origem,
                Tipo = "Titulo",
                Valor = retencao.Valor,
                ValorPrincipal = retencao.Valor,
                FormaDeCobranca = formaDeCobranca
            };
        }

        /// <summary>
        /// Follows the same validation and due-date derivation as the supplier-invoice overload,
        /// for a purchase invoice. The only difference in the result is that the supplier name and
        /// formatted CPF/CNPJ in Observacoes come from nota.Fornecedor instead of flat fields on
        /// the invoice.
        /// </summary>
        public ContaAPagar Cria(NotaFiscalDeCompraBO nota, NotaFiscalDeCompraBO.Retencao retencao, ParametrosDasRetencoesDeImpostos.Parametro parametro, string origem, int idAnoAgricola, string formaDeCobranca)
        {
            if (parametro.IdConta == 0)
            {
                throw new Exception(string.Format("Conta contábil para provisionamento do tributo {0} não informada!", retencao.NomeDoImposto));
            }

            if (parametro.DiaDeVencimento == 0)
            {
                throw new Exception(string.Format("Dia de vencimento do tributo {0} não informado!", retencao.NomeDoImposto));
            }

            if (parametro.IdFornecedor == 0)
            {
                throw new Exception(string.Format("Fornecedor para provisionamento do tributo {0} não informado!", retencao.NomeDoImposto));
            }

            var data = nota.DataDeVencimento ?? nota.DataDeEmissao;
            var diaVencimento = parametro.DiaDeVencimento;
            var mes = data.Month < 12 ? data.Month + 1 : 1;
            var ano = data.Month < 12 ? data.Year : data.Year + 1;
            var vencimento = MyDate.GetNewDate(diaVencimento, mes, ano);

            for (var dataUteis = new MyDate(); !dataUteis.IsDiaUtil(vencimento); vencimento = vencimento.AddDays(-1))
            {
            }

            return new ContaAPagar
            {
                DataEmissao = nota.DataDeEmissao,
                DataFluxoDeCaixa = vencimento,
                DataVencimento = vencimento,
                IdAnoAgricola = idAnoAgricola,
                IdEmpresa = nota.IdEmpresa.Value,
                IdFornecedor = parametro.IdFornecedor,
                IdMoeda = 1,
                IdOrigem = nota.Id,
                IdUnidadeDeNegocio = nota.IdUnidadeDeNegocio,
                NumeroDocumento = string.Format("NF {0}", nota.NumeroNotaFiscal.ToString("#,###")),
                NumeroParcela = "1/1",
                Observacoes = string.Format("{0} RETIDO NA FONTE {1} - CNPJ {2}", retencao.NomeDoImposto, nota.Fornecedor.Nome, nota.Fornecedor.CpfCnpjFormatado),
                Origem = origem,
                Tipo = "Titulo",
                Valor = retencao.Valor,
                ValorPrincipal = retencao.Valor,
                FormaDeCobranca = formaDeCobranca
            };
        }

        /// <summary>
        /// Creates a blank forecast ("Previsao") for a new payable form, dated today, with no
        /// accounting ("Nenhuma") and an empty LancamentoContabilBO. IdMoeda stays 1 whatever moeda
        /// is passed; moeda supplies only the name and symbol, and a null moeda leaves both empty.
        /// </summary>
        public ContaAPagar Cria(Moeda moeda, int idAnoAgricola)
        {
            return new ContaAPagar
            {
                Tipo = "Previsao",
                IdMoeda = 1,
                NomeDaMoeda = moeda == null ? string.Empty : moeda.Nome,
                SimboloDaMoeda = moeda == null ? string.Empty : moeda.Simbolo,
                IdAnoAgricola = idAnoAgricola,
                Contabilizacao = "Nenhuma",
                LancamentoContabil = new LancamentoContabilBO(),
                DataEmissao = DateTime.Today,
                DataVencimento = DateTime.Today,
                DataFluxoDeCaixa = DateTime.Today,
                FormaDeCobranca = "Não especificado"
            };
        }

        /// <summary>
        /// Builds one installment from a model payable and a ParcelaDTO. Parties, documents, tags,
        /// interest accounts and accounting mode come from the model, while the due date and
        /// amounts come from the installment.
        /// </summary>
        public ContaAPagar Cria(ContaAPagar modelo, ParcelaDTO parcela, int numeroTotalDeParcelas)
        {
            var ret = new ContaAPagar();

            ret.Tipo = modelo.Tipo;

            ret.IdMoeda = modelo.IdMoeda;
            ret.IdEmpresa = modelo.IdEmpresa;
            ret.IdFornecedor = modelo.IdFornecedor;
            ret.IdContaContabilFornecedor = modelo.IdContaContabilFornecedor;
            ret.NomeDaContaContabilDoFornecedor = modelo.NomeDaContaContabilDoFornecedor;
            ret.IdUnidadeDeNegocio = modelo.IdUnidadeDeNegocio;

            ret.NomeDaEmpresa = modelo.NomeDaEmpresa;

            ret.NomeDoFornecedor = modelo.NomeDoFornecedor;
            ret.NomeFantasiaDoFornecedor = modelo.NomeFantasiaDoFornecedor;
            // This formatted "name - trade name" value is assigned again near the end of the
            // method from the model's own RazaoSocialENomeFantasiaDoFornecedor, and that later
            // value is the one the result keeps.
            ret.RazaoSocialENomeFantasiaDoFornecedor = string.Format("{0} - {1}", modelo.NomeDoFornecedor, modelo.NomeFantasiaDoFornecedor);

            ret.NomeDaUnidadeDeNegocio = modelo.NomeDaUnidadeDeNegocio;

            ret.NumeroDocumento = modelo.NumeroDocumento;
            ret.NumeroDoPedido = modelo.NumeroDoPedido;

            ret.DataEmissao = modelo.DataEmissao;
            ret.Observacoes = modelo.Observacoes;
            ret.IdAnoAgricola = modelo.IdAnoAgricola;

            // An empty Origem becomes null, so only a non-empty origin is carried over.
            ret.Origem = string.IsNullOrEmpty(modelo.Origem) ? null : modelo.Origem;
            ret.IdOrigem = modelo.IdOrigem;

            // The label is the installment number over the total passed in; installment 2 of 3
            // gives "2/3". The cash-flow date follows the due date.
            ret.NumeroParcela = parcela.NumeroParcela + "/" + numeroTotalDeParcelas;
            ret.DataVencimento = parcela.DataVencimento;
            ret.DataFluxoDeCaixa = ret.DataVencimento;
            ret.IdMoeda = modelo.IdMoeda;
            ret.NomeDaMoeda = modelo.NomeDaMoeda;
            ret.SimboloDaMoeda = modelo.SimboloDaMoeda;
            ret.FormaDeCobranca = modelo.FormaDeCobranca;

            ret.Tag1 = modelo.Tag1;
            ret.Tag2 = modelo.Tag2;

            // A foreign-currency model gives the installment its own clone of the model's
            // document, with Id and TimeStamp cleared. The installment's principal and interest
            // are set on the clone in foreign currency before Calcula. Afterwards principal and
            // interest come from the document at the initial rate, Valor is the total at the final
            // rate, the exchange variation is stored, and parcela.Valor is kept as the foreign
            // total.
            if (modelo.DocumentoEmMoedaEstrangeira != null)
            {
                ret.DocumentoEmMoedaEstrangeira = modelo.DocumentoEmMoedaEstrangeira.Clone();
                ret.DocumentoEmMoedaEstrangeira.Id = 0;
                ret.DocumentoEmMoedaEstrangeira.TimeStamp = null;
                ret.DocumentoEmMoedaEstrangeira.ValorPrincipal = parcela.ValorPrincipal;
                ret.DocumentoEmMoedaEstrangeira.ValorDosJuros = parcela.ValorDosJurosProvisionados;
                ret.DocumentoEmMoedaEstrangeira.Calcula();

                ret.ValorPrincipal = ret.DocumentoEmMoedaEstrangeira.ValorPrincipalAoCambioInicial;
                ret.ValorDosJurosProvisionados = ret.DocumentoEmMoedaEstrangeira.ValorDosJurosAoCambioInicial;
                ret.Valor = ret.DocumentoEmMoedaEstrangeira.ValorTotalAoCambioFinal;
                ret.ValorDaVariacaoCambial = ret.DocumentoEmMoedaEstrangeira.ValorDaVariacaoCambialTotal;
                ret.ValorTotalEmMoedaEstrangeira = parcela.Valor;
            }
            else
            {
                // Without a foreign document, Valor is principal plus provisioned interest; 1000 +
                // 50 gives 1050.
                ret.ValorPrincipal = parcela.ValorPrincipal;
                ret.ValorDosJurosProvisionados = parcela.ValorDosJurosProvisionados;
                ret.Valor = ret.ValorPrincipal + ret.ValorDosJurosProvisionados;
            }

            ret.IdContaDeDebitoDaProvisaoDeJuros = modelo.IdContaDeDebitoDaProvisaoDeJuros;
            ret.IdContaDeCreditoDaProvisaoDeJuros = modelo.IdContaDeCreditoDaProvisaoDeJuros;
            ret.NomeDoFornecedor = modelo.NomeDoFornecedor;
            ret.RazaoSocialENomeFantasiaDoFornecedor = modelo.RazaoSocialENomeFantasiaDoFornecedor;
            ret.IdNotaDeDebito = modelo.IdNotaDeDebito;
            ret.DescricaoDaNotaDeDebito = modelo.DescricaoDaNotaDeDebito;
            ret.Contabilizacao = modelo.Contabilizacao;

            return ret;
        }

        /// <summary>
        /// Copies a subset of a payable: parties, amounts including exchange variation, dates,
        /// foreign total, document and order numbers, billing form and tags. The installment label,
        /// origin, foreign document, interest fields and accounting settings are not copied, and
        /// the cash-flow date is reset to the due date.
        /// </summary>
        public ContaAPagar Cria(ContaAPagar modelo)
        {
            var ret = new ContaAPagar();

            ret.Tipo = modelo.Tipo;
            ret.IdMoeda = modelo.IdMoeda;
            ret.IdEmpresa = modelo.IdEmpresa;
            ret.IdFornecedor = modelo.IdFornecedor;
            ret.IdUnidadeDeNegocio = modelo.IdUnidadeDeNegocio;

            ret.ValorPrincipal = modelo.ValorPrincipal;
            ret.ValorDaVariacaoCambial = modelo.ValorDaVariacaoCambial;
            ret.Valor = modelo.Valor;
            ret.Observacoes = modelo.Observacoes;
            ret.IdAnoAgricola = modelo.IdAnoAgricola;

            ret.DataEmissao = modelo.DataEmissao;

            ret.DataVencimento = modelo.DataVencimento;
            ret.DataFluxoDeCaixa = ret.DataVencimento;
            ret.IdMoeda = modelo.IdMoeda;

            ret.ValorTotalEmMoedaEstrangeira = modelo.ValorTotalEmMoedaEstrangeira;
            ret.FormaDeCobranca = modelo.FormaDeCobranca;

            ret.NumeroDocumento = modelo.NumeroDocumento;
            ret.NumeroDoPedido = modelo.NumeroDoPedido;

            ret.Tag1 = modelo.Tag1;
            ret.Tag2 = modelo.Tag2;
            return ret;
        }

        /// <summary>
        /// Builds a forecast payable from a purchase order, dated today, with no accounting and an
        /// origin of "OrdemDeCompra" pointing at the order id. Principal is the order's net value
        /// in local currency, Valor is its current value in local currency, and the exchange
        /// variation comes from the order.
        /// </summary>
        public ContaAPagar Cria(OrdemDeCompra ordemDeCompra, int idAnoAgricola, DocumentoEmMoedaEstrangeira documentoEmMoedaEstrangeira, string formaDeCobranca)
        {
            var ret = new ContaAPagar();

            ret.IdAnoAgricola = idAnoAgricola;
            ret.ValorPrincipal = ordemDeCompra.ValorLiquidoEmMoedaCorrente;
            ret.ValorDaVariacaoCambial = ordemDeCompra.ValorDaVariacaoCambial;
            ret.Valor = ordemDeCompra.ValorAtualEmMoedaCorrente;
            ret.Tipo = "Previsao";
            ret.IdUnidadeDeNegocio = ordemDeCompra.IdUnidadeDeNegocio;
            ret.IdEmpresa = ordemDeCompra.IdEmpresa;
            ret.IdFornecedor = ordemDeCompra.IdFornecedor;
            ret.IdMoeda = ordemDeCompra.IdMoeda;

            ret.NomeDaMoeda = ordemDeCompra.NomeDaMoeda;
            ret.SimboloDaMoeda = ordemDeCompra.SimboloDaMoeda;
            ret.NomeDoFornecedor = ordemDeCompra.NomeDoFornecedor;

            ret.Origem = "OrdemDeCompra";
            ret.IdOrigem = ordemDeCompra.Id;

            ret.NumeroParcela = string.Empty;
            ret.NumeroDocumento = "Ordem " + ordemDeCompra.Id;
            ret.NumeroDoPedido = ordemDeCompra.NumeroDoPedido;

            ret.DataEmissao = System.DateTime.Today;
            ret.DataVencimento = System.DateTime.Today;
            ret.DataFluxoDeCaixa = System.DateTime.Today;
            ret.FormaDeCobranca = formaDeCobranca;

            ret.Contabilizacao = "Nenhuma";
            ret.LancamentoContabil = new LancamentoContabilBO();

            // When a foreign-currency document is given, its clone is retagged as "Conta a Pagar"
            // with IdDocumento and Id set to 0, and the order total is kept as the foreign amount.
            // Without one, the payable holds local-currency values only.
            if (documentoEmMoedaEstrangeira != null)
            {
                ret.DocumentoEmMoedaEstrangeira = documentoEmMoedaEstrangeira.Clone();
                ret.DocumentoEmMoedaEstrangeira.TipoDeDocumento = "Conta a Pagar";
                ret.DocumentoEmMoedaEstrangeira.IdDocumento = 0;
                ret.DocumentoEmMoedaEstrangeira.Id = 0;
                ret.ValorTotalEmMoedaEstrangeira = ordemDeCompra.Total;
            }

            return ret;
        }

        /// <summary>
        /// Creates a payable for one payroll commitment. The due and cash-flow dates come from the
        /// commitment, and Vencimento.Value throws when it has none. The payroll's CEI registration
        /// becomes the document number.
        /// </summary>
        public ContaAPagar Cria(FolhaDePagamento folha, FolhaDePagamento.Compromisso compromisso, string formaDeCobranca)
        {
            return new ContaAPagar
            {
                DataEmissao = folha.DataDeLancamento,
                DataFluxoDeCaixa = compromisso.Vencimento.Value,
                DataVencimento = compromisso.Vencimento.Value,
                IdAnoAgricola = folha.IdAnoAgricola,
                IdEmpresa = folha.IdEmpresa,
                IdMoeda = 1,
                Origem = "Folha Pgto",
                Tipo = "Titulo",
                NumeroDocumento = folha.MatriculaCEI,
                FormaDeCobranca = formaDeCobranca,
                Observacoes = "FOLHA DE PAGAMENTO"
            };
        }

        /// <summary>
        /// Creates one installment of a service payment authorization. Principal and amount both
        /// equal the installment value, and the currency id is 1.
        /// </summary>
        public ContaAPagar Cria(AutorizacaoDePagamentoDeServicosBO autorizacao, AutorizacaoDePagamentoDeServicosBO.Parcela parcela, int idAnoAgricola, int numeroDaParcela)
        {
            var ret = new ContaAPagar();

            ret.IdAnoAgricola = idAnoAgricola;
            ret.ValorPrincipal = parcela.Valor;
            ret.Valor = parcela.Valor;
            ret.Tipo = "Titulo";
            ret.IdEmpresa = autorizacao.IdEmpresa;
            ret.IdFornecedor = autorizacao.IdFornecedor;
            ret.IdMoeda = 1;

            // Maps the three listed service types to origin codes; any other type leaves Origem
            // unassigned.
            switch (autorizacao.TipoDeServico)
            {
                case "Frete de Compra": ret.Origem = "FreteDeCompra"; break;
                case "Frete de Grãos": ret.Origem = "FreteDeGraos"; break;
                case "Mecanização Agrícola": ret.Origem = "Servicos"; break;
            }

            ret.IdOrigem = autorizacao.Id;
            ret.IdUnidadeDeNegocio = autorizacao.IdUnidadeDeNegocio;
            // The label uses the caller's installment number over the authorization's count, for
            // example "2/4". The document number is "Aut.Pgto 15" when the authorization has no
            // number, or "NF-88 - Aut.Pgto 15" otherwise, and only that combined form goes through
            // Truncate(50).
            ret.NumeroParcela = string.Format("{0}/{1}", numeroDaParcela, autorizacao.NumeroDeParcelas);
            ret.NumeroDocumento = string.IsNullOrEmpty(autorizacao.NumeroDocumento) ?
                string.Format("Aut.Pgto {0}", autorizacao.Id) :
                (string.Format("{0} - Aut.Pgto {1}", autorizacao.NumeroDocumento, autorizacao.Id)).Truncate(50);
            ret.DataEmissao = autorizacao.Data;
            ret.DataVencimento = parcela.DataVencimento;
            ret.DataFluxoDeCaixa = parcela.DataVencimento;
            ret.NomeDoFornecedor = autorizacao.NomeDoFornecedor;
            ret.Observacoes = autorizacao.Observacoes;
            ret.FormaDeCobranca = autorizacao.FormaDeCobranca;

            return ret;
        }

        /// <summary>
        /// Expands a payable entry into one "Titulo" per element of Parcelas, copying the entry's
        /// shared fields and setting accounting to "Nota Fiscal". An empty Parcelas list yields an
        /// empty result.
        /// </summary>
        public List<ContaAPagar> Cria(LancamentoDeContasAPagarDTO lancamento)
        {
            var ret = new List<ContaAPagar>();

            foreach (var previsao in lancamento.Parcelas)
            {
                var provisao = new ContaAPagar();

                provisao.CodigoDeBarras = previsao.CodigoDeBarras;

                provisao.IdAnoAgricola = lancamento.IdAnoAgricola;
                provisao.Tipo = "Titulo";
                provisao.IdEmpresa = lancamento.IdEmpresa;
                provisao.IdFornecedor = lancamento.IdFornecedor;
                provisao.IdUnidadeDeNegocio = lancamento.IdUnidadeDeNegocio;
                provisao.IdMoeda = lancamento.IdMoeda;
                provisao.NomeDoFornecedor = lancamento.NomeDoFornecedor;
                provisao.NomeDaUnidadeDeNegocio = lancamento.NomeDaUnidadeDeNegocio;
                provisao.Origem = lancamento.Origem;
                // The label is each installment's Numero over the list size; with three
                // installments, a Numero of 2 gives "2/3".
                provisao.NumeroParcela = string.Format("{0}/{1}", previsao.Numero, lancamento.Parcelas.Count);
                provisao.NumeroDocumento = lancamento.NumeroDocumento;
                provisao.NumeroDoPedido = lancamento.NumeroDoPedido;
                provisao.DataEmissao = lancamento.DataEmissao;
                provisao.DataVencimento = previsao.DataVencimento;
                provisao.DataFluxoDeCaixa = provisao.DataVencimento;
                provisao.IdContaDeDebitoDaProvisaoDeJuros = lancamento.IdContaDeDebitoDaProvisaoDeJuros;
                provisao.IdContaDeCreditoDaProvisaoDeJuros = lancamento.IdContaDeCreditoDaProvisaoDeJuros;
                provisao.Observacoes = lancamento.Observacoes;
                provisao.Contabilizacao = "Nota Fiscal";
                provisao.LancamentoContabil = new LancamentoContabilBO();
                provisao.NomeDaMoeda = lancamento.NomeDaMoeda;
                provisao.SimboloDaMoeda = lancamento.SimboloDaMoeda;
                provisao.FormaDeCobranca = lancamento.FormaDeCobranca;

                provisao.Tag1 = lancamento.Tag1;
                provisao.Tag2 = lancamento.Tag2;

                // A missing base forecast id becomes 0.
                provisao.IdPrevisaoBase = previsao.IdPrevisaoBase ?? 0;
                provisao.FormaDeBaixaDaPrevisao = previsao.FormaDeBaixaDaPrevisaoBase;

                // Local-currency entries add principal and interest. When the entry carries a
                // foreign document, as set by the DocumentoEmMoedaEstrangeiraFactory overload for
                // LancamentoDeContasAPagarDTO, each installment gets its own Clone with Id and
                // TimeStamp cleared. Calcula then runs on that installment's foreign principal and
                // interest, and the converted amounts are taken as in the installment-model
                // overload.
                if (lancamento.DocumentoEmMoedaEstrangeira == null)
                {
                    provisao.ValorPrincipal = previsao.ValorPrincipal;
                    provisao.ValorDosJurosProvisionados = previsao.ValorDosJurosProvisionados;
                    provisao.Valor = provisao.ValorPrincipal + provisao.ValorDosJurosProvisionados;
                }
                else
                {
                    provisao.DocumentoEmMoedaEstrangeira = lancamento.DocumentoEmMoedaEstrangeira.Clone();
                    provisao.DocumentoEmMoedaEstrangeira.Id = 0;
                    provisao.DocumentoEmMoedaEstrangeira.TimeStamp = null;
                    provisao.DocumentoEmMoedaEstrangeira.ValorPrincipal = previsao.ValorPrincipal;
                    provisao.DocumentoEmMoedaEstrangeira.ValorDosJuros = previsao.ValorDosJurosProvisionados;
                    provisao.DocumentoEmMoedaEstrangeira.Calcula();

                    provisao.ValorPrincipal = provisao.DocumentoEmMoedaEstrangeira.ValorPrincipalAoCambioInicial;
                    provisao.ValorDosJurosProvisionados = provisao.DocumentoEmMoedaEstrangeira.ValorDosJurosAoCambioInicial;
                    provisao.Valor = provisao.DocumentoEmMoedaEstrangeira.ValorTotalAoCambioFinal;
                    provisao.ValorDaVariacaoCambial = provisao.DocumentoEmMoedaEstrangeira.ValorDaVariacaoCambialTotal;
                    provisao.ValorTotalEmMoedaEstrangeira = previsao.Valor;
                }

                // The amount still to ixverente starts at the principal, which excludes interest
                // and exchange variation.
                provisao.SaldoAIxverenr = provisao.ValorPrincipal;

                ret.Add(provisao);
            }
            return ret;
        }
    }
}
