/*
 * Builds accounting entries, made of a header plus debit and credit lines (partidas), from
 * outgoing invoices, stock write-offs, cost apportionments, financial postings, payable and
 * receivable templates and unrealised exchange variation. Each Cria overload fills the header
 * fields (reference date, history text, agricultural year, company, origin id and origin label),
 * appends the partidas and sets the header Valor. Invoice and stock entries use LancamentoContabil
 * and PartidaContabil with a "DEBITO"/"CREDITO" Natureza string, while the other builders use
 * LancamentoContabilBO partidas with separate ValorDebito and ValorCredito. The class keeps no
 * state between calls here. Missing accounts are reported by throwing Exception with a Portuguese
 * message.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Domain.bo;
using Domain.entity;
using Domain.service;

namespace Domain.factory
{
    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Builds the sales entry for an invoice: one debit to the client's account for the
        /// invoice's net value, then credits on revenue accounts, then a pair of partidas for each
        /// non-zero tax on each item. The entry's Valor is the sum of all DEBITO lines.
        /// </summary>
        public LancamentoContabil Cria (NotaFiscalDeSaida nota, int idAnoAgricola, List<Imposto> impostos)
        {
            LancamentoContabil l = new LancamentoContabil();
            l.DataReferencia = nota.DataDeEmissao;
            // For example, invoice 123, series "1 ", nature "VENDA" and client "JOSE" give "NF
            // 123/1 VENDA A JOSE".
            l.Historico = String.Format("NF {0}/{1} {2} A {3}",
                nota.NumeroNotaFiscal, nota.SerieNotaFiscal.Trim(), nota.NaturezaDaOperacao.Trim(),
                nota.NomeDoCliente.Trim());
            l.IdAnoAgricola = idAnoAgricola;
            l.IdEmpresa = nota.IdEmpresa;
            l.IdOrigem = nota.Id;
            l.Origem = "Nota Fiscal de Saída";
            // Checked before any partida is built, so a client without an account yields no entry
            // at all.
            if (!nota.IdContaContabilDoCliente.HasValue)
                throw new Exception("Cliente não possui uma conta contábil vinculada!");
            PartidaContabil p = new PartidaContabil();
            p.IdContaContabil = nota.IdContaContabilDoCliente.Value;
            p.IdClienteFornecedor = nota.IdCliente;
            p.Natureza = "DEBITO";
            p.Valor = nota.ValorLiquido;
            l.Partidas.Add(p);
            // The first pass over the items merges revenue so that there is one credit per pair of
            // revenue account and business unit.
            foreach (NotaFiscalDeSaida.Item item in nota.Itens)
            {
                // Items flagged IsTotal are skipped in both passes, so only their value on the
                // invoice header counts.
                if (item.IsTotal)
                    continue;
                // Only CREDITO lines can match, so the client's debit is never merged into. Two
                // items of 100 and 50 on the same account and unit end up as a single credit of
                // 150.
                p = l.Partidas.Where(partida => partida.IdContaContabil == item.IdContaDeReceita && partida.IdUnidadeDeNegocio == item.IdUnidadeDeNegocio && partida.Natureza == "CREDITO").FirstOrDefault();
                if (p == null)
                {
                    p = new PartidaContabil();
                    // Reading .Value throws InvalidOperationException when a non-total item has no
                    // revenue account.
                    p.IdContaContabil = item.IdContaDeReceita.Value;
                    p.IdUnidadeDeNegocio = item.IdUnidadeDeNegocio;
                    p.Natureza = "CREDITO";
                    l.Partidas.Add(p);
                }
                p.Valor += item.ValorLiquido;
            }
            // Tax lines come in a second pass, so they follow every revenue credit. Unlike
            // revenue, they are not merged: each item adds its own lines for each tax.
            foreach (NotaFiscalDeSaida.Item item in nota.Itens)
            {
                if (item.IsTotal)
                    continue;
                //Debitos de impostos e contra partidas de provisões
                if (item.ValorIcms != 0)
                {
                    // Each tax produces two partidas in a fixed order, first the tax line for the
                    // item's business unit and then the provision line. A taxed item must have a
                    // business unit, or .Value throws.
                    l.Partidas.Add(geraDebitoDeImposto(impostos, "ICMS", item.ValorIcms, item.IdUnidadeDeNegocio.Value));
                    l.Partidas.Add(geraProvisaoDeImposto(impostos, "ICMS", item.ValorIcms));
                }
                if (item.ValorIcmsSt != 0)
                {
                    l.Partidas.Add(geraDebitoDeImposto(impostos, "ICMS ST", item.ValorIcmsSt, item.IdUnidadeDeNegocio.Value));
                    l.Partidas.Add(geraProvisaoDeImposto(impostos, "ICMS ST", item.ValorIcmsSt));
                }
                if (item.ValorIpi != 0)
                {
                    l.Partidas.Add(geraDebitoDeImposto(impostos, "IPI", item.ValorIpi, item.IdUnidadeDeNegocio.Value));
                    l.Partidas.Add(geraProvisaoDeImposto(impostos, "IPI", item.ValorIpi));
                }
                if (item.ValorPis != 0)
                {
                    l.Partidas.Add(geraDebitoDeImposto(impostos, "PIS", item.ValorPis, item.IdUnidadeDeNegocio.Value));
                    l.Partidas.Add(geraProvisaoDeImposto(impostos, "PIS", item.ValorPis));
                }
                if (item.ValorPisSt != 0)
                {
                    l.Partidas.Add(geraDebitoDeImposto(impostos, "PIS ST", item.ValorPisSt, item.IdUnidadeDeNegocio.Value));
                    l.Partidas.Add(geraProvisaoDeImposto(impostos, "PIS ST", item.ValorPisSt));
                }
                if (item.ValorCofins != 0)
                {
                    l.Partidas.Add(geraDebitoDeImposto(impostos, "COFINS", item.ValorCofins, item.IdUnidadeDeNegocio.Value));
                    l.Partidas.Add(geraProvisaoDeImposto(impostos, "COFINS", item.ValorCofins));
                }
                if (item.ValorCofinsSt != 0)
                {
                    l.Partidas.Add(geraDebitoDeImposto(impostos, "COFINS ST", item.ValorCofinsSt, item.IdUnidadeDeNegocio.Value));
                    l.Partidas.Add(geraProvisaoDeImposto(impostos, "COFINS ST", item.ValorCofinsSt));

                }
            }
            // This sums every line whose Natureza is "DEBITO": the client debit plus any tax lines
            // built as debits.
            l.Valor = l.Partidas.Where(p1 => p1.Natureza == "DEBITO").Select(p2 => p2.Valor).Sum();
            return l;
        }

        /// <summary>
        /// Builds the stock write-off (cost of goods sold) entry for an invoice. It uses only the
        /// items that carry a BaixaDeEstoque: it debits the given CMV account once per business
        /// unit and credits each stock account once. Both sides add up the same item values, so
        /// debits and credits balance.
        /// </summary>
        public LancamentoContabil Cria(NotaFiscalDeSaida nota, int idAnoAgricola, ContaContabilBO contaCMV)
        {
            LancamentoContabil l = new LancamentoContabil();
            l.DataReferencia = nota.DataDeEmissao;
            l.Historico = String.Format("NF {0}/{1} {2} A {3}", 
                nota.NumeroNotaFiscal, nota.SerieNotaFiscal.Trim(), nota.NaturezaDaOperacao.Trim() ,
                nota.NomeDoCliente.Trim());
            l.IdAnoAgricola = idAnoAgricola;
            l.IdEmpresa = nota.IdEmpresa;
            l.IdOrigem = nota.Id;
            l.Origem = "Baixa de Estoque NF Saída";
            if (contaCMV == null)
                throw new Exception("Conta contábil para débito do CMV não definida!");
            // ToLookup groups items by business unit, with a null unit forming its own group. For
            // example, items of 30 and 20 on unit 1 and 10 on unit 2 give debits of 50 and 10.
            var group = nota.Itens.Where(i => i.BaixaDeEstoque != null).ToLookup(i => i.IdUnidadeDeNegocio);
            foreach (var g in group)
            {
                PartidaContabil p = new PartidaContabil();
                p.IdContaContabil = contaCMV.Id;
                p.IdUnidadeDeNegocio = g.Key;
                p.Natureza = "DEBITO";
                p.Valor = g.Sum((item) => item.BaixaDeEstoque.Valor);
                l.Partidas.Add(p);
            }
            PartidaContabil partida;
            // Credits are grouped by stock account and carry no business unit. g.Key.Value throws
            // when a written-off item has no stock account.
            var groupContas = nota.Itens.Where(i => i.BaixaDeEstoque != null).ToLookup(i => i.IdContaDeEstoque);
            foreach (var g in groupContas)
            {
                partida = new PartidaContabil();
                partida.IdContaContabil = g.Key.Value;
                partida.Natureza = "CREDITO";
                partida.Valor = g.Sum((item) => item.BaixaDeEstoque.Valor);
                l.Partidas.Add(partida);
            }
            // Valor is the total written off to CMV, which also equals the sum of the credits.
            l.Valor = l.Partidas.Where(p => p.Natureza == "DEBITO").Select(p => p.Valor).Sum();
            return l;
        }

        /// <summary>
        /// Spreads an amount across contracts: it credits the full ValorARatear to the source
        /// account at the source cost center and unit, then debits the same account once per
        /// contract. Each contract debit is the contract's own Valor. Nothing here scales the
        /// debits or checks that they add up to the credit.
        /// </summary>
        public LancamentoContabilBO Cria(RateioPorContrato rateio)
        {
            LancamentoContabilBO l = new LancamentoContabilBO();
            // SpecifyKind only labels the value as UTC; the clock time is not converted.
            l.DataReferencia = DateTime.SpecifyKind(rateio.DataDeReferencia, DateTimeKind.Utc);
            l.Historico = "Rateio";
            l.IdAnoAgricola = rateio.IdAnoAgricola;
            l.IdEmpresa = rateio.IdEmpresa;
            l.IdOrigem = 0; //Por enquanto é zero, nao rastreamos o rateio
            l.Origem = "Rateio";
            l.Valor = rateio.ValorARatear;
            LancamentoContabilBO.Partida p = new LancamentoContabilBO.Partida();
            p.IdCentroDeCustos = rateio.IdCentroDeCustos;
            p.IdUnidadeDeNegocios = rateio.IdUnidadeDeNegocio;
            p.IdContaContabil = rateio.ContaDeOrigem.Id;
            //No crédito adicionaremos o valor a sobrescrever
            p.ValorCredito = rateio.ValorARatear;
            l.Partidas.Add(p);
            // Contracts with a zero value are left out, so they get no debit line.
            IEnumerable<RateioPorContrato.Contrato> contratos = rateio.Contratos.Where(c => c.Valor != 0).AsEnumerable<RateioPorContrato.Contrato>();
            // Criando os débitos dos contratos
            foreach (RateioPorContrato.Contrato contrato in contratos)
            {
                p = new LancamentoContabilBO.Partida();
                p.IdContaContabil = rateio.ContaDeOrigem.Id;
                p.IdUnidadeDeNegocios = contrato.IdUnidadeDeNegocio;
                p.IdVinculo =contrato.IdContrato;
                p.TipoDeVinculo = "Contrato de serviços";
                p.ValorDebito = contrato.Valor; 
                l.Partidas.Add(p);
            }
            return l;
        }

        /// <summary>
        /// Spreads origem.ValorARatear across rateio.Destinos by percentage. The source account is
        /// credited in full, and each destination is debited on the same account for its rounded
        /// share. Any cent lost to rounding goes to the last line.
        /// </summary>
        public LancamentoContabilBO Cria(RateioBO rateio, RateioBO.Origem origem)
        {
            LancamentoContabilBO l = new LancamentoContabilBO();
            l.DataReferencia = rateio.DataDeReferencia;
            l.Historico = "Rateio";
            l.IdAnoAgricola = rateio.IdAnoAgricola;
            l.IdEmpresa = rateio.IdEmpresa;
            l.IdOrigem = 0; 
            l.Origem = "Rateio";
            l.Valor = origem.ValorARatear;
            LancamentoContabilBO.Partida p = new LancamentoContabilBO.Partida();
            p.IdCentroDeCustos = rateio.IdCentroDeCustos;
            p.IdUnidadeDeNegocios = rateio.IdUnidadeDeNegocio;
            p.IdContaContabil = origem.IdContaContabil;
            //No crédito adicionaremos o valor a sobrescrever
            p.ValorCredito = origem.ValorARatear;
            l.Partidas.Add(p);
            // Criando os débitos dos destinos
            foreach (RateioBO.Destino destino in rateio.Destinos)
            {
                p = new LancamentoContabilBO.Partida();
                p.IdContaContabil = origem.IdContaContabil;
                // A destination of TipoDeDestino 1 is a cost center. Any other type is recorded as
                // a link to a service contract instead, with no cost center.
                p.IdCentroDeCustos = destino.TipoDeDestino == 1 ? destino.IdDestino : (int?)null;
                p.IdUnidadeDeNegocios = destino.IdUnidadeDeNegocio;
                p.IdVinculo = destino.TipoDeDestino == 1 ? (int?)null : destino.IdDestino;
                p.TipoDeVinculo = destino.TipoDeDestino == 1 ? null : "Contrato de serviços";
                // For example, 100.00 split across three destinations at 33.3333% gives 33.33 each
                // after rounding to two decimals, which totals 99.99.
                p.ValorDebito = decimal.Round(origem.ValorARatear * (destino.Percentagem / 100), 2);
                l.Partidas.Add(p);
            }
            // Sum on nullable decimals skips null values, so the credit line, which has no
            // ValorDebito, does not add to the total.
            decimal? total = l.Partidas.Sum(p1 => p1.ValorDebito);
            decimal? restante = origem.ValorARatear - total;
            // Continuing the example, restante is 0.01 and the last destination becomes 33.34, so
            // the debits equal the credit. With no destinations, Last() is the credit line itself.
            if (restante != 0 || restante == null)
                l.Partidas.Last().ValorDebito += restante;
            return l;
        }

        /// <summary>
        /// Turns a financial posting into an entry. It takes the counterpart account first, and the
        /// posting's own account splits on the opposite side. For SAIDA the counterpart is credited
        /// and each split is debited. For ENTRADA it is the reverse. Any other Natureza leaves
        /// every value null.
        /// </summary>
        public LancamentoContabilBO Cria( LoteFinanceiro.Lancamento lancamentoFinanceiro, int idEmpresa, int idContaContabilContraPartida)
        {
            LancamentoContabilBO l = new LancamentoContabilBO();
            // Only the date part of the posting is kept, and it is marked as UTC.
            l.DataReferencia = DateTime.SpecifyKind(lancamentoFinanceiro.Data.Date , DateTimeKind.Utc);
            l.Historico = lancamentoFinanceiro.Descricao;
            l.IdAnoAgricola = lancamentoFinanceiro.IdAnoAgricola;
            l.IdEmpresa = idEmpresa;
            l.IdOrigem = lancamentoFinanceiro.Id;
            l.NumeroDocumento = lancamentoFinanceiro.NumeroDoDocumento;
            l.Origem = "MovimentacaoFinanceira";
            l.Valor = lancamentoFinanceiro.Valor;
            //Adicionando a contra partida
            LancamentoContabilBO.Partida p = new LancamentoContabilBO.Partida();
            p.IdContaContabil = idContaContabilContraPartida;
            //A natureza SAIDA do lancamento financiero significa pagamento da conta e portanto uma baixa
            //no ativo com origem no passivo, que é um débito
            p.ValorCredito = lancamentoFinanceiro.Natureza == "SAIDA" ? lancamentoFinanceiro.Valor : (decimal?)null;
            //A natureza ENTRADA do lancamento financiero significa recebimento da conta e portanto uma baixa
            //no ativo com destino na receita, que é um crédito
            p.ValorDebito = lancamentoFinanceiro.Natureza == "ENTRADA" ? lancamentoFinanceiro.Valor : (decimal?)null;
            l.Partidas.Add(p);

            //Adicionando as demais partidas
            foreach (var pc in lancamentoFinanceiro.PartidasContabeis)
            {
                p = new LancamentoContabilBO.Partida();
                p.IdContaContabil = pc.IdContaContabil;
                p.IdUnidadeDeNegocios = pc.IdUnidadeDeNegocios;
                p.IdCentroDeCustos = pc.IdCentroDeCustos;
                p.IdVinculo = pc.IdContrato;
                // A link type is set only when the split names a contract.
                p.TipoDeVinculo = pc.IdContrato == null ? null : "Contrato de serviços";
                p.ValorCredito = lancamentoFinanceiro.Natureza == "ENTRADA" ? pc.Valor : (decimal?)null; 
                p.ValorDebito = lancamentoFinanceiro.Natureza == "SAIDA" ? pc.Valor : (decimal?)null;
                l.Partidas.Add(p);
            }

            return l;
        }

        /// <summary>
        /// Copies a template entry for a payable. Id, TimeStamp and the partida Ids are reset so
        /// that the copy has no identifiers from the template. The history ends with " VENCIMENTO"
        /// followed by the due date as dd/MM/yyyy, and the date, origin and Valor come from the
        /// payable.
        /// </summary>
        public LancamentoContabilBO Cria(LancamentoContabilBO modelo, ContaAPagar contaAPagar)
        {
            LancamentoContabilBO clone = modelo.Clone();
            clone.Id = 0; //Garante que não usaremos o id do lançamento anterior
            clone.TimeStamp = null;
            clone.Historico = new HistoricoContabilParser().RemoveVencimento( clone.Historico );
            clone.Historico += String.Format(" VENCIMENTO {0}", contaAPagar.DataVencimento.ToString("dd/MM/yyyy"));
            // DataEmissao.Value throws when the payable has no emission date. Only the header
            // Valor takes ValorPrincipal; the amounts on the copied partidas stay as they were in
            // the template.
            clone.DataReferencia = contaAPagar.DataEmissao.Value;
            clone.IdOrigem = contaAPagar.Id;
            clone.Valor = contaAPagar.ValorPrincipal;            
            foreach (LancamentoContabilBO.Partida p in clone.Partidas)
            {
                p.Id = 0; //Igualmente guarantindo que não usaremos o id das partidas anteriores
            }
            return clone;
        }

        /// <summary>
        /// Same copy steps as the payable overload, with data taken from a receivable.
        /// </summary>
        public LancamentoContabilBO Cria(LancamentoContabilBO modelo, ContaAReceber contaAReceber)
        {
            LancamentoContabilBO clone = modelo.Clone();
            clone.Id = 0; //Garante que não usaremos o id do lançamento anterior
            clone.TimeStamp = null;
            clone.Historico = new HistoricoContabilParser().RemoveVencimento(clone.Historico);
            clone.Historico += String.Format(" VENCIMENTO {0}", contaAReceber.DataVencimento.ToString("dd/MM/yyyy"));
            clone.DataReferencia = contaAReceber.DataEmissao.Value;
            clone.IdOrigem = contaAReceber.Id;
            clone.Valor = contaAReceber.ValorPrincipal;
            foreach (LancamentoContabilBO.Partida p in clone.Partidas)
            {
                p.Id = 0; //Igualmente guarantindo que não usaremos o id das partidas anteriores
            }
            return clone;
        }

        /// <summary>
        /// Books the part of a payable's exchange variation not yet paid. It goes against the
        /// account of the payable's principal credit, using a configured expense account when the
        /// amount is positive and a revenue account otherwise.
        /// </summary>
        public LancamentoContabilBO CriaLancamentoDeVariacaoCambialARealizar(ContaAPagar contaAPagar, Dictionary<string, ContaContabilBO> contasContabeis)
        {
            // For example, a variation of 150 with 100 already paid gives 50, which is debited to
            // the expense account. A variation of 80 with 100 paid gives -20, and 20 is credited
            // to the revenue account.
            decimal variacaoADebitar = contaAPagar.ValorDaVariacaoCambial - contaAPagar.ValorDaVariacaoCambialPaga;
            ContaContabilBO contaContabil = null;
            // A result of exactly zero takes the revenue branch, so that account must still be
            // present.
            if (variacaoADebitar > 0)
            {
                if (!contasContabeis.ContainsKey("CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL"))
                    throw new Exception("Conta contábil de despesas de variação cambial a realizar não encontrada!");
                contaContabil = contasContabeis["CONTA_CONTABIL_DESPESAS_A_REALIZAR_VARIACAO_CAMBIAL"];
            }
            else
            {
                if (!contasContabeis.ContainsKey("CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL"))
                    throw new Exception("Conta contábil de receitas de variação cambial a realizar não encontrada!");
                contaContabil = contasContabeis["CONTA_CONTABIL_RECEITAS_A_REALIZAR_VARIACAO_CAMBIAL"];
            }

            //Vamos procurar o lançamento com valor id
            LancamentoContabilBO.Partida partidaContraPartida = contaAPagar.LancamentoContabil.Partidas.
               Where(p => p.ValorCredito == contaAPagar.ValorPrincipal).FirstOrDefault();
            // The first choice is a credit equal to ValorPrincipal. Failing that, the largest
            // credit is used. Max throws InvalidOperationException when the payable's entry has no
            // credit line at all.
            if (partidaContraPartida == null)
            {
                //Se não encontramos o crédito que zera completamente a partida, procuramos a partida que tem o maior
                //crédito com valor != 0
                decimal maiorCredito = contaAPagar.LancamentoContabil.Partidas.Where(p => p.ValorCredito != null).Select(p => p.ValorCredito.Value).Max();
                partidaContraPartida = contaAPagar.LancamentoContabil.Partidas.Where(p => p.ValorCredito == maiorCredito).FirstOrDefault();
            }
            if (partidaContraPartida == null)
                throw new Exception("Crédito do valor principal não encontrado!");
            //OK. Agora temos uma referência para o valor principal. Usaremos seu conteúdo como
            //contra-partida dessa variação cambial'

            

            LancamentoContabilBO l = new LancamentoContabilBO();
            // The date is today's local date, not a date taken from the payable.
            l.DataReferencia = DateTime.Today;
            l.Historico = String.Format("VARIAÇÃO CAMBIAL A REALIZAR REF.CONTA A PAGAR A {0} {1}",
                contaAPagar.NomeDoFornecedor , contaAPagar.NumeroDocumento);
            l.IdAnoAgricola = contaAPagar.IdAnoAgricola;
            l.IdEmpresa = contaAPagar.IdEmpresa;
            l.IdOrigem = contaAPagar.Id;
            l.NumeroDocumento = contaAPagar.NumeroDocumento;
            l.Origem = "Variação cambial de conta a pagar";
            // Valor holds the absolute amount, whatever the direction.
            l.Valor = variacaoADebitar > 0  ? variacaoADebitar : -variacaoADebitar;
            // A fresh BindingList replaces whatever list the new object started with.
            l.Partidas = new System.ComponentModel.BindingList<LancamentoContabilBO.Partida>();
            LancamentoContabilBO.Partida p = new LancamentoContabilBO.Partida();
            p.IdContaContabil = contaContabil.Id;
            // Exactly one of the two sides is set when the amount is non-zero. When it is zero,
            // both stay null.
            p.ValorCredito = variacaoADebitar < 0 ? -variacaoADebitar : (decimal?) null;
            p.ValorDebito = variacaoADebitar > 0 ? variacaoADebitar : (decimal?) null;
            l.Partidas.Add(p);
            p = new LancamentoContabilBO.Partida();
            /**
             * A partida do valor principal impedirá o estorno e a exclusão da 
             * conta a pagar pois o usuário não conhecerá essa partida.
             * Apenas a variação cambial será estornada com o estorno da conta.
             **/
            p.IdClienteFornecedor = contaAPagar.IdFornecedor;
            // The second line reuses the account found for the principal and names the supplier,
            // on the side opposite the first line, so that the entry balances.
            p.IdContaContabil = partidaContraPartida.IdContaContabil;
            p.ValorCredito = variacaoADebitar > 0 ? variacaoADebitar :  (decimal?)null;
            p.ValorDebito = variacaoADebitar < 0 ? -variacaoADebitar : (decimal?)null;
            l.Partidas.Add(p);
            return l;

        }
    }
}
