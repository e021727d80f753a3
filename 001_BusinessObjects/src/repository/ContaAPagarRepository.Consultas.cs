/*
 * Queries over bills payable: a count of overdue titles, plus lists of forecasts, bill origins,
 * bills still open to linking with supplier invoices, and bills chosen by a filter. All of the
 * lists are sorted by due date and then by id. Most of the methods are single LINQ queries
 * translated to SQL. ListaContasAPagar instead builds its filter on the data context and fetches
 * only the matching ids. It hands those ids to ContaAPagarDAO, whose rows are copied into DTO
 * items by ContaAPagarAdapter and ordered in memory.
 */
using System.Collections.Generic;
using BusinessObjects.dao;
using Domain.dto;
using System.Linq;
using Domain.entity;
using Domain.proxy;

namespace BusinessObjects.repository
{
    public partial class ContaAPagarRepository
    {
        /// <summary>
        /// Takes an already filtered query; sorting by due date and then id keeps bills with the
        /// same due date in a fixed order.
        /// </summary>
        private List<PrevisaoDeContaAPagarProxy> montaPrevisoesProxy(IQueryable<ContaAPagar> contasAPagar)
        {
            var query = from contaAPagar in contasAPagar
                        orderby contaAPagar.DataVencimento, contaAPagar.Id
                        select new PrevisaoDeContaAPagarProxy
                        {
                            Id = contaAPagar.Id,
                            DataVencimento = contaAPagar.DataVencimento,
                            NumeroDocumento = contaAPagar.NumeroDocumento,
                            NumeroParcela = contaAPagar.NumeroParcela,
                            Valor = contaAPagar.Valor
                        };
            return query.ToList();
        }

