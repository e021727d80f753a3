/*
 * Builds purchase-invoice objects for the rest of the domain from several sources. It can produce
 * an empty DTO for a new invoice, a business object rebuilt from the rows of an invoice-item view,
 * DTOs read from parsed NF-e objects in the nfe200, nfe310 and nfe400 namespaces, and single DTO
 * items taken from a purchase-order line or an OrdemDeCompraJMKDTO. Every NF-e reader follows one
 * path: reject a non-production note, copy header data, choose a due date, then turn each det line
 * into an item with GTIN matching, parsed values, ICMS and IPI amounts, derived net values and an
 * accounting classification. Each whole-invoice builder ends by setting up the retention container
 * from the shared list of retention tax names. The class holds no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using RENRAVO.Infra.TypeExtension;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;

namespace Domain.factory
{
    /// <summary>
    /// Has no fields, so calls do not affect each other. Each method creates its own helper
    /// factories, such as EmpresaFactory and ClassificacaoContabilFactory, on every call.
    /// </summary>
    public class NotaFiscalDeCompraFactory
    {
        /// <summary>
        /// Produces a blank DTO for manual entry. It has a default company from EmpresaFactory, an
        /// empty bindable item list, a retention container seeded with the shared retention tax
        /// names, and a new accounting entry. Unlike the NF-e readers, it sets no header values at
        /// all.
        /// </summary>
        public NotaFiscalDeCompraDTO Cria()
        {
            var dto = new NotaFiscalDeCompraDTO();

            dto.Empresa = new EmpresaFactory().Cria();
            // Every DTO builder here uses ExtendedBindingList for Itens. The business-object
            // overload below uses a plain List instead.
            dto.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeCompraDTO.Item>();
            dto.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostos();
            // The retention list is created empty so that MergeRetencoes, called next with the
            // shared name list, starts from nothing rather than from leftover entries.
            dto.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.Retencao>();
            dto.MergeRetencoes(constants.NomeDeImposto.NomesDeImpostosComRetencao);
            dto.LancamentoContabil = new LancamentoContabilBO();

            return dto;
        }

        /// <summary>
        /// Rebuilds a stored invoice as a NotaFiscalDeCompraBO from flat view rows. Each row is one
        /// item, with the invoice and freight columns repeated on every row. Header, freight and
        /// retention totals are read from the first row only, while every row, the first included,
        /// becomes an item. The retention entries arrive separately and are normalised by
        /// mergeRetencoes. After that the BO loads its accounting classifications, in an order that
        /// depends on the discount and the entry type.
        /// </summary>
        public NotaFiscalDeCompraBO Cria(IEnumerable<view.ViewItemDeNotaFiscalDeFornecedor> rows, List<NotaFiscalDeCompraBO.Retencao> retencoes, IRepositorio repositorio)
        {
            // The repositorio goes into the BO, and new retention entries created later receive
            // the BO's own Repositorio, not this argument directly.
            var bo = new NotaFiscalDeCompraBO(repositorio);

            // First throws InvalidOperationException on an empty sequence, so callers must pass at
            // least one row. A lazy query passed as rows is enumerated twice: here and again in
            // the item loop.
            var cabecalho = rows.First();

            //cabecalho
            bo.Id = cabecalho.NotaId;
            // A null NotaIdAnoAgricola is stored as 0 instead of staying null. NotaIdNotaDeDebito
            // gets the same treatment below.
            bo.IdAnoAgricola = !cabecalho.NotaIdAnoAgricola.HasValue ? 0 : cabecalho.NotaIdAnoAgricola.Value;
            bo.TimeStamp = cabecalho.NotaTimeStamp;
            bo.DataDeEntrada = cabecalho.NotaDataDeEntrada;
            bo.DataDeEmissao = cabecalho.NotaDataDeEmissao;
            bo.DataDeVencimento = cabecalho.NotaDataDeVencimento;
            bo.NumeroNotaFiscal = cabecalho.NotaNumeroNotaFiscal;
            bo.SerieNotaFiscal = cabecalho.NotaSerieNotaFiscal;
            bo.IdFornecedor = cabecalho.NotaIdFornecedor;
            bo.IdUnidadeDeNegocio = cabecalho.NotaIdUnidadeDeNegocio;
            bo.ValorLiquido = cabecalho.NotaValorLiquido;
            bo.Observacao = cabecalho.NotaObservacao;
            bo.IdEmpresa = cabecalho.NotaIdEmpresa;
            bo.VerificarOrdemDeCompra = cabecalho.NotaVerificarOrdemDeCompra;
            bo.ValorTotalDosProdutos = cabecalho.NotaValorTotalDosProdutos;
            bo.ChaveDeAcesso = cabecalho.NotaChaveDeAcesso;
            bo.NaturezaDaOperacao = cabecalho.NotaNaturezaDaOperacao;
            bo.SiglaDoEstadoDeOrigem = cabecalho.NotaSiglaDoEstadoDeOrigem;
            bo.SiglaDoEstadoDeDestino = cabecalho.NotaSiglaDoEstadoDeDestino;
            bo.TipoDeOperacao = cabecalho.NotaTipoDeOperacao;
            // The persisted retention total is copied here, and the same column also feeds
            // Retencoes.ValorTotal further down. Both therefore start equal when the BO is loaded.
            bo.ValorTotalDasRetencoesPersistidas = cabecalho.NotaValorTotalDasRetencoes;
            bo.ValorIxverendo = cabecalho.NotaValorIxverendo;
            // A view row without a debit-note id yields IdNotaDeDebito 0, so code reading it must
            // treat 0 as no debit note.
            bo.IdNotaDeDebito = (cabecalho.NotaIdNotaDeDebito.HasValue ? cabecalho.NotaIdNotaDeDebito.Value : 0);
            bo.IdPesagem = cabecalho.NotaIdPesagem;
            bo.ValorDoDesconto = cabecalho.NotaValorDoDesconto;
            bo.Tag1 = cabecalho.NotaTag1;
            bo.IdTipoDeEntrada = cabecalho.IdTipoDeEntrada;

            // The freight block is created only when the row has a carrier id. Otherwise none of
            // the Frete columns are read and ConhecimentoDeTransporte stays as the BO constructor
            // left it.
            if(cabecalho.FreteIdTransportadora != null)
            {
                bo.ConhecimentoDeTransporte = new ConhecimentoDeTransporteBO();

                bo.ConhecimentoDeTransporte.NomeDaTransportadora = cabecalho.FreteNomeDaTransportadora;
                bo.ConhecimentoDeTransporte.NomeDoMotorista = cabecalho.FreteNomeDoMotorista;
                bo.ConhecimentoDeTransporte.PlacaDoVeiculo1 = cabecalho.FretePlacaDoVeiculo1;
                bo.ConhecimentoDeTransporte.PlacaDoVeiculo2 = cabecalho.FretePlacaDoVeiculo2;
                bo.ConhecimentoDeTransporte.PesoBruto = cabecalho.FretePesoBruto;
                bo.ConhecimentoDeTransporte.Tara = cabecalho.FreteTara;
                bo.ConhecimentoDeTransporte.PesoLiquido = cabecalho.FretePesoLiquido;
                bo.ConhecimentoDeTransporte.IdTransportadora = cabecalho.FreteIdTransportadora;
                bo.ConhecimentoDeTransporte.ValorPorTonelada = cabecalho.FretePorTonelada;
                bo.ConhecimentoDeTransporte.ValorTotalBruto = cabecalho.FreteValorTotal;
                bo.ConhecimentoDeTransporte.PesoBaseDesconto = cabecalho.FretePesoBaseDesconto;
                bo.ConhecimentoDeTransporte.PrecoDesconto = cabecalho.FretePrecoDesconto;
                bo.ConhecimentoDeTransporte.ValorDesconto = cabecalho.FreteValorDesconto;
                bo.ConhecimentoDeTransporte.ValorTotalLiquido = cabecalho.FreteValorTotalLiquido;
                bo.ConhecimentoDeTransporte.DataFechamentoFrete = cabecalho.FreteDataFechamento;
                bo.ConhecimentoDeTransporte.NumeroDocumento = cabecalho.FreteNumeroConhecimento;
                bo.ConhecimentoDeTransporte.SerieDocumento = cabecalho.FreteSerieConhecimento;
                bo.ConhecimentoDeTransporte.IdAutorizacaoDePagamento = cabecalho.FreteIdAutorizacaoDePagamento;
                bo.ConhecimentoDeTransporte.Observacoes = cabecalho.FreteObservacoes;
            }

            //item
            bo.Itens = new List<NotaFiscalDeCompraBO.Item>();

            // Declared once outside the loop and reassigned on every pass.
            NotaFiscalDeCompraBO.Item boItem;

            // Rows map one-to-one to items in enumeration order. Nothing groups or deduplicates
            // them, so a repeated row produces a repeated item.
            foreach (var boItemView in rows) {

                // AdicionaItem supplies the item object, and the assignments that follow fill it
                // from the current row. Itens was replaced with an empty list just before the
                // loop, so this call always starts from a fresh list.
                boItem = bo.AdicionaItem();
                boItem.Id = boItemView.ItemId;
                boItem.TimeStamp = boItemView.ItemTimeStamp;
                // IdNota is taken from the header row, not from the current row, so every item
                // carries the first row's invoice id.
                boItem.IdNota = cabecalho.NotaId;
                boItem.IdItem = boItemView.ItemIdItem;
                boItem.IdUnidade = boItemView.ItemIdUnidade;
                boItem.Quantidade = boItemView.ItemQuantidade;
                boItem.Valor = boItemView.ItemValor;
                boItem.ValorUnitario = boItemView.ItemValorUnitario;
                boItem.IdCliente = boItemView.ItemIdClienteDaOS;
                boItem.IdItemDeOrdemDeCompra = boItemView.ItemIdItemDeOrdemDeCompra;
                boItem.IdLocalDeArmazenagem = boItemView.ItemIdLocalDeArmazenagem;
                boItem.Especificacoes = boItemView.ItemEspecificacoes;
                boItem.ValorDesconto = boItemView.ItemValorDesconto;
                boItem.ValorLiquido = boItemView.ItemValorLiquido;
                boItem.Destino = boItemView.ItemDestino;
                boItem.ValorFinalLiquido = boItemView.ItemValorFinalLiquido;
                boItem.ValorRateioFrete = boItemView.ItemValorRateioFrete;
                boItem.IdItemDeImobilizado = boItemView.ItemIdItemDeImobilizado;
                boItem.LeituraHorimetro = boItemView.ItemLeituraHorimetro;
                boItem.Especialidade = boItemView.ItemEspecialidade;
                boItem.ValorIcms = boItemView.ItemValorIcms;
                boItem.ValorIcmsSt = boItemView.ItemValorIcmsSt;
                boItem.ValorIpi = boItemView.ItemValorIpi;
                boItem.ValorFrete = boItemView.ItemValorFrete;
                boItem.ValorSeguro = boItemView.ItemValorSeguro;
                boItem.ValorOutrasDespesas = boItemView.ItemValorOutrasDespesas;
                boItem.ValorAcrescimosEDescontos = boItemView.ItemValorAcrescimosEDescontos;
                boItem.CfopSaida = boItemView.ItemCfopSaida;
                boItem.CfopEntrada = boItemView.ItemCfopEntrada;

                boItem.GeraCreditoIcms = boItemView.ItemGeraCreditoIcms;
                boItem.GeraCreditoIcmsSt = boItemView.ItemGeraCreditoIcmsSt;
                boItem.GeraCreditoIpi = boItemView.ItemGeraCreditoIpi;

                // Invoice date and number are copied onto each item from the header row. Example:
                // number 1234 and series 1 give NumeroESerieDaNotaFiscal "1234-1".
                boItem.DataDaNotaFiscal = cabecalho.NotaDataDeEntrada;
                boItem.NumeroESerieDaNotaFiscal = cabecalho.NotaNumeroNotaFiscal + "-" + cabecalho.NotaSerieNotaFiscal;
                boItem.NomeDoLocalDeArmazenagem = boItemView.ItemNomeDoLocalDeArmazenagem;
                boItem.IdOrdemDeCompra = boItemView.ItemIdOrdem;
                boItem.IdUnidadeDeMedidaDaOrdemDeCompra = boItemView.ItemIdUnidadeDeMedidaDaOrdem;
                boItem.IdMoedaDaOrdemDeCompra = boItemView.ItemIdMoedaDaOrdem;
                boItem.ValorUnitarioMedioDaOrdemDeCompra = boItemView.ItemValorUnitarioMedioDaOrdem;
                boItem.CodigoDeFrota = boItemView.ItemCodigoDeFrota;
                boItem.UnidadeDeTrabalho = boItemView.ItemUnidadeDeTrabalho;
                // Appends the fleet code in parentheses only when it is not null. Example:
                // description "Trator" with code "F-07" gives "Trator (F-07)", and a null code
                // leaves "Trator". A null description with a null code yields an empty string,
                // because C# concatenation treats null as empty.
                boItem.DescricaoDeItemDeImobilizado = boItemView.ItemDescricaoDoItemDeImobilizado + (boItemView.ItemCodigoDeFrota == null ? string.Empty : " (" + boItemView.ItemCodigoDeFrota + ")");
                boItem.NumeroDoPedido = boItemView.ItemNumeroDoPedido;
                boItem.ValorNaoReembolsavel = boItemView.ValorNaoReembolsavel;
            }

            //retencoes
            bo.Retencoes = new NotaFiscalDeCompraBO.RetencoesDeImpostos();
            // Base, percentage and total of the retentions come from the header row. The
            // individual entries come from the retencoes argument.
            bo.Retencoes.ValorDaBaseDeCalculo = cabecalho.NotaValorDaBaseDeCalculoDasRetencoes;
            bo.Retencoes.PercentagemTotal = cabecalho.NotaPercentagemTotalDasRetencoes;
            bo.Retencoes.ValorTotal = cabecalho.NotaValorTotalDasRetencoes;
            // The list passed in is assigned as is. The next call clears and refills Itens, so the
            // caller should not rely on the list's contents afterwards.
            bo.Retencoes.Itens = retencoes;
            // Leaves exactly one entry per name in NomesDeImpostosComRetencao, in that list's
            // order. Names with no stored retention get empty new entries.
            mergeRetencoes(bo.Retencoes, bo.Repositorio);

            // Runs only after items and retentions are set, so the BO holds its full contents when
            // the classifications are loaded.
            bo.CarregaClassificacoesContabeisDosDebitos();

            // The discount classification is loaded for any non-zero ValorDoDesconto, negative
            // values included. A zero discount skips it.
            if (bo.ValorDoDesconto != 0)
                bo.CarregaClassificacaoContabilDoDesconto();

            // The credit classification is loaded only when the BO's TipoDeEntrada is Bonificacao.
            // Every other entry type skips it.
            if (bo.TipoDeEntrada == vo.TipoDeEntradaVO.Bonificacao)
                bo.CarregaClassificacaoContabilDoCredito();

            return bo;
        }

        /// <summary>
        /// Reads a parsed nfe200 NF-e into a new DTO, using the company and supplier the caller
        /// already resolved instead of the note's own parties. It rejects non-production notes,
        /// copies the header, chooses the due date, turns each det line into an item, and fills
        /// retentions from the note's totals. Units of measure are not resolved here: each item
        /// keeps only the abbreviation text, and IdUnidade is left unset.
        /// </summary>
        public NotaFiscalDeCompraDTO Cria(nfe200.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, EmpresaBO empresa, ClienteFornecedorBO fornecedor)
        {
            // Any tpAmb other than Item1 stops the import with a plain Exception whose message
            // names the homologation environment. Because the check comes first, nothing is built
            // for a rejected note.
            if (nfe.ide.tpAmb != nfe200.TAmb.Item1)
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");

            var dto = new NotaFiscalDeCompraDTO();

            dto.Empresa = empresa;

            // tpNF Item0 becomes "ENTRADA" and any other value "SAÍDA". Later branches compare
            // against these exact strings, so the spelling and the accent must not change.
            dto.TipoDeOperacao = (nfe.ide.tpNF == nfe200.TNFeInfNFeIdeTpNF.Item0) ? "ENTRADA" : "SAÍDA";

            // Entry and issue dates are both set from dEmi, and the entry date is not read
            // separately. Convert.ToDateTime parses the text with the current culture.
            dto.DataDeEntrada = Convert.ToDateTime(nfe.ide.dEmi);
            dto.DataDeEmissao = dto.DataDeEntrada;

            // Convert.ToInt32 throws FormatException for a non-numeric nNF, and OverflowException
            // for a value above Int32.MaxValue.
            dto.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            dto.SerieNotaFiscal = nfe.ide.serie;

            // For an ENTRADA note the destination state is the issuer's UF; for SAÍDA it is the
            // recipient's UF.
            dto.SiglaDoEstadoDeDestino = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString());
            dto.IdFornecedor = fornecedor.Id;
            dto.NomeDoFornecedor = fornecedor.Nome;
            dto.NomeFantasiaDoFornecedor = fornecedor.NomeFantasia;
            dto.CnpjCpfDoFornecedor = fornecedor.CpfCnpj;
            // Mirrors the destination choice above: the recipient's UF for ENTRADA and the
            // issuer's UF for SAÍDA.
            dto.SiglaDoEstadoDeOrigem = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString());

            // Drops the first three characters of the infNFe Id, which the NF-e schema fills with
            // the "NFe" prefix, and keeps the 44-character access key. An Id shorter than 47
            // characters makes Substring throw ArgumentOutOfRangeException.
            dto.ChaveDeAcesso = nfe.Id.Substring(3, 44);

            dto.NaturezaDaOperacao = nfe.ide.natOp;

            // Counts the duplicatas in the billing group. A missing cobr or dup counts as zero.
            var qtdeDeVencimentos = (nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length);

            // A due date is read from the note only when there is exactly one duplicata and it has
            // dVenc. Zero duplicatas, several, or a missing dVenc all fall back to the issue date;
            // for example, three duplicatas give DataDeVencimento equal to DataDeEmissao. The
            // count tests come first, so dup[0] is read only when exactly one element exists.
            dto.DataDeVencimento = (qtdeDeVencimentos == 0 || qtdeDeVencimentos > 1 || nfe.cobr.dup[0].dVenc == null ? dto.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc));

            // Stock items without a GTIN are filtered out once, before the loop. The per-line
            // search then compares only against non-empty codes, so a note line with an empty cEAN
            // never matches.
            var itensDeEstoqueComGTIN = itensDeEstoque.Where(i => !String.IsNullOrEmpty(i.GTIN)).ToList();

            dto.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeCompraDTO.Item>();

            ItemDeEstoqueBO itemDeEstoque;

            // Each det element becomes one item. The item is added to Itens before its fields are
            // filled, so list order follows the note's line order.
            foreach (var det in nfe.det)
            {
                var item = new NotaFiscalDeCompraDTO.Item();
                dto.Itens.Add(item);

                // A missing cEAN becomes an empty string and a present one is trimmed, so the
                // comparison below works on the bare code.
                item.GTINDoProduto = det.prod.cEAN == null ? string.Empty : det.prod.cEAN.Trim();
                if (item.GTINDoProduto != null && itensDeEstoqueComGTIN.Any())
                {
                    // Equality here is ordinal and case-sensitive. If several stock items share a
                    // GTIN, only the first in the order given is used.
                    itemDeEstoque = itensDeEstoqueComGTIN.FirstOrDefault(i => i.GTIN == item.GTINDoProduto);

                    if (itemDeEstoque != null)
                    {
                        // On a match the item takes the stock id and name, plus the stock account
                        // and the cost/expense account of the stock item's group. Without a match
                        // these fields keep the item's defaults.
                        item.IdItem = itemDeEstoque.Id;
                        item.NomeDoItemDeEstoque = itemDeEstoque.Nome;
                        item.IdContaEstoque = itemDeEstoque.Grupo.IdContaContabil;
                        item.IdContaCustoDespesa = itemDeEstoque.Grupo.IdCustoDespesa;
                    }
                }

                // Trimming and upper-casing turn " kg " into "KG". A missing uCom gives an empty
                // abbreviation.
                item.AbreviaturaDaUnidade = (det.prod == null || det.prod.uCom == null ? string.Empty : det.prod.uCom.Trim().ToUpper());
                item.Especificacoes = det.prod.xProd;
                // NF-e values use a dot as the decimal separator. Replacing it with a comma lets
                // Convert.ToDecimal, which follows the current culture, read the value under a
                // culture whose decimal separator is a comma. Example: qCom "12.5000" becomes
                // "12,5000" and parses as 12.5 in such a culture.
                item.Quantidade = Convert.ToDecimal(det.prod.qCom.Replace(".", ","));
                // The unit price is rounded to four decimal places, so 3.456789 becomes 3.4568,
                // and midpoints go to the even digit by Math.Round's default. Quantity and line
                // total are kept as parsed.
                item.ValorUnitario = Math.Round(Convert.ToDecimal(det.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(det.prod.vProd.Replace(".", ","));
                // Freight, insurance, other expenses and discount are optional in the note. Each
                // becomes 0 when its tag is absent, so the sums below never meet null.
                item.ValorFrete = (det.prod.vFrete == null ? 0 : Convert.ToDecimal(det.prod.vFrete.Replace(".", ",")));
                item.ValorSeguro = (det.prod.vSeg == null ? 0 : Convert.ToDecimal(det.prod.vSeg.Replace(".", ",")));
                item.ValorOutrasDespesas = (det.prod.vOutro == null ? 0 : Convert.ToDecimal(det.prod.vOutro.Replace(".", ",")));
                item.ValorDesconto = (det.prod.vDesc == null ? 0 : Convert.ToDecimal(det.prod.vDesc.Replace(".", ",")));
                // Every imported line starts with destino "Consumo", and nothing in the note
                // changes it.
                item.Destino = "Consumo";

                // The CFOP goes into CfopEntrada or CfopSaida by operation type, never both. The
                // number is cut from the enum member's name: Substring(4, 4) skips the first four
                // characters and parses the next four, so a member named Item1102 yields 1102.
                if (dto.TipoDeOperacao == "ENTRADA")
                    item.CfopEntrada = Convert.ToInt32(det.prod.CFOP.ToString().Substring(4, 4));
                else
                    item.CfopSaida = Convert.ToInt32(det.prod.CFOP.ToString().Substring(4, 4));

                //impostos
                foreach (var imposto in det.imposto.Items)
                {

                    #region "ICMS"
                    // Tax entries are matched by exact runtime type with GetType(), so only these
                    // concrete classes count. Entries of any other type are skipped. A later
                    // matching entry overwrites values set by an earlier one.
                    if (imposto.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMS))
                    {
                        var icms = imposto as nfe200.TNFeInfNFeDetImpostoICMS;

                        // Each branch copies only the amounts that its situation element carries:
                        // vICMS into ValorIcms and vICMSST into ValorIcmsSt. A branch that only
                        // zeroes ValorIcms leaves ValorIcmsSt as it was.
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var icms00 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS00);
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var icms10 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS10);
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var icms20 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS20);
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var icms30 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS30);
                            // This element contributes only the ST amount, so ValorIcms is not
                            // touched.
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            // Situations without their own ICMS amount record ValorIcms as 0
                            // explicitly. ICMS51, ICMS60 and several SN-prefixed elements below do
                            // the same.
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var icms70 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS70);
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var icms90 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS90);
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var icmsPart = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSPart);
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            // ICMSST zeroes only ValorIcms, and any ST value already recorded for
                            // the line stays.
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var icmsSn201 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN201);
                            // Like ICMS30, SN201 and SN202 contribute only vICMSST.
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var icmsSn202 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN202);
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var icmsSn900 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN900);
                            // SN900 and ICMSPart carry both amounts and set both fields, as
                            // ICMS10, ICMS70 and ICMS90 do.
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }
                    #endregion

                    #region "IPI"
                    if (imposto.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPI))
                    {
                        var ipi = imposto as nfe200.TNFeInfNFeDetImpostoIPI;

                        // IPITrib supplies vIPI, and IPINT sets 0. If the IPI group holds neither
                        // type, ValorIpi keeps its previous value.
                        if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPITrib))
                        {
                            var ipiTributado = (ipi.Item as nfe200.TNFeInfNFeDetImpostoIPIIPITrib);
                            item.ValorIpi = ipiTributado.vIPI.ConvertToDecimal();
                        }
                        else if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                    #endregion
                }

                // Only IPI and ICMS-ST are added to the line's additions; plain ICMS is recorded
                // but not summed. Example: IPI 5, ST 3, freight 2, insurance 0, other 1 and
                // discount 4 give 7, and a Valor of 100 then gives ValorLiquido 107.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                // The classification is created from the final net amount, so it must come after
                // the sums above.
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            //retencoes
            dto.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostos();
            dto.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.Retencao>();
            // Retentions are set up only after all items. MergeRetencoes receives the shared
            // tax-name list before any value is written.
            dto.MergeRetencoes(constants.NomeDeImposto.NomesDeImpostosComRetencao);

            // retTrib is optional. Without it, every retention keeps the value it was created
            // with. With it, five amounts are written by tax name, with vIRRF going to the IRPJ
            // entry and vRetPrev to INSS. Each ExtraiRetencao result is written to directly, so
            // these names must already exist in the list prepared above.
            if (nfe.total.retTrib != null)
            {
                dto.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                dto.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                dto.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                dto.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                dto.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return dto;
        }

        /// <summary>
        /// Same import as the nfe200 reader that takes a company and a supplier, but over the
        /// nfe310 classes. One difference is that the issue date comes from dhEmi and is cut to its
        /// calendar day. The other is that the IPI group is the shared TIpi type. Company and
        /// supplier still come from the arguments, and items keep only the unit abbreviation.
        /// </summary>
        public NotaFiscalDeCompraDTO Cria(nfe310.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, EmpresaBO empresa, ClienteFornecedorBO fornecedor)
        {
            // Only notes whose tpAmb is Item1 get past this point. A rejected note throws before
            // the DTO exists.
            if (nfe.ide.tpAmb != nfe310.TAmb.Item1)
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");

            var dto = new NotaFiscalDeCompraDTO();

            dto.Empresa = empresa;

            dto.TipoDeOperacao = (nfe.ide.tpNF == nfe310.TNFeInfNFeIdeTpNF.Item0) ? "ENTRADA" : "SAÍDA";

            // dhEmi carries a time and offset. .Date keeps only the calendar day of the parsed
            // value, so entry and issue dates have no time part.
            dto.DataDeEntrada = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            dto.DataDeEmissao = dto.DataDeEntrada;

            dto.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            dto.SerieNotaFiscal = nfe.ide.serie;

            // Uses the same swap as every reader here: ENTRADA puts the issuer's UF in destination
            // and the recipient's in origin.
            dto.SiglaDoEstadoDeDestino = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString());
            dto.IdFornecedor = fornecedor.Id;
            dto.NomeDoFornecedor = fornecedor.Nome;
            dto.NomeFantasiaDoFornecedor = fornecedor.NomeFantasia;
            dto.CnpjCpfDoFornecedor = fornecedor.CpfCnpj;
            dto.SiglaDoEstadoDeOrigem = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString());

            // Assumes the Id starts with a three-character prefix followed by the 44-character
            // key, the same as the other readers.
            dto.ChaveDeAcesso = nfe.Id.Substring(3, 44);

            dto.NaturezaDaOperacao = nfe.ide.natOp;

            var qtdeDeVencimentos = (nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length);

            // The single-duplicata rule applies again: the due date comes from the note only for
            // exactly one duplicata that has dVenc. Otherwise it is the issue date.
            dto.DataDeVencimento = (qtdeDeVencimentos == 0 || qtdeDeVencimentos > 1 || nfe.cobr.dup[0].dVenc == null ? dto.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc));

            // GTIN-less stock items are dropped once, before the loop, so a blank code can never
            // match.
            var itensDeEstoqueComGTIN = itensDeEstoque.Where(i => !String.IsNullOrEmpty(i.GTIN)).ToList();

            dto.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeCompraDTO.Item>();

            ItemDeEstoqueBO itemDeEstoque;

            // One item per det element, appended before it is filled, so item order equals note
            // order.
            foreach (var det in nfe.det)
            {
                var item = new NotaFiscalDeCompraDTO.Item();
                dto.Itens.Add(item);

                item.GTINDoProduto = det.prod.cEAN == null ? string.Empty : det.prod.cEAN.Trim();
                if (item.GTINDoProduto != null && itensDeEstoqueComGTIN.Any())
                {
                    // The first stock item whose GTIN equals the trimmed cEAN is chosen, using
                    // ordinal comparison.
                    itemDeEstoque = itensDeEstoqueComGTIN.FirstOrDefault(i => i.GTIN == item.GTINDoProduto);

                    if (itemDeEstoque != null)
                    {
                        item.IdItem = itemDeEstoque.Id;
                        item.NomeDoItemDeEstoque = itemDeEstoque.Nome;
                        item.IdContaEstoque = itemDeEstoque.Grupo.IdContaContabil;
                        item.IdContaCustoDespesa = itemDeEstoque.Grupo.IdCustoDespesa;
                    }
                }

                item.AbreviaturaDaUnidade = (det.prod == null || det.prod.uCom == null ? string.Empty : det.prod.uCom.Trim().ToUpper());
                item.Especificacoes = det.prod.xProd;
                // The dot-to-comma replacement serves the culture-dependent Convert.ToDecimal,
                // exactly as in the nfe200 readers. An absent optional tag becomes 0.
                item.Quantidade = Convert.ToDecimal(det.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(det.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(det.prod.vProd.Replace(".", ","));
                item.ValorFrete = (det.prod.vFrete == null ? 0 : Convert.ToDecimal(det.prod.vFrete.Replace(".", ",")));
                item.ValorSeguro = (det.prod.vSeg == null ? 0 : Convert.ToDecimal(det.prod.vSeg.Replace(".", ",")));
                item.ValorOutrasDespesas = (det.prod.vOutro == null ? 0 : Convert.ToDecimal(det.prod.vOutro.Replace(".", ",")));
                item.ValorDesconto = (det.prod.vDesc == null ? 0 : Convert.ToDecimal(det.prod.vDesc.Replace(".", ",")));
                item.Destino = "Consumo";

                // The CFOP is taken from the enum member's name by skipping four characters and
                // parsing the next four, and it is stored on the side matching the operation type.
                if (dto.TipoDeOperacao == "ENTRADA")
                    item.CfopEntrada = Convert.ToInt32(det.prod.CFOP.ToString().Substring(4, 4));
                else
                    item.CfopSaida = Convert.ToInt32(det.prod.CFOP.ToString().Substring(4, 4));

                //impostos
                foreach (var imposto in det.imposto.Items)
                {

                    #region "ICMS"
                    // Same exact-type ICMS dispatch as the nfe200 readers, over the nfe310
                    // classes. Unrecognised entries leave the line's values unchanged.
                    if (imposto.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMS))
                    {
                        var icms = imposto as nfe310.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var icms00 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS00);
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var icms10 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS10);
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var icms20 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS20);
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var icms30 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS30);
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var icms70 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS70);
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var icms90 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS90);
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var icmsPart = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSPart);
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var icmsSn201 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN201);
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var icmsSn202 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN202);
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var icmsSn900 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN900);
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }
                    #endregion

                    #region "IPI"
                    // In the nfe310 classes IPI is represented by TIpi. TIpiIPITrib and TIpiIPINT
                    // are the two contents it recognises.
                    if (imposto.GetType() == typeof(nfe310.TIpi))
                    {
                        var ipi = imposto as nfe310.TIpi;

                        if (ipi.Item.GetType() == typeof(nfe310.TIpiIPITrib))
                        {
                            var ipiTributado = (ipi.Item as nfe310.TIpiIPITrib);
                            item.ValorIpi = ipiTributado.vIPI.ConvertToDecimal();
                        }
                        else if (ipi.Item.GetType() == typeof(nfe310.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                    #endregion
                }

                // As before, net value adds IPI, ICMS-ST, freight, insurance and other expenses,
                // subtracts the discount, and leaves plain ICMS out.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            //retencoes
            dto.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostos();
            dto.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.Retencao>();
            // The retention entries are seeded from the shared name list before the retTrib values
            // are written into them by name.
            dto.MergeRetencoes(constants.NomeDeImposto.NomesDeImpostosComRetencao);

            if (nfe.total.retTrib != null)
            {
                dto.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                dto.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                dto.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                dto.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                dto.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return dto;
        }

        /// <summary>
        /// The nfe400 reader with a given company and supplier. It follows the nfe310 one step for
        /// step: dhEmi cut to its date, TIpi for IPI, and GTIN matching against the stock list. The
        /// one difference is how the CFOP becomes an integer.
        /// </summary>
        public NotaFiscalDeCompraDTO Cria(nfe400.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, EmpresaBO empresa, ClienteFornecedorBO fornecedor)
        {
            // Production-only gate: a tpAmb other than Item1 throws before anything is built.
            if (nfe.ide.tpAmb != nfe400.TAmb.Item1)
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");

            var dto = new NotaFiscalDeCompraDTO();

            dto.Empresa = empresa;

            dto.TipoDeOperacao = (nfe.ide.tpNF == nfe400.TNFeInfNFeIdeTpNF.Item0) ? "ENTRADA" : "SAÍDA";

            // Only the calendar day of dhEmi is kept, and both entry and issue dates receive it.
            dto.DataDeEntrada = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            dto.DataDeEmissao = dto.DataDeEntrada;

            dto.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            dto.SerieNotaFiscal = nfe.ide.serie;

            dto.SiglaDoEstadoDeDestino = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString());
            dto.IdFornecedor = fornecedor.Id;
            dto.NomeDoFornecedor = fornecedor.Nome;
            dto.NomeFantasiaDoFornecedor = fornecedor.NomeFantasia;
            dto.CnpjCpfDoFornecedor = fornecedor.CpfCnpj;
            dto.SiglaDoEstadoDeOrigem = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString());

            // Keeps the 44 characters after the three-character Id prefix. A shorter Id throws.
            dto.ChaveDeAcesso = nfe.Id.Substring(3, 44);

            dto.NaturezaDaOperacao = nfe.ide.natOp;

            var qtdeDeVencimentos = (nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length);

            // The due date comes from the note only for exactly one duplicata with dVenc.
            // Otherwise the issue date is used.
            dto.DataDeVencimento = (qtdeDeVencimentos == 0 || qtdeDeVencimentos > 1 || nfe.cobr.dup[0].dVenc == null ? dto.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc));

            // The stock list is filtered to non-empty GTINs and materialised once for all lines.
            var itensDeEstoqueComGTIN = itensDeEstoque.Where(i => !String.IsNullOrEmpty(i.GTIN)).ToList();

            dto.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeCompraDTO.Item>();

            ItemDeEstoqueBO itemDeEstoque;

            foreach (var det in nfe.det)
            {
                var item = new NotaFiscalDeCompraDTO.Item();
                dto.Itens.Add(item);

                item.GTINDoProduto = det.prod.cEAN == null ? string.Empty : det.prod.cEAN.Trim();
                if (item.GTINDoProduto != null && itensDeEstoqueComGTIN.Any())
                {
                    // On a match the item takes the stock id, name and group accounts. Otherwise
                    // those fields keep their defaults.
                    itemDeEstoque = itensDeEstoqueComGTIN.FirstOrDefault(i => i.GTIN == item.GTINDoProduto);

                    if (itemDeEstoque != null)
                    {
                        item.IdItem = itemDeEstoque.Id;
                        item.NomeDoItemDeEstoque = itemDeEstoque.Nome;
                        item.IdContaEstoque = itemDeEstoque.Grupo.IdContaContabil;
                        item.IdContaCustoDespesa = itemDeEstoque.Grupo.IdCustoDespesa;
                    }
                }

                item.AbreviaturaDaUnidade = (det.prod == null || det.prod.uCom == null ? string.Empty : det.prod.uCom.Trim().ToUpper());
                item.Especificacoes = det.prod.xProd;
                // Quantity, unit price (rounded to four places) and line total are parsed after
                // the dot-to-comma replacement.
                item.Quantidade = Convert.ToDecimal(det.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(det.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(det.prod.vProd.Replace(".", ","));
                item.ValorFrete = (det.prod.vFrete == null ? 0 : Convert.ToDecimal(det.prod.vFrete.Replace(".", ",")));
                item.ValorSeguro = (det.prod.vSeg == null ? 0 : Convert.ToDecimal(det.prod.vSeg.Replace(".", ",")));
                item.ValorOutrasDespesas = (det.prod.vOutro == null ? 0 : Convert.ToDecimal(det.prod.vOutro.Replace(".", ",")));
                item.ValorDesconto = (det.prod.vDesc == null ? 0 : Convert.ToDecimal(det.prod.vDesc.Replace(".", ",")));
                item.Destino = "Consumo";

                // Here the CFOP value is passed straight to Convert.ToInt32, instead of being cut
                // from its string form as the nfe200 and nfe310 readers do.
                if (dto.TipoDeOperacao == "ENTRADA")
                    item.CfopEntrada = Convert.ToInt32(det.prod.CFOP);
                else
                    item.CfopSaida = Convert.ToInt32(det.prod.CFOP);

                //impostos
                foreach (var imposto in det.imposto.Items)
                {

                    #region "ICMS"
                    // ICMS situations are recognised by exact type within the nfe400 classes. Each
                    // branch copies only the amounts its element defines.
                    if (imposto.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMS))
                    {
                        var icms = imposto as nfe400.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var icms00 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS00);
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var icms10 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS10);
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var icms20 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS20);
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var icms30 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS30);
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var icms70 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS70);
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var icms90 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS90);
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var icmsPart = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSPart);
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var icmsSn201 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN201);
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var icmsSn202 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN202);
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var icmsSn900 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN900);
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }
                    #endregion

                    #region "IPI"
                    // TIpi with TIpiIPITrib sets the IPI amount from vIPI, and TIpiIPINT sets 0.
                    if (imposto.GetType() == typeof(nfe400.TIpi))
                    {
                        var ipi = imposto as nfe400.TIpi;

                        if (ipi.Item.GetType() == typeof(nfe400.TIpiIPITrib))
                        {
                            var ipiTributado = (ipi.Item as nfe400.TIpiIPITrib);
                            item.ValorIpi = ipiTributado.vIPI.ConvertToDecimal();
                        }
                        else if (ipi.Item.GetType() == typeof(nfe400.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                    #endregion
                }

                // Additions are IPI + ICMS-ST + freight + insurance + other − discount, and net
                // value is Valor plus those additions.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            //retencoes
            dto.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostos();
            dto.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.Retencao>();
            dto.MergeRetencoes(constants.NomeDeImposto.NomesDeImpostosComRetencao);

            // Without a retTrib group the retention entries stay as seeded. With it, the IRRF,
            // PIS, COFINS, CSLL and social-security amounts are written to their named entries.
            if (nfe.total.retTrib != null)
            {
                dto.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                dto.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                dto.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                dto.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                dto.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return dto;
        }

        /// <summary>
        /// nfe200 reader for when no company or supplier records are given. A bare EmpresaBO and
        /// the supplier fields are built from the note's own parties, and each line's unit is
        /// resolved against unidadesDeMedida. For ENTRADA the company is the issuer (emit) and the
        /// supplier the recipient (dest); for SAÍDA the roles swap. IdFornecedor and
        /// NomeFantasiaDoFornecedor are not set by this overload.
        /// </summary>
        public NotaFiscalDeCompraDTO Cria(nfe200.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            if (nfe.ide.tpAmb != nfe200.TAmb.Item1)
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");

            var dto = new NotaFiscalDeCompraDTO();

            // Operation type is decided first, because every party and state assignment below
            // branches on it.
            dto.TipoDeOperacao = (nfe.ide.tpNF == nfe200.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA");

            dto.DataDeEntrada = Convert.ToDateTime(nfe.ide.dEmi);
            dto.DataDeEmissao = dto.DataDeEntrada;

            dto.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            dto.SerieNotaFiscal = nfe.ide.serie;

            // The EmpresaBO is created new and carries only the document number and name read from
            // the note. No existing company record is looked up.
            dto.Empresa = new EmpresaBO();
            // emit.Item and dest.Item hold each party's CNPJ or CPF. The issuer's goes to the
            // company for ENTRADA, and the recipient's for SAÍDA.
            dto.Empresa.CnpjCpf = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.Item : nfe.dest.Item);
            // This reader stores the company name in RazaoSocial, while the nfe310 and nfe400
            // unit-resolving readers use Nome.
            dto.Empresa.RazaoSocial = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.xNome : nfe.dest.xNome);
            dto.SiglaDoEstadoDeDestino = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString());
            // The supplier's document and name come from the party opposite the company: dest for
            // ENTRADA and emit for SAÍDA.
            dto.CnpjCpfDoFornecedor = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.Item : nfe.emit.Item);
            dto.NomeDoFornecedor = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.xNome : nfe.emit.xNome);
            dto.SiglaDoEstadoDeOrigem = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString());

            dto.ChaveDeAcesso = nfe.Id.Substring(3, 44);

            dto.NaturezaDaOperacao = nfe.ide.natOp;

            var qtdeDeVencimentos = (nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length);

            // Due date: the single duplicata's dVenc when there is exactly one with a date,
            // otherwise the issue date.
            dto.DataDeVencimento = (qtdeDeVencimentos == 0 || qtdeDeVencimentos > 1 || nfe.cobr.dup[0].dVenc == null ? dto.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc));

            // GTIN-less stock items are removed once, so only non-empty codes take part in
            // matching.
            var itensDeEstoqueComGTIN = itensDeEstoque.Where(i => !String.IsNullOrEmpty(i.GTIN)).ToList();

            dto.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeCompraDTO.Item>();

            ItemDeEstoqueBO itemDeEstoque;

            UnidadeDeMedidaBO unidadeDeMedida;

            foreach (var det in nfe.det)
            {
                var item = new NotaFiscalDeCompraDTO.Item();
                dto.Itens.Add(item);

                item.GTINDoProduto = det.prod.cEAN == null ? string.Empty : det.prod.cEAN.Trim();
                if (item.GTINDoProduto != null && itensDeEstoqueComGTIN.Any())
                {
                    // The first stock item whose GTIN equals the trimmed cEAN supplies the item's
                    // stock id, name and group accounts.
                    itemDeEstoque = itensDeEstoqueComGTIN.FirstOrDefault(i => i.GTIN == item.GTINDoProduto);

                    if (itemDeEstoque != null)
                    {
                        item.IdItem = itemDeEstoque.Id;
                        item.NomeDoItemDeEstoque = itemDeEstoque.Nome;
                        item.IdContaEstoque = itemDeEstoque.Grupo.IdContaContabil;
                        item.IdContaCustoDespesa = itemDeEstoque.Grupo.IdCustoDespesa;
                    }
                }

                // The note's unit abbreviation is trimmed and upper-cased, and each known unit's
                // Abreviatura is normalised the same way before comparison. So " Kg" in the note
                // matches "KG " in the list.
                var abreviaturaDaUnidade = (det.prod == null || det.prod.uCom == null ? string.Empty : det.prod.uCom.Trim().ToUpper());
                // The first matching unit wins. Abreviatura is read on every unit scanned, so each
                // unit in unidadesDeMedida needs one set.
                unidadeDeMedida = unidadesDeMedida.Where(u => u.Abreviatura.Trim().ToUpper() == abreviaturaDaUnidade).FirstOrDefault();
                // With no match, a new UnidadeDeMedidaBO holding just the abbreviation is used for
                // this line. It is not added to unidadesDeMedida, so a later line with the same
                // unit creates another one.
                if (unidadeDeMedida == null)
                {
                    unidadeDeMedida = new UnidadeDeMedidaBO();
                    unidadeDeMedida.Abreviatura = abreviaturaDaUnidade;
                }

                // IdUnidade and the kg factor come from the matched unit, or from the new object's
                // defaults when nothing matched. AbreviaturaDaUnidade is not set on the item in
                // this overload.
                item.IdUnidade = unidadeDeMedida.Id;
                item.FatorDeConversaoParaKg = unidadeDeMedida.FatorDeConversaoParaKg;
                item.Especificacoes = det.prod.xProd;
                // Values are parsed with the dot replaced by a comma for Convert.ToDecimal under
                // the current culture. The unit price is rounded to four places.
                item.Quantidade = Convert.ToDecimal(det.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(det.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(det.prod.vProd.Replace(".", ","));
                item.ValorFrete = (det.prod.vFrete == null ? 0 : Convert.ToDecimal(det.prod.vFrete.Replace(".", ",")));
                item.ValorSeguro = (det.prod.vSeg == null ? 0 : Convert.ToDecimal(det.prod.vSeg.Replace(".", ",")));
                item.ValorOutrasDespesas = (det.prod.vOutro == null ? 0 : Convert.ToDecimal(det.prod.vOutro.Replace(".", ",")));
                item.ValorDesconto = (det.prod.vDesc == null ? 0 : Convert.ToDecimal(det.prod.vDesc.Replace(".", ",")));
                item.Destino = "Consumo";

                // The CFOP is cut from the enum member name (four characters skipped, four parsed)
                // and stored as entry or exit CFOP by the operation type.
                if (dto.TipoDeOperacao == "ENTRADA")
                    item.CfopEntrada = Convert.ToInt32(det.prod.CFOP.ToString().Substring(4, 4));
                else
                    item.CfopSaida = Convert.ToInt32(det.prod.CFOP.ToString().Substring(4, 4));

                //impostos
                foreach (var imposto in det.imposto.Items)
                {

                    #region "ICMS"
                    // Exact-type ICMS dispatch over the nfe200 classes, identical in effect to the
                    // other nfe200 reader.
                    if (imposto.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMS))
                    {
                        var icms = imposto as nfe200.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var icms00 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS00);
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var icms10 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS10);
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var icms20 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS20);
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var icms30 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS30);
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var icms70 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS70);
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var icms90 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS90);
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var icmsPart = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSPart);
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var icmsSn201 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN201);
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var icmsSn202 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN202);
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var icmsSn900 = (icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN900);
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }
                    #endregion

                    #region "IPI"
                    // In the nfe200 classes IPI has its own nested types: IPITrib gives vIPI and
                    // IPINT gives 0.
                    if (imposto.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPI))
                    {
                        var ipi = imposto as nfe200.TNFeInfNFeDetImpostoIPI;

                        if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPITrib))
                        {
                            var ipiTributado = (ipi.Item as nfe200.TNFeInfNFeDetImpostoIPIIPITrib);
                            item.ValorIpi = ipiTributado.vIPI.ConvertToDecimal();
                        }
                        else if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                    #endregion
                }

                // Net value adds IPI, ICMS-ST and the optional charges, minus the discount; ICMS
                // itself is not included. The classification follows from that net value.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            //retencoes
            dto.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostos();
            dto.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.Retencao>();
            dto.MergeRetencoes(constants.NomeDeImposto.NomesDeImpostosComRetencao);

            // The retention values are filled by tax name only when retTrib exists. The entries
            // were seeded just above.
            if (nfe.total.retTrib != null)
            {
                dto.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                dto.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                dto.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                dto.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                dto.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return dto;
        }

        /// <summary>
        /// nfe310 reader that builds the company and supplier from the note and resolves units from
        /// unidadesDeMedida. It combines the note-party logic of the nfe200 unit-resolving reader
        /// with the nfe310 date and IPI handling. The supplier id and trade name stay unset.
        /// </summary>
        public NotaFiscalDeCompraDTO Cria(nfe310.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            // Non-production notes are rejected before any object is created.
            if (nfe.ide.tpAmb != nfe310.TAmb.Item1)
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");

            var dto = new NotaFiscalDeCompraDTO();

            dto.TipoDeOperacao = (nfe.ide.tpNF == nfe310.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA");

            // The calendar day of dhEmi serves as both entry and issue date.
            dto.DataDeEntrada = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            dto.DataDeEmissao = dto.DataDeEntrada;

            dto.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            dto.SerieNotaFiscal = nfe.ide.serie;

            // The company is a new EmpresaBO filled from the note, with no lookup.
            dto.Empresa = new EmpresaBO();
            dto.Empresa.CnpjCpf = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.Item : nfe.dest.Item);
            // The party name goes into Empresa.Nome here.
            dto.Empresa.Nome = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.xNome : nfe.dest.xNome);
            dto.SiglaDoEstadoDeDestino = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString());
            // The supplier is the party opposite the company: dest for ENTRADA and emit for SAÍDA.
            dto.CnpjCpfDoFornecedor = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.Item : nfe.emit.Item);
            dto.NomeDoFornecedor = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.xNome : nfe.emit.xNome);
            dto.SiglaDoEstadoDeOrigem = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString());

            // The access key is the 44 characters after the three-character Id prefix.
            dto.ChaveDeAcesso = nfe.Id.Substring(3, 44);

            dto.NaturezaDaOperacao = nfe.ide.natOp;

            var qtdeDeVencimentos = (nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length);

            // A due date is taken only from a single dated duplicata. Otherwise the issue date is
            // used.
            dto.DataDeVencimento = (qtdeDeVencimentos == 0 || qtdeDeVencimentos > 1 || nfe.cobr.dup[0].dVenc == null ? dto.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc));

            // Stock items are filtered to those with a non-empty GTIN before matching.
            var itensDeEstoqueComGTIN = itensDeEstoque.Where(i => !String.IsNullOrEmpty(i.GTIN)).ToList();

            dto.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeCompraDTO.Item>();

            ItemDeEstoqueBO itemDeEstoque;

            UnidadeDeMedidaBO unidadeDeMedida;

            foreach (var det in nfe.det)
            {
                var item = new NotaFiscalDeCompraDTO.Item();
                dto.Itens.Add(item);

                item.GTINDoProduto = det.prod.cEAN == null ? string.Empty : det.prod.cEAN.Trim();
                if (item.GTINDoProduto != null && itensDeEstoqueComGTIN.Any())
                {
                    // GTIN match is by ordinal equality on the trimmed cEAN, and the first stock
                    // item found is used.
                    itemDeEstoque = itensDeEstoqueComGTIN.FirstOrDefault(i => i.GTIN == item.GTINDoProduto);

                    if (itemDeEstoque != null)
                    {
                        item.IdItem = itemDeEstoque.Id;
                        item.NomeDoItemDeEstoque = itemDeEstoque.Nome;
                        item.IdContaEstoque = itemDeEstoque.Grupo.IdContaContabil;
                        item.IdContaCustoDespesa = itemDeEstoque.Grupo.IdCustoDespesa;
                    }
                }

                // Unit resolution uses trimmed, upper-cased comparison on both sides, and the
                // first known unit wins.
                var abreviaturaDaUnidade = (det.prod == null || det.prod.uCom == null ? string.Empty : det.prod.uCom.Trim().ToUpper());
                unidadeDeMedida = unidadesDeMedida.Where(u => u.Abreviatura.Trim().ToUpper() == abreviaturaDaUnidade).FirstOrDefault();
                // An unmatched abbreviation gets a fresh UnidadeDeMedidaBO used only for this
                // item, so IdUnidade and the kg factor take that object's defaults.
                if (unidadeDeMedida == null)
                {
                    unidadeDeMedida = new UnidadeDeMedidaBO();
                    unidadeDeMedida.Abreviatura = abreviaturaDaUnidade;
                }

                item.IdUnidade = unidadeDeMedida.Id;
                item.FatorDeConversaoParaKg = unidadeDeMedida.FatorDeConversaoParaKg;
                item.Especificacoes = det.prod.xProd;
                // Dot-to-comma replacement before Convert.ToDecimal, four-place rounding on the
                // unit price, and 0 for absent optional charges.
                item.Quantidade = Convert.ToDecimal(det.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(det.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(det.prod.vProd.Replace(".", ","));
                item.ValorFrete = (det.prod.vFrete == null ? 0 : Convert.ToDecimal(det.prod.vFrete.Replace(".", ",")));
                item.ValorSeguro = (det.prod.vSeg == null ? 0 : Convert.ToDecimal(det.prod.vSeg.Replace(".", ",")));
                item.ValorOutrasDespesas = (det.prod.vOutro == null ? 0 : Convert.ToDecimal(det.prod.vOutro.Replace(".", ",")));
                item.ValorDesconto = (det.prod.vDesc == null ? 0 : Convert.ToDecimal(det.prod.vDesc.Replace(".", ",")));
                item.Destino = "Consumo";

                // The CFOP comes from four characters of the enum member's name after the first
                // four.
                if (dto.TipoDeOperacao == "ENTRADA")
                    item.CfopEntrada = Convert.ToInt32(det.prod.CFOP.ToString().Substring(4, 4));
                else
                    item.CfopSaida = Convert.ToInt32(det.prod.CFOP.ToString().Substring(4, 4));

                //impostos
                foreach (var imposto in det.imposto.Items)
                {

                    #region "ICMS"
                    // ICMS entries are recognised by exact nfe310 type. A situation that carries
                    // no amount sets ValorIcms to 0 and leaves ValorIcmsSt untouched.
                    if (imposto.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMS))
                    {
                        var icms = imposto as nfe310.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var icms00 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS00);
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var icms10 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS10);
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var icms20 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS20);
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var icms30 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS30);
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var icms70 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS70);
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var icms90 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS90);
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var icmsPart = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSPart);
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var icmsSn201 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN201);
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var icmsSn202 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN202);
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var icmsSn900 = (icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN900);
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }
                    #endregion

                    #region "IPI"
                    // TIpi holds either TIpiIPITrib with vIPI or TIpiIPINT, which sets 0. Anything
                    // else leaves ValorIpi as it was.
                    if (imposto.GetType() == typeof(nfe310.TIpi))
                    {
                        var ipi = imposto as nfe310.TIpi;

                        if (ipi.Item.GetType() == typeof(nfe310.TIpiIPITrib))
                        {
                            var ipiTributado = (ipi.Item as nfe310.TIpiIPITrib);
                            item.ValorIpi = ipiTributado.vIPI.ConvertToDecimal();
                        }
                        else if (ipi.Item.GetType() == typeof(nfe310.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                    #endregion
                }

                // Example: Valor 200, IPI 10, ST 0, freight 5, insurance 0, other 0 and discount
                // 15 give additions of 0 and ValorLiquido 200.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            //retencoes
            dto.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostos();
            dto.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.Retencao>();
            // The named retention entries are created before the retTrib block writes into them.
            dto.MergeRetencoes(constants.NomeDeImposto.NomesDeImpostosComRetencao);

            if (nfe.total.retTrib != null)
            {
                dto.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                dto.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                dto.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                dto.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                dto.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return dto;
        }

        /// <summary>
        /// nfe400 reader that builds the company and supplier from the note and resolves units from
        /// unidadesDeMedida. It matches the nfe310 unit-resolving reader except that the CFOP is
        /// converted directly rather than cut from an enum name.
        /// </summary>
        public NotaFiscalDeCompraDTO Cria(nfe400.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            // Only tpAmb Item1 is accepted. Any other value throws before the DTO is created.
            if (nfe.ide.tpAmb != nfe400.TAmb.Item1)
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");

            var dto = new NotaFiscalDeCompraDTO();

            dto.TipoDeOperacao = (nfe.ide.tpNF == nfe400.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA");

            // The time part of dhEmi is discarded, and entry and issue dates share the resulting
            // day.
            dto.DataDeEntrada = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            dto.DataDeEmissao = dto.DataDeEntrada;

            dto.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            dto.SerieNotaFiscal = nfe.ide.serie;

            // The company is built from the note: the issuer for ENTRADA and the recipient for
            // SAÍDA, with document and Nome only.
            dto.Empresa = new EmpresaBO();
            dto.Empresa.CnpjCpf = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.Item : nfe.dest.Item);
            dto.Empresa.Nome = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.xNome : nfe.dest.xNome);
            dto.SiglaDoEstadoDeDestino = (dto.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString());
            // The supplier's document and name are taken from the party that is not the company.
            dto.CnpjCpfDoFornecedor = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.Item : nfe.emit.Item);
            dto.NomeDoFornecedor = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.xNome : nfe.emit.xNome);
            dto.SiglaDoEstadoDeOrigem = (dto.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString());

            // The three-character Id prefix is dropped and the 44-character key kept.
            dto.ChaveDeAcesso = nfe.Id.Substring(3, 44);

            dto.NaturezaDaOperacao = nfe.ide.natOp;

            var qtdeDeVencimentos = (nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length);

            // Only exactly one duplicata with dVenc yields a note-supplied due date.
            dto.DataDeVencimento = (qtdeDeVencimentos == 0 || qtdeDeVencimentos > 1 || nfe.cobr.dup[0].dVenc == null ? dto.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc));

            // Blank GTINs are excluded up front, so lines without a code never match stock.
            var itensDeEstoqueComGTIN = itensDeEstoque.Where(i => !String.IsNullOrEmpty(i.GTIN)).ToList();

            dto.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeCompraDTO.Item>();

            ItemDeEstoqueBO itemDeEstoque;

            UnidadeDeMedidaBO unidadeDeMedida;

            foreach (var det in nfe.det)
            {
                var item = new NotaFiscalDeCompraDTO.Item();
                dto.Itens.Add(item);

                item.GTINDoProduto = det.prod.cEAN == null ? string.Empty : det.prod.cEAN.Trim();
                if (item.GTINDoProduto != null && itensDeEstoqueComGTIN.Any())
                {
                    // The first stock item with an identical GTIN is used, and its group supplies
                    // the stock and cost/expense accounts.
                    itemDeEstoque = itensDeEstoqueComGTIN.FirstOrDefault(i => i.GTIN == item.GTINDoProduto);

                    if (itemDeEstoque != null)
                    {
                        item.IdItem = itemDeEstoque.Id;
                        item.NomeDoItemDeEstoque = itemDeEstoque.Nome;
                        item.IdContaEstoque = itemDeEstoque.Grupo.IdContaContabil;
                        item.IdContaCustoDespesa = itemDeEstoque.Grupo.IdCustoDespesa;
                    }
                }

                // The abbreviation is normalised as in the other unit-resolving readers, and a
                // miss produces a per-line UnidadeDeMedidaBO that is not stored.
                var abreviaturaDaUnidade = (det.prod == null || det.prod.uCom == null ? string.Empty : det.prod.uCom.Trim().ToUpper());
                unidadeDeMedida = unidadesDeMedida.Where(u => u.Abreviatura.Trim().ToUpper() == abreviaturaDaUnidade).FirstOrDefault();
                if (unidadeDeMedida == null)
                {
                    unidadeDeMedida = new UnidadeDeMedidaBO();
                    unidadeDeMedida.Abreviatura = abreviaturaDaUnidade;
                }

                // The unit id and kg factor come from the resolved or newly created unit, and the
                // abbreviation is not copied to the item.
                item.IdUnidade = unidadeDeMedida.Id;
                item.FatorDeConversaoParaKg = unidadeDeMedida.FatorDeConversaoParaKg;
                item.Especificacoes = det.prod.xProd;
                // Values are parsed after the dot-to-comma swap, with the unit price rounded to
                // four places.
                item.Quantidade = Convert.ToDecimal(det.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(det.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(det.prod.vProd.Replace(".", ","));
                item.ValorFrete = (det.prod.vFrete == null ? 0 : Convert.ToDecimal(det.prod.vFrete.Replace(".", ",")));
                item.ValorSeguro = (det.prod.vSeg == null ? 0 : Convert.ToDecimal(det.prod.vSeg.Replace(".", ",")));
                item.ValorOutrasDespesas = (det.prod.vOutro == null ? 0 : Convert.ToDecimal(det.prod.vOutro.Replace(".", ",")));
                item.ValorDesconto = (det.prod.vDesc == null ? 0 : Convert.ToDecimal(det.prod.vDesc.Replace(".", ",")));
                item.Destino = "Consumo";

                // As in the other nfe400 reader, the CFOP goes straight to Convert.ToInt32 without
                // the substring step.
                if (dto.TipoDeOperacao == "ENTRADA")
                    item.CfopEntrada = Convert.ToInt32(det.prod.CFOP);
                else
                    item.CfopSaida = Convert.ToInt32(det.prod.CFOP);

                //impostos
                foreach (var imposto in det.imposto.Items)
                {

                    #region "ICMS"
                    // nfe400 ICMS situations are dispatched by exact type, each copying only the
                    // amounts it defines.
                    if (imposto.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMS))
                    {
                        var icms = imposto as nfe400.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var icms00 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS00);
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var icms10 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS10);
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var icms20 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS20);
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var icms30 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS30);
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var icms70 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS70);
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var icms90 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS90);
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var icmsPart = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSPart);
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var icmsSn201 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN201);
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var icmsSn202 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN202);
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        else if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var icmsSn900 = (icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN900);
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }
                    #endregion

                    #region "IPI"
                    // The nfe400 IPI group is TIpi, with IPITrib supplying vIPI and IPINT setting
                    // 0.
                    if (imposto.GetType() == typeof(nfe400.TIpi))
                    {
                        var ipi = imposto as nfe400.TIpi;

                        if (ipi.Item.GetType() == typeof(nfe400.TIpiIPITrib))
                        {
                            var ipiTributado = (ipi.Item as nfe400.TIpiIPITrib);
                            item.ValorIpi = ipiTributado.vIPI.ConvertToDecimal();
                        }
                        else if (ipi.Item.GetType() == typeof(nfe400.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                    #endregion
                }

                // Net value is Valor plus IPI, ICMS-ST, freight, insurance and other expenses,
                // minus the discount. The classification is built from it.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            //retencoes
            dto.Retencoes = new NotaFiscalDeCompraDTO.RetencoesDeImpostos();
            dto.Retencoes.Itens = new List<NotaFiscalDeCompraDTO.Retencao>();
            dto.MergeRetencoes(constants.NomeDeImposto.NomesDeImpostosComRetencao);

            // The five retention amounts are written by tax name only when the note has retTrib.
            if (nfe.total.retTrib != null)
            {
                dto.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                dto.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                dto.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                dto.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                dto.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return dto;
        }

        /// <summary>
        /// Builds one DTO item to receive the open balance of a purchase-order line. The stock item
        /// is optional: without one, the stock id and account ids are null and the name is empty.
        /// Prices, discount and a value-based classification are filled only when the order uses
        /// currency id 1. Otherwise the item is returned with quantity and references but no
        /// values.
        /// </summary>
        public NotaFiscalDeCompraDTO.Item CriaItem(ItemDeOrdemDeCompra itemDeOrdem, int idNota, ItemDeEstoqueBO itemDeEstoque, UnidadeDeMedidaBO unidadeDeMedida)
        {
            var item = new NotaFiscalDeCompraDTO.Item();
            item.Id = 0;
            item.IdItem = (itemDeEstoque != null ? (int?)itemDeEstoque.Id : null);
            item.NomeDoItemDeEstoque = (itemDeEstoque == null ? String.Empty : itemDeEstoque.Nome);
            // The stock account is wrapped as int? so the conditional can yield null when no stock
            // item is given. IdCustoDespesa needs no cast.
            item.IdContaEstoque = (itemDeEstoque != null ? (int?)itemDeEstoque.Grupo.IdContaContabil : null);
            item.IdContaCustoDespesa = (itemDeEstoque != null ? itemDeEstoque.Grupo.IdCustoDespesa : null);
            item.IdNota = idNota;
            item.IdMoedaDaOrdemDeCompra = itemDeOrdem.IdMoeda;
            item.IdUnidadeDeMedidaDaOrdemDeCompra = itemDeOrdem.IdUnidadeDeMedida;
            item.ValorUnitarioMedioDaOrdemDeCompra = itemDeOrdem.ValorUnitarioMedio;
            // Unit id, abbreviation and kg factor are all read from unidadeDeMedida, so it must be
            // non-null.
            item.IdUnidade = unidadeDeMedida.Id;
            item.AbreviaturaDaUnidade = unidadeDeMedida.Abreviatura;
            item.FatorDeConversaoParaKg = unidadeDeMedida.FatorDeConversaoParaKg;
            item.Especificacoes = itemDeOrdem.NomeDoItem;
            // Quantity is the line's remaining balance, not its ordered quantity. The discount
            // below is scaled to this balance.
            item.Quantidade = itemDeOrdem.SaldoAReceber;
            item.IdItemDeOrdemDeCompra = itemDeOrdem.Id;
            item.IdOrdemDeCompra = itemDeOrdem.IdOrdem;
            // A null or empty destination on the order falls back to "Consumo", the default used
            // throughout this factory.
            item.Destino = (String.IsNullOrEmpty(itemDeOrdem.Destino) ? "Consumo" : itemDeOrdem.Destino);

            item.IdItemDeImobilizado = itemDeOrdem.IdItemDeImobilizado;
            item.CodigoDeFrota = itemDeOrdem.CodigoDeFrota;
            item.UnidadeDeTrabalho = itemDeOrdem.UnidadeDeTrabalho;
            item.DescricaoDoItemDeImobilizado = itemDeOrdem.DescricaoDeItemDeImobilizado;
            item.NumeroDoPedido = itemDeOrdem.NumeroDoPedido;

            // Under C# lifted operators a null IdMoeda is also not equal to 1, so both null and
            // any other id take this early return. The classification then comes from the
            // parameterless ClassificacaoContabilFactory().Cria().
            if (item.IdMoedaDaOrdemDeCompra != 1 || !item.IdMoedaDaOrdemDeCompra.HasValue)
            {
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria();
                return item;
            }

            item.ValorUnitario = itemDeOrdem.PrecoUnitario;
            // The order's discount plus its apportioned discount is spread per ordered unit and
            // applied to the received quantity, rounded to cents. Example: Quantidade 10, Desconto
            // 8 and ValorRateioDesconto 2 give 1 per unit, so a SaldoAReceber of 4 gives
            // ValorDesconto 4.00. A zero or negative ordered quantity gives 0, which also avoids
            // dividing by zero.
            item.ValorDesconto = (itemDeOrdem.Quantidade > 0 ? Math.Round(((itemDeOrdem.Desconto + itemDeOrdem.ValorRateioDesconto) / itemDeOrdem.Quantidade) * item.Quantidade, 2) : 0);
            // Gross is quantity times unit price, rounded to two places with Math.Round's default
            // to-even rule. So 4 × 25.50 gives 102.00, and 3 × 12.345 = 37.035 becomes 37.04.
            item.Valor = Math.Round(item.Quantidade * item.ValorUnitario, 2);
            // Net is gross minus discount, so the example above gives 102.00 − 4.00 = 98.00, and
            // the classification is created for that amount.
            item.ValorLiquido = item.Valor - item.ValorDesconto;
            item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);

            return item;
        }

        /* importacao a partir da Ordem de Compra da DORNEVO
         * cada item da ordem de compra DORNEVO gera um item da NF
         */
        public NotaFiscalDeCompraDTO.Item CriaItem(OrdemDeCompraJMKDTO ordem, NotaFiscalDeCompraDTO nota, ItemDeEstoqueBO itemDeEstoque)
        {
            // Produces a single-unit item priced at the order's gross value, so Quantidade 1 times
            // ValorUnitario equals Valor. Net is gross minus the order's discounts and also
            // becomes the average unit value of the order. Example: ValorBruto 500 and
            // ValorDosDescontos 50 give ValorLiquido 450 and ValorUnitarioMedioDaOrdemDeCompra
            // 450. ValorNaoReembolsavel is 0 here; CriaItemDeDespesaNaoReembolsavel builds an item
            // for that amount.
            var item = new NotaFiscalDeCompraDTO.Item();

            item.Id = 0;
            item.IdCliente = ordem.IdCliente;
            item.IdItem = (itemDeEstoque != null ? (int?)itemDeEstoque.Id : null);
            item.NomeDoItemDeEstoque = (itemDeEstoque == null ? String.Empty : itemDeEstoque.Nome);
            item.IdContaEstoque = (itemDeEstoque != null ? (int?)itemDeEstoque.Grupo.IdContaContabil : null);
            item.IdContaCustoDespesa = (itemDeEstoque != null ? itemDeEstoque.Grupo.IdCustoDespesa : null);

            item.IdNota = nota.Id;
            // Currency id is fixed to 1, the id that CriaItem for order lines requires before it
            // fills any values.
            item.IdMoedaDaOrdemDeCompra = 1;
            // Unit id, abbreviation and kg factor are taken from the stock item's own unit rather
            // than from a separate lookup.
            item.IdUnidade = itemDeEstoque.Unidade.Id;
            item.AbreviaturaDaUnidade = itemDeEstoque.Unidade.Abreviatura;
            item.FatorDeConversaoParaKg = itemDeEstoque.Unidade.FatorDeConversaoParaKg;
            item.Especificacoes = itemDeEstoque.Nome;
            item.Quantidade = 1;
            item.IdItemDeOrdemDeCompra = ordem.IdItemDeOrdem;
            item.IdOrdemDeCompra = ordem.IdOrdem;
            item.Destino = "Consumo";

            // NumeroDaOS from the order is stored as the item's order number.
            item.NumeroDoPedido = ordem.NumeroDaOS;

            item.ValorUnitario = ordem.ValorBruto;
            item.ValorDesconto = ordem.ValorDosDescontos;
            item.Valor = ordem.ValorBruto;
            // The discount reduces only the net and average values; ValorUnitario and Valor keep
            // the gross amount.
            item.ValorLiquido = item.Valor - item.ValorDesconto;
            item.ValorUnitarioMedioDaOrdemDeCompra = item.ValorLiquido;
            item.ValorNaoReembolsavel = 0;
            item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);

            return item;
        }

        /// <summary>
        /// Builds the companion item for an order's non-reimbursable expenses. It is one unit
        /// valued at ValorNaoReembolsavel for unit price, gross, net and average order value, with
        /// no discount. The description is the stock item's name prefixed with "DESPESAS NÃO
        /// REEMBOLSÁVEIS ". Unlike CriaItem, it sets no stock or cost/expense accounts. Example: a
        /// ValorNaoReembolsavel of 75 gives ValorUnitario, Valor and ValorLiquido of 75.
        /// </summary>
        public NotaFiscalDeCompraDTO.Item CriaItemDeDespesaNaoReembolsavel(OrdemDeCompraJMKDTO ordem, NotaFiscalDeCompraDTO nota, ItemDeEstoqueBO itemDeEstoque)
        {
            var item = new NotaFiscalDeCompraDTO.Item();

            item.Id = 0;
            item.IdCliente = ordem.IdCliente;
            item.IdItem = (itemDeEstoque != null ? (int?)itemDeEstoque.Id : null);
            item.NomeDoItemDeEstoque = (itemDeEstoque == null ? String.Empty : itemDeEstoque.Nome);

            item.IdNota = nota.Id;
            item.IdMoedaDaOrdemDeCompra = 1;
            item.IdUnidade = itemDeEstoque.Unidade.Id;
            item.AbreviaturaDaUnidade = itemDeEstoque.Unidade.Abreviatura;
            item.FatorDeConversaoParaKg = itemDeEstoque.Unidade.FatorDeConversaoParaKg;
            item.Especificacoes = "DESPESAS NÃO REEMBOLSÁVEIS " + itemDeEstoque.Nome;
            item.Quantidade = 1;
            item.IdItemDeOrdemDeCompra = ordem.IdItemDeOrdem;
            item.IdOrdemDeCompra = ordem.IdOrdem;
            item.Destino = "Consumo";

            item.NumeroDoPedido = ordem.NumeroDaOS;

            item.ValorUnitario = ordem.ValorNaoReembolsavel;
            item.Valor = ordem.ValorNaoReembolsavel;
            item.ValorLiquido = ordem.ValorNaoReembolsavel;
            item.ValorUnitarioMedioDaOrdemDeCompra = ordem.ValorNaoReembolsavel;
            // The classification is sized to the non-reimbursable amount, because that amount is
            // the item's whole net value.
            item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);

            return item;
        }

        #region "Private Methods"
        /// <summary>
        /// Normalises a BO retention list to exactly one entry per name in
        /// NomesDeImpostosComRetencao, in that list's order. Stored entries are reused by name,
        /// missing names get a new Retencao bound to repositorio, and entries with other names are
        /// dropped. Example: names A, B, C with stored entries C and D give A (new), B (new), C
        /// (stored), and D is discarded.
        /// </summary>
        private void mergeRetencoes(NotaFiscalDeCompraBO.RetencoesDeImpostos retencoes, IRepositorio repositorio)
        {
            var nomes = constants.NomeDeImposto.NomesDeImpostosComRetencao;

            // The snapshot is taken before Clear, because Clear empties the same list that is
            // about to be rebuilt.
            var tmp = retencoes.Itens.ToList();
            retencoes.Itens.Clear();

            NotaFiscalDeCompraBO.Retencao retencao;

            foreach (var nomeDoImposto in nomes)
            {
                // Only the first stored entry per name is kept, compared with ordinal string
                // equality; any further entries with that name are lost.
                retencao = tmp.Where(r => r.NomeDoImposto == nomeDoImposto).FirstOrDefault();
                if (retencao == null)
                {
                    // New entries receive the repositorio passed in, so they share it with the BO
                    // that owns the list.
                    retencao = new NotaFiscalDeCompraBO.Retencao(repositorio);
                    retencao.NomeDoImposto = nomeDoImposto;
                }

                retencoes.Itens.Add(retencao);
            }
        }
        #endregion
    }
}
