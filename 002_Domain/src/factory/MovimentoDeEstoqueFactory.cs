/*
 * Builds stock movement records (MovimentoDeEstoqueBO, or the MovimentoDeEstoque entity) from the
 * documents that move goods: sale and purchase invoices, weighing slips, transfers, processing
 * runs, technical losses, material withdrawals and returns, storage-loss costs, input
 * applications, feed consumption and cost activations. Each Cria overload stands alone. The caller
 * loads the balances, items and units it needs and passes them in, and the overload only computes
 * quantities, values and average costs; it persists nothing. Exits are usually valued at the
 * balance's average cost, but when an exit takes exactly, or in some overloads at least, the whole
 * balance, it copies the balance's value instead. Paired exit and entry movements carry the same
 * value, so value moves between locations without rounding drift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using RENRAVO.Infra.TypeExtension;

namespace Domain.factory
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls. The overload is picked by the
    /// type of the first argument.
    /// </summary>
    public class MovimentoDeEstoqueFactory
    {
        /// <summary>
        /// Turns each stocked line of a sale invoice into one exit. Every line is checked first,
        /// and the first bad line throws, so on failure no movement comes back. The saldos
        /// dictionary must be keyed by location, item and lot, because that is how each line looks
        /// up its average cost.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Cria(NotaFiscalDeSaida nota, int idUsuario, List<ItemDeEstoqueBO> itensDeEstoque, System.Collections.Generic.IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida, Dictionary<SaldoDeEstoqueBO.ChaveLocalItem, SaldoDeEstoqueBO> saldos)
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();
            
            // Total lines and lines without a storage location never touch stock, so they get no
            // movement and are not validated either.
            var itensNota = nota.Itens.Where(i => !i.IsTotal && i.IdLocalDeArmazenagem.HasValue).ToList();
            // ToDictionary throws if two items or two units share an Id, so the lists passed in
            // must have no duplicates.
            var dicItensDeEstoque = itensDeEstoque.ToDictionary(i => i.Id);
            var dicUnidadesDeMedida = unidadesDeMedida.ToDictionary(u => u.Id);
            
            foreach (var item in itensNota)
            {
                // The checks run in this order so that each later step can read IdItem.Value, the
                // item record and IdUnidadeDeMedida.Value without failing.
                if (!item.IdItem.HasValue)
                    throw new Exception(string.Format("Item de estoque não informado para {0}!", item.Especificacoes));

                if (!dicItensDeEstoque.ContainsKey(item.IdItem.Value))
                    throw new Exception(string.Format("Item de estoque não cadastrado para {0}!", item.Especificacoes));

                var itemDeEstoque = dicItensDeEstoque[item.IdItem.Value];

                if (!item.IdUnidadeDeMedida.HasValue)
                    throw new Exception(string.Format("Unidade de medida não informada para {0}!", item.Especificacoes));

                // Stock for the item is kept in its own unit, so a line whose storage unit differs
                // from the item's unit cannot be taken out of that balance.
                if (item.IdUnidadeDeMedidaParaArmazenagem != itemDeEstoque.IdUnidade)
                    throw new Exception(string.Format("A unidade {0} não pode ser utilizada para baixas de estoque de {1}!", item.AbreviaturaDaUnidadeDeMedida, item.NomeDoItemDeEstoque));

                // A unit other than the item's own must be registered, because its Multiplo
                // converts the invoiced quantity. This check is what keeps the dictionary lookups
                // in the initializer below from throwing.
                if ((item.IdUnidadeDeMedida != itemDeEstoque.IdUnidade) && (!dicUnidadesDeMedida.ContainsKey(item.IdUnidadeDeMedida.Value)))
                    throw new Exception(string.Format("Unidade de medida {0} não cadastrada!", item.AbreviaturaDaUnidadeDeMedida));
                
                // Quantidade is in the item's stock unit. Example: 10 bags of a unit with Multiplo
                // 50 gives Multiplo 50, NumeroDeVolumes 10 and Quantidade 500.00. When the line is
                // already in the item's unit, Multiplo is 1 and Quantidade equals the invoiced
                // quantity, rounded to 2 places.
                var movimento = new MovimentoDeEstoqueBO()
                                {
                                    DataEHora = DateTime.Now,
                                    DataReferencia = nota.DataDeEmissao,
                                    Historico = string.Format("NF {0}/{1} {2} A {3}", nota.NumeroNotaFiscal, nota.SerieNotaFiscal.Trim(), nota.NaturezaDaOperacao.Trim(), nota.NomeDoCliente.Trim()),
                                    IdItem = item.IdItem.Value,
                                    IdLocal = item.IdLocalDeArmazenagem.Value,
                                    IdOrigem = nota.Id,
                                    IdUnidadeDeMedida = item.IdUnidadeDeMedidaParaArmazenagem,
                                    IdUnidadeDeVolume = item.IdUnidadeDeMedida.Value,
                                    IdUsuario = idUsuario,
                                    Multiplo = ((item.IdUnidadeDeMedida == itemDeEstoque.IdUnidade) && (item.IdUnidadeDeMedida != null)) ? 1 : dicUnidadesDeMedida[item.IdUnidadeDeMedida.Value].Multiplo,
                                    Natureza = "SAIDA",
                                    NumeroDeVolumes = item.Quantidade,
                                    NumeroDocumento = "NF " + nota.NumeroNotaFiscal,
                                    NumeroDoLote = item.NumeroDoLote,
                                    Origem = "Nota Fiscal de Saída",
                                    Quantidade = Math.Round(item.Quantidade * (((item.IdUnidadeDeMedida == itemDeEstoque.IdUnidade) && (item.IdUnidadeDeMedida != null)) ? 1 : dicUnidadesDeMedida[item.IdUnidadeDeMedida.Value].Multiplo), 2)
                                };

                //busca custo médio
                var chaveSaldo = new SaldoDeEstoqueBO.ChaveLocalItem(item.IdLocalDeArmazenagem.Value, item.IdItem.Value, movimento.NumeroDoLote);
                // The lot is part of the key, so a line for a lot with no balance of its own finds
                // nothing and falls into the zero-cost branch below.
                var saldo = saldos.ContainsKey(chaveSaldo) ? saldos[chaveSaldo] : null;

                // With no balance there is no cost to carry, so the exit is recorded at zero value
                // rather than failing.
                if (saldo == null)
                {
                    movimento.CustoMedio = 0;
                    movimento.Valor = 0;
                }
                else
                {
                    //verifica se o movimento equivale ao saldo e usa o valor do saldo caso positivo
                    if ((movimento.Quantidade == saldo.Quantidade) && (movimento.Quantidade != 0))
                    {
                        movimento.Valor = saldo.Valor;
                        // The cost is derived back from the copied value. Example: taking 500 from
                        // a balance of 500 worth 1234.56 gives Valor 1234.56 and CustoMedio
                        // 1234.56 / 500 = 2.4691.
                        movimento.CustoMedio = Math.Round(movimento.Valor / movimento.Quantidade, 4);
                    }
                    else
                    {
                        // A partial exit uses the balance's average cost as it stands. Example:
                        // 300 at 2.5 gives Valor 750.00. The zero-quantity check above also sends
                        // a zero exit here, where its Valor works out to 0.
                        movimento.CustoMedio = saldo.CustoMedio;
                        movimento.Valor = Math.Round(movimento.Quantidade * movimento.CustoMedio, 2);
                    }
                }
                // Stores the movement on the invoice line, so the caller can reach each line's
                // stock exit through the line after this method returns.
                item.BaixaDeEstoque = movimento;
                movimentos.Add(movimento);
            }

            return movimentos;
        }

        /// <summary>
        /// Turns a weighing slip for a shipment into up to two movements. An exit from the origin
        /// location comes first and an entry into the destination location second. Either one is
        /// skipped when its location is missing or its final net weight is not positive, so the
        /// list may hold zero, one or two movements.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Cria(Domain.entity.Romaneio romaneio, ItemDeEstoqueBO itemDeEstoque, SaldoDeEstoqueBO saldoDeEstoque)
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();

            // The test uses PesoLiquidoFinalOrigem, but the quantity actually recorded may be the
            // gross net weight, depending on DeduzirDescontos.
            if ((romaneio.IdLocalOrigem != null) && (romaneio.PesoLiquidoFinalOrigem > 0))
            {
                var movimentoDeSaida = new MovimentoDeEstoqueBO();
                movimentos.Add(movimentoDeSaida);

                movimentoDeSaida.IdItem = romaneio.IdItemDeEstoque;
                movimentoDeSaida.IdLocal = romaneio.IdLocalOrigem.Value;
                movimentoDeSaida.IdUsuario = romaneio.IdUsuario;
                movimentoDeSaida.DataEHora = romaneio.DataEHora;
                movimentoDeSaida.Natureza = "SAIDA";
                movimentoDeSaida.NumeroDocumento = string.Format("NF {0}", romaneio.NumeroNotaFiscalOrigem);
                movimentoDeSaida.DataReferencia = romaneio.DataDaSaida.Date;
                // When the item deducts discounts, the weight after discounts is recorded.
                // Otherwise the net weight before discounts is used.
                movimentoDeSaida.Quantidade = itemDeEstoque.DeduzirDescontos ? romaneio.PesoLiquidoFinalOrigem : romaneio.PesoLiquidoOrigem;
                movimentoDeSaida.NumeroDeVolumes = 1;
                movimentoDeSaida.Origem = "Romaneio";
                movimentoDeSaida.IdOrigem = romaneio.Id;
                movimentoDeSaida.IdUnidadeDeVolume = itemDeEstoque.IdUnidade;
                movimentoDeSaida.IdUnidadeDeMedida = itemDeEstoque.IdUnidade;
                // Taking the exact balance copies its value. Otherwise weight times average cost
                // is rounded to 2 places. Example: 1000 kg at 1.2345 gives 1234.50. saldoDeEstoque
                // is read without a null check, so it must be supplied whenever the origin side
                // applies.
                movimentoDeSaida.Valor = (movimentoDeSaida.Quantidade == saldoDeEstoque.Quantidade) ? saldoDeEstoque.Valor : decimal.Round(movimentoDeSaida.Quantidade * saldoDeEstoque.CustoMedio, 2);
                // The cost is recomputed from the rounded value, so CustoMedio always agrees with
                // Valor / Quantidade to 4 places.
                movimentoDeSaida.CustoMedio = movimentoDeSaida.Quantidade > 0 ? decimal.Round(movimentoDeSaida.Valor / movimentoDeSaida.Quantidade, 4) : 0;
                movimentoDeSaida.Historico = string.Format("EMBARQUE DE {0} Kg DE {1} DE {2} PARA {3} {4} (CUSTO R$ {5}/Kg)", romaneio.PesoLiquidoFinalOrigem, romaneio.NomeDoItemDeEstoque, romaneio.CaptionDoLocalDeOrigem, romaneio.NomeDoCliente, romaneio.NomeDoLocalDeDestino, movimentoDeSaida.CustoMedio.ToString("#,##0.00##")).LimitLength(150);
                movimentoDeSaida.Multiplo = 1;
            }

            // The entry side is handled apart from the exit, with its own weight and date fields
            // from the destination.
            if ((romaneio.IdLocalDestino != null) && (romaneio.PesoLiquidoFinalDestino > 0))
            {
                var movimentoDeEntrada = new MovimentoDeEstoqueBO();
                movimentos.Add(movimentoDeEntrada);

                movimentoDeEntrada.IdItem = romaneio.IdItemDeEstoque;
                movimentoDeEntrada.IdLocal = romaneio.IdLocalDestino.Value;
                movimentoDeEntrada.IdUsuario = romaneio.IdUsuario;
                movimentoDeEntrada.DataEHora = romaneio.DataEHora;
                movimentoDeEntrada.Natureza = "ENTRADA";
                movimentoDeEntrada.NumeroDocumento = string.Format("NF {0}", romaneio.NumeroNotaFiscalDestino);
                // Keeps only the calendar date of DataDaEntrada, dropping the time of day.
                movimentoDeEntrada.DataReferencia = new DateTime(romaneio.DataDaEntrada.Year, romaneio.DataDaEntrada.Month, romaneio.DataDaEntrada.Day);
                movimentoDeEntrada.Quantidade = itemDeEstoque.DeduzirDescontos ? romaneio.PesoLiquidoFinalDestino : romaneio.PesoLiquidoDestino;
                movimentoDeEntrada.NumeroDeVolumes = 1;
                movimentoDeEntrada.Origem = "Romaneio";
                movimentoDeEntrada.IdOrigem = romaneio.Id;
                movimentoDeEntrada.IdUnidadeDeVolume = itemDeEstoque.IdUnidade;
                movimentoDeEntrada.IdUnidadeDeMedida = itemDeEstoque.IdUnidade;
                // Goods from a field (TipoDeOrigem "LAVOURA") enter at the list price
                // PrecoDePauta, for example 1000 kg at 1.25 gives 1250.00. Any other origin copies
                // the cost and value of the first movement in the list, which is the exit built
                // above when that exit exists.
                movimentoDeEntrada.CustoMedio = romaneio.TipoDeOrigem == "LAVOURA" ? romaneio.PrecoDePauta : movimentos.First().CustoMedio;
                movimentoDeEntrada.Valor = romaneio.TipoDeOrigem == "LAVOURA" ? decimal.Round(movimentoDeEntrada.Quantidade * romaneio.PrecoDePauta, 2) : movimentos.First().Valor;
                // CustoMedio is recomputed from the final value and the entry's own quantity,
                // since the entry weight can differ from the exit weight while the value is copied
                // unchanged.
                movimentoDeEntrada.CustoMedio = movimentoDeEntrada.Quantidade > 0 ? decimal.Round(movimentoDeEntrada.Valor / movimentoDeEntrada.Quantidade, 4) : 0;
                movimentoDeEntrada.Historico = string.Format("EMBARQUE DE {0} Kg DE {1} DE {2} PARA {3} {4} (CUSTO R$ {5}/Kg)", romaneio.PesoLiquidoFinalOrigem, romaneio.NomeDoItemDeEstoque, romaneio.CaptionDoLocalDeOrigem, romaneio.NomeDoCliente, romaneio.NomeDoLocalDeDestino, movimentoDeEntrada.CustoMedio.ToString("#,##0.00##")).LimitLength(150);

                // Both returns hand back the same list, so the result is the same whether or not
                // the entry branch ran.
                return movimentos;
            }
            
            return movimentos;
        }

        /// <summary>
        /// Builds the single entry for goods received on an incoming weighing slip.
        /// romaneio.ItemDeEstoque and romaneio.LocalDeArmazenagem must be loaded, because their
        /// unit and names are read directly.
        /// </summary>
        public MovimentoDeEstoqueBO Cria(RomaneioDeEntradaBO romaneio)
        {
            var movimento = new MovimentoDeEstoqueBO();

            movimento.IdItem = romaneio.IdItemDeEstoque;
            movimento.IdLocal = romaneio.IdLocalDeArmazenagem;
            movimento.IdUsuario = romaneio.IdUsuario;
            movimento.DataEHora = DateTime.Now;
            movimento.Natureza = "ENTRADA";
            movimento.NumeroDocumento = string.Format("Romaneio {0}", romaneio.Id);
            movimento.DataReferencia = romaneio.DataDaEntrada.Date;
            // PesoLimpoESeco is used when the item deducts discounts, otherwise PesoLiquido.
            movimento.Quantidade = romaneio.ItemDeEstoque.DeduzirDescontos ? romaneio.PesoLimpoESeco : romaneio.PesoLiquido;
            movimento.NumeroDeVolumes = 1;
            movimento.Origem = "Romaneio";
            movimento.IdOrigem = romaneio.Id;
            movimento.IdUnidadeDeVolume = romaneio.ItemDeEstoque.IdUnidade;
            movimento.IdUnidadeDeMedida = romaneio.ItemDeEstoque.IdUnidade;
            // This first CustoMedio is overwritten two lines below; the unit price matters here
            // only through the Valor computation.
            movimento.CustoMedio = romaneio.ValorUnitario;
            movimento.Valor = decimal.Round(movimento.Quantidade * romaneio.ValorUnitario, 2);
            // Example: 1000.5 kg at 1.333 gives Valor 1333.67 and CustoMedio 1333.67 / 1000.5 =
            // 1.3330. A zero quantity gives cost 0 instead of dividing by zero.
            movimento.CustoMedio = movimento.Quantidade > 0 ? decimal.Round(movimento.Valor / movimento.Quantidade, 4) : 0;
            // The history always quotes PesoLimpoESeco, even when the quantity came from
            // PesoLiquido. The field name is added only when Lavoura is set.
            movimento.Historico = romaneio.Lavoura == null ? string.Format("RECEPÇÃO DE {0} Kg DE {1} EM {2}", romaneio.PesoLimpoESeco.ToString("#,##0"), romaneio.ItemDeEstoque.Nome, romaneio.LocalDeArmazenagem.Nome).Truncate(150) :
                                                             string.Format("RECEPÇÃO DE {0} Kg DE {1} DE {2} EM {3}", romaneio.PesoLimpoESeco.ToString("#,##0"), romaneio.ItemDeEstoque.Nome, romaneio.Lavoura.Descricao, romaneio.LocalDeArmazenagem.Nome).Truncate(150);
            return movimento;
        }

        /// <summary>
        /// Builds one entry entity for each stocked line of a supplier invoice. The cost is net of
        /// any recoverable taxes, which are booked to the tax accounts passed in instead of to
        /// stock.
        /// </summary>
        public List<Domain.entity.MovimentoDeEstoque> Cria(NotaFiscalDeFornecedorBO nota, int idUsuario,
                                                           ContaContabilBO contaIcmsARecuperar,
                                                           ContaContabilBO contaIpiARecuperar, 
                                                           IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            var movimentos = new List<Domain.entity.MovimentoDeEstoque>();
            var dicUnidades = unidadesDeMedida.ToDictionary(u=> u.Id);

            // A null or zero location means the line is not stocked, so it gets no movement.
            foreach (var item in nota.Itens.Where(i => i.IdLocalDeArmazenagem != null && i.IdLocalDeArmazenagem != 0))
            {
                // A tax is taken off the cost only when the line earns the credit and the matching
                // recoverable account was given. ICMS-ST depends on the ICMS account, not on an
                // account of its own.
                decimal valorIcms = (item.GeraCreditoIcms && contaIcmsARecuperar != null) ? item.ValorIcms : 0;
                decimal valorIcmsSt = (item.GeraCreditoIcmsSt && contaIcmsARecuperar != null) ? item.ValorIcmsSt : 0;
                decimal valorIpi = (item.GeraCreditoIpi && contaIpiARecuperar != null) ? item.ValorIpi : 0;
                // The unit must be given and found, because its Multiplo converts purchased
                // volumes into the stock quantity.
                if (item.IdUnidade == null)
                    throw new Exception("Unidade de medida não informada!");
                if (!dicUnidades.ContainsKey(item.IdUnidade.Value))
                    throw new Exception("Unidade de medida não encontrada!");
                var unidadeDeMedida = dicUnidades[item.IdUnidade.Value];

                // Example: 20 bags with Multiplo 60, ValorFinalLiquido 1000, ICMS credit 120 and
                // IPI credit 50 gives Quantidade 1200, NumeroDeVolumes 20 and Valor 830. The stock
                // unit is the unit's IdUnidadeBasica when it has one, else the invoiced unit.
                // IdItem.Value throws if a stocked line has no item.
                var movimento = new Domain.entity.MovimentoDeEstoque()
                                {
                                    IdItem = item.IdItem.Value,
                                    IdLocal = item.IdLocalDeArmazenagem.Value,
                                    IdUsuario = idUsuario,
                                    DataEHora = DateTime.Now,
                                    Natureza = "ENTRADA",
                                    NomeDoItem = item.Especificacoes,
                                    NumeroDocumento = ("NF " + nota.NumeroNotaFiscal + "/" + nota.SerieNotaFiscal).LimitLength(20),
                                    DataReferencia = nota.DataDeEntrada,
                                    Quantidade = item.Quantidade * unidadeDeMedida.Multiplo,
                                    NumeroDeVolumes = item.Quantidade,
                                    Valor = item.ValorFinalLiquido - valorIcms - valorIcmsSt - valorIpi,
                                    CustoMedio = 0,
                                    Historico = "ADQUIRIDO DE " + nota.NomeDoFornecedor.ToUpper(),
                                    Origem = "NotaFiscalDeFornecedor",
                                    IdOrigem = nota.Id,
                                    IdUnidadeDeVolume = item.IdUnidade.Value,
                                    IdUnidadeDeMedida = !unidadeDeMedida.IdUnidadeBasica.HasValue ? item.IdUnidade.Value : unidadeDeMedida.IdUnidadeBasica.Value,
                                    Multiplo = unidadeDeMedida.Multiplo
                                };
                // Average cost comes after the initializer because it needs the computed Valor and
                // Quantidade. In the example above, 830 / 1200 = 0.6917.
                movimento.CustoMedio = (movimento.Quantidade != 0) ? decimal.Round(movimento.Valor / movimento.Quantidade, 4) : 0;
                movimentos.Add(movimento);
            }

            return movimentos;
        }

        /// <summary>
        /// Follows the same rules as the supplier-invoice overload but returns business objects.
        /// The supplier name comes from nota.Fornecedor, so that navigation must be loaded. Origem
        /// is also "NotaFiscalDeFornecedor" here, so movements from both overloads share one origin
        /// label.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Cria(NotaFiscalDeCompraBO nota, int idUsuario,
                                               ContaContabilBO contaIcmsARecuperar,
                                               ContaContabilBO contaIpiARecuperar,
                                               IEnumerable<UnidadeDeMedidaBO> unidadesDeMedida)
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();
            var dicUnidades = unidadesDeMedida.ToDictionary(u => u.Id);

            foreach (var item in nota.Itens.Where(i => i.IdLocalDeArmazenagem != null && i.IdLocalDeArmazenagem != 0))
            {
                decimal valorIcms = (item.GeraCreditoIcms && contaIcmsARecuperar != null) ? item.ValorIcms : 0;
                decimal valorIcmsSt = (item.GeraCreditoIcmsSt && contaIcmsARecuperar != null) ? item.ValorIcmsSt : 0;
                decimal valorIpi = (item.GeraCreditoIpi && contaIpiARecuperar != null) ? item.ValorIpi : 0;
                if (item.IdUnidade == null)
                    throw new Exception("Unidade de medida não informada!");
                if (!dicUnidades.ContainsKey(item.IdUnidade.Value))
                    throw new Exception("Unidade de medida não encontrada!");
                var unidadeDeMedida = dicUnidades[item.IdUnidade.Value];

                var movimento = new MovimentoDeEstoqueBO()
                {
                    IdItem = item.IdItem.Value,
                    IdLocal = item.IdLocalDeArmazenagem.Value,
                    IdUsuario = idUsuario,
                    DataEHora = DateTime.Now,
                    Natureza = "ENTRADA",
                    NumeroDocumento = ("NF " + nota.NumeroNotaFiscal + "/" + nota.SerieNotaFiscal).LimitLength(20),
                    DataReferencia = nota.DataDeEntrada,
                    Quantidade = item.Quantidade * unidadeDeMedida.Multiplo,
                    NumeroDeVolumes = item.Quantidade,
                    Valor = item.ValorFinalLiquido - valorIcms - valorIcmsSt - valorIpi,
                    CustoMedio = 0,
                    Historico = "ADQUIRIDO DE " + nota.Fornecedor.Nome.ToUpper(),
                    Origem = "NotaFiscalDeFornecedor",
                    IdOrigem = nota.Id,
                    IdUnidadeDeVolume = item.IdUnidade.Value,
                    IdUnidadeDeMedida = !unidadeDeMedida.IdUnidadeBasica.HasValue ? item.IdUnidade.Value : unidadeDeMedida.IdUnidadeBasica.Value,
                    Multiplo = unidadeDeMedida.Multiplo
                };
                movimento.CustoMedio = (movimento.Quantidade != 0) ? decimal.Round(movimento.Valor / movimento.Quantidade, 4) : 0;
                movimentos.Add(movimento);
            }

            return movimentos;
        }

        /// <summary>
        /// Copies the stored entity field by field into a business object. A property not listed
        /// here is not carried over, so a field added to both types needs a line here too.
        /// </summary>
        public MovimentoDeEstoqueBO Cria(Domain.entity.MovimentoDeEstoque entity)
        {
            return new MovimentoDeEstoqueBO()
                   {
                        CustoMedio = entity.CustoMedio,
                        DataEHora = entity.DataEHora,
                        DataReferencia = entity.DataReferencia,
                        Historico = entity.Historico,
                        Id = entity.Id,
                        IdItem = entity.IdItem,
                        IdLocal = entity.IdLocal,
                        IdOrigem = entity.IdOrigem,
                        IdUnidadeDeMedida = entity.IdUnidadeDeMedida,
                        IdUnidadeDeVolume = entity.IdUnidadeDeVolume,
                        IdUsuario = entity.IdUsuario,
                        Multiplo = entity.Multiplo,
                        Natureza = entity.Natureza,
                        NumeroDeVolumes = entity.NumeroDeVolumes,
                        NumeroDoLote = entity.NumeroDoLote,
                        NumeroDocumento = entity.NumeroDocumento,
                        Origem = entity.Origem,
                        Quantidade = entity.Quantidade,
                        TimeStamp = entity.TimeStamp,
                        Valor = entity.Valor
                   };
        }

        /// <summary>
        /// Creates the exit at the origin location and the entry at the destination for one
        /// transfer. The exit comes first in the list. transferencia.ItemDeEstoque, LocalDeOrigem
        /// and LocalDeDestino must be loaded.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Cria(TransferenciaDeEstoqueBO transferencia, SaldoDeEstoqueBO saldo, int idUsuario)
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();

            var movimentoDeSaida = new MovimentoDeEstoqueBO();
            // With no balance the cost is 0, which also makes both values 0.
            movimentoDeSaida.CustoMedio = (saldo == null) ? 0 : saldo.CustoMedio;
            movimentoDeSaida.DataEHora = DateTime.Now;
            movimentoDeSaida.DataReferencia = transferencia.DataReferencia;
            movimentoDeSaida.Historico = string.Format("TRANSFERÊNCIA PARA {0}", transferencia.LocalDeDestino.Nome);
            movimentoDeSaida.IdItem = transferencia.IdItemDeEstoque;
            movimentoDeSaida.IdLocal = transferencia.IdLocalDeOrigem;
            movimentoDeSaida.IdOrigem = transferencia.Id;
            movimentoDeSaida.IdUnidadeDeMedida = transferencia.ItemDeEstoque.IdUnidade;
            movimentoDeSaida.IdUnidadeDeVolume = transferencia.ItemDeEstoque.IdUnidade;
            movimentoDeSaida.IdUsuario = idUsuario;
            movimentoDeSaida.Multiplo = 1;
            movimentoDeSaida.Natureza = "SAIDA";
            movimentoDeSaida.NumeroDeVolumes = transferencia.Quantidade;
            movimentoDeSaida.NumeroDoLote = transferencia.NumeroDoLote;
            movimentoDeSaida.Origem = "Transferência";
            movimentoDeSaida.Quantidade = transferencia.Quantidade;
            // Moving the exact balance carries its value across, so the origin ends at zero value.
            // Otherwise quantity times cost is used, for example 40 at 2.5 gives 100.00.
            movimentoDeSaida.Valor = (saldo != null && transferencia.Quantidade == saldo.Quantidade) ? saldo.Valor : decimal.Round(transferencia.Quantidade * movimentoDeSaida.CustoMedio, 2);
            movimentos.Add(movimentoDeSaida);

            var movimentoDeEntrada = new MovimentoDeEstoqueBO();
            // The entry reuses the exit's cost, time stamp and value, so both sides of the
            // transfer match exactly.
            movimentoDeEntrada.CustoMedio = movimentoDeSaida.CustoMedio;
            movimentoDeEntrada.DataEHora = movimentoDeSaida.DataEHora;
            movimentoDeEntrada.DataReferencia = transferencia.DataReferencia;
            movimentoDeEntrada.Historico = string.Format("TRANSFERÊNCIA DE {0}", transferencia.LocalDeOrigem.Nome);
            movimentoDeEntrada.IdItem = transferencia.IdItemDeEstoque;
            movimentoDeEntrada.IdLocal = transferencia.IdLocalDeDestino;
            movimentoDeEntrada.IdOrigem = transferencia.Id;
            movimentoDeEntrada.IdUnidadeDeMedida = transferencia.ItemDeEstoque.IdUnidade;
            movimentoDeEntrada.IdUnidadeDeVolume = transferencia.ItemDeEstoque.IdUnidade;
            movimentoDeEntrada.IdUsuario = idUsuario;
            movimentoDeEntrada.Multiplo = 1;
            movimentoDeEntrada.Natureza = "ENTRADA";
            movimentoDeEntrada.NumeroDeVolumes = transferencia.Quantidade;
            movimentoDeEntrada.NumeroDoLote = transferencia.NumeroDoLote;
            movimentoDeEntrada.Origem = "Transferência";
            movimentoDeEntrada.Quantidade = transferencia.Quantidade;
            movimentoDeEntrada.Valor = movimentoDeSaida.Valor;
            movimentos.Add(movimentoDeEntrada);

            return movimentos;
        }

        /// <summary>
        /// Records a processing run: one exit of raw material, then one entry per product. The
        /// exit's value is shared among the products in proportion to their quantities in basic
        /// units. The raw material's Unidade and the storage location must be loaded for the
        /// history text.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Cria(BeneficiamentoBO beneficiamento, SaldoDeEstoqueBO saldo, int idUsuario)
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();

            var movimentoDeSaida = new MovimentoDeEstoqueBO();
            // A missing balance gives a raw-material exit at zero cost and value, and every
            // product then enters at zero.
            movimentoDeSaida.CustoMedio = (saldo == null) ? 0 : saldo.CustoMedio;
            movimentoDeSaida.DataEHora = DateTime.Now;
            movimentoDeSaida.DataReferencia = beneficiamento.Data;
            movimentoDeSaida.Historico = string.Format("BENEFICIAMENTO DE {0} {1} DE {2}, ORIGEM {3}", beneficiamento.QuantidadeDeMateriaPrima.ToString("#,##0.00"), beneficiamento.MateriaPrima.Unidade.Abreviatura, beneficiamento.MateriaPrima.Nome, beneficiamento.LocalDeArmazenagemDaMateriaPrima.Nome);
            movimentoDeSaida.IdItem = beneficiamento.IdMateriaPrima;
            movimentoDeSaida.IdLocal = beneficiamento.IdLocalDeArmazenagemDaMateriaPrima;
            movimentoDeSaida.IdOrigem = beneficiamento.Id;
            movimentoDeSaida.IdUnidadeDeMedida = beneficiamento.MateriaPrima.IdUnidade;
            movimentoDeSaida.IdUnidadeDeVolume = beneficiamento.MateriaPrima.IdUnidade;
            movimentoDeSaida.IdUsuario = idUsuario;
            movimentoDeSaida.Multiplo = 1;
            movimentoDeSaida.Natureza = "SAIDA";
            movimentoDeSaida.NumeroDeVolumes = beneficiamento.QuantidadeDeMateriaPrima;
            movimentoDeSaida.NumeroDoLote = beneficiamento.NumeroDoLoteDeMateriaPrima;
            movimentoDeSaida.Origem = "Beneficiamento";
            movimentoDeSaida.Quantidade = beneficiamento.QuantidadeDeMateriaPrima;
            // Using up the whole balance copies its value; otherwise the quantity is valued at the
            // average cost.
            movimentoDeSaida.Valor = (saldo != null && movimentoDeSaida.Quantidade == saldo.Quantidade) ? saldo.Valor : decimal.Round(beneficiamento.QuantidadeDeMateriaPrima * movimentoDeSaida.CustoMedio, 2);
            movimentos.Add(movimentoDeSaida);

            // Products may be stored in different units, so QuantidadeEmUnidadesBasicas puts them
            // on a common scale before the shares are computed.
            var totalEmUnidadesPadrao = beneficiamento.Produtos.Sum(p => p.QuantidadeEmUnidadesBasicas);

            foreach (var produto in beneficiamento.Produtos)
            {
                var movimentoDeEntrada = new MovimentoDeEstoqueBO();
                movimentoDeEntrada.DataEHora = movimentoDeSaida.DataEHora;
                movimentoDeEntrada.DataReferencia = beneficiamento.Data;
                movimentoDeEntrada.Historico = movimentoDeSaida.Historico;
                movimentoDeEntrada.IdItem = produto.IdItemDeEstoque;
                movimentoDeEntrada.IdLocal = produto.IdLocalDeArmazenagem;
                movimentoDeEntrada.IdOrigem = beneficiamento.Id;
                movimentoDeEntrada.IdUnidadeDeMedida = produto.ItemDeEstoque.IdUnidade;
                movimentoDeEntrada.IdUnidadeDeVolume = produto.ItemDeEstoque.IdUnidade;
                movimentoDeEntrada.IdUsuario = idUsuario;
                movimentoDeEntrada.Multiplo = 1;
                movimentoDeEntrada.Natureza = "ENTRADA";
                movimentoDeEntrada.NumeroDeVolumes = produto.Quantidade;
                movimentoDeEntrada.NumeroDoLote = produto.NumeroDoLote;
                movimentoDeEntrada.Origem = "Beneficiamento";
                movimentoDeEntrada.Quantidade = produto.Quantidade;
                // A product's share is its basic-unit quantity over the total, times the exit
                // value. Example: three products of 3 units each, out of 9, with an exit of 100.00
                // give 33.33 each. When the total is 0, every product enters at zero value.
                movimentoDeEntrada.Valor = (totalEmUnidadesPadrao == 0) ? 0 : decimal.Round(produto.QuantidadeEmUnidadesBasicas / totalEmUnidadesPadrao * movimentoDeSaida.Valor, 2);                
                // The product's cost is taken per its own Quantidade, not per basic unit.
                movimentoDeEntrada.CustoMedio = (movimentoDeEntrada.Quantidade == 0) ? 0 : decimal.Round(movimentoDeEntrada.Valor / movimentoDeEntrada.Quantidade, 4);
                movimentos.Add(movimentoDeEntrada);
            }

            // After rounding, the product values can differ from the exit by a few cents. In the
            // example, 99.99 against 100.00.
            var totalDosProdutos = movimentos.Where(m => m.Natureza == "ENTRADA").Sum(m => m.Valor);
            var arredondamento = movimentoDeSaida.Valor - totalDosProdutos;

            // The difference is added to the last movement in the list, which is the last
            // product's entry when there are products. In the example it becomes 33.34, so the
            // entries add up exactly to the exit. That product's CustoMedio is not recomputed
            // afterwards.
            if (arredondamento != 0)
            {
                var ultimoProduto = movimentos.Last();
                ultimoProduto.Valor += arredondamento;
            }

            return movimentos;
        }

        /// <summary>
        /// Makes a value-only movement that puts a posted accounting amount into a stock balance.
        /// Quantity and volumes are 0, so only the value of the balance changes. The direction
        /// comes from the natureza argument, and Math.Abs stores the amount as positive, so a
        /// negative valor does not flip the direction.
        /// </summary>
        public MovimentoDeEstoqueBO Cria(SaldoDeEstoqueBO saldoDeEstoque, LancamentoContabilBO lancamentoContabil, int idUnidadeDeMedida, int idUsuario, string natureza, decimal valor)
        {
            return new MovimentoDeEstoqueBO()
                   {
                        CustoMedio = 0,
                        DataEHora = DateTime.Now,
                        DataReferencia = lancamentoContabil.DataReferencia,
                        Historico = lancamentoContabil.Historico,
                        IdItem = saldoDeEstoque.IdItem,
                        IdLocal = saldoDeEstoque.IdLocal,
                        IdOrigem = lancamentoContabil.IdOrigem,
                        IdUnidadeDeMedida = idUnidadeDeMedida,
                        IdUnidadeDeVolume = idUnidadeDeMedida,
                        IdUsuario = idUsuario,
                        Multiplo = 1,
                        Natureza = natureza,
                        NumeroDeVolumes = 0,
                        NumeroDoLote = null,
                        NumeroDocumento = string.Empty,
                        Origem = "Ativação de custos",
                        Quantidade = 0,
                        Valor = Math.Abs(valor)
                   };
        }

        /// <summary>
        /// Creates one exit for each line of a technical-loss posting, valued at the average cost
        /// of the matching balance.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Cria(LancamentoDeQuebrasTecnicasDTO lancamento, ItemDeEstoqueBO itemDeEstoque, IEnumerable<LocalDeArmazenagemBO> locais, IEnumerable<SaldoDeEstoqueBO> saldos, int idUsuario)
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();

            var dicLocais = locais.ToDictionary(l => l.Id);

            foreach (var item in lancamento.Itens)
            {
                // The balance must match both the location and the lot; two null lots count as a
                // match. FirstOrDefault takes the first match and yields null when none matches,
                // in which case the loss is valued at zero.
                var saldo = saldos.Where(s => s.IdLocal == item.IdLocalDeArmazenagem && (s.NumeroDoLote == item.NumeroDoLote || s.NumeroDoLote == null && item.NumeroDoLote == null)).FirstOrDefault();
                // The indexer throws KeyNotFoundException when a line's location is not in locais.
                var local = dicLocais[item.IdLocalDeArmazenagem];

                var movimento = new MovimentoDeEstoqueBO();
                movimento.CustoMedio = (saldo == null) ? 0 : saldo.CustoMedio;
                movimento.DataEHora = DateTime.Now;
                movimento.DataReferencia = lancamento.Data;
                movimento.Historico = string.Format("QUEBRA TÉCNICA DE {0}, {1}{2}", itemDeEstoque.Nome, local.Nome, string.IsNullOrEmpty(item.NumeroDoLote) ? string.Empty : ", LOTE " + item.NumeroDoLote);
                movimento.IdItem = lancamento.IdItemDeEstoque;
                movimento.IdLocal = item.IdLocalDeArmazenagem;
                movimento.IdOrigem = item.Id;
                movimento.IdUnidadeDeMedida = itemDeEstoque.IdUnidade;
                movimento.IdUnidadeDeVolume = itemDeEstoque.IdUnidade;
                movimento.IdUsuario = idUsuario;
                movimento.Multiplo = 1;
                movimento.Natureza = "SAIDA";
                movimento.NumeroDeVolumes = item.QuantidadeQuebra;
                movimento.NumeroDoLote = item.NumeroDoLote;
                movimento.Origem = "Quebra técnica";
                movimento.Quantidade = item.QuantidadeQuebra;
                // Unlike most exits here, this one never copies the balance value, even when the
                // loss equals the whole balance.
                movimento.Valor = decimal.Round(item.QuantidadeQuebra * movimento.CustoMedio, 2);

                movimentos.Add(movimento);
            }

            return movimentos;
        }

        /// <summary>
        /// Creates one exit per withdrawn material, all from the single location given. Each is
        /// valued from that material's balance.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Cria(RetiradaDeMaterialBO retirada, int idLocalDeArmazenagem, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, IEnumerable<SaldoDeEstoqueBO> saldosDeEstoque, int idUsuario)
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();

            var dicItensDeEstoque = itensDeEstoque.ToDictionary(i => i.Id);
            // Balances are keyed only by item, so saldosDeEstoque should already be limited to
            // this location. Two balances for the same item would make ToDictionary throw.
            var dicSaldos = saldosDeEstoque.ToDictionary(s => s.IdItem);

            foreach (var movimentoDeRetirada in retirada.Movimentos)
            {
                if (!dicItensDeEstoque.ContainsKey(movimentoDeRetirada.IdItem)) throw new Exception(string.Format("Material {0} não encontrado!", movimentoDeRetirada.NomeDoItem));

                var item = dicItensDeEstoque[movimentoDeRetirada.IdItem];
                // When a material has no balance, a newly built SaldoDeEstoqueBO takes its place,
                // so the cost and value come from that object's initial values.
                var saldoDeEstoque = dicSaldos.ContainsKey(movimentoDeRetirada.IdItem) ? dicSaldos[movimentoDeRetirada.IdItem] : new SaldoDeEstoqueBO();

                var movimentoDeEstoque = new MovimentoDeEstoqueBO();
                movimentoDeEstoque.CustoMedio = saldoDeEstoque.CustoMedio;
                movimentoDeEstoque.DataEHora = DateTime.Now;
                movimentoDeEstoque.DataReferencia = retirada.Data;
                movimentoDeEstoque.Historico = string.Format("RETIRADA CFME REQUISIÇÃO NR. {0}", retirada.IdRequisicaoDeMaterial);
                movimentoDeEstoque.IdItem = movimentoDeRetirada.IdItem;
                movimentoDeEstoque.IdLocal = idLocalDeArmazenagem;
                movimentoDeEstoque.IdOrigem = retirada.IdRequisicaoDeMaterial;
                movimentoDeEstoque.IdPesagem = movimentoDeRetirada.IdPesagem;
                movimentoDeEstoque.IdUnidadeDeMedida = item.IdUnidade;
                movimentoDeEstoque.IdUnidadeDeVolume = item.IdUnidade;
                movimentoDeEstoque.IdUsuario = idUsuario;
                movimentoDeEstoque.Multiplo = 1;
                movimentoDeEstoque.Natureza = "SAIDA";
                movimentoDeEstoque.NumeroDeVolumes = movimentoDeRetirada.Quantidade;
                movimentoDeEstoque.Origem = "RequisicaoDeMateriais";
                movimentoDeEstoque.Quantidade = movimentoDeRetirada.Quantidade;
                // Taking out at least the whole balance copies its value, which keeps an
                // over-withdrawal from pushing the value below zero. Otherwise quantity times
                // average cost is used.
                movimentoDeEstoque.Valor = (movimentoDeRetirada.Quantidade >= saldoDeEstoque.Quantidade) ? saldoDeEstoque.Valor : decimal.Round(movimentoDeRetirada.Quantidade * saldoDeEstoque.CustoMedio, 2);

                movimentos.Add(movimentoDeEstoque);
            }

            return movimentos;
        }

        /// <summary>
        /// Creates one entry for each returned material. It is valued at the net average cost of
        /// what the requisition had already taken out of stock, so a return reverses the withdrawal
        /// at the cost it left at.
        /// </summary>
        public List<MovimentoDeEstoqueBO> Cria(DevolucaoDeMaterialBO devolucao, RequisicaoDeMaterialBO requisicao, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, int idUsuario)
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();

            var dicItensDeEstoque = itensDeEstoque.ToDictionary(i => i.Id);

            foreach (var movimentoDeDevolucao in devolucao.Movimentos)
            {
                if (!dicItensDeEstoque.ContainsKey(movimentoDeDevolucao.IdItem)) throw new Exception(string.Format("Material {0} não encontrado!", movimentoDeDevolucao.NomeDoItem));

                var item = dicItensDeEstoque[movimentoDeDevolucao.IdItem];

                // Only this item's movements on the original requisition are used, and an item
                // that was never moved there is rejected.
                var movimentosSelecionados = requisicao.Movimentos.Where(m => m.IdItem == movimentoDeDevolucao.IdItem).ToList();

                if (!movimentosSelecionados.Any()) throw new Exception(string.Format("Material {0} sem movimento!", item.Nome));

                // Exits add and entries subtract, so earlier returns lower both the quantity still
                // out and its value.
                var quantidade = movimentosSelecionados.Sum(m => m.Natureza == "SAIDA" ? m.Quantidade : -m.Quantidade);
                var valor = movimentosSelecionados.Sum(m => m.Natureza == "SAIDA" ? m.Valor : -m.Valor);
                // The check runs on the net amount already taken out and on the amount now being
                // returned. It throws when nothing is left out, and it also prevents a division by
                // zero.
                if (quantidade <= 0 || movimentoDeDevolucao.Quantidade > quantidade) throw new Exception(string.Format("Devolução do material {0} excede a quantidade retirada", item.Nome));

                // Example: 10 out worth 50 and 2 returned worth 10 leave 8 worth 40, a cost of 5.
                // The unrounded cost is kept here for the Valor below.
                var custoMedio = valor / quantidade;

                var movimentoDeEstoque = new MovimentoDeEstoqueBO();
                movimentoDeEstoque.CustoMedio = decimal.Round(custoMedio, 4);
                movimentoDeEstoque.DataEHora = DateTime.Now;
                movimentoDeEstoque.DataReferencia = devolucao.Data;
                movimentoDeEstoque.Historico = string.Format("DEVOLUÇÃO CFME REQUISIÇÃO NR. {0}", devolucao.IdRequisicaoDeMaterial);
                movimentoDeEstoque.IdItem = movimentoDeDevolucao.IdItem;
                movimentoDeEstoque.IdLocal = devolucao.IdLocalDeArmazenagem;
                movimentoDeEstoque.IdOrigem = devolucao.IdRequisicaoDeMaterial;
                movimentoDeEstoque.IdPesagem = movimentoDeDevolucao.IdPesagem;
                movimentoDeEstoque.IdUnidadeDeMedida = item.IdUnidade;
                movimentoDeEstoque.IdUnidadeDeVolume = item.IdUnidade;
                movimentoDeEstoque.IdUsuario = idUsuario;
                movimentoDeEstoque.Multiplo = 1;
                movimentoDeEstoque.Natureza = "ENTRADA";
                movimentoDeEstoque.NumeroDeVolumes = movimentoDeDevolucao.Quantidade;
                movimentoDeEstoque.Origem = "RequisicaoDeMateriais";
                movimentoDeEstoque.Quantidade = movimentoDeDevolucao.Quantidade;
                // Valor uses the unrounded cost, so it can differ slightly from Quantidade times
                // the rounded CustoMedio. Returning 3 at cost 5 gives 15.00.
                movimentoDeEstoque.Valor = decimal.Round(movimentoDeDevolucao.Quantidade * custoMedio, 2);

                movimentos.Add(movimentoDeEstoque);
            }

            return movimentos;
        }

        /// <summary>
        /// Makes the exit for a storage cost's technical loss. It is dated at the end of the
        /// fortnight and covers the whole quantity as a single volume with no lot. custo.Quinzena
        /// must be loaded.
        /// </summary>
        public MovimentoDeEstoqueBO Cria(CustoDeArmazenagemBO custo, ItemDeEstoqueBO itemDeEstoque, SaldoDeEstoqueBO saldo, int idUsuario)
        {
            var movimento = new MovimentoDeEstoqueBO();
            movimento.CustoMedio = (saldo == null) ? 0 : saldo.CustoMedio;
            movimento.DataEHora = DateTime.Now;
            movimento.DataReferencia = custo.Quinzena.DataFinal;
            // ToUpper applies to the whole text, the fortnight description included.
            movimento.Historico = string.Format("QUEBRA TÉCNICA {0}", custo.Quinzena.Descricao).ToUpper();
            movimento.IdItem = custo.IdItemDeEstoque;
            movimento.IdLocal = custo.IdLocalDeArmazenagem;
            movimento.IdOrigem = custo.Id;
            movimento.IdUnidadeDeMedida = itemDeEstoque.IdUnidade;
            movimento.IdUnidadeDeVolume = itemDeEstoque.IdUnidade;
            movimento.IdUsuario = idUsuario;
            movimento.Multiplo = 1;
            movimento.Natureza = "SAIDA";
            movimento.NumeroDeVolumes = 1;
            movimento.NumeroDoLote = null;
            movimento.Origem = "Custo quebra técnica";
            movimento.Quantidade = custo.QuebraTecnica;
            // Taking the exact balance copies its value; otherwise quantity times cost is used. A
            // null balance gives zero cost and value.
            movimento.Valor = (saldo != null && movimento.Quantidade == saldo.Quantidade) ? saldo.Valor : decimal.Round(movimento.Quantidade * movimento.CustoMedio, 2);
            return movimento;
        }

        /// <summary>
        /// Makes the exit entity for one input application on a field sheet, in the unit the
        /// application states. saldo is read without a null check, so the caller must always supply
        /// a balance.
        /// </summary>
        public Domain.entity.MovimentoDeEstoque Cria(FichaDeAplicacaoDeInsumos fichaDeAplicacao, FichaDeAplicacaoDeInsumos.Aplicacao aplicacao, SaldoDeEstoqueBO saldo, int idUsuario)
        {
            var movimento = new Domain.entity.MovimentoDeEstoque();
            movimento.CustoMedio = saldo.CustoMedio;
            movimento.DataEHora = DateTime.Now;
            movimento.DataReferencia = fichaDeAplicacao.DataDaAplicacao;
            movimento.Historico = string.Format("APLICAÇÃO NA LAVOURA {0} SAFRA {1}", aplicacao.DescricaoDaLavoura, fichaDeAplicacao.NomeDoAnoAgricola);
            movimento.IdAnoAgricola = fichaDeAplicacao.IdAnoAgricola;
            movimento.IdEmpresa = aplicacao.IdEmpresa;
            movimento.IdItem = aplicacao.IdItemDeEstoque;
            movimento.IdLocal = fichaDeAplicacao.IdLocalDeArmazenagem;
            movimento.IdOrigem = aplicacao.Id;
            movimento.IdUnidadeDeMedida = aplicacao.IdUnidadeDeMedida;
            movimento.IdUnidadeDeVolume = aplicacao.IdUnidadeDeMedida;
            movimento.IdUsuario = idUsuario;
            movimento.Multiplo = 1;
            movimento.Natureza = "SAIDA";
            movimento.NomeDoItem = aplicacao.NomeDoItemDeEstoque;
            movimento.NumeroDeVolumes = 1;
            movimento.NumeroDocumento = string.Format("Ficha {0}", fichaDeAplicacao.Id);
            movimento.Origem = "AplicacaoDeInsumos";
            movimento.Quantidade = aplicacao.QuantidadeTotal;
            // Here the shortcut is exact equality, so a quantity above the balance is still valued
            // at the average cost.
            movimento.Valor = (movimento.Quantidade == saldo.Quantidade) ? saldo.Valor : Math.Round(movimento.Quantidade * movimento.CustoMedio, 2);
            // Writes the computed value back onto the application, so the caller's application
            // object carries the same value as its stock exit.
            aplicacao.Valor = movimento.Valor;
            return movimento;
        }

        public MovimentoDeEstoqueBO Cria(ConsumoDeRacaoBO consumo, ItemDeEstoqueBO itemDeEstoque, SaldoDeEstoqueBO saldoDeEstoque, int idUsuario)
        {
            // Builds the exit for one day's feed consumption in the item's stock unit. A quantity
            // equal to or above the balance copies the balance value; anything less is valued at
            // the average cost. saldoDeEstoque must not be null.
            return new MovimentoDeEstoqueBO()
            {
                CustoMedio = saldoDeEstoque.CustoMedio,
                DataEHora = DateTime.Now,
                DataReferencia = consumo.DataDeReferencia,
                Historico = string.Format("CONSUMO DE {0} EM {1} NESTA DATA", consumo.NomeDoItemDeEstoque, consumo.NomeDoCentroDeCusto),
                IdItem = consumo.IdItemDeEstoque,
                IdLocal = consumo.IdLocalDeArmazenagem,
                IdOrigem = consumo.Id,
                IdUnidadeDeMedida = itemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = itemDeEstoque.IdUnidade,
                IdUsuario = idUsuario,
                Multiplo = 1,
                Natureza = "SAIDA",
                NumeroDeVolumes = consumo.Quantidade,
                Origem = "ConsumoDiarioDeRacao",
                Quantidade = consumo.Quantidade,
                Valor = consumo.Quantidade >= saldoDeEstoque.Quantidade ? saldoDeEstoque.Valor : decimal.Round(consumo.Quantidade * saldoDeEstoque.CustoMedio, 2)
            };
        }
    }
}
