/*
 * Builds the detail rows of the service order follow-up report. montaDetalhes turns the filter's
 * optional selections into id lists and runs one joined query over the orders and their farm,
 * operator, operation and crop. It then sets each row's Condicao with atribuiCondicao, sorts the
 * rows and stores them in relatorio.Details. The data context comes from the db field, taken once
 * when the builder is created.
 */
using System.ComponentModel;
using System.Linq;
using Domain.dto;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class AcompanhamentoDeOrdensDeServicoBuilder
    {
        /// <summary>
        /// Context used by montaDetalhes' query, obtained from WorkingUnit.GetDb when the instance
        /// is built.
        /// </summary>
        private readonly BusinessObjects.dataContext.AppDataContext db = BusinessObjects.dataContext.WorkingUnit.GetDb();

        /// <summary>
        /// One row per service order of the chosen crop year and season, restricted to the
        /// farms, operators, operations and crops selected in the filter (an empty selection
        /// leaves that criterion open). Cancelled orders are left out. Rows come out ordered by
        /// Condicao, as montaSumariosDeGrupo requires.
        /// </summary>
        private void montaDetalhes(AcompanhamentoDeOrdemDeServicoDTO relatorio, FiltroDeAcompanhamentoDeOrdemDeServicoDTO filtro)
        {
            // A null selection becomes an empty list, and the query's Count == 0 checks read an
            // empty list as no restriction; the next three lines do the same.
            var idsFazendas = filtro.Fazendas == null ? new System.Collections.Generic.List<int>() : filtro.Fazendas.SelectedIds();
            var idsOperadores = filtro.Operadores == null ? new System.Collections.Generic.List<int>() : filtro.Operadores.SelectedIds();
            var idsOperacoes = filtro.Operacoes == null ? new System.Collections.Generic.List<int>() : filtro.Operacoes.SelectedIds();
            var idsCulturas = filtro.Culturas == null ? new System.Collections.Generic.List<int>() : filtro.Culturas.SelectedIds();

            // These are inner joins, so an order whose farm, operator, operation or crop row is
            // absent gets no row. Orders with a DataCancelamento are the cancelled ones and are
            // dropped.
            var query = from os in db.GetTable<OrdemDeServico>()
                        join fazenda in db.GetTable<Fazenda>() on os.IdFazenda equals fazenda.Id
                        join operador in db.GetTable<Operador>() on os.IdOperador equals operador.Id
                        join operacao in db.GetTable<OperacaoAgricola>() on os.IdOperacaoAgricola equals operacao.Id
                        join cultura in db.GetTable<Cultura>() on os.IdCultura equals cultura.Id
                        where os.IdAnoAgricola == filtro.IdAnoAgricola
                           && os.Safra == filtro.Safra
                           && os.DataCancelamento == null
                           && (idsFazendas.Count == 0 || idsFazendas.Contains(os.IdFazenda))
                           && (idsOperadores.Count == 0 || idsOperadores.Contains(os.IdOperador))
                           && (idsOperacoes.Count == 0 || idsOperacoes.Contains(os.IdOperacaoAgricola))
                           && (idsCulturas.Count == 0 || idsCulturas.Contains(os.IdCultura))
                        select new OrdemDeServicoDTO
                        {
                            Id = os.Id,
                            Caption = os.Numero,
                            Numero = os.Numero,
                            IdAnoAgricola = os.IdAnoAgricola,
                            Safra = os.Safra,
                            DataEmissao = os.DataDeEmissao,
                            DataExecucaoInicial = os.DataExecucaoInicial,
                            DataExecucaoFinal = os.DataExecucaoFinal,
                            IdUsuario = os.IdUsuario,
                            Situacao = os.Situacao,
                            IdFazenda = os.IdFazenda,
                            NomeDaFazenda = fazenda.Nome,
                            IdOperador = os.IdOperador,
                            NomeDoOperador = operador.Nome,
                            IdOperacaoAgricola = os.IdOperacaoAgricola,
                            NomeDaOperacaoAgricola = operacao.Nome,
                            IdCultura = os.IdCultura,
                            NomeDaCultura = cultura.Nome,
                            QuantidadeDeLavouras = os.QuantidadeDeLavouras,
                            AreaTotal = os.AreaTotal,
                            Observacao = os.Observacao,
                            ValorPorHa = os.ValorPorHa
                        };

            // ToList runs the query once. The query does not set Condicao; atribuiCondicao fills
            // it in memory for each row.
            var detalhes = query.ToList();
            foreach (var detail in detalhes)
            {
                atribuiCondicao(detail);
            }
            // Sorting comes after atribuiCondicao because it needs Condicao. Within one condition,
            // rows follow DataExecucaoFinal: two rows of equal Condicao ending on the 5th and the
            // 2nd come out 2nd, then 5th.
            relatorio.Details = new BindingList<OrdemDeServicoDTO>(detalhes.OrderBy(d => d.Condicao).ThenBy(d => d.DataExecucaoFinal).ToList());
        }
    }
}
