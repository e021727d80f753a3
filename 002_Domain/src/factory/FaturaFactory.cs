/*
 * Builds an unsaved FaturaBO invoice from one of five sources: pending sales rows, outgoing fiscal
 * notes, pending service rows, a single service fiscal note or a single service receipt. Each Cria
 * overload copies company, client and header fields from its source and creates empty Itens,
 * Descontos and Duplicatas lists. It then adds one item per source record and one Duplicata for
 * the net amount. The sales and service-row overloads hand item creation to CarregaVendasaFaturar
 * and CarregaServicosAFaturar, which only append to lists the caller has already created. The
 * overloads taking sequences read the header through First(), so an empty sequence throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.vo;

namespace Domain.factory
{
    public class FaturaFactory
    {
        /// <summary>
        /// Header fields come only from the first sale, and unlike the fiscal-note overload nothing
        /// here rejects a mix of companies, clients or crop years.
        /// </summary>
        public FaturaBO Cria(IEnumerable<Domain.view.ViewVendaAFaturar> vendasAFaturar, FaturaPadrao faturaPadrao)
        {
            FaturaBO faturaBO = new FaturaBO();
            Domain.view.ViewVendaAFaturar firstVendaAFaturar = vendasAFaturar.First();

            faturaBO.TipoDeFatura = "Vendas";
            faturaBO.IdEmpresa = firstVendaAFaturar.IdEmpresa;
            faturaBO.NomeDaEmpresa = firstVendaAFaturar.NomeDaEmpresa;
            faturaBO.DataDeEmissao = DateTime.Today;
            faturaBO.IdAnoAgricola = firstVendaAFaturar.IdAnoAgricola;
            faturaBO.IdCliente = firstVendaAFaturar.IdCliente;
            faturaBO.NomeDoAnoAgricola = firstVendaAFaturar.NomeDoAnoAgricola;
            faturaBO.NomeDoCliente = firstVendaAFaturar.NomeDoCliente;
            faturaBO.Itens = new BindingList<FaturaBO.Item>();
            faturaBO.Descontos = new BindingList<FaturaBO.Desconto>();
            faturaBO.Duplicatas = new BindingList<FaturaBO.Duplicata>();
            faturaBO.Observing = true;

            if (faturaPadrao != null)
            {
                faturaBO.IdFaturaPadrao = faturaPadrao.Id;
                faturaBO.NomeDaFaturaPadrao = faturaPadrao.Nome;
                // This sum is taken from the sales themselves, since CarregaVendasaFaturar adds the items later.
                Decimal valorTotal = vendasAFaturar.Select(venda => venda.ValorTotal).Sum();

                FaturaBO.Desconto desconto;

                foreach (var descontoEmFaturaPadrao in faturaPadrao.Descontos)
                {
                    desconto = new FaturaBO.Desconto();
                    faturaBO.Descontos.Add(desconto);
                    desconto.IdContaContabil = descontoEmFaturaPadrao.IdContaContabil;
                    desconto.NomeDoDesconto = descontoEmFaturaPadrao.Nome;
                    desconto.Percentagem = descontoEmFaturaPadrao.Percentagem;
                    // Each discount is a percentage of the summed sale totals, rounded to cents
                    // with Math.Round's default banker's rounding: 1234.56 at 3% gives 37.0368,
                    // stored as 37.04, while an exact half cent such as 0.125 becomes 0.12.
                    desconto.Valor = Math.Round(valorTotal * desconto.Percentagem / 100, 2);
                }
            }

            CarregaVendasaFaturar(faturaBO, vendasAFaturar);

            FaturaBO.Duplicata duplicata = new FaturaBO.Duplicata();
            duplicata.DataVencimento = DateTime.Today;
            // The formatted date is stored next to the DateTime; in .NET the '/' in this pattern
            // is replaced by the current culture's date separator.
            duplicata.DataVencimentoFormatada = DateTime.Today.ToString("dd/MM/yy");
            // A single installment numbered 1/1 and due today carries the whole amount.
            duplicata.NumeroParcela = "1/1";
            // Valor takes the decimal value that ValorTotalLiquido has at this point, after both
            // discounts and items are loaded.
            duplicata.Valor = faturaBO.ValorTotalLiquido;
            faturaBO.Duplicatas.Add(duplicata);

            return faturaBO;
        }

        /// <summary>
        /// Validates the whole batch before building anything: any broken rule throws a plain
        /// Exception naming that rule, so no partial invoice is returned.
        /// </summary>
        public FaturaBO Cria(IEnumerable<NotaFiscalDeSaida> notas)
        {
            List<NotaFiscalDeSaida> notasComTipoFatura = notas.Where(n => n.Tipo == TipoDeNotaFiscalDeSaida.NotaFiscalFatura).ToList();
            if (notasComTipoFatura.Any())
            {
                throw new Exception("Operação não permitida para notas fiscais-fatura!");
            }

            List<NotaFiscalDeSaida> notasJaFaturadas = notas.Where(n => n.IdFatura.HasValue).ToList();
            if (notasJaFaturadas.Any())
            {
                throw new Exception("Operação não permitida para notas já faturadas!");
            }

            // Distinct company and client ids must number at most one each; an empty sequence
            // counts zero, passes every check and then fails at First().
            int numeroDeEmitentes = notas.Select(n => n.IdEmpresa).Distinct().Count();
            if (numeroDeEmitentes > 1)
            {
                throw new Exception("Operação não permitida para notas de emitentes diferentes!");
            }

            int numeroDeDestinatarios = notas.Select(n => n.IdCliente).Distinct().Count();
            if (numeroDeDestinatarios > 1)
            {
                throw new Exception("Operação não permitida para notas de destinatários diferentes!");
            }

            // Any note with a nonzero count of unconfirmed item lines blocks the batch.
            IEnumerable<NotaFiscalDeSaida> notasComItensSemConfirmacao = notas.Where(n => n.NumeroDeItensSemConfirmacao > 0);
            if (notasComItensSemConfirmacao.Any())
            {
                throw new Exception("Operação não permitida para notas sem confirmação de entrega ou com confirmação de entrega incompleta!");
            }
                                    
            FaturaBO faturaBO = new FaturaBO();
            // All notes now share company and client, but crop year and names still come from the
            // first note only.
            NotaFiscalDeSaida notaFiscalDeSaida = notas.First();

            faturaBO.TipoDeFatura = "Vendas";
            faturaBO.IdEmpresa = notaFiscalDeSaida.IdEmpresa;
            faturaBO.NomeDaEmpresa = notaFiscalDeSaida.NomeDaEmpresa;
            faturaBO.DataDeEmissao = DateTime.Today;
            faturaBO.IdAnoAgricola = notaFiscalDeSaida.IdAnoAgricola;
            faturaBO.IdCliente = notaFiscalDeSaida.IdCliente;
            faturaBO.NomeDoAnoAgricola = notaFiscalDeSaida.NomeDoAnoAgricola;
            faturaBO.NomeDoCliente = notaFiscalDeSaida.NomeDoCliente;
            faturaBO.Itens = new BindingList<FaturaBO.Item>();
            faturaBO.Descontos = new BindingList<FaturaBO.Desconto>();
            faturaBO.Duplicatas = new BindingList<FaturaBO.Duplicata>();
            faturaBO.Observing = true;

            FaturaBO.Item item;
            
            // Each note becomes one summary item, not one item per note line.
            foreach (NotaFiscalDeSaida notaFiscalDeSaida_ in notas)
            {
                item = new FaturaBO.Item();
                faturaBO.Itens.Add(item);

                string numeroDaNota = notaFiscalDeSaida_.NumeroNotaFiscal;

                item.Especificacao = String.Format("NOTA FISCAL {0}", numeroDaNota);
                item.IdOrigem = notaFiscalDeSaida_.Id;
                item.TipoDeOrigem = "NF DE SAÍDA";
                // Lines flagged IsTotal are left out so they do not add to the summed quantity.
                item.Quantidade = notaFiscalDeSaida_.Itens.Where(i => !i.IsTotal).Select(i => i.Quantidade).Sum();
                // The unit comes from the note's first line, total lines included; a note without
                // lines makes First() throw.
                item.UnidadeDeMedida = notaFiscalDeSaida_.Itens.First().AbreviaturaDaUnidadeDeMedida;
                // Gross and net are both the confirmed net value, and PrecoUnitario is left unset.
                item.ValorBruto = notaFiscalDeSaida_.ValorLiquidoConfirmado;
                item.ValorLiquido = notaFiscalDeSaida_.ValorLiquidoConfirmado;
                // The contract is the first non-null contract id among the note's lines, or null
                // when none has one; other contracts on later lines are ignored.
                item.IdContrato = notaFiscalDeSaida_.Itens
                    .Where(i => i.IdContratoDeVendaDeGraos.HasValue)
                    .Select(i => i.IdContratoDeVendaDeGraos).FirstOrDefault();
            }  
            
            // No discounts are created in this overload, so the installment takes
            // ValorTotalLiquido after only the items are added.
            FaturaBO.Duplicata duplicata = new FaturaBO.Duplicata();
            duplicata.DataVencimento = DateTime.Today;
            duplicata.DataVencimentoFormatada = DateTime.Today.ToString("dd/MM/yy");
            duplicata.NumeroParcela = "1/1";
            duplicata.Valor = faturaBO.ValorTotalLiquido;
            faturaBO.Duplicatas.Add(duplicata);

            return faturaBO;
        }

        /// <summary>
        /// IdAnoAgricola and NomeDoAnoAgricola are not set here, and no discounts are created.
        /// </summary>
        public FaturaBO Cria(IEnumerable<Domain.view.ViewServicoAFaturar> servicosAFaturar)
        {
            FaturaBO faturaBO = new FaturaBO();

            faturaBO.TipoDeFatura = "Servicos";
            faturaBO.DataDeEmissao = DateTime.Today;
            faturaBO.IdEmpresa = servicosAFaturar.First().IdEmpresa;
            faturaBO.IdCliente = servicosAFaturar.First().IdCliente;
            faturaBO.NomeDaEmpresa = servicosAFaturar.First().NomeDaEmpresa;
            faturaBO.NomeDoCliente = servicosAFaturar.First().NomeDoCliente;
            faturaBO.Itens = new BindingList<FaturaBO.Item>();
            faturaBO.Descontos = new BindingList<FaturaBO.Desconto>();
            faturaBO.Duplicatas = new BindingList<FaturaBO.Duplicata>();
            faturaBO.Observing = true;

            // Besides adding items, this derives DataDeVencimentoSugerida as the earliest due date
            // among the rows.
            CarregaServicosAFaturar(faturaBO, servicosAFaturar);

            FaturaBO.Duplicata duplicata = new FaturaBO.Duplicata();
            faturaBO.Duplicatas.Add(duplicata);
            // The installment is due on the first row's date, not the earliest one: with rows due
            // on the 20th and then the 5th, the installment is due on the 20th while the
            // suggestion is the 5th. DataVencimentoFormatada is not set.
            duplicata.DataVencimento = servicosAFaturar.First().DataDeVencimento;
            duplicata.NumeroParcela = "1/1";
            duplicata.Valor = faturaBO.ValorTotalLiquido;

            return faturaBO;
        }

        /// <summary>
        /// Totals are copied straight from the note instead of being built from items, and neither
        /// Observing nor the company and client names are set.
        /// </summary>
        public FaturaBO Cria(NotaFiscalDeServicos nota)
        {
            FaturaBO faturaBO = new FaturaBO();

            faturaBO.DataDeEmissao = nota.DataDeEmissao;
            faturaBO.IdCliente = nota.IdCliente;
            faturaBO.IdEmpresa = nota.IdEmpresa;
            faturaBO.IdAnoAgricola = nota.IdAnoAgricola;
            // The business unit comes from the first revenue line; a note with no Receitas makes
            // First() throw.
            faturaBO.IdUnidadeDeNegocio = nota.Receitas.First().IdUnidadeDeNegocio;
            faturaBO.TipoDeFatura = "Servicos";
            faturaBO.ValorTotalBruto = nota.ValorTotalLiquido;
            faturaBO.ValorTotalLiquido = nota.ValorTotalLiquido;
            faturaBO.Itens = new BindingList<FaturaBO.Item>();
            faturaBO.Descontos = new BindingList<FaturaBO.Desconto>();
            faturaBO.Duplicatas = new BindingList<FaturaBO.Duplicata>();

            FaturaBO.Item item = new FaturaBO.Item();
            // '#,000' pads to at least three digits and inserts the current culture's group
            // separator: 7 becomes '007' and 12345 becomes '12,345' when the separator is a comma.
            item.Especificacao = String.Format("NOTA FISCAL DE SERVIÇOS {0} - {1}", nota.NumeroDaNota.ToString("#,000"), nota.NomeDoCliente);
            item.IdOrigem = nota.Id;
            item.PrecoUnitario = nota.ValorTotalLiquido;
            item.Quantidade = 1;
            item.TipoDeOrigem = "NOTA FISCAL DE SERVIÇOS";
            // The item holds the amount before the unconditional discount while the invoice totals
            // hold it after: net 900 with a 100 discount gives an item of 1000 against totals of
            // 900, and PrecoUnitario stays 900.
            item.ValorBruto = nota.ValorTotalLiquido + nota.ValorDescontoIncondicionado;
            item.ValorLiquido = nota.ValorTotalLiquido + nota.ValorDescontoIncondicionado;
            faturaBO.Itens.Add(item);

            FaturaBO.Duplicata duplicata = new FaturaBO.Duplicata();
            // .Value throws InvalidOperationException when the note has no due date.
            duplicata.DataVencimento = nota.DataDeVencimento.Value;
            // '###,##0' shows at least one digit without zero padding, so note 7 gives 'NF 7'.
            duplicata.NumeroDocumento = "NF " + nota.NumeroDaNota.ToString("###,##0");
            // NumeroParcela is empty here, unlike the '1/1' used by the other overloads.
            duplicata.NumeroParcela = "";
            duplicata.Valor = nota.ValorTotalLiquido;
            faturaBO.Duplicatas.Add(duplicata);

            return faturaBO;
        }

        /// <summary>
        /// The crop year comes from the caller rather than from the receipt.
        /// </summary>
        public FaturaBO Cria(ReciboDeServicos recibo, int idAnoAgricola)
        {
            FaturaBO faturaBO = new FaturaBO();

            faturaBO.TipoDeFatura = "Servicos";
            faturaBO.DataDeEmissao = recibo.DataDeEmissao;
            faturaBO.IdEmpresa = recibo.IdEmpresa;
            faturaBO.IdCliente = recibo.IdCliente;
            faturaBO.IdAnoAgricola = idAnoAgricola;
            faturaBO.NomeDaEmpresa = recibo.NomeDaEmpresa;
            faturaBO.NomeDoCliente = recibo.NomeDoCliente;
            faturaBO.Itens = new BindingList<FaturaBO.Item>();
            faturaBO.Descontos = new BindingList<FaturaBO.Desconto>();
            faturaBO.Duplicatas = new BindingList<FaturaBO.Duplicata>();
            faturaBO.Observing = true;

            FaturaBO.Item item = new FaturaBO.Item();
            faturaBO.Itens.Add(item);

            // NomeDoCliente is read back from faturaBO, so it must already be assigned above.
            item.Especificacao = String.Format("{0} {1} - {2}", 
                                                "RECIBO DE SERVIÇOS",
                                                recibo.Id.ToString("#,000"), 
                                                faturaBO.NomeDoCliente);            
            item.IdOrigem = recibo.Id;
            item.PrecoUnitario = recibo.ValorTotalLiquido;
            item.Quantidade = 1;
            item.TipoDeOrigem = "RECIBO DE SERVIÇOS";
            item.ValorBruto = recibo.ValorTotalLiquido;
            item.ValorLiquido = recibo.ValorTotalLiquido;

            // The suggested due date and the installment's due date are both the receipt's due
            // date.
            faturaBO.DataDeVencimentoSugerida = recibo.DataDeVencimento;
            FaturaBO.Duplicata duplicata = new FaturaBO.Duplicata();
            faturaBO.Duplicatas.Add(duplicata);
            duplicata.DataVencimento = recibo.DataDeVencimento;
            duplicata.NumeroParcela = "1/1";
            // Valor is read after the single item has been added.
            duplicata.Valor = faturaBO.ValorTotalLiquido;

            return faturaBO;
        }

        /// <summary>
        /// Appends one quantity-1 item per service row and keeps DataDeVencimentoSugerida at the
        /// earliest due date seen, counting any value faturaBO already held before the call.
        /// </summary>
        public void CarregaServicosAFaturar(FaturaBO faturaBO, IEnumerable<Domain.view.ViewServicoAFaturar> servicosAFaturar)
        {
            FaturaBO.Item item;

            foreach (var servicoAFaturar in servicosAFaturar)
            {
                item = new FaturaBO.Item();
                faturaBO.Itens.Add(item);

                // Reads '<origin> <number> - <client>' with the number padded to three digits; the
                // client comes from faturaBO, so NomeDoCliente must be set before calling.
                item.Especificacao = String.Format("{0} {1} - {2}", servicoAFaturar.Origem, servicoAFaturar.NumeroDoDocumento.ToString("#,000"), faturaBO.NomeDoCliente);
                item.IdOrigem = servicoAFaturar.IdOrigem;
                item.PrecoUnitario = servicoAFaturar.ValorAFaturar;
                item.Quantidade = 1;
                item.TipoDeOrigem = servicoAFaturar.Origem;
                item.ValorBruto = servicoAFaturar.ValorAFaturar;
                item.ValorLiquido = servicoAFaturar.ValorAFaturar;

                // Keeps the minimum: the stored date survives when present and not later than this
                // row's date. With no prior value and rows due on the 10th, 5th and 20th, the
                // result is the 5th.
                faturaBO.DataDeVencimentoSugerida = (faturaBO.DataDeVencimentoSugerida.HasValue && faturaBO.DataDeVencimentoSugerida.Value <= servicoAFaturar.DataDeVencimento ? faturaBO.DataDeVencimentoSugerida : servicoAFaturar.DataDeVencimento);
            }
        }

        /// <summary>
        /// Appends one item per sale row, setting contract, quantity, unit and unit price from the
        /// row.
        /// </summary>
        public void CarregaVendasaFaturar(FaturaBO faturaBO, IEnumerable<Domain.view.ViewVendaAFaturar> vendasAFaturar)
        {
            FaturaBO.Item item;
            string numeroDoDocumento, dataDaOperacao;

            foreach (var vendaAFaturar in vendasAFaturar)
            {
                item = new FaturaBO.Item();
                faturaBO.Itens.Add(item);
                // A null document number becomes empty, since Trim on null would throw.
                numeroDoDocumento = vendaAFaturar.NumeroDoDocumento == null ? "" : vendaAFaturar.NumeroDoDocumento.Trim();
                dataDaOperacao = vendaAFaturar.DataDaOperacao.ToString("dd/MM/yy");

                item.Especificacao = vendaAFaturar.TipoDeOrigem == "NF DE SAÍDA" ?
                    String.Format("NOTA FISCAL {0}", numeroDoDocumento) :
                    String.Format("{0} ENTREGUE EM {1} CFE {2} {3}",
                        vendaAFaturar.NomeDoItemDeEstoque, dataDaOperacao, vendaAFaturar.TipoDeDocumento, numeroDoDocumento);
                item.IdContrato = vendaAFaturar.IdContrato;
                item.IdOrigem = vendaAFaturar.IdOrigem;
                item.PrecoUnitario = vendaAFaturar.PrecoUnitario;
                item.Quantidade = vendaAFaturar.Quantidade;
                item.TipoDeOrigem = vendaAFaturar.TipoDeOrigem;
                item.UnidadeDeMedida = vendaAFaturar.UnidadeDeMedida;
                item.ValorBruto = vendaAFaturar.ValorTotal;
                item.ValorLiquido = vendaAFaturar.ValorTotal;
            }
        }
    }
}
