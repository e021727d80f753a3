/*
 * Builds double-entry accounting entries from stock and production events: grain shipments and
 * their freight, processing of raw material, storage shrinkage, depreciation, service orders, feed
 * batches, feed consumption and material withdrawals. Each overload copies the date, description,
 * company, agricultural year and origin id from its source into a new LancamentoContabilBO, sets
 * its total Valor, then adds Partida lines that credit one account and debit one or more others.
 * Where a total is spread over plots by area, the debit lines are passed with the total to
 * LancamentoContabilFacilities.AjustaDebitos before the credit line is added. Missing
 * configuration ends the call with an exception, and nothing is saved here.
 */
using System;
using RENRAVO.Infra.TypeExtension;
using Domain.entity;
using Domain.bo;
using Domain.service;
using System.ComponentModel;
using Domain.dto;
using System.Collections.Generic;
using System.Linq;

namespace Domain.factory
{
    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Shipment entry: moves the shipped grain's cost out of the crops-in-formation account and
        /// into the cost-of-goods-sold account, for the same amount on both sides.
        /// </summary>
        public LancamentoContabilBO Cria(Romaneio romaneio, ItemDeEstoqueBO item, Lavoura lavoura, Cultura cultura)
        {
            var lancamento = new LancamentoContabilBO();

            lancamento.DataReferencia = romaneio.DataDaSaida.Date;
            // The text shows the origin net weight, while Valor below uses a destination weight,
            // so the two figures can differ; the formatted text is passed through
            // LimitLength(150).
            lancamento.Historico = string.Format("EMBARQUE DE {0} Kg DE {1} DE {2} PARA {3} {4} (CUSTO R$ {5}/Kg)",
                romaneio.PesoLiquidoFinalOrigem, romaneio.NomeDoItemDeEstoque, romaneio.CaptionDoLocalDeOrigem,
                romaneio.NomeDoCliente, romaneio.NomeDoLocalDeDestino, romaneio.PrecoDePauta).LimitLength(150);
            lancamento.NumeroDocumento = string.Format("ORIGEM: NF {0}, DESTINO: NF {1}",
                romaneio.NumeroNotaFiscalOrigem, romaneio.NumeroNotaFiscalDestino);
            lancamento.IsPrevisao = false;
            lancamento.IdAnoAgricola = romaneio.IdAnoAgricola;
            lancamento.IdEmpresa = lavoura.IdEmpresa;
            lancamento.IdOrigem = romaneio.Id;
            lancamento.Origem = "Romaneio";
            // DeduzirDescontos picks the destination weight after discounts or the weight before
            // them. Example: 30000 kg at a PrecoDePauta of 0.85 gives 25500.00, rounded to two
            // places.
            lancamento.Valor = Math.Round(((item.DeduzirDescontos ? romaneio.PesoLiquidoFinalDestino : romaneio.PesoLiquidoDestino) * romaneio.PrecoDePauta), 2);

            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            var crCMV = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(crCMV);
            crCMV.IdCentroDeCustos = null;
            crCMV.IdUnidadeDeNegocios = null;
            crCMV.IdClienteFornecedor = 0;
            // Reading .Value throws InvalidOperationException when the crop has no
            // crops-in-formation account set, so the entry is never built without it.
            crCMV.IdContaContabil = cultura.IdContaCulturasEmFormacao.Value;
            crCMV.ValorCredito = lancamento.Valor;

            var drCMV = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(drCMV);
            drCMV.IdCentroDeCustos = null;
            // Only the debit line carries the plot's business unit; the credit line leaves it
            // null.
            drCMV.IdUnidadeDeNegocios = lavoura.IdUnidadeDeNegocio;
            drCMV.IdClienteFornecedor = 0;
            drCMV.IdContaContabil = cultura.IdContaCmv.Value;
            drCMV.ValorDebito = lancamento.Valor;

            return lancamento;
        }

