/*
 * Builds a per-account report for one company and cost centre, taking its rows from one of two
 * loaders chosen by a system parameter. The loaded list then gets one blank detail row appended,
 * and the report's totals are computed. carregaLancamentos groups ViewRateio rows by ledger
 * account and sums three value columns per account.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Domain.view;
using Domain.bo;
using Domain;
using System.Linq.Expressions;
using Domain.entity;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public partial class RelatorioDeRateioBuilder : BuilderBase
    {
        public RelatorioDeRateio MontaRelatorio(int idEmpresa, int idAnoAgricola, int idCentroDeCusto, DateTime? dataInicial, DateTime? dataFinal)
        {
            RelatorioDeRateio relatorio = new RelatorioDeRateio();
            // When the parameter is true, carregaLivroCaixa loads the rows and idAnoAgricola is
            // not passed to it.
            bool regimeDeCaixa = new ParametroDeSistemaRepository().ValorDeParametroAsBool("RATEIO_EM_REGIME_DE_CAIXA");

            if (regimeDeCaixa)
            {
                this.carregaLivroCaixa(relatorio, idEmpresa, idCentroDeCusto, dataInicial, dataFinal);
            }
            else
            {
                this.carregaLancamentos(relatorio, idEmpresa, idAnoAgricola, idCentroDeCusto, dataInicial, dataFinal);
            }
            
            // This runs after loading because both loaders replace Detalhes, which would discard a
            // row added earlier.
            relatorio.Detalhes.Add(new RelatorioDeRateio.Detalhe());

            // Totals are calculated last, so they include the blank row appended above.
            relatorio.CalculaTotais();

            return relatorio;
        }

        private void carregaLancamentos(RelatorioDeRateio relatorio, int idEmpresa, int idAnoAgricola, int idCentroDeCusto, DateTime? dataInicial, DateTime? dataFinal)
        {
            // An idAnoAgricola of 0 drops the year filter, and a null date leaves that bound open.
            // Both date bounds are inclusive, so a start and end of the same day keep rows dated
            // exactly that day.
            var queryDetalhes = from rateio in Db.GetTable<ViewRateio>()
                               join conta in Db.GetTable<ContaContabil>() on rateio.IdContaContabil equals conta.Id
                               where 
                                     rateio.IdEmpresa == idEmpresa 
                                     && (idAnoAgricola == 0 || rateio.IdAnoAgricola == idAnoAgricola) 
                                     && rateio.IdCentroDeCusto == idCentroDeCusto
                                     && (dataInicial == null || rateio.DataReferencia >= dataInicial) 
                                     && (dataFinal == null || rateio.DataReferencia <= dataFinal)
                               group rateio by new { conta.Classificacao, conta.Id, conta.CodigoReduzido, conta.Nome } into grupo
                          select new RelatorioDeRateio.Detalhe
                          {
                              // Grouping by the account's four columns gives one detail row per
                              // account.
                              IdConta = grupo.Key.Id,
                              ClassificacaoConta = grupo.Key.Classificacao,
                              CodigoReduzidoConta = grupo.Key.CodigoReduzido,
                              NomeConta = grupo.Key.Nome,
                              Debitos = grupo.Sum(rateio => rateio.ValorDebitos),
                              CreditosDeRateio = grupo.Sum(rateio => rateio.ValorCreditosDeRateio),
                              OutrosCreditos = grupo.Sum(rateio => rateio.ValorOutrosCreditos)
                          };

            // Assigns a new list, replacing whatever Detalhes held before.
            relatorio.Detalhes = new BindingList<RelatorioDeRateio.Detalhe>(queryDetalhes.ToList<RelatorioDeRateio.Detalhe>());
        }
    }
}
