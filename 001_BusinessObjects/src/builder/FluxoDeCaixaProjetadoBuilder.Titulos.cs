/*
 * Builds the level-3 rows of the projected cash flow for open receivables, open payables and
 * approved purchase-order instalments. Each builder runs one query up to the final date from
 * recuperaDataFinal, ordered by date and then name. Every result becomes a row with a new key from
 * recuperaChave, the given parentKey, a value array sized to the column count, and a description
 * of upper-cased name, document number and date. aplicaValor then places the remaining amount in a
 * column. Payables can also be reduced by the supplier advance balances in
 * saldosDeAdiantamentosAFornecedores, which this code lowers as it offsets them.
 */
using System;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class FluxoDeCaixaProjetadoBuilder
    {
        /// <summary>
        /// One row per receivable of the chosen companies and units with principal still to
        /// receive, placed by its cash-flow date up to the end of the table; overdue ones only
        /// when ConsiderarContasAReceberVencidas is set (aplicaValor puts them in the first
        /// column).
        /// </summary>
        private void montaContasAReceber(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro, int parentKey)
        {
            var dataFinal = this.recuperaDataFinal(fluxo);
            // The open balance is principal less principal received, and rows with nothing left
            // are skipped. IdsEmpresas must contain the company, so an empty list yields no rows.
            // Receivables with no business unit only appear when any unit is allowed.
            var query = (from conta in Db.GetTable<ContaAReceber>()
                         join cliente in Db.GetTable<ClienteFornecedorEntity>() on conta.IdCliente equals cliente.Id
                         where conta.ValorPrincipal - conta.ValorPrincipalRecebido > 0
                            && conta.DataFluxoDeCaixa <= dataFinal
                            && (filtro.ConsiderarContasAReceberVencidas || conta.DataFluxoDeCaixa >= DateTime.Today)
                            && filtro.IdsEmpresas.Contains(conta.IdEmpresa)
                            && (filtro.QualquerUnidadeDeNegocio || (conta.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(conta.IdUnidadeDeNegocio.Value)))
                         orderby conta.DataFluxoDeCaixa, cliente.Nome
                         select new
                         {
                             conta.Id,
                             NomeDoCliente = cliente.Nome,
                             conta.NumeroDocumento,
                             conta.DataFluxoDeCaixa,
                             Saldo = conta.ValorPrincipal - conta.ValorPrincipalRecebido
                         }).ToList();

            // Rows are appended in query order, so fluxo.Itens lists them by cash-flow date and
            // then client name.
            foreach (var c in query)
            {
                var item = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();
                item.Key = this.recuperaChave();
                item.ParentKey = parentKey;
                item.Nivel = 3;
                item.Tipo = "ContaAReceber";
                item.IdOrigem = c.Id;
                // One nullable slot per column, starting null; aplicaValor fills in the value.
                item.Valores = new decimal?[fluxo.NumeroDeColunas];
                // A null client name becomes empty before ToUpper. For name Silva and document 123
                // the text reads SILVA 123, followed by the date as dd/MM/yy.
                item.Descricao = string.Format("{0} {1} {2}", (c.NomeDoCliente ?? string.Empty).ToUpper(), c.NumeroDocumento, c.DataFluxoDeCaixa.ToString("dd/MM/yy"));
                this.aplicaValor(fluxo, item, c.DataFluxoDeCaixa, c.Saldo);
                item.IsCollapsed = false;
                fluxo.Itens.Add(item);
            }
        }

        /// <summary>
        /// One row per payable of the chosen companies and units with an amount still to pay,
        /// placed by its cash-flow date; overdue ones only when ConsiderarContasAPagarVencidas is
        /// set. When supplier advances are considered, each payable is reduced by what is left of
        /// its supplier's advance in the same company, which is used up in date order.
        /// </summary>
        private void montaContasAPagar(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro, int parentKey)
        {
            var dataFinal = this.recuperaDataFinal(fluxo);
            // Same filters as the receivables, applied to Valor less ValorPago, with
            // ConsiderarContasAPagarVencidas deciding whether overdue payables enter. Company and
            // supplier ids are kept for the advance key.
            var query = (from conta in Db.GetTable<ContaAPagar>()
                         join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on conta.IdFornecedor equals fornecedor.Id
                         where conta.Valor - conta.ValorPago > 0
                            && conta.DataFluxoDeCaixa <= dataFinal
                            && (filtro.ConsiderarContasAPagarVencidas || conta.DataFluxoDeCaixa >= DateTime.Today)
                            && filtro.IdsEmpresas.Contains(conta.IdEmpresa)
                            && (filtro.QualquerUnidadeDeNegocio || (conta.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(conta.IdUnidadeDeNegocio.Value)))
                         orderby conta.DataFluxoDeCaixa, fornecedor.Nome
                         select new
                         {
                             conta.Id,
                             conta.IdEmpresa,
                             conta.IdFornecedor,
                             NomeDoFornecedor = fornecedor.Nome,
                             conta.NumeroDocumento,
                             conta.DataFluxoDeCaixa,
                             Saldo = conta.Valor - conta.ValorPago
                         }).ToList();

            // Order matters: payables come by date, so an advance is set against the earliest
            // payables of its company and supplier first.
            foreach (var c in query)
            {
                var valor = c.Saldo;
                if (this.considerarAdiantamentosAFornecedores)
                {
                    // The key pads the company to four digits and the supplier to six, so company
                    // 7 and supplier 123 give 0007000123. The dictionary must be keyed in the same
                    // format for a match.
                    var chave = c.IdEmpresa.ToString("0000") + c.IdFornecedor.ToString("000000");
                    if (this.saldosDeAdiantamentosAFornecedores.ContainsKey(chave))
                    {
                        var adiantamento = this.saldosDeAdiantamentosAFornecedores[chave];
                        // The offset is the smaller of the advance left and the payable's balance.
                        // With 300 left and a payable of 200, 200 is offset, the row gets 0 and
                        // 100 stays on the entry. A later payable of 250 for the same pair then
                        // gets 150 and uses the entry up. A zero or negative advance balance
                        // leaves the payable unchanged.
                        var compensado = adiantamento.SaldoFluxoDeCaixa > valor ? valor : adiantamento.SaldoFluxoDeCaixa;
                        if (compensado > 0)
                        {
                            adiantamento.SaldoFluxoDeCaixa -= compensado;
                            valor -= compensado;
                        }
                    }
                }

                // The row is added even when the advance covers the whole payable, in which case
                // aplicaValor is passed 0.
                var item = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();
                item.Key = this.recuperaChave();
                item.ParentKey = parentKey;
                item.Nivel = 3;
                item.Tipo = "ContaAPagar";
                item.IdOrigem = c.Id;
                item.Valores = new decimal?[fluxo.NumeroDeColunas];
                item.Descricao = string.Format("{0} {1} {2}", (c.NomeDoFornecedor ?? string.Empty).ToUpper(), c.NumeroDocumento, c.DataFluxoDeCaixa.ToString("dd/MM/yy"));
                this.aplicaValor(fluxo, item, c.DataFluxoDeCaixa, valor);
                item.IsCollapsed = false;
                fluxo.Itens.Add(item);
            }
        }

        /// <summary>
        /// One row per instalment of the approved purchase orders of the chosen companies and
        /// units with an amount not yet turned into payables, placed by its due date.
        /// </summary>
        private void montaOrdensDeCompra(FluxoDeCaixaDTO fluxo, FiltroDoFluxoDeCaixaProjetadoDTO filtro, int parentKey)
        {
            // Unlike payables and receivables, there is no today check, so approved instalments
            // already past due enter whatever the overdue flags say.
            var dataFinal = this.recuperaDataFinal(fluxo);
            var aprovada = (int)Domain.enumeration.SituacaoDeOrdemDeCompra.APROVADA;
            var query = (from parcela in Db.GetTable<ViewParcelaDeOrdemDeCompra>()
                         join ordem in Db.GetTable<OrdemDeCompra>() on parcela.IdOrdem equals ordem.Id
                         join fornecedor in Db.GetTable<ClienteFornecedorEntity>() on ordem.IdFornecedor equals fornecedor.Id
                         where ordem.Situacao == aprovada
                            && parcela.ValorAReceber > 0
                            && parcela.DataVencimento <= dataFinal
                            && filtro.IdsEmpresas.Contains(ordem.IdEmpresa)
                            && (filtro.QualquerUnidadeDeNegocio || (ordem.IdUnidadeDeNegocio != null && filtro.IdsUnidadesDeNegocio.Contains(ordem.IdUnidadeDeNegocio.Value)))
                         orderby parcela.DataVencimento, fornecedor.Nome
                         select new
                         {
                             ordem.Id,
                             NomeDoFornecedor = fornecedor.Nome,
                             ordem.NumeroDoPedido,
                             parcela.DataVencimento,
                             parcela.ValorAReceber
                         }).ToList();

            foreach (var c in query)
            {
                var item = new FluxoDeCaixaDTO.ItemDeFluxoDeCaixaDTO();
                item.Key = this.recuperaChave();
                item.ParentKey = parentKey;
                item.Nivel = 3;
                item.Tipo = "OrdemDeCompra";
                item.IdOrigem = c.Id;
                item.Valores = new decimal?[fluxo.NumeroDeColunas];
                // Orders without a number show their id instead; PEDIDO sits between the supplier
                // name and that number.
                item.Descricao = string.Format("{0} PEDIDO {1} {2}", (c.NomeDoFornecedor ?? string.Empty).ToUpper(), c.NumeroDoPedido ?? c.Id.ToString(), c.DataVencimento.ToString("dd/MM/yy"));
                this.aplicaValor(fluxo, item, c.DataVencimento, c.ValorAReceber);
                item.IsCollapsed = false;
                fluxo.Itens.Add(item);
            }
        }
    }
}