        /// <summary>
        /// Freight entry: credits the carrier's supplier account for the net freight and copies the
        /// romaneio's prepared debit lines as they are.
        /// </summary>
        public LancamentoContabilBO Cria(Romaneio romaneio, LocalDeArmazenagemBO localDeArmazenagem, ClienteFornecedorBO transportadora)
        {
            var lancamento = new LancamentoContabilBO();

            lancamento.IdOrigem = romaneio.Id;
            lancamento.Origem = "FreteDeGraos";
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();
            lancamento.DataReferencia = romaneio.DataDaSaida.Date;
            lancamento.Historico = string.Format("CTRC {0} DE {1}", romaneio.NumeroDoConhecimento, romaneio.NomeDaTransportadora);
            lancamento.IdAnoAgricola = romaneio.IdAnoAgricola;
            // Without a storage location the producer id is used as the company; if that is also
            // null, .Value throws.
            lancamento.IdEmpresa = localDeArmazenagem != null ? localDeArmazenagem.IdEmpresa : romaneio.IdProdutor.Value;
            lancamento.NumeroDocumento = romaneio.NumeroDoConhecimento;
            lancamento.Valor = romaneio.ValorLiquidoFrete;

            var creditoTransportadora = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(creditoTransportadora);

            creditoTransportadora.IdClienteFornecedor = romaneio.IdTransportadora.Value;
            creditoTransportadora.IdContaContabil = transportadora.IdContaFornecedor.Value;
            creditoTransportadora.ValorCredito = romaneio.ValorLiquidoFrete;

            // Each DebitosDoFrete item becomes its own debit line; this method does not check that
            // they add up to ValorLiquidoFrete.
            foreach(var item in romaneio.DebitosDoFrete)
            {
                var debito = new LancamentoContabilBO.Partida();
                lancamento.Partidas.Add(debito);
                debito.IdCentroDeCustos = item.IdCentroDeCustos;
                debito.IdContaContabil = item.IdContaContabil;
                debito.IdUnidadeDeNegocios = item.IdUnidadeDeNegocios;
                debito.ValorDebito = item.ValorDebito;
            }

            return lancamento;
        }

        /// <summary>
        /// Processing entry: credits the raw material's stock group account for the value of the
        /// SAIDA movement and debits the stock group account of each product made, one line per
        /// ENTRADA movement.
        /// </summary>
        public LancamentoContabilBO Cria(BeneficiamentoBO beneficiamento, IEnumerable<MovimentoDeEstoqueBO> movimentosDeEstoque, AnoAgricolaBO anoAgricola)
        {
            // Natureza is matched exactly against "SAIDA" and "ENTRADA". If no SAIDA movement
            // exists this is null and the next reads of Historico and Valor throw
            // NullReferenceException.
            var movimentoDeSaidaDeMP = movimentosDeEstoque.Where(m => m.Natureza == "SAIDA").FirstOrDefault();
            var movimentosDeEntradaDeNovosEstoques = movimentosDeEstoque.Where(m => m.Natureza == "ENTRADA").ToList();

            var lancamento = new LancamentoContabilBO();

            lancamento.IdOrigem = beneficiamento.Id;
            lancamento.Origem = "Beneficiamento";
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();
            lancamento.DataReferencia = beneficiamento.Data;
            lancamento.Historico = movimentoDeSaidaDeMP.Historico;
            lancamento.IdAnoAgricola = anoAgricola.Id;
            lancamento.IdEmpresa = beneficiamento.LocalDeArmazenagemDaMateriaPrima.IdEmpresa;
            lancamento.NumeroDocumento = string.Format("Beneficiamento {0}", beneficiamento.Id);
            lancamento.Valor = movimentoDeSaidaDeMP.Valor;

            var creditoMP = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(creditoMP);

            creditoMP.IdContaContabil = beneficiamento.MateriaPrima.Grupo.IdContaContabil;
            creditoMP.ValorCredito = movimentoDeSaidaDeMP.Valor;

            // Lines are not merged, so two products in the same stock group give two debit lines
            // on one account.
            foreach (var mov in movimentosDeEntradaDeNovosEstoques)
            {
                var debito = new LancamentoContabilBO.Partida();
                lancamento.Partidas.Add(debito);

                debito.IdContaContabil = mov.ItemDeEstoque.Grupo.IdContaContabil;
                debito.ValorDebito = mov.Valor;
            }

            return lancamento;
        }

