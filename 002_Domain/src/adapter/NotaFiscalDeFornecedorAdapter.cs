/*
 * Maps supplier invoices between the business object, the entity, child entities and two kinds of
 * list rows. The header entity overload flattens the optional transport document into freight
 * columns, falling back to empty strings, zeros or nulls when there is none. Item and withholding
 * entities receive the invoice id from the caller. The item proxy overload merges header and item
 * data into a single row for item listings. Both list-row overloads read the company through
 * Empresa and cast nullable values, so those must be present before calling.
 */
using System;
using Domain.bo;
using Domain.entity;
using Domain.proxy;

namespace Domain.adapter
{
    public class NotaFiscalDeFornecedorAdapter : AdapterBase
    {
        /// <summary>
        /// Builds the list row; the cast throws if DataDeVencimento is null, so the due date must
        /// be filled.
        /// </summary>
        public void Adapta(NotaFiscalDeFornecedorBO bo, NotaFiscalDeFornecedorProxy proxy)
        {
            proxy.Contabilizada = bo.Contabilizada;
            proxy.DataDeEmissao = bo.DataDeEmissao;
            proxy.DataDeEntrada = bo.DataDeEntrada;
            proxy.DataDeVencimento = (DateTime)bo.DataDeVencimento;
            proxy.Id = bo.Id;
            // Empresa must be loaded, because the company name is read through it and a null
            // Empresa throws here.
            proxy.NomeDaEmpresa = bo.Empresa.RazaoSocial;
            proxy.NomeDoFornecedor = bo.NomeDoFornecedor;
            proxy.NomeFantasiaDoFornecedor = bo.NomeFantasiaDoFornecedor;
            proxy.NomeDoLocalDeArmazenagem = bo.NomeDoLocalDeArmazenagem;
            proxy.NomeDaUnidadeDeNegocio = bo.NomeDaUnidadeDeNegocio;
            proxy.NumeroNotaFiscal = bo.NumeroNotaFiscal;
            proxy.NumerosDasOrdensDeCompra = bo.NumerosDasOrdensDeCompra;
            proxy.NumerosDosPedidos = bo.NumerosDosPedidos;
            proxy.SaldoAIxverenrComFinanceiro = bo.SaldoAIxverenrComFinanceiro;
            proxy.SerieNotaFiscal = bo.SerieNotaFiscal;
            // The list row's gross value is the total of the products, not a separate gross field.
            proxy.ValorBruto = bo.ValorTotalDosProdutos;
            proxy.ValorIxverendo = bo.ValorIxverendo;
            proxy.ValorLiquido = bo.ValorLiquido;
            proxy.Tag1 = bo.Tag1;
            proxy.IdTipoDeEntrada = bo.IdTipoDeEntrada;
        }

