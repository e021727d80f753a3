/*
 * Converts purchase invoices (notas fiscais de compra) between their business object, DTO, list
 * proxy and persistence entity shapes, with one Adapta overload per direction. Reading goes from
 * NotaFiscalDeCompraBO to DTO, flattening names and descriptions from related objects. Editing
 * goes from DTO to NotaFiscalDeFornecedorBO. Inclusion goes from DTO plus a repository to a
 * NotaFiscalDeCompraBO whose items and retentions are created through the BO's own factory
 * methods. Saving fills a NotaFiscalDeFornecedor entity and separate item and retention entities,
 * each tied to the note by an idNota passed in by the caller. The adapter holds no state of its
 * own and relies only on the Copia helper from AdapterBase for timestamps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.interfaces;
using Domain.proxy;
using Domain.type;


namespace Domain.adapter
{
    /// <summary>
    /// Stateless adapter: every overload reads only its arguments, so one instance can be reused
    /// for any number of notes. The three value-returning overloads build a new target; the void
    /// overloads fill a target object supplied by the caller.
    /// </summary>
    public class NotaFiscalDeCompraAdapter : AdapterBase
    {
        /// <summary>
        /// Adapta um BO para um DTO. NÃO deve ser usada para a inclusão de novas notas.
        /// </summary>
        /// <param name="notaBO">BO com os dados a serem adaptados.</param>
        /// <returns>Retorna um DTO com os dados recuperados a partir do BO.</returns>
        public NotaFiscalDeCompraDTO Adapta(NotaFiscalDeCompraBO notaBO)
        {
            // A new DTO is built on every call, and the BO is only read, never written. The header
            // fields come first, then the items, then the retentions.
            NotaFiscalDeCompraDTO notaDTO = new NotaFiscalDeCompraDTO();
            notaDTO.ChaveDeAcesso = notaBO.ChaveDeAcesso;
            // Accounting classifications are duplicated through Clona when present, so editing the
            // DTO's classification does not touch the BO's instance. A null stays null instead of
            // throwing.
            notaDTO.ClassificacaoContabilDoDesconto = notaBO.ClassificacaoContabilDoDesconto == null ? null : notaBO.ClassificacaoContabilDoDesconto.Clona();
            notaDTO.ClassificacaoContabilDoCredito = notaBO.ClassificacaoContabilDoCredito == null ? null : notaBO.ClassificacaoContabilDoCredito.Clona();
            // The CPF/CNPJ is read from the related Fornecedor object, not from an id stored on
            // the note.
            notaDTO.CnpjCpfDoFornecedor = notaBO.Fornecedor.CpfCnpj;
            notaDTO.ConhecimentoDeTransporte = notaBO.ConhecimentoDeTransporte == null ? null : notaBO.ConhecimentoDeTransporte.Clona();
            // Contabilizada becomes display text rather than a flag. A note with a
            // LancamentoContabil gets "Sim", and one with null gets "Não". The edit overload below
            // copies this text back unchanged.
            notaDTO.Contabilizada = notaBO.LancamentoContabil == null ? "Não" : "Sim";
            notaDTO.DataDeEmissao = notaBO.DataDeEmissao;
            notaDTO.DataDeEntrada = notaBO.DataDeEntrada;
            notaDTO.DataDeVencimento = notaBO.DataDeVencimento;
            // Builds a one-line label for the debit note from its Id and client name. For example,
            // Id 42 and NomeDoCliente "Cliente A" give "42 - Cliente A". With no debit note the
            // label is an empty string, not null.
            notaDTO.DescricaoDaNotaDeDebito = notaBO.NotaDeDebito == null ? string.Empty : string.Format("{0} - {1}", notaBO.NotaDeDebito.Id, notaBO.NotaDeDebito.NomeDoCliente);
            // The weighing description is flattened to text, or an empty string when there is no
            // Pesagem. The Pesagem object itself is also assigned further down.
            notaDTO.DescricaoDaPesagem = notaBO.Pesagem == null ? string.Empty : notaBO.Pesagem.Descricao;
            // Empresa is duplicated with Clone when present, or left null. It is the Empresa
            // type's own copy method, not the Clona used for classifications.
            notaDTO.Empresa = notaBO.Empresa == null ? null : notaBO.Empresa.Clone();
            notaDTO.Id = notaBO.Id;
            notaDTO.IdAnoAgricola = notaBO.IdAnoAgricola;
            notaDTO.IdArquivoPdf = notaBO.IdArquivoPdf;
            notaDTO.IdArquivoRSE = notaBO.IdArquivoRSE;
            notaDTO.IdArquivoXml = notaBO.IdArquivoXml;
            notaDTO.IdEmpresa = notaBO.IdEmpresa;
            notaDTO.IdFornecedor = notaBO.IdFornecedor;
            notaDTO.IdNotaDeDebito = notaBO.IdNotaDeDebito;
            notaDTO.IdPesagem = notaBO.IdPesagem;
            notaDTO.IdTipoDeEntrada = notaBO.IdTipoDeEntrada;
            notaDTO.IdUnidadeDeNegocio = notaBO.IdUnidadeDeNegocio;
            // The accounting entry is cloned when present. Its presence is also what drove the
            // Contabilizada text above.
            notaDTO.LancamentoContabil = notaBO.LancamentoContabil == null ? null : notaBO.LancamentoContabil.Clone();
            notaDTO.NaturezaDaOperacao = notaBO.NaturezaDaOperacao;
            // Business unit and supplier names are flattened into strings. A missing related
            // object yields an empty string, so bound screens never see null here.
            notaDTO.NomeDaUnidadeDeNegocio = notaBO.UnidadeDeNegocio == null ? string.Empty : notaBO.UnidadeDeNegocio.Nome;
            notaDTO.NomeDoFornecedor = notaBO.Fornecedor == null ? string.Empty : notaBO.Fornecedor.Nome;
            notaDTO.NomeFantasiaDoFornecedor = notaBO.Fornecedor == null ? string.Empty : notaBO.Fornecedor.NomeFantasia;
            notaDTO.NumeroNotaFiscal = notaBO.NumeroNotaFiscal;
            notaDTO.Observacao = notaBO.Observacao;
            // Pesagem is assigned directly, not through Clona or Clone, unlike the other related
            // objects copied above.
            notaDTO.Pesagem = notaBO.Pesagem;
            notaDTO.SerieNotaFiscal = notaBO.SerieNotaFiscal;
            notaDTO.SiglaDoEstadoDeDestino = notaBO.SiglaDoEstadoDeDestino;
            notaDTO.Tag1 = notaBO.Tag1;
            notaDTO.TimeStamp = notaBO.TimeStamp;
            notaDTO.TipoDeOperacao = notaBO.TipoDeOperacao;
            notaDTO.ValorDoDesconto = notaBO.ValorDoDesconto;
            notaDTO.ValorImpostosARecuperar = notaBO.ValorImpostosARecuperar;
            notaDTO.ValorIxverendo = notaBO.ValorIxverendo;
            notaDTO.ValorLiquido = notaBO.ValorLiquido;
            notaDTO.ValorLiquidoDosItens = notaBO.ValorLiquidoDosItens;
            notaDTO.ValorTotalDasRetencoesPersistidas = notaBO.ValorTotalDasRetencoesPersistidas;
            notaDTO.ValorTotalDosProdutos = notaBO.ValorTotalDosProdutos;
            notaDTO.VerificarOrdemDeCompra = notaBO.VerificarOrdemDeCompra;
            // The DTO gets a fresh ExtendedBindingList. Items are converted one by one in the BO's
            // order, so positions match between the two lists.
            notaDTO.Itens = new ExtendedBindingList<NotaFiscalDeCompraDTO.Item>();
            // Expects notaBO.Itens to be non-null. An empty list simply produces a DTO with no
            // items.
            foreach (NotaFiscalDeCompraBO.Item itemBO in notaBO.Itens)
            {
                NotaFiscalDeCompraDTO.Item itemDTO = new NotaFiscalDeCompraDTO.Item();
                itemDTO.CfopEntrada = itemBO.CfopEntrada;
                itemDTO.CfopSaida = itemBO.CfopSaida;
                // Each item's accounting classification is cloned like the header's, or left null
                // when absent.
                itemDTO.ClassificacaoContabil = itemBO.ClassificacaoContabil == null ? null : itemBO.ClassificacaoContabil.Clona();
                itemDTO.CodigoDeFrota = itemBO.CodigoDeFrota;
                itemDTO.DataDaNotaFiscal = itemBO.DataDaNotaFiscal;
                itemDTO.DescricaoDoItemDeImobilizado = itemBO.DescricaoDeItemDeImobilizado;
                itemDTO.DescricaoDoItemDeImobilizado = itemBO.DescricaoDeItemDeImobilizado;
                itemDTO.Destino = itemBO.Destino;
                itemDTO.Especialidade = itemBO.Especialidade;
                itemDTO.Especificacoes = itemBO.Especificacoes;
                itemDTO.GTINDoProduto = itemBO.GTINDoProduto;
                itemDTO.GeraCreditoIcms = itemBO.GeraCreditoIcms;
                itemDTO.GeraCreditoIcmsSt = itemBO.GeraCreditoIcmsSt;
                itemDTO.GeraCreditoIpi = itemBO.GeraCreditoIpi;
                itemDTO.Id = itemBO.Id;
                itemDTO.IdCliente = itemBO.IdCliente;
                itemDTO.IdItem = itemBO.IdItem;
                itemDTO.IdItemDeOrdemDeCompra = itemBO.IdItemDeOrdemDeCompra;
                itemDTO.IdLocalDeArmazenagem = itemBO.IdLocalDeArmazenagem;
                itemDTO.IdMoedaDaOrdemDeCompra = itemBO.IdMoedaDaOrdemDeCompra;
                itemDTO.IdNota = itemBO.IdNota;
                itemDTO.IdOrdemDeCompra = itemBO.IdOrdemDeCompra;
                itemDTO.IdUnidade = itemBO.IdUnidade;
                itemDTO.IdUnidadeDeMedidaDaOrdemDeCompra = itemBO.IdUnidadeDeMedidaDaOrdemDeCompra;
                // The stock item's name and account ids are flattened from ItemDeEstoque. When
                // ItemDeEstoque is null, the name is empty and both ids are null. When it is
                // present, its Grupo is dereferenced, so Grupo must be set.
                itemDTO.NomeDoItemDeEstoque = itemBO.ItemDeEstoque == null ? string.Empty : itemBO.ItemDeEstoque.Nome;
                // IdContaEstoque comes from the group's IdContaContabil, and the next line takes
                // IdContaCustoDespesa from the group's IdCustoDespesa. The cast to int? lets the
                // null branch and the value branch share one type.
                itemDTO.IdContaEstoque = itemBO.ItemDeEstoque == null ? (int?)null : itemBO.ItemDeEstoque.Grupo.IdContaContabil;
                itemDTO.IdContaCustoDespesa = itemBO.ItemDeEstoque == null ? (int?)null : itemBO.ItemDeEstoque.Grupo.IdCustoDespesa;
                itemDTO.LeituraHorimetro = itemBO.LeituraHorimetro;
                itemDTO.NomeDoLocalDeArmazenagem = itemBO.NomeDoLocalDeArmazenagem;
                itemDTO.NumeroDoPedido = itemBO.NumeroDoPedido;
                itemDTO.NumeroESerieDaNotaFiscal = itemBO.NumeroESerieDaNotaFiscal;
                itemDTO.Quantidade = itemBO.Quantidade;
                itemDTO.TimeStamp = itemBO.TimeStamp;
                // Unit abbreviation and kg conversion factor come from UnidadeDeMedida. When it is
                // missing, they become an empty string and a null decimal.
                itemDTO.AbreviaturaDaUnidade = itemBO.UnidadeDeMedida == null ? string.Empty : itemBO.UnidadeDeMedida.Abreviatura;
                itemDTO.FatorDeConversaoParaKg = itemBO.UnidadeDeMedida == null ? (decimal?)null : itemBO.UnidadeDeMedida.FatorDeConversaoParaKg;
                itemDTO.UnidadeDeTrabalho = itemBO.UnidadeDeTrabalho;
                itemDTO.Valor = itemBO.Valor;
                itemDTO.ValorAcrescimosEDescontos = itemBO.ValorAcrescimosEDescontos;
                itemDTO.ValorDesconto = itemBO.ValorDesconto;
                itemDTO.ValorFinalLiquido = itemBO.ValorFinalLiquido;
                itemDTO.ValorFrete = itemBO.ValorFrete;
                itemDTO.ValorIcms = itemBO.ValorIcms;
                itemDTO.ValorIpi = itemBO.ValorIpi;
                itemDTO.ValorLiquido = itemBO.ValorLiquido;
                itemDTO.ValorLiquidoEmMoedaEstrangeira = itemBO.ValorLiquidoEmMoedaEstrangeira;
                itemDTO.ValorNaoReembolsavel = itemBO.ValorNaoReembolsavel;
                itemDTO.ValorOutrasDespesas = itemBO.ValorOutrasDespesas;
                itemDTO.ValorRateioFrete = itemBO.ValorRateioFrete;
                itemDTO.ValorSeguro = itemBO.ValorSeguro;
                itemDTO.ValorUnitario = itemBO.ValorUnitario;
                itemDTO.ValorUnitarioMedioDaOrdemDeCompra = itemBO.ValorUnitarioMedioDaOrdemDeCompra;
                // The finished item DTO is appended, keeping the source order.
                notaDTO.Itens.Add(itemDTO);
            }
            // Retention totals are copied into a new RetencoesDeImpostos before its lines. This
            // needs notaBO.Retencoes to be non-null even when the note has no retentions.
            notaDTO.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostos();
            notaDTO.Retencoes.PercentagemTotal = notaBO.Retencoes.PercentagemTotal;
            notaDTO.Retencoes.ValorDaBaseDeCalculo = notaBO.Retencoes.ValorDaBaseDeCalculo;
            notaDTO.Retencoes.ValorTotal = notaBO.Retencoes.ValorTotal;
            // The retention list is created before the loop so that an empty source still yields
            // an empty list rather than null.
            notaDTO.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.Retencao>();
            // Retentions are copied one to one. Order and any repeated tax names are kept as they
            // are, unlike the inclusion overload, which merges entries by tax name.
            foreach (NotaFiscalDeCompraBO.Retencao retencaoBO in notaBO.Retencoes.Itens)
            {
                NotaFiscalDeCompraDTO.Retencao retencaoDTO = new NotaFiscalDeCompraDTO.Retencao();
                retencaoDTO.Id = retencaoBO.Id;
                retencaoDTO.IdNota = retencaoBO.IdNota;
                retencaoDTO.NomeDoImposto = retencaoBO.NomeDoImposto;
                retencaoDTO.Percentagem = retencaoBO.Percentagem;
                retencaoDTO.TimeStamp = retencaoBO.TimeStamp;
                retencaoDTO.Valor = retencaoBO.Valor;
                notaDTO.Retencoes.Itens.Add(retencaoDTO);
            }

            // Returns a DTO that shares no cloned members with the BO. Plain values are copied,
            // and Pesagem is assigned directly.
            return notaDTO;
        }

        /// <summary>
        /// Adaptar um DTO para seu correspondente BO. Esse método deve ser usado apenas para a edição de notas existentes.
        /// </summary>
        /// <param name="notaDTO">DTO com os dados a serem adaptados.</param>
        /// <returns>Retorna a entidade resultante da adaptação.</returns>
        public NotaFiscalDeFornecedorBO Adapta(NotaFiscalDeCompraDTO notaDTO)
        {
            // Produces a NotaFiscalDeFornecedorBO, a different type from the BO used for
            // inclusion. Display fields already flattened in the DTO are carried across as they
            // stand, with no lookups of related objects.
            NotaFiscalDeFornecedorBO notaBO = new NotaFiscalDeFornecedorBO();
            notaBO.ChaveDeAcesso = notaDTO.ChaveDeAcesso;
            notaBO.ClassificacaoContabilDoDesconto = notaDTO.ClassificacaoContabilDoDesconto == null ? null : notaDTO.ClassificacaoContabilDoDesconto.Clona();
            notaBO.CnpjCpfDoFornecedor = notaDTO.CnpjCpfDoFornecedor;
            notaBO.ConhecimentoDeTransporte = notaDTO.ConhecimentoDeTransporte == null ? null : notaDTO.ConhecimentoDeTransporte.Clona();
            // Contabilizada arrives as the "Sim"/"Não" text produced by the BO-to-DTO overload and
            // is kept as text.
            notaBO.Contabilizada = notaDTO.Contabilizada;
            notaBO.DataDeEmissao = notaDTO.DataDeEmissao;
            notaBO.DataDeEntrada = notaDTO.DataDeEntrada;
            notaBO.DataDeVencimento = notaDTO.DataDeVencimento;
            notaBO.DescricaoDaNotaDeDebito = notaDTO.DescricaoDaNotaDeDebito;
            notaBO.DescricaoDaPesagem = notaDTO.DescricaoDaPesagem;
            // Empresa and, further down, LancamentoContabil are cloned so the edited BO does not
            // share those instances with the DTO.
            notaBO.Empresa = notaDTO.Empresa == null ? null : notaDTO.Empresa.Clone();
            notaBO.Id = notaDTO.Id;
            notaBO.IdAnoAgricola = notaDTO.IdAnoAgricola;
            notaBO.IdArquivoPdf = notaDTO.IdArquivoPdf;
            notaBO.IdArquivoRSE = notaDTO.IdArquivoRSE;
            notaBO.IdArquivoXml = notaDTO.IdArquivoXml;
            notaBO.IdEmpresa = notaDTO.IdEmpresa;
            notaBO.IdFornecedor = notaDTO.IdFornecedor;
            notaBO.IdNotaDeDebito = notaDTO.IdNotaDeDebito;
            notaBO.IdPesagem = notaDTO.IdPesagem;
            notaBO.IdTipoDeEntrada = notaDTO.IdTipoDeEntrada;
            notaBO.IdUnidadeDeNegocio = notaDTO.IdUnidadeDeNegocio;
            notaBO.LancamentoContabil = notaDTO.LancamentoContabil == null ? null : notaDTO.LancamentoContabil.Clone();
            notaBO.NaturezaDaOperacao = notaDTO.NaturezaDaOperacao;
            notaBO.NomeDaUnidadeDeNegocio = notaDTO.NomeDaUnidadeDeNegocio;
            notaBO.NomeDoFornecedor = notaDTO.NomeDoFornecedor;
            notaBO.NomeFantasiaDoFornecedor = notaDTO.NomeFantasiaDoFornecedor;
            notaBO.NumeroNotaFiscal = notaDTO.NumeroNotaFiscal;
            notaBO.Observacao = notaDTO.Observacao;
            // Pesagem and the flattened names come straight from the DTO, so this BO reflects
            // whatever the screen last held.
            notaBO.Pesagem = notaDTO.Pesagem;
            notaBO.SerieNotaFiscal = notaDTO.SerieNotaFiscal;
            notaBO.SiglaDoEstadoDeDestino = notaDTO.SiglaDoEstadoDeDestino;
            notaBO.Tag1 = notaDTO.Tag1;
            notaBO.TimeStamp = notaDTO.TimeStamp;
            notaBO.TipoDeOperacao = notaDTO.TipoDeOperacao;
            notaBO.ValorDoDesconto = notaDTO.ValorDoDesconto;
            notaBO.ValorImpostosARecuperar = notaDTO.ValorImpostosARecuperar;
            notaBO.ValorIxverendo = notaDTO.ValorIxverendo;
            notaBO.ValorLiquido = notaDTO.ValorLiquido;
            notaBO.ValorLiquidoDosItens = notaDTO.ValorLiquidoDosItens;
            notaBO.ValorTotalDasRetencoesPersistidas = notaDTO.ValorTotalDasRetencoesPersistidas;
            notaBO.ValorTotalDosProdutos = notaDTO.ValorTotalDosProdutos;
            notaBO.VerificarOrdemDeCompra = notaDTO.VerificarOrdemDeCompra;
            // Items go into a new ExtendedBindingList created directly with new, without going
            // through any BO factory method, and are added explicitly in DTO order.
            notaBO.Itens = new ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();
            foreach (NotaFiscalDeCompraDTO.Item itemDTO in notaDTO.Itens)
            {
                // Each edited item is a NotaFiscalDeFornecedorBO.Item built from the DTO item
                // field by field. The DTO's display-only fields, such as NomeDoItemDeEstoque and
                // the unit abbreviation, are not carried over.
                NotaFiscalDeFornecedorBO.Item itemBO = new NotaFiscalDeFornecedorBO.Item();
                itemBO.CfopEntrada = itemDTO.CfopEntrada;
                itemBO.CfopSaida = itemDTO.CfopSaida;
                itemBO.ClassificacaoContabil = itemDTO.ClassificacaoContabil == null ? null : itemDTO.ClassificacaoContabil.Clona();
                itemBO.CodigoDeFrota = itemDTO.CodigoDeFrota;
                itemBO.DataDaNotaFiscal = itemDTO.DataDaNotaFiscal;
                itemBO.DescricaoDeItemDeImobilizado = itemDTO.DescricaoDoItemDeImobilizado;
                itemBO.DescricaoDeItemDeImobilizado = itemDTO.DescricaoDoItemDeImobilizado;
                itemBO.Destino = itemDTO.Destino;
                itemBO.Especialidade = itemDTO.Especialidade;
                itemBO.Especificacoes = itemDTO.Especificacoes;
                itemBO.GTINDoProduto = itemDTO.GTINDoProduto;
                itemBO.GeraCreditoIcms = itemDTO.GeraCreditoIcms;
                itemBO.GeraCreditoIcmsSt = itemDTO.GeraCreditoIcmsSt;
                itemBO.GeraCreditoIpi = itemDTO.GeraCreditoIpi;
                itemBO.Id = itemDTO.Id;
                itemBO.IdCliente = itemDTO.IdCliente;
                itemBO.IdItem = itemDTO.IdItem;
                itemBO.IdItemDeOrdemDeCompra = itemDTO.IdItemDeOrdemDeCompra;
                itemBO.IdLocalDeArmazenagem = itemDTO.IdLocalDeArmazenagem;
                itemBO.IdMoedaDaOrdemDeCompra = itemDTO.IdMoedaDaOrdemDeCompra;
                itemBO.IdNota = itemDTO.IdNota;
                itemBO.IdOrdemDeCompra = itemDTO.IdOrdemDeCompra;
                itemBO.IdUnidade = itemDTO.IdUnidade;
                itemBO.IdUnidadeDeMedidaDaOrdemDeCompra = itemDTO.IdUnidadeDeMedidaDaOrdemDeCompra;
                itemBO.LeituraHorimetro = itemDTO.LeituraHorimetro;
                itemBO.NomeDoLocalDeArmazenagem = itemDTO.NomeDoLocalDeArmazenagem;
                itemBO.NumeroDoPedido = itemDTO.NumeroDoPedido;
                itemBO.NumeroESerieDaNotaFiscal = itemDTO.NumeroESerieDaNotaFiscal;
                itemBO.Quantidade = itemDTO.Quantidade;
                itemBO.TimeStamp = itemDTO.TimeStamp;
                itemBO.UnidadeDeTrabalho = itemDTO.UnidadeDeTrabalho;
                itemBO.Valor = itemDTO.Valor;
                itemBO.ValorAcrescimosEDescontos = itemDTO.ValorAcrescimosEDescontos;
                itemBO.ValorDesconto = itemDTO.ValorDesconto;
                itemBO.ValorFinalLiquido = itemDTO.ValorFinalLiquido;
                itemBO.ValorFrete = itemDTO.ValorFrete;
                itemBO.ValorIcms = itemDTO.ValorIcms;
                itemBO.ValorIpi = itemDTO.ValorIpi;
                itemBO.ValorLiquido = itemDTO.ValorLiquido;
                itemBO.ValorLiquidoEmMoedaEstrangeira = itemDTO.ValorLiquidoEmMoedaEstrangeira;
                itemBO.ValorNaoReembolsavel = itemDTO.ValorNaoReembolsavel;
                itemBO.ValorOutrasDespesas = itemDTO.ValorOutrasDespesas;
                itemBO.ValorRateioFrete = itemDTO.ValorRateioFrete;
                itemBO.ValorSeguro = itemDTO.ValorSeguro;
                itemBO.ValorUnitario = itemDTO.ValorUnitario;
                itemBO.ValorUnitarioMedioDaOrdemDeCompra = itemDTO.ValorUnitarioMedioDaOrdemDeCompra;
                notaBO.Itens.Add(itemBO);
            }
            // This BO stores retentions as a flat list. The three totals go into separate
            // properties on the note instead of a RetencoesDeImpostos object.
            notaBO.Retencoes = new ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            // The DTO's Retencoes must be non-null, since its totals and Itens are read without a
            // check.
            notaBO.PercentagemTotalDasRetencoes = notaDTO.Retencoes.PercentagemTotal;
            notaBO.ValorDaBaseDeCalculoDasRetencoes = notaDTO.Retencoes.ValorDaBaseDeCalculo;
            notaBO.ValorTotalDasRetencoes = notaDTO.Retencoes.ValorTotal;
            // Every DTO retention becomes its own BO retention, keeping order and repeated tax
            // names.
            foreach (NotaFiscalDeCompraDTO.Retencao retencaoDTO in notaDTO.Retencoes.Itens)
            {
                NotaFiscalDeFornecedorBO.Retencao retencaoBO = new NotaFiscalDeFornecedorBO.Retencao();
                retencaoBO.Id = retencaoDTO.Id;
                retencaoBO.IdNota = retencaoDTO.IdNota;
                retencaoBO.NomeDoImposto = retencaoDTO.NomeDoImposto;
                retencaoBO.Percentagem = retencaoDTO.Percentagem;
                retencaoBO.TimeStamp = retencaoDTO.TimeStamp;
                retencaoBO.Valor = retencaoDTO.Valor;
                notaBO.Retencoes.Add(retencaoBO);
            }

            // The returned BO holds its own lists; adding or removing items on it does not change
            // the DTO's lists.
            return notaBO;
        }

        /// <summary>
        /// Adapta um DTO para seu correspondente BO. Esse método deve ser usado APENAS para a inclusão de novas notas.
        /// </summary>
        /// <param name="notaDTO">DTO a ser adaptado.</param>
        /// <returns>Retorna um BO resultante da adaptação do DTO.</returns>
        public NotaFiscalDeCompraBO Adapta(NotaFiscalDeCompraDTO notaDTO, IRepositorio repositorio)
        {
            // The repository goes to the BO's constructor; the adapter itself makes no other use
            // of it. Only stored values and ids are copied here. Flattened display fields,
            // Contabilizada, Empresa, LancamentoContabil and Pesagem are left unset on the new BO.
            NotaFiscalDeCompraBO notaBO = new NotaFiscalDeCompraBO(repositorio);
            notaBO.ChaveDeAcesso = notaDTO.ChaveDeAcesso;
            notaBO.ClassificacaoContabilDoDesconto = notaDTO.ClassificacaoContabilDoDesconto == null ? null : notaDTO.ClassificacaoContabilDoDesconto.Clona();
            // Unlike the edit overload, inclusion also carries the credit classification, cloned
            // when present.
            notaBO.ClassificacaoContabilDoCredito = notaDTO.ClassificacaoContabilDoCredito == null ? null : notaDTO.ClassificacaoContabilDoCredito.Clona();
            notaBO.ConhecimentoDeTransporte = notaDTO.ConhecimentoDeTransporte == null ? null : notaDTO.ConhecimentoDeTransporte.Clona();
            notaBO.DataDeEmissao = notaDTO.DataDeEmissao;
            notaBO.DataDeEntrada = notaDTO.DataDeEntrada;
            notaBO.DataDeVencimento = notaDTO.DataDeVencimento;
            notaBO.Id = notaDTO.Id;
            notaBO.IdAnoAgricola = notaDTO.IdAnoAgricola;
            notaBO.IdArquivoPdf = notaDTO.IdArquivoPdf;
            notaBO.IdArquivoRSE = notaDTO.IdArquivoRSE;
            notaBO.IdArquivoXml = notaDTO.IdArquivoXml;
            notaBO.IdEmpresa = notaDTO.IdEmpresa;
            notaBO.IdFornecedor = notaDTO.IdFornecedor;
            notaBO.IdNotaDeDebito = notaDTO.IdNotaDeDebito;
            notaBO.IdPesagem = notaDTO.IdPesagem;
            notaBO.IdTipoDeEntrada = notaDTO.IdTipoDeEntrada;
            notaBO.IdUnidadeDeNegocio = notaDTO.IdUnidadeDeNegocio;
            notaBO.NaturezaDaOperacao = notaDTO.NaturezaDaOperacao;
            notaBO.NumeroNotaFiscal = notaDTO.NumeroNotaFiscal;
            notaBO.Observacao = notaDTO.Observacao;
            notaBO.SerieNotaFiscal = notaDTO.SerieNotaFiscal;
            notaBO.SiglaDoEstadoDeDestino = notaDTO.SiglaDoEstadoDeDestino;
            notaBO.Tag1 = notaDTO.Tag1;
            notaBO.TimeStamp = notaDTO.TimeStamp;
            notaBO.TipoDeOperacao = notaDTO.TipoDeOperacao;
            notaBO.ValorDoDesconto = notaDTO.ValorDoDesconto;
            notaBO.ValorImpostosARecuperar = notaDTO.ValorImpostosARecuperar;
            notaBO.ValorIxverendo = notaDTO.ValorIxverendo;
            notaBO.ValorLiquido = notaDTO.ValorLiquido;
            notaBO.ValorTotalDasRetencoesPersistidas = notaDTO.ValorTotalDasRetencoesPersistidas;
            notaBO.ValorTotalDosProdutos = notaDTO.ValorTotalDosProdutos;
            notaBO.VerificarOrdemDeCompra = notaDTO.VerificarOrdemDeCompra;
            // Itens is set to an empty list before the loop, so it exists before the first
            // AdicionaItem call.
            notaBO.Itens = new List<NotaFiscalDeCompraBO.Item>();
            foreach (NotaFiscalDeCompraDTO.Item itemDTO in notaDTO.Itens)
            {
                // Items are obtained from AdicionaItem and filled in place, with no Add call
                // afterwards. The BO ends up holding whatever collection that method attaches them
                // to, in DTO order.
                NotaFiscalDeCompraBO.Item itemBO = notaBO.AdicionaItem();
                itemBO.CfopEntrada = itemDTO.CfopEntrada;
                itemBO.CfopSaida = itemDTO.CfopSaida;
                itemBO.ClassificacaoContabil = itemDTO.ClassificacaoContabil == null ? null : itemDTO.ClassificacaoContabil.Clona();
                itemBO.CodigoDeFrota = itemDTO.CodigoDeFrota;
                itemBO.DataDaNotaFiscal = itemDTO.DataDaNotaFiscal;
                itemBO.DescricaoDeItemDeImobilizado = itemDTO.DescricaoDoItemDeImobilizado;
                itemBO.DescricaoDeItemDeImobilizado = itemDTO.DescricaoDoItemDeImobilizado;
                itemBO.Destino = itemDTO.Destino;
                itemBO.Especialidade = itemDTO.Especialidade;
                itemBO.Especificacoes = itemDTO.Especificacoes;
                itemBO.GTINDoProduto = itemDTO.GTINDoProduto;
                itemBO.GeraCreditoIcms = itemDTO.GeraCreditoIcms;
                itemBO.GeraCreditoIcmsSt = itemDTO.GeraCreditoIcmsSt;
                itemBO.GeraCreditoIpi = itemDTO.GeraCreditoIpi;
                // Id and IdNota are copied as the DTO holds them, even though this overload is for
                // new notes.
                itemBO.Id = itemDTO.Id;
                itemBO.IdCliente = itemDTO.IdCliente;
                itemBO.IdItem = itemDTO.IdItem;
                itemBO.IdItemDeOrdemDeCompra = itemDTO.IdItemDeOrdemDeCompra;
                itemBO.IdLocalDeArmazenagem = itemDTO.IdLocalDeArmazenagem;
                itemBO.IdMoedaDaOrdemDeCompra = itemDTO.IdMoedaDaOrdemDeCompra;
                itemBO.IdNota = itemDTO.IdNota;
                itemBO.IdOrdemDeCompra = itemDTO.IdOrdemDeCompra;
                itemBO.IdUnidade = itemDTO.IdUnidade;
                itemBO.IdUnidadeDeMedidaDaOrdemDeCompra = itemDTO.IdUnidadeDeMedidaDaOrdemDeCompra;
                itemBO.LeituraHorimetro = itemDTO.LeituraHorimetro;
                itemBO.NomeDoLocalDeArmazenagem = itemDTO.NomeDoLocalDeArmazenagem;
                itemBO.NumeroDoPedido = itemDTO.NumeroDoPedido;
                itemBO.NumeroESerieDaNotaFiscal = itemDTO.NumeroESerieDaNotaFiscal;
                itemBO.Quantidade = itemDTO.Quantidade;
                itemBO.TimeStamp = itemDTO.TimeStamp;
                itemBO.UnidadeDeTrabalho = itemDTO.UnidadeDeTrabalho;
                itemBO.Valor = itemDTO.Valor;
                itemBO.ValorAcrescimosEDescontos = itemDTO.ValorAcrescimosEDescontos;
                itemBO.ValorDesconto = itemDTO.ValorDesconto;
                itemBO.ValorFinalLiquido = itemDTO.ValorFinalLiquido;
                itemBO.ValorFrete = itemDTO.ValorFrete;
                itemBO.ValorIcms = itemDTO.ValorIcms;
                itemBO.ValorIpi = itemDTO.ValorIpi;
                itemBO.ValorLiquido = itemDTO.ValorLiquido;
                itemBO.ValorLiquidoEmMoedaEstrangeira = itemDTO.ValorLiquidoEmMoedaEstrangeira;
                itemBO.ValorNaoReembolsavel = itemDTO.ValorNaoReembolsavel;
                itemBO.ValorOutrasDespesas = itemDTO.ValorOutrasDespesas;
                itemBO.ValorRateioFrete = itemDTO.ValorRateioFrete;
                itemBO.ValorSeguro = itemDTO.ValorSeguro;
                itemBO.ValorUnitario = itemDTO.ValorUnitario;
                itemBO.ValorUnitarioMedioDaOrdemDeCompra = itemDTO.ValorUnitarioMedioDaOrdemDeCompra;
            }
            // The retention container and its list are created before the totals and the loop. The
            // lookup below searches this list, so it has to exist first.
            notaBO.Retencoes = new NotaFiscalDeCompraBO.RetencoesDeImpostos();
            notaBO.Retencoes.Itens = new List<NotaFiscalDeCompraBO.Retencao>();
            // Retention totals are taken from the DTO as given, not recomputed from the lines.
            notaBO.Retencoes.PercentagemTotal = notaDTO.Retencoes.PercentagemTotal;
            notaBO.Retencoes.ValorDaBaseDeCalculo = notaDTO.Retencoes.ValorDaBaseDeCalculo;
            notaBO.Retencoes.ValorTotal = notaDTO.Retencoes.ValorTotal;
            foreach (NotaFiscalDeCompraDTO.Retencao retencaoDTO in notaDTO.Retencoes.Itens)
            {
                // Retentions are merged by tax name using exact, case-sensitive string equality.
                // If an entry with the same NomeDoImposto is already in Retencoes.Itens, it is
                // reused and overwritten; otherwise AdicionaRetencao supplies one. For example,
                // DTO lines IR 1.5% then IR 2% leave a single IR entry at 2%, provided
                // AdicionaRetencao places new entries in that list.
                NotaFiscalDeCompraBO.Retencao retencaoBO = notaBO.Retencoes.Itens.FirstOrDefault(r => r.NomeDoImposto == retencaoDTO.NomeDoImposto) ?? notaBO.AdicionaRetencao();
                // The copied fields overwrite everything on a reused entry, including Id and
                // TimeStamp, so the last DTO line with a given name wins.
                retencaoBO.Id = retencaoDTO.Id;
                retencaoBO.IdNota = retencaoDTO.IdNota;
                retencaoBO.NomeDoImposto = retencaoDTO.NomeDoImposto;
                retencaoBO.Percentagem = retencaoDTO.Percentagem;
                retencaoBO.TimeStamp = retencaoDTO.TimeStamp;
                retencaoBO.Valor = retencaoDTO.Valor;
            }

            // Returns the BO ready for the inclusion flow, still holding the repository it was
            // built with.
            return notaBO;
        }

        /// <summary>
        /// Adapta um DTO para seu correspondente proxy.
        /// </summary>
        /// <param name="dto">DTO que contém os dados a serem adaptados.</param>
        /// <param name="proxy">Proxy que guardará os dados resultantes da adaptação.</param>
        public void Adapta(NotaFiscalDeCompraDTO dto, NotaFiscalDeFornecedorProxy proxy)
        {
            // Fills a caller-supplied list proxy and returns nothing, so the proxy instance can
            // stay bound while its values change. Only summary fields are copied; items and
            // retentions are not touched.
            proxy.Contabilizada = dto.Contabilizada;
            proxy.DataDeEmissao = dto.DataDeEmissao;
            proxy.DataDeEntrada = dto.DataDeEntrada;
            proxy.DataDeVencimento = dto.DataDeVencimento;
            proxy.Id = dto.Id;
            // Reads dto.Empresa.RazaoSocial directly, so the DTO must carry an Empresa; a DTO
            // built from a BO without one would throw here.
            proxy.NomeDaEmpresa = dto.Empresa.RazaoSocial;
            proxy.NomeDoFornecedor = dto.NomeDoFornecedor;
            proxy.NomeFantasiaDoFornecedor = dto.NomeFantasiaDoFornecedor;
            proxy.NomeDoLocalDeArmazenagem = dto.NomeDoLocalDeArmazenagem;
            proxy.NomeDaUnidadeDeNegocio = dto.NomeDaUnidadeDeNegocio;
            proxy.NumeroNotaFiscal = dto.NumeroNotaFiscal;
            // Order numbers, pedido numbers and the open balance are taken from fields already
            // present on the DTO; this overload does not compute them from the items.
            proxy.NumerosDasOrdensDeCompra = dto.NumerosDasOrdensDeCompra;
            proxy.NumerosDosPedidos = dto.NumerosDosPedidos;
            proxy.SaldoAIxverenrComFinanceiro = dto.SaldoAIxverenrComFinanceiro;
            proxy.SerieNotaFiscal = dto.SerieNotaFiscal;
            // The proxy's ValorBruto is the DTO's ValorTotalDosProdutos, under a different name.
            proxy.ValorBruto = dto.ValorTotalDosProdutos;
            proxy.ValorIxverendo = dto.ValorIxverendo;
            proxy.ValorLiquido = dto.ValorLiquido;
            proxy.Tag1 = dto.Tag1;
            // The entry type id is copied so the proxy list can distinguish notes by
            // IdTipoDeEntrada.
            proxy.IdTipoDeEntrada = dto.IdTipoDeEntrada;
        }

        /// <summary>
        /// Adapta um BO para uma entidade.
        /// </summary>
        /// <param name="bo">BO a ser adaptado.</param>
        /// <param name="entity">Entidade que guardará os dados resultantes da adaptação.</param>
        public void Adapta(NotaFiscalDeCompraBO bo, NotaFiscalDeFornecedor entity)
        {
            // Fills an existing entity for persistence, so the caller keeps ownership of the
            // entity and its tracking. Items and retentions are not handled here; they use the two
            // overloads below.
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
            // The origin state acronym is read from the BO here, while the DTO overloads carry
            // only the destination acronym.
            entity.SiglaDoEstadoDeOrigem = bo.SiglaDoEstadoDeOrigem;
            entity.SiglaDoEstadoDeDestino = bo.SiglaDoEstadoDeDestino;
            entity.TipoDeOperacao = bo.TipoDeOperacao;
            // Retention totals are flattened from bo.Retencoes into three entity columns, so
            // bo.Retencoes must be non-null.
            entity.ValorDaBaseDeCalculoDasRetencoes = bo.Retencoes.ValorDaBaseDeCalculo;
            entity.PercentagemTotalDasRetencoes = bo.Retencoes.PercentagemTotal;
            entity.ValorTotalDasRetencoes = bo.Retencoes.ValorTotal;
            entity.ValorDoDesconto = bo.ValorDoDesconto;
            // Freight data is flattened from ConhecimentoDeTransporte into the note's own columns.
            // Without a transport document, texts become empty strings, amounts and weights become
            // 0, and ids and dates become null. With one, for example PesoBruto 30000 and Tara
            // 12000, those values are copied as they are, together with the document's
            // PesoLiquido.
            entity.NomeDoMotorista = bo.ConhecimentoDeTransporte == null ? string.Empty : bo.ConhecimentoDeTransporte.NomeDoMotorista;
            entity.PlacaDoVeiculo1 = bo.ConhecimentoDeTransporte == null ? string.Empty : bo.ConhecimentoDeTransporte.PlacaDoVeiculo1;
            entity.PlacaDoVeiculo2 = bo.ConhecimentoDeTransporte == null ? string.Empty : bo.ConhecimentoDeTransporte.PlacaDoVeiculo2;
            entity.PesoBruto = bo.ConhecimentoDeTransporte == null ? 0 : bo.ConhecimentoDeTransporte.PesoBruto;
            entity.Tara = bo.ConhecimentoDeTransporte == null ? 0 : bo.ConhecimentoDeTransporte.Tara;
            entity.PesoLiquido = bo.ConhecimentoDeTransporte == null ? 0 : bo.ConhecimentoDeTransporte.PesoLiquido;
            entity.IdTransportadora = bo.ConhecimentoDeTransporte == null ? (int?)null : bo.ConhecimentoDeTransporte.IdTransportadora;
            // Some freight columns are renamed on the way: FretePorTonelada takes
            // ValorPorTonelada, and ValorTotalFrete takes ValorTotalBruto.
            entity.FretePorTonelada = bo.ConhecimentoDeTransporte == null ? 0 : bo.ConhecimentoDeTransporte.ValorPorTonelada;
            entity.ValorTotalFrete = bo.ConhecimentoDeTransporte == null ? 0 : bo.ConhecimentoDeTransporte.ValorTotalBruto;
            entity.PesoBaseDescontoFrete = bo.ConhecimentoDeTransporte == null ? 0 : bo.ConhecimentoDeTransporte.PesoBaseDesconto;
            entity.PrecoDescontoFrete = bo.ConhecimentoDeTransporte == null ? 0 : bo.ConhecimentoDeTransporte.PrecoDesconto;
            entity.ValorDescontoFrete = bo.ConhecimentoDeTransporte == null ? 0 : bo.ConhecimentoDeTransporte.ValorDesconto;
            entity.ValorTotalLiquidoFrete = bo.ConhecimentoDeTransporte == null ? 0 : bo.ConhecimentoDeTransporte.ValorTotalLiquido;
            entity.DataFechamentoFrete = bo.ConhecimentoDeTransporte == null ? (DateTime?)null : bo.ConhecimentoDeTransporte.DataFechamentoFrete;
            // Number, authorization id and closing date use nullable casts so that a missing
            // transport document stores null, not 0.
            entity.NumeroConhecimento = bo.ConhecimentoDeTransporte == null ? (int?)null : bo.ConhecimentoDeTransporte.NumeroDocumento;
            entity.SerieConhecimento = bo.ConhecimentoDeTransporte == null ? string.Empty : bo.ConhecimentoDeTransporte.SerieDocumento;
            entity.IdAutorizacaoDePagamentoDoFrete = bo.ConhecimentoDeTransporte == null ? (int?)null : bo.ConhecimentoDeTransporte.IdAutorizacaoDePagamento;
            entity.ObservacoesFrete = bo.ConhecimentoDeTransporte == null ? string.Empty : bo.ConhecimentoDeTransporte.Observacoes;
            entity.Tag1 = bo.Tag1;
            entity.IdTipoDeEntrada = bo.IdTipoDeEntrada;
            // The BO's timestamp is passed with the entity's to the base class Copia helper
            // instead of replacing the entity's TimeStamp reference. It comes last, after all
            // other columns are set.
            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Adapta um objeto do tipo NotaFiscalDeCompraBO.Item para a entidade correspondente.
        /// </summary>
        /// <param name="bo">Objeto que contém os dados a serem adaptados.</param>
        /// <param name="entity">Entidade que guardará os dados resultantes da adaptação.</param>
        /// <param name="idNota">Id da nota a qual o item pertence.</param>
        public void Adapta(NotaFiscalDeCompraBO.Item bo, ItemDeNotaFiscalDeFornecedorEntity entity, int idNota)
        {
            // Fills one item entity. Its note id comes from the idNota parameter, not from
            // bo.IdNota. For example, bo.IdNota 0 with idNota 57 stores 57, letting the caller
            // supply the parent's id.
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
            // The fixed-asset item id and ValorIcmsSt are persisted from the BO, although the
            // DTO-based overloads above do not set them.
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
            // The item's timestamp is handed to Copia like the note's, after the other columns.
            Copia(bo.TimeStamp, entity.TimeStamp);
        }

        /// <summary>
        /// Adapta um objeto do tipo NotaFiscalDeCompraBO.Retencao para a entidade correspondente.
        /// </summary>
        /// <param name="bo">Objeto que contém os dados a serem adaptados.</param>
        /// <param name="entity">Entidade que guardará os dados resultantes da adaptação.</param>
        /// <param name="idNota">Id da nota a qual o item pertence.</param>
        public void Adapta(NotaFiscalDeCompraBO.Retencao bo, RetencaoEmNotaFiscalDeFornecedorEntity entity, int idNota)
        {
            // Fills one retention entity. As with items, the note id comes from idNota instead of
            // bo.IdNota, so retentions can be linked to whatever id the caller gives.
            entity.Id = bo.Id;
            entity.IdNota = idNota;
            entity.NomeDoImposto = bo.NomeDoImposto;
            entity.Percentagem = bo.Percentagem;
            entity.Valor = bo.Valor;
            // The timestamp is copied through Copia last, matching the note and item overloads.
            Copia(bo.TimeStamp, entity.TimeStamp);
        }
    }
}