        /// <summary>
        /// Storage shrinkage entry: debits the given account under the cost center and its unit,
        /// and credits the stock group account, both for the stock movement's value.
        /// </summary>
        public LancamentoContabilBO Cria(CustoDeArmazenagemBO custo, MovimentoDeEstoqueBO movimentoDeEstoque, int idAnoAgricola, int idContaDebito, ItemDeEstoqueBO itemDeEstoque, GrupoDeEstoqueBO grupoDeEstoque, CentroDeCusto centroDeCusto, LocalDeArmazenagemBO localDeArmazenagem)
        {
            var lancamento = new LancamentoContabilBO();

            lancamento.DataReferencia = movimentoDeEstoque.DataReferencia;
            // The text is upper-cased after formatting, so item, location and fortnight names
            // appear in capitals.
            lancamento.Historico = string.Format("QUEBRA TÉCNICA {0} {1} {2}", itemDeEstoque.Nome, localDeArmazenagem.Nome,custo.Quinzena.Descricao).ToUpper();
            lancamento.IdAnoAgricola = idAnoAgricola;
            lancamento.IdEmpresa = localDeArmazenagem.IdEmpresa;
            lancamento.IdOrigem = custo.Id;
            lancamento.Origem = "Custo quebra técnica";
            lancamento.Valor = movimentoDeEstoque.Valor;

            var debito = new LancamentoContabilBO.Partida();
            debito.IdCentroDeCustos = centroDeCusto.Id;
            debito.IdUnidadeDeNegocios = centroDeCusto.IdUnidade;
            debito.IdContaContabil = idContaDebito;
            debito.ValorDebito = movimentoDeEstoque.Valor;
            lancamento.Partidas.Add(debito);

            var credito = new LancamentoContabilBO.Partida();
            credito.IdContaContabil = grupoDeEstoque.IdContaContabil;
            credito.ValorCredito = movimentoDeEstoque.Valor;
            lancamento.Partidas.Add(credito);

            return lancamento;
        }

        /// <summary>
        /// Depreciation entry: debits the depreciation account under its cost center and business
        /// unit, and credits the fixed-asset account, for the item's depreciation value.
        /// </summary>
        public LancamentoContabilBO Cria(LancamentoDeDepreciacoesDTO.Item depreciacao, string frequenciaDeDepreciacao,
            DateTime dataDeReferencia, DateTime dataDoLancamento, int idAnoAgricola)
        {
            var lancamento = new LancamentoContabilBO();

            // Only the exact text "Anual" gives a four-digit year; any other frequency gives the
            // month and year as MM/yyyy.
            var periodo = frequenciaDeDepreciacao == "Anual" ? dataDeReferencia.Year.ToString("0000") : dataDeReferencia.ToString("MM/yyyy");

            // The entry is dated with dataDoLancamento; dataDeReferencia is used only for the
            // period shown in the text.
            lancamento.DataReferencia = dataDoLancamento;
            // A null fleet code is replaced by an empty string, so the text never shows the word
            // null.
            lancamento.Historico = string.Format("DEPRECIAÇÃO {0} {1} - REF.{2}", depreciacao.Descricao, depreciacao.CodigoDeFrota ?? string.Empty, periodo).ToUpper();
            lancamento.IdAnoAgricola = idAnoAgricola;
            lancamento.IdEmpresa = depreciacao.IdEmpresa;
            lancamento.IdOrigem = depreciacao.IdMovimento;
            lancamento.Origem = "Depreciação";
            lancamento.Valor = depreciacao.ValorDaDepreciacao;

            var debito = new LancamentoContabilBO.Partida();
            debito.IdCentroDeCustos = depreciacao.IdCentroDeCustoDepreciacao;
            debito.IdUnidadeDeNegocios = depreciacao.IdUnidadeDeNegocioDaDepreciacao;
            debito.IdContaContabil = depreciacao.IdContaContabilDepreciacao;
            debito.ValorDebito = depreciacao.ValorDaDepreciacao;
            lancamento.Partidas.Add(debito);

            var credito = new LancamentoContabilBO.Partida();
            credito.IdContaContabil = depreciacao.IdContaContabilImobilizado;
            credito.ValorCredito = depreciacao.ValorDaDepreciacao;
            lancamento.Partidas.Add(credito);

            return lancamento;
        }

