using System.Linq;
using Domain.bo;
using Domain.view;

namespace BusinessObjects.builder
{
    public partial class RazaoRegimeDeCaixaBuilder
    {
        /// <summary>
        /// The cash-book lines posted to the account in the chosen companies, dates (when
        /// enabled), crop years, business units and cost centres (each list only when it has
        /// ids). Money in counts as a credit of the account and money out as a debit. In date and
        /// entry order.
        /// </summary>
        private void carregaDetalhes(RazaoRegimeDeCaixa razao, RazaoRegimeDeCaixa.Filtro filtro)
        {
            var dataInicial = filtro.DataInicial.Date;
            var dataFinal = filtro.DataFinal.Date;
            var idsUnidades = filtro.IdsUnidadesDeNegocios;
            var idsCentros = filtro.IdsCentrosDeCustos;
            var idsAnos = filtro.IdsAnosAgricolas;

            var query = from l in Db.GetTable<ViewLancamentoCaixa>()
                        where l.IdContaContabil == filtro.IdContaContabil
                           && filtro.IdsEmpresas.Contains(l.IdEmpresa)
                           && (!filtro.ConsiderarDataInicial || l.DataReferencia >= dataInicial)
                           && (!filtro.ConsiderarDataFinal || l.DataReferencia <= dataFinal)
                           && (idsAnos == null || idsAnos.Count == 0 || idsAnos.Contains(l.IdAnoAgricola))
                           && (idsUnidades == null || idsUnidades.Count == 0
                               || (l.IdUnidadeDeNegocio != null && idsUnidades.Contains(l.IdUnidadeDeNegocio.Value))
                               || (filtro.IncluirLancamentosSemUnidadeDefinida && l.IdUnidadeDeNegocio == null))
                           && (idsCentros == null || idsCentros.Count == 0 || (l.IdCentroDeCusto != null && idsCentros.Contains(l.IdCentroDeCusto.Value)))
                        orderby l.DataReferencia, l.IdLancamentoContabil
                        select new RazaoRegimeDeCaixa.Detalhe
                        {
                            Data = l.DataReferencia,
                            IdLancamento = l.IdLancamentoContabil,
                            Historico = l.Historico,
                            ValorDebito = l.ValorSaida,
                            ValorCredito = l.ValorEntrada
                        };

            foreach (var detalhe in query.ToList())
            {
                razao.Detalhes.Add(detalhe);
            }
        }
    }
}
