/*
 * Fills a cost-centre allocation report's detail lines from the cash book. The company's and cost
 * centre's cash entries are joined to their ledger accounts, filtered by the optional date range
 * and summed per account into debits and other credits. The result replaces the report's detail
 * list.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Domain.view;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.builder
{
    public partial class RelatorioDeRateioBuilder
    {
        private void carregaLivroCaixa(RelatorioDeRateio relatorio, int idEmpresa, int idCentroDeCusto, DateTime? dataInicial, DateTime? dataFinal)
        {
            // Cash-basis path: the cash book view has no allocation credits, so all its credits
            // are reported as other credits. A null date leaves that side of the range open.
            var queryDetalhes = from rateio in Db.GetTable<ViewRateioLancamentoCaixa>()
                                join conta in Db.GetTable<ContaContabil>() on rateio.IdContaContabil equals conta.Id
                                where
                                      rateio.IdEmpresa == idEmpresa
                                      && rateio.IdCentroDeCusto == idCentroDeCusto
                                      && (dataInicial == null || rateio.DataReferencia >= dataInicial)
                                      && (dataFinal == null || rateio.DataReferencia <= dataFinal)
                                group rateio by new { conta.Classificacao, conta.Id, conta.CodigoReduzido, conta.Nome } into grupo
                                select new RelatorioDeRateio.Detalhe
                                {
                                    // The account fields come from the group key, and that key
                                    // includes the account Id, so each account yields exactly one
                                    // detail line even when two accounts share a classification,
                                    // code or name.
                                    IdConta = grupo.Key.Id,
                                    ClassificacaoConta = grupo.Key.Classificacao,
                                    CodigoReduzidoConta = grupo.Key.CodigoReduzido,
                                    NomeConta = grupo.Key.Nome,
                                    Debitos = grupo.Sum(rateio => rateio.ValorDebitos),
                                    CreditosDeRateio = 0,
                                    OutrosCreditos = grupo.Sum(rateio => rateio.ValorCreditos)
                                };

            // ToList runs the query here, and the BindingList replaces any details the report
            // already held. An empty result gives an empty list rather than null.
            relatorio.Detalhes = new BindingList<RelatorioDeRateio.Detalhe>(queryDetalhes.ToList<RelatorioDeRateio.Detalhe>());
        }
    }
}