        /// <summary>
        /// Service order entry: debits the given account once per plot, priced by area, and credits
        /// the supplier for the whole order.
        /// </summary>
        public LancamentoContabilBO Cria(OrdemDeServicoBO ordem, int idContaDebito, int idContaCredito)
        {
            var lancamento = new LancamentoContabilBO();

            lancamento.DataReferencia = ordem.DataRealizacao;
            lancamento.Historico = string.Format("SERVIÇOS DE {0} - {1} SAFRA {2} {3}", ordem.NomeDaOperacao, ordem.NomeDaCultura, ordem.AnoFormatado, ordem.Safra);
            lancamento.IdAnoAgricola = ordem.IdAnoAgricola;
            // The company comes from the first plot; an order with no plots throws
            // InvalidOperationException here.
            lancamento.IdEmpresa = ordem.Lavouras.First().IdEmpresa;
            lancamento.IdOrigem = ordem.Id;
            lancamento.NumeroDocumento = string.Format("OS {0}", ordem.Id);
            lancamento.Origem = "Ordem de serviço";
            // Total and per-plot debits are rounded separately, so they can disagree. Example:
            // ValorPorHa 3.337 over three 1 ha plots gives a total of 10.01 but three debits of
            // 3.34 that add to 10.02.
            lancamento.Valor = Math.Round((ordem.ValorPorHa.Value * ordem.AreaTotal), 2);
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            foreach(var l in ordem.Lavouras)
            {
                var d = new LancamentoContabilBO.Partida();
                d.IdCentroDeCustos = l.IdCentroDeCusto;
                d.IdContaContabil = idContaDebito;
                d.IdUnidadeDeNegocios = l.IdUnidadeDeNegocio;
                d.ValorDebito = Math.Round((ordem.ValorPorHa.Value * l.Area), 2);
                lancamento.Partidas.Add(d);
            }

            // Called before the credit line is added, so the list holds only debit lines; ToList
            // copies the list, not the Partida objects in it.
            new LancamentoContabilFacilities().AjustaDebitos(lancamento.Partidas.ToList(), lancamento.Valor.Value);

            var c = new LancamentoContabilBO.Partida();
            c.IdContaContabil = idContaCredito;
            c.IdClienteFornecedor = ordem.IdFornecedor;
            // The single credit uses the rounded total, not the sum of the debits.
            c.ValorCredito = lancamento.Valor;
            lancamento.Partidas.Add(c);

            return lancamento;
        }

