using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.service;

namespace Domain.factory
{
    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Fills the freight entry of a supplier invoice: each line of the transport document's
        /// classification is debited, and the carrier is credited with the document's net value.
        /// Any lines already on the entry are replaced.
        /// </summary>
        public void Monta(LancamentoContabilBO lancamento, ConhecimentoDeTransporteBO conhecimento, NotaFiscalDeFornecedorBO nota,
            ClienteFornecedorBO transportadora, Dictionary<int, CentroDeCusto> centrosDeCustos)
        {
            if (!transportadora.IdContaFornecedor.HasValue)
                throw new Exception("Transportadora sem vínculo com conta contábil!");

            lancamento.DataReferencia = nota.DataDeEntrada;
            lancamento.Historico = string.Format("FRETE A PAGAR A {0}", transportadora.Nome);
            lancamento.IdAnoAgricola = nota.IdAnoAgricola;
            // The note must have a company, or Value throws.
            lancamento.IdEmpresa = nota.IdEmpresa.Value;
            lancamento.IdOrigem = nota.Id;
            // "CTRC n" when the transport document has a number other than zero, else "NF n".
            lancamento.NumeroDocumento = conhecimento.NumeroDocumento.HasValue && conhecimento.NumeroDocumento != 0
                ? string.Format("CTRC {0}", conhecimento.NumeroDocumento)
                : string.Format("NF {0}", nota.NumeroNotaFiscal);
            lancamento.Origem = "FreteDeCompra";
            lancamento.Valor = conhecimento.ValorTotalLiquido;
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            foreach (var item in conhecimento.ClassificacaoContabil.Itens)
            {
                var debito = new LancamentoContabilBO.Partida();
                debito.IdContaContabil = item.IdContaContabil.Value;
                debito.IdCentroDeCustos = item.IdCentroDeCustos;
                // A known cost centre's own business unit takes priority over the unit on the
                // classification line.
                debito.IdUnidadeDeNegocios = item.IdCentroDeCustos.HasValue && centrosDeCustos.ContainsKey(item.IdCentroDeCustos.Value)
                    ? centrosDeCustos[item.IdCentroDeCustos.Value].IdUnidade
                    : item.IdUnidadeDeNegocio;
                debito.IdClienteFornecedor = item.IdClienteFornecedor;
                debito.ValorDebito = item.Valor;
                debito.TipoDeVinculo = "Item NF Fornecedor";
                lancamento.Partidas.Add(debito);
            }

            var credito = new LancamentoContabilBO.Partida();
            credito.IdContaContabil = transportadora.IdContaFornecedor.Value;
            credito.IdClienteFornecedor = conhecimento.IdTransportadora;
            credito.ValorCredito = conhecimento.ValorTotalLiquido;
            lancamento.Partidas.Add(credito);
        }

        /// <summary>
        /// Fills the entry of one debit note billed on an invoice: the client is debited and the
        /// expenses-to-reimburse account is credited with the item's net value. Any lines already
        /// on the entry are replaced.
        /// </summary>
        public void Monta(LancamentoContabilBO lancamento, FaturaBO fatura, FaturaBO.Item item, int idAnoAgricola,
            int idContaCliente, int idContaDespesasAReembolsar)
        {
            lancamento.DataReferencia = fatura.DataDeEmissao;
            lancamento.Historico = string.Format("{0} CFE FATURA {1}", item.Especificacao, fatura.Id);
            lancamento.IdAnoAgricola = idAnoAgricola;
            lancamento.IdEmpresa = fatura.IdEmpresa;
            lancamento.IdOrigem = item.IdOrigem;
            lancamento.NumeroDocumento = string.Format("Nota de débito {0}", item.IdOrigem);
            lancamento.Origem = "NotaDeDebito";
            lancamento.Valor = item.ValorLiquido;
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            var debito = new LancamentoContabilBO.Partida();
            debito.IdContaContabil = idContaCliente;
            debito.IdClienteFornecedor = fatura.IdCliente;
            debito.ValorDebito = item.ValorLiquido;
            lancamento.Partidas.Add(debito);

            var credito = new LancamentoContabilBO.Partida();
            credito.IdContaContabil = idContaDespesasAReembolsar;
            credito.ValorCredito = item.ValorLiquido;
            credito.Historico = "DESPESA A REEMBOLSAR";
            lancamento.Partidas.Add(credito);
        }