        /// <summary>
        /// Titles (not forecasts) due before today that are not fully paid.
        /// </summary>
        public int ConsultaQuantidadeDeTitulosVencidos()
        {
            // Strict < Today, so a bill due today is not overdue. A bill with ValorPago 60 on
            // Valor 100 counts; one with 100 on 100 does not.
            return Db.ContasAPagar
                .Where(contaAPagar => contaAPagar.Tipo == "Titulo" && contaAPagar.DataVencimento < System.DateTime.Today
                                      && contaAPagar.ValorPago < contaAPagar.Valor)
                .Count();
        }
        /// <summary>
        /// What each bill pays for (view_origemDeContaAPagar: the document, service order and
        /// department it came from), with what has been paid on the bill.
        /// </summary>
        public List<Domain.dto.OrigemDeContaAPagarDTO> ListaOrigensDeContasAPagar(IEnumerable<int> idsContasAPagar)
        {
            // Copied to a list so that Contains becomes an IN clause in the SQL.
            var ids = idsContasAPagar.ToList();

            // Inner join with ContasAPagar: the paid value comes from the bill itself, not from
            // the view, and a view row with no matching bill is dropped.
            var query = from origem in Db.GetTable<Domain.view.ViewOrigemDeContaAPagar>()
                        join contaAPagar in Db.ContasAPagar on origem.IdContaAPagar equals contaAPagar.Id
                        where ids.Contains(origem.IdContaAPagar)
                        orderby origem.DataVencimento, origem.IdContaAPagar
                        select new Domain.dto.OrigemDeContaAPagarDTO
                        {
                            IdContaAPagar = origem.IdContaAPagar,
                            DataVencimento = origem.DataVencimento,
                            NumeroParcela = origem.NumeroParcela,
                            ValorPrincipal = origem.ValorPrincipal,
                            Valor = origem.Valor,
                            ValorPago = contaAPagar.ValorPago,
                            NumeroDocumento = origem.NumeroDocumento,
                            DataEntrada = origem.DataEntrada,
                            Descricao = origem.Descricao,
                            NumeroDaOS = origem.NumeroDaOS,
                            IdCliente = origem.IdCliente,
                            NomeDoDepartamento = origem.NomeDoDepartamento,
                            NomeDaUnidade = origem.NomeDaUnidade,
                            NomeDoCentroDeCustos = origem.NomeDoCentroDeCustos,
                            PlacaOuIdentificacao = origem.PlacaOuIdentificacao,
                            ValorDaOrigem = origem.ValorDaOrigem,
                            Origem = origem.Origem
                        };

            return query.ToList();
        }
        /// <summary>
        /// The company's bills (titles) from the supplier whose value is not yet fully linked to
        /// supplier invoices ("CONTA A PAGAR" links), with the value already linked, by due date.
        /// </summary>
        public Domain.dto.ContasAPagarParaIxverencaoDTO ListaContasAPagarParaIxverencao(int idEmpresa, int idFornecedor)
        {
            // Only the company's own titles from this supplier; forecasts are left out.
            var query = from conta in Db.ContasAPagar
                        where conta.IdEmpresa == idEmpresa && conta.IdFornecedor == idFornecedor && conta.Tipo == "Titulo"
                        let valorIxverendo = Db.GetTable<IxverencaoDeNotaFiscalDeFornecedor>()
                            .Where(ixverencao => ixverencao.TipoDeIxverencao == "CONTA A PAGAR" && ixverencao.IdObjeto == conta.Id)
                            .Sum(ixverencao => (decimal?)ixverencao.Valor) ?? 0
                        where valorIxverendo < conta.Valor
                        orderby conta.DataVencimento, conta.Id
                        select new Domain.dto.ContasAPagarParaIxverencaoDTO.Item
                        {
                            Id = conta.Id,
                            DataEmissao = conta.DataEmissao,
                            DataVencimento = conta.DataVencimento,
                            DataDoUltimoPagamento = conta.DataDoUltimoPagamento,
                            NumeroDocumento = conta.NumeroDocumento,
                            NumeroParcela = conta.NumeroParcela,
                            Tipo = conta.Tipo,
                            Valor = conta.Valor,
                            ValorIxverendo = valorIxverendo
                        };

            return new Domain.dto.ContasAPagarParaIxverencaoDTO { Itens = query.ToList() };
        }
        /// <summary>
        /// The bills chosen by the filter (company, type, open or paid, the dates whose flags are
        /// set, value range, suppliers, supplier categories and business units), loaded with their
        /// names (ContaAPagarDAO) and by due date. The lists of names are built later by
        /// ContasAPagarNormalizer.
        /// </summary>
        public ContasAPagarDTO ListaContasAPagar(FiltroContasAPagarDTO filtro)
        {
            // Null lists become empty lists. An empty type list then matches no bill at all, while
            // the other empty lists mean no restriction. Likewise, with neither
            // ConsiderarContasEmAberto nor ConsiderarContasPagas set, no bill passes the open/paid
            // filter below.
            var tipos = filtro.Tipos ?? new List<string>();
            var idsFornecedores = filtro.IdsFornecedores ?? new List<int>();
            var idsUnidades = filtro.IdsUnidadesDeNegocio ?? new List<int>();
            var idsCategorias = filtro.IdsCategoriasDeFornecedores ?? new List<int>();

            var query = Db.ContasAPagar.Where(c => tipos.Contains(c.Tipo));

            // IdEmpresa 0 means any company.
            if (filtro.IdEmpresa != 0)
                query = query.Where(c => c.IdEmpresa == filtro.IdEmpresa);

            // Open and paid are told apart by whether the paid value reaches the value.
            query = query.Where(c => (filtro.ConsiderarContasEmAberto && c.ValorPago < c.Valor) || (filtro.ConsiderarContasPagas && c.ValorPago >= c.Valor));

            // Each date bound applies only when its flag is set and its date has a value, and
            // every bound is inclusive.
            if (filtro.ConsiderarDataDeEmissaoInicial && filtro.DataDeEmissaoInicial.HasValue)
                query = query.Where(c => c.DataEmissao >= filtro.DataDeEmissaoInicial.Value);
            if (filtro.ConsiderarDataDeEmissaoFinal && filtro.DataDeEmissaoFinal.HasValue)
                query = query.Where(c => c.DataEmissao <= filtro.DataDeEmissaoFinal.Value);
            if (filtro.ConsiderarDataDeVencimentoInicial && filtro.DataDeVencimentoInicial.HasValue)
                query = query.Where(c => c.DataVencimento >= filtro.DataDeVencimentoInicial.Value);
            if (filtro.ConsiderarDataDeVencimentoFinal && filtro.DataDeVencimentoFinal.HasValue)
                query = query.Where(c => c.DataVencimento <= filtro.DataDeVencimentoFinal.Value);
            // The payment bounds test the date of the last payment only.
            if (filtro.ConsiderarDataDePagamentoInicial && filtro.DataDePagamentoInicial.HasValue)
                query = query.Where(c => c.DataDoUltimoPagamento >= filtro.DataDePagamentoInicial.Value);
            if (filtro.ConsiderarDataDePagamentoFinal && filtro.DataDePagamentoFinal.HasValue)
                query = query.Where(c => c.DataDoUltimoPagamento <= filtro.DataDePagamentoFinal.Value);

            // A value bound of 0 means no bound. For example, ValorInicial 0 and ValorFinal 500
            // keep every bill up to 500, and a range cannot be limited to exactly zero.
            if (filtro.ValorInicial != 0)
                query = query.Where(c => c.Valor >= filtro.ValorInicial);
            if (filtro.ValorFinal != 0)
                query = query.Where(c => c.Valor <= filtro.ValorFinal);

            if (idsFornecedores.Any())
                query = query.Where(c => idsFornecedores.Contains(c.IdFornecedor));

            if (idsCategorias.Any())
            {
                // Kept as a query, not a list, so it becomes a subquery in the SQL instead of a
                // separate round trip.
                var idsFornecedoresDasCategorias = Db.GetTable<ClienteFornecedorCategoriaEntity>().Where(cc => idsCategorias.Contains(cc.IdCategoria)).Select(cc => cc.IdClienteFornecedor);
                query = query.Where(c => idsFornecedoresDasCategorias.Contains(c.IdFornecedor));
            }

            // Business units restrict the result only when ConsiderarQualquerUnidadeDeNegocio is
            // off and units are listed; bills without a unit are then excluded.
            if (!filtro.ConsiderarQualquerUnidadeDeNegocio && idsUnidades.Any())
                query = query.Where(c => c.IdUnidadeDeNegocio != null && idsUnidades.Contains(c.IdUnidadeDeNegocio.Value));

            // Only the ids run here; the rows with their names are loaded by ContaAPagarDAO from
            // these ids.
            var ids = query.Select(c => c.Id).ToList();

            var adapter = new Domain.adapter.ContaAPagarAdapter();
            // Ordered in memory by due date and then id, the same order the other lists in this
            // class use.
            var itens = new ContaAPagarDAO().Lista(ids)
                .OrderBy(c => c.DataVencimento).ThenBy(c => c.Id)
                .Select(c =>
                {
                    var item = new ContasAPagarDTO.Item();
                    // The adapter copies each DAO row into a fresh DTO item.
                    adapter.Adapta(c, item);
                    return item;
                }).ToList();

            return new ContasAPagarDTO { Itens = itens };
        }
    }
}