        /// <summary>
        /// Feed batch entry: debits stock group accounts for what the batch produced and credits
        /// them for what it consumed, with one line per account on each side.
        /// </summary>
        public LancamentoContabilBO Cria(BateladaDeRacao batelada, int idEmpresa, int idAnoAgricola, Dictionary<int, ItemDeEstoqueBO> itensDeEstoque, Dictionary<int, GrupoDeEstoqueBO> gruposDeEstoque)
        {
            // Valor is taken from the first ENTRADA movement only; a batch with no ENTRADA throws
            // NullReferenceException on the read of Valor.
            var movimentoDeEntradaDoEstoqueDeRacao = batelada.MovimentosDeEstoque.Where(m => m.Natureza == "ENTRADA").FirstOrDefault();

            var lancamento = new LancamentoContabilBO();
            lancamento.IdEmpresa = idEmpresa;
            lancamento.IdAnoAgricola = idAnoAgricola;

            lancamento.DataReferencia = batelada.DataDeProducao;
            lancamento.Historico = string.Format("Produção de {0} Kg de {1} em {2}", batelada.QuantidadeAProduzir, batelada.NomeDoItemDeEstoque, batelada.DataDeProducao.ToString("dd/MM/yyyy"));
            lancamento.Valor = movimentoDeEntradaDoEstoqueDeRacao.Valor;

            lancamento.NumeroDocumento = string.Format("Batelada {0}", batelada.NumeroDaBatelada);
            lancamento.Origem = "BateladaDeRacao";
            lancamento.IdOrigem = batelada.Id;

            lancamento.IsPrevisao = false;
            lancamento.IsTransferenciaDeSaldo = false;

            var movsDeEntrada = batelada.MovimentosDeEstoque.Where(m => m.Natureza == "ENTRADA").ToList();
            foreach (var mov in movsDeEntrada)
            {
                // Both lookups use the dictionary indexer, so an item or group missing from the
                // given dictionaries throws KeyNotFoundException.
                var item = itensDeEstoque[mov.IdItem];
                var grupoDeEstoque = gruposDeEstoque[item.IdGrupo];

                // Searching only lines that have a debit value keeps a debit and a credit on the
                // same account as separate lines. Example: ENTRADA movements of 100 and 50 in one
                // group give one debit of 150.
                var p = lancamento.Partidas.Where(x => x.ValorDebito.HasValue && x.IdContaContabil == grupoDeEstoque.IdContaContabil).FirstOrDefault();
                if (p == null)
                {
                    p = new LancamentoContabilBO.Partida();
                    p.IdContaContabil = grupoDeEstoque.IdContaContabil;
                    p.IdClienteFornecedor = 0;
                    // The value starts at 0 because adding to a null nullable leaves it null,
                    // which would lose every amount added to the line.
                    p.ValorDebito = 0;
                    lancamento.Partidas.Add(p);
                }
                p.ValorDebito += mov.Valor;
                p.Quantidade += mov.Quantidade;
            }

            var movsDeSaida = batelada.MovimentosDeEstoque.Where(m => m.Natureza == "SAIDA").ToList();
            foreach (var mov in movsDeSaida)
            {
                var item = itensDeEstoque[mov.IdItem];
                var grupoDeEstoque = gruposDeEstoque[item.IdGrupo];

                // Same grouping as above on the credit side; a new credit line is started at 0 for
                // the same reason.
                var p = lancamento.Partidas.Where(x => x.ValorCredito.HasValue && x.IdContaContabil == grupoDeEstoque.IdContaContabil).FirstOrDefault();
                if (p == null)
                {
                    p = new LancamentoContabilBO.Partida();
                    p.IdContaContabil = grupoDeEstoque.IdContaContabil;
                    p.IdClienteFornecedor = 0;
                    p.ValorCredito = 0;
                    lancamento.Partidas.Add(p);
                }
                p.ValorCredito += mov.Valor;
                p.Quantidade += mov.Quantidade;
            }

            return lancamento;
        }