        /// <summary>
        /// Fills the entry of one service receipt billed on an invoice, the way receipts are
        /// posted on their own: the client is debited the net total, the discount account the
        /// discount split by business unit, and each receipt item is credited. Any lines already
        /// on the entry are replaced.
        /// </summary>
        public void Monta(LancamentoContabilBO lancamento, FaturaBO fatura, FaturaBO.Item item, ReciboDeServicos recibo, int idAnoAgricola,
            int idContaCliente, int idContaDescontos)
        {
            lancamento.DataReferencia = fatura.DataDeEmissao;
            lancamento.Historico = string.Format("SERVIÇOS PRESTADOS A {0} CFE FATURA {1}", recibo.NomeDoCliente, fatura.Id);
            lancamento.IdAnoAgricola = idAnoAgricola;
            lancamento.IdEmpresa = recibo.IdEmpresa;
            lancamento.IdOrigem = recibo.Id;
            lancamento.NumeroDocumento = string.Format("Recibo de serviços {0}", recibo.Id);
            lancamento.Origem = "Recibo de Serviços";
            lancamento.Valor = recibo.ValorTotalLiquido;
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            var partida = new LancamentoContabilBO.Partida();
            partida.IdClienteFornecedor = recibo.IdCliente;
            partida.IdContaContabil = idContaCliente;
            partida.ValorDebito = recibo.ValorTotalLiquido;
            lancamento.Partidas.Add(partida);

            if (recibo.ValorDoDesconto != 0)
            {
                var partidasDeDesconto = new List<LancamentoContabilBO.Partida>();
                foreach (var itemDoRecibo in recibo.Itens)
                {
                    partida = new LancamentoContabilBO.Partida();
                    partida.IdContaContabil = idContaDescontos;
                    partida.IdUnidadeDeNegocios = itemDoRecibo.IdUnidadeDeNegocio;
                    // Each item's share of the discount, in proportion to its value, rounded to
                    // cents; AjustaDebitos settles the rounding on the shares.
                    partida.ValorDebito = decimal.Round(itemDoRecibo.Valor / recibo.ValorTotal * recibo.ValorDoDesconto, 2);
                    lancamento.Partidas.Add(partida);
                    partidasDeDesconto.Add(partida);
                }
                new LancamentoContabilFacilities().AjustaDebitos(partidasDeDesconto, recibo.ValorDoDesconto);
            }

            foreach (var itemDoRecibo in recibo.Itens)
            {
                partida = new LancamentoContabilBO.Partida();
                partida.IdContaContabil = itemDoRecibo.IdContaCredito;
                partida.IdUnidadeDeNegocios = itemDoRecibo.IdUnidadeDeNegocio;
                partida.IdVinculo = itemDoRecibo.IdContrato;
                partida.TipoDeVinculo = itemDoRecibo.IdContrato == null ? null : "Contrato de serviços";
                partida.ValorCredito = itemDoRecibo.Valor;
                lancamento.Partidas.Add(partida);
            }
        }
        /// <summary>
        /// The credit line of a withheld tax of a supplier invoice, to the creditor account set up
        /// for that tax. Null for an unknown tax or a tax whose account has reduced code 0, so the
        /// caller skips it.
        /// </summary>
        private LancamentoContabilBO.Partida geraCreditoDeImpostoRetidoARecolher(NotaFiscalDeFornecedorBO.Retencao retencao, ParametrosDasRetencoesDeImpostos credores)
        {
            ParametrosDasRetencoesDeImpostos.Parametro parametroDoImposto = null;

            switch (retencao.NomeDoImposto)
            {
                case "IRPJ": parametroDoImposto = credores.ParametroIR; break;
                case "PIS": parametroDoImposto = credores.ParametroPIS; break;
                case "COFINS": parametroDoImposto = credores.ParametroCOFINS; break;
                case "CSLL": parametroDoImposto = credores.ParametroCSLL; break;
                case "ISS": parametroDoImposto = credores.ParametroISS; break;
                case "INSS": parametroDoImposto = credores.ParametroINSS; break;
            }

            if (parametroDoImposto == null || parametroDoImposto.CodigoReduzidoDaConta == 0)
                return null;

            return new LancamentoContabilBO.Partida()
            {
                Historico = RENRAVO.Infra.TypeExtension.MyString.LimitLength("Retenção " + parametroDoImposto.NomeDoTributo, 100),
                IdClienteFornecedor = parametroDoImposto.IdFornecedor,
                IdContaContabil = parametroDoImposto.IdConta,
                ValorCredito = retencao.Valor
            };
        }
        /// <summary>
        /// The debit of a tax on an outgoing invoice, to the tax's debit account on the item's
        /// business unit. The tax is found by name among the company's taxes.
        /// </summary>
        private PartidaContabil geraDebitoDeImposto(List<Imposto> impostos, string nomeDoImposto, decimal valor, int idUnidadeDeNegocio)
        {
            Imposto imposto = consultaImposto(impostos, nomeDoImposto);

            if (!imposto.IdContaContabilDebito.HasValue)
                throw new Exception(string.Format("A conta para débito do imposto {0} não foi definida no cadastro de impostos!", nomeDoImposto));

            PartidaContabil p = new PartidaContabil();
            p.IdContaContabil = imposto.IdContaContabilDebito.Value;
            p.IdUnidadeDeNegocio = idUnidadeDeNegocio;
            p.Natureza = "DEBITO";
            p.Valor = valor;
            return p;
        }