        /// <summary>
        /// Header write with the freight data flattened in. Here DataDeVencimento is assigned as
        /// the nullable value it is, unlike in the list-row overload, which casts it.
        /// </summary>
        public void Adapta(NotaFiscalDeFornecedorBO bo, NotaFiscalDeFornecedor entity)
        {
            entity.Id = bo.Id;
            entity.DataDeEntrada = bo.DataDeEntrada;
            entity.DataDeEmissao = bo.DataDeEmissao;
            entity.DataDeVencimento = bo.DataDeVencimento;
            entity.NumeroNotaFiscal = bo.NumeroNotaFiscal;
            entity.SerieNotaFiscal = bo.SerieNotaFiscal;
            entity.IdFornecedor = bo.IdFornecedor;
            entity.IdUnidadeDeNegocio = bo.IdUnidadeDeNegocio;
            entity.ValorLiquido = bo.ValorLiquido;
            entity.Observacao = bo.Observacao;
            entity.IdEmpresa = bo.IdEmpresa;
            entity.IdPesagem = bo.IdPesagem;
            entity.VerificarOrdemDeCompra = bo.VerificarOrdemDeCompra;
            entity.ValorTotalDosProdutos = bo.ValorTotalDosProdutos;
            entity.ChaveDeAcesso = bo.ChaveDeAcesso;
            entity.NaturezaDaOperacao = bo.NaturezaDaOperacao;
            entity.SiglaDoEstadoDeOrigem = bo.SiglaDoEstadoDeOrigem;
            entity.SiglaDoEstadoDeDestino = bo.SiglaDoEstadoDeDestino;
            entity.TipoDeOperacao = bo.TipoDeOperacao;
            entity.ValorDaBaseDeCalculoDasRetencoes = bo.ValorDaBaseDeCalculoDasRetencoes;
            entity.PercentagemTotalDasRetencoes = bo.PercentagemTotalDasRetencoes;
            entity.ValorTotalDasRetencoes = bo.ValorTotalDasRetencoes;
            entity.ValorDoDesconto = bo.ValorDoDesconto;
            // Each freight field down to ObservacoesFrete repeats the same null test on
            // ConhecimentoDeTransporte. With no transport document, text columns get string.Empty,
            // weights and money get 0, and the carrier, document number, payment authorization and
            // closing date get null. With one present, e.g. PesoBruto 30000, Tara 12000 and
            // PesoLiquido 18000, the three weights are copied as given and are not computed from
            // each other.
            entity.NomeDoMotorista = (bo.ConhecimentoDeTransporte == null) ? string.Empty : bo.ConhecimentoDeTransporte.NomeDoMotorista;
            entity.PlacaDoVeiculo1 = (bo.ConhecimentoDeTransporte == null) ? string.Empty : bo.ConhecimentoDeTransporte.PlacaDoVeiculo1;
            entity.PlacaDoVeiculo2 = (bo.ConhecimentoDeTransporte == null) ? string.Empty : bo.ConhecimentoDeTransporte.PlacaDoVeiculo2;
            entity.PesoBruto = (bo.ConhecimentoDeTransporte == null) ? 0 : bo.ConhecimentoDeTransporte.PesoBruto;
            entity.Tara = (bo.ConhecimentoDeTransporte == null) ? 0 : bo.ConhecimentoDeTransporte.Tara;
            entity.PesoLiquido = (bo.ConhecimentoDeTransporte == null) ? 0 : bo.ConhecimentoDeTransporte.PesoLiquido;
            // The (int?) cast gives the conditional a nullable type, so null can be one of its two
            // results.
            entity.IdTransportadora = (bo.ConhecimentoDeTransporte == null) ? (int?)null : bo.ConhecimentoDeTransporte.IdTransportadora;
            // Freight per ton comes from the document's ValorPorTonelada and the freight total
            // from its gross total; the names differ on the two sides.
            entity.FretePorTonelada = (bo.ConhecimentoDeTransporte == null) ? 0M : bo.ConhecimentoDeTransporte.ValorPorTonelada;
            entity.ValorTotalFrete = (bo.ConhecimentoDeTransporte == null) ? 0M : bo.ConhecimentoDeTransporte.ValorTotalBruto;
            entity.PesoBaseDescontoFrete = (bo.ConhecimentoDeTransporte == null) ? 0 : bo.ConhecimentoDeTransporte.PesoBaseDesconto;
            entity.PrecoDescontoFrete = (bo.ConhecimentoDeTransporte == null) ? 0M : bo.ConhecimentoDeTransporte.PrecoDesconto;
            entity.ValorDescontoFrete = (bo.ConhecimentoDeTransporte == null) ? 0M : bo.ConhecimentoDeTransporte.ValorDesconto;
            entity.ValorTotalLiquidoFrete = (bo.ConhecimentoDeTransporte == null) ? 0M : bo.ConhecimentoDeTransporte.ValorTotalLiquido;
            entity.DataFechamentoFrete = (bo.ConhecimentoDeTransporte == null) ? (DateTime?)null : bo.ConhecimentoDeTransporte.DataFechamentoFrete;
            entity.NumeroConhecimento = (bo.ConhecimentoDeTransporte == null) ? (int?)null : bo.ConhecimentoDeTransporte.NumeroDocumento;
            entity.SerieConhecimento = (bo.ConhecimentoDeTransporte == null) ? string.Empty : bo.ConhecimentoDeTransporte.SerieDocumento;
            entity.IdAutorizacaoDePagamentoDoFrete = (bo.ConhecimentoDeTransporte == null) ? (int?)null : bo.ConhecimentoDeTransporte.IdAutorizacaoDePagamento;
            entity.ObservacoesFrete = (bo.ConhecimentoDeTransporte == null) ? string.Empty : bo.ConhecimentoDeTransporte.Observacoes;
            entity.Tag1 = bo.Tag1;
            entity.IdTipoDeEntrada = bo.IdTipoDeEntrada;
            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Item write: IdNota comes from the argument, so each item links to the invoice id the
        /// caller passes. Tax amounts, credit flags, CFOP codes and the freight apportionment are
        /// copied as given.
        /// </summary>
        public void Adapta(NotaFiscalDeFornecedorBO.Item bo, ItemDeNotaFiscalDeFornecedorEntity entity, int idNota)
        {
            entity.Id = bo.Id;
            entity.IdNota = idNota;
            entity.IdItem = bo.IdItem;
            entity.IdUnidade = bo.IdUnidade;
            entity.Quantidade = bo.Quantidade;
            entity.Valor = bo.Valor;
            entity.ValorUnitario = bo.ValorUnitario;
            entity.IdItemDeOrdemDeCompra = bo.IdItemDeOrdemDeCompra;
            entity.IdLocalDeArmazenagem = bo.IdLocalDeArmazenagem;
            entity.Especificacoes = bo.Especificacoes;
            entity.ValorDesconto = bo.ValorDesconto;
            entity.ValorLiquido = bo.ValorLiquido;
            entity.Destino = bo.Destino;
            entity.ValorFinalLiquido = bo.ValorFinalLiquido;
            entity.ValorRateioFrete = bo.ValorRateioFrete;
            entity.IdItemDeImobilizado = bo.IdItemDeImobilizado;
            entity.LeituraHorimetro = bo.LeituraHorimetro;
            entity.Especialidade = bo.Especialidade;
            entity.ValorIcms = bo.ValorIcms;
            entity.ValorIcmsSt = bo.ValorIcmsSt;
            entity.ValorIpi = bo.ValorIpi;
            entity.ValorFrete = bo.ValorFrete;
            entity.ValorSeguro = bo.ValorSeguro;
            entity.ValorOutrasDespesas = bo.ValorOutrasDespesas;
            entity.ValorAcrescimosEDescontos = bo.ValorAcrescimosEDescontos;
            entity.CfopSaida = bo.CfopSaida;
            entity.CfopEntrada = bo.CfopEntrada;
            entity.GeraCreditoIcms = bo.GeraCreditoIcms;
            entity.GeraCreditoIcmsSt = bo.GeraCreditoIcmsSt;
            entity.GeraCreditoIpi = bo.GeraCreditoIpi;
            entity.ValorNaoReembolsavel = bo.ValorNaoReembolsavel;
            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Withholding write: one tax name with its percentage and value, linked by the idNota
        /// argument, with the row version passed to Copia.
        /// </summary>
        public void Adapta(NotaFiscalDeFornecedorBO.Retencao bo, RetencaoEmNotaFiscalDeFornecedorEntity entity, int idNota)
        {
            entity.Id = bo.Id;
            entity.IdNota = idNota;
            entity.NomeDoImposto = bo.NomeDoImposto;
            entity.Percentagem = bo.Percentagem;
            entity.Valor = bo.Valor;
            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Builds one listing row for an invoice item from both the invoice header and the item.
        /// The header supplies the company, supplier, business unit, dates and invoice number; the
        /// item supplies the stock item, unit, location, quantities and values.
        /// </summary>
        public void Adapta(NotaFiscalDeFornecedorBO nota, NotaFiscalDeFornecedorBO.Item item, ItemDeNotaFiscalDeFornecedorProxy proxy)
        {
            proxy.IdNota = nota.Id;
            // A missing company id becomes 0 here, while the business unit id is cast and throws
            // on null.
            proxy.IdEmpresa = nota.IdEmpresa ?? 0;
            proxy.IdFornecedor = nota.IdFornecedor;
            // The stock item, unit and storage location ids are cast from nullable values, so an
            // item missing any of them throws InvalidOperationException.
            proxy.IdItemDeEstoque = (int)item.IdItem;
            proxy.IdUnidadeDeMedida = (int)item.IdUnidade;
            proxy.IdLocalDeArmazenagem = (int)item.IdLocalDeArmazenagem;
            proxy.IdUnidadeDeNegocio = (int)nota.IdUnidadeDeNegocio;
            proxy.IdItemDeImobilizado = item.IdItemDeImobilizado;
            proxy.DataDeEmissao = nota.DataDeEmissao;
            proxy.DataDeEntrada = nota.DataDeEntrada;
            proxy.NumeroNotaFiscal = nota.NumeroNotaFiscal;
            proxy.Destino = item.Destino;
            proxy.Especificacoes = item.Especificacoes;
            proxy.Quantidade = item.Quantidade;
            proxy.ValorUnitario = item.ValorUnitario;
            // The item's Valor fills the gross value column.
            proxy.ValorBruto = item.Valor;
            proxy.ValorAcrescimosEDescontos = item.ValorAcrescimosEDescontos;
            proxy.ValorRateioFrete = item.ValorRateioFrete;
            proxy.ValorFinalLiquido = item.ValorFinalLiquido;
            // Reading RazaoSocial through nota.Empresa throws if the company object is not loaded.
            proxy.NomeDaEmpresa = nota.Empresa.RazaoSocial;
            proxy.NomeDoFornecedor = nota.NomeDoFornecedor;
            // Unlike Empresa, the unit and stock item objects may be absent; when they are, the
            // abbreviation and the name become empty strings.
            proxy.AbreviaturaDaUnidadeDeMedida = (item.UnidadeDeMedida == null) ? string.Empty : item.UnidadeDeMedida.Abreviatura;
            proxy.NomeDoItemDeEstoque = (item.ItemDeEstoque == null) ? string.Empty : item.ItemDeEstoque.Nome;
            proxy.NomeDoLocalDeArmazenagem = item.NomeDoLocalDeArmazenagem;
            proxy.IdOrdemDeCompra = item.IdOrdemDeCompra;
            proxy.NomeDaUnidadeDeNegocio = nota.NomeDaUnidadeDeNegocio;
            proxy.CodigoDeFrota = item.CodigoDeFrota;
            proxy.DescricaoDoImobilizado = item.DescricaoDeItemDeImobilizado;
        }
    }
}