        /// <summary>
        /// Daily feed consumption entry: debits the stock group's cost account under the consuming
        /// cost center and credits the group's stock account, both for the movement's value.
        /// </summary>
        public LancamentoContabilBO Cria(ConsumoDeRacaoBO consumo, LocalDeArmazenagemBO localDeArmazenagem, MovimentoDeEstoqueBO movimentoDeEstoque, ItemDeEstoqueBO itemDeEstoque, GrupoDeEstoqueBO grupoDeEstoque, CentroDeCustoBO centroDeCusto)
        {
            var lancamento = new LancamentoContabilBO();

            lancamento.IdOrigem = consumo.Id;
            lancamento.Origem = "ConsumoDiarioDeRacao";
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();
            lancamento.DataReferencia = consumo.DataDeReferencia;
            lancamento.Historico = string.Format("CONSUMO DE {0} EM {1} NESTA DATA", consumo.NomeDoItemDeEstoque, consumo.NomeDoCentroDeCusto);
            lancamento.IdAnoAgricola = consumo.IdAnoAgricola;
            lancamento.IdEmpresa = localDeArmazenagem.IdEmpresa;
            // "###0" prints the id as a plain integer without group separators.
            lancamento.NumeroDocumento = consumo.Id.ToString("###0");
            lancamento.Valor = movimentoDeEstoque.Valor;

            // Thrown before any line is added, so no half-built entry is returned when the group
            // lacks a cost account.
            if (!grupoDeEstoque.IdCustoDespesa.HasValue)
            {
                throw new Exception(string.Format("Conta de custo não definida para o grupo de estoque {0}!", grupoDeEstoque.Nome)); 
            }

            var debito = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(debito);

            debito.IdContaContabil = grupoDeEstoque.IdCustoDespesa.Value;
            debito.IdCentroDeCustos = consumo.IdCentroDeCusto;
            // The business unit comes from the centroDeCusto argument, while the cost center id
            // comes from the consumption record itself.
            debito.IdUnidadeDeNegocios = centroDeCusto.IdUnidade;
            debito.ValorDebito = movimentoDeEstoque.Valor;

            var credito = new LancamentoContabilBO.Partida();
            lancamento.Partidas.Add(credito);

            credito.IdContaContabil = grupoDeEstoque.IdContaContabil;
            credito.ValorCredito = movimentoDeEstoque.Valor;

            return lancamento;
        }