        /// <summary>
        /// The matching provision of a tax on an outgoing invoice: a credit to the tax's credit
        /// account.
        /// </summary>
        private PartidaContabil geraProvisaoDeImposto(List<Imposto> impostos, string nomeDoImposto, decimal valor)
        {
            Imposto imposto = consultaImposto(impostos, nomeDoImposto);

            if (!imposto.IdContaContabilCredito.HasValue)
                throw new Exception(string.Format("A conta para crédito do imposto {0} não foi definida no cadastro de impostos!", nomeDoImposto));

            PartidaContabil p = new PartidaContabil();
            p.IdContaContabil = imposto.IdContaContabilCredito.Value;
            p.Natureza = "CREDITO";
            p.Valor = valor;
            return p;
        }

        private Imposto consultaImposto(List<Imposto> impostos, string nomeDoImposto)
        {
            Imposto imposto = impostos.FirstOrDefault(i => i.Nome != null && i.Nome.Trim().ToUpper() == nomeDoImposto);

            if (imposto == null)
                throw new Exception(string.Format("Imposto {0} não cadastrado!", nomeDoImposto));

            return imposto;
        }
        /// <summary>
        /// A loose line of an entry: the value goes to the debit side for "DEBITO" and to the
        /// credit side for anything else. The account description is shown as the account name.
        /// </summary>
        public LancamentoContabilBO.Partida CriaPartida(string natureza, decimal valor, int idContaContabil, string descricaoDaContaContabil)
        {
            var partida = new LancamentoContabilBO.Partida();
            partida.IdContaContabil = idContaContabil;
            partida.NomeDaContaContabil = descricaoDaContaContabil;
            if (natureza == "DEBITO")
                partida.ValorDebito = valor;
            else
                partida.ValorCredito = valor;
            return partida;
        }
    }
}
