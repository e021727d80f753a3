/*
 * Builds a financial balance report for a set of companies over a date period. MontaBalanco first
 * gets an empty report skeleton from inicializa, then fills four sections from LINQ queries on Db:
 * per-checking-account balances, cash generation grouped by accounting group, receivables, and
 * short- and long-term payables. Each opening balance is the net of everything from the earliest
 * SQL Server datetime up to the day before the period starts, while period figures cover the start
 * through the end date inclusive. Calcula runs last, after every item is filled, and the fixed
 * list positions it and the loaders use are laid down by inicializa.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using Domain.bo;
using BusinessObjects.repository;
using Domain.dto;
using System.Linq.Expressions;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public class BalancoFinanceiroBuilder : BuilderBase
    {
        /// <summary>
        /// Ids of allowed checking accounts whose TipoDeConta is not "PASSIVO"; each read runs a
        /// fresh repository lookup and builds a new list.
        /// </summary>
        private List<int> idsDasContasCorrentesPermitidas
        {
            get 
            {
                return new ContaCorrenteRepository().ListaContasPermitidas().Where(c => c.TipoDeConta != "PASSIVO").Select(c => c.Id).ToList();
            }
        }

        /// <summary>
        /// Parent id of the account parametrized as "CONTA_CONTABIL_TRANSFERENCIAS", or 0 when that
        /// account is not found or has no parent; cash-generation groups with this id are
        /// relabelled as transfers.
        /// </summary>
        private int idGrupoTransitorio
        {
            get
            {
                var conta = new ContaContabilRepository().ConsultaContaParametrizada("CONTA_CONTABIL_TRANSFERENCIAS");
                if (conta != null && conta.IdContaMae != null)
                    return conta.IdContaMae.Value;
                return 0;
            }
        }

        /// <summary>
        /// Order matters: inicializa must run first, because the receivable and payable items are
        /// reached by fixed positions [0] and [1] in the lists it creates.
        /// </summary>
        public BalancoFinanceiroBO MontaBalanco(FiltroDoBalancoFinanceiroDTO filtro)
        {
            var balanco = inicializa();
            // This list still includes "PASSIVO" accounts, but the movement queries filter them
            // out, so they find no movements and carregaBalancoPorContaCorrente skips them.
            var listaDasContasCorrentes = new ContaCorrenteRepository().ListaContasPermitidas().OrderBy(c => c.Nome).ToList();
            var idsEmpresas = filtro.IdsEmpresas;

            // The prior window runs from SqlDateTime.MinValue to the day before DataInicial.
            // Netting all of its movements gives each account's opening balance, with no stored
            // balance needed.
            var queryMovimentosAnteriores = recuperaMovimentoPorContaCorrente(idsEmpresas, SqlDateTime.MinValue.Value, filtro.Periodo.DataInicial.AddDays(-1));
            var queryMovimentosDoPeriodo = recuperaMovimentoPorContaCorrente(filtro.IdsEmpresas, filtro.Periodo.DataInicial, filtro.Periodo.DataFinal);
            carregaBalancoPorContaCorrente(balanco.ContasCorrentes, listaDasContasCorrentes, queryMovimentosAnteriores, queryMovimentosDoPeriodo);

            // Cash generation uses only the period window, so it has no opening balance.
            var queryItensDeGeracaoDeCaixa = recuperaGeracaoDeCaixaPorContaContabil(filtro.IdsEmpresas, filtro.Periodo.DataInicial, filtro.Periodo.DataFinal);
            carregaGeracaoDeCaixaPorContaContabil(balanco.GeracaoDeCaixaPorContaContabil, queryItensDeGeracaoDeCaixa);

            // The opening receivable balance is titles issued before the period minus receipts
            // before it. For example, 1000 issued and 400 received gives 600.
            var itemDeBalancoContasAReceber = balanco.ContasAReceber.Movimentos[0];
            itemDeBalancoContasAReceber.SaldoInicial =
                recuperaEntradasDeContasAReceber(filtro.IdsEmpresas, SqlDateTime.MinValue.Value, filtro.Periodo.DataInicial.AddDays(-1)) -
                recuperaBaixasDeContasAReceber(filtro.IdsEmpresas, SqlDateTime.MinValue.Value, filtro.Periodo.DataInicial.AddDays(-1));
            // Period issuances count as inflows and period receipts as outflows of the single
            // receivables item.
            balanco.ContasAReceber.Movimentos[0].Entradas =
                recuperaEntradasDeContasAReceber(filtro.IdsEmpresas, filtro.Periodo.DataInicial, filtro.Periodo.DataFinal);
            balanco.ContasAReceber.Movimentos[0].Saidas =
                recuperaBaixasDeContasAReceber(filtro.IdsEmpresas, filtro.Periodo.DataInicial, filtro.Periodo.DataFinal);

            // Passing false selects payables due no later than 365 days after the window's end
            // date.
            var itemDeBalancoContasAPagarCurtoPrazo = balanco.ContasAPagar.Movimentos[0];
            itemDeBalancoContasAPagarCurtoPrazo.SaldoInicial =
                recuperaEntradasDeContasAPagar(idsEmpresas, SqlDateTime.MinValue.Value, filtro.Periodo.DataInicial.AddDays(-1), false) -
                recuperaBaixasDeContasAPagar(idsEmpresas, SqlDateTime.MinValue.Value, filtro.Periodo.DataInicial.AddDays(-1), false);
            balanco.ContasAPagar.Movimentos[0].Entradas =
                recuperaEntradasDeContasAPagar(filtro.IdsEmpresas, filtro.Periodo.DataInicial, filtro.Periodo.DataFinal, false);
            balanco.ContasAPagar.Movimentos[0].Saidas =
                recuperaBaixasDeContasAPagar(filtro.IdsEmpresas, filtro.Periodo.DataInicial, filtro.Periodo.DataFinal, false);

            // Passing true selects payables due more than 365 days after the window's end date.
            // Item [1] is the second one inicializa adds.
            var itemDeBalancoContasAPagarLongoPrazo = balanco.ContasAPagar.Movimentos[1];
            itemDeBalancoContasAPagarLongoPrazo.SaldoInicial =
                recuperaEntradasDeContasAPagar(idsEmpresas, SqlDateTime.MinValue.Value, filtro.Periodo.DataInicial.AddDays(-1), true) -
                recuperaBaixasDeContasAPagar(idsEmpresas, SqlDateTime.MinValue.Value, filtro.Periodo.DataInicial.AddDays(-1), true);
            balanco.ContasAPagar.Movimentos[1].Entradas =
                recuperaEntradasDeContasAPagar(filtro.IdsEmpresas, filtro.Periodo.DataInicial, filtro.Periodo.DataFinal, true);
            balanco.ContasAPagar.Movimentos[1].Saidas =
                recuperaBaixasDeContasAPagar(filtro.IdsEmpresas, filtro.Periodo.DataInicial, filtro.Periodo.DataFinal, true);

            // Totals are derived here from the items filled above, so it must be called after all
            // of them are set.
            balanco.Calcula();
            return balanco;
        }

        /// <summary>
        /// Creates the empty report. The order of additions is relied on later: Grupos[0] is
        /// ENTRADAS and Grupos[1] is SAÍDAS, and ContasAPagar.Movimentos[0] is short term and [1]
        /// is long term.
        /// </summary>
        private BalancoFinanceiroBO inicializa()
        {
            var financeiro = new BalancoFinanceiroBO();

            financeiro.ContasCorrentes = new BalancoFinanceiroBO.Balanco();
            financeiro.ContasCorrentes.Movimentos = new List<BalancoFinanceiroBO.ItemDeBalanco>();
            financeiro.ContasCorrentes.Sumario = new BalancoFinanceiroBO.ItemDeBalanco { Nome = "TOTAL" };

            financeiro.GeracaoDeCaixaPorContaContabil = new BalancoFinanceiroBO.GeracaoDeCaixa();
            financeiro.GeracaoDeCaixaPorContaContabil.Grupos = new List<BalancoFinanceiroBO.GrupoDeGeracaoDeCaixa>();
            financeiro.GeracaoDeCaixaPorContaContabil.Grupos.Add(
                new BalancoFinanceiroBO.GrupoDeGeracaoDeCaixa
                {
                    Nome = "ENTRADAS",
                    Natureza = "ENTRADA",
                    Itens = new List<BalancoFinanceiroBO.ItemDeGeracaoDeCaixa>()
                });
            financeiro.GeracaoDeCaixaPorContaContabil.Grupos.Add(
                new BalancoFinanceiroBO.GrupoDeGeracaoDeCaixa
                {
                    Nome = "SAÍDAS",
                    Natureza = "SAIDA",
                    Itens = new List<BalancoFinanceiroBO.ItemDeGeracaoDeCaixa>()
                });
            financeiro.GeracaoDeCaixaPorContaContabil.Resultado = new BalancoFinanceiroBO.ItemDeGeracaoDeCaixa { Nome = "GERAÇÃO DE CAIXA" };

            financeiro.ContasAReceber = new BalancoFinanceiroBO.Balanco();
            financeiro.ContasAReceber.Movimentos = new List<BalancoFinanceiroBO.ItemDeBalanco>();
            financeiro.ContasAReceber.Movimentos.Add(new BalancoFinanceiroBO.ItemDeBalanco { Nome = "CONTAS A RECEBER" });

            financeiro.ContasAPagar = new BalancoFinanceiroBO.Balanco();
            financeiro.ContasAPagar.Movimentos = new List<BalancoFinanceiroBO.ItemDeBalanco>();
            financeiro.ContasAPagar.Movimentos.Add(new BalancoFinanceiroBO.ItemDeBalanco { Nome = "CONTAS A PAGAR CURTO PRAZO" });
            financeiro.ContasAPagar.Movimentos.Add(new BalancoFinanceiroBO.ItemDeBalanco { Nome = "CONTAS A PAGAR LONGO PRAZO" });
            financeiro.ContasAPagar.Sumario = new BalancoFinanceiroBO.ItemDeBalanco { Nome = "TOTAL" };

            return financeiro;
        }

        /// <summary>
        /// Runs both queries once into dictionaries keyed by account id, then walks the accounts in
        /// name order so the report follows that order. Ids are unique because the queries group by
        /// account id.
        /// </summary>
        private void carregaBalancoPorContaCorrente(BalancoFinanceiroBO.Balanco balancoPorContaCorrente,
                                                    IEnumerable<ContaCorrenteBO> contasCorrentes,
                                                    IQueryable<BalancoFinanceiroBO.ItemDeBalanco> queryMovimentosAnteriores,
                                                    IQueryable<BalancoFinanceiroBO.ItemDeBalanco> queryMovimentosDoPeriodo)
        {
            var movimentosAnteriores = queryMovimentosAnteriores.ToDictionary(m => m.Id);
            var movimentosDoPeriodo = queryMovimentosDoPeriodo.ToDictionary(m => m.Id);
            foreach (var contaCorrente in contasCorrentes)
            {
                // An account missing from a window is treated as having no movements in it, so its
                // values become zero.
                var movimentoAnterior = movimentosAnteriores.ContainsKey(contaCorrente.Id) ? movimentosAnteriores[contaCorrente.Id] : null;
                var movimentosDoPerido = movimentosDoPeriodo.ContainsKey(contaCorrente.Id) ? movimentosDoPeriodo[contaCorrente.Id] : null;
                // Accounts with no movement in either window get no row.
                if (movimentoAnterior != null || movimentosDoPerido != null)
                {
                    var item = new BalancoFinanceiroBO.ItemDeBalanco();
                    item.Id = contaCorrente.Id;
                    item.Nome = contaCorrente.Nome;
                    // Opening balance is prior inflows minus prior outflows. For example, 500 in
                    // and 200 out before the period gives 300.
                    item.SaldoInicial = movimentoAnterior == null ? 0 : movimentoAnterior.Entradas - movimentoAnterior.Saidas;
                    item.Entradas = movimentosDoPerido == null ? 0 : movimentosDoPerido.Entradas;
                    item.Saidas = movimentosDoPerido == null ? 0 : movimentosDoPerido.Saidas;
                    // A row is kept if any figure is non-zero. Movements that net to zero still
                    // count, because Entradas and Saidas stay non-zero.
                    if (item.SaldoInicial != 0 || item.Entradas != 0 || item.Saidas != 0)
                    {
                        balancoPorContaCorrente.Movimentos.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Materialises the grouped query and distributes its items by nature.
        /// </summary>
        private void carregaGeracaoDeCaixaPorContaContabil(BalancoFinanceiroBO.GeracaoDeCaixa geracaoDeCaixa,
                                                            IQueryable<BalancoFinanceiroBO.ItemDeGeracaoDeCaixa> queryItensDeGeracaoDeCaixa)
        {
            var itens = queryItensDeGeracaoDeCaixa.ToList();
            foreach (var item in itens)
            {
                // Any nature other than exactly "ENTRADA" lands in the SAÍDAS group.
                var grupo = item.Natureza == "ENTRADA" ? geracaoDeCaixa.Grupos[0] : geracaoDeCaixa.Grupos[1];
                grupo.Itens.Add(item);
            }
        }

        /// <summary>
        /// Returns a deferred query; it runs only when the caller enumerates it (ToDictionary in
        /// carregaBalancoPorContaCorrente). Movements are filtered by the company of the joined
        /// checking account and by allowed account ids, with both date bounds inclusive.
        /// </summary>
        private IQueryable<BalancoFinanceiroBO.ItemDeBalanco> recuperaMovimentoPorContaCorrente(List<int> idsEmpresas, DateTime dataInicial, DateTime dataFinal)
        {
            var queryList = from movimento in Db.GetTable<MovimentacaoFinanceira>()
                            join contaCorrente in Db.GetTable<ContaCorrente>()
                            on movimento.IdContaCorrente equals contaCorrente.Id
                            where idsEmpresas.Contains(contaCorrente.IdEmpresa) && idsDasContasCorrentesPermitidas.Contains(movimento.IdContaCorrente) &&
                                movimento.Data >= dataInicial && movimento.Data <= dataFinal
                            group movimento by new { movimento.IdContaCorrente, contaCorrente.Nome } into grupo
                            select new BalancoFinanceiroBO.ItemDeBalanco
                                       {
                                           // Each group is one checking account, with inflows and
                                           // outflows summed separately by Natureza. A movement of
                                           // any other nature adds 0 to both.
                                           Id = grupo.Key.IdContaCorrente,
                                           Nome = grupo.Key.Nome,
                                           Entradas = grupo.Sum(m => m.Natureza == "ENTRADA" ? m.Valor : 0),
                                           Saidas = grupo.Sum(m => m.Natureza == "SAIDA" ? m.Valor : 0)
                                       };
            return queryList;
        }

        /// <summary>
        /// Reads the transfer group id once into a local, so the repository lookup happens once per
        /// call rather than inside the query expression.
        /// </summary>
        private IQueryable<BalancoFinanceiroBO.ItemDeGeracaoDeCaixa> recuperaGeracaoDeCaixaPorContaContabil(List<int> idsEmpresas, DateTime dataInicial, DateTime dataFinal)
        {
            var idTransitoria = idGrupoTransitorio;
            // Rows are filtered by company, allowed checking account and inclusive dates, then
            // grouped by nature and accounting group. The same group can therefore yield one entry
            // item and one exit item.
            var queryList = from geracaoDeCaixa in Db.GetTable<ViewGeracaoDeCaixa>()
                            where idsEmpresas.Contains(geracaoDeCaixa.IdEmpresa) && idsDasContasCorrentesPermitidas.Contains(geracaoDeCaixa.IdContaCorrente) &&
                                geracaoDeCaixa.Data >= dataInicial && geracaoDeCaixa.Data <= dataFinal
                            group geracaoDeCaixa by new {
                                geracaoDeCaixa.Natureza,
                                geracaoDeCaixa.IdGrupoContabil,
                                NomeDoGrupoContabil = geracaoDeCaixa.NomeDoGrupoContabil
                            } into grupo
                            select new BalancoFinanceiroBO.ItemDeGeracaoDeCaixa
                                {
                                    Natureza = grupo.Key.Natureza,
                                    IdGrupo = grupo.Key.IdGrupoContabil,
                                    Nome = grupo.Key.IdGrupoContabil == idTransitoria ? "TRANSFERÊNCIAS" : grupo.Key.NomeDoGrupoContabil,
                                    Valor = grupo.Sum(g => g.Valor)
                                };
            return queryList;
        }

        /// <summary>
        /// Sums the principal of receivables of type "Titulo" whose issue date falls in the window.
        /// The window is selected by issue date, not due date.
        /// </summary>
        private decimal recuperaEntradasDeContasAReceber(List<int> idsEmpresas, DateTime dataInicial, DateTime dataFinal)
        {
            var query = (from contaAReceber in Db.GetTable<ContaAReceber>()
                         where idsEmpresas.Contains(contaAReceber.IdEmpresa) &&
                            contaAReceber.DataEmissao >= dataInicial && contaAReceber.DataEmissao <= dataFinal && 
                            contaAReceber.Tipo == "Titulo"
                         select contaAReceber.ValorPrincipal);
            // In LINQ to SQL, a SUM over no rows comes back as NULL, and materialising it as a
            // non-nullable decimal throws InvalidOperationException (Mono: a plain Exception). An empty set therefore counts
            // as 0.
            try
            {
                return query.Sum();
            }
            catch (Exception e) when (e is InvalidOperationException || e.GetType() == typeof(Exception))
            {
                return 0;
            }
        }

        /// <summary>
        /// Sums received principal by receipt date. Company filtering comes from the joined
        /// receivable, since the receipt row is not filtered by company itself.
        /// </summary>
        private decimal recuperaBaixasDeContasAReceber(List<int> idsEmpresas, DateTime dataInicial, DateTime dataFinal)
        {
            var queryList = (from recebimento in Db.GetTable<RecebimentoDeTitulo>()
                             join contaAReceber in Db.GetTable<ContaAReceber>()
                             on recebimento.IdContaAReceber equals contaAReceber.Id
                             where idsEmpresas.Contains(contaAReceber.IdEmpresa) &&
                                recebimento.DataRecebimento >= dataInicial && recebimento.DataRecebimento <= dataFinal
                             select recebimento.ValorPrincipal);
            // The same empty-sum handling as for issued receivables, so a window with no receipts
            // yields 0.
            try
            {
                return queryList.Sum();
            }
            catch (Exception e) when (e is InvalidOperationException || e.GetType() == typeof(Exception))
            {
                return 0;
            }
        }

        /// <summary>
        /// The short/long cut-off is measured from dataFinal, not from today. With dataFinal D, a
        /// payable due D+365 is short term and one due D+366 is long term. For opening balances, D
        /// is the day before the period starts.
        /// </summary>
        private decimal recuperaEntradasDeContasAPagar(List<int> idsEmpresas, DateTime dataInicial, DateTime dataFinal, bool isLongoPrazo)
        {
            DateTime dataVencimento = dataFinal.AddDays(365);
            var query = (from contaAPagar in Db.GetTable<ContaAPagar>()
                         where idsEmpresas.Contains(contaAPagar.IdEmpresa) &&
                            contaAPagar.DataEmissao >= dataInicial && contaAPagar.DataEmissao <= dataFinal && 
                            contaAPagar.Tipo == "Titulo" &&
                    ((isLongoPrazo && contaAPagar.DataVencimento > dataVencimento) || (!isLongoPrazo && contaAPagar.DataVencimento <= dataVencimento))
                         select contaAPagar.ValorPrincipal);
            // An empty selection yields 0 here, for the same reason as in the receivables sums.
            try
            {
                return query.Sum();
            }
            catch (Exception e) when (e is InvalidOperationException || e.GetType() == typeof(Exception))
            {
                return 0;
            }
        }

        /// <summary>
        /// Payments are chosen by payment date, but the term split uses the payable's due date with
        /// the same 365-day cut-off as recuperaEntradasDeContasAPagar. That keeps a payable's
        /// issuance and its payments in the same bucket for a given window.
        /// </summary>
        private decimal recuperaBaixasDeContasAPagar(List<int> idsEmpresas, DateTime dataInicial, DateTime dataFinal, bool isLongoPrazo)
        {
            DateTime dataVencimento = dataFinal.AddDays(365);
            var queryList = (from pagamento in Db.GetTable<PagamentoDeTitulo>()
                             join contaAPagar in Db.GetTable<ContaAPagar>()
                             on pagamento.IdContaAPagar equals contaAPagar.Id
                             where idsEmpresas.Contains(contaAPagar.IdEmpresa) &&
                                pagamento.DataPagamento >= dataInicial && pagamento.DataPagamento <= dataFinal &&
                    ((isLongoPrazo && contaAPagar.DataVencimento > dataVencimento) || (!isLongoPrazo && contaAPagar.DataVencimento <= dataVencimento))
                             select pagamento.ValorPrincipal);
            // No payments in the window gives 0 rather than an error.
            try
            {
                return queryList.Sum();
            }
            catch (Exception e) when (e is InvalidOperationException || e.GetType() == typeof(Exception))
            {
                return 0;
            }
        }
    }
}
