/*
 * Builds double-entry accounting entries, each a LancamentoContabilBO with debit and credit
 * Partida lines, from five kinds of events: a material return against a requisition, technical
 * stock losses, write-off of provisioned interest on paid payables, settlement of payables by a
 * financial movement, and fiscal-year closing. Each method first indexes its input collections
 * into dictionaries or lookups, then walks the source records and throws an Exception with a
 * Portuguese message when a required related record is missing. Amounts spread over several lines
 * are computed proportionally and rounded to two decimals, and two methods pass the split lines to
 * LancamentoContabilFacilities for adjustment. None of these methods touches instance fields; each
 * returns new objects built only from its arguments.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;

using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.service;
using Domain.view;

namespace Domain.factory
{
    public partial class LancamentoContabilFactory
    {
        /// <summary>
        /// Returns one entry per returned item: the stock movement value is credited to the item's
        /// IdContaDebito, either on the requisition's single cost center or split by crop area, and
        /// debited in full to the stock group's account. Any missing stock movement, item, group or
        /// group cost account aborts the whole call, so no partial list is returned.
        /// </summary>
        public List<LancamentoContabilBO> Cria(DevolucaoDeMaterialBO devolucao, RequisicaoDeMaterialBO requisicao, LocalDeArmazenagemBO localDeArmazenagem, IEnumerable<MovimentoDeEstoqueBO> movimentosDeEstoque, IEnumerable<ItemDeEstoqueBO> itensDeEstoque, IEnumerable<GrupoDeEstoqueBO> gruposDeEstoque)
        {
            var lancamentos = new List<LancamentoContabilBO>();
            // ToDictionary throws ArgumentException on a repeated key, so each item id may appear
            // in only one stock movement, and each item and group id only once.
            var movimentosDeEstoquePorIdItem= movimentosDeEstoque.ToDictionary(m => m.IdItem);
            var itensDeEstoquePorId = itensDeEstoque.ToDictionary(i => i.Id);
            var gruposDeEstoquePorId = gruposDeEstoque.ToDictionary(g => g.Id);

            foreach (var movimento in devolucao.Movimentos)
            {
                if (!movimentosDeEstoquePorIdItem.ContainsKey(movimento.IdItem))
                    throw new Exception(String.Format("Movimento de estoque do material {0} não encontrado!", movimento.NomeDoItem));
                var movimentoDeEstoque = movimentosDeEstoquePorIdItem[movimento.IdItem];

                if (!itensDeEstoquePorId.ContainsKey(movimento.IdItem))
                    throw new Exception(String.Format("Material {0} não encontrado!", movimento.NomeDoItem));
                var itemDeEstoque = itensDeEstoquePorId[movimento.IdItem];

                if (!gruposDeEstoquePorId.ContainsKey(itemDeEstoque.IdGrupo))
                    throw new Exception(String.Format("Grupo de estoque do material {0} não encontrado!", movimento.NomeDoItem));
                var grupoDeEstoque = gruposDeEstoquePorId[itemDeEstoque.IdGrupo];

                // A group without IdCustoDespesa is rejected before any entry for this item is
                // built.
                if (!grupoDeEstoque.IdCustoDespesa.HasValue)
                    throw new Exception(String.Format("Conta de custos não definida para o grupo de estoque {0}!", grupoDeEstoque.Nome));
   
                var lancamento = new LancamentoContabilBO();
                // The entry is added before its fields are filled; the list holds the reference,
                // so later assignments still show up in the returned list.
                lancamentos.Add(lancamento);
                lancamento.IdOrigem = movimentoDeEstoque.Id;
                lancamento.Origem = "MovimentoDeEstoque";
                lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();
                lancamento.DataReferencia = devolucao.Data;
                // The quantity format prints up to four decimals with group separators from the
                // current culture, e.g. 1234.5 becomes "1,234.5" under a culture using comma
                // grouping.
                lancamento.Historico = String.Format (
                    "DEVOLUÇÃO DE {0} {1} DE {2} CFME REQUISIÇÃO NR. {3}",
                    movimento.Quantidade.ToString("#,##0.####"),
                    movimento.NomeDaUnidade,
                    movimento.NomeDoItem,
                    devolucao.IdRequisicaoDeMaterial
                );
                lancamento.IdAnoAgricola = requisicao.IdAnoAgricola;
                lancamento.IdEmpresa = localDeArmazenagem.IdEmpresa;
                // The "#,000" format pads to at least three digits and adds group separators: 7
                // becomes "007", 1234 becomes "1,234" under comma grouping.
                lancamento.NumeroDocumento = devolucao.IdRequisicaoDeMaterial.ToString("#,000");
                lancamento.Valor = movimentoDeEstoque.Valor;

                // When the requisition has its own cost center, the whole value goes on one line
                // with no rounding, so no adjustment call is needed on this path.
                if (requisicao.IdCentroDeCusto.HasValue)
                {
                    var partida = new LancamentoContabilBO.Partida();
                    lancamento.Partidas.Add(partida);
                    partida.IdContaContabil = movimento.IdContaDebito;
                    partida.IdCentroDeCustos = requisicao.IdCentroDeCusto;
                    partida.IdUnidadeDeNegocios = requisicao.IdUnidadeDeNegocio;
                    partida.ValorCredito = movimentoDeEstoque.Valor;
                }
                else
                {
                    // An empty Lavouras list also sums to zero and is rejected here, which keeps
                    // the division on the percentage line from dividing by zero.
                    var areaTotal = requisicao.Lavouras.Sum(l => l.Area);
                    if (areaTotal == 0)
                        throw new Exception("Área total das lavouras igual a zero!");

                    foreach (var lavoura in requisicao.Lavouras)
                    {
                        var partida = new LancamentoContabilBO.Partida();
                        // Each field's share is its area over the total: areas 30 and 70 give 0.3
                        // and 0.7.
                        var percentual = lavoura.Area / areaTotal;
                        lancamento.Partidas.Add(partida);
                        partida.IdContaContabil = movimento.IdContaDebito;
                        partida.IdCentroDeCustos = lavoura.IdCentroDeCusto;
                        partida.IdUnidadeDeNegocios = lavoura.IdUnidadeDeNegocio;
                        partida.Quantidade = Decimal.Round(movimentoDeEstoque.Quantidade * percentual, 2);
                        // Each share is rounded on its own, so three equal areas over a value of
                        // 100 give 33.33 each, 99.99 in total; AjustaCreditos receives these lines
                        // together with the entry's full value as the target.
                        partida.ValorCredito = Decimal.Round(movimentoDeEstoque.Valor * percentual, 2);
                    }
                    // The list is copied before the stock-group debit is added, so the cent
                    // adjustment only touches the per-field splits. Moving debitoDoEstoque above this
                    // call would pull it into the adjustment.
                    new LancamentoContabilFacilities().AjustaCreditos(lancamento.Partidas.ToList(),(Decimal) lancamento.Valor);
                }

                // The stock group account is debited with the full movement value, the same amount
                // credited above on either path.
                var debitoDoEstoque = new LancamentoContabilBO.Partida();
                lancamento.Partidas.Add(debitoDoEstoque);
                debitoDoEstoque.IdContaContabil = grupoDeEstoque.IdContaContabil;
                debitoDoEstoque.ValorDebito = movimentoDeEstoque.Valor;
            }
            return lancamentos;
        }

        /// <summary>
        /// Returns one entry per stock movement, debiting the DTO's account and cost center and
        /// crediting the stock group's account, both with the movement's value.
        /// </summary>
        public List<LancamentoContabilBO> Cria(LancamentoDeQuebrasTecnicasDTO lancamentoDeQuebras,
            IEnumerable<MovimentoDeEstoqueBO> movimentosDeEstoque, GrupoDeEstoqueBO grupoDeEstoque,
            CentroDeCusto centroDeCusto, IEnumerable<LocalDeArmazenagemBO> locais)
        {
            var lancamentos = new List<LancamentoContabilBO>();
            // Duplicate local ids make ToDictionary throw ArgumentException before any entry is
            // built.
            var locaisPorId = locais.ToDictionary(l => l.Id);

            foreach (var movimentoDeEstoque in movimentosDeEstoque)
            {
                var lancamento = new LancamentoContabilBO();
                lancamentos.Add(lancamento);
                lancamento.DataReferencia = movimentoDeEstoque.DataReferencia;
                lancamento.Historico = movimentoDeEstoque.Historico;
                lancamento.IdAnoAgricola = lancamentoDeQuebras.IdAnoAgricola;
                // A movement whose IdLocal is not among the passed locais makes the indexer throw
                // KeyNotFoundException, not the Portuguese Exception used elsewhere.
                lancamento.IdEmpresa = locaisPorId[movimentoDeEstoque.IdLocal].IdEmpresa;
                // IdOrigem is copied from the stock movement's own origin, not from the movement's
                // Id as in the return method.
                lancamento.IdOrigem = movimentoDeEstoque.IdOrigem;
                lancamento.Origem = "Quebra técnica";
                lancamento.Valor = movimentoDeEstoque.Valor;

                var debito = new LancamentoContabilBO.Partida();
                debito.IdCentroDeCustos = lancamentoDeQuebras.IdCentroDeCusto;
                // The business unit always comes from the single passed centroDeCusto, whichever
                // IdCentroDeCusto the DTO holds.
                debito.IdUnidadeDeNegocios = centroDeCusto.IdUnidade;
                debito.IdContaContabil = lancamentoDeQuebras.IdContaContabil;
                debito.ValorDebito = movimentoDeEstoque.Valor;
                lancamento.Partidas.Add(debito);

                // The credit line carries only the account and value, with no cost center or
                // business unit.
                var credito = new LancamentoContabilBO.Partida();
                credito.IdContaContabil = grupoDeEstoque.IdContaContabil;
                credito.ValorCredito = movimentoDeEstoque.Valor;
                lancamento.Partidas.Add(credito);
            }

            return lancamentos;
        }

        /// <summary>
        /// Returns one write-off entry per title payment with a nonzero ValorBaixaProvisaoJuros,
        /// reversing the interest provision in proportion to the amount written off. The provision
        /// entries are matched to titles through their IdOrigem.
        /// </summary>
        public List<LancamentoContabilBO> CriaBaixasDeProvisoesDeJuros(MovimentacaoFinanceiraBO movimentacaoFinanceira, IEnumerable<ContaAPagar> titulosPagos, IEnumerable<LancamentoContabilBO> provisoes, int idAnoAgricola)
        {
            var lancamentosDeBaixa = new List<LancamentoContabilBO>();

            var titulosPorId = titulosPagos.ToDictionary(t => t.Id);
            // Provisions are keyed by IdOrigem, so two provisions with the same origin make
            // ToDictionary throw ArgumentException before any payment is processed.
            var lancamentosPorNumeroDoTitulo = provisoes.ToDictionary(p => p.IdOrigem);

            foreach (var pagamentoDeTitulo in movimentacaoFinanceira.PagamentosDeTitulos)
            {
                // Payments with nothing to write off are skipped before the lookups, so their
                // title or provision need not be present.
                if (pagamentoDeTitulo.ValorBaixaProvisaoJuros == 0)
                    continue;
                if (!titulosPorId.ContainsKey(pagamentoDeTitulo.IdContaAPagar))
                    throw new Exception(String.Format("Título {0} não encontrado!", pagamentoDeTitulo.IdContaAPagar));
                var titulo = titulosPorId[pagamentoDeTitulo.IdContaAPagar];
                if (!lancamentosPorNumeroDoTitulo.ContainsKey(pagamentoDeTitulo.IdContaAPagar))
                    throw new Exception(String.Format("Provisão contábil dos juros do título {0} não encontrada!", titulo.Id));
                var provisaoDeJuros = lancamentosPorNumeroDoTitulo[pagamentoDeTitulo.IdContaAPagar];

                var lancamentoDeBaixa = new LancamentoContabilBO();
                lancamentoDeBaixa.DataReferencia = movimentacaoFinanceira.Data;
                lancamentoDeBaixa.Historico = String.Format("BAIXA DE JUROS PROVISIONADOS TÍTULO {0} DE {1}", titulo.Id, titulo.NomeDoFornecedor);
                lancamentoDeBaixa.IdAnoAgricola = idAnoAgricola;
                lancamentoDeBaixa.IdEmpresa = titulo.IdEmpresa;
                lancamentoDeBaixa.IdOrigem = movimentacaoFinanceira.Id;
                lancamentoDeBaixa.NumeroDocumento = titulo.Id.ToString();
                lancamentoDeBaixa.Origem = "BaixaDeProvisaoDeJuros";
                lancamentoDeBaixa.Valor = pagamentoDeTitulo.ValorBaixaProvisaoJuros;
                lancamentoDeBaixa.Partidas = new BindingList<LancamentoContabilBO.Partida>();
                lancamentosDeBaixa.Add(lancamentoDeBaixa);

                // Only the provision's credit lines are mirrored; each becomes a debit on the same
                // account, cost center, business unit and client or supplier.
                foreach (var partidaDoLancamentoDeBaixa in provisaoDeJuros.Partidas)
                {
                    if (partidaDoLancamentoDeBaixa.ValorCredito != null)
                    {
                        var debito = new LancamentoContabilBO.Partida();
                        debito.IdCentroDeCustos = partidaDoLancamentoDeBaixa.IdCentroDeCustos;
                        // A missing client or supplier id is written as 0 rather than left null.
                        debito.IdClienteFornecedor = partidaDoLancamentoDeBaixa.IdClienteFornecedor.HasValue
                            ? partidaDoLancamentoDeBaixa.IdClienteFornecedor.Value : 0;
                        debito.IdContaContabil = partidaDoLancamentoDeBaixa.IdContaContabil;
                        debito.IdUnidadeDeNegocios = partidaDoLancamentoDeBaixa.IdUnidadeDeNegocios;
                        debito.Quantidade = partidaDoLancamentoDeBaixa.Quantidade;
                        // Each debit is the provision credit's share of the provision value times
                        // the amount written off, rounded on its own: credits of 200 and 100 on a
                        // provision of 300 with 150 written off give debits of 100.00 and 50.00.
                        debito.ValorDebito = Decimal.Round(partidaDoLancamentoDeBaixa.ValorCredito.Value / provisaoDeJuros.Valor.Value * pagamentoDeTitulo.ValorBaixaProvisaoJuros, 2);
                        lancamentoDeBaixa.Partidas.Add(debito);
                    }
                }

                // The credit goes to the account of the first provision line that has a debit; any
                // further debit lines are not consulted.
                var partidaDoDebitoDaProvisao = provisaoDeJuros.Partidas
                    .Where(partida => partida.ValorDebito.HasValue)
                    .FirstOrDefault();

                if (partidaDoDebitoDaProvisao == null)
                    throw new Exception(String.Format("O débito contábil da provisão de juros do título {0} não foi encontrado!", titulo.Id));

                // This credit is the unrounded amount written off, on the account only, with no
                // cost center.
                var credito = new LancamentoContabilBO.Partida();
                credito.IdContaContabil = partidaDoDebitoDaProvisao.IdContaContabil;
                credito.ValorCredito = pagamentoDeTitulo.ValorBaixaProvisaoJuros;
                lancamentoDeBaixa.Partidas.Add(credito);
            }

            return lancamentosDeBaixa;
        }

        /// <summary>
        /// Builds a single entry for the whole financial movement: for each title paid, debits the
        /// principal across its accounting provisions and posts fines, interest, other additions,
        /// exchange variation and discounts to their classifications, then credits the bank account
        /// and merges lines that share account, client and cost center.
        /// </summary>
        public Domain.bo.LancamentoContabilBO CriaBaixaDeContasAPagar(MovimentacaoFinanceiraBO movimentacao, 
            IEnumerable<Domain.entity.ContaAPagar> titulosPagos, 
            IEnumerable<ViewProvisaoContabilDeContaAPagar> provisoes,
            IEnumerable<CentroDeCusto> centrosDeCustos,
            PagamentoDeTitulosBO.ClassificacaoContabil classificacaoDesconto,
            PagamentoDeTitulosBO.ClassificacaoContabil classificacaoMulta,
            PagamentoDeTitulosBO.ClassificacaoContabil classificacaoJuros,
            PagamentoDeTitulosBO.ClassificacaoContabil classificacaoOutrosAcrescimos,
            PagamentoDeTitulosBO.ClassificacaoContabil classificacaoVariacaoCambial
        )
        {
            var titulosPorId = titulosPagos.ToDictionary(t => t.Id);
            var centrosDeCustosPorId = centrosDeCustos.ToDictionary(c => c.Id);
            // ToLookup allows several provisions per title, and indexing a missing key yields an
            // empty sequence instead of throwing.
            var provisoesPorIdContaAPagar = provisoes.ToLookup(p => p.IdContaAPagar);

            var lancamento = new LancamentoContabilBO();
            lancamento.DataReferencia = movimentacao.Data;
            lancamento.Historico = movimentacao.Descricao;
            lancamento.IdAnoAgricola = movimentacao.IdAnoAgricola;
            lancamento.IdEmpresa = movimentacao.IdEmpresa;
            lancamento.IdOrigem = movimentacao.Id;
            lancamento.NumeroDocumento = movimentacao.NumeroDoDocumento;
            lancamento.Origem = "MovimentacaoFinanceira";
            lancamento.Partidas = new BindingList<LancamentoContabilBO.Partida>();

            foreach (var pagamentoDeTitulo in movimentacao.PagamentosDeTitulos)
            {
                if (!titulosPorId.ContainsKey(pagamentoDeTitulo.IdContaAPagar))
                    throw new Exception(String.Format("Título {0} não localizado!", pagamentoDeTitulo.IdContaAPagar));

                var titulo = titulosPorId[pagamentoDeTitulo.IdContaAPagar];

                // Only titles with a positive ValorPrincipal must have provisions; others may pass
                // with none and then have a total of zero.
                if (titulo.ValorPrincipal > 0 && !provisoesPorIdContaAPagar.Contains(pagamentoDeTitulo.IdContaAPagar))
                    throw new Exception(String.Format("O título {0} não foi provisionado na contabilidade!", pagamentoDeTitulo.IdContaAPagar));

                var provisoesDoTitulo = provisoesPorIdContaAPagar[pagamentoDeTitulo.IdContaAPagar].ToList();
                var totalDasProvisoes = provisoesDoTitulo.Select(p => p.Valor).Sum();

                // With no provisions the total is zero, so any payment with a positive principal
                // fails here; this also keeps the divisor on the split below positive whenever
                // that split runs.
                if (totalDasProvisoes < pagamentoDeTitulo.ValorPrincipal)
                    throw new Exception(String.Format("Valor provisionado na contabilidade para o título {0} é insuficiente!", pagamentoDeTitulo.IdContaAPagar));

                // A payment with zero or negative principal adds no provision debits but still
                // posts its additions and discounts below.
                if (pagamentoDeTitulo.ValorPrincipal > 0)
                {
                    // This local list holds only this title's principal lines, so AjustaDebitos
                    // works on them and not on lines from other titles already in the entry.
                    var partidas = new List<LancamentoContabilBO.Partida>();

                    foreach (var provisao in provisoesDoTitulo)
                    {
                        var partida = new LancamentoContabilBO.Partida();
                        partida.IdCentroDeCustos = provisao.IdCentroDeCusto;
                        partida.IdClienteFornecedor = provisao.IdClienteFornecedor;
                        partida.IdContaContabil = provisao.IdContaContabil;
                        partida.IdUnidadeDeNegocios = provisao.IdUnidadeDeNegocio;
                        // Each provision gets its share of the principal paid: provisions of 60
                        // and 40 with 50 paid give debits of 30.00 and 20.00.
                        partida.ValorDebito = Decimal.Round(provisao.Valor / totalDasProvisoes * pagamentoDeTitulo.ValorPrincipal, 2);
                        lancamento.Partidas.Add(partida);
                        partidas.Add(partida);
                    }

                    // The lines are shared with lancamento.Partidas, so changes AjustaDebitos
                    // makes to them also show in the entry.
                    new LancamentoContabilFacilities().AjustaDebitos(partidas, pagamentoDeTitulo.ValorPrincipal);
                }

                // DÉBITOS DE ACRÉSCIMOS E DESCONTOS

                if (pagamentoDeTitulo.ValorDaMulta != 0)
                {
                    var partidaDebito = new LancamentoContabilBO.Partida();
                    partidaDebito.IdContaContabil = classificacaoMulta.IdConta;
                    partidaDebito.IdCentroDeCustos = classificacaoMulta.IdCentroDeCusto;
                    // The business unit comes from the classification's cost center when that
                    // center is among the passed centrosDeCustos; otherwise the classification's
                    // own unit is used. The same choice repeats for every addition and discount
                    // below.
                    partidaDebito.IdUnidadeDeNegocios =
                        partidaDebito.IdCentroDeCustos.HasValue && centrosDeCustosPorId.ContainsKey(partidaDebito.IdCentroDeCustos.Value)
                            ? centrosDeCustosPorId[partidaDebito.IdCentroDeCustos.Value].IdUnidade
                            : classificacaoMulta.IdUnidadeDeNegocio;
                    partidaDebito.ValorDebito = pagamentoDeTitulo.ValorDaMulta;
                    lancamento.Partidas.Add(partidaDebito);
                }
                // Like the fine, interest is posted as a debit whenever nonzero, so a negative
                // value becomes a negative debit.
                if (pagamentoDeTitulo.ValorDosJuros != 0)
                {
                    var partidaDebito = new LancamentoContabilBO.Partida();
                    partidaDebito.IdContaContabil = classificacaoJuros.IdConta;
                    partidaDebito.IdCentroDeCustos = classificacaoJuros.IdCentroDeCusto;
                    partidaDebito.IdUnidadeDeNegocios =
                        partidaDebito.IdCentroDeCustos.HasValue && centrosDeCustosPorId.ContainsKey(partidaDebito.IdCentroDeCustos.Value)
                            ? centrosDeCustosPorId[partidaDebito.IdCentroDeCustos.Value].IdUnidade
                            : classificacaoJuros.IdUnidadeDeNegocio;
                    partidaDebito.ValorDebito = pagamentoDeTitulo.ValorDosJuros;
                    lancamento.Partidas.Add(partidaDebito);
                }
                if (pagamentoDeTitulo.ValorDeOutrosAcrescimos != 0)
                {
                    var partidaDebito = new LancamentoContabilBO.Partida();
                    partidaDebito.IdContaContabil = classificacaoOutrosAcrescimos.IdConta;
                    partidaDebito.IdCentroDeCustos = classificacaoOutrosAcrescimos.IdCentroDeCusto;
                    partidaDebito.IdUnidadeDeNegocios =
                        partidaDebito.IdCentroDeCustos.HasValue && centrosDeCustosPorId.ContainsKey(partidaDebito.IdCentroDeCustos.Value)
                            ? centrosDeCustosPorId[partidaDebito.IdCentroDeCustos.Value].IdUnidade
                            : classificacaoOutrosAcrescimos.IdUnidadeDeNegocio;
                    partidaDebito.ValorDebito = pagamentoDeTitulo.ValorDeOutrosAcrescimos;
                    lancamento.Partidas.Add(partidaDebito);
                }
                // Exchange variation is split by sign: a positive value is a debit here, a
                // negative one becomes a credit further below on the same classification.
                if (pagamentoDeTitulo.ValorDaVariacaoCambial > 0)
                {
                    var partidaDebito = new LancamentoContabilBO.Partida();
                    partidaDebito.IdContaContabil = classificacaoVariacaoCambial.IdConta;
                    partidaDebito.IdCentroDeCustos = classificacaoVariacaoCambial.IdCentroDeCusto;
                    partidaDebito.IdUnidadeDeNegocios =
                        partidaDebito.IdCentroDeCustos.HasValue && centrosDeCustosPorId.ContainsKey(partidaDebito.IdCentroDeCustos.Value)
                            ? centrosDeCustosPorId[partidaDebito.IdCentroDeCustos.Value].IdUnidade
                            : classificacaoVariacaoCambial.IdUnidadeDeNegocio;
                    partidaDebito.ValorDebito = pagamentoDeTitulo.ValorDaVariacaoCambial;
                    lancamento.Partidas.Add(partidaDebito);
                }

                // CRÉDITOS DE ACRÉSCIMOS E DESCONTOS

                if (pagamentoDeTitulo.ValorDosDescontos != 0)
                {
                    // Discounts are the only classification posted as a credit regardless of sign.
                    var partidaCredito = new LancamentoContabilBO.Partida();
                    partidaCredito.IdContaContabil = classificacaoDesconto.IdConta;
                    partidaCredito.IdCentroDeCustos = classificacaoDesconto.IdCentroDeCusto;
                    partidaCredito.IdUnidadeDeNegocios =
                        partidaCredito.IdCentroDeCustos.HasValue && centrosDeCustosPorId.ContainsKey(partidaCredito.IdCentroDeCustos.Value)
                            ? centrosDeCustosPorId[partidaCredito.IdCentroDeCustos.Value].IdUnidade
                            : classificacaoDesconto.IdUnidadeDeNegocio;
                    partidaCredito.ValorCredito = pagamentoDeTitulo.ValorDosDescontos;
                    lancamento.Partidas.Add(partidaCredito);
                }
              
                // VARIAÇÃO CAMBIAL NEGATIVA
                if (pagamentoDeTitulo.ValorDaVariacaoCambial < 0)
                {
                    var partidaCredito = new LancamentoContabilBO.Partida();
                    partidaCredito.IdContaContabil = classificacaoVariacaoCambial.IdConta;
                    partidaCredito.IdCentroDeCustos = classificacaoVariacaoCambial.IdCentroDeCusto;
                    partidaCredito.IdUnidadeDeNegocios =
                        partidaCredito.IdCentroDeCustos.HasValue && centrosDeCustosPorId.ContainsKey(partidaCredito.IdCentroDeCustos.Value)
                            ? centrosDeCustosPorId[partidaCredito.IdCentroDeCustos.Value].IdUnidade
                            : classificacaoVariacaoCambial.IdUnidadeDeNegocio;
                    // The negative variation is negated so the credit is positive: a variation of
                    // -12.50 gives a credit of 12.50.
                    partidaCredito.ValorCredito = -pagamentoDeTitulo.ValorDaVariacaoCambial;
                    lancamento.Partidas.Add(partidaCredito);
                }
            }

            // CRÉDITO DA CONTA BANCÁRIA
            if (movimentacao.Valor > 0)
            {
                var partidaDebito = new LancamentoContabilBO.Partida();
                // Nullable .Value throws InvalidOperationException when the bank account has no
                // accounting account.
                partidaDebito.IdContaContabil = movimentacao.ContaCorrente.IdContaContabil.Value;
                // The bank is credited with the movement's value, which is posted only when
                // positive.
                partidaDebito.ValorCredito = movimentacao.Valor;
                lancamento.Partidas.Add(partidaDebito);
            }

            // CONSOLIDA AS PARTIDAS COM A MESMA CONTA, CLIENTE E CENTRO DE CUSTO
            var todasAsPartidas = new List<LancamentoContabilBO.Partida>();
            // The lines are copied first because Partidas is cleared next; ConsolidaPartidas reads
            // from the copy and writes the merged lines back into the emptied list.
            todasAsPartidas.AddRange(lancamento.Partidas);
            lancamento.Partidas.Clear();
            new LancamentoContabilFacilities().ConsolidaPartidas(lancamento.Partidas, todasAsPartidas);

            // The entry value is computed after consolidation, from the debit side of the merged
            // lines.
            lancamento.Valor = lancamento.Debitos.Sum(d => d.ValorDebito.Value);

            return lancamento;
        }

        /// <summary>
        /// Builds the closing entry for a fiscal year: every account movement is reversed, debit
        /// balances as credits and credit balances as debits, and the profit and loss account takes
        /// the opposite totals so each side balances.
        /// </summary>
        public Domain.bo.LancamentoContabilBO CriaEncerramentoDeExercicio(
            DateTime dataReferencia,
            AnoAgricolaBO anoAgricolaBO,
            Int32 idEmpresa,
            Domain.dto.ContaContabilDTO contaDeLucrosEPrejuizos,
            List<Domain.dto.MovimentoContabilDTO> movimentos)
        {
            // Both totals include every movement, so an account with values on both sides counts
            // in each total.
            var debitos = movimentos.Sum(m => m.ValorDebito);
            var creditos = movimentos.Sum(m => m.ValorCredito);

            var lancamento = new LancamentoContabilBO();
            // SpecifyKind only relabels the midnight value as UTC; the clock time is not
            // converted.
            lancamento.DataReferencia = DateTime.SpecifyKind(dataReferencia.Date, DateTimeKind.Utc);
            lancamento.Historico = String.Format("ENCERRAMENTO DO EXERCÍCIO {0}", anoAgricolaBO.AnoFormatado);
            lancamento.IdAnoAgricola = anoAgricolaBO.Id;
            lancamento.IdEmpresa = idEmpresa;
            // IdOrigem holds the company id here, since the entry comes from no single source
            // record.
            lancamento.IdOrigem = idEmpresa;
            lancamento.Origem = "EncerramentoDeExercicio";
            lancamento.IsTransferenciaDeSaldo = true;
            // The entry value is the sum of both sides: a debit balance of 500 on one account and
            // a credit balance of 800 on another give 1300.
            lancamento.Valor = debitos + creditos;

            foreach (var movimentoContabil in movimentos)
            {
                // A movement with both sides nonzero produces two lines, and a movement with both
                // zero produces none.
                if (movimentoContabil.ValorCredito != 0)
                {
                    var debito = new LancamentoContabilBO.Partida();
                    debito.IdContaContabil = movimentoContabil.IdConta;
                    debito.CodigoReduzidoDaContaContabil = movimentoContabil.CodigoReduzidoDaConta;
                    debito.NomeDaContaContabil = string.Format("{0} - {1}", movimentoContabil.CodigoReduzidoDaConta, movimentoContabil.NomeDaConta);
                    debito.ValorDebito = movimentoContabil.ValorCredito;
                    lancamento.Partidas.Add(debito);
                }

                if (movimentoContabil.ValorDebito != 0)
                {
                    var credito = new LancamentoContabilBO.Partida();
                    credito.IdContaContabil = movimentoContabil.IdConta;
                    credito.CodigoReduzidoDaContaContabil = movimentoContabil.CodigoReduzidoDaConta;
                    credito.NomeDaContaContabil = string.Format("{0} - {1}", movimentoContabil.CodigoReduzidoDaConta, movimentoContabil.NomeDaConta);
                    credito.ValorCredito = movimentoContabil.ValorDebito;
                    lancamento.Partidas.Add(credito);
                }
            }

            // With the example above, the reversal credits total 500 and are matched by this 500
            // debit on profit and loss, while the 800 credit below matches the 800 reversal debit,
            // leaving 1300 on each side.
            if (debitos != 0)
            {
                var debito = new LancamentoContabilBO.Partida();
                debito.IdContaContabil = contaDeLucrosEPrejuizos.Id;
                debito.CodigoReduzidoDaContaContabil = contaDeLucrosEPrejuizos.CodigoReduzido;
                debito.NomeDaContaContabil = string.Format("{0} - {1}", contaDeLucrosEPrejuizos.CodigoReduzido, contaDeLucrosEPrejuizos.Nome);
                debito.ValorDebito = debitos;
                lancamento.Partidas.Add(debito);
            }

            // Each side of profit and loss is posted only when nonzero, so an account with no
            // credits adds no zero-value credit line.
            if (creditos != 0)
            {
                var credito = new LancamentoContabilBO.Partida();
                credito.IdContaContabil = contaDeLucrosEPrejuizos.Id;
                credito.CodigoReduzidoDaContaContabil = contaDeLucrosEPrejuizos.CodigoReduzido;
                credito.NomeDaContaContabil = string.Format("{0} - {1}", contaDeLucrosEPrejuizos.CodigoReduzido, contaDeLucrosEPrejuizos.Nome);
                credito.ValorCredito = creditos;
                lancamento.Partidas.Add(credito);
            }

            return lancamento;
        }
    }
}
