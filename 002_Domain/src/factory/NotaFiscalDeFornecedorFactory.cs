/*
 * Builds supplier invoice objects (NotaFiscalDeFornecedorBO) from several sources. The sources are
 * nothing at all (a blank note), rows of the item view read back from storage, parsed NF-e objects
 * of schema versions 2.00, 3.10 and 4.00, a finished weighing record, and purchase-order lines
 * that each become a single invoice item. The six NF-e overloads share one path. Each rejects
 * non-production notes, copies header fields and picks a due date. Then, for every det element, it
 * builds an item, reads its ICMS and IPI amounts, and derives the net value and an accounting
 * classification. Last, it merges the standard retention list and fills it from the retTrib
 * totals. Overloads that receive an EmpresaBO and a ClienteFornecedorBO take company and supplier
 * from those objects, while the overloads that receive a unit list read both parties from the XML
 * and match units by abbreviation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.constants;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

namespace Domain.factory
{
    /// <summary>
    /// Holds no fields, so every call is independent and may run in any order. Each method creates
    /// its own EmpresaFactory or ClassificacaoContabilFactory instances as needed and returns a new
    /// note or item that the caller then owns.
    /// </summary>
    public class NotaFiscalDeFornecedorFactory
    {
        /// <summary>
        /// Produces an empty note ready for manual entry: default company, empty item list, the
        /// standard retention entries and a fresh accounting entry. Only this overload and the
        /// weighing overload assign LancamentoContabil; the others leave it as the
        /// NotaFiscalDeFornecedorBO constructor set it.
        /// </summary>
        public NotaFiscalDeFornecedorBO Cria()
        {
            NotaFiscalDeFornecedorBO notaFiscalDeFornecedor = new NotaFiscalDeFornecedorBO();

            // Company comes from EmpresaFactory's parameterless Cria, the same default used by the
            // weighing overload, rather than from any argument.
            notaFiscalDeFornecedor.Empresa = new EmpresaFactory().Cria();

            notaFiscalDeFornecedor.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();
            notaFiscalDeFornecedor.Retencoes = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            // The empty retention list must be assigned before MergeRetencoes is called with the
            // names in NomeDeImposto.NomesDeImpostosComRetencao; every note-building overload here
            // keeps this assign-then-merge order.
            notaFiscalDeFornecedor.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);
            notaFiscalDeFornecedor.LancamentoContabil = new LancamentoContabilBO();
            return notaFiscalDeFornecedor;
        }

        /// <summary>
        /// Rebuilds a stored note from a flattened view in which every row repeats the note's
        /// header columns next to one item's columns. Header fields are read once from the first
        /// row, and one item is created per row. Retencoes, Empresa and LancamentoContabil are not
        /// assigned in this overload.
        /// </summary>
        public NotaFiscalDeFornecedorBO Cria(IEnumerable<Domain.view.ViewItemDeNotaFiscalDeFornecedor> rows)
        {
            NotaFiscalDeFornecedorBO notaFiscalDeFornecedor = new NotaFiscalDeFornecedorBO();
            // First throws InvalidOperationException when rows is empty, so callers must pass at
            // least one row. rows is enumerated twice, here and in the item loop below, so a
            // lazily evaluated query behind it runs twice.
            Domain.view.ViewItemDeNotaFiscalDeFornecedor notaRow = rows.First();

            notaFiscalDeFornecedor.Id = notaRow.NotaId;
            // A null agricultural-year id in the view becomes 0 instead of staying null.
            notaFiscalDeFornecedor.IdAnoAgricola = notaRow.NotaIdAnoAgricola.HasValue ? notaRow.NotaIdAnoAgricola.Value : 0;
            notaFiscalDeFornecedor.TimeStamp = notaRow.NotaTimeStamp;
            notaFiscalDeFornecedor.DataDeEntrada = notaRow.NotaDataDeEntrada;
            notaFiscalDeFornecedor.DataDeEmissao = notaRow.NotaDataDeEmissao;
            notaFiscalDeFornecedor.DataDeVencimento = notaRow.NotaDataDeVencimento;
            notaFiscalDeFornecedor.NumeroNotaFiscal = notaRow.NotaNumeroNotaFiscal;
            notaFiscalDeFornecedor.SerieNotaFiscal = notaRow.NotaSerieNotaFiscal;
            notaFiscalDeFornecedor.IdFornecedor = notaRow.NotaIdFornecedor;
            notaFiscalDeFornecedor.IdUnidadeDeNegocio = notaRow.NotaIdUnidadeDeNegocio;
            notaFiscalDeFornecedor.ValorLiquido = notaRow.NotaValorLiquido;
            notaFiscalDeFornecedor.Observacao = notaRow.NotaObservacao;
            notaFiscalDeFornecedor.IdEmpresa = notaRow.NotaIdEmpresa;
            notaFiscalDeFornecedor.VerificarOrdemDeCompra = notaRow.NotaVerificarOrdemDeCompra;
            notaFiscalDeFornecedor.ValorTotalDosProdutos = notaRow.NotaValorTotalDosProdutos;
            notaFiscalDeFornecedor.ChaveDeAcesso = notaRow.NotaChaveDeAcesso;
            notaFiscalDeFornecedor.NaturezaDaOperacao = notaRow.NotaNaturezaDaOperacao;
            notaFiscalDeFornecedor.SiglaDoEstadoDeOrigem = notaRow.NotaSiglaDoEstadoDeOrigem;
            notaFiscalDeFornecedor.SiglaDoEstadoDeDestino = notaRow.NotaSiglaDoEstadoDeDestino;
            notaFiscalDeFornecedor.TipoDeOperacao = notaRow.NotaTipoDeOperacao;
            notaFiscalDeFornecedor.ValorDaBaseDeCalculoDasRetencoes = notaRow.NotaValorDaBaseDeCalculoDasRetencoes;
            notaFiscalDeFornecedor.PercentagemTotalDasRetencoes = notaRow.NotaPercentagemTotalDasRetencoes;
            notaFiscalDeFornecedor.ValorTotalDasRetencoes = notaRow.NotaValorTotalDasRetencoes;
            // Both the working total and the persisted total start from the same stored column, so
            // immediately after loading the two are equal; later edits to ValorTotalDasRetencoes
            // can be compared with the persisted copy.
            notaFiscalDeFornecedor.ValorTotalDasRetencoesPersistidas = notaRow.NotaValorTotalDasRetencoes;
            notaFiscalDeFornecedor.NomeDoFornecedor = notaRow.NotaNomeDoFornecedor;
            notaFiscalDeFornecedor.NomeFantasiaDoFornecedor = notaRow.NotaNomeFantasiaDoFornecedor;
            notaFiscalDeFornecedor.NomeDaUnidadeDeNegocio = notaRow.NotaNomeDaUnidadeDeNegocio;
            notaFiscalDeFornecedor.ValorIxverendo = notaRow.NotaValorIxverendo;
            // The note counts as posted when the view carries an accounting-entry id: any non-null
            // id gives "Sim", null gives "Não".
            notaFiscalDeFornecedor.Contabilizada = notaRow.NotaIdLancamentoContabil == null ? "Não" : "Sim";
            // With no debit note linked the id becomes 0 instead of null.
            notaFiscalDeFornecedor.IdNotaDeDebito = notaRow.NotaIdNotaDeDebito == null ? 0 : notaRow.NotaIdNotaDeDebito;
            // Builds a display label of id, two spaces, a dash and the client name, e.g. id 15 and
            // client Alfa give "15  - Alfa"; with no debit note the label is empty.
            notaFiscalDeFornecedor.DescricaoDaNotaDeDebito = notaRow.NotaIdNotaDeDebito == null ? string.Empty : notaRow.NotaIdNotaDeDebito + "  - " + notaRow.NotaNomeDoClienteDaNotaDeDebito;
            notaFiscalDeFornecedor.IdPesagem = notaRow.NotaIdPesagem;
            // The CNPJ column wins; the CPF column is used only when the CNPJ column is null.
            notaFiscalDeFornecedor.CnpjCpfDoFornecedor = notaRow.NotaCnpjDoFornecedor ?? notaRow.NotaCpfDoFornecedor;
            notaFiscalDeFornecedor.ValorDoDesconto = notaRow.NotaValorDoDesconto;
            notaFiscalDeFornecedor.Tag1 = notaRow.NotaTag1;
            notaFiscalDeFornecedor.IdTipoDeEntrada = notaRow.IdTipoDeEntrada;

            // Transport data is read only when the view has a carrier id; without one,
            // ConhecimentoDeTransporte keeps whatever the NotaFiscalDeFornecedorBO constructor
            // left there.
            if (notaRow.FreteIdTransportadora != null)
            {
                notaFiscalDeFornecedor.ConhecimentoDeTransporte = new ConhecimentoDeTransporteBO();
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.NomeDaTransportadora = notaRow.FreteNomeDaTransportadora;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.NomeDoMotorista = notaRow.FreteNomeDoMotorista;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.PlacaDoVeiculo1 = notaRow.FretePlacaDoVeiculo1;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.PlacaDoVeiculo2 = notaRow.FretePlacaDoVeiculo2;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.PesoBruto = notaRow.FretePesoBruto;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.Tara = notaRow.FreteTara;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.PesoLiquido = notaRow.FretePesoLiquido;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.IdTransportadora = notaRow.FreteIdTransportadora;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.ValorPorTonelada = notaRow.FretePorTonelada;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.ValorTotalBruto = notaRow.FreteValorTotal;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.PesoBaseDesconto = notaRow.FretePesoBaseDesconto;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.PrecoDesconto = notaRow.FretePrecoDesconto;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.ValorDesconto = notaRow.FreteValorDesconto;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.ValorTotalLiquido = notaRow.FreteValorTotalLiquido;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.DataFechamentoFrete = notaRow.FreteDataFechamento;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.NumeroDocumento = notaRow.FreteNumeroConhecimento;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.SerieDocumento = notaRow.FreteSerieConhecimento;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.IdAutorizacaoDePagamento = notaRow.FreteIdAutorizacaoDePagamento;
                notaFiscalDeFornecedor.ConhecimentoDeTransporte.Observacoes = notaRow.FreteObservacoes;
            }
         
            // A fresh list replaces whatever Itens the constructor created, so the result holds
            // exactly one item per view row, in row order.
            notaFiscalDeFornecedor.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();

            foreach (Domain.view.ViewItemDeNotaFiscalDeFornecedor row in rows)
            {
                NotaFiscalDeFornecedorBO.Item item = new NotaFiscalDeFornecedorBO.Item();
                // The item is added before its fields are set; this works because the list holds
                // the same reference that the following lines fill in.
                notaFiscalDeFornecedor.Itens.AddItem(item);

                item.Id = row.ItemId;
                item.TimeStamp = row.ItemTimeStamp;
                // The owning note id is taken from the header row, not from the current row, so
                // every item points at the same note even if rows disagree.
                item.IdNota = notaRow.NotaId;
                item.IdItem = row.ItemIdItem;
                item.IdUnidade = row.ItemIdUnidade;
                item.Quantidade = row.ItemQuantidade;
                item.Valor = row.ItemValor;
                item.ValorUnitario = row.ItemValorUnitario;
                item.IdCliente = row.ItemIdClienteDaOS;
                item.IdItemDeOrdemDeCompra = row.ItemIdItemDeOrdemDeCompra;
                item.IdLocalDeArmazenagem = row.ItemIdLocalDeArmazenagem;
                item.Especificacoes = row.ItemEspecificacoes;
                item.ValorDesconto = row.ItemValorDesconto;
                item.ValorLiquido = row.ItemValorLiquido;
                item.Destino = row.ItemDestino;
                item.ValorFinalLiquido = row.ItemValorFinalLiquido;
                item.ValorRateioFrete = row.ItemValorRateioFrete;
                item.IdItemDeImobilizado = row.ItemIdItemDeImobilizado;
                item.LeituraHorimetro = row.ItemLeituraHorimetro;
                item.Especialidade = row.ItemEspecialidade;
                item.ValorIcms = row.ItemValorIcms;
                item.ValorIcmsSt = row.ItemValorIcmsSt;
                item.ValorIpi = row.ItemValorIpi;
                item.ValorFrete = row.ItemValorFrete;
                item.ValorSeguro = row.ItemValorSeguro;
                item.ValorOutrasDespesas = row.ItemValorOutrasDespesas;
                item.ValorAcrescimosEDescontos = row.ItemValorAcrescimosEDescontos;
                item.CfopSaida = row.ItemCfopSaida;
                item.CfopEntrada = row.ItemCfopEntrada;
                item.GeraCreditoIcms = row.ItemGeraCreditoIcms;
                item.GeraCreditoIcmsSt = row.ItemGeraCreditoIcmsSt;
                item.GeraCreditoIpi = row.ItemGeraCreditoIpi;
                // Date and number/series shown on each item are copied from the header row; e.g.
                // number 1234 and series "1" give "1234-1".
                item.DataDaNotaFiscal = notaRow.NotaDataDeEntrada;
                item.NumeroESerieDaNotaFiscal = notaRow.NotaNumeroNotaFiscal + "-" + notaRow.NotaSerieNotaFiscal;
                item.NomeDoLocalDeArmazenagem = row.ItemNomeDoLocalDeArmazenagem;
                item.IdOrdemDeCompra = row.ItemIdOrdem;
                item.IdUnidadeDeMedidaDaOrdemDeCompra = row.ItemIdUnidadeDeMedidaDaOrdem;
                item.IdMoedaDaOrdemDeCompra = row.ItemIdMoedaDaOrdem;
                item.ValorUnitarioMedioDaOrdemDeCompra = row.ItemValorUnitarioMedioDaOrdem;
                item.CodigoDeFrota = row.ItemCodigoDeFrota;
                item.UnidadeDeTrabalho = row.ItemUnidadeDeTrabalho;
                // Appends the fleet code in parentheses when present, e.g. description "Trator"
                // and code "F12" give "Trator (F12)"; with a null code only the description
                // remains.
                item.DescricaoDeItemDeImobilizado = row.ItemDescricaoDoItemDeImobilizado + (row.ItemCodigoDeFrota == null ? string.Empty : " (" + row.ItemCodigoDeFrota + ")");
                item.NumeroDoPedido = row.ItemNumeroDoPedido;
                item.ValorNaoReembolsavel = row.ValorNaoReembolsavel;
            }

            // Items carry no ClassificacaoContabil here; only the NF-e, weighing and
            // purchase-order builders create one per item.
            return notaFiscalDeFornecedor;
        }

        /// <summary>
        /// Imports an NF-e 2.00 for a known company and an already registered supplier; supplier id
        /// and names come from fornecedor, not from the XML. Each item gets only a unit
        /// abbreviation, not a registered unit, and stock items are matched by GTIN.
        /// </summary>
        public NotaFiscalDeFornecedorBO Cria(nfe200.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, EmpresaBO empresa, ClienteFornecedorBO fornecedor)
        {
            // A note whose environment value is anything other than Item1 is rejected with the
            // homologação message before any object is created. In the NF-e standard, tpAmb 1
            // marks the production environment.
            if (nfe.ide.tpAmb != nfe200.TAmb.Item1)
            {
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");
            }

            NotaFiscalDeFornecedorBO notaFiscalDeFornecedor = new NotaFiscalDeFornecedorBO();
            notaFiscalDeFornecedor.Empresa = empresa;
            // tpNF Item0 maps to "ENTRADA" and any other value to "SAÍDA". Later branches compare
            // against the exact string "ENTRADA", so the spelling here must stay in step with
            // them.
            notaFiscalDeFornecedor.TipoDeOperacao = nfe.ide.tpNF == nfe200.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA";
            // Version 2.00 carries only an emission date (dEmi), so no time part needs to be
            // dropped; entry and emission dates are set to the same value.
            notaFiscalDeFornecedor.DataDeEntrada = Convert.ToDateTime(nfe.ide.dEmi);
            notaFiscalDeFornecedor.DataDeEmissao = notaFiscalDeFornecedor.DataDeEntrada;
            // nNF arrives as text; Convert.ToInt32 throws FormatException for non-digits and
            // OverflowException above int.MaxValue.
            notaFiscalDeFornecedor.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            notaFiscalDeFornecedor.SerieNotaFiscal = nfe.ide.serie;

            // For an incoming note the emitter's state becomes the destination and the recipient's
            // the origin; for an outgoing note the roles swap, as on the origin line below.
            notaFiscalDeFornecedor.SiglaDoEstadoDeDestino = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString();

            // Supplier identity is taken from the registered ClienteFornecedorBO, so the XML
            // emitter's own name and document are ignored in this overload.
            notaFiscalDeFornecedor.IdFornecedor = fornecedor.Id;
            notaFiscalDeFornecedor.NomeDoFornecedor = fornecedor.Nome;
            notaFiscalDeFornecedor.NomeFantasiaDoFornecedor = fornecedor.NomeFantasia;
            notaFiscalDeFornecedor.CnpjCpfDoFornecedor = fornecedor.CpfCnpj;

            notaFiscalDeFornecedor.SiglaDoEstadoDeOrigem = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString();
            // The NF-e Id attribute is a three-letter prefix followed by the 44-digit access key,
            // so characters 3 to 46 are kept. An Id shorter than 47 characters makes Substring
            // throw ArgumentOutOfRangeException.
            notaFiscalDeFornecedor.ChaveDeAcesso = nfe.Id.Substring(3, 44);
            notaFiscalDeFornecedor.NaturezaDaOperacao = nfe.ide.natOp;

            // Counts installments, treating a missing cobr block or a missing dup array as zero.
            int qtdDuplicatas = nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length;
            // Only a note with exactly one installment that has a due date uses that date; zero
            // installments, two or more, or one without dVenc fall back to the emission date.
            // Thanks to short-circuit ||, dup[0] is read only when the count is exactly 1.
            notaFiscalDeFornecedor.DataDeVencimento = qtdDuplicatas == 0 || qtdDuplicatas > 1 || nfe.cobr.dup[0].dVenc == null ? notaFiscalDeFornecedor.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc);
            // Stock items with a null or empty GTIN are removed once, before the loop, so an item
            // whose cEAN is missing or blank (empty after trimming) never matches a stock item.
            List<ItemDeEstoqueBO> itensDeEstoqueComGtin = itensDeEstoque.Where(i => !string.IsNullOrEmpty(i.GTIN)).ToList();

            notaFiscalDeFornecedor.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();

            // Each det element yields exactly one invoice item, in document order.
            foreach (nfe200.TNFeInfNFeDet item200 in nfe.det)
            {
                NotaFiscalDeFornecedorBO.Item item = new NotaFiscalDeFornecedorBO.Item();
                // Added first and filled afterwards; the list keeps the same reference, so the
                // later assignments show in the note.
                notaFiscalDeFornecedor.Itens.Add(item);

                item.GTINDoProduto = item200.prod.cEAN == null ? string.Empty : item200.prod.cEAN.Trim();
                // Picks the first stock item whose GTIN equals the trimmed cEAN, so with duplicate
                // GTINs the earlier entry in itensDeEstoque wins; with no match ItemDeEstoque is
                // set to null.
                if (item.GTINDoProduto != null && itensDeEstoqueComGtin.Any()) item.ItemDeEstoque = itensDeEstoqueComGtin.Where(i => i.GTIN == item.GTINDoProduto).FirstOrDefault();
               
                item.UnidadeDeMedida = new UnidadeDeMedidaBO();
                // Only the trimmed, upper-cased abbreviation is kept on a new unit object, e.g. "
                // kg " becomes "KG"; no registered unit is looked up in this overload.
                item.UnidadeDeMedida.Abreviatura = item200.prod == null || item200.prod.uCom == null ? string.Empty : item200.prod.uCom.Trim().ToUpper();
                item.Especificacoes = item200.prod.xProd;
                // XML decimals use a dot, which is swapped for a comma before Convert.ToDecimal
                // parses with the current culture, so the process culture must use a comma decimal
                // separator; e.g. "12.5000" becomes "12,5000" and parses as 12.5.
                item.Quantidade = Convert.ToDecimal(item200.prod.qCom.Replace(".", ","));
                // Unit price is rounded to four places with Math.Round's default banker's
                // rounding, e.g. 3.141592 gives 3.1416.
                item.ValorUnitario = Math.Round(Convert.ToDecimal(item200.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(item200.prod.vProd.Replace(".", ","));
                // Freight, insurance, other expenses and discount are optional in the XML; a
                // missing element counts as 0, so the formula after the tax loop always has four
                // numbers.
                item.ValorFrete = item200.prod.vFrete == null ? 0 : Convert.ToDecimal(item200.prod.vFrete.Replace(".", ","));
                item.ValorSeguro = item200.prod.vSeg == null ? 0 : Convert.ToDecimal(item200.prod.vSeg.Replace(".", ","));
                item.ValorOutrasDespesas = item200.prod.vOutro == null ? 0 : Convert.ToDecimal(item200.prod.vOutro.Replace(".", ","));
                item.ValorDesconto = item200.prod.vDesc == null ? 0 : Convert.ToDecimal(item200.prod.vDesc.Replace(".", ","));
                // Every imported item starts as consumption; the XML carries no destination.
                item.Destino = "Consumo";
                if (notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA")
                {
                    // CFOP here is an enum whose member names carry a four-character prefix before
                    // the digits, so Substring(4, 4) keeps the four-digit code, e.g. a member
                    // named Item5102 yields 5102. Incoming notes fill CfopEntrada and outgoing
                    // ones CfopSaida.
                    item.CfopEntrada = Convert.ToInt32(item200.prod.CFOP.ToString().Substring(4, 4));
                }
                else
                {
                    item.CfopSaida = Convert.ToInt32(item200.prod.CFOP.ToString().Substring(4, 4));
                }
                // Tax groups are told apart by exact runtime type; only ICMS and IPI objects are
                // read, and objects of any other type are skipped.
                foreach (object o in item200.imposto.Items)
                {
                    if (o.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMS))
                    {
                        nfe200.TNFeInfNFeDetImpostoICMS icms = o as nfe200.TNFeInfNFeDetImpostoICMS;

                        // The ICMS variants are checked one after another with exact type
                        // equality, so at most one branch runs per ICMS object. Variants 00 and 20
                        // set only ValorIcms.
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS00 icms00 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS00;
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        // Variants 10, 70, 90, Part and SN900 carry both own ICMS and ICMS-ST, so
                        // both fields are set.
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS10 icms10 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS10;
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS20 icms20 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS20;
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        // Variant 30 sets only ValorIcmsSt, leaving ValorIcms untouched.
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS30 icms30 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS30;
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        // Variants 40, 51, 60, ST, SN101, SN102 and SN500 set own ICMS to zero and
                        // leave ValorIcmsSt untouched.
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS70 icms70 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS70;
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS90 icms90 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS90;
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        // The Part variant is read like 10, 70 and 90: own ICMS and ICMS-ST both
                        // come from the XML.
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMSPart icmsPart = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSPart;
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        // Simples Nacional variants SN201 and SN202 carry only an ST amount, so
                        // ValorIcms keeps its earlier value.
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMSSN201 icmsSn201 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN201;
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMSSN202 icmsSn202 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN202;
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMSSN900 icmsSn900 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN900;
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }

                    // Version 2.00 wraps IPI in TNFeInfNFeDetImpostoIPI; a taxed group supplies
                    // vIPI and the non-taxed group sets IPI to zero.
                    if (o.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPI))
                    {
                        nfe200.TNFeInfNFeDetImpostoIPI ipi = o as nfe200.TNFeInfNFeDetImpostoIPI;
                        if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPITrib))
                        {
                            nfe200.TNFeInfNFeDetImpostoIPIIPITrib ipiTrib = ipi.Item as nfe200.TNFeInfNFeDetImpostoIPIIPITrib;
                            item.ValorIpi = ipiTrib.vIPI.ConvertToDecimal();
                        }
                        if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                }
                // Adds IPI, ICMS-ST, freight, insurance and other expenses and subtracts the
                // discount; own ICMS is left out. E.g. IPI 5, ST 3, freight 2, insurance 0, other
                // 0, discount 4 give 6.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                // Net value is the product value plus the adjustments, e.g. 100 + 6 = 106.
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                // The accounting classification is created only after the net value is final,
                // because ClassificacaoContabilFactory receives that value.
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            // Retentions are built after the items and merged with the standard tax names before
            // ExtraiRetencao looks any of them up by name below.
            notaFiscalDeFornecedor.Retencoes = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            notaFiscalDeFornecedor.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);

            // Without a retTrib block the merged retention entries keep the values MergeRetencoes
            // gave them.
            if (nfe.total.retTrib != null)
            {
                // XML totals map to retention names as follows: vIRRF goes to the entry named
                // IRPJ, vRetPIS to PIS, vRetCOFINS to COFINS, vRetCSLL to CSLL and vRetPrev to
                // INSS.
                notaFiscalDeFornecedor.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }


            return notaFiscalDeFornecedor;
        }

        /// <summary>
        /// Version 3.10 counterpart of the 2.00 import with known company and supplier; the steps
        /// match, except that the emission timestamp is truncated to a date and IPI uses the TIpi
        /// types.
        /// </summary>
        public NotaFiscalDeFornecedorBO Cria(nfe310.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, EmpresaBO empresa, ClienteFornecedorBO fornecedor)
        {
            // Same production-only guard as the other NF-e overloads, tested against the 3.10 TAmb
            // enum.
            if (nfe.ide.tpAmb != nfe310.TAmb.Item1)
            {
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");
            }

            NotaFiscalDeFornecedorBO notaFiscalDeFornecedor = new NotaFiscalDeFornecedorBO();
            notaFiscalDeFornecedor.Empresa = empresa;
            notaFiscalDeFornecedor.TipoDeOperacao = nfe.ide.tpNF == nfe310.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA";
            // dhEmi carries a time and an offset; Convert.ToDateTime turns it into a local
            // DateTime, and .Date keeps only the day so entry and emission dates have no time
            // part.
            notaFiscalDeFornecedor.DataDeEntrada = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            notaFiscalDeFornecedor.DataDeEmissao = notaFiscalDeFornecedor.DataDeEntrada;
            notaFiscalDeFornecedor.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            notaFiscalDeFornecedor.SerieNotaFiscal = nfe.ide.serie;

            notaFiscalDeFornecedor.SiglaDoEstadoDeDestino = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString();

            notaFiscalDeFornecedor.IdFornecedor = fornecedor.Id;
            notaFiscalDeFornecedor.NomeDoFornecedor = fornecedor.Nome;
            notaFiscalDeFornecedor.NomeFantasiaDoFornecedor = fornecedor.NomeFantasia;
            notaFiscalDeFornecedor.CnpjCpfDoFornecedor = fornecedor.CpfCnpj;

            notaFiscalDeFornecedor.SiglaDoEstadoDeOrigem = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString();
            // The 44-digit access key again follows the three-character prefix of the Id
            // attribute.
            notaFiscalDeFornecedor.ChaveDeAcesso = nfe.Id.Substring(3, 44);
            notaFiscalDeFornecedor.NaturezaDaOperacao = nfe.ide.natOp;

            int qtdDuplicatas = nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length;
            // Same installment rule: only one installment with a due date overrides the emission
            // date.
            notaFiscalDeFornecedor.DataDeVencimento = qtdDuplicatas == 0 || qtdDuplicatas > 1 || nfe.cobr.dup[0].dVenc == null ? notaFiscalDeFornecedor.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc);
            List<ItemDeEstoqueBO> itensDeEstoqueComGtin = itensDeEstoque.Where(i => !string.IsNullOrEmpty(i.GTIN)).ToList();

            notaFiscalDeFornecedor.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();

            foreach (nfe310.TNFeInfNFeDet item310 in nfe.det)
            {
                NotaFiscalDeFornecedorBO.Item item = new NotaFiscalDeFornecedorBO.Item();
                notaFiscalDeFornecedor.Itens.Add(item);

                item.GTINDoProduto = item310.prod.cEAN == null ? string.Empty : item310.prod.cEAN.Trim();
                // The GTIN match repeats the 2.00 rule, with the first matching stock item
                // winning.
                if (item.GTINDoProduto != null && itensDeEstoqueComGtin.Any()) item.ItemDeEstoque = itensDeEstoqueComGtin.Where(i => i.GTIN == item.GTINDoProduto).FirstOrDefault();

                item.UnidadeDeMedida = new UnidadeDeMedidaBO();
                item.UnidadeDeMedida.Abreviatura = item310.prod == null || item310.prod.uCom == null ? string.Empty : item310.prod.uCom.Trim().ToUpper();
                item.Especificacoes = item310.prod.xProd;
                // Dot-to-comma swap again ties parsing to a culture whose decimal separator is a
                // comma.
                item.Quantidade = Convert.ToDecimal(item310.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(item310.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(item310.prod.vProd.Replace(".", ","));
                item.ValorFrete = item310.prod.vFrete == null ? 0 : Convert.ToDecimal(item310.prod.vFrete.Replace(".", ","));
                item.ValorSeguro = item310.prod.vSeg == null ? 0 : Convert.ToDecimal(item310.prod.vSeg.Replace(".", ","));
                item.ValorOutrasDespesas = item310.prod.vOutro == null ? 0 : Convert.ToDecimal(item310.prod.vOutro.Replace(".", ","));
                item.ValorDesconto = item310.prod.vDesc == null ? 0 : Convert.ToDecimal(item310.prod.vDesc.Replace(".", ","));
                item.Destino = "Consumo";
                if (notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA")
                {
                    // CFOP is still an enum in 3.10, so the prefix is cut off the member name
                    // before conversion.
                    item.CfopEntrada = Convert.ToInt32(item310.prod.CFOP.ToString().Substring(4, 4));
                }
                else
                {
                    item.CfopSaida = Convert.ToInt32(item310.prod.CFOP.ToString().Substring(4, 4));
                }

                // Each tax object of the item is inspected; types other than ICMS and TIpi fall
                // through every check.
                foreach (object o in item310.imposto.Items)
                {
                    if (o.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMS))
                    {
                        nfe310.TNFeInfNFeDetImpostoICMS icms = o as nfe310.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS00 icms00 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS00;
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS10 icms10 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS10;
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS20 icms20 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS20;
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS30 icms30 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS30;
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS70 icms70 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS70;
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS90 icms90 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS90;
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMSPart icmsPart = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSPart;
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMSSN201 icmsSn201 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN201;
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMSSN202 icmsSn202 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN202;
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMSSN900 icmsSn900 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN900;
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }

                    // From 3.10 on, IPI is read from the shared TIpi type, using its TIpiIPITrib
                    // and TIpiIPINT variants.
                    if (o.GetType() == typeof(nfe310.TIpi))
                    {
                        nfe310.TIpi ipi = o as nfe310.TIpi;
                        if (ipi.Item.GetType() == typeof(nfe310.TIpiIPITrib))
                        {
                            nfe310.TIpiIPITrib ipiTrib = ipi.Item as nfe310.TIpiIPITrib;
                            item.ValorIpi = ipiTrib.vIPI.ConvertToDecimal();
                        }
                        if (ipi.Item.GetType() == typeof(nfe310.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                }
                // Same adjustment formula as the other NF-e imports: ICMS-ST counts toward the net
                // value, own ICMS does not.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);

            }
            // Retention list is created and merged before the name lookups that follow, as in
            // every NF-e import.
            notaFiscalDeFornecedor.Retencoes = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            notaFiscalDeFornecedor.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);
            // retTrib is optional; without it no retention value is taken from the XML.
            if (nfe.total.retTrib != null)
            {
                notaFiscalDeFornecedor.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return notaFiscalDeFornecedor;
        }

        /// <summary>
        /// Version 4.00 counterpart with known company and supplier; it differs from 3.10 mainly in
        /// that CFOP converts directly to an integer.
        /// </summary>
        public NotaFiscalDeFornecedorBO Cria(nfe400.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, EmpresaBO empresa, Domain.bo.ClienteFornecedorBO fornecedor)
        {
            // Rejects any environment other than production (TAmb.Item1) before building anything.
            if (nfe.ide.tpAmb != nfe400.TAmb.Item1)
            {
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");
            }

            NotaFiscalDeFornecedorBO notaFiscalDeFornecedor = new NotaFiscalDeFornecedorBO();
            notaFiscalDeFornecedor.Empresa = empresa;
            notaFiscalDeFornecedor.TipoDeOperacao = nfe.ide.tpNF == nfe400.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA";
            // The 4.00 timestamp is truncated to its date just as in 3.10.
            notaFiscalDeFornecedor.DataDeEntrada = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            notaFiscalDeFornecedor.DataDeEmissao = notaFiscalDeFornecedor.DataDeEntrada;
            notaFiscalDeFornecedor.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            notaFiscalDeFornecedor.SerieNotaFiscal = nfe.ide.serie;

            notaFiscalDeFornecedor.SiglaDoEstadoDeDestino = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString();

            notaFiscalDeFornecedor.IdFornecedor = fornecedor.Id;
            notaFiscalDeFornecedor.NomeDoFornecedor = fornecedor.Nome;
            notaFiscalDeFornecedor.NomeFantasiaDoFornecedor = fornecedor.NomeFantasia;
            notaFiscalDeFornecedor.CnpjCpfDoFornecedor = fornecedor.CpfCnpj;

            notaFiscalDeFornecedor.SiglaDoEstadoDeOrigem = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString();
            notaFiscalDeFornecedor.ChaveDeAcesso = nfe.Id.Substring(3, 44);
            notaFiscalDeFornecedor.NaturezaDaOperacao = nfe.ide.natOp;

            int qtdDuplicatas = nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length;
            notaFiscalDeFornecedor.DataDeVencimento = qtdDuplicatas == 0 || qtdDuplicatas > 1 || nfe.cobr.dup[0].dVenc == null ? notaFiscalDeFornecedor.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc);
            // Blank-GTIN stock items are filtered once so the per-item lookup scans only
            // candidates that can match.
            List<ItemDeEstoqueBO> itensDeEstoqueComGtin = itensDeEstoque.Where(i => !string.IsNullOrEmpty(i.GTIN)).ToList();

            notaFiscalDeFornecedor.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();

            foreach (nfe400.TNFeInfNFeDet item400 in nfe.det)
            {
                NotaFiscalDeFornecedorBO.Item item = new NotaFiscalDeFornecedorBO.Item();
                notaFiscalDeFornecedor.Itens.Add(item);

                item.GTINDoProduto = item400.prod.cEAN == null ? string.Empty : item400.prod.cEAN.Trim();
                if (item.GTINDoProduto != null && itensDeEstoqueComGtin.Any()) item.ItemDeEstoque = itensDeEstoqueComGtin.Where(i => i.GTIN == item.GTINDoProduto).FirstOrDefault();

                item.UnidadeDeMedida = new UnidadeDeMedidaBO();
                item.UnidadeDeMedida.Abreviatura = item400.prod == null || item400.prod.uCom == null ? string.Empty : item400.prod.uCom.Trim().ToUpper();
                item.Especificacoes = item400.prod.xProd;
                item.Quantidade = Convert.ToDecimal(item400.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(item400.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(item400.prod.vProd.Replace(".", ","));
                item.ValorFrete = item400.prod.vFrete == null ? 0 : Convert.ToDecimal(item400.prod.vFrete.Replace(".", ","));
                item.ValorSeguro = item400.prod.vSeg == null ? 0 : Convert.ToDecimal(item400.prod.vSeg.Replace(".", ","));
                item.ValorOutrasDespesas = item400.prod.vOutro == null ? 0 : Convert.ToDecimal(item400.prod.vOutro.Replace(".", ","));
                item.ValorDesconto = item400.prod.vDesc == null ? 0 : Convert.ToDecimal(item400.prod.vDesc.Replace(".", ","));
                item.Destino = "Consumo";
                if (notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA")
                {
                    // In the 4.00 classes CFOP converts directly with Convert.ToInt32, with no
                    // prefix to strip; non-numeric content throws FormatException.
                    item.CfopEntrada = Convert.ToInt32(item400.prod.CFOP);
                }
                else
                {
                    item.CfopSaida = Convert.ToInt32(item400.prod.CFOP);
                }

                // Same exact-type dispatch over the item's tax objects as in the earlier versions,
                // with nfe400 types.
                foreach (object o in item400.imposto.Items)
                {
                    if (o.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMS))
                    {
                        nfe400.TNFeInfNFeDetImpostoICMS icms = o as nfe400.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS00 icms00 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS00;
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS10 icms10 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS10;
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS20 icms20 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS20;
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS30 icms30 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS30;
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS70 icms70 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS70;
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS90 icms90 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS90;
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMSPart icmsPart = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSPart;
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMSSN201 icmsSn201 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN201;
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMSSN202 icmsSn202 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN202;
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMSSN900 icmsSn900 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN900;
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }

                    // IPI comes from nfe400.TIpi; without an IPI object ValorIpi keeps whatever
                    // the item constructor gave it.
                    if (o.GetType() == typeof(nfe400.TIpi))
                    {
                        nfe400.TIpi ipi = o as nfe400.TIpi;
                        if (ipi.Item.GetType() == typeof(nfe400.TIpiIPITrib))
                        {
                            nfe400.TIpiIPITrib ipiTrib = ipi.Item as nfe400.TIpiIPITrib;
                            item.ValorIpi = ipiTrib.vIPI.ConvertToDecimal();
                        }
                        if (ipi.Item.GetType() == typeof(nfe400.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                }
                // Net value is derived the same way: product value plus IPI, ICMS-ST, freight,
                // insurance and other expenses minus discount.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            // Merge must come before the ExtraiRetencao calls, whose results are dereferenced
            // immediately.
            notaFiscalDeFornecedor.Retencoes = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            notaFiscalDeFornecedor.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);

            if (nfe.total.retTrib != null)
            {
                notaFiscalDeFornecedor.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return notaFiscalDeFornecedor;
        }

        /// <summary>
        /// Imports an NF-e 2.00 without registered company or supplier objects: both are read from
        /// the XML parties, chosen by operation type. Item units are matched against the given unit
        /// list before falling back to a bare abbreviation.
        /// </summary>
        public NotaFiscalDeFornecedorBO Cria(nfe200.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            // Production-only guard, identical in message to the other imports.
            if (nfe.ide.tpAmb != nfe200.TAmb.Item1)
            {
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");
            }

            NotaFiscalDeFornecedorBO notaFiscalDeFornecedor = new NotaFiscalDeFornecedorBO();
            notaFiscalDeFornecedor.TipoDeOperacao = nfe.ide.tpNF == nfe200.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA";
            notaFiscalDeFornecedor.DataDeEntrada = Convert.ToDateTime(nfe.ide.dEmi);
            notaFiscalDeFornecedor.DataDeEmissao = notaFiscalDeFornecedor.DataDeEntrada;
            notaFiscalDeFornecedor.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            notaFiscalDeFornecedor.SerieNotaFiscal = nfe.ide.serie;

            // A new EmpresaBO is created instead of taking one from a caller or from
            // EmpresaFactory, and is filled only with a document and a name.
            notaFiscalDeFornecedor.Empresa = new EmpresaBO();
            // For an incoming note the emitter is treated as the company and the recipient as the
            // supplier; for an outgoing note the roles swap. Item holds whichever identifier the
            // XML party carries.
            notaFiscalDeFornecedor.Empresa.CnpjCpf = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.Item : nfe.dest.Item;
            // This 2.00 overload writes the company name to RazaoSocial, while the 3.10 and 4.00
            // unit-list overloads write it to Nome.
            notaFiscalDeFornecedor.Empresa.RazaoSocial = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.xNome : nfe.dest.xNome;
            notaFiscalDeFornecedor.SiglaDoEstadoDeDestino = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString();

            // The supplier's document and name come from the party that is not the company, so no
            // IdFornecedor or NomeFantasiaDoFornecedor is set here.
            notaFiscalDeFornecedor.CnpjCpfDoFornecedor = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.Item : nfe.emit.Item;
            notaFiscalDeFornecedor.NomeDoFornecedor = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.xNome : nfe.emit.xNome;

            notaFiscalDeFornecedor.SiglaDoEstadoDeOrigem = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString();
            notaFiscalDeFornecedor.ChaveDeAcesso = nfe.Id.Substring(3, 44);
            notaFiscalDeFornecedor.NaturezaDaOperacao = nfe.ide.natOp;

            int qtdDuplicatas = nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length;
            // Same due-date rule: a single installment with a dVenc, otherwise the emission date.
            notaFiscalDeFornecedor.DataDeVencimento = qtdDuplicatas == 0 || qtdDuplicatas > 1 || nfe.cobr.dup[0].dVenc == null ? notaFiscalDeFornecedor.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc);
            List<ItemDeEstoqueBO> itensDeEstoqueComGtin = itensDeEstoque.Where(i => !string.IsNullOrEmpty(i.GTIN)).ToList();

            notaFiscalDeFornecedor.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();

            foreach (nfe200.TNFeInfNFeDet item200 in nfe.det)
            {
                NotaFiscalDeFornecedorBO.Item item = new NotaFiscalDeFornecedorBO.Item();
                notaFiscalDeFornecedor.Itens.Add(item);

                item.GTINDoProduto = item200.prod.cEAN == null ? string.Empty : item200.prod.cEAN.Trim();
                // Stock matching by GTIN is the same as in the overloads that take a registered
                // supplier.
                if (item.GTINDoProduto != null && itensDeEstoqueComGtin.Any()) item.ItemDeEstoque = itensDeEstoqueComGtin.Where(i => i.GTIN == item.GTINDoProduto).FirstOrDefault();

                // The abbreviation is trimmed and upper-cased here so it can be compared with
                // registered units normalised the same way.
                string abreviaturaDaUnidade = item200.prod == null || item200.prod.uCom == null ? string.Empty : item200.prod.uCom.Trim().ToUpper();
                // Registered units are compared after trimming and upper-casing their own
                // Abreviatura, so " kg" matches "KG"; every unit in unidadesDeMedida needs a
                // non-null Abreviatura or Trim throws. The first match wins.
                UnidadeDeMedidaBO unidadeDeMedida = unidadesDeMedida.Where(u => u.Abreviatura.Trim().ToUpper() == abreviaturaDaUnidade).FirstOrDefault();
                // With no registered match, a new unit holding only the abbreviation is used, so
                // the item still shows what the XML said.
                if (unidadeDeMedida == null)
                {
                    unidadeDeMedida = new UnidadeDeMedidaBO();
                    unidadeDeMedida.Abreviatura = abreviaturaDaUnidade;
                }
                item.UnidadeDeMedida = unidadeDeMedida;

                item.Especificacoes = item200.prod.xProd;
                item.Quantidade = Convert.ToDecimal(item200.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(item200.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(item200.prod.vProd.Replace(".", ","));
                item.ValorFrete = item200.prod.vFrete == null ? 0 : Convert.ToDecimal(item200.prod.vFrete.Replace(".", ","));
                item.ValorSeguro = item200.prod.vSeg == null ? 0 : Convert.ToDecimal(item200.prod.vSeg.Replace(".", ","));
                item.ValorOutrasDespesas = item200.prod.vOutro == null ? 0 : Convert.ToDecimal(item200.prod.vOutro.Replace(".", ","));
                item.ValorDesconto = item200.prod.vDesc == null ? 0 : Convert.ToDecimal(item200.prod.vDesc.Replace(".", ","));
                item.Destino = "Consumo";
                if (notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA")
                {
                    // The 2.00 CFOP enum name loses its four-character prefix before conversion,
                    // as in the other 2.00 import.
                    item.CfopEntrada = Convert.ToInt32(item200.prod.CFOP.ToString().Substring(4, 4));
                }
                else
                {
                    item.CfopSaida = Convert.ToInt32(item200.prod.CFOP.ToString().Substring(4, 4));
                }
                // ICMS and IPI amounts are read with the same exact-type branches as in the other
                // 2.00 import.
                foreach (object o in item200.imposto.Items)
                {
                    if (o.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMS))
                    {
                        nfe200.TNFeInfNFeDetImpostoICMS icms = o as nfe200.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS00 icms00 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS00;
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS10 icms10 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS10;
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS20 icms20 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS20;
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS30 icms30 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS30;
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS70 icms70 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS70;
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMS90 icms90 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS90;
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMSPart icmsPart = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSPart;
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMSSN201 icmsSn201 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN201;
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMSSN202 icmsSn202 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN202;
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            nfe200.TNFeInfNFeDetImpostoICMSICMSSN900 icmsSn900 = icms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN900;
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }

                    if (o.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPI))
                    {
                        nfe200.TNFeInfNFeDetImpostoIPI ipi = o as nfe200.TNFeInfNFeDetImpostoIPI;
                        if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPITrib))
                        {
                            nfe200.TNFeInfNFeDetImpostoIPIIPITrib ipiTrib = ipi.Item as nfe200.TNFeInfNFeDetImpostoIPIIPITrib;
                            item.ValorIpi = ipiTrib.vIPI.ConvertToDecimal();
                        }
                        if (ipi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                }
                // Own ICMS is read but left out of the adjustments; only ICMS-ST, IPI and the
                // optional charges and discount move the net value.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            // Retentions are merged after the items and before the name lookups.
            notaFiscalDeFornecedor.Retencoes = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            notaFiscalDeFornecedor.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);

            // Retention values are filled only when the totals carry a retTrib block.
            if (nfe.total.retTrib != null)
            {
                notaFiscalDeFornecedor.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }


            return notaFiscalDeFornecedor;
        }

        /// <summary>
        /// Version 3.10 import that reads company and supplier from the XML and resolves item units
        /// against a registered list.
        /// </summary>
        public NotaFiscalDeFornecedorBO Cria(nfe310.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            if (nfe.ide.tpAmb != nfe310.TAmb.Item1)
            {
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");
            }

            NotaFiscalDeFornecedorBO notaFiscalDeFornecedor = new NotaFiscalDeFornecedorBO();
            notaFiscalDeFornecedor.TipoDeOperacao = nfe.ide.tpNF == nfe310.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA";
            // Truncation to the day keeps entry and emission dates free of the dhEmi time part.
            notaFiscalDeFornecedor.DataDeEntrada = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            notaFiscalDeFornecedor.DataDeEmissao = notaFiscalDeFornecedor.DataDeEntrada;
            notaFiscalDeFornecedor.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            notaFiscalDeFornecedor.SerieNotaFiscal = nfe.ide.serie;

            notaFiscalDeFornecedor.Empresa = new EmpresaBO();
            // Company document comes from the emitter on incoming notes and from the recipient on
            // outgoing ones.
            notaFiscalDeFornecedor.Empresa.CnpjCpf = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.Item : nfe.dest.Item;
            // Unlike the 2.00 unit-list overload, the company name goes to Nome here.
            notaFiscalDeFornecedor.Empresa.Nome = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.xNome : nfe.dest.xNome;
            notaFiscalDeFornecedor.SiglaDoEstadoDeDestino = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString();

            // The supplier is the opposite party to the company, so the two assignments below
            // mirror the company lines above.
            notaFiscalDeFornecedor.CnpjCpfDoFornecedor = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.Item : nfe.emit.Item;
            notaFiscalDeFornecedor.NomeDoFornecedor = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.xNome : nfe.emit.xNome;

            notaFiscalDeFornecedor.SiglaDoEstadoDeOrigem = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString();
            notaFiscalDeFornecedor.ChaveDeAcesso = nfe.Id.Substring(3, 44);
            notaFiscalDeFornecedor.NaturezaDaOperacao = nfe.ide.natOp;

            int qtdDuplicatas = nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length;
            notaFiscalDeFornecedor.DataDeVencimento = qtdDuplicatas == 0 || qtdDuplicatas > 1 || nfe.cobr.dup[0].dVenc == null ? notaFiscalDeFornecedor.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc);
            List<ItemDeEstoqueBO> itensDeEstoqueComGtin = itensDeEstoque.Where(i => !string.IsNullOrEmpty(i.GTIN)).ToList();

            notaFiscalDeFornecedor.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();

            foreach (nfe310.TNFeInfNFeDet item310 in nfe.det)
            {
                NotaFiscalDeFornecedorBO.Item item = new NotaFiscalDeFornecedorBO.Item();
                notaFiscalDeFornecedor.Itens.Add(item);

                item.GTINDoProduto = item310.prod.cEAN == null ? string.Empty : item310.prod.cEAN.Trim();
                if (item.GTINDoProduto != null && itensDeEstoqueComGtin.Any()) item.ItemDeEstoque = itensDeEstoqueComGtin.Where(i => i.GTIN == item.GTINDoProduto).FirstOrDefault();

                string abreviaturaDaUnidade = item310.prod == null || item310.prod.uCom == null ? string.Empty : item310.prod.uCom.Trim().ToUpper();
                // Units match by trimmed, case-insensitive abbreviation; the first registered unit
                // with that abbreviation is used.
                UnidadeDeMedidaBO unidadeDeMedida = unidadesDeMedida.Where(u => u.Abreviatura.Trim().ToUpper() == abreviaturaDaUnidade).FirstOrDefault();
                // A missing registration yields an unsaved unit carrying only the abbreviation.
                if (unidadeDeMedida == null)
                {
                    unidadeDeMedida = new UnidadeDeMedidaBO();
                    unidadeDeMedida.Abreviatura = abreviaturaDaUnidade;
                }
                item.UnidadeDeMedida = unidadeDeMedida;

                item.Especificacoes = item310.prod.xProd;
                item.Quantidade = Convert.ToDecimal(item310.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(item310.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(item310.prod.vProd.Replace(".", ","));
                item.ValorFrete = item310.prod.vFrete == null ? 0 : Convert.ToDecimal(item310.prod.vFrete.Replace(".", ","));
                item.ValorSeguro = item310.prod.vSeg == null ? 0 : Convert.ToDecimal(item310.prod.vSeg.Replace(".", ","));
                item.ValorOutrasDespesas = item310.prod.vOutro == null ? 0 : Convert.ToDecimal(item310.prod.vOutro.Replace(".", ","));
                item.ValorDesconto = item310.prod.vDesc == null ? 0 : Convert.ToDecimal(item310.prod.vDesc.Replace(".", ","));
                item.Destino = "Consumo";
                if (notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA")
                {
                    // The 3.10 CFOP enum name is stripped of its prefix before conversion.
                    item.CfopEntrada = Convert.ToInt32(item310.prod.CFOP.ToString().Substring(4, 4));
                }
                else
                {
                    item.CfopSaida = Convert.ToInt32(item310.prod.CFOP.ToString().Substring(4, 4));
                }

                foreach (object o in item310.imposto.Items)
                {
                    if (o.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMS))
                    {
                        nfe310.TNFeInfNFeDetImpostoICMS icms = o as nfe310.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS00 icms00 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS00;
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS10 icms10 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS10;
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS20 icms20 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS20;
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS30 icms30 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS30;
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS70 icms70 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS70;
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMS90 icms90 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS90;
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMSPart icmsPart = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSPart;
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMSSN201 icmsSn201 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN201;
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMSSN202 icmsSn202 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN202;
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            nfe310.TNFeInfNFeDetImpostoICMSICMSSN900 icmsSn900 = icms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN900;
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }

                    // IPI in 3.10 is read through TIpi, as in the 3.10 import with a registered
                    // supplier.
                    if (o.GetType() == typeof(nfe310.TIpi))
                    {
                        nfe310.TIpi ipi = o as nfe310.TIpi;
                        if (ipi.Item.GetType() == typeof(nfe310.TIpiIPITrib))
                        {
                            nfe310.TIpiIPITrib ipiTrib = ipi.Item as nfe310.TIpiIPITrib;
                            item.ValorIpi = ipiTrib.vIPI.ConvertToDecimal();
                        }
                        if (ipi.Item.GetType() == typeof(nfe310.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                }
                // Same net-value derivation as every NF-e import: IPI plus ICMS-ST plus optional
                // charges minus discount.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            notaFiscalDeFornecedor.Retencoes = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            notaFiscalDeFornecedor.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);
            // Retention values are taken from the XML only when retTrib exists.
            if (nfe.total.retTrib != null)
            {
                notaFiscalDeFornecedor.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return notaFiscalDeFornecedor;
        }

        /// <summary>
        /// Version 4.00 import that reads company and supplier from the XML and resolves units
        /// against a registered list; CFOP converts directly.
        /// </summary>
        public NotaFiscalDeFornecedorBO Cria(nfe400.TNFeInfNFe nfe, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            // Non-production notes stop the import before any field is read.
            if (nfe.ide.tpAmb != nfe400.TAmb.Item1)
            {
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");
            }

            NotaFiscalDeFornecedorBO notaFiscalDeFornecedor = new NotaFiscalDeFornecedorBO();
            notaFiscalDeFornecedor.TipoDeOperacao = nfe.ide.tpNF == nfe400.TNFeInfNFeIdeTpNF.Item0 ? "ENTRADA" : "SAÍDA";
            notaFiscalDeFornecedor.DataDeEntrada = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            notaFiscalDeFornecedor.DataDeEmissao = notaFiscalDeFornecedor.DataDeEntrada;
            notaFiscalDeFornecedor.NumeroNotaFiscal = Convert.ToInt32(nfe.ide.nNF);
            notaFiscalDeFornecedor.SerieNotaFiscal = nfe.ide.serie;

            notaFiscalDeFornecedor.Empresa = new EmpresaBO();
            notaFiscalDeFornecedor.Empresa.CnpjCpf = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.Item : nfe.dest.Item;
            // Company name goes to Nome, as in the 3.10 unit-list overload.
            notaFiscalDeFornecedor.Empresa.Nome = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.xNome : nfe.dest.xNome;
            notaFiscalDeFornecedor.SiglaDoEstadoDeDestino = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.emit.enderEmit.UF.ToString() : nfe.dest.enderDest.UF.ToString();

            // Supplier document and name come from the party opposite the company.
            notaFiscalDeFornecedor.CnpjCpfDoFornecedor = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.Item : nfe.emit.Item;
            notaFiscalDeFornecedor.NomeDoFornecedor = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.xNome : nfe.emit.xNome;

            notaFiscalDeFornecedor.SiglaDoEstadoDeOrigem = notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA" ? nfe.dest.enderDest.UF.ToString() : nfe.emit.enderEmit.UF.ToString();
            notaFiscalDeFornecedor.ChaveDeAcesso = nfe.Id.Substring(3, 44);
            notaFiscalDeFornecedor.NaturezaDaOperacao = nfe.ide.natOp;

            int qtdDuplicatas = nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length;
            // The first installment's date is used only when it is the sole installment and has a
            // dVenc.
            notaFiscalDeFornecedor.DataDeVencimento = qtdDuplicatas == 0 || qtdDuplicatas > 1 || nfe.cobr.dup[0].dVenc == null ? notaFiscalDeFornecedor.DataDeEmissao : Convert.ToDateTime(nfe.cobr.dup[0].dVenc);
            List<ItemDeEstoqueBO> itensDeEstoqueComGtin = itensDeEstoque.Where(i => !string.IsNullOrEmpty(i.GTIN)).ToList();

            notaFiscalDeFornecedor.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();

            foreach (nfe400.TNFeInfNFeDet item400 in nfe.det)
            {
                NotaFiscalDeFornecedorBO.Item item = new NotaFiscalDeFornecedorBO.Item();
                notaFiscalDeFornecedor.Itens.Add(item);

                item.GTINDoProduto = item400.prod.cEAN == null ? string.Empty : item400.prod.cEAN.Trim();
                if (item.GTINDoProduto != null && itensDeEstoqueComGtin.Any()) item.ItemDeEstoque = itensDeEstoqueComGtin.Where(i => i.GTIN == item.GTINDoProduto).FirstOrDefault();

                string abreviaturaDaUnidade = item400.prod == null || item400.prod.uCom == null ? string.Empty : item400.prod.uCom.Trim().ToUpper();
                // The registered unit whose trimmed, upper-cased abbreviation equals the XML one
                // is chosen, the first such unit winning.
                UnidadeDeMedidaBO unidadeDeMedida = unidadesDeMedida.Where(u => u.Abreviatura.Trim().ToUpper() == abreviaturaDaUnidade).FirstOrDefault();
                if (unidadeDeMedida == null)
                {
                    unidadeDeMedida = new UnidadeDeMedidaBO();
                    unidadeDeMedida.Abreviatura = abreviaturaDaUnidade;
                }
                item.UnidadeDeMedida = unidadeDeMedida;

                item.Especificacoes = item400.prod.xProd;
                item.Quantidade = Convert.ToDecimal(item400.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(item400.prod.vUnCom.Replace(".", ",")), 4);
                item.Valor = Convert.ToDecimal(item400.prod.vProd.Replace(".", ","));
                item.ValorFrete = item400.prod.vFrete == null ? 0 : Convert.ToDecimal(item400.prod.vFrete.Replace(".", ","));
                item.ValorSeguro = item400.prod.vSeg == null ? 0 : Convert.ToDecimal(item400.prod.vSeg.Replace(".", ","));
                item.ValorOutrasDespesas = item400.prod.vOutro == null ? 0 : Convert.ToDecimal(item400.prod.vOutro.Replace(".", ","));
                item.ValorDesconto = item400.prod.vDesc == null ? 0 : Convert.ToDecimal(item400.prod.vDesc.Replace(".", ","));
                item.Destino = "Consumo";
                if (notaFiscalDeFornecedor.TipoDeOperacao == "ENTRADA")
                {
                    // 4.00 CFOP values convert straight to int; the code is stored as CfopEntrada
                    // or CfopSaida according to the operation type.
                    item.CfopEntrada = Convert.ToInt32(item400.prod.CFOP);
                }
                else
                {
                    item.CfopSaida = Convert.ToInt32(item400.prod.CFOP);
                }

                // Tax objects are dispatched by exact type with the nfe400 classes.
                foreach (object o in item400.imposto.Items)
                {
                    if (o.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMS))
                    {
                        nfe400.TNFeInfNFeDetImpostoICMS icms = o as nfe400.TNFeInfNFeDetImpostoICMS;

                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS00 icms00 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS00;
                            item.ValorIcms = icms00.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS10 icms10 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS10;
                            item.ValorIcms = icms10.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms10.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS20 icms20 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS20;
                            item.ValorIcms = icms20.vICMS.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS30 icms30 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS30;
                            item.ValorIcmsSt = icms30.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS70 icms70 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS70;
                            item.ValorIcms = icms70.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms70.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMS90 icms90 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS90;
                            item.ValorIcms = icms90.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icms90.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMSPart icmsPart = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSPart;
                            item.ValorIcms = icmsPart.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsPart.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMSSN201 icmsSn201 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN201;
                            item.ValorIcmsSt = icmsSn201.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMSSN202 icmsSn202 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN202;
                            item.ValorIcmsSt = icmsSn202.vICMSST.ConvertToDecimal();
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }
                        if (icms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            nfe400.TNFeInfNFeDetImpostoICMSICMSSN900 icmsSn900 = icms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN900;
                            item.ValorIcms = icmsSn900.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = icmsSn900.vICMSST.ConvertToDecimal();
                        }
                    }

                    if (o.GetType() == typeof(nfe400.TIpi))
                    {
                        nfe400.TIpi ipi = o as nfe400.TIpi;
                        if (ipi.Item.GetType() == typeof(nfe400.TIpiIPITrib))
                        {
                            nfe400.TIpiIPITrib ipiTrib = ipi.Item as nfe400.TIpiIPITrib;
                            item.ValorIpi = ipiTrib.vIPI.ConvertToDecimal();
                        }
                        if (ipi.Item.GetType() == typeof(nfe400.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                }
                // IPI plus ICMS-ST plus freight, insurance and other expenses minus discount gives
                // the adjustments, then the net value.
                item.ValorAcrescimosEDescontos = item.ValorIpi + item.ValorIcmsSt + item.ValorFrete + item.ValorSeguro + item.ValorOutrasDespesas - item.ValorDesconto;
                item.ValorLiquido = item.Valor + item.ValorAcrescimosEDescontos;
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            }

            // Retention list creation and merge precede the lookups by tax name.
            notaFiscalDeFornecedor.Retencoes = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            notaFiscalDeFornecedor.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);

            if (nfe.total.retTrib != null)
            {
                notaFiscalDeFornecedor.ExtraiRetencao("IRPJ").Valor = nfe.total.retTrib.vIRRF.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("PIS").Valor = nfe.total.retTrib.vRetPIS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("COFINS").Valor = nfe.total.retTrib.vRetCOFINS.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("CSLL").Valor = nfe.total.retTrib.vRetCSLL.ConvertToDecimal();
                notaFiscalDeFornecedor.ExtraiRetencao("INSS").Valor = nfe.total.retTrib.vRetPrev.ConvertToDecimal();
            }

            return notaFiscalDeFornecedor;
        }

        /// <summary>
        /// Turns a finished reception weighing into a note with one item sized by net weight. The
        /// weighing is validated first, and the first failed check throws with its own message. The
        /// item has quantity and unit but no price.
        /// </summary>
        public NotaFiscalDeFornecedorBO Cria(Pesagem pesagem, ItemDeEstoqueBO itemDeEstoque)
        {
            // The product checks run first: a product id on the weighing, a stock item, its unit,
            // and that unit's kg conversion factor, which the quantity division needs.
            if (pesagem.IdItemDeEstoque == null) throw new Exception("Produto não informado!");
            if (itemDeEstoque == null) throw new Exception("Cadastro do produto não encontrado!");
            if (itemDeEstoque.Unidade == null) throw new Exception("Cadastro da unidade de medida não encontrado!");
            if (itemDeEstoque.Unidade.FatorDeConversaoParaKg == null) throw new Exception("Unidade de medida do produto não possui fator de conversão para kg!");

            // The weighing checks follow: only movements of type "Recepção" qualify, and a
            // weighing that is cancelled, lacks entry or exit time, or is already linked to
            // another document is refused.
            if (pesagem.TipoDeMovimentacao != "Recepção") throw new Exception("Operação não permitida para este tipo de movimentação!");
            if (pesagem.DataEHoraDoCancelamento != null) throw new Exception("Operação não permitida para pesagem cancelada!");
            if (pesagem.DataEHoraDaEntrada == null || pesagem.DataEHoraDaSaida == null) throw new Exception("Pesagem ainda não finalizada!");
            if (pesagem.IdVinculo != null) throw new Exception("Pesagem já vinculada a outro documento!");

            var notaFiscalDeFornecedor = new NotaFiscalDeFornecedorBO();
            // The note's entry and emission dates are the day the vehicle left, with the time
            // dropped.
            notaFiscalDeFornecedor.DataDeEntrada = pesagem.DataEHoraDaSaida.Value.Date;
            notaFiscalDeFornecedor.DataDeEmissao = notaFiscalDeFornecedor.DataDeEntrada;
            notaFiscalDeFornecedor.IdPesagem = pesagem.Id;
            // Label format: balance prefix, slash, ticket number padded to three digits, the
            // ticket time as dd/MM/yyyy HH:mm, first plate, and net weight with thousands grouping
            // plus " Kg". E.g. ticket 7 and 30000 kg give ".../007 - ... - ... - 30.000 Kg" under
            // a culture that groups with dots. DataEHoraDaEmissaoDoTicket and PesoLiquido must
            // have values, since .Value on an empty nullable throws InvalidOperationException.
            notaFiscalDeFornecedor.DescricaoDaPesagem = pesagem.PrefixoDaBalanca + "/" + pesagem.NumeroDoTicket.ToString("000")
               + " - " + pesagem.DataEHoraDaEmissaoDoTicket.Value.ToString("dd/MM/yyyy HH:mm")
               + " - " + pesagem.PrimeiraPlaca
               + " - " + pesagem.PesoLiquido.Value.ToString("#,##0") + " Kg";
            // Company comes from EmpresaFactory's default, as in the blank note, and the weighing
            // object itself is kept on the note.
            notaFiscalDeFornecedor.Empresa = new EmpresaFactory().Cria();
            notaFiscalDeFornecedor.Pesagem = pesagem;
            notaFiscalDeFornecedor.Itens = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Item>();
            notaFiscalDeFornecedor.Retencoes = new Domain.type.ExtendedBindingList<NotaFiscalDeFornecedorBO.Retencao>();
            notaFiscalDeFornecedor.MergeRetencoes(NomeDeImposto.NomesDeImpostosComRetencao);
            notaFiscalDeFornecedor.LancamentoContabil = new LancamentoContabilBO();

            var item = new NotaFiscalDeFornecedorBO.Item();
            item.Destino = "Consumo";
            item.Especificacoes = itemDeEstoque.Nome;
            item.ItemDeEstoque = itemDeEstoque;
            // Quantity is net kilograms divided by the unit's kg factor, e.g. 30000 kg with a
            // factor of 60 gives 500 units.
            item.Quantidade = pesagem.PesoLiquido.Value / itemDeEstoque.Unidade.FatorDeConversaoParaKg.Value;
            item.UnidadeDeMedida = itemDeEstoque.Unidade;
            // No value exists yet, so the classification is created with the parameterless
            // ClassificacaoContabilFactory.Cria.
            item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria();
            // The single item is added only after all its fields are set.
            notaFiscalDeFornecedor.Itens.AddItem(item);

            return notaFiscalDeFornecedor;
        }

        /// <summary>
        /// Converts one purchase-order line into an invoice item for note idNota. The quantity is
        /// the line's remaining balance. Prices and discount are filled only for currency id 1; any
        /// other currency returns the item with no value fields set here.
        /// </summary>
        public NotaFiscalDeFornecedorBO.Item CriaItem(Domain.entity.ItemDeOrdemDeCompra itemDeOrdem, int idNota, ItemDeEstoqueBO itemDeEstoque, UnidadeDeMedidaBO unidadeDeMedida)
        {
            NotaFiscalDeFornecedorBO.Item item = new NotaFiscalDeFornecedorBO.Item();
            // Id is set to 0 explicitly on the new item.
            item.Id = 0;
            item.ItemDeEstoque = itemDeEstoque;
            item.IdNota = idNota;
            item.IdMoedaDaOrdemDeCompra = itemDeOrdem.IdMoeda;
            item.IdUnidadeDeMedidaDaOrdemDeCompra = itemDeOrdem.IdUnidadeDeMedida;
            item.ValorUnitarioMedioDaOrdemDeCompra = itemDeOrdem.ValorUnitarioMedio;
            item.UnidadeDeMedida = unidadeDeMedida;
            item.Especificacoes = itemDeOrdem.NomeDoItem;
            // The remaining balance, not the ordered quantity, becomes the item quantity, so a
            // partly received order yields an item for what is still open.
            item.Quantidade = itemDeOrdem.SaldoAReceber;
            item.IdItemDeOrdemDeCompra = itemDeOrdem.Id;
            item.IdOrdemDeCompra = itemDeOrdem.IdOrdem;
            // A null or empty order destination falls back to "Consumo".
            item.Destino = string.IsNullOrEmpty(itemDeOrdem.Destino) ? "Consumo" : itemDeOrdem.Destino;
            item.IdItemDeImobilizado = itemDeOrdem.IdItemDeImobilizado;
            item.CodigoDeFrota = itemDeOrdem.CodigoDeFrota;
            item.UnidadeDeTrabalho = itemDeOrdem.UnidadeDeTrabalho;
            item.DescricaoDeItemDeImobilizado = itemDeOrdem.DescricaoDeItemDeImobilizado;
            item.NumeroDoPedido = itemDeOrdem.NumeroDoPedido;

            // Any currency id other than 1, null included, returns early with a classification
            // built without a value and no price, discount, value or net value.
            if (item.IdMoedaDaOrdemDeCompra != 1 || item.IdMoedaDaOrdemDeCompra == null)
            {
                item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria();
                return item;
            }

            item.ValorUnitario = itemDeOrdem.PrecoUnitario;
            // The order's own and apportioned discounts are split per ordered unit and applied to
            // the balance, rounded to cents. E.g. 8 + 2 over 10 ordered with 4 open gives 4.00; an
            // ordered quantity of 0 gives no discount instead of dividing by zero.
            item.ValorDesconto = itemDeOrdem.Quantidade > 0 ? Math.Round((itemDeOrdem.Desconto + itemDeOrdem.ValorRateioDesconto) / itemDeOrdem.Quantidade * item.Quantidade, 2) : 0;
            // Gross value is balance times unit price rounded to two places, e.g. 4 × 12.3456 =
            // 49.3824 gives 49.38.
            item.Valor = Math.Round(item.Quantidade * item.ValorUnitario, 2);
            // Net value is gross minus the proportional discount, e.g. 49.38 − 4.00 = 45.38, and
            // it feeds the classification below.
            item.ValorLiquido = item.Valor - item.ValorDesconto;
            item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);

            return item;
        }

        /// <summary>
        /// Builds a single item from the given order DTO, taking name and unit from the stock item,
        /// so itemDeEstoque must not be null. Currency id is fixed at 1, and IdNota comes from the
        /// note passed in.
        /// </summary>
        public NotaFiscalDeFornecedorBO.Item CriaItem(Domain.dto.OrdemDeCompraJMKDTO ordem, NotaFiscalDeFornecedorBO nota, ItemDeEstoqueBO itemDeEstoque)
        {
            NotaFiscalDeFornecedorBO.Item item = new NotaFiscalDeFornecedorBO.Item();
            item.IdCliente = ordem.IdCliente;
            item.Id = 0;
            item.ItemDeEstoque = itemDeEstoque;
            item.IdNota = nota.Id;
            item.IdMoedaDaOrdemDeCompra = 1;
            // The order's net value is stored as the average unit value of the purchase order for
            // this item.
            item.ValorUnitarioMedioDaOrdemDeCompra = ordem.ValorLiquido;
            item.UnidadeDeMedida = itemDeEstoque.Unidade;
            item.Especificacoes = itemDeEstoque.Nome;
            // With the quantity fixed at 1, the unit price and the gross value are both the
            // order's gross value, so the item carries the whole order as one unit.
            item.Quantidade = 1;//Foi pedido pra deixar 1...
            item.IdItemDeOrdemDeCompra = ordem.IdItemDeOrdem;
            item.IdOrdemDeCompra = ordem.IdOrdem;
            item.Destino = "Consumo";
            item.NumeroDoPedido = ordem.NumeroDaOS;
            item.ValorUnitario = ordem.ValorBruto;
            // Discount is the order's total discounts, taken without proration.
            item.ValorDesconto = ordem.ValorDosDescontos;
            item.Valor = ordem.ValorBruto;
            // Net value is gross minus discounts, e.g. 500 − 50 = 450. The non-reimbursable amount
            // is stored separately and not subtracted.
            item.ValorLiquido = item.Valor - item.ValorDesconto;
            item.ValorNaoReembolsavel = ordem.ValorNaoReembolsavel;

            // The classification is created from the net value, as with the NF-e items.
            item.ClassificacaoContabil = new ClassificacaoContabilFactory().Cria(item.ValorLiquido);
            return item;
        }

    }
}