        /// <summary>
        /// Material withdrawal: builds one entry per withdrawn item, each crediting the item's
        /// stock group and debiting either the requisition's cost center or the requisition's plots
        /// by area share.
        /// </summary>
        public List<LancamentoContabilBO> Cria(RetiradaDeMaterialBO retirada, RequisicaoDeMaterialBO requisicao, LocalDeArmazenagemBO localDeArmazenagem, IEnumerable<MovimentoDeEstoqueBO> movimentosDeEstoque, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, IEnumerable<GrupoDeEstoqueBO> gruposDeEstoque)
        {
            var lancamentos = new List<LancamentoContabilBO>();

            // ToDictionary throws ArgumentException on a repeated key, so at most one stock
            // movement per item and one record per item or group id may be given.
            var dicMoviEstoque = movimentosDeEstoque.ToDictionary(m => m.IdItem);
            var dicItensEstoque = itensDeEstoque.ToDictionary(i => i.Id);
            var dicGruposEstoque = gruposDeEstoque.ToDictionary(g => g.Id);

            foreach(var mov in retirada.Movimentos)
            {
                // These checks throw with the material name instead of letting the indexer throw
                // KeyNotFoundException; the first failure aborts the whole call and no entries are
                // returned.
                if (!dicMoviEstoque.ContainsKey(mov.IdItem)) { throw new Exception(string.Format("Movimento de estoque do material {0} não encontrado!", mov.NomeDoItem)); }
                var moviEstoque = dicMoviEstoque[mov.IdItem];

                if (!dicItensEstoque.ContainsKey(mov.IdItem)) { throw new Exception(string.Format("Material {0} não encontrado!", mov.NomeDoItem)); }
                var itemEstoque = dicItensEstoque[mov.IdItem];

                if (!dicGruposEstoque.ContainsKey(itemEstoque.IdGrupo)) { throw new Exception(string.Format("Grupo de estoque do material {0} não encontrado!", mov.NomeDoItem)); }
                var grupoEstoque = dicGruposEstoque[itemEstoque.IdGrupo];

                if(!grupoEstoque.IdCustoDespesa.HasValue) { throw new Exception(string.Format("Conta de custos não definida para o grupo de estoque {0}!", grupoEstoque.Nome)); }

                var lancamento = new LancamentoContabilBO();
                lancamentos.Add(lancamento);

                // The entry points to the stock movement, not the withdrawal, as its origin.
                lancamento.IdOrigem = moviEstoque.Id;
                lancamento.Origem = "MovimentoDeEstoque";
                lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();
                lancamento.DataReferencia = retirada.Data;
                // Quantity shows up to four decimals with group separators, using the current
                // culture's separators.
                lancamento.Historico = string.Format("RETIRADA DE {0} {1} DE {2} CFME REQUISIÇÃO NR. {3}", mov.Quantidade.ToString("#,##0.####"), mov.NomeDaUnidade, mov.NomeDoItem, retirada.IdRequisicaoDeMaterial);
                lancamento.IdAnoAgricola = requisicao.IdAnoAgricola;
                lancamento.IdEmpresa = localDeArmazenagem.IdEmpresa;
                // "#,000" pads to at least three digits and groups thousands, so 7 becomes 007.
                lancamento.NumeroDocumento = retirada.IdRequisicaoDeMaterial.ToString("#,000");
                lancamento.Valor = moviEstoque.Valor;

                // A requisition with a cost center sends the whole value to one debit line;
                // otherwise the value is split across the requisition's plots.
                if(requisicao.IdCentroDeCusto.HasValue) // custo para centro de custos...
                {
                    var debito = new LancamentoContabilBO.Partida();
                    lancamento.Partidas.Add(debito);

                    debito.IdContaContabil = mov.IdContaDebito;
                    debito.IdCentroDeCustos = requisicao.IdCentroDeCusto;
                    debito.IdUnidadeDeNegocios = requisicao.IdUnidadeDeNegocio;
                    debito.ValorDebito = moviEstoque.Valor;
                }
                else // custo para safra...
                {
                    var areaTotal = requisicao.Lavouras.Sum(l => l.Area);
                    // A zero total area would make each share a division by zero, so it is
                    // rejected before the loop.
                    if ( areaTotal == 0) { throw new Exception("Área total das lavouras igual a zero!"); }

                    foreach (var lav in requisicao.Lavouras)
                    {
                        var debito = new LancamentoContabilBO.Partida();
                        // Each plot's share of the area sets both its quantity and its value.
                        // Example: plots of 30 and 70 ha with a value of 1000 and quantity 10 give
                        // debits of 300 and 700 and quantities of 3 and 7.
                        var perc = lav.Area / areaTotal;

                        lancamento.Partidas.Add(debito);

                        debito.IdContaContabil = mov.IdContaDebito;
                        debito.IdCentroDeCustos = lav.IdCentroDeCusto;
                        debito.IdUnidadeDeNegocios = lav.IdUnidadeDeNegocio;
                        debito.Quantidade = Math.Round(moviEstoque.Quantidade * perc, 2);
                        debito.ValorDebito = Math.Round(moviEstoque.Valor * perc, 2);
                    }

                    // Rounded shares may not add back to the total: three equal plots sharing 100
                    // get 33.33 each, 99.99 in all; the debit lines and the total are passed here
                    // before the credit line exists.
                    new LancamentoContabilFacilities().AjustaDebitos(lancamento.Partidas.ToList(), lancamento.Valor.Value);
                }

                var credito = new LancamentoContabilBO.Partida();
                lancamento.Partidas.Add(credito);

                credito.IdContaContabil = grupoEstoque.IdContaContabil;
                // The credit always carries the full movement value, whichever way the debits were
                // built.
                credito.ValorCredito = moviEstoque.Valor;
            }

            return lancamentos;

        }

    }
}
